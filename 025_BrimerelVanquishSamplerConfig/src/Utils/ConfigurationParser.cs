using System;
using System.Globalization;
using System.Xml;

namespace Brimerel.Vanquish.Utils
{
    /// <summary>
    /// Reads and holds a driver's configuration XML:
    /// Configuration/Driver/{Parameter[@name], Communication/Parameter[@name], Device[@name]/Parameter[@name]}.
    /// The nodes handed out belong to the held document, so writing a node's text changes XML.
    /// </summary>
    public class ConfigurationParser
    {
        public const string STR_GetConfig = "GetConfig";
        public const string STR_SendReceiveResponse = "SendReceiveResponse";
        public const string STR_Error = "Error";
        public const string STR_TempControl = "TemperatureControl";
        public const string STR_BarcodeReader = "BarcodeReaderInstalled";
        public const string STR_ModelID = "ModelID";
        public const string STR_MainDevice = "MainDevice";
        public const string STR_UsbAdress = "USBAdress";
        public const string STR_Subtype = "Subtype";

        protected readonly XmlDocument m_Document = new XmlDocument();

        public ConfigurationParser(string xml)
        {
            m_Document.LoadXml(xml);
        }

        public string XML => m_Document.OuterXml;

        protected XmlNode Driver => m_Document.SelectSingleNode("/Configuration/Driver");

        public XmlNode GetDriverParameterNode(string name) => Driver.SelectSingleNode(Parameter(name));

        public XmlNode GetCommunicationParameterNode(string name) => Driver.SelectSingleNode("Communication/" + Parameter(name));

        public XmlNode GetDeviceParameterNode(string device, string name) => Driver.SelectSingleNode(Device(device) + "/" + Parameter(name));

        public string DriverParameter(string name, string defaultValue) => Text(GetDriverParameterNode(name), defaultValue);

        public string CommunicationParameter(string name, string defaultValue) => Text(GetCommunicationParameterNode(name), defaultValue);

        public string DeviceParameter(string device, string name, string defaultValue) => Text(GetDeviceParameterNode(device, name), defaultValue);

        /// <summary>The device parameter as a whole number; defaultValue when it is missing or no number.</summary>
        public int IntDeviceParameter(string device, string name, int defaultValue)
        {
            int value;
            return int.TryParse(DeviceParameter(device, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>A Parameter child of any node (a relay, an input).</summary>
        public string NodeParameter(XmlNode node, string name, string defaultValue) => Text(node.SelectSingleNode(Parameter(name)), defaultValue);

        /// <summary>A True/False Parameter child of any node; defaultValue when it is missing or no flag.</summary>
        public bool FlagNodeParameter(XmlNode node, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(NodeParameter(node, name, null), out value) ? value : defaultValue;
        }

        /// <summary>A node marked hidden="true" is shown only in debug mode.</summary>
        public bool IsHidden(XmlNode node) =>
            string.Equals((node.Attributes?.GetNamedItem("hidden") as XmlAttribute)?.Value, "true", StringComparison.OrdinalIgnoreCase);

        public string GetDeviceName(string device) => DeviceParameter(device, "Device Name", "");

        protected static string Parameter(string name) => "Parameter[@name=\"" + name + "\"]";

        protected static string Device(string name) => "Device[@name=\"" + name + "\"]";

        static string Text(XmlNode node, string defaultValue) => node == null ? defaultValue : node.InnerText;
    }
}
