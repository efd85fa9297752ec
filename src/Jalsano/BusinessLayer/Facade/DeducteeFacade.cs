using System;
using System.Collections.Generic;
using System.Linq;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Non-employee deductees, their lower-deduction certificates and PAN reference numbers.
    /// The bool allBranches widens a look-up from the given branch to every branch.
    /// </summary>
    public class DeducteeFacade
    {
        private const string PanNotGiven = "('PANAPPLIED', 'PANINVALID', 'PANNOTAVBL')";

        private const string SearchFilter = " WHERE d.BranchID = @p0 AND d.DeducteeName LIKE CONCAT('%', @p1, '%') AND d.PAN LIKE CONCAT('%', @p2, '%')" +
                                            " AND IFNULL(d.ReferenceNumber, '') LIKE CONCAT('%', @p3, '%')";

        private static readonly string[] DetailColumns = { "Salutation", "DeducteeName", "Address1", "Address2", "Address3", "Address4", "Address5",
            "StateID", "PinCode", "IsApplicable26", "IsApplicable27", "IsApplicable27E", "PhoneNumber", "MobileNo", "EmailAddress", "PAN",
            "PANReference", "PanStatus", "DeducteeCode", "IsTransporter", "ReferenceNumber" };

        private static readonly string[] BankColumns = { "BenificiaryAccNo", "IFSCCode", "Status", "BankName", "BranchName", "MakeTDSFromFirstPay",
            "STRegNo", "GSTIN", "TaxRate", "TaxRateLimit", "EntryBranchID", "EntryDate" };

        private static readonly string[] ContactColumns = { "FAX", "ContactPersonName", "PersonDesignation" };

        /// <summary>
        /// One page of the branch's deductees that match the search (name as the page hands it on, apostrophes doubled),
        /// by serial number; each carries the count of all matches in RecordCount.
        /// </summary>
        public List<NonEmployee> GetNonEmployees(int pageIndex, int pageSize, int branchId, string name, string pan, string referenceNo)
        {
            return DataAccess.Map<NonEmployee>(DataAccess.Query("SELECT d.*, d.SerialNumber AS NonEmployeeID, COUNT(*) OVER () AS RecordCount FROM deductee d" +
                SearchFilter + " ORDER BY d.SerialNumber LIMIT @p4, @p5", branchId, name.Replace("''", "'"), pan, referenceNo, Math.Max(0, (pageIndex - 1) * pageSize), pageSize));
        }

        public int GetNonEmployeesCount(int branchId, string name, string pan, string referenceNo)
        {
            return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM deductee d" + SearchFilter, branchId, name.Replace("''", "'"), pan, referenceNo));
        }

        /// <summary>
        /// The deductee, or null when it is gone.
        /// </summary>
        public NonEmployee GetNonEmployeeDetail(int deducteeId)
        {
            return DataAccess.Map<NonEmployee>(DataAccess.Query("SELECT d.*, d.SerialNumber AS NonEmployeeID, s.StateName, b.BranchName AS EntryBranch FROM deductee d" +
                " JOIN states s ON s.StateID = d.StateID LEFT JOIN branch b ON b.BranchID = d.EntryBranchID WHERE d.DeducteeID = @p0", deducteeId)).FirstOrDefault();
        }

        /// <summary>
        /// Saves the deductee with its certificates and audit row. DeducteeID of the answer: the saved deductee's, or -1 reference
        /// number held by another, -2 same name and PAN as another, -3 PAN held by another (checked with bank details, not for OBC
        /// or CB; its serial number in NonEmployeeID, its name in DeducteeName), -4 the bank's own PAN.
        /// </summary>
        public NonEmployee SaveNonEmployeeDetail(NonEmployee nonEmployee, bool allBranches, bool saveBankDetails, bool saveContactDetails, bool isOBC, bool isCB)
        {
            if (!string.IsNullOrEmpty(nonEmployee.ReferenceNumber)
                && OtherDeductees(nonEmployee.DeducteeID, nonEmployee.BranchID, allBranches, "ReferenceNumber = @p3", nonEmployee.ReferenceNumber).Count > 0)
            {
                return new NonEmployee { DeducteeID = -1 };
            }
            if (OtherDeductees(nonEmployee.DeducteeID, nonEmployee.BranchID, allBranches, "DeducteeName = @p3 AND PAN = @p4 AND PANReference = @p5",
                nonEmployee.DeducteeName, nonEmployee.PAN, nonEmployee.PANReference ?? string.Empty).Count > 0)
            {
                return new NonEmployee { DeducteeID = -2 };
            }
            if (saveBankDetails && !isOBC && !isCB)
            {
                NonEmployee holder = OtherDeductees(nonEmployee.DeducteeID, nonEmployee.BranchID, allBranches, "PAN = @p3 AND PAN NOT IN " + PanNotGiven, nonEmployee.PAN).FirstOrDefault();
                if (holder != null)
                {
                    holder.DeducteeID = -3;
                    return holder;
                }
            }
            DefaultSettings settings = new DefaultSettingsFacade().GetDefaultSettings();
            if (settings != null && settings.Pan != string.Empty && settings.Pan == nonEmployee.PAN)
            {
                return new NonEmployee { DeducteeID = -4 };
            }

            List<string> columns = new List<string>(DetailColumns);
            if (saveBankDetails)
            {
                columns.AddRange(BankColumns);
            }
            if (saveContactDetails)
            {
                columns.AddRange(ContactColumns);
            }
            bool isNew = nonEmployee.DeducteeID <= 0;
            if (isNew)
            {
                nonEmployee.SerialNumber = Convert.ToInt32(DataAccess.Scalar("SELECT COALESCE(MAX(SerialNumber), 0) + 1 FROM deductee WHERE BranchID = @p0", nonEmployee.BranchID));
                nonEmployee.CreatedOn = DateTime.Now;
                columns.AddRange(new[] { "BranchID", "SerialNumber", "CreatedOn" });
            }
            List<object> values = columns.Select(column => typeof(NonEmployee).GetProperty(column).GetValue(nonEmployee)).ToList();
            if (isNew)
            {
                nonEmployee.DeducteeID = Convert.ToInt32(DataAccess.Scalar("INSERT INTO deductee (" + string.Join(", ", columns) + ") VALUES (" +
                    string.Join(", ", columns.Select((column, i) => "@p" + i)) + "); SELECT LAST_INSERT_ID();", values.ToArray()));
            }
            else
            {
                values.Add(nonEmployee.DeducteeID);
                DataAccess.Execute("UPDATE deductee SET " + string.Join(", ", columns.Select((column, i) => column + " = @p" + i)) +
                    " WHERE DeducteeID = @p" + columns.Count, values.ToArray());
            }

            foreach (CertDetails cert in nonEmployee.CertDetail ?? new List<CertDetails>())
            {
                DataAccess.Execute(cert.CertDetailID <= 0
                    ? "INSERT INTO cert_details (SectionID, CertLimit, tdsRate, CertNo, ValidFrom, ValidTo, DeducteeID) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)"
                    : "UPDATE cert_details SET SectionID = @p0, CertLimit = @p1, tdsRate = @p2, CertNo = @p3, ValidFrom = @p4, ValidTo = @p5 WHERE CertDetailID = @p7",
                    cert.SectionID, cert.CertLimit, cert.tdsRate, cert.CertNo, cert.ValidFrom, cert.ValidTo, nonEmployee.DeducteeID, cert.CertDetailID);
            }
            if (nonEmployee.DeducteeAudit != null)
            {
                SaveAudit(nonEmployee.DeducteeAudit, nonEmployee.DeducteeID);
            }
            return nonEmployee;
        }

        /// <summary>
        /// 1 deleted, -1 transactions exist, -2 nothing deleted.
        /// </summary>
        public int DeleteNonEmployeeDetail(int deducteeId, Audit audit)
        {
            if (Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM deductee_transaction WHERE DeducteeID = @p0", deducteeId)) > 0)
            {
                return -1;
            }
            if (DataAccess.Execute("DELETE FROM cert_details WHERE DeducteeID = @p0; DELETE FROM deductee WHERE DeducteeID = @p0", deducteeId) == 0)
            {
                return -2;
            }
            if (audit != null)
            {
                SaveAudit(audit, deducteeId);
            }
            return 1;
        }

        /// <summary>
        /// The number of other deductees with this PAN.
        /// </summary>
        public int GetDeducteePANCount(int deducteeId, string pan, int branchId, bool allBranches)
        {
            return OtherDeductees(deducteeId, branchId, allBranches, "PAN = @p3", pan).Count;
        }

        /// <summary>
        /// The next PAN reference number for a deductee without a PAN, numbered in the branch.
        /// </summary>
        public string GetMaxPanReference(int branchId, bool allBranches)
        {
            return NextPanReference("BranchID = @p0", branchId, allBranches);
        }

        /// <summary>
        /// The next PAN reference number for a deductee without a PAN, numbered across the branches of the branch's parent.
        /// </summary>
        public string GetMaxPanReferenceForCB(int branchId, bool allBranches)
        {
            return NextPanReference("BranchID IN (SELECT BranchID FROM branch WHERE ParentBranchID = (SELECT ParentBranchID FROM branch WHERE BranchID = @p0))", branchId, allBranches);
        }

        public void UpdatePanStatus(int deducteeId, string panStatus)
        {
            DataAccess.Execute("UPDATE deductee SET PanStatus = @p1 WHERE DeducteeID = @p0", deducteeId, panStatus);
        }

        public int SaveNonEmployeeGSTIN(string gstin, int deducteeId)
        {
            return DataAccess.Execute("UPDATE deductee SET GSTIN = @p0 WHERE DeducteeID = @p1", gstin, deducteeId);
        }

        public List<CertDetails> GetDeducteeCertDetails(int deducteeId)
        {
            return DataAccess.Map<CertDetails>(DataAccess.Query("SELECT c.*, t.SectionName FROM cert_details c JOIN tax_sections t ON t.SectionId = c.SectionID" +
                " WHERE c.DeducteeID = @p0 ORDER BY c.CertDetailID", deducteeId));
        }

        /// <summary>
        /// Whether another certificate of the branch's deductees has this number.
        /// </summary>
        public bool IsCertNumberExists(CertDetails certDetails, int branchId)
        {
            return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM cert_details c JOIN deductee d ON d.DeducteeID = c.DeducteeID" +
                " WHERE c.CertNo = @p0 AND c.CertDetailID <> @p1 AND d.BranchID = @p2", certDetails.CertNo, certDetails.CertDetailID, branchId)) > 0;
        }

        /// <summary>
        /// 1 deleted, -2 used in a transaction.
        /// </summary>
        public int DeleteCertDetails(int certDetailId)
        {
            if (IsCertInUse(certDetailId))
            {
                return -2;
            }
            DataAccess.Execute("DELETE FROM cert_details WHERE CertDetailID = @p0", certDetailId);
            return 1;
        }

        public bool IsCertInUse(int certDetailId)
        {
            return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM deductee_transaction WHERE CertDetailID = @p0", certDetailId)) > 0;
        }

        /// <summary>
        /// The deductees other than this one, of the branch (or all branches), that meet the condition on @p3 and after;
        /// each with its serial number in NonEmployeeID and its name.
        /// </summary>
        private static List<NonEmployee> OtherDeductees(int deducteeId, int branchId, bool allBranches, string condition, params object[] values)
        {
            return DataAccess.Map<NonEmployee>(DataAccess.Query("SELECT SerialNumber AS NonEmployeeID, DeducteeName FROM deductee WHERE DeducteeID <> @p0" +
                " AND (BranchID = @p1 OR @p2) AND " + condition, new object[] { deducteeId, branchId, allBranches }.Concat(values).ToArray()));
        }

        private static string NextPanReference(string branches, int branchId, bool allBranches)
        {
            return DataAccess.Scalar("SELECT COALESCE(MAX(CAST(PANReference AS UNSIGNED)), 0) + 1 FROM deductee WHERE PAN IN " + PanNotGiven +
                " AND (" + branches + " OR @p1)", branchId, allBranches).ToString();
        }

        private static void SaveAudit(Audit audit, int recordId)
        {
            DataAccess.Execute("INSERT INTO audit_trail (TableName, RecordID, AuditType, UserID, AuditDate, AuditRemarks) VALUES ('deductee', @p0, @p1, @p2, @p3, @p4)",
                audit.AuditType == AuditType.Create ? recordId : audit.RecordID, audit.AuditType, audit.UserID, audit.AuditDate, audit.AuditRemarks);
        }
    }
}
