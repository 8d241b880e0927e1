/*
 * Checks that the question and address collections throw a plain Exception for any index or
 * removal outside 0 to Count−1, and that enumeration keeps insertion order after a removal.
 * Assert.Throws<Exception> matches the exact type, so a subclass such as
 * ArgumentOutOfRangeException would fail these checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriraTor.NetPolls.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NetPolls.Tests
{
	public class CollectionsTests
	{
		[Fact]
		public void QuestionDataCollectionChecksBoundsAndEnumeratesInOrder()
		{
			QuestionDataCollection questions = new QuestionDataCollection();
			// Removal from an empty collection must throw, since no index is valid yet.
			Assert.Throws<Exception>(() => questions.Remove(0));
			questions.Add(new QuestionData { Id = 1 });
			questions.Add(new QuestionData { Id = 2 });
			questions.Add(new QuestionData { Id = 3 });

			Assert.Throws<Exception>(() => questions[-1]);
			// With three items the valid indices are 0 to 2, so Count is one past the end.
			Assert.Throws<Exception>(() => questions[questions.Count]);
			Assert.Throws<Exception>(() => questions.Remove(-1));
			Assert.Throws<Exception>(() => questions.Remove(3));
			Assert.Equal(2, questions[1].Id);

			// Removing index 1 drops Id 2, and the later item shifts down, so enumeration gives 1
			// then 3.
			questions.Remove(1);
			List<int> ids = new List<int>();
			foreach (QuestionData question in questions) ids.Add(question.Id);
			Assert.Equal(new[] { 1, 3 }, ids);
		}

		[Fact]
		public void IPDataCollectionChecksBoundsAndEnumeratesInOrder()
		{
			IPDataCollection addresses = new IPDataCollection();
			addresses.Add(new IPData { Address = "10.0.0.1" });
			addresses.Add(new IPData { Address = "10.0.0.2" });

			Assert.Throws<Exception>(() => addresses[-1]);
			Assert.Throws<Exception>(() => addresses[2]);
			Assert.Throws<Exception>(() => addresses.Remove(2));
			Assert.Equal("10.0.0.2", addresses[1].Address);

			// Current throws before the first MoveNext and again once MoveNext has returned false.
			IPDataCollection.IPEnumerator walker = addresses.GetEnumerator();
			Assert.Throws<Exception>(() => walker.Current);
			List<string> seen = new List<string>();
			while (walker.MoveNext()) seen.Add(walker.Current.Address);
			Assert.Equal(new[] { "10.0.0.1", "10.0.0.2" }, seen);
			Assert.Throws<Exception>(() => walker.Current);

			addresses.Remove(0);
			// Cast works through the non-generic enumerator; after removing index 0 only the
			// second address is left.
			Assert.Equal("10.0.0.2", Assert.Single(addresses.Cast<IPData>()).Address);
		}
	}
}
