/*
 * Builds a menu bar of nested server-side divs from App_Data/Menu.xml, filtered by device code "D"
 * or "M" and, unless other products are asked for, by the NetNet product. Each public Create
 * method chooses the menus, which of them expand their submenus and whether top-level menus are
 * links, then hands them to AddMenus. AddMenus records the first menu id and each menu's first
 * submenu client id, so DefMenuId and DefSubMenuId are meaningful only after a Create call.
 * SelectedMenuId, FromSL and FromHTML5 are read while building, and DisplayQuote only at render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;

namespace FT.iNetNet
{
    // The menus of App_Data/Menu.xml as divs DivLvl1_<id> holding a div DivLvl2_<id> per submenu.
    public class MenuUC : UserControl
    {
        /// <summary>
        /// Like FromHTML5 below, it is appended URL-encoded to every link built while it is
        /// non-empty.
        /// </summary>
        public string FromSL = string.Empty;
        public string FromHTML5 = string.Empty;
        /// <summary>
        /// Menu id given the Selected class, and when non-empty it overrides the first menu as
        /// DefMenuId.
        /// </summary>
        public string SelectedMenuId = string.Empty;
        public bool DisplayQuote = true;
        /// <summary>
        /// Set by the first menu AddMenus meets on this control, across all Create calls, and never
        /// reset.
        /// </summary>
        private string firstMenuId = string.Empty;
        /// <summary>
        /// Maps a menu id to the client id of its first listed submenu, such as "1" to
        /// "MenuUC1_DivLvl2_11", and menus built without submenus get no entry.
        /// </summary>
        private readonly Dictionary<string, string> firstSubMenuIds = new Dictionary<string, string>();

        public string DefMenuId
        {
            get { return SelectedMenuId != string.Empty ? SelectedMenuId : firstMenuId; }
        }

        public string DefSubMenuId
        {
            // Empty when the default menu was built without submenus or has none on this device.
            get { return firstSubMenuIds.ContainsKey(DefMenuId) ? firstSubMenuIds[DefMenuId] : string.Empty; }
        }

        public void CreateMenuforWeb()
        {
            AddMenus(Menus("D", false), "D", m => true, false);
        }

        public void CreateOtherProductMenuforWeb(string device)
        {
            // Unlike CreateMenuforWeb, menus of every product are included, on the given device.
            AddMenus(Menus(device, true), device, m => true, false);
        }

        // Only menu menuId shows its submenus, or DefMenuId when no menu has that id.
        public void CreateMenuforTab(int menuId, bool otherProducts)
        {
            List<XElement> menus = Menus("D", otherProducts).ToList();
            // Example: menuId 99 with no such menu gives null, so the comparison falls back to
            // DefMenuId, the selected or first listed menu.
            string subMenusOf = menus.Any(m => (string)m.Attribute("Id") == menuId.ToString()) ? menuId.ToString() : null;
            // DefMenuId is read inside the lambda, and because AddMenus sets firstMenuId before
            // calling it, even the first menu sees a default.
            AddMenus(menus, "D", m => (string)m.Attribute("Id") == (subMenusOf ?? DefMenuId), false);
        }

        // -1 lists the NetNet menus as links; another id lists that menu's submenus.
        public void CreateMenuforMobile(int menuId)
        {
            if (menuId == -1)
            {
                // Top-level menus only, each a link to Menu.aspx?MenuId=<id>, with none expanded.
                AddMenus(Menus("M", false), "M", m => false, true);
            }
            else
            {
                // Menus of any product are searched here, and an id matching none renders nothing.
                AddMenus(Menus("M", true).Where(m => (string)m.Attribute("Id") == menuId.ToString()), "M", m => true, false);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (DisplayQuote)
            {
                // Written before the child controls, so the quote box comes ahead of the menu
                // divs.
                writer.Write("<div id=\"DivQuote\"><input type=\"text\" id=\"txtSymbol\" /></div>");
            }
            base.Render(writer);
        }

        private IEnumerable<XElement> Menus(string device, bool otherProducts)
        {
            // The XML is reloaded from disk on every call, and the Product comparison with
            // "NetNet" is case-sensitive.
            return OnDevice(XDocument.Load(Server.MapPath("~/App_Data/Menu.xml")).Root.Elements("Menu"), device)
                .Where(m => otherProducts || (string)m.Attribute("Product") == Constants.Product.NetNet.ToString());
        }

        private static IEnumerable<XElement> OnDevice(IEnumerable<XElement> items, string device)
        {
            // Elements without a Device attribute show on every device.
            return items.Where(item => item.Attribute("Device") == null || (string)item.Attribute("Device") == device);
        }

        private void AddMenus(IEnumerable<XElement> menus, string device, Func<XElement, bool> withSubMenus, bool menuAsLink)
        {
            foreach (XElement menu in menus)
            {
                string id = (string)menu.Attribute("Id");
                if (firstMenuId == string.Empty)
                {
                    firstMenuId = id;
                }
                HtmlGenericControl menuDiv = Div("DivLvl1_" + id, menuAsLink ? "Menu.aspx?MenuId=" + id : null, (string)menu.Attribute("Text"));
                // Only the top-level div is marked, and submenus never get this class.
                if (id == SelectedMenuId)
                {
                    menuDiv.Attributes["class"] = "Selected";
                }
                // Added before its submenus, so the ClientID read below already carries the
                // control's prefix, as in MenuUC1_DivLvl2_11.
                Controls.Add(menuDiv);
                // Even a collapsed menu still gets its div and counts toward firstMenuId.
                if (!withSubMenus(menu))
                {
                    continue;
                }
                foreach (XElement subMenu in OnDevice(menu.Elements("SubMenu"), device))
                {
                    HtmlGenericControl subMenuDiv = Div("DivLvl2_" + (string)subMenu.Attribute("Id"), (string)subMenu.Attribute("Url"), (string)subMenu.Attribute("Text"));
                    menuDiv.Controls.Add(subMenuDiv);
                    // Keeps the first submenu in document order, and later ones or a repeated menu
                    // id do not replace it.
                    if (!firstSubMenuIds.ContainsKey(id))
                    {
                        firstSubMenuIds[id] = subMenuDiv.ClientID;
                    }
                }
            }
        }

        // A div with the text, as a link carrying FromSL and FromHTML5 when a url is given.
        private HtmlGenericControl Div(string id, string url, string text)
        {
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.ID = id;
            if (url == null)
            {
                div.InnerText = text;
                return div;
            }
            // The separator depends on whether the url already has a query, so OrderBook.aspx with
            // FromSL 1 becomes OrderBook.aspx?FromSL=1, while Menu.aspx?MenuId=4 gets &FromSL=1.
            if (FromSL != string.Empty)
            {
                url += (url.Contains("?") ? "&" : "?") + "FromSL=" + HttpUtility.UrlEncode(FromSL);
            }
            if (FromHTML5 != string.Empty)
            {
                url += (url.Contains("?") ? "&" : "?") + "FromHTML5=" + HttpUtility.UrlEncode(FromHTML5);
            }
            HtmlAnchor link = new HtmlAnchor();
            link.HRef = url;
            link.InnerText = text;
            div.Controls.Add(link);
            return div;
        }
    }
}
