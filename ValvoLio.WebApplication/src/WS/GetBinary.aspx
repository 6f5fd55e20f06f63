<%@ Page Language="C#" AutoEventWireup="true" Inherits="ValvoLio.WebApplication.WS.GetBinary" %>
<form id="form1" runat="server"></form>
