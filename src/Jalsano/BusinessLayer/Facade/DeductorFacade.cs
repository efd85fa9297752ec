using System;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public class DeductorFacade
    {
        /// <summary>
        /// The deductors of the branch; with isDTAssigned, only those with a deductor type assigned.
        /// </summary>
        public int GetDeductorCount(int branchId, bool isDTAssigned)
        {
            return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM deductor WHERE BranchID = @p0 AND (IsDTAssigned OR NOT @p1)", branchId, isDTAssigned));
        }

        public void SaveDataAudit(string eventCode, int userId, string text, int branchId)
        {
            DataAccess.Execute("INSERT INTO data_audit (EventCode, UserID, AuditText, BranchID, AuditDate) VALUES (@p0, @p1, @p2, @p3, NOW())", eventCode, userId, text, branchId);
        }
    }
}
