using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;

namespace TRACE1110Utils
{
    /// <summary>
    /// Each call reloads the one shared XmlDocument, so do not share an instance across threads.
    /// </summary>
    public class ConfigHelper
    {
        private readonly XmlDocument m_XmlDoc;
        /// <summary>
        /// Needs a Configuration root with a Driver child; the first Device with this name wins.
        /// </summary>
        private const string m_XPathConfigNode = @"Configuration/Driver/Device[@name=""Brimerel TRACE 1110 GC""]";

        public ConfigHelper()
        {
            m_XmlDoc = new XmlDocument();
            // With no resolver, loading never fetches external DTDs or entities.
            m_XmlDoc.XmlResolver = null;
        }

        /// <summary>
        /// Null or empty configurationString returns the serialized config alone; otherwise the
        /// whole document, with the device node's contents replaced.
        /// </summary>
        public string SetConfiguration(string configurationString, TRACE1110Config config)
        {
            try
            {
                string serializedConfig = XmlSerializerDeserializer.Serialize(config);

                //If we do not have config string, return
                if (string.IsNullOrEmpty(configurationString))
                    return serializedConfig;

                //Step 1: Load full config string
                m_XmlDoc.LoadXml(configurationString);

                //Step 2: create xml for new config
                XmlDocument xmlDocToReplace = new XmlDocument();
                // Taking the root's OuterXml also drops any XML declaration, which the InnerXml
                // setter would reject inside an element.
                xmlDocToReplace.LoadXml(serializedConfig);

                //The XML that we generate above may have a prefix NS# for various namespaces.  We want to strip it out before we set the inner XML.
                serializedConfig = xmlDocToReplace.DocumentElement.OuterXml;

                //Step 3: Replace configuration node with new configuration
                m_XmlDoc.SelectSingleNode(m_XPathConfigNode).InnerXml = serializedConfig;

                //Step 3: return final config xml
                return m_XmlDoc.InnerXml;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null when the device node is absent; null, empty or malformed XML throws.
        /// </summary>
        public TRACE1110Config ExtractConfiguration(string configurationString)
        {
            try
            {
                //Step 1: Load config string
                m_XmlDoc.LoadXml(configurationString);

                //Step 2: Select "Brimerel TRACE 1110 GC" device node
                var node = m_XmlDoc.SelectSingleNode(m_XPathConfigNode);

                //Step 3: Extract inner xml and return deserialized config 
                return node != null ? XmlSerializerDeserializer.Deserialize<TRACE1110Config>(node.InnerXml) : null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public string SerializeConfiguration(TRACE1110Config config)
        {
            try
            {
                return XmlSerializerDeserializer.Serialize(config);
            }
            catch (Exception )
            {
                throw;
            }
        }

        /// <summary>
        /// CustomConfiguration.xml beside this library overrides the DefaultConfig.xml resource in
        /// type's assembly and namespace. Failures are traced and rethrown.
        /// </summary>
        public TRACE1110Config GetDefaultConfiguration(Type type, out string defaultConfigString)
        {
            //Reads a default configuration xml file
            try
            {
                //Step 1: Get config string from xml file
                var customConfigurationPath = GetPathOfXmlFromDriverDirectory(@"CustomConfiguration.xml");
                string xml;
                if (!string.IsNullOrEmpty(customConfigurationPath) && File.Exists(customConfigurationPath))
                {
                    xml = File.ReadAllText(customConfigurationPath);
                }
                else
                {
                    using (var stream = type.Assembly.GetManifestResourceStream(type.Namespace + @".DefaultConfig.xml"))
                    using (var reader = new StreamReader(stream))
                    {
                        xml = reader.ReadToEnd();
                    }
                }

                //Step 2: Load config string
                m_XmlDoc.LoadXml(xml);
                // Holds the whole document, set only once it parses.
                defaultConfigString = xml;

                //Step 3: Select "Brimerel TRACE 1110 GC" device node
                return
                    XmlSerializerDeserializer.Deserialize<TRACE1110Config>(
                        m_XmlDoc.SelectSingleNode(m_XPathConfigNode).InnerXml);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"TRACE1110Driver: Unable to read XML - " + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Returns an empty string on error or when the assembly has no file location, so the
        /// caller uses the embedded resource.
        /// </summary>
        private string GetPathOfXmlFromDriverDirectory(string xmlFileName)
        {
            // This method is used to get the Driver DLL directory and then create the xml filename.
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                if (assembly != null)
                {
                    if (string.IsNullOrEmpty(assembly.Location))
                        return string.Empty;

                    var xmlDirectory = Path.GetDirectoryName(assembly.Location); //driverdll location
                    if (string.IsNullOrEmpty(xmlFileName))
                        return xmlDirectory;

                    return xmlDirectory + Path.DirectorySeparatorChar + xmlFileName;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"ConfigHelper: Exception in GetPathOfXmlFromDriverDirectory. Msg: " + ex.Message +
                                Environment.NewLine + ex.StackTrace);
                return string.Empty;
            }
        }
    }
}
