<%@ Application Language="C#" Inherits="ValvoLio.WebApplication.Global" %>
