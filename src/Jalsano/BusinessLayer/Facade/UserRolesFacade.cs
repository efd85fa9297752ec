/*
 * Builds a UserRoles whose Features holds the user's feature rows; a user with no rows gets an
 * empty list, not null.
 */
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public class UserRolesFacade
    {
        public UserRoles GetLicences(int userId)
        {
            UserRoles userRoles = new UserRoles();
            userRoles.Features = DataAccess.Map<UserFeature>(DataAccess.Query("SELECT FeatureName, IsAssigned FROM user_features WHERE UserID = @p0", userId));
            return userRoles;
        }
    }
}
