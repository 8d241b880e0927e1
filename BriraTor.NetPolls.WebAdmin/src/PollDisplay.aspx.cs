namespace BriraTor.NetPolls.WebAdmin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Displays a single poll selected by the pollid query parameter.
	/// </summary>
	public class PollDisplay : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected BriraTor.NetPolls.WebControls.PollBox myPoll1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// A missing pollid leaves myPoll1 as it is; a non-numeric or out-of-range value is
			// swallowed, so the page still renders.
			if( Request["pollid"] != null )
			{
				try
				{
					myPoll1.PollId = int.Parse(Request["pollid"]);				
				}
				catch(Exception)
				{
				}
			}
		}
	}
}
