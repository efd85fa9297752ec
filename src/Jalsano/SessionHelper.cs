/*
 * Keeps one helper per ASP.NET session, created on first read of Current and stored in session
 * state, holding the financial year, branch IDs, audit flag and an authentication service that
 * lasts as long as the session.
 */
using System.Web;

namespace Jalsano
{
    /// <summary>
    /// State of the signed-in user's session: financial year, branch and sign-in.
    /// </summary>
    public class SessionHelper
    {
        private readonly AuthenticationService _authenticationService = new AuthenticationService();

        public static SessionHelper Current
        {
            get
            {
                SessionHelper current = HttpContext.Current.Session["SessionHelper"] as SessionHelper;
                if (current == null)
                {
                    current = new SessionHelper();
                    // Storing the new instance makes later requests in the same session get it
                    // back, so values set on its properties persist.
                    HttpContext.Current.Session["SessionHelper"] = current;
                }
                return current;
            }
        }

        public string FinancialYear { get; set; }

        public string FinYear { get; set; }

        public int SelectedBranchID { get; set; }

        public int ParentBranchID { get; set; }

        public bool IsAuditTrial { get; set; }

        public AuthenticationService AuthenticationService
        {
            get { return _authenticationService; }
        }
    }
}
