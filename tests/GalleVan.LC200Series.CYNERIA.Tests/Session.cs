using System;
using System.IO;
using System.Linq;
using System.Threading;
using GalleVan.LC200Series.CYNERIA;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace GalleVan.LC200Series.CYNERIA.Tests
{
    /// <summary>The sampler driver started as the Host's driver command starts it: configuration, Init, Connect (demo mode).</summary>
    sealed class Session : IDisposable
    {
        public readonly IDriver Driver = new CYNERIADriver();
        public readonly Ddk Ddk = new Ddk();
        readonly bool m_Connected;

        public static string DefaultConfiguration
        {
            get
            {
                using (Stream s = typeof(CYNERIADriver).Assembly.GetManifestResourceStream("GalleVan.LC200Series.CYNERIA.DefaultConfiguration.xml"))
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
        public Command Inject => (Command)Ddk.Find("Sampler.Inject");

        /// <summary>A value set by the user: a one-step manual program, as the Host runs it.</summary>
        public bool Set(string path, string text) => Ddk.SetManual(this[path], this[path].Type.Parse(text));
        public bool Audited(string text) => Ddk.AuditTrail.Any(l => l.Contains(text));

        /// <summary>Waits for a condition the driver's threads bring about.</summary>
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
