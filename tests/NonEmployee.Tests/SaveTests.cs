/*
 * Exercises adding, editing and deleting deductees on the page, along with the refusals on the
 * save path. These are a PAN the page calls the bank's, a duplicate PAN (which Access.KB lets the
 * user confirm), a duplicate reference number, a duplicate name and PAN, and deleting a deductee
 * that has transactions. Outcomes are checked from the alerts in the answer and by reading the
 * deductee, data_audit and audit_trail tables directly. FillNew gives every case the same fixed
 * field values apart from name, PAN and PAN choice.
 */
using Jalsano.WebLicense;
using Xunit;

namespace Jalsano.TDS.Tests
{
    public class SaveTests : PageTest
    {
        public SaveTests(SiteFixture site) : base(site)
        {
            // Adds LowerDeduction to the TDS flag for every case in this class.
            Host.Grant(Access.TDS, Access.LowerDeduction);
        }

        private void FillNew(string name, string pan, string panChoice = "PAN")
        {
            // Reloads the page first, so each new record starts from a fresh form whatever the
            // previous save left behind.
            Page.Get();
            Page.Click("btnNew");
            // Passing null for chkForm27 removes it from the post, as an unchecked box would; the
            // saved IsApplicable27 is then 0 while IsApplicable26 is 1.
            Page.Set("cmbSalutation", "4").Set("txtNonEmployeeName", name).Set("txtAddress1", "12 Anna Salai").Set("txtCity", "Chennai")
                .Set("cmbState", "29").Set("txtPinCode", "600002").Set("txtPhoneNumber", "04428520000").Set("txtEmailAddress", "accounts@example.in")
                .Set("ddlPan", panChoice).Set("txtPanReference", pan).Set("chkForm27", null).Set("cmbNonemployeeCode", "1");
        }

        [Fact]
        public void AddStoresTheDeducteeAndListsIt()
        {
            FillNew("Sundaram Traders", "AAAFS1234K");
            Page.Click("btnSave");
            Assert.Contains("Record Saved successfully.", Page.Alerts);
            // A successful save clears the form.
            Assert.Equal("", Page["txtNonEmployeeName"]);
            // Traced from FillNew: serial 1 as the first row in branch 2, salutation 4, city in
            // Address5, state 29, DeducteeCode 1 from cmbNonemployeeCode.
            Assert.Equal("1|4|12 Anna Salai|Chennai|29|600002|1|0|AAAFS1234K|1|accounts@example.in|04428520000",
                Host.Scalar("SELECT CONCAT_WS('|', SerialNumber, Salutation, Address1, Address5, StateID, PinCode, IsApplicable26, IsApplicable27, PAN," +
                            " DeducteeCode, EmailAddress, PhoneNumber) FROM deductee WHERE DeducteeName = 'Sundaram Traders' AND BranchID = 2"));
            Page.Click("btnShowAll");
            Assert.Contains("Sundaram Traders", Page.Html);
        }

        [Fact]
        public void EditLoadsTheFormAndUpdatesTheDeductee()
        {
            // Set before the edit; the data_audit text checked at the end is written by the save
            // under this setting.
            Host.SetAppSetting("DataAuditEvents", "µNONEMPPANUPDµ");
            AddDeductee(7, "Lakshmi Stores", "AAAFL1234K");
            Page.Get();
            Page.Click("btnShowAll");
            Page.Command("hlnkEdit", "Lakshmi Stores");
            Assert.Equal("Lakshmi Stores", Page["txtNonEmployeeName"]);
            Assert.Equal("29", Page["cmbState"]);
            Assert.Equal("AAAFL1234K", Page["txtPanReference"]);
            // The ID box holds the serial number, 7, not a database key.
            Assert.Equal("7", Page["txtNonEmployeeID"]);

            Page.Set("txtAddress1", "3 Car Street").Set("txtPanReference", "AAAFL9999K").Click("btnSave");
            Assert.Contains("Record Saved successfully.", Page.Alerts);
            // A count of 1 shows the edit updated the row instead of inserting another.
            Assert.Equal("1|3 Car Street|AAAFL9999K", Host.Scalar("SELECT CONCAT_WS('|', COUNT(*), MAX(Address1), MAX(PAN)) FROM deductee"));
            Assert.Equal("Non Employee Pan number changed from AAAFL1234K to AAAFL9999K,Serial No:7", Host.Scalar("SELECT AuditText FROM data_audit"));
        }

        [Fact]
        public void DeleteRemovesTheDeducteeUnlessItHasTransactions()
        {
            AddDeductee(1, "Kannan", "AAAPK1234K");
            AddDeductee(2, "Murugan", "AAAPM1234K");
            // Only Murugan gets a transaction, so Kannan can be deleted and Murugan cannot.
            Host.Execute("INSERT INTO deductee_transaction (DeducteeID, SectionID, Amount, TDSAmount, PaymentDate) SELECT DeducteeID, 6, 50000, 500, '2024-06-01' FROM deductee WHERE DeducteeName = 'Murugan'");
            Page.Get();
            Page.Click("btnShowAll");
            Assert.Contains("return OnDelete(&#39;Are you sure you want to delete Name - Kannan ?&#39;)", Page.Html);
            Page.Command("hlnkDelete", "Kannan");
            Assert.Contains("Record deleted successfully.", Page.Alerts);
            Page.Command("hlnkDelete", "Murugan");
            Assert.Contains("Transaction Detail(s) found.\\nDeductee cannot be deleted.", Page.Alerts);
            Assert.Equal("Murugan", Host.Scalar("SELECT GROUP_CONCAT(DeducteeName) FROM deductee"));
            // The list still shows Kannan, so deleting again reports the row as gone, and Edit on
            // it still answers with status 200.
            Page.Command("hlnkDelete", "Kannan");
            Assert.Contains("Record is already deleted..", Page.Alerts);
            Page.Command("hlnkEdit", "Kannan");
            Assert.Equal(200, Page.Last.Status);
        }

        [Fact]
        public void BankPanAndDuplicatePanAreRefused()
        {
            FillNew("Bank Itself", "AAACJ1234K");
            Page.Click("btnSave");
            // Messages keep the script's \n escapes, which is why the expected texts contain a
            // backslash and n.
            Assert.Contains("Given PAN is bank PAN number. \\n Cannot save record.", Page.Alerts);

            AddDeductee(1, "First Holder", "AAAPF1234K");
            FillNew("Second Holder", "AAAPF1234K");
            Page.Click("btnSave");
            Assert.Contains("Given Pan is already mentioned for some deductee(s).", Page.Alerts);
            // A count of 1 shows the second holder was not stored.
            Assert.Equal("1", Host.Scalar("SELECT COUNT(*) FROM deductee"));
        }

        [Fact]
        public void DuplicatePanIsSavedWhenTheUserConfirms()
        {
            // With KB the duplicate PAN is not refused outright. The page emits
            // ConfirmDuplicatePan(), and the test posts the confirmation itself. Name("") makes
            // the event target "ctl00$main$", and the argument is SaveNonEmployee.
            Host.Grant(Access.KB);
            AddDeductee(1, "First Holder", "AAAPF1234K");
            FillNew("Second Holder", "AAAPF1234K");
            Page.Click("btnSave");
            Assert.Contains("ConfirmDuplicatePan();", Page.Html);
            Page.PostBack("", "SaveNonEmployee");
            Assert.Contains("Record Saved successfully.", Page.Alerts);
            Assert.Equal("2", Host.Scalar("SELECT COUNT(*) FROM deductee WHERE PAN = 'AAAPF1234K'"));
        }

        [Fact]
        public void DeducteesWithoutPanGetTheNextReferenceNumber()
        {
            FillNew("No Pan One", "", "PANNOTAVBL");
            Page.Click("btnSave");
            FillNew("No Pan Two", "", "PANAPPLIED");
            Page.Click("btnSave");
            // Without a PAN, PANReference is numbered 1, 2 in save order, whichever PAN choice is
            // used.
            Assert.Equal("PANNOTAVBL 1,PANAPPLIED 2", Host.Scalar("SELECT GROUP_CONCAT(PAN, ' ', PANReference ORDER BY SerialNumber) FROM deductee"));
        }

        [Fact]
        public void FacadeRefusalsReachTheUser()
        {
            Host.Execute("UPDATE default_settings SET Pan = ''");
            Host.Grant(Access.Reference);
            AddDeductee(1, "Holder", "AAAPH1234K", "REF1");
            FillNew("Another", "AAAPA1234K");
            // REF1 is already held by Holder, so a second deductee with the same reference number
            // is refused.
            Page.Set("txtReferenceNo", "REF1").Click("btnSave");
            Assert.Contains("Found Duplication of Reference Number.\\nSaving Failed ", Page.Alerts);

            Host.Grant(Access.KB);
            FillNew("Holder", "AAAPH1234K");
            Page.Click("btnSave");
            // Holder again with the same PAN, confirmed as above, is refused as a name and PAN
            // duplicate.
            Page.PostBack("", "SaveNonEmployee");
            Assert.Contains("Duplication of Deductee Name & PAN is not allowed.", Page.Alerts);

            // Reset also drops LowerDeduction from the constructor; with TDS and IB only, the
            // duplicate PAN alert names serial 1 and its holder.
            Host.Reset();
            Host.Grant(Access.TDS, Access.IB);
            FillNew("Another", "AAAPH1234K");
            Page.Click("btnSave");
            Assert.Contains("Given PAN already exists in deductee details.  \\nSerial No.1 is the record available.\\n Name:Holder", Page.Alerts);
        }

        [Fact]
        public void AuditTrailRecordsCreateModifyAndDelete()
        {
            Host.SetAppSetting("IsAuditTrial", "true");
            FillNew("Audited", "AAAPA1234K");
            Page.Click("btnSave");
            Page.Click("btnShowAll");
            Page.Command("hlnkEdit", "Audited");
            Page.Click("btnSave");
            Page.Click("btnShowAll");
            Page.Command("hlnkDelete", "Audited");
            // Each audit row's type, user and whether its RecordID equals the highest RecordID.
            // The expected types run 1, 2, 3 in AuditID order, all by user 1 and all on that same
            // record.
            Assert.Equal("1 1 1,2 1 1,3 1 1", Host.Scalar("SELECT GROUP_CONCAT(a.AuditType, ' ', a.UserID, ' ', a.RecordID = d.ID ORDER BY a.AuditID)" +
                " FROM audit_trail a, (SELECT MAX(RecordID) AS ID FROM audit_trail) d"));
        }
    }
}
