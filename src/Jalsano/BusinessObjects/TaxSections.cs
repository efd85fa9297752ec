using Jalsano.Framework;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A TDS section of the Income Tax Act and the return (form) it is filed in.
    /// </summary>
    public class TaxSections
    {
        public int SectionId { get; set; }

        public string SectionName { get; set; }

        public string Description { get; set; }

        public FormType FormType { get; set; }
    }
}
