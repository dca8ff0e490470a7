namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using Syncfusion.Windows.Forms.Grid;

	/// <summary>
	/// Shows fixed header text in its cell. Because SaveCell returns an empty string, a save never
	/// makes a header cell the grid's error item.
	/// </summary>
	internal class HeaderItem : IVirtualItem
	{
		private string m_Text;

		public HeaderItem(string text)
		{
			m_Text = text;
		}

		#region IVirtualItem Members

		public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
		{
			cellStyle.Text = m_Text;
		}

		public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
		{
			return string.Empty;
		}

		#endregion
	}
}
