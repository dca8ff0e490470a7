/*
 * Operations the decision engine calls to place a new device, and the state it reads.
 * ConfiguredDevices drives each decision, while the two flags report whether that list may be
 * stale and whether all devices are initialized.
 */
using System.Collections.Generic;

using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.RTK_Communication;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.DecisionEngine
{
    public interface IReconfigurationActions
    {
        void AddNewInstrumentAndDriver( NewHardware newHardware );
        void AddNewDriverToInstrument(NewHardware newHardware, string InstrumentName);
        void ManualConfigurationRequired( string hardwareName );

        IList<DriverInstanceInfo> ConfiguredDevices{get;}
        bool IsConfiguredDeviceListOutdated{get;}
        bool AreDevicesFullyInitialized { get; }
    }
}
