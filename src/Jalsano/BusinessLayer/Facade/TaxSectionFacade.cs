/*
 * Lists all tax sections ordered by ID; Map turns the FormType column's numbers into the enum,
 * e.g. 26 becomes Form26.
 */
using System.Collections.Generic;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public class TaxSectionFacade
    {
        public List<TaxSections> GetTaxSections()
        {
            return DataAccess.Map<TaxSections>(DataAccess.Query("SELECT SectionId, SectionName, Description, FormType FROM tax_sections ORDER BY SectionId"));
        }
    }
}
