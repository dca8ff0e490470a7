using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LC200SamplerSim;
using Xunit;

namespace GalleVan.LC200Series.CYNERIA.Tests
{
    /// <summary>The COM path: Host.exe drives the autosampler stand-in over a socat pty pair.</summary>
    public class SerialTests
    {
        static readonly string Repo = FindRepo();

        static string FindRepo()
        {
            string dir = Path.GetDirectoryName(typeof(SerialTests).Assembly.Location);
            while (!File.Exists(Path.Combine(dir, "Directory.Build.props")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// Starts a pty pair with the sampler stand-in (100-vial tray, no vial at 9) on one end and runs
        /// `mono bin/Host.exe driver ...` on the other as a user does, with the pty modem-line shim.
        /// </summary>
        static string Host(params string[] input)
        {
            string dir = Path.Combine(Path.GetTempPath(), "lc200as-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string drv = Path.Combine(dir, "drv"), dev = Path.Combine(dir, "dev"), config = Path.Combine(dir, "sampler.xml");
            File.WriteAllText(config, Session.DefaultConfiguration.Replace(">true<", ">false<").Replace(">COM1<", ">" + drv + "<"));
            Process socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", drv, dev)) { UseShellExecute = false });
            try
            {
                Assert.True(Session.WaitFor(() => File.Exists(drv) && File.Exists(dev)));
                FileStream port = new FileStream(dev, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                SamplerSimulator sampler = new SamplerSimulator(1, new[] { 9 });
                new Thread(() => { try { sampler.Run(port); } catch (IOException) { } }) { IsBackground = true }.Start();

                ProcessStartInfo start = new ProcessStartInfo("mono",
                    string.Format("\"{0}\" driver Mivotor.GalleVan.LC200.AS \"{1}\"", Path.Combine(Repo, "bin", "Host.exe"), config))
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                };
                start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(Repo, "bin", "libptymodem.so");
                using (Process host = Process.Start(start))
                {
                    foreach (string line in input)
                        host.StandardInput.WriteLine(line);
                    host.StandardInput.Close();
                    string output = host.StandardOutput.ReadToEnd();
                    Assert.True(host.WaitForExit(60000));
                    return output;
                }
            }
            finally
            {
                socat.Kill();
                Directory.Delete(dir, true);
            }
        }

        static void Has(string output, string text) => Assert.True(output.Contains(text), "missing: " + text + "\n" + output);

        [Fact]
        public void SerialSettingsWashInjectAndMissingVial()
        {
            string output = Host(
                "Sampler.AirGap = 5", "Sampler.SampleHeight = 40", "Sampler.Position = 150", "Sampler.R1_Position = 120", "Sampler.ManualCommand = G,21",
                "Sampler.Wash", "wait 1.5", "get Sampler.Status", "wait 3", "get Sampler.Ready",
                "Sampler.Inject Position=7 Volume=20", "get Sampler.Volume", "wait 7",
                "Sampler.Inject Position=9 Volume=20", "wait 1.5", "get Sampler.Status", "disconnect");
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
