// Stand-in for the data system's instrument server bridge: one message exchanged over an instrument
// server pipe (a type, the instrument it concerns, named parameters and an optional binary payload).
// A message travels as one line of XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Mivotor.Chromeleon.Instruments.Server.Bridge
{
    public class InstrumentServerMessage
    {
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

        public InstrumentServerMessage(string type)
        {
            Type = type;
        }

        public string Type { get; }

        public string Instrument { get; set; }

        public byte[] Payload { get; private set; }

        public IEnumerable<KeyValuePair<string, string>> Parameters => _parameters;

        /// <summary>Sets a parameter; a value given twice replaces the first one.</summary>
        public void SetParameter(string name, object value)
        {
            _parameters.RemoveAll(p => p.Key == name);
            _parameters.Add(new KeyValuePair<string, string>(name, Convert.ToString(value, CultureInfo.InvariantCulture)));
        }

        public void SetPayload(byte[] payload)
        {
            Payload = payload;
        }

        /// <summary>The parameter's text, or null when the message has no such parameter.</summary>
        public string ParameterValue(string name)
        {
            foreach (var p in _parameters)
                if (p.Key == name) return p.Value;
            return null;
        }

        /// <summary>Null when absent; "1"/"0" and "true"/"false" are read.</summary>
        public bool? ParameterValueAsBool(string name)
        {
            string value = ParameterValue(name);
            if (value == null) return null;
            if (value == "1") return true;
            if (value == "0") return false;
            return bool.Parse(value);
        }

        public int? ParameterValueAsInt(string name)
        {
            string value = ParameterValue(name);
            return value == null ? (int?)null : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public string ToXml()
        {
            var text = new StringBuilder();
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, NewLineHandling = NewLineHandling.Entitize };
            using (var writer = XmlWriter.Create(text, settings))
            {
                writer.WriteStartElement("Message");
                writer.WriteAttributeString("Type", Type);
                if (Instrument != null) writer.WriteAttributeString("Instrument", Instrument);
                foreach (var p in _parameters)
                {
                    writer.WriteStartElement("Parameter");
                    writer.WriteAttributeString("Name", p.Key);
                    writer.WriteAttributeString("Value", p.Value);
                    writer.WriteEndElement();
                }
                if (Payload != null) writer.WriteElementString("Payload", Convert.ToBase64String(Payload));
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        public static InstrumentServerMessage FromXml(string xml)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            var message = new InstrumentServerMessage(root.GetAttribute("Type"));
            if (root.HasAttribute("Instrument")) message.Instrument = root.GetAttribute("Instrument");
            foreach (XmlElement p in root.SelectNodes("Parameter"))
                message.SetParameter(p.GetAttribute("Name"), p.GetAttribute("Value"));
            XmlNode payload = root.SelectSingleNode("Payload");
            if (payload != null) message.Payload = Convert.FromBase64String(payload.InnerText);
            return message;
        }

        public override string ToString()
        {
            var text = new StringBuilder(Type);
            if (!string.IsNullOrEmpty(Instrument)) text.Append(" [").Append(Instrument).Append(']');
            foreach (var p in _parameters) text.Append(' ').Append(p.Key).Append('=').Append(p.Value.Replace("\n", "\\n"));
            if (Payload != null) text.Append(" payload=").Append(Payload.Length).Append(" bytes");
            return text.ToString();
        }
    }
}
