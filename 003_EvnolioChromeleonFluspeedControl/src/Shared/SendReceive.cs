// Own missing code of the driver's shared assembly (namespace Evnolio.Chromeleon.Fluspeed.Shared):
// the messages the configuration side exchanges with the driver through IDriverSendReceive (an
// envelope with a code and the inner request/response as XML), their XML serializer and the
// compression of the envelope (GZip, Base64 text).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Evnolio.Chromeleon.Fluspeed.Shared
{
    public class SendReceiveRequest
    {
        public enum RequestCode { DeviceEnumerationRequest, HardwareCapabilitiesRequest }

        /// <summary>
        /// A new request carries the current version unless the sender overwrites it. The
        /// response's Version has no default and stays 0 unless the sender sets it.
        /// </summary>
        public int Version { get; set; } = Definitions.CurrentVersion;
        public RequestCode Code { get; set; }
        /// <summary>The inner request as XML.</summary>
        public string Request { get; set; }
    }

    public class SendReceiveResponse
    {
        public enum ResponseCode { Success, UnknownRequest, InternalError }

        public int Version { get; set; }
        public ResponseCode Code { get; set; }
        public string Description { get; set; }
        /// <summary>The inner response as XML.</summary>
        public string Response { get; set; }
    }

    public class DeviceEnumerationRequest { }

    public class DeviceEnumerationResponse
    {
        public List<DeviceInfo> DeviceInfos { get; set; } = new List<DeviceInfo>();
    }

    public class HardwareCapabilitiesRequest
    {
        public ConnectionInfo ConnectionInfo { get; set; }
    }

    public class HardwareCapabilitiesResponse
    {
        public HardwareCapabilities HardwareCapabilities { get; set; }
    }

    public static class ObjectSerializer
    {
        public static string Serialize<T>(T value)
        {
            using (StringWriter writer = new StringWriter())
            {
                // The serializer is built for the static type T, so both sides must name the same
                // T. For a derived instance, the extra type must be known to the serializer
                // through XmlInclude.
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                // The XML declaration names utf-16, StringWriter's encoding. Deserialize reads
                // from a StringReader and does not depend on it.
                return writer.ToString();
            }
        }

        public static T Deserialize<T>(string xml)
        {
            // XML whose root element does not match T throws InvalidOperationException.
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    public static class StringCompressor
    {
        public static string Compress(string text)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                // The GZip stream is disposed before ToArray so its final block and trailer reach
                // the memory stream. Read inside this block, the data would be cut short.
                using (GZipStream zip = new GZipStream(memory, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(memory.ToArray());
            }
        }

        public static string Decompress(string compressed)
        {
            // Input that is not Base64 throws FormatException, and Base64 that is not GZip data
            // fails while reading. Both directions use UTF-8.
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(compressed)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
