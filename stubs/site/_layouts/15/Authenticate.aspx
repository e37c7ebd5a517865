<%@ Page Language="C#" %>
<%-- Stand-in for SharePoint's sign-in landing page: goes on to Source, or to the site's home. --%>
<%
    string source = Request["Source"];
    Response.Redirect(string.IsNullOrEmpty(source) || !source.StartsWith("/") ? "/" : source);
%>
