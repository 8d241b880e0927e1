/*
 * Sets out the operations a storage back end must offer for polls, their questions, their answers
 * and the voter addresses recorded for each poll. These include lookups, adds, updates and
 * deletes, plus counters for voters, poll views, results views and answer tallies. The business
 * rules obtain an implementation through Provider.GetInstance and call it directly. Most write
 * operations return a bool, while AddIPAddress returns nothing.
 */
using System.Data.SqlClient;

namespace BriraTor.NetPolls.DataProvider
{
	public interface INetPollsDataProvider
	{

		// Methods to handle Polls

		Data.PollDataCollection GetAllPolls();
		Data.PollDataCollection GetArchivedPolls();
		Data.PollData GetPollById(int id);
		Data.PollData GetActivatedPoll();
		int TotalOfPolls();
			
		bool DeletePoll(int id);
		bool AddPoll(Data.PollData newPoll);
		bool UpdatePoll(Data.PollData UpdatedPoll);
		bool ResetVotes(int id);
		/// <summary>
		/// Each increment method takes the amount to add, so a single call can raise a counter by
		/// more than one.
		/// </summary>
		bool IncrementVoterCount(int id, int incrementNumber);
		bool IncrementPollViews(int id, int incrementNumber);
		bool IncrementResultsViews(int id, int incrementNumber);


		// Methods to handle Questions

		Data.QuestionDataCollection GetQuestions(int pollId);
		Data.QuestionData GetQuestionById( int id);
			
		bool DeleteQuestion(int id);
		bool AddQuestion(Data.QuestionData newQuestion); 
		bool UpdateQuestion(Data.QuestionData updatedQuestion);



		// Methods to handle Answers
		Data.AnswerDataCollection GetAnswers (int questionId);
		Data.AnswerData GetAnswerById ( int id );
			
		bool DeleteAnswer(int id);
		bool AddAnswer(Data.AnswerData newAnswer);
		bool IncrementAnswerCount(int id, int incrementNumber);
		bool UpdateAnswer(Data.AnswerData updatedAnswer);


		// Methods to handle IP validation
		Data.IPDataCollection GetIPs (int pollId);
		/// <summary>
		/// Looks up one address by poll and address string; DeleteIPAddress uses the same pair.
		/// </summary>
		Data.IPData GetIPAddress(int pollId, string ipAddress);
		void AddIPAddress(Data.IPData newIP);
		bool DeleteIPAddress(int pollId, string ipAddress);
		/// <summary>
		/// Removes every address recorded for the poll, whereas DeleteIPAddress removes a single
		/// one.
		/// </summary>
		bool DeleteIPAddresses(int pollId);

	}


} // end Namespace
