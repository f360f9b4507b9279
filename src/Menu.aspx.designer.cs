public partial class MenuPage
{
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCSSFileName;
    protected global::FT.iNetNet.MenuUC MenuUC1;
}
