namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using Syncfusion.Windows.Forms.Grid;

	/// <summary>
	/// Interface for Virtual item
	/// </summary>
	public interface IVirtualItem
	{
		/// <summary>
		/// Query cell style info.
		/// </summary>
		/// <param name="grid">Grid.</param>
		/// <param name="cellStyle">Cell style.</param> 
		/// <param name="rowIndex">Row index.</param>
		/// <param name="colIndex">Column index.</param>
		void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex);

		/// <summary>
		///  Save Cell Style information.
		/// </summary>
		/// <param name="grid">Grid.</param>
		/// <param name="cellStyle">Cell style.</param>
		/// <param name="rowIndex">Row index.</param>
		/// <param name="colIndex">Column index.</param>
		/// <returns>Cell data.</returns>
		string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex);
	}
}
