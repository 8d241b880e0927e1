/*
 * Drives the running site over HTTP with two browser sessions. The admin session logs in and
 * builds polls through the administration pages, and the voter session loads polldisplay.aspx and
 * posts its forms. Form field names are read from the rendered HTML with regular expressions, so
 * the tests do not depend on generated control names. Page output is checked as text, and counters
 * are read straight from the database through Polls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BriraTor.NetPolls.BusinessRules;
using BriraTor.NetPolls.Data;
using BriraTor.NetPolls.DataAccess;
using Xunit;

namespace NetPolls.Tests
{
	/// <summary>The public poll page over HTTP, as the start command runs it.</summary>
	[Collection("program")]
	public class PollPageTests
	{
		readonly Browser admin;
		readonly Browser voter;

		public PollPageTests(ProgramFixture program)
		{
			// The direct rule and query calls below need a request context in this process.
			ProgramFixture.EnterRequest();
			admin = new Browser(program);
			admin.Login();
			voter = new Browser(program);
		}

		/// <summary>A poll with one question in each layout, made in the administration site.</summary>
		int CreatePoll(string title, out int[][] answerIds)
		{
			int pollId = AdminSiteTests.CreatePoll(admin, title);
			// Layout numbers 0, 1 and 2 give the radio, checkbox and drop-down questions the page
			// test expects. Answer ids are then read back per question in the same order.
			int[] questionIds = {
				AdminSiteTests.AddQuestion(admin, pollId, "Pick one", 0, "A", "B", "C"),
				AdminSiteTests.AddQuestion(admin, pollId, "Pick some", 1, "X", "Y", "Z"),
				AdminSiteTests.AddQuestion(admin, pollId, "Pick from the list", 2, "P", "Q") };
			answerIds = questionIds.Select(q => new Answers().GetAnswers(q).Cast<AnswerData>().Select(a => a.Id).ToArray()).ToArray();
			return pollId;
		}

		string NameOf(string inputPattern)
		{
			// Takes the first capture group of the first match, or an empty string if nothing
			// matches.
			return Regex.Match(voter.Html, inputPattern).Groups[1].Value;
		}

		void Vote(int radio, int[] boxes, int listed)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			// Radio inputs are found by their value, which is the answer id, and that id is posted
			// back.
			form[NameOf("type=\"radio\" name=\"([^\"]+)\" value=\"" + radio + "\"")] = radio.ToString();
			foreach (int box in boxes) form[NameOf("type=\"checkbox\" name=\"([^\"]+)\" value=\"" + box + "\"")] = box.ToString();
			form[NameOf("<select name=\"([^\"]+)\"")] = listed.ToString();
			// Posting the submit button's name and value is what makes the postback run the Vote!
			// click.
			form[NameOf("type=\"submit\" name=\"([^\"]+)\" value=\"Vote!\"")] = "Vote!";
			voter.Post(form);
		}

		[Fact]
		public void PollPageShowsEachQuestionInItsLayoutAndCountsTheShowing()
		{
			int[][] answers;
			int pollId = CreatePoll("Layouts", out answers);
			voter.Get("polldisplay.aspx?pollid=" + pollId);
			// The page is loaded twice so PollDisplayTimes reaches 2.
			voter.Get("polldisplay.aspx?pollid=" + pollId);

			Assert.Contains("Layouts Pick one A B C Pick some X Y Z Pick from the list [pick your answer] P Q view results", voter.Text);
			Assert.Equal(3, Regex.Matches(voter.Html, "type=\"radio\"").Count);
			Assert.Equal(3, Regex.Matches(voter.Html, "type=\"checkbox\"").Count);
			Assert.Matches("<select[^>]*>\\s*<option value=\"-1\">\\[pick your answer\\]</option>", voter.Html);
			Assert.Contains("value=\"Vote!\"", voter.Html);
			Assert.Equal(2, new Polls().GetPollById(pollId).PollDisplayTimes);

			// With this poll activated, polldisplay.aspx without a pollid shows it.
			new Poll().UpdatePoll(new PollData { Id = pollId, Title = "Layouts", Activated = true });
			voter.Get("polldisplay.aspx");
			Assert.Contains("Layouts Pick one", voter.Text);
		}

		[Fact]
		public void VotingCountsEachPickedAnswerAndShowsTheResults()
		{
			int[][] answers;
			int pollId = CreatePoll("Voting", out answers);
			// B starts at 2, so after one vote for A the counts are 1, 2, 0 out of 3, which gives
			// 33% and 67%. X and Z get 1 each of 2, which gives 50%.
			new Answer().IncrementAnswerCount(answers[0][1], 2);
			voter.Get("polldisplay.aspx?pollid=" + pollId);
			Vote(answers[0][0], new[] { answers[1][0], answers[1][2] }, answers[2][1]);

			Assert.Contains("Pick one A (1) 33% B (2) 67% C (0) 0% Total of votes : 3", voter.Text);
			Assert.Contains("Pick some X (1) 50% Y (0) 0% Z (1) 50% Total of votes : 2", voter.Text);
			Assert.Contains("Pick from the list P (0) 0% Q (1) 100% Total of votes : 1", voter.Text);
			Assert.Contains("width:33%;background-color:red", voter.Html);
			// One ballot counts as one voter, even though it picked four answers.
			Assert.Equal(1, new Polls().GetPollById(pollId).VoterNumber);
		}

		[Fact]
		public void ViewResultsShowsTheResultsWithoutAVote()
		{
			int[][] answers;
			int pollId = CreatePoll("Just looking", out answers);
			voter.Get("polldisplay.aspx?pollid=" + pollId);
			Dictionary<string, string> form = new Dictionary<string, string>();
			form[NameOf("type=\"radio\" name=\"([^\"]+)\" value=\"" + answers[0][0] + "\"")] = answers[0][0].ToString();
			// The view-results link posts back through __doPostBack. Its target comes from the
			// first such call in the page, and the picked radio is not counted.
			form["__EVENTTARGET"] = NameOf("__doPostBack\\(&#39;([^&]+)&#39;");
			voter.Post(form);

			Assert.Contains("Pick one A (0) 0% B (0) 0% C (0) 0% Total of votes : 0", voter.Text);
			Assert.DoesNotContain("value=\"Vote!\"", voter.Html);
			PollData poll = new Polls().GetPollById(pollId);
			Assert.Equal(1, poll.ResultsDisplayTimes);
			Assert.Equal(0, poll.VoterNumber);
		}

		[Fact]
		public void AVoterWhoVotedGetsTheResultsUntilTheAddressIsReleased()
		{
			int[][] answers;
			int pollId = CreatePoll("Once only", out answers);
			voter.Get("polldisplay.aspx?pollid=" + pollId);
			Vote(answers[0][0], new int[0], answers[2][0]);
			// A reload after voting shows results instead of the form, because the voter's address
			// is now recorded.
			voter.Get("polldisplay.aspx?pollid=" + pollId);
			Assert.Contains("Pick one A (1) 100%", voter.Text);
			Assert.DoesNotContain("value=\"Vote!\"", voter.Html);

			admin.Get("pollsettings.aspx?pollid=" + pollId);
			// The Release IPs button on the settings page clears the poll's recorded addresses, so
			// the form comes back.
			admin.Post(new Dictionary<string, string> { { "ReleaseIPButton", "Release IPs" } });
			voter.Get("polldisplay.aspx?pollid=" + pollId);
			Assert.Contains("value=\"Vote!\"", voter.Html);

			// An address recorded 121 minutes ago no longer blocks the vote, so the block lasts
			// less than that.
			new IP().AddIPAddress(new IPData { PollId = pollId, Address = "127.0.0.1", VoteDate = DateTime.Now.AddMinutes(-121) });
			voter.Get("polldisplay.aspx?pollid=" + pollId);
			Assert.Contains("value=\"Vote!\"", voter.Html);
		}
	}
}
