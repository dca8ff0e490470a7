// Stand-in for the instrument controller (DDK V1) as the Host runs it in-process: the IDDK handed
// to a driver's Init. Holds the symbol tree the driver creates, collects the audit trail, takes the
// driver's disconnect request, and runs programs through preflight, transfer and timed execution.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.InProcess
{
    public class Ddk : IDDK
    {
        readonly List<string> m_Audit = new List<string>();

        /// <summary>Devices and channels in the order the driver created them.</summary>
        public List<Device> Devices { get; } = new List<Device>();

        /// <summary>Where audit lines are written as they arrive (besides the trail); may be null.</summary>
        public TextWriter AuditWriter { get; set; }

        /// <summary>Set when the driver asked the controller to disconnect it.</summary>
        public bool DisconnectRequested { get; private set; }

        public IDevice CreateDevice(string name, string helpText) => Add(new Device(this, name, helpText));
        public IChannel CreateChannel(string name, string helpText, ITypeDouble dataType) => Add(new Channel(this, name, helpText, (TypeDouble)dataType));
        public ITypeDouble CreateDouble(double min, double max, int precision) => new TypeDouble(min, max, precision);
        public ITypeInt CreateInt(int min, int max) => new TypeInt(min, max);
        public ITypeString CreateString(int maxLength) => new TypeString(maxLength);

        public void Disconnect()
        {
            DisconnectRequested = true;
            Audit(AuditLevel.Warning, "Controller", "The driver asked to be disconnected.");
        }

        T Add<T>(T device) where T : Device
        {
            if (Find(device.Name) != null)
                throw new ArgumentException("A device named " + device.Name + " already exists.");
            Devices.Add(device);
            return device;
        }

        public void Audit(AuditLevel level, string source, string text)
        {
            string line = string.Format("[{0}] {1}: {2}", level, source, text);
            lock (m_Audit)
                m_Audit.Add(line);
            AuditWriter?.WriteLine("audit " + line);
        }

        /// <summary>The audit trail so far.</summary>
        public string[] AuditTrail { get { lock (m_Audit) return m_Audit.ToArray(); } }

        /// <summary>A device by name, or a symbol by "Device.Name" path; null when absent.</summary>
        public Symbol Find(string path)
        {
            string[] parts = path.Trim().Split(new[] { '.' }, 2);
            Device device = Devices.FirstOrDefault(d => string.Equals(d.Name, parts[0], StringComparison.OrdinalIgnoreCase));
            if (device == null || parts.Length == 1)
                return device;
            return device.Find(parts[1]);
        }

        public Channel[] Channels => Devices.OfType<Channel>().ToArray();

        /// <summary>
        /// Preflight of a program: every assignment is checked against its property's type and shown
        /// to the driver's preflight handler, then every device gets OnPreflightEnd. Returns the
        /// number of errors (Error/Abort audits raised meanwhile, type errors included); 0 means it may run.
        /// </summary>
        public int Preflight(RunContext context)
        {
            int before = AuditTrail.Length;
            foreach (PropertyAssignmentStep step in context.ProgramSteps.OfType<PropertyAssignmentStep>())
            {
                Property property = (Property)step.Property;
                try { property.Preflight(step.NewValue, context); }
                catch (ArgumentException ex)
                {
                    Audit(AuditLevel.Error, property.Owner.Name, property.Name + ": " + ex.Message);
                }
            }
            foreach (Device device in Devices.ToArray())
                device.RaisePreflightEnd(context);
            return AuditTrail.Skip(before).Count(l => l.StartsWith("[" + AuditLevel.Error + "]") || l.StartsWith("[" + AuditLevel.Abort + "]"));
        }

        /// <summary>Hands the checked program to the devices (OnTransferPreflightToRun), then runs its steps at their times.</summary>
        public void Run(RunContext context, Func<double, bool> waitSeconds = null)
        {
            foreach (Device device in Devices.ToArray())
                device.RaiseTransferPreflightToRun(context);
            DateTime start = DateTime.UtcNow;
            foreach (IProgramStep step in context.ProgramSteps.OrderBy(s => s.Retention.Minutes))
            {
                double wait = step.Retention.Minutes * 60.0 - (DateTime.UtcNow - start).TotalSeconds;
                if (wait > 0)
                {
                    if (waitSeconds != null) { if (!waitSeconds(wait)) return; }
                    else Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
                try
                {
                    if (step is PropertyAssignmentStep assignment)
                        ((Property)assignment.Property).Set(assignment.NewValue, context);
                    else if (step is CommandStep command)
                        ((Command)command.Command).Invoke(context);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
                {
                    Audit(AuditLevel.Error, "Controller", ex.Message);
                }
            }
        }

        /// <summary>Sends a broadcast to every device.</summary>
        public void SendBroadcast(Broadcast broadcast)
        {
            Audit(AuditLevel.Normal, "Controller", "Broadcast " + broadcast);
            foreach (Device device in Devices.ToArray())
                device.RaiseBroadcast(broadcast);
        }
    }
}
