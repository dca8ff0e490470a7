using System.IO;
using LC200SamplerSim;
using TestSupport;
using Xunit;

namespace GalleVan.LC200Series.CYNERIA.Tests
{
    /// <summary>The COM path: Host.exe drives the autosampler stand-in over a socat pty pair.</summary>
    public class SerialTests
    {
        /// <summary>
        /// Starts a pty pair with the sampler stand-in (100-vial tray, no vial at 9) on one end and runs
        /// `mono bin/Host.exe driver ...` on the other as a user does, with the pty modem-line shim.
        /// </summary>
        static string Host(params string[] input)
        {
            using (PtyPair pty = new PtyPair(new SamplerSimulator(1, new[] { 9 }).Run))
            {
                string config = Path.Combine(pty.Folder, "sampler.xml");
                File.WriteAllText(config, Session.DefaultConfiguration.Replace(">true<", ">false<").Replace(">COM1<", ">" + pty.Port + "<"));
                return HostProcess.Driver("Mivotor.GalleVan.LC200.AS", config, w =>
                {
                    foreach (string line in input)
                        w.WriteLine(line);
                });
            }
        }

        static void Has(string output, string text) => Assert.True(output.Contains(text), "missing: " + text + "\n" + output);

        [Fact]
        public void SerialSettingsWashInjectAndMissingVial()
        {
            string output = Host(
                "Sampler.AirGap = 5", "Sampler.SampleHeight = 40", "Sampler.Position = 150", "Sampler.R1_Position = 120", "Sampler.ManualCommand = G,21",
                "Sampler.Wash", "wait 1.5", "get Sampler.Status", "wait 3", "get Sampler.Ready",
                "Sampler.Inject Position=7 Volume=20", "wait 11", "get Sampler.Volume",
                "Sampler.Inject Position=9 Volume=20", "wait 1.5", "get Sampler.Status", "wait 5", "disconnect");
            // Connect reads the sampler's settings: its needle level of -90 is shown as 90 %.
            Has(output, "SampleHeight = 90 %");
            Has(output, "Sampler.AirGap = 5 ul");
            Has(output, "Sampler.SampleHeight = 40 %");
            // The 100-vial tray has no position 150.
            Has(output, "[Error] Sampler: Invalid {0} Position {0} is out of range. Syringe volume is {1}");
            Has(output, "[Error] Sampler: Invalid {0} DerivReagentPosition {0} is out of range. Syringe volume is {1}");
            Has(output, "[Normal] Sampler: G,21,5");
            Has(output, "Sampler.Status = 4 (FlushingNeedle)");
            Has(output, "Sampler.Ready = 1 (Ready)");
            Has(output, "[Message] Sampler: Injection to {0} is done");
            Has(output, "Sampler.Volume = 20 ul");
            Has(output, "[Abort] Sampler: Missing or Low Vial9");
            Has(output, "Sampler.Status = 7 (NoVialDetected)");
            Has(output, "Disconnected.");
        }
    }
}
