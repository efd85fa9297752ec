using System;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public class CompanyFacade
    {
        /// <summary>
        /// Whether the branch is excluded from challan (bank) details.
        /// </summary>
        public bool IsExcludeChallanBranch(int branchId)
        {
            return Convert.ToBoolean(DataAccess.Scalar("SELECT COUNT(*) FROM branch WHERE BranchID = @p0 AND IsExcludeChallan", branchId));
        }
    }
}
