<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.PollSettings" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="UserControls/HeaderControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="UserControls/FooterControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="PollList" Src="UserControls/PollListControl.ascx" %>
<html>
<head><title>NetPolls - poll settings</title></head>
<body>
	<form id="Form1" runat="server">
		<uc:Header ID="PollHeader" runat="server" />
		<uc:PollList ID="PollList" runat="server" />
		<h2><asp:Literal ID="SurveyInformationTitle" runat="server" Text="Poll information" /></h2>
		<asp:Label ID="MessageLabel" runat="server" ForeColor="Red" />
		<table>
			<tr><td>Title</td><td><asp:Label ID="TitleLabel" runat="server" /></td></tr>
			<tr><td>Created</td><td><asp:Label ID="CreationDateLabel" runat="server" /></td></tr>
			<tr><td>Voters</td><td><asp:Label ID="TotalOfVotersLabel" runat="server" /></td></tr>
			<tr><td>Poll shown</td><td><asp:Label ID="PollDisplayTimesLabel" runat="server" /></td></tr>
			<tr><td>Results shown</td><td><asp:Label ID="ResultsDisplayTimesLabel" runat="server" /></td></tr>
		</table>
		<p>
			<asp:Button ID="ResetButton" runat="server" Text="Reset votes" OnClick="ResetButton_Click" />
			<asp:Button ID="ReleaseIPButton" runat="server" Text="Release IPs" OnClick="ReleaseIPButton_Click" />
			<asp:Button ID="DeleteButton" runat="server" Text="Delete poll" OnClick="DeleteButton_Click" />
		</p>
		<h2>Settings</h2>
		<p>Title: <asp:TextBox ID="TitleTextBox" runat="server" Columns="60" /></p>
		<p><asp:CheckBox ID="ArchiveCheckBox" runat="server" Text="Archive" /></p>
		<p><asp:CheckBox ID="ActivatedCheckBox" runat="server" Text="Activated" /></p>
		<asp:Button ID="UpdateButton" runat="server" Text="Update" OnClick="UpdateButton_Click" />
		<uc:Footer ID="Footer" runat="server" />
	</form>
</body>
</html>
