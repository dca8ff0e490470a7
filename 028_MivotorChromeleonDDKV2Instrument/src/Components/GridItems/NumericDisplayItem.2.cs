namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GridItems
{
	using System.Windows.Forms;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents;

	using Syncfusion.Windows.Forms.Grid;
	using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
	using Mivotor.Chromeleon.DDK.V2.Symbols;
	using Syncfusion.Windows.Forms;
	using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

	/// <summary>
	/// Event handler for the value changed event.
	/// </summary>
	/// <param name="value">New changed value.</param>
    internal delegate void NumericDisplayItemValueChangedEvent(double? value, RampItem ri);
}
