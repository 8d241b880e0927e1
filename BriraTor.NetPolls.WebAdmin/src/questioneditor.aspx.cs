/*
 * Edits one question and its answers. The question id comes from the query string on every
 * request, while the layout list and the bound data are built only on the first load. Each grid
 * command changes the edit row or the stored answers and then calls BindData, which reloads both
 * the question and the answer list. The answer grid's DataKeys map row positions to answer ids for
 * delete and update.
 */
#region

using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BriraTor.NetPolls.BusinessRules;
using BriraTor.NetPolls.DataAccess;
using BriraTor.NetPolls.Data;
using BriraTor.NetPolls.WebAdmin.UserControls;

#endregion

namespace BriraTor.NetPolls.WebAdmin
{
	public class QuestionEditor : PageBase
	{
		protected System.Web.UI.WebControls.DataGrid QuestionsDataGrid;
		protected BriraTor.NetPolls.WebAdmin.UserControls.HeaderControl PollHeader;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Literal SurveyInformationTitle;
		protected System.Web.UI.WebControls.TextBox QuestionTextBox;
		protected System.Web.UI.WebControls.DropDownList QuestionLayoutDropDownList;
		protected System.Web.UI.WebControls.Button UpdateQuestionButton;
		protected System.Web.UI.WebControls.TextBox AnswerTextBox;
		protected System.Web.UI.WebControls.Button AddAnswerButton;
		protected System.Web.UI.WebControls.DataGrid AnswersDataGrid;
		protected BriraTor.NetPolls.WebAdmin.UserControls.FooterControl Footer;

		private int _questionId = -1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			MessageLabel.Visible = false;
			// The id is parsed on postbacks too, because every handler needs it; a missing or
			// non-numeric questionid throws here.
			_questionId = int.Parse(Request["questionid"]);

			if (!Page.IsPostBack)
			{
				PollHeader.PollId = PollId;

				// Fill question layout dropdown
				Array ItemValues = System.Enum.GetValues(typeof(QuestionLayoutEnum));
				// Item values are positions, which BindData and UpdateQuestionButton_Click treat
				// as the layout number, so the enum must number its members from 0 without gaps.
				for (int i = 0; i < ItemValues.Length; i++)
				{
					ListItem item = new ListItem(ItemValues.GetValue(i).ToString(), i.ToString());
					QuestionLayoutDropDownList.Items.Add(item);
				}

				BindData();
			}
		
		}

		private void BindData()
		{
			// Question
			Questions questions = new Questions();
			QuestionData dbQuestion = questions.GetQuestionById(_questionId);
			QuestionTextBox.Text = dbQuestion.Text;
			// Selects by index, so layout 2 selects the third item and no other; a layout with no
			// matching item fails.
			QuestionLayoutDropDownList.SelectedIndex = Convert.ToInt32(dbQuestion.Layout);
			
			// Answers
			Answers answers = new Answers();
			AnswerDataCollection adc = answers.GetAnswers(_questionId);
			// Keying on Id lets the delete and update handlers turn a row index into an answer id.
			AnswersDataGrid.DataKeyField = "Id";
			AnswersDataGrid.DataSource = adc;
			AnswersDataGrid.DataBind();
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.AnswersDataGrid.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.AnswersDataGrid_CancelCommand);
			this.AnswersDataGrid.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.AnswersDataGrid_EditCommand);
			this.AnswersDataGrid.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.AnswersDataGrid_UpdateCommand);
			this.AnswersDataGrid.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.AnswersDataGrid_DeleteCommand);

		}

		private void QuestionsRepeater_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
			Question bizQuestion = new Question();
			bizQuestion.DeleteQuestion(Convert.ToInt32(e.CommandArgument));
			Response.Redirect("PollBuilder.aspx?pollid=" + PollId);
		}

		protected void UpdateQuestionButton_Click(object sender, System.EventArgs e)
		{
			if (QuestionTextBox.Text.Length > 0)
			{
				Question bizQuestion = new Question();
				QuestionData dbQuestion = new QuestionData();
				dbQuestion.Id = _questionId;
				dbQuestion.Text = QuestionTextBox.Text;
				dbQuestion.Layout = (QuestionLayoutEnum)Convert.ToInt32(QuestionLayoutDropDownList.SelectedItem.Value);
				bizQuestion.UpdateQuestion(dbQuestion);
				MessageLabel.Visible = true;
				MessageLabel.Text = "Question updated";
			}
			else
			{
				MessageLabel.Visible = true;
				MessageLabel.Text = "Please enter some text for your question";
			}
		}

		protected void AddAnswerButton_Click(object sender, System.EventArgs e)
		{
			if (AnswerTextBox.Text.Length > 0)
			{
				Answer bizAnswer = new Answer();
				AnswerData dbAnswer = new AnswerData();
				dbAnswer.QuestionId = _questionId;
				dbAnswer.Text = AnswerTextBox.Text;
				dbAnswer.VoteCount = 0;
				bizAnswer.AddAnswer(dbAnswer);
				// Clearing the edit row and rebinding shows the new answer, with zero votes, among
				// read-only rows.
				AnswersDataGrid.EditItemIndex = -1;
				BindData();
			}
			else
			{
				MessageLabel.Visible = true;
				MessageLabel.Text = "Please enter some text for your answer";
			}		
		}

		private void AnswersDataGrid_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			AnswersDataGrid.EditItemIndex = -1;
			BindData();
		}

		private void AnswersDataGrid_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			Answer bizAnswer = new Answer();
			// The edit row is cleared because deleting shifts the rows below up by one.
			bizAnswer.DeleteAnswer(Convert.ToInt32(AnswersDataGrid.DataKeys[e.Item.ItemIndex]));
			AnswersDataGrid.EditItemIndex = -1;
			BindData();
		}

		/// <summary>
		/// Rebinding with EditItemIndex set renders that row with text boxes, which UpdateCommand
		/// then reads.
		/// </summary>
		private void AnswersDataGrid_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			AnswersDataGrid.EditItemIndex = e.Item.ItemIndex;
			BindData();
		}

		private void AnswersDataGrid_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			AnswerData dbAnswer = new AnswerData();
			Answer bizAnswer = new Answer();

			int voteCount = 0;

			try
			{
				// In edit mode, cell 1 holds the vote count and cell 0 the answer text, each as
				// the cell's first control. Text such as abc, or an empty box, throws
				// FormatException and leaves the row in edit mode with a message. A number beyond
				// the Int32 range throws OverflowException, which this catch does not handle.
				voteCount = Convert.ToInt32(((TextBox)e.Item.Cells[1].Controls[0]).Text);			
			}
			catch (FormatException)
			{
				MessageLabel.Visible = true;
				MessageLabel.Text = "Total of votes must be numeric";
				return;
			}

			// Only the id, text and vote count are set on the fresh AnswerData; QuestionId stays
			// at its default.
			dbAnswer.Id = Convert.ToInt32(AnswersDataGrid.DataKeys[e.Item.ItemIndex]);
			dbAnswer.Text = ((TextBox)e.Item.Cells[0].Controls[0]).Text;
			dbAnswer.VoteCount = voteCount;
			bizAnswer.UpdateAnswer(dbAnswer);
			AnswersDataGrid.EditItemIndex = -1;
			BindData();
		}
	}
}
