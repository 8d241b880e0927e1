<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.Login" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="UserControls/HeaderControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="UserControls/FooterControl.ascx" %>
<html>
<head><title>NetPolls - sign in</title></head>
<body>
	<form id="Form1" runat="server">
		<uc:Header ID="PollHeader" runat="server" />
		<h2><asp:Literal ID="NetPollsAuthenticationTitle" runat="server" Text="Sign in" /></h2>
		<asp:Label ID="MessageLabel" runat="server" Visible="false" ForeColor="Red" />
		<p><asp:Literal ID="LoginLabel" runat="server" Text="Login" />: <asp:TextBox ID="LoginTextBox" runat="server" /></p>
		<p><asp:Literal ID="PasswordLabel" runat="server" Text="Password" />: <asp:TextBox ID="PasswordTextBox" runat="server" TextMode="Password" /></p>
		<asp:Button ID="ValidateCredentialsButton" runat="server" Text="Sign in" OnClick="ValidateCredentialsButton_Click" />
		<uc:Footer ID="Footer" runat="server" />
	</form>
</body>
</html>
