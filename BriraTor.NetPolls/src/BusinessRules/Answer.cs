/*
 * Answer changes are passed straight to a data provider. Each method makes a new Provider, takes
 * the INetPollsDataProvider from GetInstance and returns that provider's bool result unchanged, so
 * no state is kept and calls can come in any order.
 */
namespace BriraTor.NetPolls.BusinessRules {
	using BriraTor.NetPolls.Data;
	using BriraTor.NetPolls.DataProvider;
	
	public class Answer {

		public bool DeleteAnswer(int id){
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.DeleteAnswer(id);
		}
        
		public bool AddAnswer(AnswerData newAnswer){
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.AddAnswer(newAnswer);
		}

		/// <summary>
		/// The increment amount is forwarded as given; no check on its sign or size is made here.
		/// </summary>
		public bool IncrementAnswerCount(int id, int incrementNumber){
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.IncrementAnswerCount(id, incrementNumber);
		}

		public bool UpdateAnswer(AnswerData updatedAnswer){
			Provider provider = new Provider();
			INetPollsDataProvider dataProvider = provider.GetInstance();
			return dataProvider.UpdateAnswer(updatedAnswer);
		}
	}
}
