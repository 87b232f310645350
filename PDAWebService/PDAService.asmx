<%@ WebService Language="C#" Class="PDAWebService.PDAService" %>
