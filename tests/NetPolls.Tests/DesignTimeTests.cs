/*
 * With no HttpContext, RenderAtDesignTime fills a control with a preview. Without a PollId it asks
 * for one, and with a PollId it shows placeholder title, question and five answers.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using BriraTor.NetPolls.WebControls;
using Xunit;

namespace NetPolls.Tests
{
	/// <summary>A control made outside any request renders its design-time preview.</summary>
	[Collection("program")]
	public class DesignTimeTests
	{
		static string Render(Control control)
		{
			StringWriter text = new StringWriter();
			control.RenderControl(new HtmlTextWriter(text));
			return text.ToString();
		}

		[Fact]
		public void PollBoxPreviewAsksForPollIdThenShowsPlaceholders()
		{
			// Clearing the context makes the control act as outside a request. Constructors of
			// other tests in the collection may have set one on this thread.
			HttpContext.Current = null;
			PollBox box = new PollBox();
			box.RenderAtDesignTime();
			Assert.Contains("Please set the PollId property first!", Render(box));

			// RenderAtDesignTime is called again after PollId is set, so the next render shows the
			// placeholders instead of the prompt.
			box.PollId = 3;
			box.RenderAtDesignTime();
			string html = Render(box);
			Assert.DoesNotContain("Please set the PollId", html);
			Assert.Contains("#title#", html);
			Assert.Contains("#question#", html);
			for (int i = 1; i <= 5; i++) Assert.Contains("#Answer " + i + "#", html);
			Assert.Contains("Vote!", html);
		}

		[Fact]
		public void ResultsBoxPreviewShowsQuarterBarsAndZeroTotal()
		{
			HttpContext.Current = null;
			ResultsBox box = new ResultsBox();
			box.RenderAtDesignTime();
			Assert.Contains("Please set the PollId property first!", Render(box));

			box.PollId = 3;
			box.RenderAtDesignTime();
			string html = Render(box);
			Assert.Contains("#question#", html);
			for (int i = 1; i <= 5; i++) Assert.Contains("#Answer " + i + "#&nbsp;(0)", html);
			// Exactly five bars read 25%, one for each placeholder answer.
			Assert.Equal(5, Regex.Matches(html, "25%</span>").Count);
			Assert.Contains("Total of votes : 0", html);

			// As with a real poll, ShowOnlyPercent drops the (0) counts and the total line.
			box.ShowOnlyPercent = true;
			box.RenderAtDesignTime();
			html = Render(box);
			Assert.DoesNotContain("(0)", html);
			Assert.DoesNotContain("Total of votes", html);
		}
	}
}
