/*
 * Calls the Poll, Question, Answer and IP rules and the Polls, Questions, Answers and IPs queries
 * against the database started by the shared fixture. Each test makes its own polls and reads them
 * back by id. Data is never cleared between tests, so checks over all polls compare two queries
 * instead of fixed counts. Lookups differ on a missing row: answers come back with Id 0, while
 * polls and addresses throw their own not-found exceptions.
 */
using System;
using System.Linq;
using BriraTor.NetPolls.BusinessRules;
using BriraTor.NetPolls.Data;
using BriraTor.NetPolls.DataAccess;
using BriraTor.NetPolls.DataProvider;
using Xunit;

namespace NetPolls.Tests
{
	/// <summary>The data-access queries and business rules, through SqlClientProvider and the SQL Server stand-in.</summary>
	[Collection("program")]
	public class LibraryTests
	{
		public LibraryTests()
		{
			// The rules and queries read their settings through the request context, so every test
			// gets one before it runs.
			ProgramFixture.EnterRequest();
		}

		static PollData NewPoll(string title)
		{
			PollData poll = new PollData();
			poll.Title = title;
			Assert.True(new Poll().AddPoll(poll));
			// AddPoll reports success and writes the new positive Id into the passed object, and
			// later steps rely on that.
			Assert.True(poll.Id > 0);
			return poll;
		}

		static QuestionData NewQuestion(int pollId, string text, QuestionLayoutEnum layout)
		{
			QuestionData question = new QuestionData();
			question.PollId = pollId;
			question.Text = text;
			question.Layout = layout;
			Assert.True(new Question().AddQuestion(question));
			return question;
		}

		static AnswerData NewAnswer(int questionId, string text)
		{
			AnswerData answer = new AnswerData();
			answer.QuestionId = questionId;
			answer.Text = text;
			Assert.True(new Answer().AddAnswer(answer));
			return answer;
		}

		[Fact]
		public void PollQuestionsAndAnswersAreWrittenAndReadBack()
		{
			PollData poll = NewPoll("Favourite colour");
			PollData stored = new Polls().GetPollById(poll.Id);
			Assert.Equal("Favourite colour", stored.Title);
			// CreationDate is set when the poll is stored, so it must fall within five minutes of
			// local now.
			Assert.True(Math.Abs((DateTime.Now - stored.CreationDate).TotalMinutes) < 5);
			Assert.Equal(0, stored.VoterNumber + stored.PollDisplayTimes + stored.ResultsDisplayTimes);
			// A new poll starts neither archived nor activated.
			Assert.False(stored.Archive || stored.Activated);

			// Non-ASCII text must be stored and read back unchanged.
			QuestionData first = NewQuestion(poll.Id, "Which one, Ωμέγα?", QuestionLayoutEnum.Checkbox);
			Assert.Equal("Which one, Ωμέγα?", new Questions().GetQuestionById(first.Id).Text);
			QuestionData second = NewQuestion(poll.Id, "And now?", QuestionLayoutEnum.RadioButton);
			// GetQuestions returns a poll's questions in the order they were added.
			Assert.Equal(new[] { first.Id, second.Id }, new Questions().GetQuestions(poll.Id).Cast<QuestionData>().Select(q => q.Id));

			first.Text = "Which colours?";
			first.Layout = QuestionLayoutEnum.DropDownList;
			Assert.True(new Question().UpdateQuestion(first));
			QuestionData read = new Questions().GetQuestionById(first.Id);
			Assert.Equal("Which colours?", read.Text);
			Assert.Equal(QuestionLayoutEnum.DropDownList, read.Layout);

			AnswerData red = NewAnswer(first.Id, "Red");
			AnswerData blue = NewAnswer(first.Id, "Blue 藍");
			Assert.Equal(new[] { "Red", "Blue 藍" }, new Answers().GetAnswers(first.Id).Cast<AnswerData>().Select(a => a.Text));

			blue.Text = "Navy";
			blue.VoteCount = 7;
			Assert.True(new Answer().UpdateAnswer(blue));
			AnswerData navy = new Answers().GetAnswerById(blue.Id);
			Assert.Equal("Navy", navy.Text);
			Assert.Equal(7, navy.VoteCount);

			Assert.True(new Answer().DeleteAnswer(red.Id));
			// A second delete of the same id returns false, so the result tells whether a row was
			// removed.
			Assert.False(new Answer().DeleteAnswer(red.Id));
			// A missing answer gives an AnswerData with Id 0, not an exception.
			Assert.Equal(0, new Answers().GetAnswerById(red.Id).Id);

			Assert.True(new Question().DeleteQuestion(first.Id));
			// Deleting a question also deletes its answers.
			Assert.Empty(new Answers().GetAnswers(first.Id));
			Assert.Equal(second.Id, Assert.Single(new Questions().GetQuestions(poll.Id).Cast<QuestionData>()).Id);
		}

		[Fact]
		public void CountersAddTheGivenAmountAndResetClearsVotes()
		{
			PollData poll = NewPoll("Counters");
			QuestionData question = NewQuestion(poll.Id, "Q", QuestionLayoutEnum.RadioButton);
			AnswerData answer = NewAnswer(question.Id, "A");
			Poll rules = new Poll();

			// Each increment adds the given amount, for example 2 voters, not just one.
			Assert.True(rules.IncrementVoterCount(poll.Id, 2));
			Assert.True(rules.IncrementPollViews(poll.Id, 3));
			Assert.True(rules.IncrementResultsViews(poll.Id, 4));
			Assert.True(new Answer().IncrementAnswerCount(answer.Id, 5));
			// An id with no poll updates nothing and returns false.
			Assert.False(rules.IncrementVoterCount(-5, 1));
			// This address must be cleared later by ResetVotes.
			new IP().AddIPAddress(new IPData { PollId = poll.Id, Address = "10.1.1.1", VoteDate = DateTime.Now });

			PollData counted = new Polls().GetPollById(poll.Id);
			Assert.Equal(new[] { 2, 3, 4 }, new[] { counted.VoterNumber, counted.PollDisplayTimes, counted.ResultsDisplayTimes });
			Assert.Equal(5, new Answers().GetAnswerById(answer.Id).VoteCount);

			// ResetVotes zeroes the voter and answer counts and removes recorded addresses.
			// Display counts are kept, so PollDisplayTimes stays at 3.
			Assert.True(rules.ResetVotes(poll.Id));
			PollData reset = new Polls().GetPollById(poll.Id);
			Assert.Equal(0, reset.VoterNumber);
			Assert.Equal(3, reset.PollDisplayTimes);
			Assert.Equal(0, new Answers().GetAnswerById(answer.Id).VoteCount);
			Assert.Empty(new IPs().GetIPs(poll.Id));
		}

		[Fact]
		public void ActivatedPollArchiveListAndTotal()
		{
			PollData first = NewPoll("First");
			PollData second = NewPoll("Second");
			Poll rules = new Poll();

			first.Activated = true;
			Assert.True(rules.UpdatePoll(first));
			Assert.Equal(first.Id, new Polls().GetActivatedPoll().Id);

			second.Title = "Second, archived";
			second.Activated = true;
			second.Archive = true;
			// Activating the second poll deactivates the first, so at most one of them is
			// activated.
			Assert.True(rules.UpdatePoll(second));
			PollData activated = new Polls().GetActivatedPoll();
			Assert.Equal(second.Id, activated.Id);
			Assert.Equal("Second, archived", activated.Title);
			Assert.False(new Polls().GetPollById(first.Id).Activated);

			PollDataCollection archived = new Polls().GetArchivedPolls();
			Assert.Contains(second.Id, archived.Cast<PollData>().Select(p => p.Id));
			Assert.DoesNotContain(first.Id, archived.Cast<PollData>().Select(p => p.Id));

			second.Activated = false;
			rules.UpdatePoll(second);
			PollDataCollection all = new Polls().GetAllPolls();
			// Other tests share the database, so this only requires GetActivatedPoll to agree with
			// the first poll GetAllPolls lists, not with a particular id.
			Assert.Equal(all[0].Id, new Polls().GetActivatedPoll().Id);
			Assert.Equal(all.Count, new Polls().TotalOfPolls());
		}

		[Fact]
		public void AddressesAreRecordedPerPollAndDeleted()
		{
			PollData poll = NewPoll("Addresses");
			PollData other = NewPoll("Other addresses");
			// A fixed time with whole seconds lets the stored VoteDate compare equal after the
			// round trip.
			DateTime voted = new DateTime(2026, 3, 4, 5, 6, 7);
			IP rules = new IP();
			rules.AddIPAddress(new IPData { PollId = poll.Id, Address = "10.0.0.1", VoteDate = voted });
			rules.AddIPAddress(new IPData { PollId = poll.Id, Address = "10.0.0.2", VoteDate = voted });
			// The same address under another poll shows that lookups and deletes are scoped to one
			// poll.
			rules.AddIPAddress(new IPData { PollId = other.Id, Address = "10.0.0.1", VoteDate = voted });

			IPData found = new IPs().GetIPAddress(poll.Id, "10.0.0.1");
			Assert.Equal(voted, found.VoteDate);
			IPDataCollection addresses = new IPs().GetIPs(poll.Id);
			// The addresses are sorted because the order GetIPs returns is not part of the check.
			Assert.Equal(new[] { "10.0.0.1", "10.0.0.2" }, addresses.Cast<IPData>().Select(a => a.Address).OrderBy(a => a));
			Assert.All(addresses.Cast<IPData>(), a => Assert.Equal(poll.Id, a.PollId));
			Assert.Throws<IPNotFoundException>(() => new IPs().GetIPAddress(poll.Id, "10.9.9.9"));

			rules.DeleteIPAddress(poll.Id, "10.0.0.1");
			Assert.Throws<IPNotFoundException>(() => new IPs().GetIPAddress(poll.Id, "10.0.0.1"));
			Assert.NotNull(new IPs().GetIPAddress(other.Id, "10.0.0.1"));

			// DeleteIPAddresses returns true when it removed rows and false when none were left.
			Assert.True(new IPs().DeleteIPAddresses(poll.Id));
			Assert.Empty(new IPs().GetIPs(poll.Id));
			Assert.False(new IPs().DeleteIPAddresses(poll.Id));
		}

		[Fact]
		public void DeletingAPollRemovesItsQuestionsAnswersAndAddresses()
		{
			PollData poll = NewPoll("Doomed");
			QuestionData question = NewQuestion(poll.Id, "Q", QuestionLayoutEnum.RadioButton);
			AnswerData answer = NewAnswer(question.Id, "A");
			new IP().AddIPAddress(new IPData { PollId = poll.Id, Address = "10.2.2.2", VoteDate = DateTime.Now });

			// Deleting a poll removes its questions, answers and addresses, and a second delete
			// returns false.
			Assert.True(new Poll().DeletePoll(poll.Id));
			Assert.Throws<PollNotFoundException>(() => new Polls().GetPollById(poll.Id));
			Assert.Empty(new Questions().GetQuestions(poll.Id));
			Assert.Equal(0, new Answers().GetAnswerById(answer.Id).Id);
			Assert.Empty(new IPs().GetIPs(poll.Id));
			Assert.False(new Poll().DeletePoll(poll.Id));
		}
	}
}
