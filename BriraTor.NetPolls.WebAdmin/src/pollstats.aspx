<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.PollStats" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="UserControls/HeaderControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="UserControls/FooterControl.ascx" %>
<html>
<head><title>NetPolls - poll stats</title></head>
<body>
	<form id="Form1" runat="server">
		<uc:Header ID="PollHeader" runat="server" />
		<uc:Footer ID="Footer" runat="server" />
	</form>
</body>
</html>
