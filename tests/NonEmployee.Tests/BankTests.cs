/*
 * Tests of the non-employee deductee page, driven through a host fixture and a page client. Each
 * test grants licence accesses, fills and posts the form, then reopens the row with Edit. It
 * asserts on the HTML, the alerts, redirects and the stored rows.
 */
using System.Web;
using Jalsano.WebLicense;
using Xunit;

namespace Jalsano.TDS.Tests
{
    public class BankTests : PageTest
    {
        public BankTests(SiteFixture site) : base(site)
        {
        }

        /// <summary>
        /// Lists all deductees first, so that the edit command can pick the row carrying this name.
        /// </summary>
        private void Edit(string name)
        {
            Page.Click("btnShowAll");
            Page.Command("hlnkEdit", name);
        }

        [Fact]
        public void BankFieldsAreSavedAndLoaded()
        {
            Host.Grant(Access.TDS, Access.IB);
            Page.Get();
            // Under this licence the status list leaves out Co-Operative Society.
            Assert.DoesNotContain("Co-Operative Society", Page.Html);
            Page.Set("txtNonEmployeeName", "Ravi Kumar").Set("cmbState", "29").Set("txtPanReference", "AAAPR1234K").Set("txtBankName", "Indian Bank")
                .Set("txtBranchName", "Mylapore").Set("txtBAN", "6012345678").Set("txtIFSCCode", "IDIB000M001").Set("drpStatus", "4")
                .Set("txtSTRegNo", "ST0001").Set("txtGSTIN", "33AAAPR1234K1Z5").Set("chkMakeTDS", "on").Click("btnSave");
            Edit("Ravi Kumar");
            // Joining with | lets one assertion check all eight bank fields in order.
            Assert.Equal("Indian Bank|Mylapore|6012345678|IDIB000M001|4|ST0001|33AAAPR1234K1Z5|on", string.Join("|", Page["txtBankName"], Page["txtBranchName"],
                Page["txtBAN"], Page["txtIFSCCode"], Page["drpStatus"], Page["txtSTRegNo"], Page["txtGSTIN"], Page["chkMakeTDS"]));
            // The entry branch's name comes from GetNonEmployeeDetail's LEFT JOIN on
            // EntryBranchID.
            Assert.Contains("<b>Chennai Main<b/>", Page.Html);
        }

        [Fact]
        public void ZoneViewOnlyUpdatesTheGstin()
        {
            Host.Grant(Access.TDS, Access.IB);
            // Clears both flags that SignIn reads, so the user is neither super nor branch admin.
            Host.Execute("UPDATE users SET IsSuperAdmin = 0, IsBranchAdmin = 0");
            AddDeductee(1, "Zonal Deductee", "AAAPZ1234K", "", 1);
            // The page ID goes encrypted and URL-encoded; "1" gives the Zone heading and "2" the
            // Branch heading.
            Page.Get("ID=" + HttpUtility.UrlEncode(Host.Encrypt("1")));
            Assert.Contains("Masters -> Deductee (Non Employee-Zone)<", Page.Html);
            Assert.Contains("Masters -> Deductee (Non Employee-Branch)<", new Browser(Host).Get("ID=" + HttpUtility.UrlEncode(Host.Encrypt("2"))).Body);
            Edit("Zonal Deductee");
            Assert.Contains(">View</a>", Page.Html);
            Assert.DoesNotContain("hlnkDelete", Page.Html);
            Page.Set("txtGSTIN", "33AAAPZ1234K1Z1").Set("txtAddress1", "Changed").Click("btnSave");
            Assert.Contains("GSTIN Updated for the selected record.", Page.Alerts);
            // Only the GSTIN is stored, and the Address1 change is dropped; CONCAT_WS with an
            // empty address gives "33AAAPZ1234K1Z1|".
            Assert.Equal("33AAAPZ1234K1Z1|", Host.Scalar("SELECT CONCAT_WS('|', GSTIN, IFNULL(Address1, '')) FROM deductee"));
        }

        [Fact]
        public void PurchaseOrderLinkCarriesTheDeducteeEncrypted()
        {
            Host.Grant(Access.TDS, Access.SB);
            Page.Get();
            Page.Set("txtNonEmployeeName", "Supplier One").Set("cmbState", "29").Set("txtPanReference", "AAAPS1234K").Set("txtContactName", "arun prasad")
                .Set("txtPersonDesgn", "Manager").Set("txtFAX", "0441234").Set("txtMobileNo", "9840012345").Click("btnSave");
            Edit("Supplier One");
            // The contact name typed as "arun prasad" comes back title-cased.
            Assert.Equal("Arun Prasad|Manager|0441234|9840012345", string.Join("|", Page["txtContactName"], Page["txtPersonDesgn"], Page["txtFAX"], Page["txtMobileNo"]));
            Page.PostBack("lnkPurchaseOrder");
            // The link answers with a 302 redirect to the purchase order page.
            Assert.Equal(302, Page.Last.Status);
            // ID and Name are each at least 20 characters, and the plain name is absent, so both
            // are encrypted.
            Assert.Matches("^/PurchaseOrder/PurchaseOrder.aspx\\?ID=[^&]{20,}&Name=[^&]{20,}$", Page.Last.Location);
            Assert.DoesNotContain("Supplier", Page.Last.Location);
        }

        [Fact]
        public void PanStatusAsksTheVerificationService()
        {
            Host.Grant(Access.TDS, Access.JK);
            // Points VerifyPANFromNSDL at the stub, whose regex passes AAAPC1234K because its
            // fourth letter P is a holder type.
            Host.SetAppSetting("PanVerificationUrl", "http://127.0.0.1:" + SiteFixture.PanServicePort + "/verify");
            AddDeductee(1, "Checked", "AAAPC1234K");
            Page.Get();
            Edit("Checked");
            Page.Click("btnPANStatus");
            Assert.Contains("PAN is valid and is present in ITD database.", Page.Alerts);
            Assert.Equal("PAN is valid and is present in ITD database.", Page["txtPANStatus"]);
            Assert.Equal("PAN is valid and is present in ITD database.", Host.Scalar("SELECT PanStatus FROM deductee"));
            // X is not among the stub's holder letters, so AAAXC1234K gets INVALID.
            Page.Set("txtPanReference", "AAAXC1234K").Click("btnPANStatus");
            Assert.Contains("PAN is NOT present in ITD database. PAN is invalid.", Page.Alerts);
            // A URL that can't be asked, so the connection alert is shown.
            Host.SetAppSetting("PanVerificationUrl", "http://127.0.0.1:9/verify");
            Page.Click("btnPANStatus");
            Assert.Contains("Either Internet connection is not found/is slow or server is not responding.\\nPlease try again later.", Page.Alerts);
        }

        [Fact]
        public void LicenceFlagsDecideTheBoxesAndLabels()
        {
            Host.Grant(Access.TDS, Access.LowerDeduction, Access.CB, Access.MagentaControls);
            Host.Execute("UPDATE user_features SET IsAssigned = 0 WHERE FeatureName = 'BulkDeduction'");
            Page.Get();
            // With LowerDeduction and CB, Form 26 stays enabled while Form 27 is disabled and
            // unchecked, and the PAN status button is gone.
            Assert.False(Page.IsDisabled("chkForm26"));
            Assert.True(Page.IsDisabled("chkForm27"));
            Assert.Null(Page["chkForm27"]);
            Assert.DoesNotContain("btnPANStatus", Page.Html);

            // Reset clears the previous grants, so each scenario starts from its own licence.
            Host.Reset();
            Host.Grant(Access.TDS, Access.MagentaControls);
            Host.Execute("UPDATE user_features SET IsAssigned = 0");
            // With every user feature unassigned, the page redirects home.
            Assert.EndsWith("/Shared/Home.aspx", new Browser(Host).Get().Location);

            Host.Reset();
            Host.Grant(Access.TDS, Access.KB, Access.Reference);
            Assert.Contains(">Customer ID</span>", new Browser(Host).Get().Body);
            // The RefNE appSetting replaces the default Customer ID label on both reference
            // labels.
            Host.SetAppSetting("RefNE", "Vendor Code");
            string html = new Browser(Host).Get().Body;
            Assert.Contains("lblReferenceNo\">Vendor Code</span>", html);
            Assert.Contains("lblRefNoSearch\">Vendor Code</span>", html);
        }
    }
}
