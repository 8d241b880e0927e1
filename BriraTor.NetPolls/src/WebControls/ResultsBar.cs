namespace BriraTor.NetPolls.WebControls
{
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// The bar drawn under each answer of a ResultsBox: a table TableWidth wide whose first cell
	/// is Progress percent wide and filled with BarColor, followed by the percent as text.
	/// </summary>
	public class ResultsBar : WebControl
	{
		private int progress = 0;
		private string barColor = "red";
		private Unit tableWidth = Unit.Empty;
		private Style itemStyle = null;

		/// <summary>
		/// Gets or sets the percent shown by the bar.
		/// </summary>
		public int Progress
		{
			get { return progress; }
			set { progress = value; }
		}

		/// <summary>
		/// Gets or sets the style of the percent text.
		/// </summary>
		public Style ItemStyle
		{
			get { return itemStyle; }
			set { itemStyle = value; }
		}

		/// <summary>
		/// Gets or sets the colour of the filled part, such as "red".
		/// </summary>
		public string BarColor
		{
			get { return barColor; }
			set { barColor = value; }
		}

		/// <summary>
		/// Gets or sets the width of the whole bar.
		/// </summary>
		public Unit TableWidth
		{
			get { return tableWidth; }
			set { tableWidth = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			Table barTable = new Table();
			TableRow barRow = new TableRow();
			barTable.Width = tableWidth;
			barTable.CellPadding = 0;
			barTable.CellSpacing = 0;

			// A bar of 0 percent has no filled cell at all.
			if (progress > 0)
			{
				TableCell filledCell = new TableCell();
				filledCell.Width = Unit.Percentage(progress);
				filledCell.Style["background-color"] = barColor;
				filledCell.Text = "&nbsp;";
				barRow.Cells.Add(filledCell);
			}
			if (progress < 100)
			{
				TableCell emptyCell = new TableCell();
				emptyCell.Text = "&nbsp;";
				barRow.Cells.Add(emptyCell);
			}
			barTable.Rows.Add(barRow);
			barTable.RenderControl(writer);

			Label percentLabel = new Label();
			percentLabel.ControlStyle.CopyFrom(itemStyle);
			percentLabel.Text = progress.ToString() + "%";
			percentLabel.RenderControl(writer);
		}
	}
}
