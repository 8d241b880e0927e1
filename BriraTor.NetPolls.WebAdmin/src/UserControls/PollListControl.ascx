<%@ Control Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.UserControls.PollListControl" %>
Poll: <asp:DropDownList ID="PollListDropDownList" runat="server" />
