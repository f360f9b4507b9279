<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Menu.aspx.cs" Inherits="MenuPage" %>
<%@ Register Src="MenuUC.ascx" TagName="MenuUC" TagPrefix="uc1" %>
<!DOCTYPE html>
<html>
<head>
    <title>Menu</title>
    <%= strCSS %>
    <link rel="stylesheet" type="text/css" href="<%= hidCSSFileName.Value %>" />
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="hidCSSFileName" runat="server" />
        <div id="divUserCode"><%: strUserCode %></div>
        <uc1:MenuUC ID="MenuUC1" runat="server" />
    </form>
    <script type="text/javascript">
        var strDetails = '<%= HttpUtility.JavaScriptStringEncode(strDetails) %>';
        var _strBOFlag = '<%= HttpUtility.JavaScriptStringEncode(_strBOFlag) %>';
        var _strBOEHDetails = '<%= HttpUtility.JavaScriptStringEncode(_strBOEHDetails) %>';
        var strNetNetAllied = '<%= HttpUtility.JavaScriptStringEncode(strNetNetAllied) %>';
        var strMenuId = '<%= HttpUtility.JavaScriptStringEncode(strMenuId) %>';
        var strSubMenuId = '<%= HttpUtility.JavaScriptStringEncode(strSubMenuId) %>';
        var strFromSL = '<%= HttpUtility.JavaScriptStringEncode(strFromSL) %>';
        [document.getElementById('MenuUC1_DivLvl1_' + strMenuId), document.getElementById(strSubMenuId)].forEach(function (div)
        {
            if (div)
            {
                div.className += ' Selected';
            }
        });
    </script>
</body>
</html>
