// Stand-in for the Vanquish autosampler driver (not in the repository) where it answers its
// configuration dialog (part 025) through the configuration program. The samplers on USB are the
// setting VANQUISH_SAMPLERS: "address|model id|temperature control|barcode reader|HPG sync"
// separated by ';' (default two samplers). Requests and answers (<SendReceiveResponse><request>
// <Error>False</Error>...; on failure <Error>True</Error><Message>why</Message>):
//   <GetConfig><USBAdress>a</USBAdress></GetConfig>: the make-up of the sampler at that address
//     (TemperatureControl, BarcodeReaderInstalled, HPGSyncSupported, ModelID); it becomes the
//     sampler the driver talks to.
//   <GetFirmwareList prefix="p"/>: the firmware files "<p or Sampler>_<version>.fw" in the folder
//     VANQUISH_FIRMWARE_FOLDER (default: this assembly's folder), as File elements.
//   <DownloadFirmware prefix="p"><File>f</File></DownloadFirmware>: loads that file into the
//     sampler (or its charger) last asked for its make-up; answers the new Version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace VanquishSamplerDriverStandIn
{
    [DriverStandIn("Brimerel.Vanquish.Autosampler")]
    public class ConfigurationAnswers : IDriverSendReceive
    {
        /// <summary>Firmware versions loaded into the samplers and chargers, by address and prefix.</summary>
        public static readonly Dictionary<string, string> Loaded = new Dictionary<string, string>();

        string m_Address;

        static string[][] Samplers() =>
            (Environment.GetEnvironmentVariable("VANQUISH_SAMPLERS") ?? "VAS-0815|VH_A10_H|True|True|True;VAS-4711|VP_A15k_A|False|True|False")
            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split('|')).ToArray();

        static string FirmwareFolder =>
            Environment.GetEnvironmentVariable("VANQUISH_FIRMWARE_FOLDER") ?? Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
        {
            XElement request = XElement.Parse(inputString);
            string prefix = (string)request.Attribute("prefix");
            string device = string.IsNullOrEmpty(prefix) ? "Sampler" : prefix;
            var answer = new XElement(request.Name);
            string error = null;
            if (request.Name == "GetConfig")
            {
                string[] sampler = Samplers().FirstOrDefault(s => s[0] == (string)request.Element("USBAdress"));
                if (sampler == null)
                    error = "No sampler answers at USB address " + (string)request.Element("USBAdress") + ".";
                else
                {
                    m_Address = sampler[0];
                    answer.Add(new XElement("TemperatureControl", sampler[2]), new XElement("BarcodeReaderInstalled", sampler[3]),
                        new XElement("HPGSyncSupported", sampler[4]), new XElement("ModelID", sampler[1]));
                }
            }
            else if (request.Name == "GetFirmwareList")
                answer.Add(Directory.GetFiles(FirmwareFolder, device + "_*.fw").Select(Path.GetFileName).OrderBy(f => f).Select(f => new XElement("File", f)));
            else if (request.Name == "DownloadFirmware")
            {
                string file = (string)request.Element("File") ?? "";
                if (m_Address == null)
                    error = "No sampler is connected.";
                else if (!file.StartsWith(device + "_") || !File.Exists(Path.Combine(FirmwareFolder, file)))
                    error = "The firmware file " + file + " is not a " + device + " firmware file.";
                else
                {
                    string version = Path.GetFileNameWithoutExtension(file).Substring(device.Length + 1);
                    Loaded[m_Address + "/" + device] = version;
                    answer.Add(new XElement("Version", version));
                }
            }
            else
                error = "Unknown request " + request.Name + ".";
            answer.AddFirst(new XElement("Error", (error != null).ToString()));
            if (error != null)
                answer.Add(new XElement("Message", error));
            outputString = new XElement("SendReceiveResponse", answer).ToString(SaveOptions.DisableFormatting);
        }
    }
}
