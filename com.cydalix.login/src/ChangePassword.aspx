<%@ Page Language="C#" Inherits="com.cydalix.login.ChangePassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Change Password</title>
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
            <td><asp:TextBox ID="txtUsername" runat="server" /></td>
        </tr>
        <tr id="oldPasswordRow" runat="server">
            <td><asp:Label ID="lblOldPassword" runat="server" AssociatedControlID="txtOldPassword" /></td>
            <td><asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" /></td>
        </tr>
        <tr id="newPasswordRow" runat="server">
            <td><asp:Label ID="lblNewPassword1" runat="server" AssociatedControlID="txtNewPassword1" /></td>
            <td><asp:TextBox ID="txtNewPassword1" runat="server" TextMode="Password" /></td>
        </tr>
        <tr id="newPasswordRow2" runat="server">
            <td><asp:Label ID="lblNewPassword2" runat="server" AssociatedControlID="txtNewPassword2" /></td>
            <td><asp:TextBox ID="txtNewPassword2" runat="server" TextMode="Password" /></td>
            <td><asp:Button ID="btnChangePassword" runat="server" OnClick="BtnChangePasswordClick" /></td>
        </tr>
        <tr id="resetRow" runat="server">
            <td></td>
            <td><asp:HyperLink ID="lnkReset" runat="server" /></td>
        </tr>
    </table>
    <asp:Label ID="lblResult" runat="server" />
    <div><asp:Label ID="lblFooter" runat="server" /></div>
</form>
</body>
</html>
