/*
 * Filled by AuthenticationService through DataAccess.Map, which matches these property names to
 * query columns.
 */
namespace Jalsano
{
    /// <summary>
    /// The signed-in user.
    /// </summary>
    public class AuthenticatedUser
    {
        public int UserID { get; set; }

        public bool IsSuperAdmin { get; set; }

        public bool IsBranchAdmin { get; set; }

        public int UserBranchID { get; set; }
    }
}
