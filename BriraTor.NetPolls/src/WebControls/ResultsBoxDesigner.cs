/*
 * Gives the ResultsBox control its page-designer behaviour: a rendered preview and an "Auto
 * format..." command. When the author runs the command, the AutoFormat dialog opens. If the author
 * confirms with OK, the selected position in its scheme list picks a preset of cell padding, cell
 * spacing, background colour and header, question and answer styles. Those values are written
 * directly onto the control this designer is attached to. The component change service is then
 * told about some of the control's properties, so that the host can record the new values in the
 * page.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace BriraTor.NetPolls.WebControls
{
	/// <summary>
	/// Both members cast Component to ResultsBox, so attaching this designer to any other control
	/// type would throw InvalidCastException.
	/// </summary>
	public class ResultsBoxDesigner : ControlDesigner
	{

		/// <summary>
		/// Builds a new collection on every read. It holds one verb, whose click runs OnAutoFormat;
		/// the host lists these verbs as commands for the control.
		/// </summary>
		public override DesignerVerbCollection Verbs 
		{
			get 
			{
				DesignerVerb[] verbs = new DesignerVerb[]
				{
					new DesignerVerb("Auto format...", new EventHandler(OnAutoFormat))
				};
				return new DesignerVerbCollection (verbs);
			}
		}

		/// <summary>
		/// Lets the control prepare its design-time content before the base class renders it to
		/// HTML.
		/// </summary>
		public override string GetDesignTimeHtml()
		{
			ResultsBox dtResultsBox = ( ResultsBox ) Component;

			// This must run before base.GetDesignTimeHtml; in the other order the preview would be
			// rendered before the control had set up its design-time content.
			dtResultsBox.RenderAtDesignTime();

			System.Web.UI.ControlCollection c = dtResultsBox.Controls;
			return base.GetDesignTimeHtml();

		} // end GetDesignTime
		/// <summary>
		/// Handles the verb. If the dialog closes with any result other than OK, the control is
		/// left exactly as it was.
		/// </summary>
		private void OnAutoFormat(object sender, EventArgs e)
		{
			ResultsBox dtResultsBox = ( ResultsBox ) Component;

			BriraTor.NetPolls.Designer.AutoFormat AutoFormat = new BriraTor.NetPolls.Designer.AutoFormat();

			if (AutoFormat.ShowDialog() == DialogResult.OK)
			{

				// These defaults are used whenever no case sets a value: zero padding and spacing,
				// a white background and empty styles. Scheme 0 relies on them, since its case
				// changes nothing, and so does a selected index of -1 or any index above 13.
				int cellPadding = 0;
				int cellSpacing = 0;
				Color backColor = Color.White;
				Style headerStyle = new Style();
				Style questionStyle = new Style();
				Style answerStyle = new Style();

				// Schemes are chosen by their position in the dialog's list, not by name. For
				// example, index 3 gives padding 4 and spacing 3, and index 4 gives padding 3 and
				// spacing 0.
				switch (AutoFormat.lbScheme.SelectedIndex)
				{
					case 0 : //Default

						break;

					case 1: //Classic
		
						cellPadding = 4;
						cellSpacing = 1;

						// Each colour is a hex string parsed with NumberStyles.HexNumber and then
						// passed to Color.FromArgb(int). Int32.Parse throws FormatException on any
						// character that is not a hex digit, so every such string must hold hex
						// digits only.
						backColor = Color.FromArgb(Int32.Parse("cc9966", System.Globalization.NumberStyles.HexNumber));

						// Every scheme except index 0 sets the header font to bold.
						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("990000", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFC", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFCC", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("330099", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.White;
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("330099", System.Globalization.NumberStyles.HexNumber));

						break;

					case 2: // Colorful 1

						cellPadding = 4;
						cellSpacing = 1;

						backColor = Color.FromArgb(Int32.Parse("3366CC", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("003399", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("CCCCFF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("99CCCC", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("003399", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("003399", System.Globalization.NumberStyles.HexNumber));

						break;

					case 3: // Colorful 2

						cellPadding = 4;
						cellSpacing = 3;

						backColor = Color.FromArgb(Int32.Parse("DEBA84", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("A55129", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("F7DFB5", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("8C4510", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("FFF7E7", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("8C4510", System.Globalization.NumberStyles.HexNumber));

						break;

					case 4: // Classic 2
						
						cellPadding = 3;
						cellSpacing = 0;

						backColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("4A3C8C", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("F7F7F7", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("B5C7DE", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("4A3C8C", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("E7E7FF", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("4A3C8C", System.Globalization.NumberStyles.HexNumber));

						break;

					case 5: //Classic 3
		
						cellPadding = 3;
						cellSpacing = 0;

						backColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						// This scheme sets only back colours, using named colours. Header,
						// question and answer text therefore keep the unset fore colour of a new
						// Style.
						headerStyle.BackColor = Color.Tan;

						questionStyle.BackColor = Color.PaleGoldenrod;

						answerStyle.BackColor = Color.LightGoldenrodYellow;

						break;

					case 6: // Professional 1
		
						cellPadding = 3;
						cellSpacing = 1;

						backColor = Color.FromArgb(Int32.Parse("999999", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("000084", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("CCCCCC", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("0", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("eeeeee", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("0", System.Globalization.NumberStyles.HexNumber));

						break;

					case 7: //Professional 2
						
						cellPadding = 3;
						cellSpacing = 1;

						backColor = Color.FromArgb(Int32.Parse("CCCCCC", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("006699", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("000066", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("000066", System.Globalization.NumberStyles.HexNumber));

						break;
		
					case 8: // Professional 3
		
						cellPadding = 3;
						cellSpacing = 1;

						backColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("4A3C8C", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("E7E7FF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("C6C3C6", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("0", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("DEDFDE", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("0", System.Globalization.NumberStyles.HexNumber));

						break;

					case 9: // Soft Contrast
						
						cellPadding = 3;
						cellSpacing = 1;

						backColor = Color.FromArgb(Int32.Parse("999999", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("0", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						// Here only the question and answer back colours are set; their fore
						// colours stay unset.
						questionStyle.BackColor = Color.FromArgb(Int32.Parse("CCCCCC", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						break;
                        
					// Identical to scheme 9 except for cell spacing, which is 3 here and 1 there.
					case 10: // Soft Contrast Horiv
						
						cellPadding = 3;
						cellSpacing = 3;

						backColor = Color.FromArgb(Int32.Parse("999999", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("0", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("CCCCCC", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));
						break;
					
					// In this scheme the header back colour is the same value as the box's
					// background.
					case 11:
						
						cellPadding = 4;
						cellSpacing = 1;

						backColor = Color.FromArgb(Int32.Parse("336666", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("336666", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("333333", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("333333", System.Globalization.NumberStyles.HexNumber));

						break;

					case 12: // Black overall
						
						cellPadding = 4;
						cellSpacing = 1;

						backColor = Color.FromArgb(Int32.Parse("CCCCCC", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("333333", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("CCCC99", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("0", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("333333", System.Globalization.NumberStyles.HexNumber));

						break;

					// Identical to scheme 12 except for the header back colour.
					case 13:
						
						cellPadding = 4;
						cellSpacing = 1;

						backColor = Color.FromArgb(Int32.Parse("CCCCCC", System.Globalization.NumberStyles.HexNumber));

						headerStyle.Font.Bold = true;
						headerStyle.BackColor = Color.FromArgb(Int32.Parse("6B696B", System.Globalization.NumberStyles.HexNumber));
						headerStyle.ForeColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));

						questionStyle.BackColor = Color.FromArgb(Int32.Parse("CCCC99", System.Globalization.NumberStyles.HexNumber));
						questionStyle.ForeColor = Color.FromArgb(Int32.Parse("0", System.Globalization.NumberStyles.HexNumber));
	
						answerStyle.BackColor = Color.FromArgb(Int32.Parse("FFFFFF", System.Globalization.NumberStyles.HexNumber));
						answerStyle.ForeColor = Color.FromArgb(Int32.Parse("333333", System.Globalization.NumberStyles.HexNumber));

						break;
				} // end Switch

				// These assignments run for every OK result, including scheme 0. Choosing the
				// default therefore resets padding, spacing, background and styles that were set
				// earlier.
				dtResultsBox.CellPadding = cellPadding;
				dtResultsBox.CellSpacing = cellSpacing;

				dtResultsBox.BackColor = backColor;

				dtResultsBox.HeadStyle = headerStyle;
				dtResultsBox.QuestionStyle = questionStyle;
				dtResultsBox.AnswerStyle = answerStyle;
				// The footer has no settings of its own in any scheme and is given the question
				// style.
				dtResultsBox.FootStyle = questionStyle;
				// This the much preferred way since the framework
				// will take care of commiting the changes which makes
				// the UI for property persistence more flexible.
				//
				IComponentChangeService changeSvc = ( IComponentChangeService ) GetService(typeof(IComponentChangeService));
				// When the host offers no change service, the values are still set on the control,
				// but no change notification is raised.
				if (changeSvc != null)
				{
					// Announces PollId, CellPadding, CellSpacing and BackColor in turn. Each
					// property is looked up by name on ResultsBox, and its current value, read
					// after the assignments above, is passed as both the old and the new value.
					PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(ResultsBox))["PollId"];
					changeSvc.OnComponentChanged(dtResultsBox, pd, dtResultsBox.PollId, dtResultsBox.PollId);
					pd = TypeDescriptor.GetProperties(typeof(ResultsBox))["CellPadding"];
					changeSvc.OnComponentChanged(dtResultsBox, pd, dtResultsBox.CellPadding, dtResultsBox.CellPadding);
					pd = TypeDescriptor.GetProperties(typeof(ResultsBox))["CellSpacing"];
					changeSvc.OnComponentChanged(dtResultsBox, pd, dtResultsBox.CellSpacing, dtResultsBox.CellSpacing);
					pd = TypeDescriptor.GetProperties(typeof(ResultsBox))["BackColor"];
					changeSvc.OnComponentChanged(dtResultsBox, pd, dtResultsBox.BackColor, dtResultsBox.BackColor);
				} // end If (changeSvc != null)
			} // end If AutoFormat
			AutoFormat.Dispose();
		}	// end OnAutoFormat
	} // end Class
} // end Namespace
