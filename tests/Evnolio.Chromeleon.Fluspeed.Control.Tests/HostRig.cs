using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using RheosPumpSim;

namespace Evnolio.Chromeleon.Fluspeed.Control.Tests
{
    /// <summary>The driver started as README says: the pump stand-in on one end of a socat pty pair
    /// (in this process, so a test can set its inputs and leak sensor), `Host.exe driver
    /// Brimerel.PumpLPG3400XRS config` with the modem-line shim on the other end.</summary>
    public sealed class HostRig : IDisposable
    {
        public readonly PumpSimulator Pump = new PumpSimulator();
        public readonly string Opening;
        readonly Process socat, host;
        readonly string link = "/tmp/p003-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly BlockingCollection<string> output = new BlockingCollection<string>();

        public static string RepoDir
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Directory.Build.props"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static string Bin => Path.Combine(RepoDir, "bin");

        /// <summary>The README's pty configuration, pointed at this rig's pty and edited by the caller.</summary>
        public HostRig(Func<string, string> configure = null)
        {
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + link + "A pty,raw,echo=0,link=" + link + "B") { UseShellExecute = false });
            for (int i = 0; i < 50 && !(File.Exists(link + "A") && File.Exists(link + "B")); i++) Thread.Sleep(50);
            FileStream reader = new FileStream(link + "B", FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            FileStream writer = new FileStream(link + "B", FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(() => { try { Pump.Run(reader, writer); } catch (Exception) { } }) { IsBackground = true }.Start();

            string config = File.ReadAllText(Path.Combine(RepoDir, "003_EvnolioChromeleonFluspeedControl", "pty-config.xml"))
                .Replace("<Id>/tmp/fluspeed-drv</Id>", "<Id>" + link + "A</Id>");
            if (configure != null) config = configure(config);
            File.WriteAllText(link + ".xml", config, Encoding.Unicode);

            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(Bin, "Host.exe") + " driver Brimerel.PumpLPG3400XRS " + link + ".xml")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(Bin, "libptymodem.so");
            // UTF-8 on both sides keeps units such as "µl/min" and "ml/min²" intact for exact
            // comparisons.
            start.EnvironmentVariables["LANG"] = "C.UTF-8";
            start.StandardOutputEncoding = Encoding.UTF8;
            host = Process.Start(start);
            // Stdout and stderr feed one queue, so warnings and answers interleave in the order
            // they arrive.
            host.OutputDataReceived += (s, e) => { if (e.Data != null) output.Add(e.Data); };
            host.ErrorDataReceived += (s, e) => { if (e.Data != null) output.Add(e.Data); };
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();
            // The "wait 1" round trip gathers the startup output, including the connection and
            // symbol-tree lines, into Opening.
            Opening = Do("wait 1");
        }

        /// <summary>Sends lines to the Host and returns everything it prints until it has done them.</summary>
        public string Do(params string[] lines)
        {
            foreach (string line in lines) host.StandardInput.WriteLine(line);
            // The answer to this known property marks the end of the reply, so everything printed
            // before it belongs to the sent lines.
            host.StandardInput.WriteLine("get PumpModule.ModelVariant");
            StringBuilder text = new StringBuilder();
            string got;
            // Waits up to 60 s for each line. A silent Host ends in a TimeoutException carrying
            // the text collected so far.
            while (output.TryTake(out got, 60000))
            {
                if (got.StartsWith("PumpModule.ModelVariant = ", StringComparison.Ordinal)) return text.ToString();
                // Drops the echo of the marker command so it does not show up in the returned
                // text.
                if (got != "> get PumpModule.ModelVariant") text.AppendLine(got);
            }
            throw new TimeoutException("the Host stopped answering:\n" + text);
        }

        /// <summary>The printed value of a property: "path = value".</summary>
        public string Get(string path)
        {
            string text = Do("get " + path);
            int equals = text.IndexOf(" = ", StringComparison.Ordinal);
            // Without " = " the whole printed text is returned, so error messages reach the
            // caller.
            return equals < 0 ? text : text.Substring(equals + 3).Trim();
        }

        /// <summary>Waits (10 s by default) for the polling to bring about a value.</summary>
        public bool WaitFor(string path, string value, int seconds = 10)
        {
            // Polls every 250 ms, for example 10 s gives 40 polls. Each Get adds its own round
            // trip, so the real wait is longer. StartsWith lets "1 (Standby)" match a value with
            // more text after it.
            for (int i = 0; i < seconds * 4; i++)
            {
                if (Get(path).StartsWith(value, StringComparison.Ordinal)) return true;
                Thread.Sleep(250);
            }
            return false;
        }

        public void Dispose()
        {
            // "quit" gives the Host a chance to end on its own. It is killed only if it is still
            // running after 10 s.
            try { host.StandardInput.WriteLine("quit"); host.WaitForExit(10000); } catch (Exception) { }
            try { if (!host.HasExited) host.Kill(); } catch (Exception) { }
            // kill sends SIGTERM so socat removes its links. The Delete calls below clear whatever
            // remains.
            try { Process.Start("kill", socat.Id.ToString()).WaitForExit(); socat.WaitForExit(2000); } catch (Exception) { }
            foreach (string path in new[] { link + "A", link + "B", link + ".xml" }) try { File.Delete(path); } catch (Exception) { }
        }
    }
}
