/*
 * Initializes smart startup and shutdown for the listed older pump driver IDs in the same order as
 * the newer plug-in. Here the lazy flow-device sequence is not copied to a list, so each of the
 * two Create calls enumerates the module's children on its own.
 */
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
    [DriverID( "ISO-3100A" )]
    [DriverID( "LPG-3x00" )]
    [DriverID( "LPG-3400A" )]
    [DriverID( "HPG-3200" )]
    [DriverID( "HPG-3400" )]
    [DriverID( "HPG-3200P" )]
    [DriverID( "DGP-3600A" )]
    public class LegacyPumpPlugIn : IInitSmartXPlugIn
    {
        public void Initialize( ISmartXPlugIn plugIn )
        {
            var flowDevices = PlugInCommon.GetFlowDevicesFromPumpModule( plugIn.Symbol );

            var startupFlowDevices = PlugInCommon.CreateStartupFlowDevices( plugIn, flowDevices );

            new SmartStartupModule( plugIn, plugIn.Symbol, startupFlowDevices );

            PlugInCommon.CreateShutdownFlowDevices( plugIn, flowDevices );
        }
    }
}
