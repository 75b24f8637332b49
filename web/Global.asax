<%@ Application Inherits="QuameTec.Global" Language="C#" %>
