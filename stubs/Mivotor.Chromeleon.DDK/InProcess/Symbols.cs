// Stand-in for the instrument controller's symbol tree (DDK V1): the Host's in-process devices,
// channels, commands and properties. Values are kept, typed input is range-checked, setting a
// property or running a command raises the driver's handlers with real event args, a channel
// collects the data a driver sends while its acquisition is on, and audit messages go to the Ddk.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.InProcess
{
    public abstract class Symbol : ISymbol
    {
        protected Symbol(Ddk ddk, string name, IStruct owner) { Ddk = ddk; Name = name; Owner = owner; }
        public Ddk Ddk { get; }
        public string Name { get; }
        public IStruct Owner { get; protected set; }
        public bool ExcludeFromSymbolTable { get; set; }
        public AuditLevel AuditLevel { get; set; } = AuditLevel.Normal;
        public bool ImmediateNotReady { get; set; }
        public string Path => Owner == null ? Name : ((Symbol)Owner).Path + "." + Name;

        /// <summary>The device the symbol belongs to (its nearest owner that is a device).</summary>
        public IDevice Device
        {
            get
            {
                ISymbol s = Owner;
                while (s != null && !(s is IDevice))
                    s = s.Owner;
                return (IDevice)s;
            }
        }
    }

    public class Struct : Symbol, IStruct
    {
        public Struct(Ddk ddk, string name, IStruct owner) : base(ddk, name, owner) { }

        /// <summary>Properties and commands, in the order the driver created them.</summary>
        public List<Symbol> Children { get; } = new List<Symbol>();

        public IProperty DefaultGetProperty { get; set; }
        public IProperty DefaultSetProperty { get; set; }
        public SymbolType Type => this is Channel ? SymbolType.Channel : this is Device ? SymbolType.Device : SymbolType.Group;

        /// <summary>A child by name, or a child of a child struct by "Struct.Name".</summary>
        public Symbol Find(string name)
        {
            Symbol child = Children.FirstOrDefault(c => string.Equals(c.Name, name.Trim(), StringComparison.OrdinalIgnoreCase));
            int dot = name.IndexOf('.');
            if (child != null || dot < 0)
                return child;
            return (Find(name.Substring(0, dot)) as Struct)?.Find(name.Substring(dot + 1));
        }

        protected T Add<T>(T child) where T : Symbol
        {
            if (Find(child.Name) != null)
                throw new ArgumentException(string.Format("{0} already has a symbol named {1}.", Name, child.Name));
            Children.Add(child);
            return child;
        }

        static string NameOf(StandardPropertyID id)
        {
            switch (id)
            {
                case StandardPropertyID.DeviceModelNumber: return "ModelNo";
                case StandardPropertyID.DeviceSerialNumber: return "SerialNo";
                case StandardPropertyID.DeviceReady: return "Ready";
                case StandardPropertyID.Pressure: return "Value";
                case StandardPropertyID.PressureLowerLimit: return "LowerLimit";
                case StandardPropertyID.PressureUpperLimit: return "UpperLimit";
                default: return id.ToString();
            }
        }

        public IIntProperty CreateStandardProperty(StandardPropertyID id, ITypeInt dataType) => CreateProperty(NameOf(id), "", dataType);
        public IDoubleProperty CreateStandardProperty(StandardPropertyID id, ITypeDouble dataType) => CreateProperty(NameOf(id), "", dataType);
        public IStringProperty CreateStandardProperty(StandardPropertyID id, ITypeString dataType) => CreateProperty(NameOf(id), "", dataType);
        public IIntProperty CreateProperty(string name, string helpText, ITypeInt dataType) => Add(new IntProperty(Ddk, name, this, helpText, (TypeInt)dataType));
        public IDoubleProperty CreateProperty(string name, string helpText, ITypeDouble dataType) => Add(new DoubleProperty(Ddk, name, this, helpText, (TypeDouble)dataType));
        public IStringProperty CreateProperty(string name, string helpText, ITypeString dataType) => Add(new StringProperty(Ddk, name, this, helpText, (TypeString)dataType));

        public IIntProperty CreateBooleanProperty(string name, string helpText, string falseName, string trueName)
        {
            TypeInt type = new TypeInt(0, 1);
            type.AddNamedValue(falseName, 0);
            type.AddNamedValue(trueName, 1);
            return CreateProperty(name, helpText, type);
        }
    }

    public class Device : Struct, IDevice, CmSymbols.IAttributeDefinition
    {
        public Device(Ddk ddk, string name, string helpText, long instrumentMap = 1) : base(ddk, name, null) { HelpText = helpText; InstrumentMap = instrumentMap; }
        public string HelpText { get; }
        public long InstrumentMap { get; }

        /// <summary>The attributes the driver gave the device, by number.</summary>
        public SortedDictionary<int, object> Attributes { get; } = new SortedDictionary<int, object>();
        public void AddSmall(int id, char value) { Attributes[id] = value; }
        public void AddString(int id, string value) { Attributes[id] = value; }

        public void AuditMessage(AuditLevel level, string text) => Ddk.Audit(level, Name, text);
        public ICommand CreateCommand(string name, string helpText) => Add(new Command(Ddk, name, this, helpText));
        public void SetOwner(IDevice owner) { Owner = owner; }

        public IStruct CreateStruct(string name, string helpText) => Add(new Struct(Ddk, name, this));
        public IFlowHandler CreateFlowHandler(ITypeDouble flowType, int componentCount, int componentPrecision) => new FlowHandler(this, (TypeDouble)flowType, componentCount, componentPrecision);
        public IInjectHandler CreateInjectHandler(ITypeDouble volumeType, ITypeInt positionType)
        {
            InjectHandler = new InjectHandler(this, (TypeDouble)volumeType, (TypeInt)positionType);
            return InjectHandler;
        }

        /// <summary>The device's inject handler, when it has one.</summary>
        public InjectHandler InjectHandler { get; private set; }

        /// <summary>The device stops the current sample: audited, and the running program ends.</summary>
        public void AbortSample(string message)
        {
            Ddk.Audit(AuditLevel.Abort, Name, message);
            Ddk.SampleAborted = true;
        }

        public event SequencePreflightEventHandler OnSequenceStart;
        public event SequencePreflightEventHandler OnSequenceEnd;
        public event PreflightEventHandler OnPreflightBegin;
        public event SamplePreflightEventHandler OnBatchPreflightSample;
        public event PreflightEventHandler OnPreflightEnd;
        public event PreflightEventHandler OnTransferPreflightToRun;
        public event BroadcastEventHandler OnBroadcast;

        internal void RaiseSequenceStart(IRunContext context, ISequencePreflight sequence = null) => OnSequenceStart?.Invoke(new SequencePreflightEventArgs(context, sequence));
        internal void RaiseSequenceEnd(IRunContext context, ISequencePreflight sequence = null) => OnSequenceEnd?.Invoke(new SequencePreflightEventArgs(context, sequence));
        internal void RaisePreflightBegin(IRunContext context) => OnPreflightBegin?.Invoke(new PreflightEventArgs(context));
        internal void RaiseBatchPreflightSample(ISamplePreflight sample) => OnBatchPreflightSample?.Invoke(new SamplePreflightEventArgs(sample));
        internal void RaisePreflightEnd(IRunContext context) => OnPreflightEnd?.Invoke(new PreflightEventArgs(context));
        internal void RaiseTransferPreflightToRun(IRunContext context) => OnTransferPreflightToRun?.Invoke(new PreflightEventArgs(context));
        internal void RaiseBroadcast(Broadcast broadcast, IRunContext context = null) => OnBroadcast?.Invoke(new BroadcastEventArgs(broadcast) { RunContext = context, Modality = context == null ? null : "Run" });
        internal void RaisePreflightBroadcast(Broadcast broadcast, IRunContext context) => OnPreflightBroadcast?.Invoke(new BroadcastEventArgs(broadcast) { RunContext = context, Modality = "Preflight" });
        public event BroadcastEventHandler OnPreflightBroadcast;
        public bool DelayTermination { get; set; }
        public int TerminationTimeout { get; set; }

        public event RuntimeEventHandler OnLatch;
        public event RuntimeEventHandler OnSync;
        public event PreflightEventHandler OnPreflightSync;
        public event BatchPreflightEventHandler OnBatchPreflightBegin;
        public event BatchPreflightEventHandler OnBatchPreflightEnd;
        public event SequenceChangeEventHandler OnSequenceChange;

        internal void RaiseLatch(IRunContext context, RetentionTime time) => OnLatch?.Invoke(new RuntimeEventArgs(context, time));
        internal void RaiseSync(IRunContext context, RetentionTime time) => OnSync?.Invoke(new RuntimeEventArgs(context, time));
        internal void RaisePreflightSync(IRunContext context) => OnPreflightSync?.Invoke(new PreflightEventArgs(context));
        internal void RaiseBatchPreflightBegin(IBatchPreflight batch) => OnBatchPreflightBegin?.Invoke(new BatchPreflightEventArgs(batch));
        internal void RaiseBatchPreflightEnd(IBatchPreflight batch) => OnBatchPreflightEnd?.Invoke(new BatchPreflightEventArgs(batch));
        internal void RaiseSequenceChange(SequencePreflightEventArgs old, SequencePreflightEventArgs now) => OnSequenceChange?.Invoke(old, now);
    }

    public class Channel : Device, IChannel
    {
        readonly List<int> m_Data = new List<int>();
        DateTime m_Start;
        double? m_Latch, m_StartLatch;
        int m_Limit = int.MaxValue;

        public Channel(Ddk ddk, string name, string helpText, TypeDouble signalType, long instrumentMap = 1) : base(ddk, name, helpText, instrumentMap)
        {
            SignalType = signalType;
            AcquisitionOnCommand = CreateCommand("AcqOn", "Starts data acquisition.");
            AcquisitionOffCommand = CreateCommand("AcqOff", "Stops data acquisition.");
            TypeInt state = new TypeInt(0, 1);
            state.AddNamedValue("Off", 0);
            state.AddNamedValue("On", 1);
            AcquisitionStateProperty = CreateProperty("AcquisitionState", "", state);
            AcquisitionStateProperty.Writeable = false;
            AcquisitionStateProperty.Update(0);
            AverageProperty = CreateProperty("Average", "", new TypeInt(0, 1));
            MaxAutoStepProperty = CreateProperty("MaxAutoStep", "", new TypeDouble(0, 100, 3));
            SignalFactorProperty = CreateProperty("SignalFactor", "", new TypeDouble(0, 1e6, 6));
            StepProperty = CreateProperty("Step", "", new TypeDouble(0, 100, 3));
            TimeStepDivisorProperty = CreateProperty("TimeStepDivisor", "", new TypeInt(1, 10000));
            TimeStepFactorProperty = CreateProperty("TimeStepFactor", "", new TypeInt(1, 10000));
            OnLatch += args => m_Latch = args.RetentionTime.Minutes;
            OnSync += args => m_Latch = null;
        }

        public TypeDouble SignalType { get; }
        public ICommand AcquisitionOnCommand { get; }
        public ICommand AcquisitionOffCommand { get; }
        public IIntProperty AcquisitionStateProperty { get; }
        public IIntProperty AverageProperty { get; }
        public IDoubleProperty MaxAutoStepProperty { get; }
        public IDoubleProperty SignalFactorProperty { get; }
        public IDoubleProperty StepProperty { get; }
        public IIntProperty TimeStepDivisorProperty { get; }
        public IIntProperty TimeStepFactorProperty { get; }
        public string PhysicalQuantity { get; set; }
        public List<IProperty> ChannelInfo { get; } = new List<IProperty>();
        public event DataFinishedEventHandler OnDataFinished;

        public bool Acquiring => AcquisitionStateProperty.Value == 1;

        /// <summary>Data points received during the current (or last) acquisition.</summary>
        public int[] Data { get { lock (m_Data) return m_Data.ToArray(); } }

        public void AddPropertyToChannelInfo(IProperty property) { ChannelInfo.Add(property); }

        public bool NeedsIntegration { get; set; } = true;

        /// <summary>Points with values: kept as counts of the signal factor (value = count x SignalFactor), as UpdateData's data.</summary>
        public void UpdateDataEx(DataPointInt64[] dataPoints)
        {
            if (dataPoints != null)
                UpdateDataEx(dataPoints.Select(p => new DataPointEx(p.Time / 1e6, p.Value)).ToArray());
        }

        public void UpdateDataEx(DataPointEx[] dataPoints)
        {
            if (dataPoints == null)
                return;
            double factor = SignalFactorProperty.Value.GetValueOrDefault(1.0);
            if (factor <= 0)
                factor = 1.0;
            UpdateData(0, dataPoints.Select(p => (int)Math.Round(p.Data / factor)).ToArray());
        }

        double[] m_Ripple, m_Linearity;

        public void CreatePumpRippleCalculator(double minPressure, double warningRipple, double minFlow, double errorRipple, long minPoints)
            => m_Ripple = new[] { minPressure, warningRipple, minFlow, errorRipple, minPoints };

        public void CreatePressureChannelLinearityCalculator(double minSlope, double maxSlope, int slopeDigits, double minOffset, double maxOffset, int offsetDigits, double minCorrelation, int correlationDigits)
            => m_Linearity = new[] { minSlope, maxSlope, minOffset, maxOffset, minCorrelation };

        /// <summary>The ripple and linearity of the finished acquisition, audited as the calculators' results.</summary>
        void AuditCalculators()
        {
            double factor = SignalFactorProperty.Value.GetValueOrDefault(1.0);
            double[] values = Data.Select(d => d * (factor > 0 ? factor : 1.0)).ToArray();
            if (m_Ripple != null)
            {
                double[] above = values.Where(v => v > m_Ripple[0]).ToArray();
                if (above.Length < m_Ripple[4] || above.Average() == 0)
                    Ddk.Audit(AuditLevel.Normal, Name, string.Format(CultureInfo.InvariantCulture, "Ripple: too few points above {0} ({1}).", m_Ripple[0], above.Length));
                else
                {
                    double ripple = (above.Max() - above.Min()) / above.Average() * 100.0;
                    Ddk.Audit(ripple > m_Ripple[3] ? AuditLevel.Error : ripple > m_Ripple[1] ? AuditLevel.Warning : AuditLevel.Normal, Name,
                        string.Format(CultureInfo.InvariantCulture, "Ripple {0:0.##} % over {1} points.", ripple, above.Length));
                }
            }
            if (m_Linearity != null && values.Length > 1)
            {
                double[] x = Enumerable.Range(0, values.Length).Select(i => (double)i).ToArray();
                double mx = x.Average(), my = values.Average();
                double sxy = x.Zip(values, (a, b) => (a - mx) * (b - my)).Sum(), sxx = x.Sum(a => (a - mx) * (a - mx)), syy = values.Sum(b => (b - my) * (b - my));
                double slope = sxx == 0 ? 0 : sxy / sxx, offset = my - slope * mx, r = sxx == 0 || syy == 0 ? 1 : sxy / Math.Sqrt(sxx * syy);
                Ddk.Audit(AuditLevel.Normal, Name, string.Format(CultureInfo.InvariantCulture, "Linearity: slope {0:0.####}/point, offset {1:0.##}, correlation {2:0.####}.", slope, offset, r));
            }
        }

        /// <summary>Keeps the points while the acquisition is on; points outside it (or after AcqOff) are dropped.</summary>
        public void UpdateData(int index, int[] data)
        {
            if (!Acquiring || data == null)
                return;
            lock (m_Data)
                m_Data.AddRange(data.Take(m_Limit - m_Data.Count));
        }

        public void NoMoreData()
        {
            bool was = Acquiring;
            AcquisitionStateProperty.Update(0);
            if (was)
            {
                Ddk.Audit(AuditLevel.Normal, Name, string.Format("Acquisition finished, {0} data points.", Data.Length));
                AuditCalculators();
            }
        }

        /// <summary>AcqOn clears the data and starts the acquisition before the driver's handler runs.</summary>
        internal void StartAcquisition()
        {
            lock (m_Data)
                m_Data.Clear();
            m_Start = DateTime.UtcNow;
            m_StartLatch = m_Latch;
            m_Limit = int.MaxValue;
            AcquisitionStateProperty.Update(1);
        }

        /// <summary>
        /// AcqOff: after the driver's handler, the points up to AcqOff (by Step, in seconds; in a program
        /// by the steps' retention times) are kept, and the driver is told that the data is finished once
        /// they are in, or after 1.5 s (drivers fetch about once a second).
        /// </summary>
        internal void FinishAcquisition()
        {
            double step = StepProperty.Value.GetValueOrDefault();
            double seconds = m_Latch.HasValue && m_StartLatch.HasValue ? (m_Latch.Value - m_StartLatch.Value) * 60 : (DateTime.UtcNow - m_Start).TotalSeconds;
            if (step > 0)
                m_Limit = (int)Math.Round(seconds / step);
            for (DateTime until = DateTime.UtcNow.AddSeconds(1.5); Acquiring && Data.Length < m_Limit && DateTime.UtcNow < until; )
                System.Threading.Thread.Sleep(50);
            if (Acquiring)
                OnDataFinished?.Invoke(new DataFinishedEventArgs());
        }
    }

    public class Command : Symbol, ICommand
    {
        public Command(Ddk ddk, string name, IStruct owner, string helpText) : base(ddk, name, owner) { HelpText = helpText; }
        public string HelpText { get; }
        public event CommandEventHandler OnCommand;
        public event CommandEventHandler OnPreflightCommand;

        /// <summary>The command's parameters, in the order they were added.</summary>
        public List<Parameter> Parameters { get; } = new List<Parameter>();

        public Parameter AddParameter(string name, DataType type)
        {
            Parameter parameter = new Parameter(name, type);
            Parameters.Add(parameter);
            return parameter;
        }

        public IParameter FindParameter(string name) => Parameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        public IIntParameter AddParameter(string name, string helpText, ITypeInt dataType) => AddParameter(name, (DataType)dataType);
        public IDoubleParameter AddParameter(string name, string helpText, ITypeDouble dataType) => AddParameter(name, (DataType)dataType);
        public IStringParameter AddParameter(string name, string helpText, ITypeString dataType) => AddParameter(name, (DataType)dataType);

        /// <summary>The event args for the given parameter values (by name), each checked against its parameter's type; a required parameter must have one.</summary>
        CommandEventArgs ArgsFor(IRunContext context, IDictionary<string, object> parameters)
        {
            Dictionary<Parameter, object> values = new Dictionary<Parameter, object>();
            if (parameters != null)
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    Parameter parameter = (Parameter)FindParameter(pair.Key);
                    if (parameter == null)
                        throw new ArgumentException(string.Format("{0} has no parameter {1}.", Name, pair.Key));
                    values[parameter] = parameter.Check(pair.Value);
                }
            Parameter missing = Parameters.FirstOrDefault(p => p.Required && !values.ContainsKey(p));
            if (missing != null)
                throw new ArgumentException(string.Format("{0} needs a value for {1}.", Name, missing.Name));
            return new CommandArgs(this, context, values);
        }

        /// <summary>Preflight of a command step: checks the parameter values and raises the driver's preflight handler.</summary>
        public void Preflight(IRunContext context, IDictionary<string, object> parameters = null)
        {
            CommandEventArgs args = ArgsFor(context, parameters);
            OnPreflightCommand?.Invoke(args);
        }

        /// <summary>Runs the command as the controller does: audit, then the driver's handler.</summary>
        public void Invoke(IRunContext context, IDictionary<string, object> parameters = null)
        {
            CommandEventArgs args = ArgsFor(context, parameters);
            Ddk.Audit(AuditLevel, Owner.Name, Name + (parameters == null || parameters.Count == 0 ? "" :
                " " + string.Join(" ", parameters.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)))));
            Channel channel = Owner as Channel;
            if (channel != null && this == channel.AcquisitionOnCommand)
                channel.StartAcquisition();
            OnCommand?.Invoke(args);
            if (channel != null && this == channel.AcquisitionOffCommand)
                channel.FinishAcquisition();
        }
    }

    public abstract class Property : Symbol, IProperty
    {
        protected Property(Ddk ddk, string name, IStruct owner, string helpText, DataType type) : base(ddk, name, owner)
        {
            HelpText = helpText;
            Type = type;
        }

        public DataType Type { get; }
        public string HelpText { get; set; }
        public bool Writeable { get; set; } = true;
        public bool RampSyntax { get; set; }
        public IDataType DataType => Type;
        public IDataType ValueType => Type;
        public event SetPropertyEventHandler OnSetProperty;
        public event SetPropertyEventHandler OnPreflightSetProperty;
        public event SetRampEventHandler OnSetRamp;
        public event SetRampEventHandler OnPreflightSetRamp;

        /// <summary>The event args of a ramp of this property (start and end checked against the type).</summary>
        public SetRampEventArgs RampArgs(object start, object end, IRunContext context, RetentionTime time, RetentionTime duration)
        {
            Check(start);
            Check(end);
            if (this is DoubleProperty d)
                return new SetDoubleRampEventArgs(d, context, time, duration, start == null ? (double?)null : Convert.ToDouble(start, CultureInfo.InvariantCulture),
                    end == null ? (double?)null : Convert.ToDouble(end, CultureInfo.InvariantCulture));
            return new SetRampEventArgs(this, context, time, duration);
        }

        /// <summary>A ramp in preflight: checked, then shown to the driver's ramp preflight handler.</summary>
        public void PreflightRamp(object start, object end, IRunContext context, RetentionTime time, RetentionTime duration)
            => OnPreflightSetRamp?.Invoke(RampArgs(start, end, context, time, duration));

        /// <summary>A ramp at run time: handed to the driver's ramp handler; true when the driver takes ramps.</summary>
        public bool SetRamp(object start, object end, IRunContext context, RetentionTime time, RetentionTime duration)
        {
            SetRampEventArgs args = RampArgs(start, end, context, time, duration);
            OnSetRamp?.Invoke(args);
            return OnSetRamp != null;
        }

        public abstract object BoxedValue { get; }
        public string Text => Type.Format(BoxedValue) + (string.IsNullOrEmpty(Type.Unit) || BoxedValue == null ? "" : " " + Type.Unit);

        public void LogValue() => Ddk.Audit(AuditLevel == AuditLevel.NeverAudit ? AuditLevel.Normal : AuditLevel, Owner.Name, Name + " = " + Text);

        /// <summary>The event args carrying a new value, checked against the type.</summary>
        protected abstract SetPropertyEventArgs ArgsFor(object value, IRunContext context);

        /// <summary>A typed value as a program step holds it.</summary>
        public abstract IPropertyValue ValueOf(object value);

        /// <summary>Checks a value against the type; throws ArgumentException when it does not fit.</summary>
        public void Check(object value) => ArgsFor(value, null);

        /// <summary>Sets the property as the controller does: checks, audits, then the driver's handler (or keeps the value when no handler is attached).</summary>
        public void Set(object value, IRunContext context, RetentionTime time = null)
        {
            if (!Writeable)
                throw new InvalidOperationException(string.Format("{0}.{1} is read-only.", Owner.Name, Name));
            SetPropertyEventArgs args = ArgsFor(value, context);
            if (time != null)
                args.RetentionTime = time;
            if (AuditLevel != AuditLevel.NeverAudit)
                Ddk.Audit(AuditLevel, ((Symbol)Owner).Path, Name + " = " + Type.Format(value));
            if (OnSetProperty != null)
                OnSetProperty(args);
            else
                Keep(value);
        }

        /// <summary>Preflight of a program step: checks the value and raises the driver's preflight handler.</summary>
        public void Preflight(object value, IRunContext context)
        {
            SetPropertyEventArgs args = ArgsFor(value, context);
            OnPreflightSetProperty?.Invoke(args);
        }

        protected abstract void Keep(object value);
    }

    public class IntProperty : Property, IIntProperty
    {
        public IntProperty(Ddk ddk, string name, IStruct owner, string helpText, TypeInt type) : base(ddk, name, owner, helpText, type) { }
        public int? Value { get; private set; }
        public override object BoxedValue => Value;
        public void Update(int? value) { Value = value; }
        protected override void Keep(object value) => Update((int?)value);
        protected override SetPropertyEventArgs ArgsFor(object value, IRunContext context)
        {
            int? v = value == null ? (int?)null : ((TypeInt)Type).Check(Convert.ToInt32(value, CultureInfo.InvariantCulture));
            return new SetIntPropertyEventArgs(this, context, v);
        }
        public override IPropertyValue ValueOf(object value) => new IntPropertyValue(this, value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture));
    }

    public class DoubleProperty : Property, IDoubleProperty
    {
        public DoubleProperty(Ddk ddk, string name, IStruct owner, string helpText, TypeDouble type) : base(ddk, name, owner, helpText, type) { }
        public double? Value { get; private set; }
        public override object BoxedValue => Value;
        public new ITypeDouble DataType => (ITypeDouble)Type;
        public void Update(double? value) { Value = value; }
        protected override void Keep(object value) => Update((double?)value);
        protected override SetPropertyEventArgs ArgsFor(object value, IRunContext context)
        {
            double? v = value == null ? (double?)null : ((TypeDouble)Type).Check(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            return new SetDoublePropertyEventArgs(this, context, v);
        }
        public override IPropertyValue ValueOf(object value) => new DoublePropertyValue(this, value == null ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture));
    }

    public class StringProperty : Property, IStringProperty
    {
        public StringProperty(Ddk ddk, string name, IStruct owner, string helpText, TypeString type) : base(ddk, name, owner, helpText, type) { }
        public string Value { get; private set; }
        public override object BoxedValue => Value;
        public void Update(string value) { Value = value; }
        protected override void Keep(object value) => Update((string)value);
        protected override SetPropertyEventArgs ArgsFor(object value, IRunContext context)
            => new SetStringPropertyEventArgs(this, context, ((TypeString)Type).Check((string)value));
        public override IPropertyValue ValueOf(object value) => new StringPropertyValue(this, (string)value);
    }
}
