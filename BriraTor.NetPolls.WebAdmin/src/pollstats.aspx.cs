/*
 * Shows the statistics page for one poll. On every load, postbacks included, it hands the page's
 * PollId to the header control, and it runs no other code of its own.
 */
#region

using System;

#endregion

namespace BriraTor.NetPolls.WebAdmin
{
	public class PollStats : PageBase
	{
		protected UserControls.HeaderControl PollHeader;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected UserControls.FooterControl Footer;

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


		protected void Page_Load(object sender, EventArgs e)
		{
			PollHeader.PollId = PollId;
		}
	}
}
