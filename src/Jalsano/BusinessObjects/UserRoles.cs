using System.Collections.Generic;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// The feature licences of a user.
    /// </summary>
    public class UserRoles
    {
        public List<UserFeature> Features { get; set; }
    }
}
