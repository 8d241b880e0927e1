namespace BriraTor.NetPolls.WebControls
{
	using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Collections;

  using BriraTor.NetPolls.Data;
  using BriraTor.NetPolls.DataProvider;
  using BriraTor.NetPolls.DataAccess;
  using BriraTor.NetPolls.BusinessRules;

	/// <summary>
	///		Renders a poll.
	/// </summary>
  [
    ToolboxData("<{0}:PollBox runat=server></{0}:PollBox>"),
    ToolboxBitmap(typeof(System.Drawing.Bitmap)),
    Designer(typeof(BriraTor.NetPolls.WebControls.PollBoxDesigner))
  ]
	public class PollBox : WebControl, INamingContainer
  {
    private int pollId = -1;
    private int ipReleaseTimeOut = 120;
    private int cookieReleaseTimeOut = 120;
    private bool isDesignTime = true;
    private bool showTitle = true;

    private bool displayViewResults = true;
    private string buttonText = "Vote!";
    private string answerSelectionText = "[pick your answer]";
    private string totalVotersText = "Total of votes : {0}";
    private string resultsTotalOfVotesText = "Total of votes : {0}";
    private string archiveLinkText = "view past polls";
    private int cellSpacing;
    private int cellPadding;
    private bool ipBlocking = false;
    private bool cookieBlocking = false;
    private bool showTotalVotesPreview = false;
    private bool showOnlyPercent = false;
    private string redirectionURL = null;
    private string barColor = "red";
		private string archivePageURL = null;
    private System.Web.UI.WebControls.Style headStyle = null;
    private System.Web.UI.WebControls.Style footStyle = null;
    private System.Web.UI.WebControls.Style questionStyle = null;
    private System.Web.UI.WebControls.Style answerStyle = null;
    private System.Web.UI.WebControls.Style buttonStyle = null;
    private ArrayList countedCheckBoxLists = new ArrayList();
    //Answers are counted only when this button posted the form, not the view results link.
    private Button voteButton;

    /// <summary>
    /// Gets or sets the PollBox's Id property.
    /// </summary>
    /// <remarks>
    /// A PollBox object cannot display a poll if the PollId is not set.
    /// The PollId property will be set using the result of the 
    /// Poll.GetActivatedPollFromTable method if the value is set to zero.
    ///	This value has to be retreived from the database.
    /// </remarks>
    [
      Bindable(true),
      Category("General"),
      DefaultValue("-1"),      
      PersistenceMode(PersistenceMode.Attribute),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public int PollId 
    {
      get 
      { 
        if(!isDesignTime)
        {
          return ViewState["PollBox:PollId"] == null ? pollId : (int)ViewState["PollBox:PollId"];
        }
        else
        {
          return pollId;
        }
      }
      set 
      {         
        if(!isDesignTime)
        {
          if(value == 0)    
          {
          	//Fetch activated poll's Id
            BriraTor.NetPolls.DataAccess.Polls apolls = new Polls();
            BriraTor.NetPolls.Data.PollData poll = apolls.GetActivatedPoll();
            if(poll != null)
            {
              ViewState["PollBox:PollId"] = poll.Id;
            }
            else
            {
              ViewState["PollBox:PollId"] = -1;
            }
          }
          else
          {       
          	//Set PollId with new value.
            ViewState["PollBox:PollId"] = value;
          }
        
        }
        else
        {
          pollId = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the RedirectionUrl.
    /// </summary>
    /// <remarks>
    /// Either navigates to a specified url or renders the Results Box.
    /// </remarks>
    [
      Bindable(true),
      Category("General"),
      DefaultValue(""),
      PersistenceMode(PersistenceMode.Attribute),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public string RedirectionURL 
    {
      get { return redirectionURL; }
      set { redirectionURL = value; }
    }

    /// <summary>
    /// Gets or sets the page url for past-polls.
    /// </summary>
    /// <remarks>
    /// The archive page shows the past polls.
    /// </remarks>
    [
      Bindable(true),
      Category("General"),
      DefaultValue(""),
      PersistenceMode(PersistenceMode.Attribute),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public string ArchivePageURL 
    {
      get { return archivePageURL; }
      set { archivePageURL = value; }
    }

    /// <summary>
    /// Gets or sets the voter's text.
    /// </summary>
    [
      Bindable(true),
      Category("Text"),
      DefaultValue("{0} fellows have voted!"),
      PersistenceMode(PersistenceMode.Attribute),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public string TotalVotersText 
    {
      get { return totalVotersText; }
      set { totalVotersText = value; }
    }

    /// <summary>
    /// Shows the total number of voters ont he polbox view.
    /// </summary>
    [
      Bindable(true),
      Category("General"),
      DefaultValue("true"),
      PersistenceMode(PersistenceMode.Attribute),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public bool ShowTotalVotesPreview
    {
      get { return showTotalVotesPreview; }
      set { showTotalVotesPreview = value; }
    }

    /// <summary>
    /// Gets or sets the text of the vote button.
    /// </summary>
    [
      Bindable(true),
      Category("Text"),
      DefaultValue("Vote!"),
      PersistenceMode(PersistenceMode.Attribute),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public string ButtonText
    {
      get { return buttonText; }
      set { buttonText = value; }
    }

    /// <summary>
    /// Gets or sets the selection answer's text.
    /// </summary>
    [
      Bindable(true),
      Category("Text"),
      DefaultValue("[pick your answer]"),
      PersistenceMode(PersistenceMode.Attribute),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public string AnswerSelectionText
    {
      get { return answerSelectionText; }
      set { answerSelectionText = value; }
    }

    /// <summary>
    /// Gets or sets the total of votes' text.
    /// </summary>
    [
      Bindable(true),
      Category("Text"),
      DefaultValue("Total of votes : {0}")
    ]
    public string ResultsTotalOfVotesText
    {
      get { return resultsTotalOfVotesText; }
      set { resultsTotalOfVotesText = value; }
    }

    /// <summary>
    /// Gets or sets the text to display above the archive link.
    /// </summary>
    [
      Bindable(true),
      Category("Text"),
      DefaultValue("view past polls")
    ]
    public string ArchiveLinkText 
    {
      get { return archiveLinkText; }
      set { archiveLinkText = value; }
    }

    /// <summary>
    /// Gets or sets the table's cell spacing.
    /// </summary>
    [
      Bindable(true),
      Category("Layout"),
      DefaultValue("0")
    ]
    public int CellSpacing
    {
      get { return cellSpacing; }
      set { cellSpacing = value; }
    }

    /// <summary>
    /// Gets or sets the table's cell padding.
    /// </summary>
    [
      Bindable(true),
      Category("Layout"),
      DefaultValue("0")
    ]
    public int CellPadding
    {
      get { return cellPadding; }
      set { cellPadding = value; }
    }

    /// <summary>
    /// Gets or sets the bar's color in the Results box.
    /// </summary>    
    [
      Bindable(true),
      Category("Layout"),
      DefaultValue("red")
    ]
    public string BarColor
    {
      get { return barColor; }
      set { barColor = value; }
    }

    /// <summary>
    /// Gets or sets wether the IP blocking is on.
    /// </summary>
    [
      Bindable(true),
      Category("Security"),
      DefaultValue("false")
    ]
    public bool IPBlocking 
    {
      get { return ipBlocking; }
      set { ipBlocking = value; }
    }

    /// <summary>
    /// Gets or sets if the user can view results without having voted.
    /// </summary>
    [
      Bindable(true),
      Category("Security"),
      DefaultValue("true")
    ]
    public bool DisplayViewResults 
    {
      get { return displayViewResults; }
      set { displayViewResults = value; }
    }

    /// <summary>
    /// Gets or sets the delay before an IP is released and allowed to vote again (IPBlocking must be on) (in minutes).
    /// </summary>
    [      
      Bindable(true),
      Category("Security"),
      DefaultValue("120")
    ]
    public int IPReleaseTimeOut 
    {
      get { return ipReleaseTimeOut; }
      set { ipReleaseTimeOut = value; }
    }

    /// <summary>
    /// Gets or sets wether the cookie blocking is on.
    /// </summary>
    [
      Bindable(true),
      Category("Security"),
      DefaultValue("false")
    ]
    public bool CookieBlocking 
    {
      get { return cookieBlocking; }
      set { cookieBlocking = value; }
    }

    /// <summary>
    /// Gets or sets the delay before an client (cookie) is released and allowed to vote again (CookieBlocking must be on) (in minutes).
    /// </summary>
    [      
      Bindable(true),
      Category("Security"),
      DefaultValue("120")
    ]
    public int CookieReleaseTimeOut 
    {
      get { return cookieReleaseTimeOut; }
      set { cookieReleaseTimeOut = value; }
    }

    /// <summary>
    /// Gets or sets wether the Answer's text is displayed in the results box.
    /// </summary>
    [
      Bindable(true),
      Category("General"),
      DefaultValue("false")
    ]
    public bool ShowOnlyPercent 
    {
      get { return showOnlyPercent; }
      set { showOnlyPercent = value; }
    }

    /// <summary>
    /// Gets the style of the result item.
    /// </summary>
    [
      Category("Styles"),
      DefaultValue((string)null),
      PersistenceMode(PersistenceMode.InnerProperty),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public Style HeadStyle 
    {
      get 
      {
        if (headStyle == null) 
        {
          headStyle = new Style();
        }
        return headStyle;
      }
      set { headStyle = value; }
    } 

    /// <summary>
    /// Gets the control's hyperlink style.
    /// </summary>
    [
      Category("Styles"),
      DefaultValue((string)null),
      PersistenceMode(PersistenceMode.InnerProperty),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public Style FootStyle
    {
      get 
      {
        if (footStyle == null) 
        {
          footStyle = new Style();
        }
        return footStyle;
      }
      set { footStyle = value; }
    }          
        
    /// <summary>
    /// Gets the question's style.
    /// </summary>
    [
      Category("Styles"),
      DefaultValue((string)null),
      PersistenceMode(PersistenceMode.InnerProperty),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public Style QuestionStyle
    {
      get 
      {
        if (questionStyle == null) 
        {
          questionStyle = new Style();
        }
        return questionStyle;
      }
      set { questionStyle = value; }
    }

    /// <summary>
    /// Gets the Answer's style.
    /// </summary>
    [
      Category("Styles"),
      DefaultValue((string)null),
      PersistenceMode(PersistenceMode.InnerProperty),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public Style AnswerStyle
    {
      get 
      {
        if (answerStyle == null) 
        {
          answerStyle = new Style();
        }
        return answerStyle;
      }
      set { answerStyle = value; }
    }
    /// <summary>
    /// Gets the votebutton's style.
    /// </summary>
    [
      Category("Styles"),
      DefaultValue((string)null),
      PersistenceMode(PersistenceMode.InnerProperty),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public Style ButtonStyle
    {
      get 
      {
        if (buttonStyle == null) 
        {
          buttonStyle = new Style();
        }
        return buttonStyle;
      }
      set { buttonStyle = value; }
    }
    
    /// <summary>
    /// Gets or sets wether the title will show.
    /// </summary>
    [
      Bindable(true),
      Category("General"),
      DefaultValue("true"),      
      PersistenceMode(PersistenceMode.Attribute),
      DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
    ]
    public bool ShowTitle 
    {
      get { return showTitle; }
      set { showTitle = value; }
    }

    /// <summary>
    ///		Gets the controls.
    /// </summary>
    public override ControlCollection Controls {
      get {
        EnsureChildControls();
        return base.Controls;
      }
    }

    /// <summary>
    /// Creates a new instance of the PollBox class.
    /// </summary>
    public PollBox():base()
    {      
      if( this.Context != null)
      {
        isDesignTime = false;
      }
    }

    /// <summary>
    /// If the PollId hasn't been specified, render an error message.
    /// </summary>
    public void RenderAtDesignTime()
    {
      if(!isDesignTime)
      {
        return;
      }

      //Clear previously added controls.
      Controls.Clear();

      //If the PollId hasn't been set, render an error.
      if(pollId == -1)
      {
        Literal errorLiteral = new Literal();
        errorLiteral.Text = "<font color=\"aa0000\">Please set the PollId property first!</font>";
        Controls.Add(errorLiteral);
        return;
      }

      ArrayList dummySource = new ArrayList();
      dummySource.Add("#Answer 1#");
      dummySource.Add("#Answer 2#");
      dummySource.Add("#Answer 3#");
      dummySource.Add("#Answer 4#");
      dummySource.Add("#Answer 5#");

      Table myTable = new Table();

      TableRow headRow = new TableRow();
      TableRow questionRow;
      TableRow answerRow;
      TableRow footRow = new TableRow();
      TableCell headCell = new TableCell();
      TableCell questionCell;
      TableCell answerCell;
      TableCell footCell = new TableCell();
      RadioButtonList myRadioButtonList;
      Button voteButton = new Button();
      Literal peopleHaveVoted = new Literal();

      //Show title when ShowTitle is true.
      if(showTitle)
      {
        headRow = new TableRow();
        headCell = new TableCell();  
        headCell.Text = "#title#";
        headRow.Cells.Add(headCell);
        headRow.ControlStyle.CopyFrom(headStyle);

        myTable.Rows.Add(headRow);
      }

      questionRow = new TableRow();
      questionCell = new TableCell();
      questionCell.Text ="#question#";     
           
      questionRow.Cells.Add(questionCell);
      questionRow.ControlStyle.CopyFrom(questionStyle);
      myTable.Rows.Add(questionRow);

      answerRow = new TableRow();
      answerCell = new TableCell();
      answerRow.Cells.Add(answerCell);
      answerRow.ControlStyle.CopyFrom(answerStyle);
      myRadioButtonList = new RadioButtonList();
      myRadioButtonList.Width = Unit.Percentage(100);
      myRadioButtonList.DataSource = dummySource;
      myRadioButtonList.ControlStyle.CopyFrom(answerStyle);
      myRadioButtonList.DataBind();
      
      answerCell.Controls.Add(myRadioButtonList);
      myTable.Rows.Add(answerRow);

      //Set vote button style
      voteButton.ControlStyle.CopyFrom(buttonStyle);
      voteButton.Text = buttonText;

      footCell.Controls.Add(voteButton);
      footCell.HorizontalAlign = HorizontalAlign.Center;
      footRow.Cells.Add(footCell);
      footRow.ControlStyle.CopyFrom(footStyle);
      myTable.Rows.Add(footRow);
      //Write the following line only when ShowTotalVotesPreview is true
      if(showTotalVotesPreview)
      {
        peopleHaveVoted.Text = "<br>" + string.Format(TotalVotersText,0);
        footCell.Controls.Add(peopleHaveVoted);
      }

      if(archivePageURL != null && archivePageURL.Length > 0)
      {
        HyperLink archiveLink = new HyperLink();
        archiveLink.ControlStyle.CopyFrom(footStyle);
        archiveLink.Text = "<br>" + archiveLinkText;
        archiveLink.NavigateUrl = archivePageURL;
        footCell.Controls.Add(archiveLink);
      }

      myTable.CellPadding = cellPadding;
      myTable.CellSpacing = cellSpacing;
      myTable.Width = this.Width;
      myTable.Height = this.Height;
      myTable.BackColor = this.BackColor;

      Controls.Add(myTable);
    }

    /// <summary>
    /// Creates the child controls.
    /// </summary>
    /// <remarks>
    /// Creates the controls according to the visitor's status.
    /// If the visitor is banned or has already voted then the Result Box control is rendered. 
    /// Otherwise the PollBox object's control will be rendered.
    /// </remarks>
    protected override void CreateChildControls()
    {
      if(CheckVisitorStatus(false) && !isDesignTime)
      {
        //Render Result Box
        RenderResultsBox();
      }
      else
      {
        //Render Poll Box
        if(!isDesignTime)
        {
          RenderPollBox();          
        }
      }
    }

    /// <summary>
    /// Renders the Poll Box.
    /// </summary>
    protected void RenderPollBox()
    {
      try
      {
        Table myTable = new Table();
        TableRow headRow = new TableRow();
        TableRow questionRow;
        TableRow answerRow;
        TableRow footRow = new TableRow();
        TableCell headCell = new TableCell();
        TableCell questionCell;
        TableCell answerCell;
        TableCell footCell = new TableCell();
        RadioButtonList myRadioButtonList;
        CheckBoxList myCheckBoxList;
        DropDownList myDropDownList;
        voteButton = new Button();
        Literal peopleHaveVoted = new Literal();
        BriraTor.NetPolls.DataAccess.Polls myPolls = new Polls();
        BriraTor.NetPolls.DataAccess.Questions myQuestions = new Questions();
        BriraTor.NetPolls.DataAccess.Answers myAnswers = new Answers();
      
        //Create poll data from the poll Id.
        PollData myPoll = myPolls.GetPollById(PollId);

        //Show title when ShowTitle is true.
        if(showTitle)
        {
          headRow = new TableRow();
          headCell = new TableCell();  
          headCell.Text = myPoll.Title;
          headRow.Cells.Add(headCell);
          headRow.ControlStyle.CopyFrom(headStyle);
          myTable.Rows.Add(headRow);
        }

        QuestionDataCollection questionCollection = myQuestions.GetQuestions(PollId);

        foreach (QuestionData myQuestionData in questionCollection) 
        {
          //Add question in a last row
          questionRow = new TableRow();
          questionCell = new TableCell();
          questionCell.Text = myQuestionData.Text;

          questionRow.Cells.Add(questionCell);
          questionRow.ControlStyle.CopyFrom(questionStyle);
          myTable.Rows.Add(questionRow);

          //Add answers in the cell below
          answerRow = new TableRow();
          answerCell = new TableCell();
          answerRow.Cells.Add(answerCell);
          answerRow.ControlStyle.CopyFrom(answerStyle);
          
          //Create answers collection
          AnswerDataCollection answerCollection = myAnswers.GetAnswers(myQuestionData.Id);

          //Layout branching
          switch(myQuestionData.Layout) 
					{
						case QuestionLayoutEnum.Checkbox:

							//Render answers in the checkbox list

							myCheckBoxList = new CheckBoxList();
							myCheckBoxList.Width = Unit.Percentage(100);
							myCheckBoxList.SelectedIndexChanged += new System.EventHandler(this.OnCheckBoxListChanged); 
							myCheckBoxList.DataSource = answerCollection;
							myCheckBoxList.DataTextField = "Text";
							myCheckBoxList.DataValueField = "Id";
              myCheckBoxList.ControlStyle.CopyFrom(answerStyle);
              myCheckBoxList.DataBind();
              answerCell.Controls.Add(myCheckBoxList);
							
						break;
					
						case QuestionLayoutEnum.DropDownList:

							//Render answers in a dropdownbox list
							myDropDownList = new DropDownList();
							myDropDownList.SelectedIndexChanged += new EventHandler(this.OnDropDownListChanged);
              myDropDownList.ControlStyle.CopyFrom(answerStyle);

              ListItem myItem = new ListItem(answerSelectionText, "-1");
              myDropDownList.Items.Add(myItem);

              foreach(AnswerData myAnswerData in answerCollection)
							{
								myItem = new ListItem(myAnswerData.Text,myAnswerData.Id.ToString());
								myDropDownList.Items.Add(myItem);
							}
							
              answerCell.Controls.Add(myDropDownList);
							
						break;

						default:
							//Render answercollection in a table list
							
              myRadioButtonList = new RadioButtonList();             
              myRadioButtonList.Width = Unit.Percentage(100);
              myRadioButtonList.SelectedIndexChanged += new System.EventHandler(this.OnRadioButtonListChanged); 
              myRadioButtonList.DataSource = answerCollection;
              myRadioButtonList.DataTextField = "Text";
              myRadioButtonList.DataValueField = "Id";
              myRadioButtonList.ControlStyle.CopyFrom(answerStyle);
              myRadioButtonList.DataBind();
              
              answerCell.Controls.Add(myRadioButtonList);
							
						break;					
					}	      					

          myTable.Rows.Add(answerRow);	
        }

        //Set vote button style
        voteButton.ControlStyle.CopyFrom(buttonStyle);
        voteButton.Text = buttonText;
        voteButton.Click +=new System.EventHandler(OnButtonClicked);
        
        footCell.Controls.Add(voteButton);
  
        footCell.HorizontalAlign = HorizontalAlign.Center;
        footRow.Cells.Add(footCell);
        footRow.ControlStyle.CopyFrom(footStyle);

        //Write the following line only when ShowTotalVotesPreview is true
        if(showTotalVotesPreview)
        {
          peopleHaveVoted.Text = "<br>" + string.Format(TotalVotersText,myPoll.VoterNumber);
          footCell.Controls.Add(peopleHaveVoted);
        }
                
        if(DisplayViewResults)
        {
          LinkButton viewResults = new LinkButton();
          viewResults.ControlStyle.CopyFrom(footStyle);
          viewResults.Text = "<br>view results";
          viewResults.Click +=new System.EventHandler(viewResults_Click);
          footCell.Controls.Add(viewResults);
        }

        if(archivePageURL != null && archivePageURL.Length > 0)
        {
          HyperLink archiveLink = new HyperLink();
          archiveLink.ControlStyle.CopyFrom(footStyle);
          archiveLink.Text = "<br>" + archiveLinkText;
					archiveLink.NavigateUrl = archivePageURL;
          footCell.Controls.Add(archiveLink);
        }

        myTable.Rows.Add(footRow);

        myTable.CellPadding = cellPadding;
        myTable.CellSpacing = cellSpacing;
        myTable.Width = this.Width;
        myTable.Height = this.Height;
        myTable.BackColor = this.BackColor;
        
        Controls.Add(myTable);

        //Add NetPolls link.
        peopleHaveVoted = new Literal();
        peopleHaveVoted.Text = "<!-- Get your own NetPoll at http://www.pollvendor.example/netpolls -->";
        Controls.Add(peopleHaveVoted);

        //Update the views of the poll.
        Poll myPollBLL = new Poll();
        myPollBLL.IncrementPollViews(PollId,1);
      }
      catch(PollNotFoundException)
      {
				//Add a label to prompt the error.
				Label lError = new Label();
				lError.Text = "Poll not found, please check your poll id property!";
				Controls.Add(lError);
      }
    }    

    private void viewResults_Click(object sender, System.EventArgs e)
    {
      //Render Result Box
      RenderResultsBox();
    }

    /// <summary>
    /// Returns true if cookies or the IP are blocking the vote.
    /// </summary>
    /// <returns>Returns true if the visitor has already voted, that is if the user cannot vote again.</returns>
    /// <remarks>Set storeStatus to true only when the user is voting.</remarks>
    private bool CheckVisitorStatus(bool storeStatus)
    {
      bool alreadyVoted = false;

      if(isDesignTime)
      {
        return alreadyVoted;
      }

      if(cookieBlocking)
      {
        //Read cookie named VotationsPolld... with d=Id.
        if(Context.Request.Cookies["VotationsPoll" + PollId] == null)
        {
          if(storeStatus)
          {
            HttpCookie myCookie = new HttpCookie("VotationsPoll" + PollId,"1");
            myCookie.Expires = DateTime.Now.AddMinutes(cookieReleaseTimeOut);
            this.Context.Response.Cookies.Add(myCookie);        
            alreadyVoted = true;
          }
        }
        else
        {
          alreadyVoted = true;
        }
      }

      if(ipBlocking)
      {
        IP myIP = new IP();
        IPs myIPs = new IPs();
        bool noException = false;
        string userIP;

        userIP = Context.Request.ServerVariables["REMOTE_ADDR"];

        try
        {
          IPData myIPData = myIPs.GetIPAddress(PollId,userIP);

          //IP time release, delete IP otherwise, don't do anything (already voted).          
          if(DateTime.Now > myIPData.VoteDate.AddMinutes(ipReleaseTimeOut))
          {
            if(storeStatus)
            {
              myIP.DeleteIPAddress(PollId,userIP);
              noException = true; //Create a fake exception.
            }
          }
          else
          {
            alreadyVoted = true;
          }
          
        }
        catch(IPNotFoundException)
        {
          noException = true;
        }

        if(noException)
        {
          if(storeStatus)
          {
            //Add IP Address
            IPData myIPData = new IPData();
            myIPData.PollId = PollId;
            myIPData.Address = userIP;
            myIPData.VoteDate = DateTime.Now;
            myIP.AddIPAddress(myIPData);
          }
        }

      }
      
      return alreadyVoted;
    }

    private void OnRadioButtonListChanged(object sender, System.EventArgs e)     
    {
      //Increments the Answer's Vote count
						
      RadioButtonList myRadioButtonList;
      myRadioButtonList = (RadioButtonList)sender;
      if(Context.Request.Form[voteButton.UniqueID] == null) return;
      
      Answer myAnswer = new Answer();
      myAnswer.IncrementAnswerCount(Convert.ToInt32(myRadioButtonList.SelectedItem.Value),1);      	
    }

    private void OnDropDownListChanged(object sender, System.EventArgs e) 
    {
      //Increments the Answer's Vote Count from a Drop Down List
						
      DropDownList myDropDownList;
      myDropDownList = (DropDownList)sender;
      if(Context.Request.Form[voteButton.UniqueID] == null) return;
      
      Answer myAnswer = new Answer();
      myAnswer.IncrementAnswerCount(Convert.ToInt32(myDropDownList.SelectedItem.Value),1);      	
    }
    
    private void OnCheckBoxListChanged(object sender, System.EventArgs e)      
    {
      //Increments the Answers' vote counts from a checkbox list
      //multiple choices
						
      CheckBoxList myCheckBoxList;
      myCheckBoxList = (CheckBoxList)sender;

      //Mono raises the change once for each checked box: count each list once.
      if(Context.Request.Form[voteButton.UniqueID] == null || countedCheckBoxLists.Contains(myCheckBoxList)) return;
      countedCheckBoxLists.Add(myCheckBoxList);

      Answer myAnswer = new Answer();
      for(int i=0;i<myCheckBoxList.Items.Count;i++)
      {
        if(myCheckBoxList.Items[i].Selected == true)
        {
          myAnswer.IncrementAnswerCount(Convert.ToInt32(myCheckBoxList.Items[i].Value),1);
        }
      }            
    }

    
    private void RenderResultsBox()
    {
      //Add one view in database
      Poll myPoll = new Poll();
      myPoll.IncrementResultsViews(PollId,1);

      ResultsBox myResultsBox = new ResultsBox();
      myResultsBox.PollId = PollId;
      myResultsBox.Width = this.Width;
      myResultsBox.Height = this.Height;
      myResultsBox.BorderWidth = BorderWidth;
      myResultsBox.CellPadding = CellPadding;
      myResultsBox.CellSpacing = CellSpacing;
      myResultsBox.BarColor = barColor;
      myResultsBox.BackColor = BackColor;
      myResultsBox.BorderColor = BorderColor;
      myResultsBox.ForeColor = ForeColor;
      myResultsBox.HeadStyle = headStyle;
      myResultsBox.FootStyle = FootStyle;
      myResultsBox.QuestionStyle = questionStyle;
      myResultsBox.AnswerStyle = answerStyle;
      myResultsBox.TotalOfVotesText = resultsTotalOfVotesText;
      myResultsBox.ShowOnlyPercent = showOnlyPercent;
      myResultsBox.ShowTitle = showTitle;

      Controls.Clear();
      Controls.Add(myResultsBox);
    }    

    /// <summary>
    /// Called when the vote button is clicked.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">Parameters used by the event.</param>
    protected virtual void OnButtonClicked(object sender, EventArgs e)
    {
      //Increment Voter's count for the poll.
      Poll myPoll = new Poll();
      myPoll.IncrementVoterCount(PollId,1);

      //Store the visitor's status
      CheckVisitorStatus(true);

      if(redirectionURL != null)
      {
        Context.Response.Redirect(redirectionURL);
      }
      else
      {
        RenderResultsBox();
      }
    }
  }

  /// <summary>
  /// Extends System.EventArgs class for Rendering an answer.
  /// </summary>
  public class AnswerRenderEventArgs : EventArgs 
  {    
    /// <summary>
    /// The cell which is used for rendering.
    /// </summary>
    public System.Web.UI.WebControls.TableCell cell;

    /// <summary>
    /// The answer which will be rendered.
    /// </summary>
    public AnswerData answerData; 

    /// <summary>
    /// Constructor of the AnswerRenderEvent.
    /// </summary>
    /// <param name="cell">The cell to fill with the answer.</param>
    /// <param name="answerData">The answer to put in the cell.</param>
    private AnswerRenderEventArgs(TableCell cell,AnswerData answerData) 
    {
      this.cell = cell;
      this.answerData = answerData;
    }
  }
}
