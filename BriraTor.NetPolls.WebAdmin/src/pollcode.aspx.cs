/*
 * Builds the page that shows an administrator how to reuse a poll elsewhere: a direct link to the
 * poll display page and two blocks of control markup, one for voting and one for results, each
 * beside a live preview. Page_Load recomputes everything on every request from the PollId the page
 * inherits, so the link, the previews, the sample markup and the header always refer to the same
 * poll.
 */
#region

using System;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BriraTor.NetPolls.WebAdmin.UserControls;

#endregion

namespace BriraTor.NetPolls.WebAdmin
{
	public class PollCode : PageBase
	{
		protected HeaderControl PollHeader;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.HyperLink CodeHyperLink;
		protected BriraTor.NetPolls.WebControls.PollBox PollPreview;
		protected System.Web.UI.WebControls.TextBox tbNetSource;
		protected BriraTor.NetPolls.WebControls.ResultsBox ResultsPreview;
		protected System.Web.UI.WebControls.TextBox tbResultsNetSource;
		protected FooterControl Footer;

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


		protected void Page_Load(object sender, System.EventArgs e)
		{
			// fix for linking directly to poll display
			CodeHyperLink.NavigateUrl = this.ResolveUrl("~/polldisplay.aspx?pollid=" + PollId);

			// Add ability to function correct when running on non-default ports, 
			// or virtual directories that match the ports.
			if (Request.ServerVariables["SERVER_PORT"] != null && Request.ServerVariables["SERVER_PORT"] != "80")
			{
				// already works without a virtual directory
				if (System.Web.HttpContext.Current.Request.ApplicationPath != "/")
				{
					// fix to display correctly when app path = /polls
					CodeHyperLink.NavigateUrl
						= "http://"
						+ Request.ServerVariables["SERVER_NAME"]
						+ ":"
						+ Request.ServerVariables["SERVER_PORT"]
						+ System.Web.HttpContext.Current.Request.ApplicationPath
						+ "/polldisplay.aspx?pollid=" + PollId;
				}
				else
				{
					// An application path of / would give a double slash if it were appended
					// before /polldisplay.aspx, so the root case uses this shorter format. In the
					// branch above, port 8080, app path /polls and poll 3 give the server name
					// followed by :8080/polls/polldisplay.aspx?pollid=3.
					CodeHyperLink.NavigateUrl
						= string.Format("http://{0}:{1}/polldisplay.aspx?pollid={2}", Request.ServerVariables["SERVER_NAME"], Request.ServerVariables["SERVER_PORT"], PollId);
				}
			}
				// running from something like Cassini with no forward slash
			else if (System.Web.HttpContext.Current.Request.ApplicationPath != "/")
			{
				// On the default port with a virtual directory, the application path goes between
				// the server name and the page, with no port.
				CodeHyperLink.NavigateUrl = "http://" + Request.ServerVariables["SERVER_NAME"] + System.Web.HttpContext.Current.Request.ApplicationPath
					+ "/polldisplay.aspx?pollid=" + PollId;
			}
			else
			{
				CodeHyperLink.NavigateUrl = string.Format("http://{0}/polldisplay.aspx?pollid={1}", Request.ServerVariables["SERVER_NAME"], PollId);
			}


			// The link text is shown at 15 points. On secure connections both the link and its text
			// use https: in place of http:.
			CodeHyperLink.Font.Size = FontUnit.Point(15);

			// fix to display correctly if protcol is shared socket
			if (Request.IsSecureConnection)
				CodeHyperLink.NavigateUrl = CodeHyperLink.NavigateUrl.Replace("http:", "https:");
			CodeHyperLink.Text = CodeHyperLink.NavigateUrl;

			MessageLabel.Visible = false;

			// poll code
			PollPreview.PollId = PollId;
			// The sample markup is joined with \r\n and tabs so the text box shows it as indented
			// lines. The poll id appears both in the control ID and in PollId, so poll 7 gives ID
			// myPoll7, and markup for different polls can share one page without clashing IDs.
			tbNetSource.Text = "<vts:PollBox\r\n ID = \"myPoll" + PollId + "\"\r\n" +
				" Width=\"150\"\r\n BarColor = \"red\"\r\n BackColor = \"black\"\r\n PollId = \"" + PollId +
				"\"\r\n CellSpacing = \"1\"\r\n CellPadding = \"0\"\r\n IPBlocking = \"false\"\r\n IPReleaseTimeOut = \"120\"\r\n" +
				" CookieBlocking = \"false\"\r\n CookieReleaseTimeOut = \"120\"\r\n" +
				" ShowTotalVotesPreview = \"true\"\r\n DisplayViewResults = \"true\"\r\n runat = \"server\">" +
				"\r\n\t\t<HeadStyle Font-Names=\"Arial\" Font-Size=\"10pt\" Font-Bold=\"True\" ForeColor=\"White\" BackColor=\"#333399\"></HeadStyle>" +
				"\r\n\t\t<QuestionStyle Font-Names=\"Arial\" Font-Size=\"10pt\" Font-Bold=\"True\" ForeColor=\"black\" BackColor=\"#E0E7EC\"></QuestionStyle>" +
				"\r\n\t\t<AnswerStyle Font-Names=\"Arial\" Font-Size=\"10pt\" BackColor=\"#C2C9DA\"></AnswerStyle>" +
				"\r\n\t\t<ButtonStyle Font-Size=\"12px\" Font-Names=\"Verdana,Arial\" Font-Bold=\"True\"></ButtonStyle>" +
				"\r\n\t\t<FootStyle Font-Names=\"Arial\" Font-Size=\"10pt\" Font-Bold=\"True\" ForeColor=\"White\" BackColor=\"#333399\"></FootStyle>" +
				"\r\n</vts:PollBox>";

			// results code
			ResultsPreview.PollId = PollId;
			// The results control follows the same pattern, with IDs such as myPollResults7 and no
			// blocking or button settings.
			tbResultsNetSource.Text = "<vts:ResultsBox\r\n ID = \"myPollResults" + PollId.ToString()
				+ "\"\r\n Width = \"150\"\r\n BackColor = \"black\"\r\n BarColor = \"red\"\r\n PollId = \"" + PollId.ToString()
				+ "\"\r\n CellSpacing = \"1\"\r\n CellPadding = \"0\"\r\n runat = \"server\">" +
				"\r\n\t\t<HeadStyle Font-Names=\"Arial\" Font-Size=\"10pt\" Font-Bold=\"True\" ForeColor=\"White\" BackColor=\"#333399\"></HeadStyle>" +
				"\r\n\t\t<QuestionStyle Font-Names=\"Arial\" Font-Size=\"10pt\" Font-Bold=\"True\" ForeColor=\"black\" BackColor=\"#E0E7EC\"></QuestionStyle>" +
				"\r\n\t\t<AnswerStyle Font-Names=\"Arial\" Font-Size=\"10pt\" BackColor=\"#C2C9DA\"></AnswerStyle>" +
				"\r\n\t\t<FootStyle Font-Names=\"Arial\" Font-Size=\"10pt\" Font-Bold=\"True\" ForeColor=\"White\" BackColor=\"#333399\"></FootStyle>" +
				"\r\n</vts:ResultsBox>";

			PollHeader.PollId = PollId;
		}
	}
}
