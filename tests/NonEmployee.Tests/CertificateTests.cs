/*
 * Drives the deductee page's certificate list through a simulated browser. Certificates are added
 * to the in-page list, reloaded by picking a list entry, saved with the deductee, then read back
 * from the database and from the edit screen. A second case checks the refusals: a remove with
 * nothing selected, a repeated certificate number (whether in the list or already stored for
 * another deductee), and removing a certificate that a transaction references. Each case starts
 * from the PageTest reset, grants its flags in the constructor and loads the page once.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Jalsano.WebLicense;
using Xunit;

namespace Jalsano.TDS.Tests
{
    public class CertificateTests : PageTest
    {
        public CertificateTests(SiteFixture site) : base(site)
        {
            // The grant comes before Page.Get, so the fetched page is rendered with these flags
            // already set.
            Host.Grant(Access.TDS, Access.IB);
            Page.Get();
        }

        private string[] Lines
        {
            // Takes the first select whose markup contains lstDetails and returns the inner text
            // of each of its options. Its length is the number of certificates listed, and a page
            // without the list gives an empty array.
            get { return Regex.Matches(Regex.Match(Page.Html, "<select[^>]*lstDetails.*?</select>", RegexOptions.Singleline).Value, "<option[^>]*>(.*?)</option>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray(); }
        }

        private void AddCertificate(string section, string number, string limit)
        {
            // Fills the certificate fields on the stored form and clicks btnAdd. Rate and validity
            // are fixed, so callers vary only section, number and limit. Dates go in day first and
            // come back from the database as 2024-04-01 and 2025-03-31.
            Page.Set("ddlSection", section).Set("txtCertNo", number).Set("txtCertLimit", limit).Set("txtTDSRate", "1")
                .Set("txtValidFrom", "01/04/2024").Set("txtValidTo", "31/03/2025").Click("btnAdd");
        }

        [Fact]
        public void CertificatesAreSavedWithTheDeducteeAndLoadedBack()
        {
            Assert.Contains(">194C - Payments to contractors</option>", Page.Html);
            Assert.Contains(">195 - Other sums payable to a non resident</option>", Page.Html);
            Page.Set("txtNonEmployeeName", "Velan Constructions").Set("cmbState", "29").Set("txtPanReference", "AAAFV1234K");
            AddCertificate("6", "LDC001", "100000");
            AddCertificate("11", "LDC002", "50000");
            Assert.Equal(2, Lines.Length);
            // Finds the option value of the LDC001 entry in the current HTML and raises the list's
            // postback, which loads that certificate into the fields.
            Page.Set("lstDetails", Regex.Match(Page.Html, "<option value=\"([^\"]*)\">[^<]*LDC001").Groups[1].Value).PostBack("lstDetails");
            Assert.Equal("LDC001", Page["txtCertNo"]);
            Assert.Equal("6", Page["ddlSection"]);
            Assert.Equal("01/04/2024", Page["txtValidFrom"]);
            // With LDC001 selected, adding it again replaces the entry: the count stays 2 and the
            // saved limit becomes 150000.
            AddCertificate("6", "LDC001", "150000");
            Assert.Equal(2, Lines.Length);
            // Between adding and saving, app settings change and a separate Browser with its own
            // session loads the page. The save on Page is still expected to store both
            // certificates.
            Host.SetAppSetting("FinancialYear", "2013-14");
            Host.SetAppSetting("FinYear", "2013");
            new Browser(Host).Get();
            Page.Click("btnSave");
            Assert.Contains("Record Saved successfully.", Page.Alerts);
            // Section ids 6 and 11 come back as 194C and 194J. The rows are joined in CertNo
            // order, with dates in ISO form.
            Assert.Equal("194C LDC001 150000 1 2024-04-01 2025-03-31,194J LDC002 50000 1 2024-04-01 2025-03-31", Host.Scalar(
                "SELECT GROUP_CONCAT(t.SectionName, ' ', CertNo, ' ', CertLimit, ' ', tdsRate, ' ', ValidFrom, ' ', ValidTo ORDER BY CertNo) FROM cert_details c JOIN tax_sections t USING (SectionId)"));

            Page.Click("btnShowAll");
            // Reopens the saved deductee from the list, so both certificates now come from the
            // database; LDC002 is picked by its stored CertDetailID.
            Page.Command("hlnkEdit", "Velan Constructions");
            Assert.Equal(2, Lines.Length);
            Page.Set("lstDetails", Host.Scalar("SELECT CertDetailID FROM cert_details WHERE CertNo = 'LDC002'")).PostBack("lstDetails");
            Assert.Equal("LDC002", Page["txtCertNo"]);
            Assert.Equal("11", Page["ddlSection"]);
            Assert.Equal("31/03/2025", Page["txtValidTo"]);
        }

        [Fact]
        public void DuplicateNumbersAndCertificatesInUseAreRefused()
        {
            // With nothing selected in the list, the remove is refused before any certificate
            // exists.
            Page.Click("btnRemove");
            Assert.Contains("Select record to delete.", Page.Alerts);
            AddCertificate("6", "LDC001", "100000");
            // No entry is selected here, so a second LDC001 is refused whatever its section, and
            // so is an exact repeat; the list keeps one line.
            AddCertificate("11", "LDC001", "100000");
            Assert.Contains("Duplication of certificate number is not allowed.", Page.Alerts);
            AddCertificate("6", "LDC001", "100000");
            Assert.Contains("Duplication of certificate number is not allowed.", Page.Alerts);
            Assert.Single(Lines);

            AddDeductee(1, "Holder", "AAAPH1234K");
            // Stores LDC009 directly for the only deductee row, the one just added. The page must
            // refuse the number even though LDC009 is not in its own list.
            Host.Execute("INSERT INTO cert_details (DeducteeID, SectionID, CertLimit, tdsRate, CertNo, ValidFrom, ValidTo) SELECT DeducteeID, 6, 1000, 1, 'LDC009', '2024-04-01', '2025-03-31' FROM deductee");
            AddCertificate("11", "LDC009", "100000");
            Assert.Contains("Duplication of certificate number is not allowed.", Page.Alerts);

            // A transaction now references that stored certificate. Selecting it disables its
            // section, removing it is refused, and the row count stays 1.
            Host.Execute("INSERT INTO deductee_transaction (DeducteeID, CertDetailID, SectionID, Amount, TDSAmount, PaymentDate) SELECT DeducteeID, CertDetailID, 6, 500, 5, '2024-06-01' FROM cert_details");
            Page.Click("btnShowAll");
            Page.Command("hlnkEdit", "Holder");
            string id = Host.Scalar("SELECT CertDetailID FROM cert_details");
            Page.Set("lstDetails", id).PostBack("lstDetails");
            Assert.True(Page.IsDisabled("ddlSection"));
            Page.Set("lstDetails", id).Click("btnRemove");
            Assert.Contains("Selected record is used in transaction.\\nSo cannot delete record.", Page.Alerts);
            Assert.Equal("1", Host.Scalar("SELECT COUNT(*) FROM cert_details"));
        }
    }
}
