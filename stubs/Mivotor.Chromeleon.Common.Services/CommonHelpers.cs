// Stand-ins for small helpers of the data system: the product version, the short logger name of a
// type, and finding a child node of a report/enumeration XML node by name.
using System;
using System.Reflection;
using System.Xml;

namespace Mivotor.Common
{
    public static class ProductInfo
    {
        /// <summary>The version of the running program (its entry assembly), or null when unknown.</summary>
        public static string VersionString => Assembly.GetEntryAssembly()?.GetName().Version?.ToString();
    }
}

namespace Mivotor.Chromeleon.Data.Common
{
    public static class LogNames
    {
        /// <summary>The logger name of a type: its name without the namespace.</summary>
        public static string ShortName(Type type)
        {
            return type.Name;
        }
    }
}

namespace Mivotor.Chromeleon.Common.Report
{
    public static class ReportHelper
    {
        /// <summary>The first descendant element of node with the given name, or null.</summary>
        public static XmlNode FindNode(XmlNode node, string name)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element) continue;
                if (child.Name == name) return child;
                XmlNode found = FindNode(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
