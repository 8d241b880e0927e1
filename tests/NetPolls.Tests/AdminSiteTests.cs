/*
 * Drives the administration pages over HTTP with a Browser against the program shared by the
 * "program" collection. It creates polls and questions through the pages themselves, then checks
 * the resulting URL, markup or tag-free text. CreatePoll and AddQuestion read the new id back from
 * the redirected URL, so later steps depend on that redirect having happened. Most tests sign in
 * first, because protected pages such as pollbuilder.aspx send an unsigned request to login.aspx.
 * One test instead runs the PollCode page inside this process with a fake secure request, to check
 * the link it builds for TLS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using BriraTor.NetPolls.WebAdmin;
using Xunit;

namespace NetPolls.Tests
{
	/// <summary>The administration site over HTTP, as the start command runs it.</summary>
	[Collection("program")]
	public class AdminSiteTests
	{
		readonly ProgramFixture program;
		/// <summary>
		/// xUnit constructs this class once per test, so each test gets a fresh Browser with an
		/// empty cookie container and starts signed out.
		/// </summary>
		readonly Browser browser;

		public AdminSiteTests(ProgramFixture program)
		{
			this.program = program;
			browser = new Browser(program);
		}

		static Dictionary<string, string> Form(params string[] pairs)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			// Arguments are read as name/value pairs, so Form("a", "1", "b", "2") gives a=1 and
			// b=2. Callers must pass an even count, because with an odd count the last pairs[i +
			// 1] reads past the array and throws.
			for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
			return form;
		}

		/// <summary>Creates a poll through createpoll.aspx and returns its id.</summary>
		public static int CreatePoll(Browser browser, string title)
		{
			browser.Get("createpoll.aspx");
			browser.Post(Form("TitleTextBox", title, "AddButton", "Create"));
			// Creating the poll redirects to its settings page with pollid in the query, so
			// ...?pollid=7 yields 7. Without that redirect the match fails and the parse throws,
			// which fails the calling test.
			return int.Parse(Regex.Match(browser.Url, "pollid=(\\d+)").Groups[1].Value);
		}

		/// <summary>Adds a question through pollbuilder.aspx, then its answers in the question editor.</summary>
		public static int AddQuestion(Browser browser, int pollId, string text, int layout, params string[] answers)
		{
			browser.Get("pollbuilder.aspx?pollid=" + pollId);
			// Adding the question redirects to the question editor, and each answer post is built
			// from that page's form. The layout is posted as the dropdown's option value.
			browser.Post(Form("QuestionTextBox", text, "QuestionLayoutDropDownList", layout.ToString(), "AddQuestionButton", "Add question"));
			foreach (string answer in answers)
				browser.Post(Form("AnswerTextBox", answer, "AddAnswerButton", "Add answer"));
			// After the answer posts the browser is still on the question editor, so its URL still
			// carries questionid.
			return int.Parse(Regex.Match(browser.Url, "questionid=(\\d+)").Groups[1].Value);
		}

		[Fact]
		public void HomePageLinksToAdministrationAndPollPage()
		{
			browser.Get("Default.aspx");
			Assert.Contains("href=\"pollsettings.aspx\"", browser.Html);
			Assert.Contains("href=\"polldisplay.aspx\"", browser.Html);
		}

		[Fact]
		public void SignInChecksTheConfiguredCredentials()
		{
			browser.Get("pollbuilder.aspx");
			Assert.Contains("login.aspx", browser.Url);

			browser.Login("admin", "wrong");
			Assert.Contains("invalid login / password", browser.Text);
			// The default arguments post admin/netpolls, and a successful sign-in redirects to
			// pollsettings.aspx.
			browser.Login();
			Assert.EndsWith("/pollsettings.aspx", browser.Url);
		}

		[Fact]
		public void CreatePollNeedsATitleAndLeadsToItsSettings()
		{
			browser.Login();
			browser.Get("createpoll.aspx");
			browser.Post(Form("TitleTextBox", "", "AddButton", "Create"));
			Assert.Contains("Please enter a title", browser.Text);

			int pollId = CreatePoll(browser, "Lunch");
			Assert.Contains("PollSettings.aspx?pollid=" + pollId, browser.Url);
			Assert.Contains("Lunch", browser.Text);
		}

		[Fact]
		public void PollSettingsShowsAndChangesThePoll()
		{
			browser.Login();
			int pollId = CreatePoll(browser, "Settings poll");
			int otherId = CreatePoll(browser, "Settings other");
			browser.Get("pollsettings.aspx?pollid=" + pollId);
			Assert.Contains("Settings poll Created", browser.Text);
			// A new poll has no voters and has not been shown yet.
			Assert.Contains("Voters 0 Poll shown 0 times Results shown 0 times", browser.Text);
			// The poll picker lists every poll and selects the requested one.
			Assert.Contains("<option selected=\"selected\" value=\"" + pollId + "\">Settings poll</option>", browser.Html);
			Assert.Contains("value=\"" + otherId + "\">Settings other</option>", browser.Html);

			// The scraped form carries over only boxes that are already checked. ActivatedCheckBox
			// therefore keeps its state, while ArchiveCheckBox is checked by posting "on".
			browser.Post(Form("TitleTextBox", "Settings renamed", "ArchiveCheckBox", "on", "UpdateButton", "Update"));
			Assert.Contains("Poll updated", browser.Text);
			// The page is fetched again so that the assertions see the stored values rather than
			// the postback's own output.
			browser.Get("pollsettings.aspx?pollid=" + pollId);
			Assert.Contains("Settings renamed Created", browser.Text);
			Assert.Matches("id=\"ArchiveCheckBox\"[^>]*checked", browser.Html);
			Assert.DoesNotMatch("id=\"ActivatedCheckBox\"[^>]*checked", browser.Html);

			browser.Post(Form("ResetButton", "Reset votes"));
			Assert.Contains("Voter count set to 0", browser.Text);
			browser.Post(Form("ReleaseIPButton", "Release IPs"));
			Assert.Contains("IP's deleted", browser.Text);

			browser.Post(Form("DeleteButton", "Delete poll"));
			Assert.DoesNotContain("Settings renamed", browser.Html);
			Assert.Contains("Settings other", browser.Html);
		}

		[Fact]
		public void PollSettingsWithNoPollLinksToCreateOne()
		{
			browser.Login();
			// Other tests in the collection share the same running program, so the number of
			// existing polls is unknown. Each pass deletes whichever poll the page shows until the
			// empty-state link appears, and the limit of 100 keeps the loop finite.
			for (int i = 0; i < 100 && !browser.Get("pollsettings.aspx").Contains("no polls created yet"); i++)
				browser.Post(Form("DeleteButton", "Delete poll"));
			Assert.Contains("<a href=\"createpoll.aspx\">no polls created yet, click here to create your new poll</a>", browser.Html);
		}

		[Fact]
		public void PollBuilderAddsAndDeletesQuestions()
		{
			browser.Login();
			int pollId = CreatePoll(browser, "Builder poll");
			browser.Get("pollbuilder.aspx?pollid=" + pollId);
			browser.Post(Form("QuestionTextBox", "", "AddQuestionButton", "Add question"));
			Assert.Contains("Please enter some text for your question", browser.Text);

			int questionId = AddQuestion(browser, pollId, "Which day?", 1);
			Assert.Contains("QuestionEditor.aspx?pollid=" + pollId + "&questionid=" + questionId, browser.Url);
			browser.Get("pollbuilder.aspx?pollid=" + pollId);
			Assert.Contains("href=\"questioneditor.aspx?pollid=" + pollId + "&amp;questionid=" + questionId + "\">Which day?</a>", browser.Html);
			// Layout 1 is listed as "Checkbox".
			Assert.Contains("Checkbox", browser.Text);

			// The delete link is rendered as __doPostBack with HTML-encoded quotes (&#39;). The
			// regex takes the first QuestionsRepeater control name, which belongs to the only
			// question in this new poll.
			browser.PostBack(Regex.Match(browser.Html, "__doPostBack\\(&#39;(QuestionsRepeater[^&]*)&#39;").Groups[1].Value);
			Assert.DoesNotContain("Which day?", browser.Html);
		}

		[Fact]
		public void QuestionEditorEditsTheQuestionAndItsAnswers()
		{
			browser.Login();
			int pollId = CreatePoll(browser, "Editor poll");
			AddQuestion(browser, pollId, "Old text", 0, "Tea", "Coffee");
			browser.Post(Form("QuestionTextBox", "New text", "QuestionLayoutDropDownList", "2", "UpdateQuestionButton", "Update question"));
			Assert.Contains("Question updated", browser.Text);
			// Each answer row's text shows the answer, its vote count, then its Edit and Delete
			// links.
			Assert.Contains("Tea 0 Edit Delete Coffee 0 Edit Delete", browser.Text);

			// DataGrid control names are positional: ctl01 is the first data row. In view mode
			// ctl00 is Edit and ctl01 is Delete; in edit mode ctl00 is the text box, ctl01 the
			// vote box and ctl02 the update link.
			browser.PostBack("AnswersDataGrid$ctl01$ctl00");
			Assert.Contains("name=\"AnswersDataGrid$ctl01$ctl01\"", browser.Html);
			// Posting the update link's name as __EVENTTARGET saves the edited row, and a
			// non-numeric vote count is rejected.
			browser.Post(Form("AnswersDataGrid$ctl01$ctl00", "Green tea", "AnswersDataGrid$ctl01$ctl01", "abc", "__EVENTTARGET", "AnswersDataGrid$ctl01$ctl02"));
			Assert.Contains("Total of votes must be numeric", browser.Text);
			browser.Post(Form("AnswersDataGrid$ctl01$ctl00", "Green tea", "AnswersDataGrid$ctl01$ctl01", "4", "__EVENTTARGET", "AnswersDataGrid$ctl01$ctl02"));
			Assert.Contains("Green tea 4 Edit Delete Coffee 0", browser.Text);

			browser.PostBack("AnswersDataGrid$ctl02$ctl00");
			// In edit mode ctl03 leaves editing without saving, so Coffee keeps its 0 votes.
			browser.PostBack("AnswersDataGrid$ctl02$ctl03");
			Assert.Contains("Coffee 0 Edit Delete", browser.Text);
			browser.PostBack("AnswersDataGrid$ctl01$ctl01");
			Assert.DoesNotContain("Green tea", browser.Text);

			// Browser.Url is absolute. The substring from "QuestionEditor" onward is relative to
			// the client's base address, which reloads the same question.
			browser.Get(browser.Url.Substring(browser.Url.IndexOf("QuestionEditor")));
			Assert.Contains("value=\"New text\"", browser.Html);
			Assert.Contains("<option selected=\"selected\" value=\"2\">DropDownList</option>", browser.Html);

			// Layout 0 is posted along with the new answer. The dropdown still showing option 2
			// afterwards shows that adding an answer does not save the layout.
			browser.Post(Form("QuestionLayoutDropDownList", "0", "AnswerTextBox", "Juice", "AddAnswerButton", "Add answer"));
			Assert.Contains("Coffee 0 Edit Delete Juice 0 Edit Delete", browser.Text);
			Assert.Contains("<option selected=\"selected\" value=\"2\">DropDownList</option>", browser.Html);
		}

		[Fact]
		public void PollCodeShowsTheLinkLiveControlsAndTheirMarkup()
		{
			browser.Login();
			int pollId = CreatePoll(browser, "Code poll");
			AddQuestion(browser, pollId, "Code question", 0, "Yes", "No");
			browser.Get("pollcode.aspx?pollid=" + pollId);
			// The poll link is built from the host and port the request came in on.
			Assert.Contains("http://127.0.0.1:" + program.HttpPort + "/polldisplay.aspx?pollid=" + pollId + "</a>", browser.Html);
			Assert.Contains("Code poll Code question Yes No view results", browser.Text);
			Assert.Contains("value=\"Vote!\"", browser.Html);
			Assert.Contains("Yes (0) 0% No (0) 0% Total of votes : 0", browser.Text);
			// The markup shown for copying names its controls with the poll id as a suffix.
			Assert.Contains("ID = \"myPoll" + pollId + "\"", browser.Text);
			Assert.Contains("ID = \"myPollResults" + pollId + "\"", browser.Text);

			// The same page run in this process for a request over TLS on port 8443.
			PollCode page = new PollCode();
			// The page object is built directly rather than from its .aspx, so its control fields
			// start null. Each declared non-public instance field gets a new instance of its own
			// type, and this throws if any such type lacks a parameterless constructor.
			page.AppRelativeVirtualPath = "~/pollcode.aspx";
			foreach (FieldInfo field in typeof(PollCode).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				field.SetValue(page, Activator.CreateInstance(field.FieldType));
			// The same context is both made current and passed in, so code reading
			// HttpContext.Current sees the fake secure request.
			HttpContext.Current = new HttpContext(new SecureRequest("pollid=" + pollId));
			page.ProcessRequest(HttpContext.Current);
			HyperLink link = (HyperLink)typeof(PollCode).GetField("CodeHyperLink", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
			// The expected link takes its https scheme, host and port 8443 from SecureRequest, and
			// the hyperlink uses that URL as its text too.
			Assert.Equal("https://127.0.0.1:8443/polldisplay.aspx?pollid=" + pollId, link.NavigateUrl);
			Assert.Equal(link.NavigateUrl, link.Text);
		}

		class SecureRequest : SimpleWorkerRequest
		{
			public SecureRequest(string query) : base("pollcode.aspx", query, new StringWriter()) { }
			public override bool IsSecure() { return true; }
			public override int GetLocalPort() { return 8443; }
			public override string GetServerName() { return "127.0.0.1"; }
		}

		[Fact]
		public void PollStatsShowsTheHeaderForThePoll()
		{
			browser.Login();
			int pollId = CreatePoll(browser, "Stats poll");
			browser.Get("pollstats.aspx?pollid=" + pollId);
			// The stats page header links to the builder and code pages of the same poll.
			Assert.Contains("href=\"pollbuilder.aspx?pollid=" + pollId + "\"", browser.Html);
			Assert.Contains("href=\"pollcode.aspx?pollid=" + pollId + "\"", browser.Html);
		}
	}
}
