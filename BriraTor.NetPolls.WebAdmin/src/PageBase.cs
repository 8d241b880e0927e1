using System;
using BriraTor.NetPolls.Data;
using BriraTor.NetPolls.DataAccess;

namespace BriraTor.NetPolls.WebAdmin
{
	/// <summary>
	/// Base Page for PollAdmin site
	/// </summary>
	public class PageBase : System.Web.UI.Page
	{
		private int _pollId = -1;
		/// <summary>
		/// Property PollId
		/// </summary>
		public int PollId
		{
			// The first read resolves the id lazily; -1 means not yet resolved or no poll exists.
			get 
			{
				if(_pollId == -1)
				{
					ValidatePollId();
					
					if( _pollId == -1)
					{
						// no polls created yet, so display a message
						Response.Write("<a href=\"createpoll.aspx\">no polls created yet, click here to create your new poll</a>");
						// Response.End stops the request here, so callers never get -1 back when
						// no polls exist.
						Response.End();
					}
				}

				return _pollId;
			}
			set{_pollId = value;}
		}


		/// <summary>
		/// Retrieves valid PollId from a URL query parameter.  PollId
		/// is set to the first poll that is in the db if this page is
		/// browsed to without a parameter.  
		/// </summary>
		private void ValidatePollId() 
		{
			try 
			{
				// A missing pollid converts to 0, not -1, which is why the null check below is
				// also needed.
				_pollId = Convert.ToInt32(Request["pollid"]);
			}
			catch(FormatException) 
			{
				_pollId = -1;
			}

			// With no usable id, the first poll returned by GetAllPolls becomes the default.
			if( _pollId == -1 || Request["pollid"] == null ) 
			{
				Polls pollAccess = new Polls();
				PollDataCollection polls = pollAccess.GetAllPolls();
				if (polls.Count > 0) 
				{
					_pollId = polls[0].Id;
				}
				else
				{
					_pollId = -1;
				}
			}
		}
	}
}
