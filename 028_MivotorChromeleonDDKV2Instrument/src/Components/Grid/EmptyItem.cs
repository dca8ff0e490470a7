/*
 * Fills a placeholder grid cell: blank, read-only, on a light control background. Saving always
 * reports no error, so a save never makes it the grid's error item.
 */
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using System.Drawing;
	using Syncfusion.Windows.Forms.Grid;

	internal class EmptyItem : IVirtualItem
	{
		#region IVirtualItem Members

		public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
		{
			cellStyle.Text = string.Empty;
			cellStyle.ReadOnly = true;
			cellStyle.BackColor = SystemColors.ControlLight;
		}

		public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
		{
			return string.Empty;
		}

		#endregion
	}
}
