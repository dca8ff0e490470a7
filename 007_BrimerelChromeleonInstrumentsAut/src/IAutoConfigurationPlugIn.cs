using System;
using System.Collections.Generic;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    /// <summary>
    /// The contract of a driver's auto-configuration plug-in: it watches for its hardware, reports
    /// newly connected devices and its monitoring status, and gives the driver configuration for a
    /// device when the service adds it to an instrument.
    /// </summary>
    public interface IAutoConfigurationPlugIn
    {
        event EventHandler<NewHardwareEventArgs> OnNewHardwareConnected;

        event EventHandler<HardwareMonitorStatusEventArgs> OnMonitorStatusUpdate;

        string DriverID { get; }

        HardwareMonitorStatus Status { get; }

        void Start();

        void Stop();

        void UpdateListOfConfiguredDevices(IList<DriverInstanceInfo> configuredDevices);

        DriverConfiguration SendFullConfiguration(string moduleID, string autoconfigurationID);
    }

    public enum HardwareMonitorStatus
    {
        Stopped,
        Running
    }

    public class HardwareMonitorStatusEventArgs : EventArgs
    {
        public HardwareMonitorStatusEventArgs(HardwareMonitorStatus status)
        {
            Status = status;
        }

        public HardwareMonitorStatus Status { get; }
    }

    /// <summary>A device a plug-in found.</summary>
    public class NewHardwareEventArgs : EventArgs
    {
        public NewHardwareEventArgs(string driverID, string moduleID, string autoConfigurationID, bool isDDKDriver, string hardwareName)
        {
            DriverID = driverID;
            ModuleID = moduleID;
            AutoConfigurationID = autoConfigurationID;
            IsDDKDriver = isDDKDriver;
            HardwareName = hardwareName;
        }

        public string DriverID { get; }
        public string ModuleID { get; }
        public string AutoConfigurationID { get; }
        public bool IsDDKDriver { get; }
        public string HardwareName { get; }
    }

    /// <summary>
    /// The configuration of a driver instance to add: the DDK configuration XML for a DDK driver,
    /// else the driver's DLL name and its native configuration.
    /// </summary>
    public class DriverConfiguration
    {
        public DriverConfiguration(string driverInstanceName, string ddkConfiguration)
        {
            DriverInstanceName = driverInstanceName;
            DDKConfiguration = ddkConfiguration;
            IsDDKConfig = true;
        }

        public DriverConfiguration(string driverInstanceName, string dllName, byte[] nativeConfiguration)
        {
            DriverInstanceName = driverInstanceName;
            DLLName = dllName;
            NativeConfiguration = nativeConfiguration;
        }

        public string DriverInstanceName { get; }
        public bool IsDDKConfig { get; }
        public string DDKConfiguration { get; }
        public string DLLName { get; }
        public byte[] NativeConfiguration { get; }
    }

    /// <summary>
    /// A configured driver instance as the real-time kernel reports it: the instruments that hold it
    /// and, at the same positions, the auto-configuration id it has in each.
    /// </summary>
    public class DriverInstanceInfo
    {
        public DriverInstanceInfo(string driverID, string moduleID, IDictionary<string, string> instrumentNamesAndAutoconfigIds, bool isInitialized)
        {
            DriverID = driverID;
            ModuleID = moduleID;
            InstrumentNames = new List<string>(instrumentNamesAndAutoconfigIds.Keys);
            AutoconfigIDs = new List<string>(instrumentNamesAndAutoconfigIds.Values);
            IsInitialized = isInitialized;
        }

        public string DriverID { get; }
        public string ModuleID { get; }
        public IList<string> InstrumentNames { get; }
        public IList<string> AutoconfigIDs { get; }
        public bool IsInitialized { get; }
    }
}
