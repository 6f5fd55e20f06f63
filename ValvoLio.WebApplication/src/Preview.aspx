<%@ Page Language="C#" AutoEventWireup="true" Inherits="ValvoLio.WebApplication.Preview" %>
<!DOCTYPE html>
<html lang="<%= Language %>">
<head id="Head1" runat="server">
    <title>ValvoLio</title>
    <link href="css/<%= stylesheet %>.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <table>
        <tr><td><asp:Label ID="lbSent" runat="server" /></td><td><asp:Literal ID="ltSent" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbFrom" runat="server" /></td><td><asp:Literal ID="ltFrom" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbTo" runat="server" /></td><td><asp:Literal ID="ltTo" runat="server" /></td></tr>
        <tr<%= HasCC ? "" : " class=\"hidden\"" %>><td><asp:Label ID="lbCC" runat="server" /></td><td><asp:Literal ID="ltCC" runat="server" /></td></tr>
        <tr<%= HasBCC ? "" : " class=\"hidden\"" %>><td><asp:Label ID="lbBCC" runat="server" /></td><td><asp:Literal ID="ltBCC" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lbSubject" runat="server" /></td><td><asp:Literal ID="ltSubject" runat="server" /></td></tr>
    </table>
    <div<%= HasAttachments ? "" : " class=\"hidden\"" %>>
        <asp:Repeater ID="repeaterAttachments" runat="server">
            <ItemTemplate>
                <a href="Preview.aspx?<%# (string)Eval("ElementType") == "message" ? "uid" : "download" %>=<%# Eval("ShortTermIdentifier") %>"
                    title="<%# HttpUtility.HtmlAttributeEncode((string)Eval("ToolTip")) %>"><img src="<%# ResolveUrl((string)Eval("ImageUrl")) %>" alt="" />
                    <%# HttpUtility.HtmlEncode((string)Eval("DisplayName")) %></a>
            </ItemTemplate>
        </asp:Repeater>
    </div>
    <div class="body"><asp:Literal ID="ltBody" runat="server" /></div>
    <input id="HiddenPopupButton" type="button" runat="server" class="hidden" />
    <asp:Panel ID="msgLicenseExpired" runat="server" CssClass="popup" style="display:none">
        <asp:Label ID="lbLicenseExpired" runat="server" />
        <input type="button" value="OK" onclick="this.parentNode.style.display='none'" />
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="HiddenPopupButton" PopupControlID="msgLicenseExpired" />
</form>
</body>
</html>
