using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;

namespace Mivotor.DDK.V2.ED.SmartXPlugIn
{
  /// <summary>
  /// Create the SmartX to create acquisition startup and shutdown step.
  /// </summary>
  [DriverID("ED-3000")]
  [DriverID("ED-5000")]
  [DriverID("ED-6000")]
  [DriverID("ICS-4000-ED")]
  [DriverID("Integrion-ED")]
  [DriverID("ICS_Ser_ED")]
  public class PlugIn : IInitSmartXPlugIn
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PlugIn"/> class.
    /// </summary>
    public PlugIn()
    {
    }

    /// <summary>
    /// Called by <see cref="ISmartXPlugIn"/> when the method editor is opened.
    /// </summary>
    /// <param name="plugIn">The <see cref="ISmartXPlugIn"/>, which is of a certain <see cref="DriverIDAttribute"/>.</param>
    public void Initialize(ISmartXPlugIn plugIn)
    {
      // Neither instance is kept here, so any lasting effect must come from what their
      // constructors do with plugIn.
      new EDStartup(plugIn, plugIn.Symbol);
      new EDShutdown(plugIn);
    }
  }
}
