// Own missing code of the driver's shared assembly (namespace Evnolio.Chromeleon.Fluspeed.Shared):
// the configuration the driver is given as XML (pump connection, names, units, input ports,
// channels, home trigger) and the helper that reads and writes it.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evnolio.Rheos.Driver;

namespace Evnolio.Chromeleon.Fluspeed.Shared
{
    /// <summary>How the pump is reached: its id (port, address) and the kind of link.</summary>
    public class ConnectionInfo
    {
        public string Id { get; set; }

        [XmlIgnore]
        public CommType CommType { get; set; } = new CommType(CommTypeCode.Serial);

        /// <summary>The comm type as the XML holds it.</summary>
        [XmlElement("CommType")]
        public CommTypeCode CommTypeCode { get { return CommType.Code; } set { CommType = new CommType(value); } }
    }

    /// <summary>What the pump can do, as read from it.</summary>
    public class HardwareCapabilities
    {
        public double MinSupportedFlowRate { get; set; }
        public double MaxSupportedFlowRate { get; set; }
        /// <summary>In bar.</summary>
        public double MaxSupportedPressure { get; set; }
        public int DigInCount { get; set; }
        public int DigOutCount { get; set; }

        [XmlIgnore]
        public PumpType PumpType { get; set; } = new PumpType(PumpTypeCode.Lpg3400Xrs);

        [XmlElement("PumpType")]
        public PumpTypeCode PumpTypeCode { get { return PumpType.Code; } set { PumpType = new PumpType(value); } }
    }

    public class DeviceInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
        public HardwareCapabilities HardwareCapabilities { get; set; } = new HardwareCapabilities();
    }

    /// <summary>A digital input of the pump that gets its own device when enabled.</summary>
    public class InputPort
    {
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public int Index { get; set; }
    }

    /// <summary>A data channel of the driver (the pressure channel).</summary>
    public class Channel
    {
        public string Id { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
        /// <summary>The physical quantity of the signal.</summary>
        public string Type { get; set; }
    }

    public class ConfigurationSettings
    {
        public DeviceInfo DeviceInfo { get; set; } = new DeviceInfo();
        public string PumpModuleDeviceName { get; set; }
        public string PumpDeviceName { get; set; }
        /// <summary>The unit pressures are shown in: bar, psi or MPa.</summary>
        public string PressureUnits { get; set; }
        public string SolventAName { get; set; }
        public string SolventBName { get; set; }
        public string SolventCName { get; set; }
        public string SolventDName { get; set; }
        public List<InputPort> InputPorts { get; set; } = new List<InputPort>();
        public List<Channel> Channels { get; set; } = new List<Channel>();
        public bool UseHomeTriggerSignal { get; set; }

        [XmlIgnore]
        public TimeSpan HomeTriggerSignalDuration { get; set; }

        /// <summary>The home trigger duration in seconds, as the XML holds it.</summary>
        [XmlElement("HomeTriggerSignalDuration")]
        public double HomeTriggerSignalDurationSeconds
        {
            get { return HomeTriggerSignalDuration.TotalSeconds; }
            set { HomeTriggerSignalDuration = TimeSpan.FromSeconds(value); }
        }
    }

    public static class ConfigurationSettingsHelper
    {
        /// <summary>The configuration of a new pump: serial port, module "PumpModule" with pump "Pump", bar, two inputs, the pressure channel.</summary>
        public static ConfigurationSettings GetDefaultConfigurationSettings()
        {
            ConfigurationSettings settings = new ConfigurationSettings
            {
                PumpModuleDeviceName = "PumpModule",
                PumpDeviceName = "Pump",
                PressureUnits = "bar",
                SolventAName = "Solvent A",
                SolventBName = "Solvent B",
                SolventCName = "Solvent C",
                SolventDName = "Solvent D",
                UseHomeTriggerSignal = false,
                HomeTriggerSignalDuration = TimeSpan.FromSeconds(0.5),
            };
            settings.DeviceInfo.ConnectionInfo.Id = "/dev/ttyUSB0";
            settings.DeviceInfo.HardwareCapabilities.MinSupportedFlowRate = 0.001;
            settings.DeviceInfo.HardwareCapabilities.MaxSupportedFlowRate = 10.0;
            settings.DeviceInfo.HardwareCapabilities.MaxSupportedPressure = 1000.0;
            settings.DeviceInfo.HardwareCapabilities.DigInCount = 4;
            settings.DeviceInfo.HardwareCapabilities.DigOutCount = 4;
            settings.InputPorts.Add(new InputPort { Enabled = true, Name = "Input1", Index = 1 });
            settings.InputPorts.Add(new InputPort { Enabled = false, Name = "Input3", Index = 3 });
            settings.Channels.Add(new Channel { Id = Definitions.PressureChannelId, Enabled = true, Name = "Pump_Pressure", Type = "Pressure" });
            return settings;
        }

        public static string DefaultConfigurationXml => ObjectSerializer.Serialize(GetDefaultConfigurationSettings());

        /// <summary>The settings held by the XML; a missing or unreadable document throws.</summary>
        public static ConfigurationSettings LoadConfigurationSettings(string xml) => ObjectSerializer.Deserialize<ConfigurationSettings>(xml);

        /// <summary>The XML of the settings, replacing the settings held by the previous document.</summary>
        public static string SaveConfigurationSettings(string xml, ConfigurationSettings settings) => ObjectSerializer.Serialize(settings);
    }
}
