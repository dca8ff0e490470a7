// Example start of part 012 (TRACE 1110 configuration library), as its driver and configuration
// dialog use it: reads a configuration (the file given, else the default one: CustomConfiguration.xml
// beside the library or the DefaultConfig.xml embedded here), changes it, writes it back, compares
// the changed configuration with the read one, and answers a dialog request.
//   mono bin/TRACE1110UtilsExample.exe [configuration-file [output-file]]
using System;
using System.Collections.Generic;
using System.IO;
using GcUtils.Defines;
using Mivotor.Chromeleon.Symbols;
using TRACE1110Utils;

namespace TRACE1110UtilsExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ConfigHelper helper = new ConfigHelper();
            string xml;
            TRACE1110Config config;
            if (args.Length > 0)
            {
                xml = File.ReadAllText(args[0]);
                config = helper.ExtractConfiguration(xml);
                if (config == null)
                {
                    Console.WriteLine("{0} has no TRACE 1110 device node.", args[0]);
                    return 1;
                }
            }
            else
                config = helper.GetDefaultConfiguration(typeof(Program), out xml);

            Console.WriteLine("Oven: {0}, {1}..{2} {3}", config.OvenConfig.ModuleName, config.OvenConfig.TemperatureConfig.LowerLimit,
                config.OvenConfig.TemperatureConfig.UpperLimit, config.OvenConfig.TemperatureConfig.UserDefinedUnit);
            foreach (TRACE1110InletConfig inlet in config.InstalledInletConfigs)
                Console.WriteLine("Inlet {0}: {1} at {2}, gas {3}, EPC {4}", inlet.ModuleName, inlet.Type, inlet.Location, inlet.UsedGasType, inlet.HasEpc ? inlet.EPCNumber.ToString() : "none");
            foreach (TRACE1110DetectorConfig detector in config.InstalledDetectorConfigs)
                Console.WriteLine("Detector {0}: {1} at {2}, channel {3}, make-up gas {4}", detector.ModuleName, detector.Type, detector.Location, detector.ChannelNumber, detector.SelectedMakeUpFlowGasType);

            // The changed copy: the installed GC has helium as make-up gas and another FID serial number.
            TRACE1110Config installed = (TRACE1110Config)config.Clone();
            installed.InstalledDetectorConfigs[0].SelectedMakeUpFlowGasType = GasType.GasType_HELIUM;
            installed.InstalledDetectorConfigs[0].SerialNumber = "FID999";
            string written = helper.SetConfiguration(xml, installed);
            if (args.Length > 1)
                File.WriteAllText(args[1], written);
            Console.WriteLine("Written back: {0} characters{1}", written.Length, args.Length > 1 ? " to " + args[1] : "");

            List<KeyValuePair<AuditLevel, string>> messages;
            bool match = config.IsMatch(helper.ExtractConfiguration(written), out messages);
            Console.WriteLine("Installed configuration matches: {0}", match);
            foreach (KeyValuePair<AuditLevel, string> message in messages)
                Console.WriteLine("  [{0}] {1}", message.Key, message.Value);

            SendReceiveHelper envelope = new SendReceiveHelper();
            SendReceiveRequest request = envelope.Deserialize(envelope.Serialize(new SendReceiveRequest { RequestType = SendReceiveRequestType.GetConfiguration, Success = false, ErrorId = "ErrorEmptyInputConfiguration" }));
            Console.WriteLine("Request {0}: success {1}, error \"{2}\"", request.RequestType, request.Success, request.ErrorMessage);
            return 0;
        }
    }
}
