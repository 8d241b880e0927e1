/*
 * Forwards question delete, add and update calls to the INetPollsDataProvider returned by a fresh
 * Provider's GetInstance, and passes back its bool result untouched. No state is kept between
 * calls.
 */
namespace BriraTor.NetPolls.BusinessRules 
{
    using Data;

	public class Question
	{
		public bool DeleteQuestion(int id)
		{
		
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.DeleteQuestion(id);
		}
		
		public bool AddQuestion(QuestionData newQuestion)
		{
		
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.AddQuestion(newQuestion);
		}
		
		public bool UpdateQuestion(QuestionData updatedQuestion)
		{

			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.UpdateQuestion(updatedQuestion);
		}

	}
}
