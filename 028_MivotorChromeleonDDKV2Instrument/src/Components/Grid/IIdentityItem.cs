using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	/// <summary>
	/// Interface for identity item.
	/// </summary>
	public interface IIdentityItem : IVirtualItem
	{
		/// <summary>
		/// Compare two item.
		/// </summary>
		/// <param name="item">Object for compare.</param>
		/// <returns>Integer value.</returns>
		int Compare(IIdentityItem item);

		/// <summary>
		/// Commit...
		/// </summary>
		void Commit(GridDataManager data);

		/// <summary>
		/// Roll back.
		/// </summary>
		bool RollBack();
	}
}
