using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using RheosPumpSim;

namespace Evnolio.Rheos.Driver.Tests
{
    /// <summary>A socat pty pair with the pump stand-in on one end and the example program (the
    /// part's start) on the other, with the modem-line shim preloaded as the README says.</summary>
    public sealed class PumpRig : IDisposable
    {
        public readonly PumpSimulator Pump;
        public readonly string Port;
        public readonly string Opening;
        private readonly Process socat, example;
        private readonly string pumpEnd;
        private readonly BlockingCollection<string> output = new BlockingCollection<string>();

        public static string RepoBin
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Directory.Build.props"))) dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "bin");
            }
        }

        /// <param name="port">Where the example's end of the line appears (a /dev/ttyUSB name is
        /// found by enumeration); the example attaches it by name unless enumerate is set.</param>
        public PumpRig(string port = null, bool enumerate = false, string model = "xrs")
        {
            Pump = new PumpSimulator(model);
            string link = "/tmp/p034-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Port = port ?? link + "A";
            pumpEnd = link + "B";
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + link + "B") { UseShellExecute = false });
            for (int i = 0; i < 50 && !(File.Exists(link + "B") && File.Exists(Port)); i++) Thread.Sleep(50);
            FileStream reader = new FileStream(link + "B", FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            FileStream writer = new FileStream(link + "B", FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(() => { try { Pump.Run(reader, writer); } catch (Exception) { } }) { IsBackground = true }.Start();

            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(RepoBin, "RheosDriverExample.exe") + (enumerate ? " Serial" : " Serial " + Port))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(RepoBin, "libptymodem.so");
            example = Process.Start(start);
            example.OutputDataReceived += (s, e) => { if (e.Data != null) output.Add(e.Data); };
            example.BeginOutputReadLine();
            Opening = Next();
            if (Opening.Contains("pump(s)")) Opening += "\n" + Next();
        }

        string Next()
        {
            string line;
            if (!output.TryTake(out line, 20000)) throw new TimeoutException("the example printed nothing");
            return line;
        }

        /// <summary>Sends one line to the example and returns the line it prints for it.</summary>
        public string Do(string line)
        {
            example.StandardInput.WriteLine(line);
            return Next();
        }

        /// <summary>The value part of "path = value".</summary>
        public string Get(string path)
        {
            string line = Do("get " + path);
            int equals = line.IndexOf(" = ", StringComparison.Ordinal);
            return equals < 0 ? line : line.Substring(equals + 3);
        }

        public void Dispose()
        {
            try { example.StandardInput.WriteLine("quit"); example.WaitForExit(5000); } catch (Exception) { }
            try { if (!example.HasExited) example.Kill(); } catch (Exception) { }
            try { socat.Kill(); socat.WaitForExit(2000); } catch (Exception) { }
            // a killed socat leaves its links behind
            foreach (string path in new[] { Port, pumpEnd }) try { File.Delete(path); } catch (Exception) { }
        }
    }
}
