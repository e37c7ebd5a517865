<%@ Page Language="C#" Inherits="com.cydalix.login.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Login</title>
    <style>.error { color: #b00; } .info { color: #060; }</style>
</head>
<body>
<form id="form1" runat="server">
    <img id="imgLogo" runat="server" alt="" />
    <h2><asp:Label ID="lblTitle" runat="server" /></h2>
    <asp:HiddenField ID="hfRedirectUrl" runat="server" />
    <table>
        <tr>
            <td><asp:Label ID="lblUsername" runat="server" AssociatedControlID="txtUsername" /></td>
            <td><asp:TextBox ID="txtUsername" runat="server" onchange="checkUser(false)" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblPassword" runat="server" AssociatedControlID="txtPassword" /></td>
            <td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td>
            <td><asp:Button ID="btnLogin2" runat="server" OnClick="BtnLoginClick" style="display:none" /></td>
        </tr>
        <tr id="otcRow" runat="server">
            <td><asp:Label ID="lblOTC" runat="server" AssociatedControlID="txtOTC" /></td>
            <td><asp:TextBox ID="txtOTC" runat="server" autocomplete="off" /></td>
            <td><asp:Button ID="btnLogin" runat="server" OnClick="BtnLoginClick" /></td>
        </tr>
        <tr id="imgRow" runat="server">
            <td></td>
            <td><input type="button" id="btnImage" runat="server" onclick="checkUser(true)" /><br /><img id="imgTuring" alt="" /></td>
        </tr>
        <tr id="resetRow" runat="server">
            <td></td>
            <td><asp:HyperLink ID="lnkReset" runat="server" /></td>
        </tr>
    </table>
    <asp:Label ID="lblResult" runat="server" />
    <div><asp:Label ID="lblFooter" runat="server" /></div>
</form>
<script type="text/javascript">
    // settings is written by BasePage.
    function hideOtc() {
        document.getElementById("otcRow").style.display = "none";
        document.getElementById("btnLogin2").style.display = "";
    }
    // Asks CheckUser.aspx about the typed user; an unknown one goes to the redirect URL, or signs in
    // without an OTC where unknown users are allowed. A known one's image is loaded when asked for.
    function checkUser(showImage) {
        var username = document.getElementById("txtUsername").value;
        if (!username) return;
        var request = new XMLHttpRequest();
        request.open("GET", "CheckUser.aspx?username=" + encodeURIComponent(username));
        request.onload = function () {
            if (request.responseText.indexOf("True") === 0) {
                if (showImage) {
                    document.getElementById("imgTuring").src = "SCImage.aspx?username=" + encodeURIComponent(username) + "&random=" + Math.random();
                }
            } else if (settings.RedirectUnknownUsers) {
                window.location.href = settings.RedirectUrl;
            } else if (settings.AllowNonSwivelUsers) {
                hideOtc();
            }
        };
        request.send();
    }
    if (!settings.RequiresSwivel) hideOtc();
</script>
</body>
</html>
