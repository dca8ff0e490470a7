using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ChargerSim;

namespace ChargerMaintenance.Tests
{
    /// <summary>The charger stand-in on a socat pty pair whose program end is listed as a serial
    /// port (/dev/ttyUSB...), and ChargerMaintenance.exe started from bin/ as the README says.</summary>
    public sealed class ChargerRig : IDisposable
    {
        /// <summary>
        /// The simulator is public so a test can reach its devices, for example through Module
        /// below.
        /// </summary>
        public readonly ChargerSimulator Sim = new ChargerSimulator();
        public readonly string Port;
        private readonly Process socat;
        private readonly FileStream input, output;

        public static string Bin
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Directory.Build.props"))) dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "bin");
            }
        }

        public ChargerRig()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            // An 8-character GUID prefix keeps rigs running side by side on different ports and
            // links.
            Port = "/dev/ttyUSBcm" + id;
            string device = "/tmp/cm-" + id;
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + device) { UseShellExecute = false });
            // Waits up to 50 × 50 ms = 2.5 s for socat to create the link. If the link never
            // appears, opening the stream below throws.
            for (int i = 0; i < 50 && !File.Exists(device); i++) Thread.Sleep(50);
            // Reading and writing use separate streams on the same pty end. A buffer size of 1
            // passes each byte on at once.
            input = new FileStream(device, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            output = new FileStream(device, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            // The thread is a background thread, so it does not keep the test process alive.
            // Swallowing exceptions keeps one unhandled on this thread from bringing down the test
            // host.
            new Thread(() => { try { Sim.Run(input, output); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        public SimModule Module(int address) { return (SimModule)Sim.Devices[address]; }

        /// <summary>Runs the program with "-p port" first; returns exit code, stdout and stderr.</summary>
        public Result Run(params string[] args)
        {
            return Start(Bin, "-p " + Port + " " + string.Join(" ", args));
        }

        public static Result Start(string workingDirectory, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(Bin, "ChargerMaintenance.exe") + " " + arguments)
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = workingDirectory };
            start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(Bin, "libptymodem.so");
            using (Process p = Process.Start(start))
            {
                // Stderr is drained asynchronously while stdout is read to the end. Reading the
                // two one after the other could hang if the program filled the stderr pipe first.
                System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
                string outText = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(120000)) p.Kill();
                return new Result { Code = p.ExitCode, Out = outText, Err = err.Result };
            }
        }

        public class Result
        {
            public int Code;
            public string Out, Err;
            public override string ToString() { return "exit " + Code + "\n" + Out + Err; }
        }

        public void Dispose()
        {
            // SIGTERM, so that socat removes its links.
            try { Process.Start("kill", socat.Id.ToString()).WaitForExit(); socat.WaitForExit(3000); } catch (Exception) { }
            input.Dispose();
            output.Dispose();
        }
    }
}
