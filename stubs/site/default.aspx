<%@ Page Language="C#" %>
<%-- Stand-in SharePoint content page: says who is signed in (the FedAuth cookie of the
     SharePoint stand-in holds the user's name). --%>
<html>
<head><title>SharePoint</title></head>
<body>
<%
    HttpCookie fedAuth = Request.Cookies["FedAuth"];
    string user = fedAuth == null ? null : System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(fedAuth.Value));
    Response.Write(user == null ? "Not signed in" : "Signed in as " + Server.HtmlEncode(user));
%>
</body>
</html>
