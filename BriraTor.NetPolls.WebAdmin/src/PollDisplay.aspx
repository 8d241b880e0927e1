<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.PollDisplay" %>
<%@ Register TagPrefix="vts" Namespace="BriraTor.NetPolls.WebControls" Assembly="BriraTor.NetPolls" %>
<html>
<head><title>NetPolls</title></head>
<body>
	<form id="form1" runat="server">
		<vts:PollBox ID="myPoll1" runat="server" PollId="0" IPBlocking="true" Width="300" BarColor="red" />
	</form>
</body>
</html>
