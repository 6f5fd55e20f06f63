<%@ Page Language="C#" AutoEventWireup="true" Inherits="ValvoLio.WebApplication.GetBinary" %>
<form id="form1" runat="server"></form>
