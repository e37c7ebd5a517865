<%@ Page Language="C#" Inherits="com.cydalix.login.Reset" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Reset</title>
    <style>.error { color: #b00; } .info { color: #060; }</style>
</head>
<body>
<form id="form1" runat="server">
    <img id="imgLogo" runat="server" alt="" />
    <h2><asp:Label ID="lblTitle" runat="server" /></h2>
    <asp:HiddenField ID="hfRedirectUrl" runat="server" />
    <table>
        <tr id="trUsername" runat="server">
            <td><asp:Label ID="lblUsername" runat="server" AssociatedControlID="txtUsername" /></td>
            <td><asp:TextBox ID="txtUsername" runat="server" /></td>
        </tr>
        <tr id="trResetCode" runat="server">
            <td><asp:Label ID="lblResetCode" runat="server" AssociatedControlID="txtResetCode" /></td>
            <td><asp:TextBox ID="txtResetCode" runat="server" autocomplete="off" /></td>
        </tr>
        <tr id="trResetPwd" runat="server">
            <td></td>
            <td><asp:CheckBox ID="chkResetPwd" runat="server" Text="Reset password" /></td>
        </tr>
        <tr id="trButtons" runat="server">
            <td><asp:Button ID="btnCancel" runat="server" OnClick="CancelClick" /></td>
            <td id="tdButtons" runat="server">
                <asp:Button ID="btnReset" runat="server" OnClick="ResetClick" />
                <asp:Button ID="btnGetCode" runat="server" OnClick="GetCodeClick" />
            </td>
        </tr>
    </table>
    <asp:Label ID="lblResult" runat="server" />
    <div><asp:Label ID="lblFooter" runat="server" /></div>
</form>
</body>
</html>
