/*
 * Converts configuration objects to and from XML with XmlSerializer. It can read from a stream or
 * a string and writes to a string. Each call builds a new serializer for TConfig.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace TRACE1110Utils {
    public static class XmlSerializerDeserializer {
        public static TConfig Deserialize<TConfig>(Stream stream) where TConfig : class {
            var serializer = new XmlSerializer(typeof(TConfig));

            return serializer.Deserialize(stream) as TConfig;
        }

        public static TConfig Deserialize<TConfig>(string input) where TConfig : class {
            var serializer = new XmlSerializer(typeof(TConfig));

            // StringReader lets the string overload go through the TextReader path of Deserialize.
            TextReader reader = new StringReader(input);

            return serializer.Deserialize(reader) as TConfig;
        }

        public static string Serialize<TConfig>(TConfig config) where TConfig : class {
            var namespaces = new XmlSerializerNamespaces();
            var serializer = new XmlSerializer(typeof(TConfig));
            var settings = new XmlWriterSettings();
            var sb = new StringBuilder();

            // Mapping the empty prefix to the empty namespace keeps the serializer from adding xsi
            // and xsd namespace declarations to the root element.
            namespaces.Add(string.Empty, string.Empty);
            // Without indentation the XML comes out with no line breaks between elements.
            settings.Indent = false;

#pragma warning disable 618
            // Warning 618 (obsolete member) is silenced only around this call.
            var xmlWriter = XmlWriter.Create(sb, settings);
#pragma warning restore 618

            serializer.Serialize(xmlWriter, config, namespaces);

            return sb.ToString();
        }
    }
}
