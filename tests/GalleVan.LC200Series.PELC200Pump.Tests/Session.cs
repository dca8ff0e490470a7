using System;
using System.IO;
using System.Linq;
using System.Threading;
using GalleVan.LC200Series.PELC200Pump;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace GalleVan.LC200Series.PELC200Pump.Tests
{
    /// <summary>The pump driver started as the Host's driver command starts it: configuration, Init, Connect (demo mode).</summary>
    sealed class Session : IDisposable
    {
        public readonly IDriver Driver = new PELC200PumpDriver();
        public readonly Ddk Ddk = new Ddk();
        readonly bool m_Connected;

        public static string DefaultConfiguration
        {
            get
            {
                using (Stream s = typeof(PELC200PumpDriver).Assembly.GetManifestResourceStream("GalleVan.LC200Series.PELC200Pump.DefaultConfiguration.xml"))
                using (StreamReader r = new StreamReader(s))
                    return r.ReadToEnd();
            }
        }

        public Session(string configuration = null, bool connect = true)
        {
            Driver.Configuration = configuration ?? DefaultConfiguration;
            Driver.Init(Ddk);
            if (connect)
                Driver.Connect();
            m_Connected = connect;
        }

        public Property this[string path] => (Property)Ddk.Find(path);
        public int? Int(string path) => ((IntProperty)Ddk.Find(path)).Value;
        public double? Double(string path) => ((DoubleProperty)Ddk.Find(path)).Value;

        /// <summary>A value set by the user: a one-step manual program, as the Host runs it.</summary>
        public bool Set(string path, string text) => Ddk.SetManual(this[path], this[path].Type.Parse(text));
        public bool Audited(string text) => Ddk.AuditTrail.Any(l => l.Contains(text));
        public int Count(string text) => Ddk.AuditTrail.Count(l => l.Contains(text));

        /// <summary>A program of "minutes path = value" / "minutes path = ramp from to duration" / "minutes broadcast NAME" lines.</summary>
        public RunContext Program(params string[] lines)
        {
            RunContext context = new RunContext { IsReadyCheck = true, IsSample = true };
            foreach (string line in lines)
            {
                string[] parts = line.Split(new[] { ' ' }, 2);
                double minutes = double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
                if (parts[1].StartsWith("broadcast "))
                {
                    context.ProgramSteps.Add(new BroadcastStep(minutes, (Mivotor.Chromeleon.Symbols.Broadcast)Enum.Parse(typeof(Mivotor.Chromeleon.Symbols.Broadcast), parts[1].Substring(10))));
                    continue;
                }
                string[] assignment = parts[1].Split('=');
                Property property = this[assignment[0].Trim()];
                string[] value = assignment[1].Trim().Split(' ');
                if (value[0] == "ramp")
                    context.ProgramSteps.Add(new RampStep(minutes, property, double.Parse(value[1], System.Globalization.CultureInfo.InvariantCulture), double.Parse(value[2], System.Globalization.CultureInfo.InvariantCulture), double.Parse(value[3], System.Globalization.CultureInfo.InvariantCulture)));
                else
                    context.ProgramSteps.Add(new PropertyAssignmentStep(minutes, property, double.Parse(value[0], System.Globalization.CultureInfo.InvariantCulture)));
            }
            return context;
        }

        /// <summary>Waits up to 5 s for a condition the status thread brings about.</summary>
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
            if (m_Connected)
                Driver.Disconnect();
            Driver.Exit();
        }
    }
}
