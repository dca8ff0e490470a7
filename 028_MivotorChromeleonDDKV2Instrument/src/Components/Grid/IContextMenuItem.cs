namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using System.Windows.Forms;

	/// <summary>
	/// A grid item that offers commands in the grid's context menu.
	/// </summary>
	public interface IContextMenuItem
	{
		/// <summary>Fills the menu with the item's commands; false when the item has none to offer.</summary>
		bool SetContextMenu(GridBase grid, ContextMenu menu);
	}
}
