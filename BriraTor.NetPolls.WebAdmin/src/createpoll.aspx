<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.CreatePoll" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="UserControls/HeaderControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="UserControls/FooterControl.ascx" %>
<html>
<head><title>NetPolls - create a poll</title></head>
<body>
	<form id="Form1" runat="server">
		<uc:Header ID="PollHeader" runat="server" />
		<h2>Create a poll</h2>
		<asp:Label ID="MessageLabel" runat="server" ForeColor="Red" />
		<p>Title: <asp:TextBox ID="TitleTextBox" runat="server" Columns="60" /></p>
		<asp:Button ID="AddButton" runat="server" Text="Create" OnClick="AddButton_Click" />
		<uc:Footer ID="Footer" runat="server" />
	</form>
</body>
</html>
