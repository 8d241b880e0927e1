<%@ Page Language="C#" AutoEventWireup="true" Inherits="BriraTor.NetPolls.WebAdmin.QuestionEditor" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="UserControls/HeaderControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="UserControls/FooterControl.ascx" %>
<html>
<head><title>NetPolls - question editor</title></head>
<body>
	<form id="Form1" runat="server">
		<uc:Header ID="PollHeader" runat="server" />
		<h2><asp:Literal ID="SurveyInformationTitle" runat="server" Text="Question" /></h2>
		<asp:Label ID="MessageLabel" runat="server" ForeColor="Red" />
		<p>Text: <asp:TextBox ID="QuestionTextBox" runat="server" Columns="60" /></p>
		<p>Layout: <asp:DropDownList ID="QuestionLayoutDropDownList" runat="server" /></p>
		<asp:Button ID="UpdateQuestionButton" runat="server" Text="Update question" OnClick="UpdateQuestionButton_Click" />
		<h2>Answers</h2>
		<asp:DataGrid ID="AnswersDataGrid" runat="server" AutoGenerateColumns="false">
			<Columns>
				<asp:BoundColumn DataField="Text" HeaderText="Answer" />
				<asp:BoundColumn DataField="VoteCount" HeaderText="Votes" />
				<asp:EditCommandColumn EditText="Edit" UpdateText="Update" CancelText="Cancel" />
				<asp:ButtonColumn Text="Delete" CommandName="Delete" />
			</Columns>
		</asp:DataGrid>
		<p>New answer: <asp:TextBox ID="AnswerTextBox" runat="server" Columns="60" />
		<asp:Button ID="AddAnswerButton" runat="server" Text="Add answer" OnClick="AddAnswerButton_Click" /></p>
		<uc:Footer ID="Footer" runat="server" />
	</form>
</body>
</html>
