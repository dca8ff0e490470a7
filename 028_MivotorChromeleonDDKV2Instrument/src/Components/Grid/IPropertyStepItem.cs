namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

	/// <summary>
	/// Represents interface for PropertyStepItem.
	/// </summary>
	public interface IPropertyStepItem
	{
		/// <summary>
		/// Update property step item with new value.
		/// </summary>
		/// <param name="manager">Gridstyle manager.</param>
		/// <param name="time">Time.</param>
		/// <param name="property">Changed property.</param>
		void Update(GridDataManager manager, double time, IProperty property);

		/// <summary>
		/// Removes property step item from not persisted storage (from GridDataManager).
		/// </summary>
		void Remove();

		/// <summary>
		/// Overload of Update that takes no changed property, so callers only pass the grid data
		/// manager and the step time.
		/// </summary>
		void Update(GridDataManager manager, double time);
	}
}
