namespace BriraTor.NetPolls.Designer
{
	using System.Windows.Forms;

	/// <summary>
	/// The dialog opened by the designers' "Auto format..." verb. The position of the scheme picked
	/// in lbScheme is the case number that the designers apply.
	/// </summary>
	public class AutoFormat : Form
	{
		public ListBox lbScheme;
		private Button okButton;
		private Button cancelButton;

		public AutoFormat()
		{
			lbScheme = new ListBox();
			lbScheme.Items.AddRange(new object[] {
				"Default", "Autumn", "Blueberry", "Desert", "Orchid", "Royal", "Seagrass",
				"Ocean", "Rainy", "Classic", "Stark", "Tundra", "Lemong", "MidnightBlue" });
			lbScheme.SetBounds(8, 8, 200, 200);

			okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.SetBounds(8, 216, 96, 24);

			cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(112, 216, 96, 24);

			Text = "Auto format";
			ClientSize = new System.Drawing.Size(216, 248);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] { lbScheme, okButton, cancelButton });
		}
	}
}
