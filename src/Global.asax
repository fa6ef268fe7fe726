<%@ Application Codebehind="Global.asax.cs" Inherits="PLCCWebAPI.WebApiApplication" Language="C#" %>
