using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A lower-deduction certificate of a deductee, for one section.
    /// </summary>
    public class CertDetails
    {
        public int CertDetailID { get; set; }

        public int SectionID { get; set; }

        public string SectionName { get; set; }

        public double CertLimit { get; set; }

        public double tdsRate { get; set; }

        public string CertNo { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime ValidTo { get; set; }
    }
}
