/*
 * Forwards poll writes to the data provider: deleting, adding and updating a poll, resetting its
 * votes, and raising its voter, poll-view and results-view counters. Every method creates a new
 * Provider, gets an INetPollsDataProvider from GetInstance, and returns that object's bool result
 * unchanged. No state is shared between calls, so the methods can be called in any order.
 */
namespace BriraTor.NetPolls.BusinessRules 
{
    using Data;

	public class Poll
	{
		public bool DeletePoll(int id)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.DeletePoll(id);
		}
		

		public bool AddPoll(PollData newPoll)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.AddPoll(newPoll);
		}
		
		
		public bool UpdatePoll(PollData updatedPoll)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.UpdatePoll(updatedPoll);
		}

		public bool ResetVotes(int id)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.ResetVotes(id);
		}

		/// <summary>
		/// Nothing is checked here. id and incrementNumber reach the data provider exactly as
		/// given, so any range or sign rule must be enforced there.
		/// </summary>
		public bool IncrementVoterCount(int id, int incrementNumber)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.IncrementVoterCount(id, incrementNumber);
		}
		

		public bool IncrementPollViews(int id, int incrementNumber)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.IncrementPollViews(id, incrementNumber);
		}

		public bool IncrementResultsViews(int id, int incrementNumber)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.IncrementResultsViews(id, incrementNumber);
		}
	}
}
