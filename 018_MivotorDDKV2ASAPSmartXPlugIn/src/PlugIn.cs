using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;

namespace Mivotor.DDK.V2.ASAP.SmartXPlugIn
{
	/// <summary>
	/// Sets up the smart startup of the ASAP autosampler when the method editor opens the wizard.
	/// </summary>
	[DriverID("ASAP")]
	public class PlugIn : IInitSmartXPlugIn
	{
		public void Initialize(ISmartXPlugIn plugIn)
		{
			// The startup registers its nodes and tasks with plugIn; nothing else keeps it.
			new SmartStartup(plugIn, plugIn.Symbol);
		}
	}
}
