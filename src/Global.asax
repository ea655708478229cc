<%@ Application Codebehind="Global.asax.cs" Inherits="Chat360Client.MvcApplication" Language="C#" %>
