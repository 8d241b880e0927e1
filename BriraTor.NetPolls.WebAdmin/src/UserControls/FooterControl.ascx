<%@ Control Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.UserControls.FooterControl" %>
<hr />
<p><a href="Default.aspx">Home</a> | <a href="polldisplay.aspx">Poll page</a></p>
