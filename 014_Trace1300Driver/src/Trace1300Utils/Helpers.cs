// The configuration helpers of the TRACE 1300 (namespace Trace1300Utils): reading the configuration
// from the instrument configuration XML (or the default one), listing its modules, the
// configuration dialog's request envelope and the autosampler routing protocol passed through the GC.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using GcUtils.ConfigurationHelper;

namespace Trace1300Utils
{
    public enum ErrorCode { None, NotConnected, LostConnection, InvalidRequest, RequestTooLong, Scheduled, CoolDown, Exception }

    public enum SendReceiveRequestType { GetDemoFiles, LanTest, GetConfigFromGc, SendConfigToGc }

    /// <summary>XML of an object without namespaces and without indenting.</summary>
    internal static class XmlText
    {
        public static string Serialize<T>(T value)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            using (StringWriter writer = new StringWriter())
            using (XmlWriter xml = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false }))
            {
                new XmlSerializer(typeof(T)).Serialize(xml, value, ns);
                xml.Flush();
                return writer.ToString();
            }
        }

        public static T Deserialize<T>(string text)
        {
            using (StringReader reader = new StringReader(text))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    /// <summary>Reads the TRACE 1300 configuration from the device node of the instrument configuration XML.</summary>
    public class ConfigHelper
    {
        /// <summary>The driver's node: Configuration/Driver/Device[@name="TRACE 1300 Series GC"].</summary>
        public const string DeviceName = "TRACE 1300 Series GC";
        private const string XPathConfigNode = "Configuration/Driver/Device[@name=\"" + DeviceName + "\"]";

        /// <summary>The configuration of the device node; null when the XML has no such node.</summary>
        public Trace1300Config ExtractConfiguration(string configurationString)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(configurationString);
            XmlNode node = doc.SelectSingleNode(XPathConfigNode);
            return node != null ? XmlText.Deserialize<Trace1300Config>(node.InnerXml) : null;
        }

        /// <summary>The configuration XML with the device node's content replaced by the configuration.</summary>
        public string SetConfiguration(string configurationString, Trace1300Config config)
        {
            string serialized = XmlText.Serialize(config);
            if (string.IsNullOrEmpty(configurationString))
                return serialized;
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(configurationString);
            doc.SelectSingleNode(XPathConfigNode).InnerXml = serialized;
            return doc.InnerXml;
        }

        /// <summary>
        /// CustomConfiguration.xml beside this assembly, else the resource &lt;namespace of type&gt;.DefaultConfig.xml
        /// of type's assembly: the whole XML (out) and the configuration of its device node.
        /// </summary>
        public Trace1300Config GetDefaultConfiguration(Type type, out string defaultConfigString)
        {
            string xml;
            string custom = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? ".", "CustomConfiguration.xml");
            if (File.Exists(custom))
                xml = File.ReadAllText(custom);
            else
            {
                using (Stream stream = type.Assembly.GetManifestResourceStream(type.Namespace + ".DefaultConfig.xml"))
                {
                    if (stream == null)
                        throw new FileNotFoundException("The default configuration " + type.Namespace + ".DefaultConfig.xml is missing.");
                    using (StreamReader reader = new StreamReader(stream))
                        xml = reader.ReadToEnd();
                }
            }
            Trace1300Config config = ExtractConfiguration(xml);
            if (config == null)
                throw new InvalidDataException("The default configuration has no device node " + DeviceName + ".");
            defaultConfigString = xml;
            return config;
        }

        /// <summary>All modules of the configuration (only the used ones when inUseOnly): inlets, detectors, columns, oven, heaters, aux modules, valve oven, relays.</summary>
        public List<ModuleConfig> GetModulesFromConfiguration(Trace1300Config config, bool inUseOnly)
        {
            List<ModuleConfig> modules = new List<ModuleConfig>();
            if (config == null)
                return modules;
            void Add(IEnumerable<ModuleConfig> list)
            {
                if (list == null)
                    return;
                foreach (ModuleConfig m in list)
                    if (m != null && (!inUseOnly || m.IsUsed))
                        modules.Add(m);
            }
            Add(config.InstalledInletConfigs);
            Add(config.InstalledDetectorConfigs);
            Add(config.InstalledColumnConfigs);
            if (config.OvenConfig != null)
                Add(new ModuleConfig[] { config.OvenConfig });
            Add(config.InstalledAuxTempConfigs);
            Add(config.InstalledAuxModuleConfigs);
            if (config.ValveOvenConfig != null)
                Add(new ModuleConfig[] { config.ValveOvenConfig });
            Add(config.InstalledRelayConfigs);
            return modules;
        }
    }

    /// <summary>A request of the configuration dialog to the driver and the driver's answer in the same object.</summary>
    [Serializable]
    public class SendReceiveRequest
    {
        public SendReceiveRequestType RequestType { get; set; }
        public bool Success { get; set; }
        /// <summary>Why the request failed (e.g. "UnknownRequest", "EmptyInputConfiguration").</summary>
        public string ErrorId { get; set; }
        public Trace1300Config Config { get; set; }
        public List<string> DemoFileNames { get; set; }
    }

    public class SendReceiveHelper
    {
        public string Serialize(SendReceiveRequest request) => XmlText.Serialize(request);

        public SendReceiveRequest Deserialize(string text) => XmlText.Deserialize<SendReceiveRequest>(text);
    }

    /// <summary>
    /// A message between an autosampler driver and the GC's pass-through port: a request (Data,
    /// optional RequestId for an answer later), an answer, an error, or the GC's connection and run state.
    /// </summary>
    [Serializable]
    public class AsRoutingProtocol
    {
        public AsRoutingProtocol() { }

        public AsRoutingProtocol(bool success, string data) { Success = success; Data = data; }

        public AsRoutingProtocol(ErrorCode error) { Success = false; Error = error; }

        public AsRoutingProtocol(Exception ex) { Success = false; Error = ErrorCode.Exception; Data = ex.Message; }

        public AsRoutingProtocol(ConnectionStatus status) { Success = status == ConnectionStatus.Ok; Status = status; }

        public bool Success { get; set; }
        public string Data { get; set; }
        public string RequestId { get; set; }
        public ErrorCode Error { get; set; }
        public ConnectionStatus Status { get; set; }
        public bool GcIsRunning { get; set; }

        public string Serialize() => XmlText.Serialize(this);

        /// <summary>The message of the text; null when the text is not one.</summary>
        public static AsRoutingProtocol Deserialize(string text)
        {
            try
            {
                return XmlText.Deserialize<AsRoutingProtocol>(text);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
