<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.PollCode" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="UserControls/HeaderControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="UserControls/FooterControl.ascx" %>
<%@ Register TagPrefix="vts" Namespace="BriraTor.NetPolls.WebControls" Assembly="BriraTor.NetPolls" %>
<html>
<head><title>NetPolls - poll code</title></head>
<body>
	<form id="Form1" runat="server">
		<uc:Header ID="PollHeader" runat="server" />
		<asp:Label ID="MessageLabel" runat="server" ForeColor="Red" />
		<p>Link to the poll: <asp:HyperLink ID="CodeHyperLink" runat="server" /></p>
		<table>
			<tr>
				<td valign="top"><vts:PollBox ID="PollPreview" runat="server" PollId="-1" Width="150" /></td>
				<td valign="top"><asp:TextBox ID="tbNetSource" runat="server" TextMode="MultiLine" Rows="20" Columns="80" /></td>
			</tr>
			<tr>
				<td valign="top"><vts:ResultsBox ID="ResultsPreview" runat="server" PollId="-1" Width="150" /></td>
				<td valign="top"><asp:TextBox ID="tbResultsNetSource" runat="server" TextMode="MultiLine" Rows="16" Columns="80" /></td>
			</tr>
		</table>
		<uc:Footer ID="Footer" runat="server" />
	</form>
</body>
</html>
