// Stand-in for the product's sign-in: it signs a user in by login name, with no password check.
using System.Data;
using Jalsano.TDS.BusinessLayer;

namespace Jalsano
{
    public class AuthenticationService
    {
        public AuthenticatedUser AuthenticatedUser { get; private set; }

        public void SignIn(string loginName)
        {
            DataTable users = DataAccess.Query("SELECT UserID, IsSuperAdmin, IsBranchAdmin, BranchID AS UserBranchID FROM users WHERE LoginName = @p0", loginName);
            AuthenticatedUser = users.Rows.Count == 0 ? null : DataAccess.Map<AuthenticatedUser>(users)[0];
        }
    }
}
