/*
 * Choices shared by the polls code: whether a poll or question form creates or edits an item, and
 * how a question is laid out.
 */
using System.Web;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BriraTor.NetPolls.Data
{
	public enum CreateEditPollModeEnum
	{
		CreatePoll,
		EditPoll
	}

   public enum CreateEditQuestionModeEnum
	{
		CreateQuestion,
		EditQuestion
	}

	public enum QuestionLayoutEnum
		{
			RadioButton,
			Checkbox,
			DropDownList
		}



  
} // end Namespace
