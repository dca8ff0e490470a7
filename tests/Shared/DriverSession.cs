using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;

namespace TestSupport
{
    /// <summary>A driver started as the Host's driver command starts it: configuration, Init, Connect.</summary>
    class DriverSession<TDriver> : IDisposable where TDriver : IDriver, new()
    {
        public readonly IDriver Driver = new TDriver();
        public readonly Ddk Ddk = new Ddk();
        protected bool Connected;

        /// <summary>The driver's DefaultConfiguration.xml resource.</summary>
        public static string DefaultConfiguration
        {
            get
            {
                using (Stream s = typeof(TDriver).Assembly.GetManifestResourceStream(typeof(TDriver).Namespace + ".DefaultConfiguration.xml"))
                using (StreamReader r = new StreamReader(s))
                    return r.ReadToEnd();
            }
        }

        public DriverSession(string configuration, bool connect)
        {
            Driver.Configuration = configuration ?? DefaultConfiguration;
            Driver.Init(Ddk);
            if (connect)
                Driver.Connect();
            Connected = connect;
        }

        public Property this[string path] => (Property)Ddk.Find(path);
        public int? Int(string path) => ((IntProperty)Ddk.Find(path)).Value;
        public double? Double(string path) => ((DoubleProperty)Ddk.Find(path)).Value;

        /// <summary>A value set by the user: a one-step manual program, as the Host runs it.</summary>
        public bool Set(string path, string text) => Ddk.SetManual(this[path], this[path].Type.Parse(text));
        public bool Audited(string text) => Ddk.AuditTrail.Any(l => l.Contains(text));

        /// <summary>Waits (5 s by default) for a condition the driver's threads bring about.</summary>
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
            if (Connected)
                Driver.Disconnect();
            Driver.Exit();
        }
    }
}
