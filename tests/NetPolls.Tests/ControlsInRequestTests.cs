/*
 * Renders PollBox and ResultsBox inside a request context made in this process, against a fresh
 * poll whose question has two answers with 1 and 3 votes. xUnit makes a new instance for each
 * test, so each test gets its own poll id. The output is checked as HTML text.
 */
using System.IO;
using System.Web;
using System.Web.UI;
using BriraTor.NetPolls.BusinessRules;
using BriraTor.NetPolls.Data;
using BriraTor.NetPolls.WebControls;
using Xunit;

namespace NetPolls.Tests
{
	/// <summary>The controls rendered in a request made in this process.</summary>
	[Collection("program")]
	public class ControlsInRequestTests
	{
		readonly int pollId;

		public ControlsInRequestTests()
		{
			// The business-rule calls below need this request context, so it has to be set first.
			ProgramFixture.EnterRequest();
			PollData poll = new PollData { Title = "Rendered here" };
			new Poll().AddPoll(poll);
			// AddPoll sets Id on the object it is given, and the question and answers are linked
			// through it.
			pollId = poll.Id;
			QuestionData question = new QuestionData { PollId = pollId, Text = "Cats or dogs?" };
			new Question().AddQuestion(question);
			new Answer().AddAnswer(new AnswerData { QuestionId = question.Id, Text = "Cats", VoteCount = 1 });
			new Answer().AddAnswer(new AnswerData { QuestionId = question.Id, Text = "Dogs", VoteCount = 3 });
		}

		/// <summary>Makes the child controls of each control first, as a page's PreRender does.</summary>
		static void MakeChildControls(Control control)
		{
			// Reading Controls makes ASP.NET create a control's children. The recursion builds the
			// whole tree before RenderControl runs.
			foreach (Control child in control.Controls) MakeChildControls(child);
		}

		static string Render(Control control)
		{
			MakeChildControls(control);
			StringWriter text = new StringWriter();
			control.RenderControl(new HtmlTextWriter(text));
			return text.ToString();
		}

		[Fact]
		public void CookieOfAPastVoteGivesTheResultsInsteadOfThePoll()
		{
			// With CookieBlocking on, this cookie marks the poll as already voted. Both a null and
			// a set RedirectionURL must show results, with no Vote! button.
			HttpContext.Current.Request.Cookies.Add(new HttpCookie("VotationsPoll" + pollId, "1"));
			foreach (string redirection in new[] { null, "thanks.aspx" })
			{
				PollBox box = new PollBox();
				box.PollId = pollId;
				box.CookieBlocking = true;
				box.RedirectionURL = redirection;
				string html = Render(box);
				Assert.Contains("Cats&nbsp;(1)", html);
				Assert.Contains("Total of votes : 4", html);
				Assert.DoesNotContain("Vote!", html);
			}
		}

		[Fact]
		public void ResultsBoxShowsCountsOrOnlyPercentsOrThatThePollIsUnknown()
		{
			ResultsBox box = new ResultsBox();
			box.PollId = pollId;
			string html = Render(box);
			Assert.Contains("Rendered here", html);
			Assert.Contains("Dogs&nbsp;(3)", html);
			// Dogs has 3 of the 4 votes, which is 75%.
			Assert.Contains("75%", html);
			Assert.Contains("Total of votes : 4", html);

			box = new ResultsBox();
			box.PollId = pollId;
			// ShowOnlyPercent keeps the percentages and hides the vote counts and the total line.
			box.ShowOnlyPercent = true;
			html = Render(box);
			Assert.Contains("Dogs", html);
			Assert.Contains("75%", html);
			Assert.DoesNotContain("(3)", html);
			Assert.DoesNotContain("Total of votes", html);

			box = new ResultsBox();
			// An id with no poll renders a message instead of throwing.
			box.PollId = 987654;
			Assert.Contains("Poll not found, please check your poll id property!", Render(box));
		}
	}
}
