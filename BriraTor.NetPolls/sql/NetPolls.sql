-- Tables and stored procedures that SqlClientProvider uses. Run on SQL Server as it is; the
-- SQL Server stand-in (stubs/SqlServer) reads the same script.

CREATE TABLE tbPoll (
	iPollID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	sTitle nvarchar(255) NOT NULL,
	dCreationDate datetime NOT NULL,
	iVoterNumber int NOT NULL DEFAULT 0,
	iPollDisplayTimes int NOT NULL DEFAULT 0,
	iResultsDisplayTimes int NOT NULL DEFAULT 0,
	bArchive bit NOT NULL DEFAULT 0,
	bActivated bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE tbQuestion (
	iQuestionID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	iPollID int NOT NULL,
	iQuestionLayoutID int NOT NULL DEFAULT 0,
	sQuestion nvarchar(255) NOT NULL
)
GO

CREATE TABLE tbAnswer (
	iAnswerID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	iQuestionID int NOT NULL,
	sAnswer nvarchar(255) NOT NULL,
	iVoteCount int NOT NULL DEFAULT 0
)
GO

CREATE TABLE tbIPBlocking (
	iPollID int NOT NULL,
	sIP nvarchar(50) NOT NULL,
	dVoteDate datetime NOT NULL
)
GO

-- Polls

CREATE PROCEDURE spPollsGetDetails
AS
	SELECT * FROM tbPoll ORDER BY iPollID;
GO

CREATE PROCEDURE spPollsGetArchive
AS
	SELECT * FROM tbPoll WHERE bArchive <> 0 ORDER BY iPollID;
GO

CREATE PROCEDURE spPollGetDetails
	@iPollID int
AS
	SELECT * FROM tbPoll WHERE iPollID = @iPollID;
GO

-- The activated poll comes first; with none activated, the poll with the lowest id.
CREATE PROCEDURE spPollGetActivated
AS
	SELECT * FROM tbPoll ORDER BY bActivated DESC, iPollID;
GO

CREATE PROCEDURE spPollDelete
	@iPollID int
AS
	DELETE FROM tbAnswer WHERE iQuestionID IN (SELECT iQuestionID FROM tbQuestion WHERE iPollID = @iPollID);
	DELETE FROM tbQuestion WHERE iPollID = @iPollID;
	DELETE FROM tbIPBlocking WHERE iPollID = @iPollID;
	DELETE FROM tbPoll WHERE iPollID = @iPollID;
GO

CREATE PROCEDURE spPollResetVotes
	@iPollID int
AS
	DELETE FROM tbIPBlocking WHERE iPollID = @iPollID;
	UPDATE tbPoll SET iVoterNumber = 0 WHERE iPollID = @iPollID;
	UPDATE tbAnswer SET iVoteCount = 0 WHERE iQuestionID IN (SELECT iQuestionID FROM tbQuestion WHERE iPollID = @iPollID);
GO

CREATE PROCEDURE spPollAddNew
	@sTitle nvarchar(255),
	@iPollID int OUTPUT
AS
	INSERT INTO tbPoll (sTitle, dCreationDate, iVoterNumber, iPollDisplayTimes, iResultsDisplayTimes, bArchive, bActivated)
		VALUES (@sTitle, GETDATE(), 0, 0, 0, 0, 0);
	SET @iPollID = SCOPE_IDENTITY();
GO

CREATE PROCEDURE spPollIncrementVoterCount
	@iPollID int,
	@iCountNumber int
AS
	UPDATE tbPoll SET iVoterNumber = iVoterNumber + @iCountNumber WHERE iPollID = @iPollID;
GO

CREATE PROCEDURE spPollIncrementViews
	@iPollID int,
	@iCountNumber int
AS
	UPDATE tbPoll SET iPollDisplayTimes = iPollDisplayTimes + @iCountNumber WHERE iPollID = @iPollID;
GO

CREATE PROCEDURE spPollIncrementResultsViews
	@iPollID int,
	@iCountNumber int
AS
	UPDATE tbPoll SET iResultsDisplayTimes = iResultsDisplayTimes + @iCountNumber WHERE iPollID = @iPollID;
GO

-- Activating a poll first deactivates the others.
CREATE PROCEDURE spPollUpdate
	@iPollID int,
	@sTitle nvarchar(255),
	@bArchive bit,
	@bActivated bit
AS
	UPDATE tbPoll SET bActivated = 0 WHERE @bActivated = 1 AND bActivated <> 0 AND iPollID <> @iPollID;
	UPDATE tbPoll SET sTitle = @sTitle, bArchive = @bArchive, bActivated = @bActivated WHERE iPollID = @iPollID;
GO

-- Questions

CREATE PROCEDURE spPollGetQuestions
	@iPollID int
AS
	SELECT iQuestionID, sQuestion, iQuestionLayoutID FROM tbQuestion WHERE iPollID = @iPollID ORDER BY iQuestionID;
GO

CREATE PROCEDURE spQuestionGetDetails
	@iQuestionID int
AS
	SELECT sQuestion, iQuestionLayoutID FROM tbQuestion WHERE iQuestionID = @iQuestionID;
GO

CREATE PROCEDURE spQuestionDelete
	@iQuestionID int
AS
	DELETE FROM tbAnswer WHERE iQuestionID = @iQuestionID;
	DELETE FROM tbQuestion WHERE iQuestionID = @iQuestionID;
GO

CREATE PROCEDURE spQuestionAddNew
	@iPollID int,
	@iQuestionLayoutID int,
	@sQuestion nvarchar(255),
	@iQuestionID int OUTPUT
AS
	INSERT INTO tbQuestion (iPollID, iQuestionLayoutID, sQuestion) VALUES (@iPollID, @iQuestionLayoutID, @sQuestion);
	SET @iQuestionID = SCOPE_IDENTITY();
GO

CREATE PROCEDURE spQuestionUpdate
	@iQuestionID int,
	@sQuestion nvarchar(255),
	@iQuestionLayoutID int
AS
	UPDATE tbQuestion SET sQuestion = @sQuestion, iQuestionLayoutID = @iQuestionLayoutID WHERE iQuestionID = @iQuestionID;
GO

-- Answers

CREATE PROCEDURE spQuestionGetAnswers
	@iQuestionID int
AS
	SELECT iAnswerID, sAnswer, iVoteCount FROM tbAnswer WHERE iQuestionID = @iQuestionID ORDER BY iAnswerID;
GO

CREATE PROCEDURE spAnswerGetDetails
	@iAnswerID int
AS
	SELECT sAnswer, iVoteCount FROM tbAnswer WHERE iAnswerID = @iAnswerID;
GO

CREATE PROCEDURE spAnswerDelete
	@iAnswerID int
AS
	DELETE FROM tbAnswer WHERE iAnswerID = @iAnswerID;
GO

CREATE PROCEDURE spAnswerAddNew
	@iQuestionID int,
	@sAnswer nvarchar(255),
	@iVoteCount int,
	@iAnswerID int OUTPUT
AS
	INSERT INTO tbAnswer (iQuestionID, sAnswer, iVoteCount) VALUES (@iQuestionID, @sAnswer, @iVoteCount);
	SET @iAnswerID = SCOPE_IDENTITY();
GO

CREATE PROCEDURE spAnswerIncrementVoteCount
	@iCountNumber int,
	@iAnswerID int
AS
	UPDATE tbAnswer SET iVoteCount = iVoteCount + @iCountNumber WHERE iAnswerID = @iAnswerID;
GO

CREATE PROCEDURE spAnswerUpdate
	@iAnswerID int,
	@sAnswer nvarchar(255),
	@iVoteCount int
AS
	UPDATE tbAnswer SET sAnswer = @sAnswer, iVoteCount = @iVoteCount WHERE iAnswerID = @iAnswerID;
GO

-- Addresses that voted

CREATE PROCEDURE spIPGetAll
	@iPollID int
AS
	SELECT iPollID, sIP, dVoteDate FROM tbIPBlocking WHERE iPollID = @iPollID;
GO

CREATE PROCEDURE spIPGetDetails
	@iPollID int,
	@sIP nvarchar(50)
AS
	SELECT dVoteDate FROM tbIPBlocking WHERE iPollID = @iPollID AND sIP = @sIP;
GO

CREATE PROCEDURE spIPAddNew
	@iPollID int,
	@sIP nvarchar(50),
	@dVoteDate datetime
AS
	INSERT INTO tbIPBlocking (iPollID, sIP, dVoteDate) VALUES (@iPollID, @sIP, @dVoteDate);
GO

CREATE PROCEDURE spIPDelete
	@iPollID int,
	@sIP nvarchar(50)
AS
	DELETE FROM tbIPBlocking WHERE iPollID = @iPollID AND sIP = @sIP;
GO

CREATE PROCEDURE spIPDeleteAll
	@iPollID int
AS
	DELETE FROM tbIPBlocking WHERE iPollID = @iPollID;
GO
