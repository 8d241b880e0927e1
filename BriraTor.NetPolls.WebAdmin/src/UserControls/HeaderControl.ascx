<%@ Control Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.UserControls.HeaderControl" %>
<h1>NetPolls administration</h1>
<p>
	<a href="pollsettings.aspx?pollid=<%= PollId %>">Poll settings</a> |
	<a href="pollbuilder.aspx?pollid=<%= PollId %>">Poll builder</a> |
	<a href="pollcode.aspx?pollid=<%= PollId %>">Poll code</a> |
	<a href="pollstats.aspx?pollid=<%= PollId %>">Poll stats</a> |
	<a href="createpoll.aspx">Create poll</a>
</p>
<hr />
