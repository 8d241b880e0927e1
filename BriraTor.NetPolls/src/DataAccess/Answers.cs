/*
 * Reads answers through the INetPollsDataProvider that a new Provider returns from GetInstance,
 * either all of one question's answers or a single answer by id.
 */
namespace BriraTor.NetPolls.DataAccess
{
	using Data;

	public class Answers
	{

		public AnswerDataCollection GetAnswers(int questionId)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider(); 
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.GetAnswers(questionId);
		}
		
		public AnswerData GetAnswerById(int id)
		{
			DataProvider.Provider provider = new BriraTor.NetPolls.DataProvider.Provider();
			DataProvider.INetPollsDataProvider pollData = provider.GetInstance();
			return pollData.GetAnswerById(id);
		}

	}
}
