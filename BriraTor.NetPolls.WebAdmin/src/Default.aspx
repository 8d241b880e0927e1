<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin._Default" %>
<html>
<head><title>NetPolls</title></head>
<body>
	<form id="Form1" runat="server">
		<h1>NetPolls</h1>
		<p><a href="pollsettings.aspx">Poll administration</a></p>
		<p><a href="polldisplay.aspx">Poll page</a></p>
	</form>
</body>
</html>
