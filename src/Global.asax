<%@ Application Inherits="FGFinal.MvcApplication" Language="C#" %>
