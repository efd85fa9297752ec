/*
 * Holds one deductee row as DataAccess.Map fills it, matching property names to columns, plus what
 * DeducteeFacade sends back to the screens. SaveNonEmployeeDetail writes only the properties named
 * in its column lists, and uses DeducteeID both as the key and as a negative error code.
 */
using System;
using System.Collections.Generic;
using Jalsano.Framework.Utils;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A deductee who is not an employee of the deductor, with its bank details and lower-deduction certificates.
    /// </summary>
    public class NonEmployee
    {
        /// <summary>
        /// Zero or less means a new deductee for SaveNonEmployeeDetail; the values -1 to -4 in its
        /// answer mark a rejected save.
        /// </summary>
        public int DeducteeID { get; set; }

        /// <summary>
        /// Not a column of its own: the facade's queries fill it from SerialNumber, so it repeats
        /// the serial number.
        /// </summary>
        public int NonEmployeeID { get; set; }

        /// <summary>
        /// Numbered per branch: a new deductee gets the branch's highest serial number plus one,
        /// e.g. 41 after 40.
        /// </summary>
        public int SerialNumber { get; set; }

        public int BranchID { get; set; }

        public Salutation Salutation { get; set; }

        public string DeducteeName { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string Address4 { get; set; }

        public string Address5 { get; set; }

        public int StateID { get; set; }

        public string StateName { get; set; }

        public string PinCode { get; set; }

        public bool IsApplicable26 { get; set; }

        public bool IsApplicable27 { get; set; }

        public bool IsApplicable27E { get; set; }

        public string PhoneNumber { get; set; }

        public string MobileNo { get; set; }

        public string EmailAddress { get; set; }

        public string PAN { get; set; }

        public string PANReference { get; set; }

        public string PanStatus { get; set; }

        public int DeducteeCode { get; set; }

        public bool IsTransporter { get; set; }

        public string ReferenceNumber { get; set; }

        public string FAX { get; set; }

        public string ContactPersonName { get; set; }

        public string PersonDesignation { get; set; }

        public string BenificiaryAccNo { get; set; }

        public string IFSCCode { get; set; }

        public DeducteeStatus Status { get; set; }

        public int BankID { get; set; }

        public string BankName { get; set; }

        public string BranchName { get; set; }

        public bool MakeTDSFromFirstPay { get; set; }

        public string STRegNo { get; set; }

        public string GSTIN { get; set; }

        public double TaxRate { get; set; }

        public double TaxRateLimit { get; set; }

        public int EntryBranchID { get; set; }

        public string EntryBranch { get; set; }

        public DateTime EntryDate { get; set; }

        public DateTime CreatedOn { get; set; }

        public bool IsUsedInCorrection { get; set; }

        /// <summary>
        /// Set by GetNonEmployees to the count of all matching rows, not just the rows on the page.
        /// </summary>
        public int RecordCount { get; set; }

        public List<CertDetails> CertDetail { get; set; }

        public Audit DeducteeAudit { get; set; }
    }
}
