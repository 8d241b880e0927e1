namespace BriraTor.NetPolls.Data
{
	// <summary>
  // Represents an answer.
	// </summary>
	public class AnswerData
	{
    private int _id;
    private int _voteCount;
    private int _questionId;
    private string _text;

    /// <summary>
    /// Gets or sets the id of the answer.
    /// </summary>
    public int Id 
    {
      get { return _id; }
      set { _id = value; }
    }
    /// <summary>
    /// Gets or sets the if of the question associated to this answer.
    /// </summary>
    public int QuestionId 
    {
      get { return _questionId; }
      set { _questionId = value; }
    }
    /// <summary>
    /// Gets or sets the number of voters that have selected this answer.
    /// </summary>
    public int VoteCount 
    {
      get { return _voteCount; }
      set { _voteCount = value; }
    }
    /// <summary>
    /// Gets or sets the text of the answer.
    /// </summary>
    public string Text 
    {
      get { return _text; }
      set { _text = value; }
    }
    /// <summary>
    /// Constructor.
    /// </summary>
    public AnswerData()
    {
    }
	}	
}
