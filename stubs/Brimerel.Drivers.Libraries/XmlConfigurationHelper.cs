// Stand-in for the driver helper library's XML configuration (Brimerel.Drivers.Libraries): named
// parameter values kept as child elements of one <Configuration> element. Elements it does not
// know are kept as they are. Written from the callers in part 021.
using System;
using System.Globalization;
using System.Xml;

namespace Brimerel.Drivers.Libraries
{
    public class XmlConfigurationHelper
    {
        XmlDocument m_Document = NewDocument();

        static XmlDocument NewDocument()
        {
            var document = new XmlDocument();
            document.AppendChild(document.CreateElement("Configuration"));
            return document;
        }

        /// <summary>The whole configuration; an empty or null text starts an empty one.</summary>
        public string Xml
        {
            get { return m_Document.OuterXml; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    m_Document = NewDocument();
                    return;
                }
                var document = new XmlDocument();
                document.LoadXml(value);
                m_Document = document;
            }
        }

        XmlElement Find(string name)
        {
            return m_Document.DocumentElement[name];
        }

        public void SetParameterValue(string name, string value)
        {
            XmlElement element = Find(name) ?? (XmlElement)m_Document.DocumentElement.AppendChild(m_Document.CreateElement(name));
            element.InnerText = value ?? string.Empty;
        }

        public void SetParameterValue(string name, int value)
        {
            SetParameterValue(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetParameterValue(string name, bool value)
        {
            SetParameterValue(name, value ? "true" : "false");
        }

        /// <summary>The value, or defaultValue when the parameter is absent.</summary>
        public string GetParameterValue(string name, string defaultValue)
        {
            XmlElement element = Find(name);
            return element == null ? defaultValue : element.InnerText;
        }

        /// <summary>The value, or defaultValue when the parameter is absent or not a whole number.</summary>
        public int GetParameterValue(string name, int defaultValue)
        {
            int value;
            return int.TryParse(GetParameterValue(name, (string)null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                ? value : defaultValue;
        }

        /// <summary>The value, or defaultValue when the parameter is absent or neither true nor false.</summary>
        public bool GetParameterValue(string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetParameterValue(name, (string)null), out value) ? value : defaultValue;
        }
    }
}
