/*
 * Factory contract that creates a plugin proxy from an XML node.
 */
using System.Xml;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    public interface IPluginCreator
    {
        IPluginProxy CreateInstance(XmlNode node);
    }
}
