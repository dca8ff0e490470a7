/*
 * Disposable contract for a hardware plugin that can be started and stopped, raises
 * OnNewHardwareConnected, is told the configured devices, and builds the DriverConfiguration sent
 * when a device is added.
 */
using System;
using System.Collections.Generic;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    public interface IPluginProxy : IDisposable
    {
        event EventHandler<NewHardwareEventArgs> OnNewHardwareConnected;

        HardwareMonitorStatus NotifiedStatus { get; }

        string DriverID {get;}

        string DriverBinaryName { set; get;}

        HardwareMonitorStatus Status { get; }

        void Start();
        void Stop();

        DriverConfiguration SendFullConfiguration( string moduleID, string autoconfigurationID );

        void UpdateListOfConfiguredDevices(IList<DriverInstanceInfo> configuredDevices);
    }
}
