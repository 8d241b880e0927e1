/*
 * Signs an administrator in with forms authentication. The button handler checks the typed name
 * and password and, on success, issues the sign-in cookie and sends the user to the poll settings
 * page.
 */
#region

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

#endregion

namespace BriraTor.NetPolls.WebAdmin
{
	public class Login : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected UserControls.HeaderControl PollHeader;
		protected System.Web.UI.WebControls.Label MessageLabel;
		protected System.Web.UI.WebControls.Literal NetPollsAuthenticationTitle;
		protected System.Web.UI.WebControls.Literal LoginLabel;
		protected System.Web.UI.WebControls.TextBox LoginTextBox;
		protected System.Web.UI.WebControls.Literal PasswordLabel;
		protected System.Web.UI.WebControls.TextBox PasswordTextBox;
		protected System.Web.UI.WebControls.Button ValidateCredentialsButton;
		protected UserControls.FooterControl Footer;
		protected System.Web.UI.WebControls.Literal NSurveyAuthenticationTitle;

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
		}

		protected void ValidateCredentialsButton_Click(object sender, System.EventArgs e)
		{
			// FormsAuthentication.Authenticate checks the pair against the credentials stored in
			// the application's configuration; an empty or wrong pair returns false.
			if (FormsAuthentication.Authenticate(LoginTextBox.Text, PasswordTextBox.Text))
			{
				// Passing false makes the cookie non-persistent, so the sign-in lasts only for the
				// browser session.
				FormsAuthentication.SetAuthCookie(LoginTextBox.Text, false);
				// The relative path resolves against this page's folder.
				Response.Redirect("pollsettings.aspx");
			}
			else
			{
				MessageLabel.Visible = true;
				MessageLabel.Text = "invalid login / password";
			}
		}
	}
}
