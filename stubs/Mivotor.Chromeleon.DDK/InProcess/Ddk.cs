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
        /// <summary>Error/Abort audits written on this thread (a preflight counts its own, not a status poll's).</summary>
        [ThreadStatic] static int t_Errors;

        /// <summary>Devices and channels in the order the driver created them.</summary>
        public List<Device> Devices { get; } = new List<Device>();

        /// <summary>Where audit lines are written as they arrive (besides the trail); may be null.</summary>
        public TextWriter AuditWriter { get; set; }

        /// <summary>Set when the driver disconnected itself and told the controller so; it is not disconnected again.</summary>
        public bool DisconnectRequested { get; private set; }

        public IDevice CreateDevice(string name, string helpText) => Add(new Device(this, name, helpText));
        public IChannel CreateChannel(string name, string helpText, IType dataType) => Add(new Channel(this, name, helpText, (TypeDouble)dataType));
        public IDevice CreateDeviceOnInstrument(string name, string helpText, long instrumentMap) => Add(new Device(this, name, helpText, instrumentMap));
        public IChannel CreateChannelOnInstrument(string name, string helpText, IType dataType, long instrumentMap) => Add(new Channel(this, name, helpText, (TypeDouble)dataType, instrumentMap));
        public IGCDualDevice CreateGCDualDevice(string name, string helpText, long[] instrumentMaps, string[] sideNames, CompareProgramsEventHandler compare) =>
            Add(new GCDualDevice(this, name, helpText, instrumentMaps, sideNames, compare));
        /// <summary>The ports the drivers offer, by name.</summary>
        public Dictionary<string, object> Ports { get; } = new Dictionary<string, object>();
        public IInputPort_Provider CreateInputPort(IPortProvidingDriver driver, string name) { InputPort port = new InputPort(this, name); Ports[name] = port; return port; }
        public IGenericPort_Provider CreateGenericPort(IPortProvidingDriver driver, string name) { GenericPort port = new GenericPort(this, name); Ports[name] = port; return port; }
        public string GetInstrumentName(InstrumentID instrument)
        {
            int bit = 0;
            while (bit < 31 && ((long)instrument & (1L << bit)) == 0)
                bit++;
            return "Instrument" + (bit + 1);
        }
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
            if (level == AuditLevel.Error || level == AuditLevel.Abort)
                t_Errors++;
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
        /// Preflight of a program: every device gets OnPreflightBegin; every assignment and ramp is
        /// checked against its property's type (a ramp also needs a property that takes ramps) and an
        /// assignment is shown to the driver's preflight handler; every command step's parameters are
        /// checked and shown to the command's preflight handler; then every device gets OnPreflightEnd
        /// and, per sample of the batch, OnBatchPreflightSample. Returns the number of errors
        /// (Error/Abort audits the preflight raised on its own thread, type errors included); 0 means it may run.
        /// </summary>
        public int Preflight(RunContext context)
        {
            int before = t_Errors;
            foreach (Device device in Devices.ToArray())
                device.RaisePreflightBegin(context);
            RetentionTime last = null;
            foreach (IProgramStep step in context.ProgramSteps)
            {
                if (last != null && step.Retention.Minutes != last.Minutes)
                    foreach (Device device in Devices.ToArray())
                        device.RaisePreflightSync(context);
                last = step.Retention;
                try
                {
                    if (step is PropertyAssignmentStep assignment)
                        ((Property)assignment.Property).Preflight(assignment.NewValue, context);
                    else if (step is RampStep ramp)
                    {
                        if (!ramp.Property.RampSyntax)
                            throw new ArgumentException("takes no ramp.");
                        ramp.Property.Check(ramp.Start);
                        ramp.Property.Check(ramp.End);
                        if (ramp.Duration.Minutes <= 0)
                            throw new ArgumentException("a ramp needs a duration above 0.");
                        ramp.Property.PreflightRamp(ramp.Start, ramp.End, context, ramp.Retention, ramp.Duration);
                    }
                    else if (step is CommandStep command)
                        ((Command)command.Command).Preflight(context, command.Parameters);
                    else if (step is BroadcastStep broadcastStep)
                        foreach (Device device in Devices.ToArray())
                            device.RaisePreflightBroadcast(broadcastStep.Broadcast, context);
                }
                catch (ArgumentException ex)
                {
                    Symbol symbol = (Symbol)((step as IPropertyAssignmentStep)?.Property ?? (step as RampStep)?.Property ?? (ISymbol)(step as ICommandStep)?.Command);
                    Audit(AuditLevel.Error, symbol == null ? "Controller" : ((Symbol)symbol.Owner).Path, symbol?.Name + ": " + ex.Message);
                }
            }
            if (last != null)
                foreach (Device device in Devices.ToArray())
                    device.RaisePreflightSync(context);
            foreach (Device device in Devices.ToArray())
                device.RaisePreflightEnd(context);
            if (context.Samples.Count > 0)
            {
                BatchPreflight batch = new BatchPreflight(context.Samples);
                foreach (Device device in Devices.ToArray())
                    device.RaiseBatchPreflightBegin(batch);
                foreach (SamplePreflight sample in context.Samples)
                    foreach (Device device in Devices.ToArray())
                        device.RaiseBatchPreflightSample(sample);
                foreach (Device device in Devices.ToArray())
                    device.RaiseBatchPreflightEnd(batch);
            }
            return t_Errors - before;
        }

        /// <summary>Set by a device that aborts the current sample; the running program stops at its next step.</summary>
        public bool SampleAborted { get; set; }

        /// <summary>How long a program waits for a device's inject response.</summary>
        public TimeSpan InjectTimeout { get; set; } = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Hands the checked program to the devices (OnTransferPreflightToRun), then runs its steps at
        /// their times, each time stamp between OnLatch and OnSync of every device: assignments set
        /// their property, commands run (an Inject waits for the inject response), broadcasts go to
        /// every device, ramps go to the property's ramp handler (else they are left to the device
        /// that took them with the program). A sample run is framed by the AcquisitionStart broadcast
        /// (before the transfer) and the SequenceEnd broadcast; the steps of a sample with an injection
        /// (ZeroCross broadcast) start once every device is ready.
        /// </summary>
        public void Run(RunContext context, Func<double, bool> waitSeconds = null)
        {
            if (context.IsSample)
                SendBroadcast(Broadcast.AcquisitionStart, context);
            RunSteps(context, waitSeconds);
            if (context.IsSample)
                SendBroadcast(Broadcast.SequenceEnd, context);
        }

        void RunSteps(RunContext context, Func<double, bool> waitSeconds)
        {
            SampleAborted = false;
            foreach (Device device in Devices.ToArray())
                device.RaiseTransferPreflightToRun(context);
            context.IsExecution = true;
            // A sample with an injection (ZeroCross) starts once no device reports Ready = 0.
            bool inject = context.IsSample && context.ProgramSteps.Any(s => (s as BroadcastStep)?.Broadcast == Broadcast.ZeroCross);
            for (DateTime until = DateTime.UtcNow + InjectTimeout; inject && Devices.Any(d => (d.Find("Ready") as IntProperty)?.Value == 0); Thread.Sleep(100))
                if (DateTime.UtcNow > until)
                {
                    Audit(AuditLevel.Abort, "Controller", "The instrument did not get ready; the sample is not injected.");
                    return;
                }
            DateTime start = DateTime.UtcNow;
            foreach (IGrouping<double, IProgramStep> stamp in context.ProgramSteps.OrderBy(s => s.Retention.Minutes).GroupBy(s => s.Retention.Minutes))
            {
                double wait = stamp.Key * 60.0 - (DateTime.UtcNow - start).TotalSeconds;
                if (wait > 0)
                {
                    if (waitSeconds != null) { if (!waitSeconds(wait)) return; }
                    else Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
                if (SampleAborted)
                {
                    Audit(AuditLevel.Abort, "Controller", "The sample was aborted; the program stops.");
                    return;
                }
                RetentionTime time = stamp.First().Retention;
                foreach (Device device in Devices.ToArray())
                    device.RaiseLatch(context, time);
                foreach (IProgramStep step in stamp)
                try
                {
                    if (step is PropertyAssignmentStep assignment)
                        ((Property)assignment.Property).Set(assignment.NewValue, context, step.Retention);
                    else if (step is CommandStep command)
                        RunCommand((Command)command.Command, context, command.Parameters);
                    else if (step is BroadcastStep broadcast)
                        SendBroadcast(broadcast.Broadcast, context);
                    else if (step is RampStep ramp && !ramp.Property.SetRamp(ramp.Start, ramp.End, context, ramp.Retention, ramp.Duration))
                        Audit(AuditLevel.Normal, ((Symbol)ramp.Property.Owner).Path, string.Format(System.Globalization.CultureInfo.InvariantCulture,
                            "{0} ramp {1} -> {2} over {3} min (run by the device)", ramp.Property.Name, ramp.Start, ramp.End, ramp.Duration.Minutes));
                }
                catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException)
                {
                    Audit(AuditLevel.Error, "Controller", ex.Message);
                }
                foreach (Device device in Devices.ToArray())
                    device.RaiseSync(context, time);
            }
        }

        /// <summary>Runs a command; an inject command then waits for the device's inject response.</summary>
        public void RunCommand(Command command, IRunContext context, IDictionary<string, object> parameters = null)
        {
            if (context is RunContext run)
                run.IsExecution = true;
            InjectHandler inject = (command.Owner as Device)?.InjectHandler;
            if (inject == null || inject.InjectCommand != command)
            {
                command.Invoke(context, parameters);
                return;
            }
            inject.ResetResponse();
            command.Invoke(context, parameters);
            DateTime until = DateTime.UtcNow + InjectTimeout;
            while (!inject.WaitForResponse(TimeSpan.FromMilliseconds(100)))
            {
                if (SampleAborted)
                    return;
                if (DateTime.UtcNow > until)
                {
                    Audit(AuditLevel.Error, "Controller", "No inject response from " + command.Owner.Name + ".");
                    SampleAborted = true;
                    return;
                }
            }
        }

        /// <summary>
        /// A property set by the user, as the controller runs it: a one-step manual program (preflight,
        /// transfer to the devices, then the set). False when the preflight refused it.
        /// </summary>
        public bool SetManual(Property property, object value)
        {
            if (!property.Writeable)
                throw new InvalidOperationException(string.Format("{0} is read-only.", property.Path));
            RunContext context = RunContext.Manual();
            context.ProgramSteps.Add(new PropertyAssignmentStep(0, property, value));
            if (Preflight(context) > 0)
                return false;
            Run(context);
            return true;
        }

        /// <summary>Tells every device that a sequence (batch) starts or ends.</summary>
        public void SequenceStart(RunContext context)
        {
            SequencePreflightEventArgs old = m_Sequence;
            m_Sequence = new SequencePreflightEventArgs(context, new SequencePreflight("Sequence " + (++m_SequenceCount)));
            foreach (Device device in Devices.ToArray()) device.RaiseSequenceStart(context, m_Sequence.SequencePreflight);
            if (old != null) foreach (Device device in Devices.ToArray()) device.RaiseSequenceChange(old, m_Sequence);
        }
        SequencePreflightEventArgs m_Sequence;
        int m_SequenceCount;
        public void SequenceEnd(RunContext context) { foreach (Device device in Devices.ToArray()) device.RaiseSequenceEnd(context, m_Sequence?.SequencePreflight); }

        public void AuditMessage(AuditLevel level, string text) => Audit(level, "Driver", text);

        public event CommandEventHandler OnPreflightDisconnect;

        /// <summary>Asks the driver whether it may be disconnected now; false when it audited an error.</summary>
        public bool PreflightDisconnect()
        {
            int before = AuditTrail.Length;
            OnPreflightDisconnect?.Invoke(new CommandEventArgs(null, RunContext.Manual()));
            return !AuditTrail.Skip(before).Any(l => l.StartsWith("[" + AuditLevel.Error + "]"));
        }

        /// <summary>Sends a broadcast to every device.</summary>
        public void SendBroadcast(Broadcast broadcast, IRunContext context = null)
        {
            Audit(AuditLevel.Normal, "Controller", "Broadcast " + broadcast);
            foreach (Device device in Devices.ToArray())
                device.RaiseBroadcast(broadcast, context);
        }
    }
}
