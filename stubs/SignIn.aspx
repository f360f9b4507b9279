<%-- Stand-in for the trading sign-in service, which is not rebuilt here: it signs in whoever its
     query string names (UserId, UserCode, GroupId, GroupCode, OCToken, OMIP, OdinUser=Y/N, Product)
     and opens the menu page. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        FT.User user = new FT.User();
        user.UserId = Request.QueryString["UserId"];
        user.UserCode = Request.QueryString["UserCode"];
        user.GroupId = Request.QueryString["GroupId"];
        user.GroupCode = Request.QueryString["GroupCode"];
        user.OCToken = Request.QueryString["OCToken"];
        user.UserInfo.OMIP = Request.QueryString["OMIP"];
        user.OdinUser = Request.QueryString["OdinUser"] == "Y";
        Session["User"] = user;
        if (Request.QueryString["Product"] != null)
        {
            Session["Product"] = Request.QueryString["Product"];
        }
        Response.Redirect("~/src/Menu.aspx");
    }
</script>
