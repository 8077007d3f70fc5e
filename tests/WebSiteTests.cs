/*
 * Drives the web site through Page, which opens a path and clicks buttons or posts fields,
 * asserting on the HTML and the final URL. Each test starts from Hosts.Reset and seeds data
 * through Hosts and DataAccessUtility. The tests cover the master-page menu, the status page's
 * host filter and colours, and adding, editing and deleting users and address mappings.
 */
using System.Text.RegularExpressions;
using Scoreboard.SystemMonitor.Data;
using Xunit;

namespace Scoreboard.SystemMonitor.Tests
{
    public class WebSiteTests
    {
        public WebSiteTests()
        {
            Hosts.Reset();
        }

        [Fact]
        public void EveryPageIsReachedFromTheMasterPageMenu()
        {
            // Both pages use the master page, so each must carry all seven menu links.
            foreach (string path in new[] { "Default.aspx", "About.aspx" })
            {
                string html = Page.Open(path).Html;
                foreach (string page in new[] { "Default", "DisplayComputerNetworkStatus", "AdminAddressMappingList",
                    "AdminAddressMappingEditPage", "AdminListPage", "AdminEditPage", "About" })
                {
                    Assert.Contains("<a class=\"level1\" href=\"" + page + ".aspx\">", html);
                }
            }
            Assert.Contains("<h2>About</h2>", Page.Open("About.aspx").Html);
        }

        [Fact]
        public void StatusPageShowsTheChosenHostsClientsWithStatusColoured()
        {
            foreach (var client in new[] { new { Name = "normal", Minutes = 0 }, new { Name = "alarm", Minutes = 6 }, new { Name = "critical", Minutes = 20 } })
            {
                Hosts.Heartbeat("board-2", client.Name, client.Minutes);
                DataAccessUtility.SaveStatusSubscription(new SystemStatusSubscription { UserName = "ann", HostAddress = "board-2", ClientAddress = client.Name });
            }
            // A client on another host shows before filtering and must vanish once board-2 is
            // chosen.
            Hosts.Heartbeat("board-1", "other", 0);
            DataAccessUtility.SaveStatusSubscription(new SystemStatusSubscription { UserName = "ann", HostAddress = "board-1", ClientAddress = "other" });

            Page page = Page.Open("DisplayComputerNetworkStatus.aspx");
            Assert.Contains("<td>other</td>", page.Html);
            // Posts the page back from FilterDropDown with board-2 selected.
            page = page.Post("ctl00$MainContent$FilterDropDown", "", "FilterDropDown", "board-2");

            Assert.Contains("<meta http-equiv=\"refresh\" content=\"30\"", page.Html);
            Assert.DoesNotContain("<td>other</td>", page.Html);
            // Each row holds the client, a cell of any text, the minutes since the heartbeat and
            // the status in its colour: Green, OrangeRed or Red.
            Assert.Matches("<td>normal</td><td>[^<]*</td><td>0</td><td style=\"color:Green;\">Normal</td>", page.Html);
            Assert.Matches("<td>alarm</td><td>[^<]*</td><td>6</td><td style=\"color:OrangeRed;\">Alarm</td>", page.Html);
            Assert.Matches("<td>critical</td><td>[^<]*</td><td>20</td><td style=\"color:Red;\">Critical</td>", page.Html);
        }

        [Fact]
        public void UsersAreAddedEditedAndDeletedThroughTheEditPage()
        {
            // Fills the labelled fields, then presses Insert; a successful insert ends on the list
            // page.
            Page page = Page.Open("AdminEditPage.aspx").Click("Insert", "User", "ann", "First Name", "Ann", "Last Name", "Lee", "Email", "ann@example.com");
            Assert.EndsWith("/AdminListPage.aspx", page.Url);
            Assert.Contains("<td>ann</td><td>Ann</td><td>Lee</td><td>ann@example.com</td>", page.Html);

            // Edit switches the form to edit mode so Update can change the e-mail address.
            page = Page.Open("AdminEditPage.aspx?UserName=ann").Click("Edit").Click("Update", "Email", "lee@example.com");
            Assert.Contains("<td>ann</td><td>Ann</td><td>Lee</td><td>lee@example.com</td>", page.Html);

            page = Page.Open("AdminEditPage.aspx?UserName=ann").Click("Delete");
            Assert.EndsWith("/AdminListPage.aspx", page.Url);
            Assert.DoesNotContain("<td>ann</td>", page.Html);
        }

        [Fact]
        public void MappingsAreAddedEditedAndDeletedThroughTheEditPage()
        {
            // The user and the host must exist so the drop-down lists can offer ann and board-1.
            Hosts.Sql("INSERT INTO tblSystemUsers VALUES ('ann', 'Ann', 'Lee', 'ann@example.com')");
            Hosts.Heartbeat("board-1", "10.0.0.1", 0);

            Page page = Page.Open("AdminAddressMappingEditPage.aspx")
                .Click("Insert", "UserDropDownList", "ann", "HostDropDownList", "board-1", "Client", "10.0.0.9", "Notes", "gym");
            Assert.EndsWith("/AdminAddressMappingList.aspx", page.Url);
            Assert.Contains("<td>ann</td><td>board-1</td><td>10.0.0.9</td><td>gym</td>", page.Html);

            // Takes the first edit link on the list; the href is HTML, so &amp; is turned back
            // into & before opening it.
            string edit = Regex.Match(page.Html, "href=\"(AdminAddressMappingEditPage.aspx\\?[^\"]+)\"").Groups[1].Value.Replace("&amp;", "&");
            page = Page.Open(edit).Click("Edit").Click("Update", "Notes", "hall");
            Assert.Contains("<td>Notes</td><td>hall</td>", page.Html);

            // Cancel from edit mode returns to the list page.
            Assert.EndsWith("/AdminAddressMappingList.aspx", Page.Open(edit).Click("Edit").Click("Cancel").Url);

            // page still shows the mapping after Update, so Delete here removes it and the list
            // then shows its empty text.
            page.Click("Delete");
            Assert.Contains(">No address mappings.</td>", Page.Open("AdminAddressMappingList.aspx").Html);
        }
    }
}
