using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Brimerel.Automation.Motion.Devices.UpgradeLogic
{
    /// <summary>
    /// One Charger release (ChargerMaintenance.Assets/Charger_&lt;version&gt;.xml): for each module
    /// its bus address, type, firmware version and Intel-HEX image (relative to the assets
    /// folder), and the settings it must hold.
    /// </summary>
    [XmlRoot("MoverConfiguration")]
    public class MoverConfiguration
    {
        [XmlAttribute] public string Version;

        [XmlElement("Module")]
        public List<ModuleConfiguration> Modules = new List<ModuleConfiguration>();
    }

    public class ModuleConfiguration
    {
        [XmlAttribute] public int Address;
        [XmlAttribute] public string Type;
        [XmlAttribute] public string Version;
        [XmlAttribute] public string Firmware;

        [XmlElement("Setting")]
        public List<ModuleSetting> Settings = new List<ModuleSetting>();
    }

    public class ModuleSetting
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public float Value;
    }

    /// <summary>What the check found for one module of the configuration.</summary>
    public class ModuleVersionInfo
    {
        public int Address { get; set; }
        public string ModuleType { get; set; }
        public string CurrentVersion { get; set; }
        public string RequiredVersion { get; set; }
        public bool WasDetected { get; set; }
        public bool HasCorrectVersion { get; set; }
        public bool HasCorrectSettings { get; set; }
    }
}
