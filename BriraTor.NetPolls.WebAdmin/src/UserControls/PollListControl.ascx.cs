namespace BriraTor.NetPolls.WebAdmin.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using BriraTor.NetPolls.DataAccess;
	using BriraTor.NetPolls.Data;
	
	/// <summary>
	///		Drop-down list for switching between polls.
	/// </summary>
	public class PollListControl : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DropDownList PollListDropDownList;

		/// <summary>
		/// Survey title
		/// </summary>
		public string SurveyTitle 
		{
			get 
			{
				// SelectedItem is null when the list is empty, so this throws before BindDropDown
				// adds any item.
				return PollListDropDownList.SelectedItem.Text;
			}
		}

		/// <summary>
		/// set PollId and save to ViewState
		/// </summary>
		public int PollId 
		{
			get 
			{
				// The value is stored under "PollID", a different key from HeaderControl's
				// "PollId"; -1 means never set.
				if (ViewState["PollID"] != null)
					return int.Parse(ViewState["PollID"].ToString());
				else
					return -1;
			}
			set 
			{
				ViewState["PollID"] = value;
			}
		}

		/// <summary>
		/// BindDropDown
		/// </summary>
		public void BindDropDown() 
		{
			Polls callPolls = new Polls();
			PollDataCollection myPolls = callPolls.GetAllPolls();

			ListItem pLI = new ListItem();

			// clear items currently in list
			PollListDropDownList.Items.Clear();

			foreach(PollData pll in myPolls) 
			{
				pLI = new ListItem(pll.Title, pll.Id.ToString());

				// PollId must be set before binding, or no item is marked selected.
				if (pll.Id == PollId) 
					pLI.Selected = true;

				PollListDropDownList.Items.Add(pLI);
			}
		}

		/// <summary>
		/// Page_Load
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e) 
		{
			// save query string and remove pollid.
			string qs = '?' + Request.QueryString.ToString();
			// Because qs starts with '?', a match is always at index 1 or later, so idx > 0 means
			// "found".
			int idx = qs.IndexOf("pollid=");

			if (idx > 0) 
			{
				// Everything from "pollid=" onward is dropped, including any parameters after it,
				// keeping the trailing '?' or '&'.
				qs = qs.Substring(0, qs.IndexOf("pollid="));
			}
			else if (qs.Length > 0) 
			{
				// qs always holds at least '?', so this branch always runs when pollid is absent.
				// For example, "?a=1" becomes "?a=1&", and an empty query becomes "?&".
				qs = qs + '&';
			}
			
			// add client-side script where OnChange event happens
			PollListDropDownList.Attributes.Add(
				"OnChange", 	
				"document.location.href = '"				
				+ HttpUtility.JavaScriptStringEncode(Context.Request.FilePath 
				+ qs + "pollid=") + "'+"
				+ "this[this.selectedIndex].value;" 
				+ "return false;");
			
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so designer wiring is done before Init
		/// handlers fire.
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
	}
}
