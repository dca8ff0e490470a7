using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;

namespace Trace1300.Driver.Tests
{
    /// <summary>The driver started as the Host's driver command starts it: configuration, Init, ports, Connect.</summary>
    sealed class Session : IDisposable
    {
        /// <summary>
        /// Each session owns one driver and one Ddk, and Dispose ends both the connection and the
        /// driver.
        /// </summary>
        public readonly IDriver Driver = new Trace1300.Driver.Driver();
        public readonly Ddk Ddk = new Ddk();

        public static string DefaultConfiguration
        {
            get
            {
                // The default configuration is embedded in the driver assembly. A renamed resource
                // gives a null stream, and the StreamReader constructor then throws.
                using (Stream s = typeof(Trace1300.Driver.Driver).Assembly.GetManifestResourceStream("Trace1300.Driver.DefaultConfig.xml"))
                using (StreamReader r = new StreamReader(s))
                    return r.ReadToEnd();
            }
        }

        public Session(string configuration = null, bool connect = true)
        {
            // This follows the Host's order: configuration before Init, ports after Init, Connect
            // last.
            Driver.Configuration = configuration ?? DefaultConfiguration;
            Driver.Init(Ddk);
            ((IPortProvidingDriver)Driver).InitPorts(Ddk);
            if (connect)
                Driver.Connect();
        }

        public Property this[string path] => (Property)Ddk.Find(path);
        public int? Int(string path) => ((IntProperty)Ddk.Find(path)).Value;
        /// <summary>
        /// Text is parsed by the property's own type, so forms such as "On" or "100" work wherever
        /// that type accepts them.
        /// </summary>
        public void Set(string path, string text) => Ddk.SetManual(this[path], this[path].Type.Parse(text));
        public void Run(string path) => ((Command)Ddk.Find(path)).Invoke(RunContext.Manual());
        public bool Audited(string text) => Ddk.AuditTrail.Any(l => l.Contains(text));

        /// <summary>Preflight of a sample program; returns the number of errors.</summary>
        public int Preflight(params ProgramStep[] steps)
        {
            RunContext context = new RunContext { IsSample = true };
            foreach (ProgramStep step in steps)
                context.ProgramSteps.Add(step);
            return Ddk.Preflight(context);
        }

        public PropertyAssignmentStep At(double minutes, string path, string text) => new PropertyAssignmentStep(minutes, this[path], this[path].Type.Parse(text));

        /// <summary>A sample program: the settings, the first channel's AcqOn, the run's start broadcasts at 0, AcqOff at <paramref name="acqOff"/> min.</summary>
        public RunContext SampleProgram(double acqOff, params ProgramStep[] settings)
        {
            RunContext context = new RunContext { IsSample = true };
            foreach (ProgramStep step in settings)
                context.ProgramSteps.Add(step);
            // Acquisition uses channel 0 only, so a configuration without a channel throws here.
            context.ProgramSteps.Add(new CommandStep(0, Ddk.Channels[0].AcquisitionOnCommand));
            context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.ZeroCross));
            context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.MethodDownload));
            context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.RetentionZeroCrossed));
            context.ProgramSteps.Add(new CommandStep(acqOff, Ddk.Channels[0].AcquisitionOffCommand));
            return context;
        }

        /// <summary>The GC stand-in's parameter file, beside the tests.</summary>
        public static string ParameterFile => Path.Combine(Path.GetDirectoryName(typeof(Trace1300GcSim.GcSimulator).Assembly.Location), "gc-parameters.txt");

        /// <summary>The default configuration in Normal mode, pointed at the GC stand-in's port.</summary>
        public static string LanConfiguration(int port) =>
            DefaultConfiguration.Replace("OperationMode=\"Simulation\"", "OperationMode=\"Normal\"").Replace("TCPPort=\"4000\"", "TCPPort=\"" + port + "\"");

        /// <summary>
        /// Polls every 50 ms and returns false once the deadline has passed, five seconds by
        /// default.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        public void Dispose()
        {
            // Disconnect runs before Exit, also for sessions made with connect: false.
            Driver.Disconnect();
            Driver.Exit();
        }
    }
}
