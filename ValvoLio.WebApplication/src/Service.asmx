<%@ WebService Language="C#" Class="ValvoLio.WebApplication.Service" %>
