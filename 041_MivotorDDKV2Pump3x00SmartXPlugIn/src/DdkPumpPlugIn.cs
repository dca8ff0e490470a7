/*
 * Registers one plug-in for the listed pump driver IDs. On initialization it gathers the flow
 * devices of the pump module and builds smart-startup wrappers for them plus a startup module for
 * the whole pump symbol, then builds shutdown wrappers for the same devices. ToList runs the lazy
 * flow-device query once, so the startup and shutdown wrappers are built from the same snapshot of
 * devices.
 */
using System.Linq;

using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
    [DriverID( "Mivotor.PumpISO3100SD" )]
    [DriverID( "Mivotor.PumpISO3100BM" )]
    [DriverID( "Mivotor.PumpHPG3X00SD" )]
    [DriverID( "Mivotor.PumpHPG3X00RS" )]
    [DriverID( "Mivotor.PumpLPG3X00SD" )]
    [DriverID( "Mivotor.PumpLPG3X00RS" )]
    [DriverID( "Mivotor.PumpLPG3X00BM" )]
    [DriverID( "Mivotor.PumpDGP3X00SD" )]
    [DriverID( "Mivotor.PumpDGP3X00RS" )]
    [DriverID( "Mivotor.PumpDGP3X00BM" )]
    [DriverID( "Mivotor.PumpHPG3200BX" )]
    [DriverID( "Brimerel.Vanquish.QuaternaryPump" )]
    [DriverID( "Brimerel.Vanquish.DualPump" )]
    [DriverID( "Brimerel.Vanquish.IsocraticPump" )]
    public class DdkPumpPlugIn : IInitSmartXPlugIn
    {
        public void Initialize( ISmartXPlugIn plugIn )
        {
            var flowDevices = PlugInCommon.GetFlowDevicesFromPumpModule( plugIn.Symbol ).ToList();

            var startupFlowDevices = PlugInCommon.CreateStartupFlowDevices( plugIn, flowDevices );

            // The module instance is not kept, and only its construction is used here.
            new SmartStartupModule( plugIn, plugIn.Symbol, startupFlowDevices );

            // The returned shutdown list is discarded, so only constructing the wrappers matters.
            PlugInCommon.CreateShutdownFlowDevices( plugIn, flowDevices );
        }
    }
}
