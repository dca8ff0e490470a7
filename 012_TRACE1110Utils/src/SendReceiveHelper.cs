/*
 * Converts SendReceiveRequest objects to and from XML text by handing them to the shared
 * XmlSerializerDeserializer helper.
 */
namespace TRACE1110Utils
{
    public class SendReceiveHelper
    {
        public SendReceiveRequest Deserialize(string xml)
        {
            return XmlSerializerDeserializer.Deserialize<SendReceiveRequest>(xml);
        }

        public string Serialize(SendReceiveRequest request)
        {
            return XmlSerializerDeserializer.Serialize(request);
        }
    }
}
