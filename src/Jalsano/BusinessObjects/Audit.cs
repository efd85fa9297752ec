using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A row of the audit trail: who created, modified or deleted which record, and when.
    /// </summary>
    public class Audit
    {
        public DateTime AuditDate { get; set; }

        public AuditType AuditType { get; set; }

        public string AuditRemarks { get; set; }

        public int UserID { get; set; }

        public int RecordID { get; set; }
    }
}
