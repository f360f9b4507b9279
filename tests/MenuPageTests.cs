/*
 * End-to-end tests start the real site once through the Site fixture, sign in through a stub page
 * and check the HTML of Menu.aspx. Each Menu call signs in a fresh cookie-bearing client, so each
 * call runs in its own session. Assertions read the page's JavaScript variables through Site.Field
 * and the rendered div ids, which carry the MenuUC1_ prefix of the menu control. Logging cases
 * note the log length first and look only at what was appended after it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Xunit;

namespace FT.iNetNet.Tests
{
    /// <summary>
    /// IClassFixture has xUnit build one Site for the whole class and dispose it after the last
    /// test, so every test shares one server.
    /// </summary>
    public class MenuPageTests : IClassFixture<Site>
    {
        private readonly Site site;

        public MenuPageTests(Site site)
        {
            this.site = site;
        }

        private string Menu(string signIn, string query, string userAgent = Site.Desktop)
        {
            // A null signIn gives a cookie-less client with no session user.
            HttpClient client = signIn == null ? new HttpClient() : site.SignIn(signIn);
            return site.Get(client, "/src/Menu.aspx?" + query, userAgent);
        }

        private static string Decrypt(string details)
        {
            // Undoes EncryptQueryStrings by URL-decoding and Base64-decoding, then treating the
            // first 16 bytes as the IV and the rest as CBC ciphertext.
            byte[] data = Convert.FromBase64String(HttpUtility.UrlDecode(details));
            using (Aes aes = Aes.Create())
            {
                // Must hash the same key text the site encrypts with, or decryption fails.
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes("QUERYSTRING_KEY_PLACEHOLDER"));
                aes.IV = data.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.Skip(16).ToArray(), aes.IV));
            }
        }

        [Fact]
        public void DesktopWithoutAlliedShowsTheWebMenu()
        {
            string page = Menu("OdinUser=N", string.Empty);
            Assert.Contains(">DLR1<", page);
            Assert.Contains("id=\"MenuUC1_DivLvl1_4\"", page);
            Assert.Contains("id=\"MenuUC1_DivLvl2_12\"", page);
            Assert.DoesNotContain("MenuUC1_DivLvl1_101", page);
            // strMenuId falls back to the first menu, 1, because nothing was selected.
            Assert.Equal(("1", string.Empty, "N"), (Site.Field(page, "strMenuId"), Site.Field(page, "strSubMenuId"), Site.Field(page, "strNetNetAllied")));
        }

        [Fact]
        public void HandOffDetailsCarryTheUserAndTheSessionKey()
        {
            string page = Menu("OdinUser=N", string.Empty);
            string details = Decrypt(Site.Field(page, "strDetails"));
            // The key differs for each session, so it is read back and reused in the expected
            // strings.
            string key = HttpUtility.ParseQueryString(details)["Key"];
            Assert.Equal("UserID=U1&UserCode=DLR1&GroupId=G1&Product=NetNet&Key=" + key + "&OCTokenID=T1&DealerCode=DLR1&GroupCode=GRP1&ManagerId=OM1", details);
            Assert.Equal("UserId=U1&GroupID=G1&Product=NetNet&SessionID=" + key, Site.Field(page, "_strBOEHDetails"));
            Assert.Equal("Y", Site.Field(page, "_strBOFlag"));
            // A second sign-in starts a new session, so its key must differ.
            string wms = Decrypt(Site.Field(Menu("OdinUser=N&Product=WMS", string.Empty), "strDetails"));
            Assert.Contains("&Product=WMS&", wms);
            Assert.DoesNotContain("Key=" + key, wms);
        }

        [Fact]
        public void AlliedDesktopRemapsOdinSubmenus()
        {
            string page = Menu("OdinUser=Y", "Allied=1&SubMenuId=MenuUC1_DivLvl2_801");
            // Odin submenu 801 maps to menu 201 and submenu 557, while 33 below keeps its own menu
            // 4.
            Assert.Contains("id=\"MenuUC1_DivLvl1_201\" class=\"Selected\"", page);
            Assert.Equal(("201", "MenuUC1_DivLvl2_557", "Y"), (Site.Field(page, "strMenuId"), Site.Field(page, "strSubMenuId"), Site.Field(page, "strNetNetAllied")));
            page = Menu("OdinUser=Y", "Allied=1&SubMenuId=MenuUC1_DivLvl2_33");
            Assert.Equal(("4", "MenuUC1_DivLvl2_33"), (Site.Field(page, "strMenuId"), Site.Field(page, "strSubMenuId")));
        }

        [Fact]
        public void TabletShowsOnlyTheSubmenusOfItsMenuAndNoQuote()
        {
            // MenuId=4 expands only menu 4, where 36 belongs to it and 11 belongs to menu 1.
            string page = Menu("OdinUser=N", "Allied=1&Tablet=1&MenuId=4");
            Assert.DoesNotContain("DivQuote", page);
            Assert.Contains("id=\"MenuUC1_DivLvl2_36\"", page);
            Assert.DoesNotContain("MenuUC1_DivLvl2_11", page);
            // Without a MenuId the default menu, 1, is expanded, so its submenu 11 shows.
            Assert.Contains("id=\"MenuUC1_DivLvl2_11\"", Menu("OdinUser=N", "Allied=1&Tablet=1"));
        }

        [Fact]
        public void MobileBuildsTopLevelThenOneMenuAndLogsABadMenuId()
        {
            string page = Menu("OdinUser=N", string.Empty, Site.IPhone);
            // With no MenuId, top-level menus render as links and no submenus appear.
            Assert.Contains("href=\"Menu.aspx?MenuId=4\"", page);
            Assert.DoesNotContain("MenuUC1_DivLvl2_", page);
            page = Menu("OdinUser=N", "MenuId=4", Site.IPhone);
            Assert.Contains("id=\"MenuUC1_DivLvl2_34\"", page);
            // The closing quote keeps ids such as DivLvl1_101 from matching.
            Assert.DoesNotContain("MenuUC1_DivLvl1_1\"", page);
            // Only log text appended after this length is examined, so earlier entries cannot
            // satisfy the check.
            long logged = File.Exists(Site.ErrorLog) ? new FileInfo(Site.ErrorLog).Length : 0;
            // A non-numeric MenuId renders no menu divs and adds a Page_Load entry to the log.
            Assert.DoesNotContain("id=\"MenuUC1_Div", Menu("OdinUser=N", "MenuId=abc", Site.IPhone));
            Assert.Contains("Menu.aspx | Page_Load | ", File.ReadAllText(Site.ErrorLog).Substring((int)logged));
        }

        [Fact]
        public void WmsSessionGetsTheApiStyleSheet()
        {
            string page = Menu("OdinUser=N&Product=WMS", string.Empty);
            // WMS gets stylesapi.css alongside NetNet.css, and other products get styles.css.
            Assert.Contains("href=\"css/stylesapi.css\"", page);
            Assert.Contains("href=\"css/NetNet.css\"", page);
            Assert.Contains("href=\"css/styles.css\"", Menu("OdinUser=N&Product=OTHER", string.Empty));
        }

        [Fact]
        public void WithoutSignInThePageRendersEmptyAndLogsTheError()
        {
            long logged = File.Exists(Site.ErrorLog) ? new FileInfo(Site.ErrorLog).Length : 0;
            string page = Menu(null, string.Empty);
            Assert.Equal(string.Empty, Site.Field(page, "strDetails") + Site.Field(page, "strMenuId") + Site.Field(page, "strNetNetAllied"));
            Assert.DoesNotContain("id=\"MenuUC1_Div", page);
            string entry = File.ReadAllText(Site.ErrorLog).Substring((int)logged);
            Assert.Contains("Menu.aspx | Page_Load | ", entry);
            // A stack-trace frame shows that the entry was written with its trace.
            Assert.Contains("at MenuPage.Page_Load", entry);
        }

        [Fact]
        public void MenuIdIsPreselectedOnlyForSsoProductsOrFromSL()
        {
            string page = Menu("OdinUser=N", "Allied=1&MenuId=4");
            // MenuId alone selects nothing, so strSubMenuId is the first submenu of the first
            // menu.
            Assert.DoesNotContain("class=\"Selected\"", page);
            Assert.Equal(("4", "MenuUC1_DivLvl2_11"), (Site.Field(page, "strMenuId"), Site.Field(page, "strSubMenuId")));
            page = Menu("OdinUser=N", "Allied=1&MenuId=4&FromSL=1");
            // With FromSL, menu 4 is selected and DefSubMenuId becomes its first submenu, 33.
            Assert.Contains("id=\"MenuUC1_DivLvl1_4\" class=\"Selected\"", page);
            Assert.Equal(("1", "MenuUC1_DivLvl2_33"), (Site.Field(page, "strFromSL"), Site.Field(page, "strSubMenuId")));
            Assert.Contains("href=\"OrderBook.aspx?FromSL=1\"", page);
            // A lower-case product code still preselects, in line with the upper-cased
            // SSO_PRODUCT_LIST keys.
            Assert.Contains("id=\"MenuUC1_DivLvl1_101\" class=\"Selected\"", Menu("OdinUser=N&Product=wms", "Allied=1&MenuId=101"));
        }

        [Fact]
        public void NonOdinUsersKeepOnlySubmenu690()
        {
            string page = Menu("OdinUser=N", "Allied=1&SubMenuId=MenuUC1_DivLvl2_690");
            // Submenu 690 keeps its menu 101 for a non-Odin user, while 801 below falls back to
            // menu 1 and submenu 11.
            Assert.Equal(("101", "MenuUC1_DivLvl2_690"), (Site.Field(page, "strMenuId"), Site.Field(page, "strSubMenuId")));
            page = Menu("OdinUser=N", "Allied=1&SubMenuId=MenuUC1_DivLvl2_801");
            Assert.Equal(("1", "MenuUC1_DivLvl2_11"), (Site.Field(page, "strMenuId"), Site.Field(page, "strSubMenuId")));
        }

        [Fact]
        public void DesktopOnlySubmenusStayOffMobile()
        {
            string page = Menu("OdinUser=N", "Allied=1&MenuId=1", Site.IPhone);
            // Submenu 12 is desktop-only, so OnDevice drops it for the iPhone while 11 stays.
            Assert.Contains("id=\"MenuUC1_DivLvl2_11\"", page);
            Assert.DoesNotContain("MenuUC1_DivLvl2_12", page);
        }
    }
}
