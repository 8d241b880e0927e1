/*
 * Creates a poll from a title. The click handler rejects an empty title with a message; otherwise
 * it adds the poll and redirects to the settings page, using the id the add produced.
 */
#region

using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BriraTor.NetPolls.Data;
using BriraTor.NetPolls.WebAdmin.UserControls;
using Poll = BriraTor.NetPolls.BusinessRules.Poll;

#endregion

namespace BriraTor.NetPolls.WebAdmin
{
	public class CreatePoll : System.Web.UI.Page
	{
		protected UserControls.HeaderControl PollHeader;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.TextBox TitleTextBox;
		protected System.Web.UI.WebControls.Button AddButton;
		protected UserControls.FooterControl Footer;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			MessageLabel.Visible = false;

			if (!Page.IsPostBack)
			{
				// The header receives -1 instead of a poll id, and only on the first load.
				PollHeader.PollId = -1;
			}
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
		}

		protected void AddButton_Click(object sender, System.EventArgs e)
		{
			// Only a zero-length title is refused, so a title made of spaces is accepted.
			if (TitleTextBox.Text.Length > 0)
			{
				PollData dbPoll = new PollData();
				Poll bizPoll = new Poll();

				dbPoll.Title = TitleTextBox.Text;

				bizPoll.AddPoll(dbPoll);

				// dbPoll.Id is read after AddPoll, so the redirect carries the new poll's id only
				// if AddPoll stores it on the object.
				Response.Redirect("PollSettings.aspx?pollid=" + dbPoll.Id);
			}
			else
			{
				MessageLabel.Visible = true;
				MessageLabel.Text = "Please enter a title";
			}
		}
	}
}
