/*
 * Reads and writes polls, their questions, their answers and per-poll IP records through OLE DB,
 * using GlobalConfig.DbConnectionString. It maps rows of tbPoll, tbQuestion, tbAnswer and
 * tbIPBlocking onto PollData, QuestionData, AnswerData and IPData objects. Each method opens its
 * own connection, runs one or more commands and, on a normal return, closes it, so no connection
 * or reader is shared between calls. Updates and deletes report success by whether their last
 * statement touched at least one row, and the Add methods find a new row's id by querying again
 * after the insert.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using BriraTor.NetPolls.Data;


namespace BriraTor.NetPolls.DataProvider
{
	/// <summary>
	/// Implements INetPollsDataProvider against Access-style SQL: bit columns are tested with
	/// &lt;&gt;0 and several deletes use the DELETE * form. The class holds no state, so its
	/// methods may be called in any order.
	/// </summary>
	public class OleDbProvider : INetPollsDataProvider
	{
		/// <summary>
		/// Returns one PollData per tbPoll row, in whatever order the database yields them; an
		/// empty table gives an empty collection. Any failure while reading or converting a row is
		/// rethrown as a plain Exception whose message is the original message followed by a fixed
		/// text, so callers lose the original exception type.
		/// </summary>
		public PollDataCollection GetAllPolls()
		{
			PollDataCollection returnCollection = new PollDataCollection();

			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "SELECT *" +
				" FROM tbPoll";
			OleDbDataReader reader = cmd.ExecuteReader();
			try
			{
				
				while (reader.Read())
				{
					PollData newPoll = new PollData();
					newPoll.Id = (int) reader["iPollID"];
					newPoll.Title = (string) reader["sTitle"];
					// The date is turned into text and parsed back with the current culture,
					// rather than cast, so the value must survive that round trip.
					newPoll.CreationDate = DateTime.Parse(reader["dCreationDate"].ToString());
					newPoll.VoterNumber = (int) reader["iVoterNumber"];
					newPoll.PollDisplayTimes = (int) reader["iPollDisplayTimes"];
					newPoll.ResultsDisplayTimes = (int) reader["iResultsDisplayTimes"];
					// These unboxing casts need the columns to come back as bool and int; a DBNull
					// in any of them throws InvalidCastException, which the catch below rewraps.
					newPoll.Archive = (bool) reader["bArchive"];
					newPoll.Activated = (bool) reader["bActivated"];
					returnCollection.Add(newPoll);
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message + "Error while loading poll details data from the database, please check your poll id.");
			}
			finally
			{
				if (reader!=null)
					reader.Close();
				conn.Close();
			}

			return returnCollection;
		}

        /// <summary>
        /// Same row mapping as GetAllPolls, limited to archived polls. Testing bArchive&lt;&gt;0
        /// matches any true value, whether the database stores true as -1 or 1.
        /// </summary>
        public PollDataCollection GetArchivedPolls()
        {
            PollDataCollection returnCollection = new PollDataCollection();

            OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
            conn.Open();
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = conn;
            cmd.CommandText = "SELECT *" +
                " FROM tbPoll WHERE bArchive<>0";
            OleDbDataReader reader = cmd.ExecuteReader();
            try
            {

                while (reader.Read())
                {
                    PollData newPoll = new PollData();
                    newPoll.Id = (int)reader["iPollID"];
                    newPoll.Title = (string)reader["sTitle"];
                    newPoll.CreationDate = DateTime.Parse(reader["dCreationDate"].ToString());
                    newPoll.VoterNumber = (int)reader["iVoterNumber"];
                    newPoll.PollDisplayTimes = (int)reader["iPollDisplayTimes"];
                    newPoll.ResultsDisplayTimes = (int)reader["iResultsDisplayTimes"];
                    newPoll.Archive = (bool)reader["bArchive"];
                    newPoll.Activated = (bool)reader["bActivated"];
                    returnCollection.Add(newPoll);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "Error while loading poll details data from the database, please check your poll id.");
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                conn.Close();
            }

            return returnCollection;
        }
		
		/// <summary>
		/// Returns the poll with the given id and throws PollNotFoundException when no row matches.
		/// The id is appended as decimal text, so 42 gives "...WHERE iPollID=42". The returned Id
		/// is copied from the argument rather than read from the row.
		/// </summary>
		public PollData GetPollById(int id)
		{
			PollData returnValue = new PollData();
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand("SELECT * FROM tbPoll WHERE iPollID=" + id, conn);
			OleDbDataReader reader;
			try
			{
				reader = cmd.ExecuteReader();
			}
			catch(System.Data.OleDb.OleDbException ex)
			{
				// Only an OleDbException from running the query is rewrapped here, keeping its
				// message; exceptions from mapping the row propagate unchanged.
				throw new Exception(ex.Message);
			}

			try
			{
				if (reader.Read())
				{
					returnValue.Id = id;
					returnValue.Title = (string) reader["sTitle"];
					returnValue.CreationDate = DateTime.Parse(reader["dCreationDate"].ToString());
					returnValue.VoterNumber = (int) reader["iVoterNumber"];
					returnValue.PollDisplayTimes = (int) reader["iPollDisplayTimes"];
					returnValue.ResultsDisplayTimes = (int) reader["iResultsDisplayTimes"];
					returnValue.Archive = (bool) reader["bArchive"];
					returnValue.Activated = (bool) reader["bActivated"];
				}
				else
					throw new PollNotFoundException();
			}
			finally
			{
				// Runs even when PollNotFoundException is thrown, so the reader and connection are
				// released before the caller sees it.
				reader.Close();
				conn.Close();
			}

			return returnValue;
		}

		/// <summary>
		/// Returns the activated poll, or, when no poll is activated, the poll with the lowest
		/// iPollID; throws PollNotFoundException only when tbPoll is empty. With no activated poll
		/// and ids 3 and 5 in the table, poll 3 is returned. If several rows are activated, only
		/// the first one the reader yields is used, and the query sets no order among them.
		/// </summary>
		public PollData GetActivatedPoll()
		{
			PollData returnValue = new PollData();
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand("SELECT * FROM tbPoll WHERE bActivated<>0", conn);
			OleDbDataReader reader;
			try
			{
				reader = cmd.ExecuteReader();
				// This Read only probes whether an activated row exists; it consumes that row,
				// which is why the query runs again in the branch below.
				if (reader.Read()) 
				{
					// The probing reader is closed before the next ExecuteReader because an OLE DB
					// connection allows only one open data reader at a time.
					reader.Close();
					cmd = new OleDbCommand("SELECT * FROM tbPoll WHERE bActivated<>0", conn);
					reader = cmd.ExecuteReader();
				}
				else 
				{
					reader.Close();
					cmd = new OleDbCommand("SELECT * FROM tbPoll ORDER BY iPollID", conn);
					reader = cmd.ExecuteReader();
				}
			}
			catch(OleDbException ex)
			{
				// The connection is closed here because the finally block below is not reached
				// when the query itself fails.
				conn.Close();
				throw new Exception(ex.Message);
			}

			try
			{
				if (reader.Read())
				{
					returnValue.Id = (int) reader["iPollID"];
					returnValue.Title = (string) reader["sTitle"];
					returnValue.CreationDate = DateTime.Parse(reader["dCreationDate"].ToString());
					returnValue.VoterNumber = (int) reader["iVoterNumber"];
					returnValue.PollDisplayTimes = (int) reader["iPollDisplayTimes"];
					returnValue.ResultsDisplayTimes = (int) reader["iResultsDisplayTimes"];
					returnValue.Archive = (bool) reader["bArchive"];
					returnValue.Activated = (bool) reader["bActivated"];
				}
				else
					throw new PollNotFoundException();
			}
			finally
			{
				reader.Close();
				conn.Close();
			}

			return returnValue;
		}

		
		/// <summary>
		/// Returns the number of rows in tbPoll, which is 0 for an empty table. The cast assumes
		/// the provider returns Count as an Int32.
		/// </summary>
		public int TotalOfPolls()
		{
			int totalPolls=0;
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "SELECT Count(iPollID) AS PollTotal" +
				" FROM tbPoll";
			totalPolls = (int) cmd.ExecuteScalar();
			conn.Close();
			
			return totalPolls;
		}

		/// <summary>
		/// Removes a poll and everything tied to it, children first: answers, then questions, then
		/// IP rows, then the poll row. The statements run separately and with no transaction, so a
		/// failure partway through leaves the earlier deletions in place. The result reflects only
		/// the final tbPoll delete, so an unknown id returns false after the other statements have
		/// removed nothing.
		/// </summary>
		public bool DeletePoll(int id)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			// Answers have no poll id of their own, so the subquery reaches them through
			// tbQuestion; this must run before the question rows are deleted, or the join would
			// find nothing.
			cmd.CommandText = "DELETE FROM tbAnswer WHERE iAnswerID IN (SELECT iAnswerID FROM tbAnswer A INNER JOIN tbQuestion Q ON A.iQuestionID = Q.iQuestionID WHERE Q.iPollID = " + id + ")";
			cmd.ExecuteNonQuery();

			cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE FROM tbQuestion WHERE iPollID = " + id;
			cmd.ExecuteNonQuery();
			
			cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE FROM tbIPBlocking WHERE iPollID = " + id;
			cmd.ExecuteNonQuery();
			
			cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE FROM tbPoll WHERE iPollID="+ id;
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();
			
			if (rows > 0)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Clears the poll's IP rows, sets its voter count to zero and sets every answer's vote
		/// count to zero, reusing one command with new CommandText for each step. The result comes
		/// from the answer update alone, so a poll with no answers returns false even though the
		/// first two statements ran.
		/// </summary>
		public bool ResetVotes(int id)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE * FROM tbIPBlocking WHERE iPollID = " + id;
			cmd.ExecuteNonQuery();
			cmd.CommandText = "UPDATE tbPoll SET iVoterNumber = 0 WHERE iPollID = " + id;
			cmd.ExecuteNonQuery();
			// Answers are matched to the poll through their question, as in DeletePoll.
			cmd.CommandText = "UPDATE tbAnswer SET iVoteCount=0 " +
				" WHERE iAnswerID IN (" +
				"\tSELECT iAnswerID " +
				" FROM tbAnswer INNER JOIN tbQuestion on tbAnswer.iQuestionID  = tbQuestion.iQuestionID WHERE iPollID = " + id + " )";
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Inserts a poll and writes its new id back into the passed object, returning true when a
		/// nonzero id was found. The caller's object is changed: Id is reset to 0 and CreationDate
		/// becomes the local current time before the insert. The counters are inserted as 0 and
		/// bArchive and bActivated are left out, so those take the table's defaults.
		/// </summary>
		public bool AddPoll(PollData newPoll)
		{
			newPoll.Id = 0;
			newPoll.CreationDate = DateTime.Now;
			
			//connection
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			//command
			cmd.CommandText = "INSERT INTO tbPoll(sTitle, dCreationDate, iVoterNumber, iPollDisplayTimes, iResultsDisplayTimes) VALUES (@sTitle,@dCreationDate,0,0,0)";

			//parameters
			OleDbParameter parTitle = cmd.Parameters.Add("@sTitle",SqlDbType.NVarChar);
			parTitle.Direction = ParameterDirection.Input;
			parTitle.Value = newPoll.Title;

			// OLE DB binds parameters by position, and they are added in the same order as the
			// placeholders in the INSERT.
			OleDbParameter parCreationDate = cmd.Parameters.Add("@dCreationDate",OleDbType.Date);
			parCreationDate.Direction = ParameterDirection.Input;
			parCreationDate.Value = newPoll.CreationDate;

			try
			{
				//execute
				cmd.ExecuteNonQuery();

				//retrieve new id
				cmd = new OleDbCommand();
				cmd.Connection = conn;
				// The new id is found by title, highest id first, and ExecuteScalar takes the
				// first row. With polls titled "Lunch" holding ids 4 and 9, the id returned is 9.
				cmd.CommandText = "SELECT iPollID FROM tbPoll WHERE sTitle=@sTitle ORDER BY iPollID DESC";

				parTitle = cmd.Parameters.Add("@sTitle",SqlDbType.NVarChar);
				parTitle.Direction = ParameterDirection.Input;
				parTitle.Value = newPoll.Title;

				newPoll.Id = (int) cmd.ExecuteScalar();
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			finally
			{
				conn.Close();
			}

			if (newPoll.Id!=0)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// The addition happens inside the UPDATE, so the database works from the stored value
		/// rather than one read earlier by the caller. With a stored count of 10 and an
		/// incrementNumber of 3, the row ends at 13; a negative incrementNumber subtracts. Returns
		/// false when no poll has the id.
		/// </summary>
		public bool IncrementVoterCount(int id, int incrementNumber)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "UPDATE tbPoll SET iVoterNumber = iVoterNumber+ " + incrementNumber + " WHERE iPollID = " + id;
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Same pattern as IncrementVoterCount, applied to the count of poll displays.
		/// </summary>
		public bool IncrementPollViews(int id, int incrementNumber)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "UPDATE tbPoll SET iPollDisplayTimes = iPollDisplayTimes+" + incrementNumber +" WHERE iPollID = " + id;
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();
			
			if (rows > 0)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Same pattern as IncrementVoterCount, applied to the count of result displays.
		/// </summary>
		public bool IncrementResultsViews(int id, int incrementNumber)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "UPDATE tbPoll SET iResultsDisplayTimes = iResultsDisplayTimes+" + incrementNumber + " WHERE iPollID = " + id;
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();
			
			if (rows > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Writes the title, archive flag and activated flag; the creation date and the counters
		/// are left untouched. When the poll is being activated, every poll's flag is cleared
		/// first, so a poll activated through this method is the only activated one afterward. The
		/// result reflects only the second update, so an unknown id returns false, although the
		/// flags may already have been cleared.
		/// </summary>
		public bool UpdatePoll(PollData UpdatedPoll)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();

			if (UpdatedPoll.Activated)
			{
				cmd = new OleDbCommand();
				cmd.Connection = conn;
				cmd.CommandText = "UPDATE tbPoll SET bActivated=0 WHERE bActivated<>0";

				OleDbParameter parPollId = cmd.Parameters.Add("@iPollId",OleDbType.Integer,4);
				parPollId.Direction = ParameterDirection.Input;
				parPollId.Value = UpdatedPoll.Id;
			
				cmd.ExecuteNonQuery();
			}

			cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "UPDATE tbPoll SET sTitle=@sTitle, bArchive=@bArchive, bActivated=@bActivated WHERE iPollID=@iPollID";

			OleDbParameter parTitle = cmd.Parameters.Add("@sTitle",OleDbType.VarChar);
			parTitle.Direction = ParameterDirection.Input;
			parTitle.Value = UpdatedPoll.Title;

			OleDbParameter parArchive = cmd.Parameters.Add("@bArchive",OleDbType.Boolean);
			parArchive.Direction = ParameterDirection.Input;
			parArchive.Value = UpdatedPoll.Archive;

			OleDbParameter parActivated = cmd.Parameters.Add("@bActivated",OleDbType.Boolean);
			parActivated.Direction = ParameterDirection.Input;
			parActivated.Value = UpdatedPoll.Activated;

			// The four parameters are added in the same order as the placeholders (title, archive,
			// activated, id), which is what positional OLE DB binding relies on.
			OleDbParameter parId = cmd.Parameters.Add("@iPollId",OleDbType.Integer,4);
			parId.Direction = ParameterDirection.Input;
			parId.Value = UpdatedPoll.Id;
			
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns the questions of one poll, each with PollId taken from the argument. An unknown
		/// poll id gives an empty collection, not an exception.
		/// </summary>
		public QuestionDataCollection GetQuestions(int pollId)
		{
			QuestionDataCollection returnCollection = new QuestionDataCollection();

			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "SELECT iQuestionID, sQuestion, iQuestionLayoutID" +
				" FROM tbQuestion WHERE iPollID=" + pollId;
			OleDbDataReader reader = cmd.ExecuteReader();
			try
			{
				while (reader.Read())
				{
					QuestionData newQuestion = new QuestionData();
					newQuestion.Id = (int) reader["iQuestionID"];
					newQuestion.PollId = pollId;
					newQuestion.Text = (string) reader["sQuestion"];
					// The stored number becomes the enum value as is, so a number with no named
					// member still passes this cast.
					newQuestion.Layout = (QuestionLayoutEnum) reader["iQuestionLayoutID"];
					returnCollection.Add(newQuestion);
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message + "Error while loading questions data from the database, please check your poll id.");
			}
			finally
			{
				if (reader!=null)
					reader.Close();
				conn.Close();
			}

			return returnCollection;
		}
		
		/// <summary>
		/// Returns the question with the given id. An unknown id gives a QuestionData with default
		/// fields, Id included, rather than an exception. Any failure is replaced by an Exception
		/// with a fixed message, so the original message is discarded.
		/// </summary>
		public QuestionData GetQuestionById(int id)
		{
			QuestionData returnValue = new QuestionData();

			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "SELECT sQuestion, iQuestionLayoutID" +
				" FROM tbQuestion WHERE iQuestionID=" + id;
			OleDbDataReader reader = cmd.ExecuteReader();
			try
			{
				if (reader.Read())
				{
					returnValue.Text = (string) reader["sQuestion"];
					returnValue.Id = id;
					returnValue.Layout = (QuestionLayoutEnum) reader["iQuestionLayoutID"];
				}
			}
			catch(Exception)
			{
				throw new Exception("Error while loading question data from the database, please check your question id.");
			}
			finally
			{
				if (reader!=null)
					reader.Close();
				conn.Close();
			}

			return returnValue;
		}

	
		/// <summary>
		/// Deletes the question's answers first and then the question. The result reflects only the
		/// question delete, so an unknown id returns false.
		/// </summary>
		public bool DeleteQuestion(int id)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE * FROM tbAnswer WHERE iQuestionID=" + id;
			cmd.ExecuteNonQuery();
			cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE * FROM tbQuestion WHERE iQuestionID=" + id;
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;
		}
		

		/// <summary>
		/// Inserts a question and writes its new id back into the passed object, after first
		/// resetting Id to 0. The id is found again by poll id and text, highest id first, so two
		/// identical questions in one poll resolve to the newer one. Returns true when a nonzero id
		/// was found.
		/// </summary>
		public bool AddQuestion(QuestionData newQuestion)
		{
			newQuestion.Id = 0;
			
			//connection
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			//command
			cmd.CommandText = "INSERT INTO tbQuestion(iPollID, iQuestionLayoutID, sQuestion) VALUES (@iPollID, @iQuestionLayoutID, @sQuestion)";

			//parameters
			OleDbParameter parPollID = cmd.Parameters.Add("@iPollID",OleDbType.Integer,4);
			parPollID.Direction = ParameterDirection.Input;
			parPollID.Value = newQuestion.PollId;

			OleDbParameter parLayout = cmd.Parameters.Add("@iQuestionLayoutID",OleDbType.Integer,4);
			parLayout.Direction = ParameterDirection.Input;
			// The enum value is passed directly and stored as its integer.
			parLayout.Value = newQuestion.Layout;

			OleDbParameter parText = cmd.Parameters.Add("@sQuestion",OleDbType.VarChar);
			parText.Direction = ParameterDirection.Input;
			parText.Value = newQuestion.Text;

			try
			{
				//execute
				cmd.ExecuteNonQuery();

				//retrieve new id
				cmd = new OleDbCommand();
				cmd.Connection = conn;
				cmd.CommandText = "SELECT iQuestionID FROM tbQuestion WHERE iPollId =@iPollID AND sQuestion=@sQuestion ORDER BY iQuestionID DESC";

				parPollID = cmd.Parameters.Add("@iPollID",OleDbType.Integer,4);
				parPollID.Direction = ParameterDirection.Input;
				parPollID.Value = newQuestion.PollId;
				
				parText = cmd.Parameters.Add("@sQuestion",OleDbType.VarChar);
				parText.Direction = ParameterDirection.Input;
				parText.Value = newQuestion.Text;

				newQuestion.Id = (int) cmd.ExecuteScalar();
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			finally
			{
				conn.Close();
			}

			if (newQuestion.Id!=0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Updates the text and layout of one question; PollId is not written, so a question cannot
		/// be moved to another poll here. Parameters follow the placeholder order. Returns false
		/// when no question has the id.
		/// </summary>
		public bool UpdateQuestion(QuestionData updatedQuestion)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "UPDATE tbQuestion SET sQuestion=@sQuestion, iQuestionLayoutID=@iQuestionLayoutID WHERE iQuestionID=@iQuestionID";

			OleDbParameter parText = cmd.Parameters.Add("@sQuestion",OleDbType.VarChar);
			parText.Direction = ParameterDirection.Input;
			parText.Value = updatedQuestion.Text;

			OleDbParameter parLayout = cmd.Parameters.Add("@iQuestionLayoutID",OleDbType.Integer,4);
			parLayout.Direction = ParameterDirection.Input;
			parLayout.Value = updatedQuestion.Layout;

			OleDbParameter parId = cmd.Parameters.Add("@iQuestionID",OleDbType.Integer,4);
			parId.Direction = ParameterDirection.Input;
			parId.Value = updatedQuestion.Id;
			
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// Returns the answers of one question with their vote counts. QuestionId is not set on the
		/// returned objects, so it keeps its default. Any failure becomes an Exception with a fixed
		/// message.
		/// </summary>
		public AnswerDataCollection GetAnswers(int questionId)
		{
			AnswerDataCollection returnCollection = new AnswerDataCollection();

			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "SELECT iAnswerID, sAnswer, iVoteCount" +
				" FROM tbAnswer WHERE iQuestionID=" + questionId;
			OleDbDataReader reader = cmd.ExecuteReader();
			try
			{
				while (reader.Read())
				{
					AnswerData newAnswer = new AnswerData();
					newAnswer.Id = (int) reader["iAnswerID"];
					newAnswer.Text = (string) reader["sAnswer"];
					newAnswer.VoteCount = (int) reader["iVoteCount"];
					returnCollection.Add(newAnswer);
				}
			}
			catch(Exception)
			{
				throw new Exception("Error while loading answers data from the database, please check your question id.");
			}
			finally
			{
				if (reader!=null)
					reader.Close();
				conn.Close();
			}

			return returnCollection;
		}
		
		/// <summary>
		/// Returns the answer with the given id. An unknown id gives an AnswerData with default
		/// fields rather than an exception.
		/// </summary>
		public AnswerData GetAnswerById(int id)
		{
			AnswerData returnValue = new AnswerData();

			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "SELECT sAnswer, iVoteCount" +
				" FROM tbAnswer WHERE iAnswerID=" + id;
			OleDbDataReader reader = cmd.ExecuteReader();
			try
			{
				if (reader.Read())
				{
					returnValue.Text = (string) reader["sAnswer"];
					returnValue.VoteCount = (int) reader["iVoteCount"];
					returnValue.Id = id;
				}
			}
			catch(Exception)
			{
				throw new Exception("Error while loading answer data from the database, please check your question id.");
			}
			finally
			{
				if (reader!=null)
					reader.Close();
				conn.Close();
			}

			return returnValue;
		}

	
		/// <summary>
		/// Deletes a single answer and returns whether a row was removed.
		/// </summary>
		public bool DeleteAnswer(int id)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE * FROM tbAnswer WHERE iAnswerID=" + id;
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;
		}
		

		/// <summary>
		/// Inserts an answer with the caller's VoteCount and writes its new id back into the passed
		/// object, after first resetting Id to 0. The id is found by question id and text, highest
		/// id first, so a repeated answer text resolves to the newest row.
		/// </summary>
		public bool AddAnswer(AnswerData newAnswer)
		{
			newAnswer.Id = 0;
			
			//connection
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			//command
			cmd.CommandText = "INSERT INTO tbAnswer(iQuestionID, sAnswer, iVoteCount) " +
				" VALUES(@iQuestionID, @sAnswer, @iVoteCount)";

			//parameters
			OleDbParameter parQuestionID = cmd.Parameters.Add("@iQuestionID",OleDbType.Integer,4);
			parQuestionID.Direction = ParameterDirection.Input;
			parQuestionID.Value = newAnswer.QuestionId;

			OleDbParameter parText= cmd.Parameters.Add("@sAnswer",OleDbType.VarChar);
			parText.Direction = ParameterDirection.Input;
			parText.Value = newAnswer.Text;

			OleDbParameter parVoteCount= cmd.Parameters.Add("@iVoteCount",OleDbType.Integer,4);
			parVoteCount.Direction = ParameterDirection.Input;
			parVoteCount.Value = newAnswer.VoteCount;

			try
			{
				//execute
				cmd.ExecuteNonQuery();

				//retrieve new id
				cmd = new OleDbCommand();
				cmd.Connection = conn;
				cmd.CommandText = "SELECT iAnswerID FROM tbAnswer WHERE iQuestionId =@iQuestionID AND sAnswer=@sAnswer ORDER BY iAnswerID DESC";

				parQuestionID = cmd.Parameters.Add("@iQuestionID",OleDbType.Integer,4);
				parQuestionID.Direction = ParameterDirection.Input;
				parQuestionID.Value = newAnswer.QuestionId;

				parText = cmd.Parameters.Add("@sQuestion",OleDbType.VarChar);
				parText.Direction = ParameterDirection.Input;
				parText.Value = newAnswer.Text;
				
				newAnswer.Id = (int) cmd.ExecuteScalar();
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			finally
			{
				conn.Close();
			}

			if (newAnswer.Id!=0)
				return true;
			else
				return false;
		}
	
		/// <summary>
		/// Both the increment and the answer id are passed as parameters, added in placeholder
		/// order. With a stored count of 7 and an increment of 1, the row ends at 8.
		/// </summary>
		public bool IncrementAnswerCount(int id, int incrementNumber)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "UPDATE tbAnswer " +
				" SET iVoteCount = iVoteCount+@iIncrementCount" +
				" WHERE iAnswerID= @iAnswerID";

			//parameters
			OleDbParameter parIncrementCount = cmd.Parameters.Add("@iIncrementCount",OleDbType.Integer,4);
			parIncrementCount.Direction = ParameterDirection.Input;
			parIncrementCount.Value = incrementNumber;

			OleDbParameter parAnswerID= cmd.Parameters.Add("@iAnswerID",OleDbType.Integer,4);
			parAnswerID.Direction = ParameterDirection.Input;
			parAnswerID.Value = id;

			int rows = 0;
			try
			{
				//execute
				rows = cmd.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				// Only the message is kept when rewrapping, and the connection is not closed on
				// this path.
				throw new Exception(ex.Message);
			}

			conn.Close();


			if (rows > 0)
				return true;
			else
				return false;
		
		}

		/// <summary>
		/// Overwrites the vote count with the caller's value rather than adding to it, so
		/// increments made after the caller read the answer are replaced. Parameters follow the
		/// placeholder order.
		/// </summary>
		public bool UpdateAnswer(AnswerData updatedAnswer)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "UPDATE tbAnswer SET sAnswer=@sAnswer, iVoteCount=@iVoteCount WHERE iAnswerID=@iAnswerID";

			OleDbParameter parText = cmd.Parameters.Add("@sAnswer",OleDbType.VarChar);
			parText.Direction = ParameterDirection.Input;
			parText.Value = updatedAnswer.Text;

			OleDbParameter parVoteCount = cmd.Parameters.Add("@iVoteCount",OleDbType.Integer,4);
			parVoteCount.Direction = ParameterDirection.Input;
			parVoteCount.Value = updatedAnswer.VoteCount;

			OleDbParameter parId = cmd.Parameters.Add("@iAnswerID",OleDbType.Integer,4);
			parId.Direction = ParameterDirection.Input;
			parId.Value = updatedAnswer.Id;
			
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns every IP row for a poll, with dates parsed from text as in GetAllPolls. An
		/// unknown poll id gives an empty collection.
		/// </summary>
		public IPDataCollection GetIPs(int pollId)
		{
			IPDataCollection returnCollection = new IPDataCollection();

			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "SELECT *" +
				" FROM tbIPBlocking WHERE iPollID=" + pollId;
			OleDbDataReader reader = cmd.ExecuteReader();
			try
			{
				while (reader.Read())
				{
					IPData newIP = new IPData();
					newIP.PollId = (int) reader["iPollID"];
					newIP.Address = (string) reader["sIP"];
					newIP.VoteDate = DateTime.Parse(reader["dVoteDate"].ToString());
					returnCollection.Add(newIP);
				}
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message + "Error while loading ips from the database, please check your poll id.");
			}
			finally
			{
				if (reader!=null)
					reader.Close();
				conn.Close();
			}

			return returnCollection;
		}

		/// <summary>
		/// Returns the stored vote date for one poll and address, and throws IPNotFoundException
		/// when there is none. A null address is sent as an empty string, so it matches only rows
		/// stored with an empty address, while the returned Address keeps the null argument. The
		/// date is unboxed directly here, not parsed from text as in GetIPs.
		/// </summary>
		public IPData GetIPAddress(int pollId, string ipAddress)
		{
			IPData returnValue = new IPData();

			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand("SELECT dVoteDate FROM tbIPBlocking WHERE sIP=@sIP AND iPollID=" + pollId, conn);
			OleDbParameter parIP = cmd.Parameters.Add("@sIP",OleDbType.VarChar);
			parIP.Direction = ParameterDirection.Input;
			parIP.Value = ipAddress ?? string.Empty;
			OleDbDataReader reader;
			try
			{
				reader = cmd.ExecuteReader();
			}
			catch(OleDbException ex)
			{
				throw new Exception(ex.Message);
			}

			try
			{
				if (reader.Read())
				{
					returnValue.PollId = pollId;
					returnValue.Address = ipAddress;
					returnValue.VoteDate = (DateTime) reader["dVoteDate"];
				}
				else
					throw new IPNotFoundException();
			}
			finally
			{
				reader.Close();
				conn.Close();
			}

			return returnValue;
		}

		/// <summary>
		/// Inserts an IP row; the poll id goes into the SQL text and the address and date are
		/// passed as parameters, in placeholder order. A null address is stored as an empty string.
		/// Nothing here checks for an existing row, so repeated calls for the same poll and address
		/// each insert a row.
		/// </summary>
		public void AddIPAddress(IPData newIP)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "INSERT INTO tbIPBlocking(iPollID, sIP, dVoteDate) VALUES(" + newIP.PollId + 
				",@sIP,@dVoteDate)";
			OleDbParameter parIP = cmd.Parameters.Add("@sIP",OleDbType.VarChar);
			parIP.Direction = ParameterDirection.Input;
			parIP.Value = newIP.Address ?? string.Empty;
			OleDbParameter parVoteDate = cmd.Parameters.Add("@dVoteDate",OleDbType.Date);
			parVoteDate.Direction = ParameterDirection.Input;
			parVoteDate.Value = newIP.VoteDate;
			try
			{
				cmd.ExecuteReader();
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
			finally
			{
				conn.Close();
			}

		}

		/// <summary>
		/// Deletes every row matching both poll and address, so duplicate rows are removed
		/// together. A null address matches only empty stored addresses. Returns whether any row
		/// was removed.
		/// </summary>
		public bool DeleteIPAddress(int pollId, string ipAddress)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE * FROM tbIPBlocking WHERE iPollID=" + pollId + " AND sIP=@sIP";
			OleDbParameter parIP = cmd.Parameters.Add("@sIP",OleDbType.VarChar);
			parIP.Direction = ParameterDirection.Input;
			parIP.Value = ipAddress ?? string.Empty;
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;

		}

		/// <summary>
		/// Deletes all IP rows of a poll; a poll with none returns false.
		/// </summary>
		public bool DeleteIPAddresses(int pollId)
		{
			OleDbConnection conn = new OleDbConnection(GlobalConfig.DbConnectionString);
			conn.Open();
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandText = "DELETE * FROM tbIPBlocking WHERE iPollID=" + pollId;
			int rows = 0;
			rows = cmd.ExecuteNonQuery();
			conn.Close();

			if (rows > 0)
				return true;
			else
				return false;

		}
	}
}
