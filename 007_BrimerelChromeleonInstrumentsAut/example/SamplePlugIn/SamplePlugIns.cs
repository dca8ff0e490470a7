// Two small auto-configuration plug-ins for the example: they watch a "bus" file listing the
// connected devices (setting SAMPLE_DEVICES_FILE; lines <DriverID>|<ModuleID>|<AutoconfigID>|<name>)
// and report each device of their driver that is not yet configured. The pump is a DDK driver (its
// configuration is XML), the detector a native one (its configuration is a payload).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Brimerel.Chromeleon.Instruments.AutoConfiguration;

namespace SampleAutoConfigurationPlugIn
{
    public abstract class SamplePlugInBase : IAutoConfigurationPlugIn, IDisposable
    {
        /// <summary>
        /// Keyed by ModuleID alone and never cleared. Each module is reported at most once per
        /// plug-in instance, even across Stop and Start.
        /// </summary>
        private readonly HashSet<string> _reported = new HashSet<string>();
        /// <summary>
        /// The set is replaced as a whole, never changed in place, so a poll on the timer thread
        /// sees either the old set or the new one.
        /// </summary>
        private HashSet<string> _configuredModules = new HashSet<string>();
        private Timer _timer;

        public event EventHandler<NewHardwareEventArgs> OnNewHardwareConnected;
        public event EventHandler<HardwareMonitorStatusEventArgs> OnMonitorStatusUpdate;

        public abstract string DriverID { get; }

        public HardwareMonitorStatus Status { get; private set; }

        protected abstract bool IsDDK { get; }

        public void Start()
        {
            SetStatus(HardwareMonitorStatus.Running);
            // The first poll runs at once, then every 200 ms on a thread-pool thread. A slow poll
            // can overlap the next one.
            _timer = new Timer(_ => Poll(), null, 0, 200);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
            SetStatus(HardwareMonitorStatus.Stopped);
        }

        private void SetStatus(HardwareMonitorStatus status)
        {
            Status = status;
            OnMonitorStatusUpdate?.Invoke(this, new HardwareMonitorStatusEventArgs(status));
        }

        public void UpdateListOfConfiguredDevices(IList<DriverInstanceInfo> configuredDevices)
        {
            // Only this driver's modules count. Modules configured for other drivers may share a
            // ModuleID.
            _configuredModules = new HashSet<string>(configuredDevices.Where(d => d.DriverID == DriverID).Select(d => d.ModuleID));
        }

        private void Poll()
        {
            string file = Environment.GetEnvironmentVariable("SAMPLE_DEVICES_FILE");
            // Without the setting or the file, nothing is reported and the status stays Running.
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] f = line.Split('|');
                // Lines with fewer than four fields are skipped and extra fields are ignored.
                // Configured modules are not added to _reported, so one that later drops out of
                // the configured list is still reported once.
                if (f.Length < 4 || f[0] != DriverID || _configuredModules.Contains(f[1])) continue;
                lock (_reported)
                {
                    // The lock keeps two overlapping polls from reporting the same module twice.
                    // The event is raised outside it.
                    if (!_reported.Add(f[1])) continue;
                }
                OnNewHardwareConnected?.Invoke(this, new NewHardwareEventArgs(DriverID, f[1], f[2], IsDDK, f[3]));
            }
        }

        public abstract DriverConfiguration SendFullConfiguration(string moduleID, string autoconfigurationID);

        public void Dispose()
        {
            _timer?.Dispose();
        }
    }

    public class SamplePumpPlugIn : SamplePlugInBase
    {
        public override string DriverID => "Sample.Pump";

        protected override bool IsDDK => true;

        public override DriverConfiguration SendFullConfiguration(string moduleID, string autoconfigurationID)
        {
            return new DriverConfiguration("Pump_" + moduleID,
                $"<Configuration><Driver ModuleID=\"{moduleID}\" AutoconfigID=\"{autoconfigurationID}\" Name=\"Pump_{moduleID}\"/></Configuration>");
        }
    }

    public class SampleDetectorPlugIn : SamplePlugInBase
    {
        public override string DriverID => "Sample.Detector";

        protected override bool IsDDK => false;

        public override DriverConfiguration SendFullConfiguration(string moduleID, string autoconfigurationID)
        {
            // A native driver gets a display name, a driver DLL name and an opaque byte payload
            // instead of XML.
            return new DriverConfiguration("Detector_" + moduleID, "SampleDetector.dll",
                Encoding.UTF8.GetBytes($"ModuleID={moduleID};AutoconfigID={autoconfigurationID}"));
        }
    }
}
