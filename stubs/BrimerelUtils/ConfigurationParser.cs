// Stand-in for Brimerel.BrimerelUtils.ConfigurationParser of the vendor utility library: reads the
// communication parameters of a driver configuration. Only the members the parts call.
// Configuration XML read here:
//   <Configuration><Communication><Port>/tmp/samplerA</Port><Bauds>9600</Bauds></Communication></Configuration>
using System;
using System.Globalization;
using System.Xml;

namespace Brimerel.BrimerelUtils
{
    public class ConfigurationParser
    {
        private readonly XmlDocument m_doc = new XmlDocument();

        public ConfigurationParser(string xml)
        {
            m_doc.LoadXml(string.IsNullOrEmpty(xml) ? "<Configuration/>" : xml);
        }

        public string XML
        {
            get { return m_doc.OuterXml; }
        }

        /// <summary>Text of the element Communication/name, or defaultValue when it is absent.</summary>
        public string CommunicationParameter(string name, string defaultValue)
        {
            XmlNode node = m_doc.DocumentElement.SelectSingleNode("Communication/" + name);
            return node == null ? defaultValue : node.InnerText.Trim();
        }

        /// <summary>Integer value of Communication/name, or defaultValue when it is absent or not a number.</summary>
        public int NumericCommunicationParameter(string name, int defaultValue)
        {
            int value;
            string text = CommunicationParameter(name, null);
            return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
