/*
 * Reads and writes polls, their questions, answers and recorded voter IP addresses in SQL Server,
 * mostly through named stored procedures plus one raw COUNT query. Every method opens its own
 * SqlConnection from GlobalConfig.DbConnectionString, runs a single command and closes the
 * connection before returning, so no state is shared between calls and they can run in any order.
 * Read methods copy reader columns into PollData, QuestionData, AnswerData or IPData objects.
 * Updates, deletes and increments return true when the reported affected-row count is above zero.
 * Inserts of polls, questions and answers report success as a nonzero id read back from an output
 * parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using BriraTor.NetPolls.Data;

namespace BriraTor.NetPolls.DataProvider
{
	/// <summary>
	/// Summary description for SqlClientProvider.
	/// </summary>
	public class SqlClientProvider : INetPollsDataProvider
	{
		#region Polls implementation

		/// <summary>
		/// Copies every row that spPollsGetDetails returns into a new PollDataCollection, one
		/// PollData per row in reader order; an empty result gives an empty collection. The
		/// connection is opened and the command run before the try, so only failures while reading
		/// rows reach the catch below.
		/// </summary>
		public PollDataCollection GetAllPolls()
		{
			PollDataCollection polls = new PollDataCollection();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand aCommand = new SqlCommand();
			aCommand.Connection = theConnection;
			aCommand.CommandText = "spPollsGetDetails";
			aCommand.CommandType = CommandType.StoredProcedure;

			SqlDataReader resultSet = aCommand.ExecuteReader();

			try
			{
				while ( resultSet.Read() )
				{
					PollData thePoll = new PollData();
					// Each cast unboxes the column value, so a NULL column (DBNull) or a column of
					// another SQL type throws InvalidCastException, which the catch turns into a
					// plain Exception.
					thePoll.Id = (int)resultSet["iPollID"];
					thePoll.Title = (string)resultSet["sTitle"];
					// The date goes through its string form and DateTime.Parse rather than a cast,
					// so a NULL column fails to parse and ends in the catch.
					thePoll.CreationDate = DateTime.Parse( resultSet["dCreationDate"].ToString() );
					thePoll.VoterNumber = (int)resultSet["iVoterNumber"];
					thePoll.PollDisplayTimes = (int)resultSet["iPollDisplayTimes"];
					thePoll.ResultsDisplayTimes = (int)resultSet["iResultsDisplayTimes"];
					thePoll.Archive = (bool)resultSet["bArchive"];
					thePoll.Activated = (bool)resultSet["bActivated"];

					polls.Add( thePoll );
				}
			}
			catch ( Exception theException )
			{
				// The original exception type and stack are dropped; callers get a plain Exception
				// whose message is the original text followed directly by this fixed sentence,
				// with no separator between them.
				throw new Exception( theException.Message + "Error while loading poll details data from the database, please check your poll id." );
			}
			finally
			{
				// Runs whether the loop finished or threw; the reader is closed before its
				// connection.
				if ( resultSet != null )
					resultSet.Close();

				theConnection.Close();
			}

			return polls;
		}

		/// <summary>
		/// Same mapping and error handling as GetAllPolls, but the rows come from
		/// spPollsGetArchive, so which polls appear is decided by that procedure, not here.
		/// </summary>
		public PollDataCollection GetArchivedPolls()
		{
			PollDataCollection polls = new PollDataCollection();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand aCommand = new SqlCommand();
			aCommand.Connection = theConnection;
			aCommand.CommandText = "spPollsGetArchive";
			aCommand.CommandType = CommandType.StoredProcedure;

			SqlDataReader resultSet = aCommand.ExecuteReader();

			try
			{
				while ( resultSet.Read() )
				{
					PollData thePoll = new PollData();
					thePoll.Id = (int)resultSet["iPollID"];
					thePoll.Title = (string)resultSet["sTitle"];
					thePoll.CreationDate = DateTime.Parse( resultSet["dCreationDate"].ToString() );
					thePoll.VoterNumber = (int)resultSet["iVoterNumber"];
					thePoll.PollDisplayTimes = (int)resultSet["iPollDisplayTimes"];
					thePoll.ResultsDisplayTimes = (int)resultSet["iResultsDisplayTimes"];
					thePoll.Archive = (bool)resultSet["bArchive"];
					thePoll.Activated = (bool)resultSet["bActivated"];

					polls.Add( thePoll );
				}
			}
			catch ( Exception theException )
			{
				throw new Exception( theException.Message + "Error while loading poll details data from the database, please check your poll id." );
			}
			finally
			{
				if ( resultSet != null )
					resultSet.Close();

				theConnection.Close();
			}

			return polls;
		}

		/// <summary>
		/// Fetches one poll through spPollGetDetails. Only the first row is mapped; any further
		/// rows are ignored. When the procedure returns no rows a PollNotFoundException is thrown
		/// instead of returning an empty PollData.
		/// </summary>
		public PollData GetPollById( int id )
		{
			PollData thePoll = new PollData();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand PollDetails = new SqlCommand( "spPollGetDetails", theConnection );
			PollDetails.CommandType = CommandType.StoredProcedure;

			// Int with size 4 is a 32-bit integer, matching the int id.
			SqlParameter PollDetails_Value = PollDetails.Parameters.Add( new SqlParameter( "@iPollID", SqlDbType.Int, 4 ) );
			PollDetails_Value.Direction = ParameterDirection.Input;
			PollDetails_Value.Value = id;

			SqlDataReader theDr;

			try
			{
				theDr = PollDetails.ExecuteReader();
			}
			catch ( SqlException PollDetailsError )
			{
				// Only a SqlException is rewrapped, keeping its message but losing its error
				// number and error collection; any other exception from ExecuteReader passes
				// through unchanged.
				throw new Exception( PollDetailsError.Message );
			}

			try
			{
				if ( theDr.Read() )
				{
					// Id is taken from the argument rather than the row, so the result reports the
					// id that was asked for.
					thePoll.Id = id;
					thePoll.Title = (string)theDr["sTitle"];
					thePoll.CreationDate = DateTime.Parse( theDr["dCreationDate"].ToString() );
					thePoll.VoterNumber = (int)theDr["iVoterNumber"];
					thePoll.PollDisplayTimes = (int)theDr["iPollDisplayTimes"];
					thePoll.ResultsDisplayTimes = (int)theDr["iResultsDisplayTimes"];
					thePoll.Archive = (bool)theDr["bArchive"];
					thePoll.Activated = (bool)theDr["bActivated"];
				}
				else
				{
					// Thrown inside the try, so the finally below still closes reader and
					// connection before the exception leaves the method.
					throw new PollNotFoundException();
				}
			}
			finally
			{
				theDr.Close();
				theConnection.Close();
			}

			return thePoll;
		}

		/// <summary>
		/// Works like GetPollById without a parameter: spPollGetActivated decides which poll
		/// qualifies and only the first row read is mapped. No rows gives PollNotFoundException, so
		/// callers must catch it when no poll is active.
		/// </summary>
		public PollData GetActivatedPoll()
		{
			PollData thePoll = new PollData();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand PollDetails = new SqlCommand( "spPollGetActivated", theConnection );
			PollDetails.CommandType = CommandType.StoredProcedure;

			SqlDataReader theDr;

			try
			{
				theDr = PollDetails.ExecuteReader();
			}
			catch ( SqlException PollDetailsError )
			{
				throw new Exception( PollDetailsError.Message );
			}

			try
			{
				if ( theDr.Read() )
				{
					thePoll.Id = (int)theDr["iPollID"];
					thePoll.Title = (string)theDr["sTitle"];
					thePoll.CreationDate = DateTime.Parse( theDr["dCreationDate"].ToString() );
					thePoll.VoterNumber = (int)theDr["iVoterNumber"];
					thePoll.PollDisplayTimes = (int)theDr["iPollDisplayTimes"];
					thePoll.ResultsDisplayTimes = (int)theDr["iResultsDisplayTimes"];
					thePoll.Archive = (bool)theDr["bArchive"];
					thePoll.Activated = (bool)theDr["bActivated"];
				}
				else
				{
					throw new PollNotFoundException();
				}
			}
			finally
			{
				theDr.Close();
				theConnection.Close();
			}

			return thePoll;
		}

		/// <summary>
		/// The only method that sends SQL text instead of a procedure name; CommandType stays at
		/// its Text default. COUNT yields an int, so the unboxing cast matches; for example three
		/// rows in tbPoll give 3. If no row is read the result stays 0.
		/// </summary>
		public int TotalOfPolls()
		{
			int iPollTotal = 0;

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand aCommand = new SqlCommand();
			aCommand.Connection = theConnection;
			aCommand.CommandText = "SELECT count(iPollID) as PollTotal FROM tbPoll";

			SqlDataReader resultSet = aCommand.ExecuteReader();

			try
			{
				if ( resultSet.Read() )
					iPollTotal = (int)resultSet["PollTotal"];
			}
			catch ( Exception theException )
			{
				throw new Exception( theException.Message + "Error while loading poll details data from the database, please check your poll id." );
			}
			finally
			{
				if ( resultSet != null )
					resultSet.Close();

				theConnection.Close();
			}

			return iPollTotal;
		}

		/// <summary>
		/// Runs spPollDelete and returns true only when ExecuteNonQuery reports at least one
		/// affected row. A result of 0, or the -1 that ADO.NET returns when the procedure reports
		/// no row counts, gives false. Exceptions from Open or ExecuteNonQuery reach the caller
		/// unwrapped.
		/// </summary>
		public bool DeletePoll( int id )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spPollDelete";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", DbType.Int64 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		/// <summary>
		/// Same pattern as DeletePoll against spPollResetVotes: true when the reported affected-row
		/// count is above zero, false for 0 or -1.
		/// </summary>
		public bool ResetVotes( int id )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spPollResetVotes";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", DbType.Int64 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		public bool AddPoll( PollData newPoll )
		{
			// Clearing any id the caller set means the nonzero check at the end reflects only the
			// value the procedure returned.
			newPoll.Id = 0;

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spPollAddNew";
			theCommand.CommandType = CommandType.StoredProcedure;

			// Correct the input parameters
			SqlParameter theParam = theCommand.Parameters.Add( "@sTitle", SqlDbType.NVarChar );
			theParam.Direction = ParameterDirection.Input;
			// NVarChar with no explicit size lets SqlClient take the size from the title's length.
			theParam.Value = newPoll.Title;

			theParam = theCommand.Parameters.Add( "@iPollID", SqlDbType.Int, 4 );
			// No Value is set on the output parameter; after execution its Value holds whatever
			// the procedure assigned.
			theParam.Direction = ParameterDirection.Output;

			// Execute the query
			try
			{
				theCommand.ExecuteNonQuery();
				// If the procedure leaves the output parameter NULL, Value is DBNull and this cast
				// throws, which the catch rewraps as a plain Exception.
				newPoll.Id = (int)theCommand.Parameters["@iPollID"].Value;
			}
			catch ( Exception theException )
			{
				throw new Exception( theException.Message );
			}
			finally
			{
				theConnection.Close();
			}

			// Example: the procedure returns 17, Id becomes 17 and the result is true; a returned
			// 0 gives false.
			if ( newPoll.Id != 0 )
				return true;

			return false;
		}

		/// <summary>
		/// Passes the poll id and the increment amount to spPollIncrementVoterCount. The amount is
		/// whatever the caller supplies, such as 1 per vote, and is not checked here, so zero or
		/// negative values go through unchanged. Returns true when the reported count is above
		/// zero.
		/// </summary>
		public bool IncrementVoterCount( int id, int incrementNumber )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spPollIncrementVoterCount";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", DbType.Int64 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			theParam = theCommand.Parameters.Add( "@iCountNumber", DbType.Int64 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = incrementNumber;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		public bool IncrementPollViews( int id, int incrementNumber )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spPollIncrementViews";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", DbType.Int64 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			theParam = theCommand.Parameters.Add( "@iCountNumber", DbType.Int64 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = incrementNumber;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		public bool IncrementResultsViews( int id, int incrementNumber )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spPollIncrementResultsViews";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", DbType.Int64 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			theParam = theCommand.Parameters.Add( "@iCountNumber", DbType.Int64 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = incrementNumber;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		/// <summary>
		/// Sends only Id, Title, Archive and Activated, with Id picking the row. VoterNumber, the
		/// display counters and CreationDate in UpdatedPoll are not passed, so this method cannot
		/// change them. Returns true when the reported count is above zero.
		/// </summary>
		public bool UpdatePoll( PollData UpdatedPoll )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spPollUpdate";
			theCommand.CommandType = CommandType.StoredProcedure;

			// Correct the input parameters
			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = UpdatedPoll.Id;

			theParam = theCommand.Parameters.Add( "@sTitle", SqlDbType.NVarChar );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = UpdatedPoll.Title;

			theParam = theCommand.Parameters.Add( "@bArchive", SqlDbType.Bit );
			theParam.Direction = ParameterDirection.Input;
			// A C# bool maps onto the Bit type.
			theParam.Value = UpdatedPoll.Archive;

			theParam = theCommand.Parameters.Add( "@bActivated", SqlDbType.Bit );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = UpdatedPoll.Activated;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		#endregion

		#region Questions implementation

		/// <summary>
		/// Reads the rows spPollGetQuestions returns for pollId into a new collection; a poll with
		/// no questions gives an empty collection. Each QuestionData gets PollId from the argument,
		/// not from the row.
		/// </summary>
		public QuestionDataCollection GetQuestions( int pollId )
		{
			QuestionDataCollection theQuestions = new QuestionDataCollection();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spPollGetQuestions";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = pollId;

			SqlDataReader theDataReader = theCommand.ExecuteReader();

			try
			{
				while ( theDataReader.Read() )
				{
					QuestionData theQuestion = new QuestionData();

					theQuestion.Id = (int)theDataReader["iQuestionID"];
					theQuestion.PollId = pollId;
					theQuestion.Text = (string)theDataReader["sQuestion"];
					// Unboxes the integer column straight to QuestionLayoutEnum, which requires
					// the enum's underlying type to be int; a number with no named member is kept
					// as it is, without any check.
					theQuestion.Layout = (QuestionLayoutEnum)theDataReader["iQuestionLayoutID"];

					theQuestions.Add( theQuestion );
				}
			}
			catch ( Exception theException )
			{
				// Rewraps any read or cast failure as a plain Exception carrying the original
				// message plus this fixed sentence.
				throw new Exception( theException.Message + "Error while loading questions data from the database, please check your poll id." );
			}
			finally
			{
				if ( theDataReader != null )
					theDataReader.Close();

				theConnection.Close();
			}

			return theQuestions;
		}

		/// <summary>
		/// When spQuestionGetDetails returns no row this returns the freshly constructed
		/// QuestionData instead of throwing, so callers have to tell a missing question apart by
		/// its unset fields. PollId is never filled here.
		/// </summary>
		public QuestionData GetQuestionById( int id )
		{
			QuestionData theQuestion = new QuestionData();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spQuestionGetDetails";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iQuestionID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			SqlDataReader theDataReader = theCommand.ExecuteReader();

			try
			{
				if ( theDataReader.Read() )
				{
					theQuestion.Text = (string)theDataReader["sQuestion"];
					theQuestion.Id = id;
					theQuestion.Layout = (QuestionLayoutEnum)theDataReader["iQuestionLayoutID"];
				}
			}
			catch ( Exception )
			{
				// The original exception and its message are discarded; only this fixed text
				// reaches the caller.
				throw new Exception( "Error while loading question data from the database, please check your question id." );
			}
			finally
			{
				if ( theDataReader != null )
					theDataReader.Close();

				theConnection.Close();
			}

			return theQuestion;
		}

		/// <summary>
		/// Deletes through spQuestionDelete; true when the reported affected-row count is above
		/// zero, false for 0 or -1.
		/// </summary>
		public bool DeleteQuestion( int id )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spQuestionDelete";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iQuestionID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		public bool AddQuestion( QuestionData newQuestion )
		{
			newQuestion.Id = 0;

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spQuestionAddNew";
			theCommand.CommandType = CommandType.StoredProcedure;

			// Correct the input parameters
			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newQuestion.PollId;

			theParam = theCommand.Parameters.Add( "@iQuestionLayoutID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newQuestion.Layout;

			theParam = theCommand.Parameters.Add( "@sQuestion", SqlDbType.NVarChar );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newQuestion.Text;

			theParam = theCommand.Parameters.Add( "@iQuestionID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Output;

			// Execute the query
			try
			{
				theCommand.ExecuteNonQuery();
				// A NULL output value makes this cast throw, which the catch rewraps as a plain
				// Exception.
				newQuestion.Id = (int)theCommand.Parameters["@iQuestionID"].Value;
			}
			catch ( Exception theException )
			{
				throw new Exception( theException.Message );
			}
			finally
			{
				theConnection.Close();
			}

			if ( newQuestion.Id != 0 )
				return true;

			return false;
		}

		/// <summary>
		/// Updates text and layout for the question whose id is updatedQuestion.Id. PollId is not
		/// sent, so a question cannot be moved to another poll through this method.
		/// </summary>
		public bool UpdateQuestion( QuestionData updatedQuestion )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spQuestionUpdate";
			theCommand.CommandType = CommandType.StoredProcedure;

			// Correct the input parameters
			SqlParameter theParam = theCommand.Parameters.Add( "@iQuestionID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = updatedQuestion.Id;

			// Size 255 caps what is transmitted, so text longer than 255 characters is cut to its
			// first 255 before reaching the procedure.
			theParam = theCommand.Parameters.Add( "@sQuestion", SqlDbType.NVarChar, 255 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = updatedQuestion.Text;

			theParam = theCommand.Parameters.Add( "@iQuestionLayoutID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = updatedQuestion.Layout;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		#endregion

		#region Answers implementation

		/// <summary>
		/// Reads the rows of spQuestionGetAnswers for questionId into a new collection. QuestionId
		/// is not set on the resulting AnswerData objects, so callers that need it must fill it in
		/// themselves.
		/// </summary>
		public AnswerDataCollection GetAnswers( int questionId )
		{
			AnswerDataCollection theAnswers = new AnswerDataCollection();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spQuestionGetAnswers";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iQuestionID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = questionId;

			SqlDataReader theDataReader = theCommand.ExecuteReader();

			try
			{
				while ( theDataReader.Read() )
				{
					AnswerData theAnswer = new AnswerData();

					theAnswer.Id = (int)theDataReader["iAnswerID"];
					theAnswer.Text = (string)theDataReader["sAnswer"];
					// A NULL vote count fails this unboxing cast and is reported through the catch
					// below.
					theAnswer.VoteCount = (int)theDataReader["iVoteCount"];

					theAnswers.Add( theAnswer );
				}
			}
			catch ( Exception )
			{
				// Only this fixed message survives; the original exception is dropped.
				throw new Exception( "Error while loading answers data from the database, please check your question id." );
			}
			finally
			{
				if ( theDataReader != null )
					theDataReader.Close();

				theConnection.Close();
			}

			return theAnswers;
		}

		/// <summary>
		/// When no row comes back the freshly constructed AnswerData is returned instead of an
		/// exception, so a missing answer is recognisable only by its unset fields. QuestionId is
		/// not filled here.
		/// </summary>
		public AnswerData GetAnswerById( int id )
		{
			AnswerData theAnswer = new AnswerData();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spAnswerGetDetails";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iAnswerID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			SqlDataReader theDataReader = theCommand.ExecuteReader();

			try
			{
				if ( theDataReader.Read() )
				{
					theAnswer.Text = (string)theDataReader["sAnswer"];
					theAnswer.VoteCount = (int)theDataReader["iVoteCount"];
					theAnswer.Id = id;
				}
			}
			catch ( Exception )
			{
				throw new Exception( "Error while loading answer data from the database, please check your question id." );
			}
			finally
			{
				if ( theDataReader != null )
					theDataReader.Close();

				theConnection.Close();
			}

			return theAnswer;
		}

		/// <summary>
		/// Deletes through spAnswerDelete; true when the reported affected-row count is above zero.
		/// </summary>
		public bool DeleteAnswer( int id )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spAnswerDelete";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iAnswerID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		public bool AddAnswer( AnswerData newAnswer )
		{
			newAnswer.Id = 0;

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spAnswerAddNew";
			theCommand.CommandType = CommandType.StoredProcedure;

			// Correct the input parameters
			SqlParameter theParam = theCommand.Parameters.Add( "@iQuestionID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newAnswer.QuestionId;

			theParam = theCommand.Parameters.Add( "@sAnswer", SqlDbType.NVarChar );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newAnswer.Text;

			theParam = theCommand.Parameters.Add( "@iVoteCount", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newAnswer.VoteCount;

			theParam = theCommand.Parameters.Add( "@iAnswerID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Output;

			// Execute the query
			try
			{
				theCommand.ExecuteNonQuery();
				newAnswer.Id = (int)theCommand.Parameters["@iAnswerID"].Value;
			}
			catch ( Exception theException )
			{
				throw new Exception( theException.Message );
			}
			finally
			{
				theConnection.Close();
			}

			if ( newAnswer.Id != 0 )
				return true;

			return false;
		}

		/// <summary>
		/// Parameters are added count first, then id; SqlClient binds stored procedure parameters
		/// by name, so this order has no effect. ExecuteNonQuery sits in a try/finally, so the
		/// connection is closed even when the call fails, and the failure becomes a plain Exception
		/// with the same message.
		/// </summary>
		public bool IncrementAnswerCount( int id, int incrementNumber )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spAnswerIncrementVoteCount";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iCountNumber", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = incrementNumber;

			theParam = theCommand.Parameters.Add( "@iAnswerID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = id;

			int result = 0;

			try
			{
				result = theCommand.ExecuteNonQuery();
			}
			catch ( Exception theException )
			{
				throw new Exception( theException.Message );
			}
			finally
			{
				theConnection.Close();
			}

			if ( result > 0 )
				return true;

			return false;
		}

		/// <summary>
		/// Sends Id, Text and VoteCount, so this method can set an answer's count directly rather
		/// than incrementing it. QuestionId is not sent. Returns true when the reported count is
		/// above zero.
		/// </summary>
		public bool UpdateAnswer( AnswerData updatedAnswer )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spAnswerUpdate";
			theCommand.CommandType = CommandType.StoredProcedure;

			// Correct the input parameters
			SqlParameter theParam = theCommand.Parameters.Add( "@iAnswerID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = updatedAnswer.Id;

			// As in UpdateQuestion, size 255 limits the transmitted text to its first 255
			// characters.
			theParam = theCommand.Parameters.Add( "@sAnswer", SqlDbType.NVarChar, 255 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = updatedAnswer.Text;

			theParam = theCommand.Parameters.Add( "@iVoteCount", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = updatedAnswer.VoteCount;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		#endregion

		#region IPs implementation

		/// <summary>
		/// Maps every row that spIPGetAll returns for the poll into the collection.
		/// </summary>
		public IPDataCollection GetIPs( int pollId )
		{
			IPDataCollection IPs = new IPDataCollection();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spIPGetAll";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = pollId;

			SqlDataReader theDataReader = theCommand.ExecuteReader();

			try
			{
				while ( theDataReader.Read() )
				{
					IPData theIP = new IPData();

					// PollId comes from the row here, not from the pollId argument.
					theIP.PollId = (int)theDataReader["iPollID"];
					theIP.Address = (string)theDataReader["sIP"];
					// Parsed through its string form like the poll dates, so a NULL vote date
					// fails and is rewrapped by the catch.
					theIP.VoteDate = DateTime.Parse( theDataReader["dVoteDate"].ToString() );

					IPs.Add( theIP );
				}
			}
			catch ( Exception theException )
			{
				throw new Exception( theException.Message + "Error while loading ips from the database, please check your poll id." );
			}
			finally
			{
				if ( theDataReader != null )
					theDataReader.Close();

				theConnection.Close();
			}

			return IPs;
		}

		/// <summary>
		/// Looks up one recorded address for a poll through spIPGetDetails. PollId and Address are
		/// copied from the arguments rather than from the row. When no row exists an
		/// IPNotFoundException is thrown, so callers test for a stored address by catching it.
		/// </summary>
		public IPData GetIPAddress( int pollId, string ipAddress )
		{
			IPData theIP = new IPData();

			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand( "spIPGetDetails", theConnection );
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( new SqlParameter( "@iPollID", SqlDbType.Int, 4 ) );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = pollId;

			theParam = theCommand.Parameters.Add( new SqlParameter( "@sIP", SqlDbType.NVarChar ) );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = ipAddress;

			SqlDataReader theDr;

			try
			{
				theDr = theCommand.ExecuteReader();
			}
			catch ( SqlException theException )
			{
				throw new Exception( theException.Message );
			}

			try
			{
				if ( theDr.Read() )
				{
					theIP.PollId = pollId;
					theIP.Address = ipAddress;
					// A direct cast rather than a parse; a NULL or non-datetime column throws
					// InvalidCastException, which is not rewrapped and leaves after the finally
					// closes everything.
					theIP.VoteDate = (DateTime)theDr["dVoteDate"];
				}
				else
				{
					throw new IPNotFoundException();
				}
			}
			finally
			{
				theDr.Close();
				theConnection.Close();
			}

			return theIP;
		}

		/// <summary>
		/// Stores poll id, address and vote date through spIPAddNew. Nothing is returned, so
		/// success means only that no exception was thrown. The reader returned by ExecuteReader is
		/// not kept; closing the connection in the finally ends it.
		/// </summary>
		public void AddIPAddress( IPData newIP )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spIPAddNew";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newIP.PollId;

			theParam = theCommand.Parameters.Add( "@sIP", SqlDbType.NVarChar );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newIP.Address;

			// DateTime with size 8 is SQL Server's datetime type, so a VoteDate below that type's
			// minimum, such as default(DateTime), makes the call fail.
			theParam = theCommand.Parameters.Add( "@dVoteDate", SqlDbType.DateTime, 8 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = newIP.VoteDate;

			// Execute the query
			try
			{
				theCommand.ExecuteReader();
			}
			catch ( Exception theException )
			{
				throw new Exception( theException.Message );
			}
			finally
			{
				theConnection.Close();
			}
		}

		/// <summary>
		/// Deletes the record for one address in one poll through spIPDelete. Returns true when the
		/// reported count is above zero, and false when no such record existed or the procedure
		/// reports no count.
		/// </summary>
		public bool DeleteIPAddress( int pollId, string ipAddress )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spIPDelete";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = pollId;

			theParam = theCommand.Parameters.Add( "@sIP", SqlDbType.NVarChar );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = ipAddress;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		/// <summary>
		/// Removes every address recorded for the poll through spIPDeleteAll. Example: five records
		/// removed gives a count of 5 and true, while a poll with no records gives false even
		/// though nothing failed.
		/// </summary>
		public bool DeleteIPAddresses( int pollId )
		{
			SqlConnection theConnection = new SqlConnection( GlobalConfig.DbConnectionString );
			theConnection.Open();

			SqlCommand theCommand = new SqlCommand();
			theCommand.Connection = theConnection;
			theCommand.CommandText = "spIPDeleteAll";
			theCommand.CommandType = CommandType.StoredProcedure;

			SqlParameter theParam = theCommand.Parameters.Add( "@iPollID", SqlDbType.Int, 4 );
			theParam.Direction = ParameterDirection.Input;
			theParam.Value = pollId;

			int result = 0;

			result = theCommand.ExecuteNonQuery();

			theConnection.Close();

			if ( result > 0 )
				return true;

			return false;
		}

		#endregion
	}
}
