<%@ Page Language="C#" AutoEventWireup="true" Inherits="ValvoLio.WebApplication.Error" %>
<!DOCTYPE html>
<html>
<head><title>ValvoLio</title></head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="Message" runat="server" Mode="Encode" />
</form>
</body>
</html>
