/*
 * Builds the menu page for the logged-in user. On every request, Page_Load reads the user code,
 * the stylesheet include and the FromSL/FromHTML5 flags. On first load only, it also picks the
 * stylesheet file and decides how MenuUC1 builds its menu. Mobile requests build the mobile menu
 * directly unless both MenuId and Allied are present, and every other first load goes through
 * funNetAllied. That method fills the protected strings the markup reads: an encrypted user query
 * string, back-office details, and the selected menu and submenu ids, taken from the query string,
 * from fixed remaps or from MenuUC1's defaults.
 */
using FT;
using FT.iNetNet;
using FT.GenericBL;
using FT.TradingBL;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;

public partial class MenuPage : FT.BasePage, IRequiresSessionState
{
    protected string strUserCode = string.Empty;
    /// <summary>
    /// Encrypted user and session data built in funNetAllied; stays empty on post-backs and when
    /// the mobile branch builds the menu directly.
    /// </summary>
    protected string strDetails = string.Empty;
    protected string _strBOFlag = string.Empty;
    protected string _strBOEHDetails = string.Empty;
    /// <summary>
    /// "Y" when the request carries Allied and "N" otherwise; only funNetAllied sets it.
    /// </summary>
    protected string strNetNetAllied = string.Empty;
    /// <summary>
    /// Together with strSubMenuId, holds the menu selection for the markup; values copied from the
    /// query string are HTML-encoded first.
    /// </summary>
    protected String strMenuId = string.Empty;
    protected String strSubMenuId = string.Empty;
    protected string strCSS = string.Empty;
    /// <summary>
    /// HTML-encoded FromSL value; funNetAllied compares it with "1", so Page_Load must assign it
    /// before calling that method.
    /// </summary>
    public string strFromSL = string.Empty;
    /// <summary>
    /// Assigned only on first load, before funNetAllied reads it to choose between "M" and "D"; on
    /// post-backs it stays false.
    /// </summary>
    protected bool IsMobileRequest;
    /// <summary>
    /// Filled lazily in the Allied branch of funNetAllied.
    /// </summary>
    private User user;

    protected void Page_Load(object sender, EventArgs e)
    {

        try
        {
            
            strUserCode = SessionManager.GetLoggedinUser.UserCode;
            //Set CSS stylesheet
            strCSS = Utility.IncludeCSS(Constants.Product.NetNet.ToString());

            if (Request.QueryString["FromSL"] != null)
            {
                
                // The decoded value goes to the control as is, while the markup field gets an
                // encoded copy.
                string fromSL = System.Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["FromSL"]));
                MenuUC1.FromSL = fromSL;
                strFromSL = HttpUtility.HtmlEncode(fromSL);
            }
            if (Request.QueryString["FromHTML5"] != null)
            {
                MenuUC1.FromHTML5 = System.Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["FromHTML5"]));
            }

            if (!Page.IsPostBack)
            {
                // Session Product "WMS" in any letter case swaps to stylesapi.css; for example,
                // "wms" becomes "WMS" and matches, while a missing Product keeps styles.css.
                hidCSSFileName.Value = BasePage.CSSFolder + "styles.css";
                if (SessionManager.GetSessionObject("Product") != null)
                {
                    if (Convert.ToString(SessionManager.GetSessionObject("Product")).ToUpper() == "WMS")
                    {
                        hidCSSFileName.Value = BasePage.CSSFolder + "stylesapi.css";
                    }
                }
                IsMobileRequest = FT.Utility.IsMobileDevice();//Check if Req is from Mobile
                if (IsMobileRequest == true)
                {

                    if (Request.QueryString["MenuId"] != null)
                    {
                        if (Request.QueryString["Allied"] == null)
                        {
                            // A non-numeric MenuId makes Convert.ToInt32 throw, and the catch
                            // below logs it without building a menu.
                            MenuUC1.CreateMenuforMobile(Convert.ToInt32(HttpUtility.HtmlDecode(Request.QueryString["MenuId"])));
                        }
                        else
                        {
                            funNetAllied();
                        }
                    }
                    else
                    {
                        // -1 is passed when no MenuId was requested.
                        MenuUC1.CreateMenuforMobile(-1);
                    }
                }
                else
                {
                    funNetAllied();
                }
            }
        }

        catch (Exception ex)
        {
            // Errors are logged and swallowed, so the page still renders with whatever fields were
            // set.
            FT.GenericBL.ErrorLog.WriteLog("Menu.aspx", "Page_Load", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }

    private void funNetAllied()
    {
        try
        {
            User loggedInUser = SessionManager.GetLoggedinUser;
            NameValueCollection data = new NameValueCollection();
            data.Add("UserID", System.Web.HttpUtility.UrlEncode(loggedInUser.UserId, System.Text.Encoding.Default));
            data.Add("UserCode", System.Web.HttpUtility.UrlEncode(loggedInUser.UserCode, System.Text.Encoding.Default));
            data.Add("GroupId", System.Web.HttpUtility.UrlEncode(loggedInUser.GroupId, System.Text.Encoding.Default));
            // Convert.ToString of a missing session value gives "", so both null and empty fall
            // back to "NetNet".
            if (Convert.ToString(Session["Product"]) == "")
                data.Add("Product", "NetNet");
            else
                data.Add("Product", Convert.ToString(Session["Product"]));
            // The same GetSessionId call with third argument 0 is repeated at 117, so both the
            // encrypted and the plain strings carry the same kind of key.
            data.Add("Key", System.Web.HttpUtility.UrlEncode(CommonMethods.GetSessionId(loggedInUser.UserId, loggedInUser.GroupId, 0), System.Text.Encoding.Default));
            data.Add("OCTokenID", System.Web.HttpUtility.UrlEncode(loggedInUser.OCToken, System.Text.Encoding.Default));
            data.Add("DealerCode", System.Web.HttpUtility.UrlEncode(loggedInUser.UserCode, System.Text.Encoding.Default));
            data.Add("GroupCode", System.Web.HttpUtility.UrlEncode(loggedInUser.GroupCode, System.Text.Encoding.Default));
            data.Add("ManagerId", System.Web.HttpUtility.UrlEncode(loggedInUser.UserInfo.OMIP, System.Text.Encoding.Default));
            strDetails = FT.TradingBL.CryptoQueryStringHandler.EncryptQueryStrings(data, "QUERYSTRING_KEY_PLACEHOLDER");

            _strBOFlag = FT.GenericBL.ConfigManager.BACKOFFICE_VIEW_STATUS.ToString().Trim();
            // Plain text, not encrypted; Product is fixed to NetNet whatever the session holds.
            _strBOEHDetails = "UserId=" + loggedInUser.UserId + "&GroupID=" + loggedInUser.GroupId + "&Product=NetNet&SessionID=" + CommonMethods.GetSessionId(loggedInUser.UserId, loggedInUser.GroupId, 0);
            strNetNetAllied = "N";

            if (Request.QueryString["Allied"] != null)
            {
                string strSessionProduct = string.Empty;
                if (Session["Product"] != null)
                {
                    strSessionProduct = Convert.ToString(Session["Product"]);
                }
                // The list lookup uses the upper-cased session product, so a missing Product looks
                // up "". FromSL "1" qualifies on its own.
                if (GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(strSessionProduct.ToUpper()) || strFromSL == "1")
                {
                    if (Request.QueryString["MenuId"] != null && Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["MenuId"])) != "")
                    {
                        MenuUC1.SelectedMenuId = HttpUtility.HtmlDecode(Convert.ToString(Request.QueryString["MenuId"]));
                    }
                }
                if (user == null)
                {
                    user = SessionManager.GetLoggedinUser;
                }
                // Only for OdinUser: certain submenu ids are mapped to a top-level menu id before
                // the menu is built below. 801 maps to 201, 802 to 101, and 33, 34 and 36 all map
                // to 4.
                if (Request.QueryString["SubMenuId"] != null && HttpUtility.HtmlDecode(Convert.ToString(Request.QueryString["SubMenuId"])) != "" && user.OdinUser == true)
                {
                    if (Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["SubMenuId"])) == "MenuUC1_DivLvl2_801")
                    {
                        MenuUC1.SelectedMenuId = "201";
                    }
                    else if (Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["SubMenuId"])) == "MenuUC1_DivLvl2_802")
                    {
                        MenuUC1.SelectedMenuId = "101";
                    }
                    else if (Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["SubMenuId"])) == "MenuUC1_DivLvl2_33")
                    {
                        MenuUC1.SelectedMenuId = "4";
                    }
                    else if (Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["SubMenuId"])) == "MenuUC1_DivLvl2_34")
                    {
                        MenuUC1.SelectedMenuId = "4";
                    }
                    else if (Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["SubMenuId"])) == "MenuUC1_DivLvl2_36")
                    {
                        MenuUC1.SelectedMenuId = "4";
                    }
                }

                strNetNetAllied = "Y";
                // Tablet takes precedence over mobile and also needs a numeric MenuId, otherwise
                // the conversion throws.
                if (Request.QueryString["Tablet"] != null)
                {
                    MenuUC1.DisplayQuote = false;
                    MenuUC1.CreateMenuforTab(Convert.ToInt32(HttpUtility.HtmlDecode(Request.QueryString["MenuId"])), true);
                }
                else if (IsMobileRequest == true)
                {
                    MenuUC1.CreateOtherProductMenuforWeb("M");
                }
                else
                {
                    MenuUC1.CreateOtherProductMenuforWeb("D");
                }


                // A missing or empty MenuId falls back to DefMenuId, which is read only after the
                // Create call above.
                if (Request.QueryString["MenuId"] != null)
                {
                    if (Convert.ToString(Request.QueryString["MenuId"]) != "")
                    {
                        strMenuId = HttpUtility.HtmlEncode(Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["MenuId"])));
                    }
                    else
                    {
                        strMenuId = MenuUC1.DefMenuId;
                    }
                }
                else
                {
                    strMenuId = MenuUC1.DefMenuId;
                }

                if (Request.QueryString["SubMenuId"] != null)
                {
                    // Comparisons below use the encoded value. They run one after another: 801
                    // becomes menu 201 with submenu 557, and that result matches no later check.
                    // 802 becomes 101 with submenu 113, and 690 keeps its id with menu 101.
                    if ((Convert.ToString(Request.QueryString["SubMenuId"]) != "") && (user.OdinUser == true))
                    {
                        strSubMenuId = HttpUtility.HtmlEncode(Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["SubMenuId"])));

                        if (strSubMenuId == "MenuUC1_DivLvl2_801")
                        {
                            strMenuId = "201";
                            strSubMenuId = "MenuUC1_DivLvl2_557";
                        }

                        if (strSubMenuId == "MenuUC1_DivLvl2_802")
                        {
                            strMenuId = "101";
                            strSubMenuId = "MenuUC1_DivLvl2_113";
                        }

                        if (strSubMenuId == "MenuUC1_DivLvl2_690")
                        {
                            strMenuId = "101";
                            strSubMenuId = "MenuUC1_DivLvl2_690";
                        }
                    }
                    else
                    {
                        // For non-Odin users or an empty value, only 690 survives, forcing menu
                        // 101. Anything else, for example "MenuUC1_DivLvl2_113", is replaced by
                        // DefSubMenuId.
                        strSubMenuId = Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["SubMenuId"]));
                        if (strSubMenuId == "MenuUC1_DivLvl2_690")
                        {
                            strMenuId = "101";
                            strSubMenuId = "MenuUC1_DivLvl2_690";
                        }
                        else
                        {
                            strSubMenuId = MenuUC1.DefSubMenuId;
                        }
                    }
                }
                else
                {
                    strSubMenuId = MenuUC1.DefSubMenuId;
                }
            }
            else
            {
                // Without Allied, the ids are taken from the query string as given. There is no
                // fallback to control defaults: MenuId defaults to "1" and SubMenuId to "".
                MenuUC1.CreateMenuforWeb();
                if (Request.QueryString["MenuId"] != null)
                {
                    strMenuId = HttpUtility.HtmlEncode(Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["MenuId"])));
                }
                else
                {
                    strMenuId = "1";
                }
                if (Request.QueryString["SubMenuId"] != null)
                {
                    // Unlike the Allied branch, an empty SubMenuId stays empty here.
                    strSubMenuId = HttpUtility.HtmlEncode(Convert.ToString(HttpUtility.HtmlDecode(Request.QueryString["SubMenuId"])));
                }
                else
                {
                    strSubMenuId = "";
                }
            }
        }
        catch (Exception ex)
        {
            // Fields already assigned keep their values after a logged failure, so the markup may
            // see a partial selection.
            FT.GenericBL.ErrorLog.WriteLog("Menu.aspx", "funNetAllied", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
}
