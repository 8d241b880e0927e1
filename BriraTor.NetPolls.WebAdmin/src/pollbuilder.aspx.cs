/*
 * Lists a poll's questions and lets an administrator add or delete them. The first load binds the
 * poll picker, the header, the question list and the layout choices; later postbacks rely on view
 * state. Each change ends in a redirect, so a fresh first load rebuilds the list, and a new
 * question goes straight to the question editor.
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
	public class PollBuilder : BriraTor.NetPolls.WebAdmin.PageBase
	{
		protected BriraTor.NetPolls.WebAdmin.UserControls.PollListControl PollList;
		protected System.Web.UI.WebControls.DataGrid QuestionsDataGrid;
		protected BriraTor.NetPolls.WebAdmin.UserControls.HeaderControl PollHeader;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Literal SurveyInformationTitle;
		protected System.Web.UI.WebControls.TextBox QuestionTextBox;
		protected System.Web.UI.WebControls.DropDownList QuestionLayoutDropDownList;
		protected System.Web.UI.WebControls.Button AddQuestionButton;
		protected System.Web.UI.WebControls.Repeater QuestionsRepeater;
		protected BriraTor.NetPolls.WebAdmin.UserControls.FooterControl Footer;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			MessageLabel.Visible = false;

			if (!Page.IsPostBack)
			{
				PollList.PollId = PollId;
				PollList.BindDropDown();
				PollHeader.PollId = PollId;
				BindData();

				// Fill question layout dropdown
				Array ItemValues = System.Enum.GetValues(typeof(QuestionLayoutEnum));
				// Each item's value is its position, not the enum's own number, and
				// AddQuestionButton_Click casts it back. This matches only while
				// QuestionLayoutEnum numbers its members 0, 1, 2 in order; for example, the third
				// name is stored as layout 2.
				for (int i = 0; i < ItemValues.Length; i++)
				{
					ListItem item = new ListItem(ItemValues.GetValue(i).ToString(), i.ToString());
					QuestionLayoutDropDownList.Items.Add(item);
				}
			}
		}

		private void BindData()
		{
			Questions questions = new Questions();
			QuestionDataCollection qdc = questions.GetQuestions(PollId);
			QuestionsRepeater.DataSource = qdc;
			QuestionsRepeater.DataBind();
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
			this.QuestionsRepeater.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.QuestionsRepeater_ItemCommand);
		}

		/// <summary>
		/// Any command raised by a repeater item deletes the question whose id is its
		/// CommandArgument; a non-numeric argument throws.
		/// </summary>
		private void QuestionsRepeater_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
			Question bizQuestion = new Question();
			bizQuestion.DeleteQuestion(Convert.ToInt32(e.CommandArgument));
			// Redirecting instead of calling BindData reloads the page as a non-postback, which
			// rebinds the list without the deleted question.
			Response.Redirect("PollBuilder.aspx?pollid=" + PollId);
		}

		protected void AddQuestionButton_Click(object sender, System.EventArgs e)
		{
			if (QuestionTextBox.Text.Length > 0)
			{
				Question bizQuestion = new Question();
				QuestionData dbQuestion = new QuestionData();
				dbQuestion.Text = QuestionTextBox.Text;
				dbQuestion.PollId = PollId;
				dbQuestion.Layout = (QuestionLayoutEnum)Convert.ToInt32(QuestionLayoutDropDownList.SelectedItem.Value);
				bizQuestion.AddQuestion(dbQuestion);
				// The editor link uses dbQuestion.Id as read after AddQuestion, so it points to
				// the new question only if that call writes the new id back onto the object.
				Response.Redirect("QuestionEditor.aspx?pollid=" + PollId + "&questionid=" + dbQuestion.Id);
			}
			else
			{
				MessageLabel.Visible = true;
				MessageLabel.Text = "Please enter some text for your question";
			}
		}
	}
}
