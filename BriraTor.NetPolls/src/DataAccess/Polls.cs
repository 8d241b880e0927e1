/*
 * Poll lookups are forwarded to the data provider. Each method makes its own Provider, gets an
 * INetPollsDataProvider from GetInstance and returns the provider's collection, single poll or
 * count as is. No caching or state is shared between calls.
 */
namespace BriraTor.NetPolls.DataAccess {
	using BriraTor.NetPolls.Data;
	using BriraTor.NetPolls.DataProvider;
	
	public class Polls {
	
		public PollDataCollection GetAllPolls() {
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.GetAllPolls();
		}
        
		public PollDataCollection GetArchivedPolls() {
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.GetArchivedPolls();
		}
        
		
		/// <summary>
		/// The id is passed on unchecked, so what comes back for an unknown id is up to the data
		/// provider.
		/// </summary>
		public PollData GetPollById(int id) {
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.GetPollById(id);
		}
       
		public PollData GetActivatedPoll() {
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.GetActivatedPoll();
		}

		public int TotalOfPolls() {
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.TotalOfPolls();
		}
	}
}
