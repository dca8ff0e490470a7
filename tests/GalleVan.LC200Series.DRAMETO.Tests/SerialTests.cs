using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LC200UVDetectorSim;
using Xunit;

namespace GalleVan.LC200Series.DRAMETO.Tests
{
    /// <summary>The COM path: Host.exe drives the detector stand-in over a socat pty pair.</summary>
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

        /// <summary>Runs `mono bin/Host.exe driver ...` as a user does, with the pty modem-line shim.</summary>
        static string Host(string configFile, string input)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono",
                string.Format("\"{0}\" driver Mivotor.GalleVan.LC200.UV \"{1}\"", Path.Combine(Repo, "bin", "Host.exe"), configFile))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(Repo, "bin", "libptymodem.so");
            using (Process host = Process.Start(start))
            {
                host.StandardInput.Write(input);
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(60000));
                return output;
            }
        }

        [Fact]
        public void SerialConnectAcquireRecordAndReplay()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lc200-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            string drv = Path.Combine(dir, "drv"), dev = Path.Combine(dir, "dev");
            string name = "TestRecord" + Process.GetCurrentProcess().Id;
            string recording = Path.Combine(Repo, "bin", name + ".DRAMETO");
            Process socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", drv, dev)) { UseShellExecute = false });
            FileStream port = null;
            try
            {
                Assert.True(Session.WaitFor(() => File.Exists(drv) && File.Exists(dev)));
                port = new FileStream(dev, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                UVDetector detector = new UVDetector();
                FileStream served = port;
                new Thread(() => { try { detector.Run(served); } catch (IOException) { } }) { IsBackground = true }.Start();

                string config = Session.DefaultConfiguration.Replace(">COM1<", ">" + drv + "<").Replace(">Demo<", ">" + name + "<");
                string record = Path.Combine(dir, "record.xml"), replay = Path.Combine(dir, "replay.xml");
                File.WriteAllText(record, config.Replace("\"Demo Mode\">1", "\"Demo Mode\">2"));
                File.WriteAllText(replay, config);

                string output = Host(record, "UV_VIS.Data_Collection_Rate = 20\nwait 1\nUV_VIS.AcqOn\nwait 2\nUV._ManualCommand = W,2\nwait 1\nUV_VIS.AcqOff\nquit\n");
                Assert.Contains("ModelNo = LC200 UV Detector", output);
                Assert.Contains("Invalid wavelength range", output);
                Assert.Matches(@"Acquisition finished, [1-9]\d* data points", output);
                Assert.True(File.Exists(recording));

                output = Host(replay, "UV_VIS.Data_Collection_Rate = 20\nUV_VIS.AcqOn\nwait 1.5\nUV_VIS.AcqOff\nquit\n");
                Assert.Contains("ModelNo = 200 UV Detector", output);
                Assert.Matches(@"Acquisition finished, [1-9]\d* data points", output);
            }
            finally
            {
                if (!socat.HasExited) socat.Kill();
                port?.Dispose();
                File.Delete(recording);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SerialConnectFailsWithoutDetector()
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, Session.DefaultConfiguration.Replace(">COM1<", ">/tmp/lc200-no-such-port<").Replace("\"Demo Mode\">1", "\"Demo Mode\">0"));
            try
            {
                string output = Host(config, "quit\n");
                Assert.Contains("Connect failed", output);
                Assert.Contains("Unable to connect to the instrument", output);
            }
            finally { File.Delete(config); }
        }
    }
}
