/*
 * Shows and edits one poll's settings and statistics. The first load binds the poll picker, the
 * header, and BindData's labels and inputs from the stored poll. The buttons then update the poll,
 * reset votes, clear stored IP addresses or delete the poll, each acting on the PollId the page
 * inherits. MessageLabel is hidden on every load and shown only by the handler that just ran.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BriraTor.NetPolls.BusinessRules;
using BriraTor.NetPolls.DataAccess;
using BriraTor.NetPolls.Data;

namespace BriraTor.NetPolls.WebAdmin
{
	public class PollSettings : PageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Literal SurveyInformationTitle;
		protected System.Web.UI.WebControls.Label TitleLabel;
		protected System.Web.UI.WebControls.Label CreationDateLabel;
		protected System.Web.UI.WebControls.Label TotalOfVotersLabel;
		protected System.Web.UI.WebControls.Label PollDisplayTimesLabel;
		protected System.Web.UI.WebControls.Label ResultsDisplayTimesLabel;
		protected System.Web.UI.WebControls.Button ResetButton;
		protected System.Web.UI.WebControls.Button DeleteButton;
		protected System.Web.UI.WebControls.Button ReleaseIPButton;
		protected System.Web.UI.WebControls.TextBox TitleTextBox;
		protected System.Web.UI.WebControls.CheckBox ArchiveCheckBox;
		protected System.Web.UI.WebControls.CheckBox ActivatedCheckBox;
		protected System.Web.UI.WebControls.Button UpdateButton;
		protected UserControls.FooterControl Footer;
		protected UserControls.PollListControl PollList;
		protected UserControls.HeaderControl PollHeader;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			MessageLabel.Visible = false;
			
			if (!Page.IsPostBack) 
			{
				PollList.PollId = this.PollId;
				PollList.BindDropDown();
				PollHeader.PollId = this.PollId;
				BindData();
			} // if (!Page.IsPostBack)
		} // protected void Page_Load(object sender, System.EventArgs e)

		/// <summary>
		/// Reads the poll through the data-access Polls class, copies its counters into labels and
		/// copies its title and flags into the editable inputs. Calling it therefore both refreshes
		/// the statistics and discards any unsaved edits.
		/// </summary>
		private void BindData()
		{
			Polls dalPoll = new Polls();
			PollData dbPoll = dalPoll.GetPollById(this.PollId);
			TitleLabel.Text = dbPoll.Title;
			CreationDateLabel.Text = dbPoll.CreationDate.ToString();
			TotalOfVotersLabel.Text = dbPoll.VoterNumber.ToString();
			PollDisplayTimesLabel.Text = dbPoll.PollDisplayTimes.ToString() + " times";
			ResultsDisplayTimesLabel.Text = dbPoll.ResultsDisplayTimes.ToString() + " times";
			TitleTextBox.Text = dbPoll.Title;
			ArchiveCheckBox.Checked = dbPoll.Archive;
			ActivatedCheckBox.Checked = dbPoll.Activated;
		} // private void BindData()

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

		protected void DeleteButton_Click(object sender, System.EventArgs e)
		{
			Poll bizPoll = new Poll();
			bizPoll.DeletePoll(this.PollId);
			// The redirect has no pollid parameter, so the reloaded page does not point at the
			// deleted poll.
			Response.Redirect("PollSettings.aspx");
		} // protected void DeleteButton_Click(object sender, System.EventArgs e)

		protected void ResetButton_Click(object sender, System.EventArgs e)
		{
			Poll bizPoll = new Poll();
			bizPoll.ResetVotes(this.PollId);
			// Rebinding refreshes the statistics labels after the reset and also reloads the title
			// and check boxes from storage.
			BindData();
			MessageLabel.Visible = true;
			MessageLabel.Text = "Voter count set to 0";
		} // protected void ResetButton_Click(object sender, System.EventArgs e)

		protected void ReleaseIPButton_Click(object sender, System.EventArgs e)
		{
			IPs Ips = new IPs();
			// Nothing on the page depends on the stored addresses, so no rebind follows.
			Ips.DeleteIPAddresses(this.PollId);
			MessageLabel.Visible = true;
			MessageLabel.Text = "IP's deleted";
		} // protected void ReleaseIPButton_Click(object sender, System.EventArgs e)

		protected void UpdateButton_Click(object sender, System.EventArgs e)
		{
			Poll bizPoll = new Poll();
			// The fresh PollData carries only the title, the id and the two flags. The labels,
			// TitleLabel included, are not rebound, so they keep showing the old values until the
			// next first load.
			PollData dbPoll = new PollData();
			dbPoll.Title = TitleTextBox.Text;
			dbPoll.Id = this.PollId;
			dbPoll.Archive = ArchiveCheckBox.Checked;
			dbPoll.Activated = ActivatedCheckBox.Checked;
			bizPoll.UpdatePoll(dbPoll);
			MessageLabel.Visible = true;
			MessageLabel.Text = "Poll updated";
		} // protected void UpdateButton_Click(object sender, System.EventArgs e)
	} // public class PollSettings : PageBase
} // namespace BriraTor.NetPolls.WebAdmin
