<%@ Application Inherits="WebDAVExample.k_Global, WebDAVExample" Language="C#" %>
