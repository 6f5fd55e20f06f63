<%@ Page Language="C#" AutoEventWireup="true" Inherits="ValvoLio.WebApplication.AppStatus.AttachmentStat" %>
