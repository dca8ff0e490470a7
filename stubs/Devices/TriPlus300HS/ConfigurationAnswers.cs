// Stand-in for the TriPlus 300 HS headspace sampler driver (not in the repository) where it answers
// its configuration dialog (part 021) through the configuration program: requests
// "RequestConfiguration" and "SendConfiguration", each carrying the dialog's configuration XML in the
// argument "ConfigurationArgument". The driver reaches the sampler at the configuration's IpAddress,
// or its virtual sampler when DemoModeActive is true. Here one simulated sampler stands at the
// address given by the setting TRIPLUS300HS_ADDRESS (default 127.0.0.1); any other address does not
// answer. The sampler reports its make-up (firmware, serial number, sampler type, tray capacity,
// barcode reader, pressure unit, ready-in and start-out relays) and keeps the run actions sent to it
// (leak test, missing vial, wrong vial size, carrier gas control); firmware older than 2001.8.6
// refuses them.
// Answer: the request with SendReceiveResult True and the configuration as the sampler has it, or
// SendReceiveResult False and SendReceiveErrorMessage.
using System;
using System.Linq;
using Brimerel.Drivers.Libraries;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace TriPlus300HSDriverStandIn
{
    [DriverStandIn("Brimerel.TriPlus300HS")]
    public class ConfigurationAnswers : IDriverSendReceive
    {
        /// <summary>The simulated sampler: its make-up and the values kept in it, by configuration node name.</summary>
        public static readonly XmlConfigurationHelper Sampler = NewSampler();

        static XmlConfigurationHelper NewSampler()
        {
            var sampler = new XmlConfigurationHelper();
            sampler.SetParameterValue("SHSFirmwareVersion", Environment.GetEnvironmentVariable("TRIPLUS300HS_FIRMWARE") ?? "2001.8.6");
            sampler.SetParameterValue("SHSSerialNumber", "HS300-20417");
            sampler.SetParameterValue("SamplerType", 1);      // MasterVH
            sampler.SetParameterValue("TrayCapacity", 1);     // 120 vials
            sampler.SetParameterValue("Barcode", true);
            sampler.SetParameterValue("PressureUnit", 1);     // psi
            sampler.SetParameterValue("ReadyIn", 1);          // closed
            sampler.SetParameterValue("StartOut", 0);         // open
            sampler.SetParameterValue("LeakTest", 0);
            sampler.SetParameterValue("MissingVialTest", 0);
            sampler.SetParameterValue("WrongVialSizeTest", 0);
            sampler.SetParameterValue("CarrierGasControl", 0);
            return sampler;
        }

        static readonly string[] MakeUp = { "SHSFirmwareVersion", "SHSSerialNumber", "SamplerType", "TrayCapacity", "Barcode", "PressureUnit", "ReadyIn", "StartOut" };
        static readonly string[] Kept = { "LeakTest", "MissingVialTest", "WrongVialSizeTest", "CarrierGasControl" };

        public static string Address => Environment.GetEnvironmentVariable("TRIPLUS300HS_ADDRESS") ?? "127.0.0.1";

        public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
        {
            SendReceiveRequest request = SendReceiveRequestSerializationHelper.Deserialize(inputString);
            var answer = new SendReceiveRequest(request.RequestIdentifier);
            string error = null;
            string configurationXml;
            if (!request.Arguments.TryGetValue("ConfigurationArgument", out configurationXml))
                error = "The request carries no configuration.";
            else if (request.RequestIdentifier != "RequestConfiguration" && request.RequestIdentifier != "SendConfiguration")
                error = "Unknown request " + request.RequestIdentifier + ".";
            else
            {
                var configuration = new XmlConfigurationHelper { Xml = configurationXml };
                string ip = configuration.GetParameterValue("IpAddress", "");
                if (!configuration.GetParameterValue("DemoModeActive", false) && ip != Address)
                    error = "No TriPlus 300 HS answers at " + ip + ".";
                else if (request.RequestIdentifier == "SendConfiguration" && !FirmwareTakesSettings())
                    error = "The sampler's firmware " + Sampler.GetParameterValue("SHSFirmwareVersion", "") + " is older than 2001.8.6 and takes no settings.";
                else
                {
                    if (request.RequestIdentifier == "SendConfiguration")
                        foreach (string name in Kept)
                            Sampler.SetParameterValue(name, configuration.GetParameterValue(name, Sampler.GetParameterValue(name, "0")));
                    foreach (string name in MakeUp.Concat(Kept))
                        configuration.SetParameterValue(name, Sampler.GetParameterValue(name, ""));
                    answer.Arguments["ConfigurationArgument"] = configuration.Xml;
                }
            }
            answer.Arguments["SendReceiveResult"] = (error == null).ToString();
            if (error != null)
                answer.Arguments["SendReceiveErrorMessage"] = error;
            outputString = SendReceiveRequestSerializationHelper.Serialize(answer);
        }

        static bool FirmwareTakesSettings()
        {
            string[] parts = Sampler.GetParameterValue("SHSFirmwareVersion", "").Split('.');
            int[] version = new int[3];
            for (int i = 0; i < 3; i++)
                if (parts.Length <= i || !int.TryParse(parts[i], out version[i]))
                    return false;
            return version[0] != 2001 ? version[0] > 2001 : version[1] != 8 ? version[1] > 8 : version[2] >= 6;
        }
    }
}
