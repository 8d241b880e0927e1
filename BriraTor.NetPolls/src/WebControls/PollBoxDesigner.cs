/*
 * Supplies the PollBox web control's design-time behaviour: rendering on the design surface and an
 * "Auto format..." verb. Picking the verb opens the AutoFormat dialog. On OK, the selected list
 * index is mapped to fixed padding, spacing, background colour and four Style objects, which are
 * written onto the PollBox. The design host's change service is then told that the component
 * changed. Both members reach the control through the designer's Component, which they cast to
 * PollBox.
 */
namespace BriraTor.NetPolls.WebControls
{
	using System;
	using System.ComponentModel.Design;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Web.UI;
	using System.Web.UI.Design;
	using System.Web.UI.WebControls;
	using Designer;

	/// <summary>
	/// Every member casts Component to PollBox, so this designer throws InvalidCastException if the
	/// component it is attached to is not a PollBox.
	/// </summary>
	public class PollBoxDesigner : ControlDesigner
	{
		/// <summary>
		/// A new collection is built on every read and holds a single verb. The design host lists
		/// it with the control's commands and calls OnAutoFormat when it is chosen.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerb[] verbs = new DesignerVerb[] 
				{
					new DesignerVerb("Auto format...", new EventHandler(OnAutoFormat))
				};

				return new DesignerVerbCollection(verbs);
			}
		}
		
		
		/// <summary>
		/// RenderAtDesignTime must run before base.GetDesignTimeHtml. The base call renders the
		/// control into the HTML shown in the editor, so whatever the control prepares must already
		/// be in place.
		/// </summary>
		public override string GetDesignTimeHtml()
		{
			PollBox pb = (PollBox)Component;
			
			pb.RenderAtDesignTime();
			
			return base.GetDesignTimeHtml();
		}
		
		
		/// <summary>
		/// Runs when the "Auto format..." verb is picked. Nothing on the control changes unless the
		/// dialog returns OK.
		/// </summary>
		private void OnAutoFormat(object sender, EventArgs e)
		{
			PollBox pb = (PollBox)Component;

			// AutoFormat is a dialog whose lbScheme control supplies the chosen index. ShowDialog
			// blocks until the user closes it.
			AutoFormat af = new AutoFormat();
				
			if(af.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
			{					
				// These are the defaults for any index without a case below, such as 0, or -1 when
				// nothing is selected. They give no padding or spacing, a white background and
				// empty styles, and they are applied exactly as a scheme would be.
				int cellPadding = 0;
				int cellSpacing = 0;
				Color BackColor = Color.White;
				// New Style objects are built on every run. Any style property the chosen case
				// leaves unset is therefore not carried over from the control's current styles.
				Style HeadStyle = new Style();
				Style QuestionStyle = new Style();
				Style AnswerStyle = new Style();
				Style ButtonStyle = new Style();

				// Each case fills the locals from literal values. Colour strings are parsed as
				// hexadecimal (AllowHexSpecifier accepts no 0x prefix), and the resulting int goes
				// to Color.FromArgb as a packed ARGB value. For example, index 10 yields
				// CellPadding 3 and CellSpacing 3.
				switch(af.lbScheme.SelectedIndex)
				{
					// Schemes 1, 2, 3, 11, 12 and 13 use CellPadding 4. The rest use 3.
					case 1:			// Autumn scheme
						cellPadding = 4;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("cc9966", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("990000", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("fffffc", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("ffffcc", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("330099", NumberStyles.AllowHexSpecifier));

						// Autumn's answer background uses the named Color.White rather than a
						// parsed string. Every other property here comes from a hex string.
						AnswerStyle.BackColor = Color.White;
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("330099", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;
					case 2:			// Blueberry scheme
						cellPadding = 4;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("3366cc", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("003399", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ccccff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("99cccc", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("003399", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("003399", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;

					// Desert is one of only two schemes with CellSpacing 3; Stark (case 10) is the
					// other.
					case 3:			// Desert scheme
						cellPadding = 4;
						cellSpacing = 3;
						BackColor = Color.FromArgb(int.Parse("deba84", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("a55129", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("f7dfb5", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("8c4510", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("fff7e7", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("8c4510", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;

					// Orchid and Royal are the only schemes with CellSpacing 0, so their cells
					// touch.
					case 4:			// Orchid scheme
						cellPadding = 3;
						cellSpacing = 0;
						BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("4A3C8C", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("F7F7F7", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("B5C7DE", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("4A3C8C", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("E7E7FF", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("4A3C8C", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;
					// Royal sets its backgrounds from named colours only and sets no ForeColor on
					// any style. Its text colours therefore stay at the Style defaults.
					case 5:			// Royal scheme
						cellPadding = 3;
						cellSpacing = 0;
						BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.Tan;

						QuestionStyle.BackColor = Color.PaleGoldenrod;

						AnswerStyle.BackColor = Color.LightGoldenrodYellow;

						ButtonStyle.Font.Bold = true;						
						break;

					// Seagrass sets a ForeColor on the header, question and answer styles, and
					// sets bold only on the header and button fonts.
					case 6:			// Seagrass scheme
						cellPadding = 3;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("999999", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("000084", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("cccccc", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("0", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("eeeeee", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("0", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;

					case 7:			// Ocean scheme
						cellPadding = 3;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("cccccc", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("006699", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("000066", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("000066", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;

					case 8:			// Rainy scheme
						cellPadding = 3;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("4a3c8c", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("e7e7ff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("c6c3c6", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("0", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("dedfde", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("0", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;
					// Classic and Stark (case 10) set identical colours and padding and differ
					// only in CellSpacing: 1 here, 3 there. Neither sets a ForeColor on the
					// question or answer style.
					case 9:			// Classic scheme
						cellPadding = 3;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("999999", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("000000", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("cccccc", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;
					case 10:			// Stark scheme
						cellPadding = 3;
						cellSpacing = 3;
						BackColor = Color.FromArgb(int.Parse("999999", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("000000", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("cccccc", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;

					// Tundra parses the same string for the control's BackColor and for the header
					// background.
					case 11:			// Tundra scheme
						cellPadding = 4;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("336666", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("336666", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("333333", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("333333", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;

					// The question ForeColor here parses a different string from the answer
					// ForeColor, so question and answer text get different colours.
					case 12:			// Lemong scheme
						cellPadding = 4;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("cccccc", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("333333", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("cccc99", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("0", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("333333", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;
					// Identical to case 12 in every value except HeadStyle.BackColor.
					case 13:			// MidnightBlue scheme
						cellPadding = 4;
						cellSpacing = 1;
						BackColor = Color.FromArgb(int.Parse("cccccc", NumberStyles.AllowHexSpecifier));
						
						HeadStyle.Font.Bold = true;
						HeadStyle.BackColor = Color.FromArgb(int.Parse("6b696b", NumberStyles.AllowHexSpecifier));
						HeadStyle.ForeColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));

						QuestionStyle.BackColor = Color.FromArgb(int.Parse("cccc99", NumberStyles.AllowHexSpecifier));
						QuestionStyle.ForeColor = Color.FromArgb(int.Parse("0", NumberStyles.AllowHexSpecifier));

						AnswerStyle.BackColor = Color.FromArgb(int.Parse("ffffff", NumberStyles.AllowHexSpecifier));
						AnswerStyle.ForeColor = Color.FromArgb(int.Parse("333333", NumberStyles.AllowHexSpecifier));
						
						ButtonStyle.Font.Bold = true;
						break;
					
				}

				// The values are written to the control in one block after the switch. Every path,
				// including the default, therefore overwrites padding, spacing, background and all
				// five style properties.
				pb.CellPadding = cellPadding;
				pb.CellSpacing = cellSpacing;
				pb.BackColor = BackColor;
				pb.HeadStyle = HeadStyle;
				pb.QuestionStyle = QuestionStyle;
				pb.AnswerStyle = AnswerStyle;
				// The footer is given the same QuestionStyle instance as the question rows. No
				// scheme builds a separate footer style.
				pb.FootStyle = QuestionStyle;
				pb.ButtonStyle = ButtonStyle;

				// GetService returns null when the host offers no change service. In that case the
				// properties are still set on the control, but no change is reported.
				IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
				if (svc != null) {
					// Properties are looked up by name string, so renaming PollId, CellPadding,
					// CellSpacing or BackColor on PollBox makes the indexer return null for that
					// entry.
					PropertyDescriptor prop = 
						TypeDescriptor.GetProperties(typeof(PollBox))["PollId"];
					// Each call raises the service's ComponentChanged event with the current value
					// as both old and new value, which tells the host the component was modified.
					// PollId, CellPadding, CellSpacing and BackColor are reported in that order.
					svc.OnComponentChanged(pb, prop, pb.PollId, pb.PollId);
					prop = TypeDescriptor.GetProperties(typeof(PollBox))["CellPadding"];
					svc.OnComponentChanged(pb, prop, pb.CellPadding, pb.CellPadding);
					prop = TypeDescriptor.GetProperties(typeof(PollBox))["CellSpacing"];
					svc.OnComponentChanged(pb, prop, pb.CellSpacing, pb.CellSpacing);
					prop = TypeDescriptor.GetProperties(typeof(PollBox))["BackColor"];
					svc.OnComponentChanged(pb, prop, pb.BackColor, pb.BackColor);
				}
			}
			// Reached whether or not the dialog returned OK. It releases the form after its
			// selected index has been read.
			af.Dispose();
		}
	}
}
