<%@ Application Codebehind="Global.asax.cs" Inherits="Web.Configuration.MvcApplication" Language="C#" %>
