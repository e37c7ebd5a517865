<%@ Page Language="C#" Inherits="com.cydalix.login.ChangePin" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Change PIN</title>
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
        <tr id="oldOtcRow" runat="server">
            <td><asp:Label ID="lblOldOtc" runat="server" AssociatedControlID="txtOldOtc" /></td>
            <td><asp:TextBox ID="txtOldOtc" runat="server" autocomplete="off" /></td>
        </tr>
        <tr id="newOtcRow" runat="server">
            <td><asp:Label ID="lblNewOtc1" runat="server" AssociatedControlID="txtNewOtc1" /></td>
            <td><asp:TextBox ID="txtNewOtc1" runat="server" autocomplete="off" /></td>
        </tr>
        <tr id="newOtcRow2" runat="server">
            <td><asp:Label ID="lblNewOtc2" runat="server" AssociatedControlID="txtNewOtc2" /></td>
            <td><asp:TextBox ID="txtNewOtc2" runat="server" autocomplete="off" /></td>
            <td><asp:Button ID="btnChangePin" runat="server" OnClick="BtnChangePinClick" /></td>
        </tr>
        <tr id="imgRow" runat="server">
            <td></td>
            <td><input type="button" id="btnImage" runat="server" onclick="document.getElementById('imgTuring').style.display = ''" /><br /><img id="imgTuring" runat="server" alt="" style="display:none" /></td>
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
