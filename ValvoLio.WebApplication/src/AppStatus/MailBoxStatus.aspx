<%@ Page Language="C#" AutoEventWireup="true" Inherits="ValvoLio.WebApplication.AppStatus.MailBoxStatus" %>
<!DOCTYPE html>
<html>
<head><title>ValvoLio</title></head>
<body>
<form id="Form1" runat="server">
    <asp:Label ID="lblStatus" runat="server" />
</form>
</body>
</html>
