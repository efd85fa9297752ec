/*
 * Checks the deductee list on the page. This covers paging with first, previous, next and last,
 * the cmbGoTo and txtGoToPage controls, searching by name, PAN or reference number, and how the
 * reference column and the delete link follow the licence and corrections. The constructor seeds
 * twelve deductees in branch 2 and one in branch 3 before loading the page. That is why the totals
 * asserted are 12, or 13 after one more add, and why the branch 3 row never shows.
 */
using System.Text.RegularExpressions;
using Jalsano.WebLicense;
using Xunit;

namespace Jalsano.TDS.Tests
{
    public class ListTests : PageTest
    {
        public ListTests(SiteFixture site) : base(site)
        {
            Host.Grant(Access.TDS);
            for (int i = 1; i <= 12; i++)
            {
                // For i = 3 this gives Deductee 03, PAN AAAPD1003K and reference R3. The zero
                // padding keeps the names distinct as substrings, so "Deductee 1" cannot match a
                // search meant for "Deductee 10".
                AddDeductee(i, "Deductee " + i.ToString("00"), "AAAPD" + (1000 + i) + "K", "R" + i);
            }
            // Same serial number as the first row but branch 3, so it must stay out of every
            // branch 2 listing.
            AddDeductee(1, "Other Branch", "AAAPO1000K", "", 3);
            Page.Get();
        }

        [Fact]
        public void ShowAllPagesThroughTheBranchsDeductees()
        {
            Page.Click("btnShowAll");
            // Ten rows per page: 12 rows give page 1 with rows 1-10 and page 2 with rows 11-12.
            Assert.Contains("Showing 1-10 of 12 [Page 1 of 2]", Page.Html);
            Assert.Contains("Deductee 10", Page.Html);
            Assert.DoesNotContain("Deductee 11", Page.Html);
            Assert.DoesNotContain("Other Branch", Page.Html);
            Assert.Contains("TAMIL NADU", Page.Html);
            Assert.Contains("NonCompanies", Page.Html);
            // A search from a second Browser, with its own session, runs before Next. The paging
            // asserts that follow expect Page's list to be unaffected by it.
            Browser other = new Browser(Host);
            other.Get();
            other.Set("txtSearchName", "Deductee 03").Click("btnSearch");

            Page.Click("btnNext");
            Assert.Contains("Showing 11-12 of 12 [Page 2 of 2]", Page.Html);
            Assert.Contains("Deductee 12", Page.Html);
            Assert.True(Page.IsDisabled("btnNext"));

            Page.Click("btnFirst");
            Assert.Contains("Showing 1-10 of 12 [Page 1 of 2]", Page.Html);
            Page.Click("btnLast");
            Assert.Contains("Showing 11-12 of 12 [Page 2 of 2]", Page.Html);
            Page.Click("btnPrevious");
            Assert.Contains("Showing 1-10 of 12 [Page 1 of 2]", Page.Html);

            // Picking 20 in cmbGoTo puts all 12 rows on a single page.
            Page.Set("cmbGoTo", "20").PostBack("cmbGoTo");
            Assert.Contains("Showing 1-12 of 12 [Page 1 of 1]", Page.Html);
        }

        [Fact]
        public void GoToPageKeepsWithinThePages()
        {
            Page.Click("btnShowAll");
            // Page 9 lies past the end and lands on page 2. A 0 leaves the selected page at 2, and
            // non-numeric text puts the box back to 2.
            Page.Set("txtGoToPage", "9").PostBack("txtGoToPage");
            Assert.Contains("Showing 11-12 of 12 [Page 2 of 2]", Page.Html);
            Page.Set("txtGoToPage", "0").PostBack("txtGoToPage");
            Assert.Equal("2", Page["selectedPageIndex"]);
            Page.Set("txtGoToPage", "x").PostBack("txtGoToPage");
            Assert.Equal("2", Page["txtGoToPage"]);
        }

        [Fact]
        public void SearchListsOnlyTheMatches()
        {
            // The apostrophe tests quoting through the search; AddDeductee doubles it for its own
            // SQL.
            AddDeductee(13, "Sean O'Brien", "AAAPB1013K");
            Page.Set("txtSearchName", "O'Brien").Click("btnSearch");
            Assert.Contains("Showing 1-1 of 1 [Page 1 of 1]", Page.Html);
            Assert.Contains("Sean O'Brien", Page.Html);

            // Each search clears the previous criterion, so only one filter applies at a time.
            Page.Set("txtSearchName", "").Set("txtSearchPAN", "AAAPD1003K").Click("btnSearch");
            Assert.Contains("Showing 1-1 of 1 [Page 1 of 1]", Page.Html);
            Assert.Contains("Deductee 03", Page.Html);

            Page.Set("txtSearchPAN", "").Set("txtSearchReferenceNo", "R12").Click("btnSearch");
            Assert.Contains("Showing 1-1 of 1 [Page 1 of 1]", Page.Html);
            Assert.Contains("Deductee 12", Page.Html);

            Page.Click("btnShowAll");
            Assert.Contains("Showing 1-10 of 13 [Page 1 of 2]", Page.Html);
            // Show All lists all 13 and leaves the search fields empty.
            Assert.Equal("", Page["txtSearchReferenceNo"]);
        }

        [Fact]
        public void NoMatchesDisablesTheNavigation()
        {
            Page.Set("txtSearchName", "Nobody").Click("btnSearch");
            // With no match every count is 0 and the navigation is disabled.
            Assert.Contains("Showing 0-0 of 0 [Page 0 of 0]", Page.Html);
            Assert.True(Page.IsDisabled("btnLast"));
        }

        [Fact]
        public void ReferenceColumnAndDeleteLinkFollowLicenceAndCorrections()
        {
            // Marks serial 1 as used in a correction. Its row's Delete link should be rendered
            // disabled, while other rows such as Deductee 02 keep the confirm script.
            Host.Execute("UPDATE deductee SET IsUsedInCorrection = 1 WHERE SerialNumber = 1");
            Page.Click("btnShowAll");
            // Without Access.Reference the reference column is not rendered at all; after granting
            // it and reloading, row 1 shows R1.
            Assert.DoesNotContain("colReference", Page.Html);
            // Picks the first table row whose first cell is exactly 1 and checks that its Delete
            // link carries the disabled class.
            Assert.Matches("hlnkDelete[^\"]*\" class=\"aspNetDisabled\">Delete</a>", Regex.Match(Page.Html, "<tr>[^<]*<td>1</td>.*?</tr>", RegexOptions.Singleline).Value);
            Assert.Contains("OnDelete(&#39;Are you sure you want to delete Name - Deductee 02 ?&#39;)", Page.Html);

            Host.Grant(Access.Reference);
            Page.Get();
            Page.Click("btnShowAll");
            Assert.Matches("colReference[^\"]*\">R1</td>", Page.Html);
        }
    }
}
