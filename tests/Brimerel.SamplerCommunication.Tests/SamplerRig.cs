using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using BrimerelSamplerSim;

namespace Brimerel.SamplerCommunication.Tests
{
    /// <summary>A socat pty pair, the sampler stand-in on one end and the example program (the
    /// part's start) on the other, with the modem-line shim preloaded as the README says.</summary>
    public sealed class SamplerRig : IDisposable
    {
        public readonly SamplerSimulator Sampler = new SamplerSimulator();
        private readonly Process socat, example;
        private readonly BlockingCollection<string> output = new BlockingCollection<string>();

        /// <summary>
        /// The bin folder under the first ancestor of the test directory that holds
        /// Directory.Build.props.
        /// </summary>
        public static string RepoBin
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Directory.Build.props"))) dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "bin");
            }
        }

        public SamplerRig(string port = null)
        {
            // Random link names let rigs run side by side without sharing a pty.
            string link = "/tmp/s037-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + link + "A pty,raw,echo=0,link=" + link + "B") { UseShellExecute = false });
            // socat creates the links asynchronously, so this waits up to 50 × 50 ms = 2.5 s for
            // them.
            for (int i = 0; i < 50 && !File.Exists(link + "B"); i++) Thread.Sleep(50);
            // A one-byte buffer stops replies from sitting in the stream's buffer.
            FileStream device = new FileStream(link + "B", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            // The thread runs in the background so it cannot keep the test process alive. Its
            // exceptions are dropped because the device goes away on Dispose.
            new Thread(() => { try { Sampler.Run(device); } catch (Exception) { } }) { IsBackground = true }.Start();

            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(RepoBin, "SamplerCommunicationExample.exe") + " " + (port ?? link + "A"))
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(RepoBin, "libptymodem.so");
            example = Process.Start(start);
            // Lines are queued here and taken by Do. The handler is attached before reading begins
            // so no line is missed.
            example.OutputDataReceived += (s, e) => { if (e.Data != null) output.Add(e.Data); };
            example.BeginOutputReadLine();
        }

        /// <summary>Sends one action line and collects output lines up to one matching untilPattern.</summary>
        public string Do(string line, string untilPattern, int timeoutMs = 15000)
        {
            if (line != null) example.StandardInput.WriteLine(line);
            System.Text.StringBuilder seen = new System.Text.StringBuilder();
            string next;
            // The timeout applies to each line, not to the whole wait.
            while (output.TryTake(out next, timeoutMs))
            {
                seen.AppendLine(next);
                if (Regex.IsMatch(next, untilPattern)) return seen.ToString();
            }
            throw new TimeoutException("no '" + untilPattern + "' after '" + line + "', got:\n" + seen);
        }

        public void Dispose()
        {
            // Ask the example to quit first and kill it only if it is still running.
            try { example.StandardInput.WriteLine("quit"); example.WaitForExit(5000); } catch (Exception) { }
            try { if (!example.HasExited) example.Kill(); } catch (Exception) { }
            // SIGTERM, so that socat removes its links.
            try { Process.Start("kill", socat.Id.ToString()).WaitForExit(); socat.WaitForExit(3000); } catch (Exception) { }
        }
    }
}
