namespace BriraTor.NetPolls.WebAdmin.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;


	/// <summary>
	///		Page header control.
	/// </summary>
	public class HeaderControl : System.Web.UI.UserControl
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Property PollId
		/// </summary>
		public int PollId 
		{
			get 
			{
				// Stored in ViewState so the id survives postbacks; -1 means never set.
				if (ViewState["PollId"] != null)
					return int.Parse(ViewState["PollId"].ToString());
				else
					return -1;
			}
			set 
			{
				ViewState["PollId"] = value;
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent is called first so designer wiring exists before base.OnInit raises
		/// Init.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

	}
}
