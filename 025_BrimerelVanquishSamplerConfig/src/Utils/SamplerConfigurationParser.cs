using System;
using System.Xml;

namespace Brimerel.Vanquish.Utils
{
    /// <summary>
    /// The autosampler's configuration: devices MainDevice, Sampler1, Sampler2 (the injection
    /// units) and Charger (with its own Communication), relays Driver/Relays/Relay[@name] and
    /// inputs Driver/Inputs/Input[@name], each with Parameters Name and Enabled.
    /// </summary>
    public class SamplerConfigurationParser : ConfigurationParser
    {
        public SamplerConfigurationParser(string xml) : base(xml)
        {
        }

        /// <summary>The configuration the driver hands out before the first setup.</summary>
        public bool IsDefaultConfiguration => Flag(DriverParameter("Default Config", "false"));

        public bool IsDemoMode => Flag(DriverParameter("Demo Mode", "false"));

        public string USBAddress => CommunicationParameter("Address", "");

        public bool ChargerEnabled => Flag(GetChargerNode("Enabled")?.InnerText);

        public string ChargerCOMPort => GetChargerCommunicationNode("Port")?.InnerText ?? "";

        public bool HasTemperatureControl => Flag(DeviceParameter(STR_MainDevice, STR_TempControl, "false"));

        public bool HasBarcodeReader => Flag(DeviceParameter(STR_MainDevice, "BarcodeSupport", "false"));

        /// <summary>Injection units of the configured model (Subtype).</summary>
        public int NumberOfInjectionUnits
        {
            get
            {
                string subtype = DriverParameter(STR_Subtype, "").Replace('-', '_');
                return GetNoOfInjectionUnits(Enum.IsDefined(typeof(VAS_ModelIDs), subtype)
                    ? (VAS_ModelIDs)Enum.Parse(typeof(VAS_ModelIDs), subtype) : VAS_ModelIDs.Undefined);
            }
        }

        /// <summary>The dual samplers have two injection units, every other model one.</summary>
        public int GetNoOfInjectionUnits(VAS_ModelIDs model) => model == VAS_ModelIDs.VHS || model == VAS_ModelIDs.VCT ? 2 : 1;

        public XmlNode GetChargerNode(string name) => GetDeviceParameterNode("Charger", name);

        public XmlNode GetChargerCommunicationNode(string name) => Driver.SelectSingleNode(Device("Charger") + "/Communication/" + Parameter(name));

        /// <summary>The instruments (bit mask) a unit serves; 0 when not given.</summary>
        public long GetDeviceInstrumentMap(string device)
        {
            long map;
            return long.TryParse(DeviceParameter(device, "Instruments", "0"), out map) ? map : 0;
        }

        public XmlNode GetPumpStrokeSyncPortNode(string device) => GetDeviceParameterNode(device, "Pump Stroke Sync Port");

        public XmlNodeList GetRelayNodeList() => Driver.SelectNodes("Relays/Relay");

        public XmlNodeList GetInputNodeList() => Driver.SelectNodes("Inputs/Input");

        /// <summary>The relay with that id (its name attribute) is enabled.</summary>
        public bool RelayEnabled(string relayId)
        {
            XmlNode relay = Driver.SelectSingleNode("Relays/Relay[@name=\"" + relayId + "\"]");
            return relay != null && FlagNodeParameter(relay, "Enabled", false);
        }

        static bool Flag(string text)
        {
            bool value;
            return bool.TryParse(text, out value) && value;
        }
    }
}
