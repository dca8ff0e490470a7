using System;
using System.IO;
using System.Linq;
using System.Threading;
using GalleVan.LC200Series.DRAMETO;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace GalleVan.LC200Series.DRAMETO.Tests
{
    /// <summary>The driver started as the Host's driver command starts it: configuration, Init, Connect.</summary>
    sealed class Session : IDisposable
    {
        public readonly IDriver Driver = new DRAMETODriver();
        public readonly Ddk Ddk = new Ddk();

        public static string DefaultConfiguration
        {
            get
            {
                using (Stream s = typeof(DRAMETODriver).Assembly.GetManifestResourceStream("GalleVan.LC200Series.DRAMETO.DefaultConfiguration.xml"))
                using (StreamReader r = new StreamReader(s))
                    return r.ReadToEnd();
            }
        }

        public Session(string configuration = null, bool connect = true)
        {
            Driver.Configuration = configuration ?? DefaultConfiguration;
            Driver.Init(Ddk);
            if (connect)
            {
                Driver.Connect();
                // The first status poll makes the device ready.
                Assert(() => Int("UV.Ready") == 1, "UV ready");
            }
        }

        public Property this[string path] => (Property)Ddk.Find(path);
        public int? Int(string path) => ((IntProperty)Ddk.Find(path)).Value;
        public double? Double(string path) => ((DoubleProperty)Ddk.Find(path)).Value;
        public Channel Channel => Ddk.Channels.Single();

        public void Set(string path, string text) => Ddk.SetManual(this[path], this[path].Type.Parse(text));
        public void Run(string path) => ((Command)Ddk.Find(path)).Invoke(RunContext.Manual());
        public bool Audited(string text) => Ddk.AuditTrail.Any(l => l.Contains(text));

        /// <summary>Waits up to 5 s for a condition the status polling brings about.</summary>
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

        static void Assert(Func<bool> condition, string what)
        {
            if (!WaitFor(condition)) throw new TimeoutException(what);
        }

        public void Dispose()
        {
            Driver.Disconnect();
            Driver.Exit();
        }
    }
}
