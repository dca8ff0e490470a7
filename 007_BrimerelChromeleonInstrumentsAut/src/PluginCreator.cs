/*
 * Turns one enumeration XML node into a plugin proxy. The node's DriverPath and Name children give
 * the assembly file, and its Class or ItemClass child names the type to create. The object is
 * created by reflection and wrapped in a PluginProxy only if it implements
 * IAutoConfigurationPlugIn. Any failure, including a missing child node, is logged and returns
 * null, which the caller skips.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using log4net;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    public class PluginCreator : IPluginCreator
    {
        private ILog _log;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="log"></param>
        public PluginCreator(ILog log)
        {
            _log = log;
        }

        /// <summary>
        /// Create instance of driver
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public IPluginProxy CreateInstance(XmlNode node)
        {
            try
            {
                string pluginAssemblyFilename = Path.Combine(DriverPath(node), Name(node));
                _log.Info("Loading: " + pluginAssemblyFilename);

                // Example: DriverPath Drivers and Name X.dll combine to Drivers\X.dll, which is
                // loaded and searched for the type named in the node.
                return CreateInstance(pluginAssemblyFilename, ItemClass(node));
            }
            catch (XmlException ex)
            {
                _log.Error("HardwareMonitoring.CreateInstance", ex);
                return null;
            }
            catch (Exception ex)
            {
                _log.Error("HardwareMonitoring.CreateInstance", ex);
                return null;
            }
        }

        private static string DriverPath(XmlNode node)
        {
            return node.SelectSingleNode("DriverPath").InnerText;
        }
        private static string Name(XmlNode node)
        {
            return node.SelectSingleNode("Name").InnerText;
        }
        private static string ItemClass(XmlNode node)
        {
            // The XPath union matches either element name and returns the first match in document
            // order.
            return node.SelectSingleNode("Class|ItemClass").InnerText;
        }

        private IPluginProxy CreateInstance(string assemblyPath, string itemClass)
        {
            // LoadFrom throws, rather than returning null, when the file is missing or invalid;
            // the public CreateInstance catches that and returns null.
            Assembly assembly = Assembly.LoadFrom(assemblyPath);

            if (assembly == null)
            {
                _log.Error("Fail: Assembly.LoadFrom(" + assemblyPath + ") returned null.");
                return null;
            }

            // Needs the full type name. It returns null when the assembly has no such type.
            object obj = assembly.CreateInstance(itemClass);
            if (obj != null && obj is IAutoConfigurationPlugIn)
            {
                _log.Info("HardwareMonitoring.CreateInstance: " + itemClass + " loaded successfully");
                return new PluginProxy(obj as IAutoConfigurationPlugIn);
            }

            // Also reached when an object is created but does not implement the plugin interface.
            _log.Error("Fail: Assembly.CreateInstance returned null.");
            return null;
        }

    }

}
