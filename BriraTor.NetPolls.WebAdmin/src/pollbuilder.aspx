<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.PollBuilder" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="UserControls/HeaderControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="UserControls/FooterControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="PollList" Src="UserControls/PollListControl.ascx" %>
<html>
<head><title>NetPolls - poll builder</title></head>
<body>
	<form id="Form1" runat="server">
		<uc:Header ID="PollHeader" runat="server" />
		<uc:PollList ID="PollList" runat="server" />
		<h2><asp:Literal ID="SurveyInformationTitle" runat="server" Text="Questions" /></h2>
		<asp:Label ID="MessageLabel" runat="server" ForeColor="Red" />
		<asp:Repeater ID="QuestionsRepeater" runat="server">
			<HeaderTemplate><table></HeaderTemplate>
			<ItemTemplate>
				<tr>
					<td><a href="questioneditor.aspx?pollid=<%# PollId %>&amp;questionid=<%# DataBinder.Eval(Container.DataItem, "Id") %>"><%# DataBinder.Eval(Container.DataItem, "Text") %></a></td>
					<td><%# DataBinder.Eval(Container.DataItem, "Layout") %></td>
					<td><asp:LinkButton ID="DeleteQuestionButton" runat="server" Text="Delete" CommandName="Delete" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "Id") %>' /></td>
				</tr>
			</ItemTemplate>
			<FooterTemplate></table></FooterTemplate>
		</asp:Repeater>
		<h2>New question</h2>
		<p>Text: <asp:TextBox ID="QuestionTextBox" runat="server" Columns="60" /></p>
		<p>Layout: <asp:DropDownList ID="QuestionLayoutDropDownList" runat="server" /></p>
		<asp:Button ID="AddQuestionButton" runat="server" Text="Add question" OnClick="AddQuestionButton_Click" />
		<uc:Footer ID="Footer" runat="server" />
	</form>
</body>
</html>
