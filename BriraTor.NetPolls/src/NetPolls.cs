/*
 * Provides a small web polling library: configuration lookups, a data-provider factory with
 * not-found exceptions, serializable poll, question and IP records, thin data-access wrappers, and
 * a ResultsBox control that renders vote percentages. Settings come from a "netPollsSettings"
 * section, falling back to appSettings; the factory reads the provider assembly and type names
 * from the same settings. Each data-access call builds a new Provider and a new provider instance,
 * so no state is kept between calls. ResultsBox gets poll, question and answer data through
 * manager classes and builds nested tables of captions and ResultsBar controls, with sample
 * content at design time.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;

namespace BriraTor.NetPolls
{
	#region Global Configuration
		#region Configuration Utility

			/// <summary>
			/// Encapsulates static methods for working with NetPolls configuration.
			/// </summary>
			public class GlobalConfig 
			{
				/// <summary>
				/// Returns the connection string stored in the web.config file.
				/// </summary>

				public static string DbConnectionString 
				{
					// The value is cached application-wide under the key
					// "NetPolls.DbConnectionString", so configuration is read only when that entry
					// is absent, such as on first use or after the cache drops it.
					get 
					{
						// This getter requires HttpContext.Current; it is not checked for null
						// here, unlike in ImagesPath.
						HttpContext myCurrentContext = HttpContext.Current;
						Cache myCache = myCurrentContext.Cache;
						
						if (myCache["NetPolls.DbConnectionString"] == null) 
						{
							// Get the name value collection from the configuration data
							NameValueCollection settings = (NameValueCollection) System.Configuration.ConfigurationSettings.GetConfig("netPollsSettings");
	    
							// fall back to appSettings if there is no netPollsSettings section
							if (settings == null ) 
								settings = (NameValueCollection) System.Configuration.ConfigurationSettings.GetConfig("appSettings");

							// Insert without an expiration keeps the value until the cache evicts
							// it, so later edits to the setting are not picked up while the entry
							// remains.
							myCache.Insert  ("NetPolls.DbConnectionString",settings["NetPollsConnectionString"]);
						}
						// The cache is read again rather than reusing the inserted value, and
						// ToString turns the stored object back into the connection string.
						return myCache["NetPolls.DbConnectionString"].ToString();
					}
				}

				public static string ImagesPath 
				{
					get 
					{
						// Nothing is cached here: each read looks at configuration again, and a
						// null result falls through to the default path below.
						string imagesPath = null;
						// Get the name value collection from the configuration data
						HttpContext myCurrentContext = HttpContext.Current;
						// Without a current HTTP context, configuration is skipped and the default
						// path is returned.
						if (myCurrentContext != null) 
						{
							NameValueCollection settings = (NameValueCollection) System.Configuration.ConfigurationSettings.GetConfig("netPollsSettings");
	    
							// fall back to appSettings if there is no netPollsSettings section
							if (settings == null ) 
								settings = (NameValueCollection) System.Configuration.ConfigurationSettings.GetConfig("appSettings");

							imagesPath = settings["NetPollsImagesPath"];
						}
						// Covers both a missing context and a missing "NetPollsImagesPath" key;
						// for example, with no such key the result is "/images/Bar/".
						if (imagesPath == null) 
							return "/images/Bar/";
						
						return imagesPath;
					}
				}
			}
		#endregion

	#endregion
}

namespace BriraTor.NetPolls.DataProvider
{
	#region DataProvider

		#region Provider Utility

			/// <summary>
			/// Creates a concrete data provider. Concrete data provider is different for any database.
			/// </summary>
			public class Provider 
			{
				/// <summary>
				/// Builds a new provider object on each call, choosing the concrete type at run
				/// time so the database back end can change through configuration without
				/// recompiling.
				/// </summary>
				public INetPollsDataProvider GetInstance() 
				{
					// Get the configuration settings
                    NameValueCollection settings = (NameValueCollection) ConfigurationSettings.GetConfig("netPollsSettings");
        
                    // fall back to appSettings if there is no netPollsSettings section
					if (settings == null ) 
						settings = (NameValueCollection) System.Configuration.ConfigurationSettings.GetConfig("appSettings");

					// "DalAssembly" must be a name Assembly.Load accepts, and "DalProviderName"
					// must be the full type name inside that assembly.
					string assembly = settings["DalAssembly"];
					string provider = settings["DalProviderName"];

					// CreateInstance uses the public parameterless constructor; the result is cast
					// to INetPollsDataProvider, so the configured type must implement it.
					return (INetPollsDataProvider) Assembly.Load(assembly).CreateInstance(provider);
				}

				
			}
		#endregion

		#region Exceptions
			/// <summary>
			/// Occurs when a poll cannot be found in the database.
			/// </summary>
			public class PollNotFoundException : System.ApplicationException 
			{
				/// <summary>
				/// Each not-found exception carries a fixed message and no identifier of the
				/// missing record.
				/// </summary>
				public PollNotFoundException() : base("Poll not found in the database!") { }
			}

			/// <summary>
			/// Occurs when a question cannot be found in the database.
			/// </summary>
			public class QuestionNotFoundException : System.ApplicationException 
			{
				public QuestionNotFoundException() : base("Question not found in the database!") { }
			}

			/// <summary>
			/// Occurs when an answer cannot be found in the database.
			/// </summary>
			public class AnswerNotFoundException : System.ApplicationException 
			{
				public AnswerNotFoundException() : base("Answer not found in the database!") { }
			}

			/// <summary>
			/// Occurs when an IP address cannot be found in the database.
			/// </summary>
			public class IPNotFoundException : System.ApplicationException 
			{
				public IPNotFoundException() : base("IP not found in the database!") { }
			}
		
		#endregion
	#endregion
}

namespace BriraTor.NetPolls.Data
{
		#region Data

		/// <summary>
		/// A poll is the main item into a survey.
		/// It is a box on the corresponding web site.
		/// A poll has a title, a voter number (the number of the users that voted.)
		/// </summary>
		[Serializable]
		public class PollData 
		{
			#region Private members
				/// <summary>
				/// Plain fields behind public properties, with no validation; values are whatever
				/// the data provider fills in.
				/// </summary>
				private int		_id;
				private int		_voterNumber;
				private int		_pollBoxDisplayTimes;
				private int		_resultsDisplayTimes;
				private string	_title;
				private DateTime _creationDate;
				private bool	_archive;
				private bool	_activated;
			#endregion
			#region Public members
				public int Id 
				{
					get { return _id; }
					set { _id = value; }
				}
				
				public int VoterNumber 
				{
					get { return _voterNumber; }
					set { _voterNumber = value; }
				}

				/// <summary>
				/// The public name PollDisplayTimes is backed by _pollBoxDisplayTimes.
				/// </summary>
				public int PollDisplayTimes
				{
					get { return _pollBoxDisplayTimes; }
					set { _pollBoxDisplayTimes = value; }
				}

				public int ResultsDisplayTimes
				{
					get { return _resultsDisplayTimes; }
					set { _resultsDisplayTimes = value; }
				}
				
				public string Title 
				{
					get { return _title; }
					set { _title = value; }
				}

				public DateTime CreationDate 
				{
					get { return _creationDate; }
					set { _creationDate = value; }
				}

				public bool Archive 
				{
					get { return _archive; }
					set { _archive = value; }
				}

				public bool Activated
				{
					get { return _activated; }
					set { _activated = value; }
				}

			#endregion
		}

		/// <summary>
		/// QuestionData keep the informatin about question.
		/// It has a reference to the poll.
		/// </summary>
		[Serializable]
		public class QuestionData 
		{
			#region Private members
				/// <summary>
				/// _pollId links a question to its PollData.Id; nothing here checks that the poll
				/// exists.
				/// </summary>
				private int	_id;
				private	int	_pollId;				
				private	string _text;
				private	QuestionLayoutEnum _layout;
			#endregion
			#region Public members
				public string Text 
				{
					get { return _text; }
					set { _text = value; }
				}

				public int Id 
				{
					get { return _id; }
					set { _id = value; }
				}			
				
				public int PollId 
				{
					get { return _pollId; }
					set { _pollId = value; }
				}

				public QuestionLayoutEnum Layout 
				{
					get { return _layout; }
					set { _layout = value; }
				}

			#endregion
		}

		/// <summary>
		/// IP Address that voted for a poll.
		/// </summary>
		[Serializable]
		public class IPData 
		{
			#region Private members
				/// <summary>
				/// An IPData record is identified by the pair of poll id and address, matching the
				/// two arguments of IPs.GetIPAddress.
				/// </summary>
				private int _pollId;
				private string _address;
				private DateTime _voteDate;
			#endregion

			#region Public members
				public int PollId 
				{
					get { return _pollId; }
					set { _pollId = value; }
				}
				
				public string Address 
				{
					get { return _address; }
					set { _address = value; }
				}

				public DateTime VoteDate 
				{
					get { return _voteDate; }
					set { _voteDate = value; }
				}
			#endregion
		}	
		#endregion
}

namespace BriraTor.NetPolls.DataAccess
{
	using BriraTor.NetPolls.Data;
	using BriraTor.NetPolls.DataProvider;

	#region DataAccess
		
		/// <summary>
		/// Database access layer for the Questions table.
		/// </summary>
		public class Questions 
		{
			/// <summary>
			/// Returns a list of question for a poll.
			/// </summary>
			public QuestionDataCollection GetQuestions(int pollId) 
			{
				// A new provider is loaded for this single call and then dropped.
				Provider dalProvider = new Provider();
				INetPollsDataProvider accessProvider = dalProvider.GetInstance();
				return accessProvider.GetQuestions(pollId);
			}

			/// <summary>
			/// Returns a question searched by id.
			/// Exception : QuestionNotFoundException
			/// </summary>
			public QuestionData GetQuestionById(int id) 
			{
				Provider dalProvider = new Provider();
				INetPollsDataProvider accessProvider = dalProvider.GetInstance();
				return accessProvider.GetQuestionById(id);
			}
		}

		/// <summary>
		/// Database access layer for the IPs table.
		/// </summary>
		public class IPs 
		{
			/// <summary>
			/// Returns a list of IPs that voted for a poll.
			/// </summary>
			public IPDataCollection GetIPs(int pollId) 
			{
				// As in Questions, each method gets its own provider instance from configuration
				// before delegating.
				Provider dalProvider = new Provider();
				INetPollsDataProvider accessProvider = dalProvider.GetInstance();
				return accessProvider.GetIPs(pollId);
			}

			/// <summary>
			/// Returns an IP address that voted for a poll.
			/// Exception : IPNotFoundException
			/// </summary>
			public IPData GetIPAddress(int pollId, string ipAddress) 
			{
				Provider dalProvider = new Provider();
				INetPollsDataProvider accessProvider = dalProvider.GetInstance();
				return accessProvider.GetIPAddress(pollId,ipAddress);				
			}
			
			/// <summary>
			/// Deletes the IPs that voted for a poll.
			/// </summary>
			public bool DeleteIPAddresses (int pollId) 
			{
				Provider dalProvider = new Provider();
				INetPollsDataProvider accessProvider = dalProvider.GetInstance();
				return accessProvider.DeleteIPAddresses(pollId);
			}
		} 
	#endregion
}

namespace BriraTor.NetPolls.WebControls
{
	using BriraTor.NetPolls.Data;
	using BriraTor.NetPolls.DataAccess;
	using BriraTor.NetPolls.DataProvider;

	#region ResultsBox
		
		/// <summary>
		/// Displays the results of a poll.
		/// </summary>
		[
			ToolboxBitmap(typeof(Bitmap)),
			ToolboxData("<{0}:ResultsBox runat=server></{0}:ResultsBox>"),
			Designer(typeof(ResultsBoxDesigner))			
		]
		public class ResultsBox : WebControl, INamingContainer 
		{
			/// <summary>
			/// -1 means no poll is chosen; RenderAtDesignTime shows a prompt instead of sample
			/// output when it is still -1.
			/// </summary>
			int pollId = -1;
			/// <summary>
			/// Starts true and is cleared only by the constructor when a context exists, so
			/// design-time paths depend on that one check.
			/// </summary>
			bool isDesignTime = true;

			public ResultsBox() 
			{
				// A non-null Context is taken as run time; with none, the control stays in
				// design-time mode.
				if (this.Context != null) isDesignTime = false;				
			}
			
			[	DefaultValue("-1"), 	Category("General"), Bindable(true)		]
			public int PollId 
			{
				get { return this.pollId; }
				set 
				{ 
					// At design time the value is stored as given, so 0 is not resolved there.
					if (isDesignTime == false) 
					{
						// At run time, 0 is a request for the activated poll rather than a real
						// id.
						if (value == 0) 
						{
							Polls pollMgr = new Polls();
							PollData pollData = pollMgr.GetActivatedPoll();
							// If no activated poll is returned, the id becomes -1; for example,
							// setting PollId = 0 with an activated poll whose Id is 7 stores 7.
							if (pollData != null) this.pollId = pollData.Id;
								else this.pollId = -1;
						} 
						else 
						{
							this.pollId = value;
						}
					} 
					else this.pollId = value; 
				}
			}

			bool showTitle = true;
			[	DefaultValue("true"), Category("General"), Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), PersistenceMode(PersistenceMode.Attribute) 	]
			public bool ShowTitle 
			{
				get { return showTitle; }
				set { showTitle = value; }
			}

			string totalOfVotesText = "Total of votes : {0} ";
			[	DefaultValue("Total of votes : {0}"), Category("Text"), Bindable(true) 	]
			public string TotalOfVotesText
			{
				get { return totalOfVotesText; }
				set { totalOfVotesText = value; }
			}
			
			bool showOnlyPercent = false;
			[	DefaultValue("false"), Category("General"), Bindable(true) ]
			public bool ShowOnlyPercent 
			{
				get { return showOnlyPercent; }
				set { showOnlyPercent = value; }
			}

			int cellSpacing = 0;
			[	DefaultValue("0"), Category("Layout"), Bindable(true)]
			public int CellSpacing 
			{
				get { return cellSpacing; }
				set { cellSpacing = value; }
			}

			int cellPadding = 0;
			[	DefaultValue("0"), Category("Layout"), Bindable(true)]
			public int CellPadding  
			{
				get { return cellPadding; }
				set { cellPadding = value; }
			}
			
			string barColor = "red";
			[	DefaultValue("red"), Category("Layout"), Bindable(true)]
			public string BarColor 
			{
				get { return barColor; }
				set { barColor = value; }
			}

			/// <summary>
			/// The style getters create an empty Style on first read, but the rendering code reads
			/// the fields directly, so a style never read or set stays null there.
			/// </summary>
			Style headStyle;
			[
			DefaultValue(null),
			Category("Styles"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			PersistenceMode(PersistenceMode.InnerProperty)
			]     
			public Style HeadStyle 
			{
				get { if (headStyle == null) headStyle = new Style();	return headStyle; }
				set { headStyle = value; }
			}
			
			Style footStyle;
			[
			DefaultValue(null),
			Category("Styles"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			PersistenceMode(PersistenceMode.InnerProperty)
			]     
			public Style FootStyle 
			{
				get { if (footStyle == null) footStyle = new Style();	return footStyle; }
				set { footStyle = value; }
			}

			Style questionStyle;
			[
			DefaultValue(null),
			Category("Styles"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			PersistenceMode(PersistenceMode.InnerProperty)
			]     
			public Style QuestionStyle 
			{
				get { if (questionStyle == null) questionStyle = new Style();	return questionStyle; }
				set { questionStyle = value; }
			}

			
			Style answerStyle;
			[
			DefaultValue(null),
			Category("Styles"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			PersistenceMode(PersistenceMode.InnerProperty)
			]     
			public Style AnswerStyle 
			{
				get { if (answerStyle == null) answerStyle = new Style();	return answerStyle; }
				set { answerStyle = value; }
			}

			Style buttonStyle;
			[
			DefaultValue(null),
			Category("Styles"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			PersistenceMode(PersistenceMode.InnerProperty)
			]     
			public Style ButtonStyle 
			{
				// ButtonStyle has only a getter, and no rendering path in this control reads it.
				get { if (buttonStyle == null) buttonStyle = new Style();	return buttonStyle; }
			}
			

			/// <summary>
			/// Any access to Controls first ensures child controls exist, which calls
			/// CreateChildControls once if needed.
			/// </summary>
			public override ControlCollection Controls 
			{
				get 
				{				
					// Because of this, the Controls.Clear call in RenderAtDesignTime triggers
					// CreateChildControls first; at design time that returns early, so only the
					// sample content is added.
					this.EnsureChildControls();  //Parent controls requirement
					return base.Controls;
				}
			}

			/// <summary>
			/// Builds a preview with fixed placeholder texts and bars; it does nothing at run time
			/// and never contacts the data layer.
			/// </summary>
			public void RenderAtDesignTime() 
			{
				if (isDesignTime == false) return;

				// Removes any earlier preview so repeated calls do not stack tables.
				Controls.Clear();
				// Stops after a prompt message while no poll id has been set.
				if (pollId == -1) 
				{
					Literal message = new Literal();
					message.Text = "<font color=\"aa0000\">Please set the PollId property first!</font>";
					Controls.Add(message);
					return;
				}

				ArrayList answerList = new ArrayList();
				answerList.Add("#Answer 1#");
				answerList.Add("#Answer 2#");
				answerList.Add("#Answer 3#");
				answerList.Add("#Answer 4#");
				answerList.Add("#Answer 5#");
				
				Table tableParent = new Table();
				Table tableAnswers = new Table();
				
				TableRow rowAnswer = new TableRow();
				TableRow rowParent;
				TableRow rowFoot, rowHead,rowQuestion;

				TableCell cellAnswer = new TableCell();
				TableCell cellParent;
				TableCell cellFoot = new TableCell();
				TableCell cellHead;
				TableCell cellQuestion = new TableCell();

				// Stays 0 throughout the preview, so the footer always shows a total of 0.
				int vCount = 0;

				rowParent = new TableRow();
				cellHead = new TableCell();
				cellHead.Text = "#title";
				rowParent.Cells.Add(cellHead);
				rowParent.ControlStyle.CopyFrom(headStyle);
				if (showTitle == true) 
					tableParent.Rows.Add(rowParent);

				rowQuestion = new TableRow();
				cellQuestion = new TableCell();
				cellQuestion.Text = "#question#";
				rowQuestion.Cells.Add(cellQuestion);
				rowQuestion.ControlStyle.CopyFrom(questionStyle);
				tableParent.Rows.Add(rowQuestion);

				vCount = 0;

				tableAnswers = new Table();
				tableAnswers.Width = Unit.Percentage(95); 
				tableAnswers.BorderWidth=0; 
				tableAnswers.ControlStyle.CopyFrom(answerStyle);

				for(int i = 0 ; i < answerList.Count ; i++) 
				{
					// Every sample answer gets a fixed 25 percent bar regardless of position.
					double answerPercent=25;
					
					rowAnswer = new TableRow();
					cellAnswer = new TableCell();
					rowAnswer.ControlStyle.CopyFrom(answerStyle);
					//Answer caption
					if (ShowOnlyPercent == false) 
						cellAnswer.Text = answerList[i].ToString() + "&nbsp;(0)";
					else 
						cellAnswer.Text = answerList[i].ToString();
					rowAnswer.Cells.Add(cellAnswer);
					tableAnswers.Rows.Add(rowAnswer);

					//Answer graphical representation
					rowAnswer = new TableRow();
					cellAnswer = new TableCell();
					rowAnswer.ControlStyle.CopyFrom(answerStyle);
					ResultsBar rBar = new ResultsBar();
					rBar.Progress = (int)Math.Round(answerPercent);
					rBar.ItemStyle = this.AnswerStyle;
					rBar.BarColor = barColor;
					// With no Width set on the control, each bar gets a table width of 110;
					// otherwise it uses the control's Width.
					if (Width.IsEmpty)
						rBar.TableWidth = 110;
					else 
						rBar.TableWidth = Width;
					cellAnswer.Controls.Add(rBar);
					rowAnswer.Cells.Add(cellAnswer);
					tableAnswers.Rows.Add(rowAnswer);
				}

				rowHead  = new TableRow(); 
				cellParent = new TableCell(); 
				cellParent.Controls.Add(tableAnswers); 
				rowHead.Cells.Add(cellParent);
				rowHead.ControlStyle.CopyFrom(answerStyle);
				tableParent.Rows.Add(rowHead);
					
				// Like the run-time path, the preview shows the vote total only when full counts
				// are shown.
				if (ShowOnlyPercent == false) 
				{
					rowFoot = new TableRow(); 
					cellFoot = new TableCell(); cellFoot.Text = String.Format(totalOfVotesText,vCount); 
					rowFoot.Cells.Add(cellFoot); 
					rowFoot.ControlStyle.CopyFrom(footStyle);
					tableParent.Rows.Add(rowFoot);
				} 
				tableParent.CellPadding = cellPadding; 
				tableParent.CellSpacing = cellSpacing; 
				tableParent.Width = Width; 
				tableParent.Height = Height;
				tableParent.BackColor = this.BackColor;
				Controls.Add(tableParent); 

			}

			/// <summary>
			/// Run-time content is built only here; at design time the preview comes from
			/// RenderAtDesignTime instead.
			/// </summary>
			protected override  void CreateChildControls()
			{
				if (isDesignTime == true) return;
				RenderResultsBox();
			}

			/// <summary>
			/// Builds one outer table: an optional title row, then for each question a question
			/// row, a row holding a nested answers table with a caption row and a bar row per
			/// answer, and a footer row.
			/// </summary>
			protected void RenderResultsBox() 
			{
				Table tableParent = new Table(); 
				Table tableAnswers = new Table();
				
				TableRow rowParent = new TableRow();
				TableRow rowAnswer, rowFoot, rowHead,rowQuestion;
				
				TableCell cellParent = new TableCell();
				TableCell cellAnswer, cellHead;
				TableCell cellFoot = new TableCell();
				TableCell cellQuestion = new TableCell();
		
				Polls pollMgr = new Polls();
				Questions questionMgr = new Questions();
				Answers answerMgr = new Answers();

				// Total votes for the current question; it is reset per question, so each footer
				// shows only that question's total.
				int vCount = 0;
				
	
				// The outer table is added to Controls only after all rows are built, so if a
				// poll-not-found exception interrupts the build, none of the partial table is
				// shown.
				try 
				{
					//Poll data.
					PollData pollData = pollMgr.GetPollById(pollId);
					
					//Poll caption.
					if (showTitle == true) 
					{
						rowParent = new TableRow();
						cellParent = new TableCell();
						cellParent.Text = pollData.Title;
						rowParent.Cells.Add(cellParent);
						rowParent.ControlStyle.CopyFrom(headStyle);
						tableParent.Rows.Add(rowParent);
					}

					// Questions appear in the order the provider returns them; an empty collection
					// leaves only the title row.
					QuestionDataCollection questionData =  questionMgr.GetQuestions(pollId);
					foreach (QuestionData qd in questionData ) 
					{
						rowQuestion = new TableRow();
						cellQuestion = new TableCell();
						cellQuestion.Text = qd.Text;
						rowQuestion.Cells.Add(cellQuestion);
						rowQuestion.ControlStyle.CopyFrom(questionStyle);
						tableParent.Rows.Add(rowQuestion);
				
						AnswerDataCollection answerData = answerMgr.GetAnswers(qd.Id);
						// First pass over the answers sums the votes; the second pass needs this
						// total to compute each percentage.
						vCount = 0;
						foreach (AnswerData answerObject in answerData) 
						{
							vCount+=answerObject.VoteCount;
						}
						
							tableAnswers = new Table();
							tableAnswers.Width = Unit.Percentage(95); 
							tableAnswers.BorderWidth=0; 
							tableAnswers.ControlStyle.CopyFrom(answerStyle);
						
							foreach (AnswerData answerObject in answerData) 
							{
								double answerPercent=0;
								// With no votes at all, every bar stays at 0 and the division is
								// skipped, which avoids dividing by zero.
								if (vCount != 0) 
								{
									if (answerObject.VoteCount == 0 ) answerPercent = 0;
									else answerPercent=((double)answerObject.VoteCount / (double)vCount)*100;
								}
								
								rowAnswer = new TableRow();
								cellAnswer = new TableCell();
								rowAnswer.ControlStyle.CopyFrom(answerStyle);
								//Answer caption
								if (ShowOnlyPercent == false) 
									cellAnswer.Text = answerObject.Text + "&nbsp;(" + answerObject.VoteCount.ToString() + ")";
								else 
									cellAnswer.Text = answerObject.Text;
								rowAnswer.Cells.Add(cellAnswer);
								tableAnswers.Rows.Add(rowAnswer);
	
								//Answer graphical representation
								rowAnswer = new TableRow();
								cellAnswer = new TableCell();
								rowAnswer.ControlStyle.CopyFrom(answerStyle);
								
								ResultsBar rBar = new ResultsBar();
								// Math.Round rounds halves to even: votes 2 of 3 give 66.67, shown
								// as 67; 1 of 8 gives 12.5, shown as 12; 3, 1 and 0 votes give 75,
								// 25 and 0.
								rBar.Progress = (int)Math.Round(answerPercent);
								rBar.ItemStyle = this.AnswerStyle;
								rBar.BarColor = barColor;
								if (Width.IsEmpty)
									rBar.TableWidth = 110;
								else 
									rBar.TableWidth = Width;
								cellAnswer.Controls.Add(rBar);
								rowAnswer.Cells.Add(cellAnswer);
								tableAnswers.Rows.Add(rowAnswer);
							}
						
							rowHead  = new TableRow(); 
							cellParent = new TableCell(); 
							cellParent.Controls.Add(tableAnswers); 
							rowHead.Cells.Add(cellParent);
							rowHead.ControlStyle.CopyFrom(answerStyle);
							tableParent.Rows.Add(rowHead);
						
							// With full counts shown, the footer holds the formatted total, where
							// {0} in TotalOfVotesText receives vCount.
							if (ShowOnlyPercent == false) 
							{
								rowFoot = new TableRow(); 
								cellFoot = new TableCell(); 
								Literal totalMesage = new Literal();
								totalMesage.Text = String.Format(totalOfVotesText,vCount); 
								cellFoot.Controls.Add(totalMesage); 
								rowFoot.Cells.Add(cellFoot); 
								rowFoot.ControlStyle.CopyFrom(footStyle);
								tableParent.Rows.Add(rowFoot);
							} 
							else 
							{
								// In percent-only mode the footer holds a small hyperlink instead
								// of the total.
								rowFoot = new TableRow(); 
								cellFoot = new TableCell(); 
								HyperLink poweredby = new HyperLink();
								poweredby.ControlStyle.CopyFrom(footStyle);
								poweredby.Text = "<br>Powered by .NETPolls!";
								poweredby.Font.Size = 1;
								// The link text takes the footer style's background color as its
								// foreground, so it matches the footer background.
								poweredby.ForeColor = this.FootStyle.BackColor;
								poweredby.NavigateUrl = "http://www.polls.example/netpolls";
								cellFoot.Controls.Add(poweredby);
								rowFoot.Cells.Add(cellFoot); 
								rowFoot.ControlStyle.CopyFrom(footStyle);
								tableParent.Rows.Add(rowFoot);
							}

					}

					// Outer table layout and background come from this control's own properties,
					// applied after all rows are added.
					tableParent.CellPadding = cellPadding; 
					tableParent.CellSpacing = cellSpacing; 
					tableParent.Width = Width; 
					tableParent.Height = Height;
					tableParent.BackColor = this.BackColor;

					// Adding the finished table is the last step inside the try block.
					Controls.Add(tableParent);
				} 
				catch (PollNotFoundException) 
				{
					// Only PollNotFoundException is handled, replacing the table with a message;
					// other exceptions from the data layer propagate to the page.
					Label message = new Label();
					message.Text = "Poll not found, please check your poll id property!";
					Controls.Add(message);
				}
			}
		}
	
	#endregion 
}
