namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{

	using System.Drawing;

	/// <summary>
	/// Interface for iconable item.
	/// </summary>
	/// <see cref="InstrumentMethodWizardStep"/>
	public interface IIconableItem
	{
		/// <summary>
		/// Gets Icon.
		/// </summary>
		Icon Icon { get; }
	}
}
