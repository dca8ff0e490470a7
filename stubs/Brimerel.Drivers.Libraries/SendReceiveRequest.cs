// Stand-in for the driver helper library's send/receive request (Brimerel.Drivers.Libraries): a named
// request with text arguments, passed as XML between a configuration dialog and its driver.
// Written from the callers in part 021 and the TriPlus 300 HS driver stand-in.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Brimerel.Drivers.Libraries
{
    public class SendReceiveRequest
    {
        public SendReceiveRequest(string requestIdentifier)
        {
            RequestIdentifier = requestIdentifier;
            Arguments = new Dictionary<string, string>();
        }

        public string RequestIdentifier { get; }

        public IDictionary<string, string> Arguments { get; }
    }

    /// <summary>
    /// Request as XML: &lt;SendReceiveRequest Id="..."&gt;&lt;Argument Name="..."&gt;text&lt;/Argument&gt;...
    /// </summary>
    public static class SendReceiveRequestSerializationHelper
    {
        public static string Serialize(SendReceiveRequest request)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("SendReceiveRequest");
                writer.WriteAttributeString("Id", request.RequestIdentifier);
                foreach (var argument in request.Arguments)
                {
                    writer.WriteStartElement("Argument");
                    writer.WriteAttributeString("Name", argument.Key);
                    writer.WriteString(argument.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        /// <summary>Throws XmlException for text that is not a serialized request.</summary>
        public static SendReceiveRequest Deserialize(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            XmlElement root = document.DocumentElement;
            if (root.Name != "SendReceiveRequest")
                throw new XmlException("Not a send/receive request: <" + root.Name + ">.");
            var request = new SendReceiveRequest(root.GetAttribute("Id"));
            foreach (XmlElement argument in root.SelectNodes("Argument"))
                request.Arguments[argument.GetAttribute("Name")] = argument.InnerText;
            return request;
        }
    }
}
