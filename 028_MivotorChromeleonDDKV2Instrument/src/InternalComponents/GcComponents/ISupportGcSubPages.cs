namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
	using System.Collections.Generic;

    /// <summary>
    /// Interface for sub page.
    /// </summary>
	public interface ISupportGcSubPages
	{
		/// <summary>
		/// Add sub page.
		/// </summary>
		/// <param name="subPage">Sub page.</param>
		void AddSubPages(IGcPage subPage);

		/// <summary>
		/// get sub pages.
		/// </summary>
		IList<IGcPage> SubPages { get; }
	}
}
