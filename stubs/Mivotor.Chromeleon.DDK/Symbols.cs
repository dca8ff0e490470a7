// Stand-in for the instrument controller's symbol API (DDK V1), namespace Mivotor.Chromeleon.Symbols:
// devices, channels, properties, commands, data types, run contexts, program steps, event args.
// Written from the callers in the driver parts; the Host's implementation is in InProcess/.
using System;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Symbols
{
    public enum AuditLevel { Debug, Service, Expert, Advanced, Normal, Message, Status, FlowCondition, Warning, Error, Abort, NeverAudit,
        Protect, InstrumentSystem, Information, Alert, Fatal, Changes,
        // Levels a GC driver combines as flags (File | Status): one bit each above the levels before.
        Audit = 1 << 5, Calibration = 1 << 6, Critical = 1 << 7, Daily = 1 << 8, Diagnostic = 1 << 9, Failure = 1 << 10, File = 1 << 11, ForbidChange = 1 << 12, GcSpecific = 1 << 13, Info = 1 << 14, Initializing = 1 << 15, InstrumentError = 1 << 16, InstrumentWarning = 1 << 17, Interest = 1 << 18, InternalEvent = 1 << 19, Manipulation = 1 << 20, Method = 1 << 21, NoChangeAllowed = 1 << 22, OnlyMethodChange = 1 << 23, RequestByCommand = 1 << 24, Resource = 1 << 25, Result = 1 << 26, Sample = 1 << 27, SampleSet = 1 << 28, SetOnAssignment = 1 << 29, TraceA = 1 << 30, Verbose = 1 << 31 }

    public enum StandardPropertyID { DeviceModelNumber, DeviceSerialNumber, DeviceReady, Ready, Wavelength,
        ModelNo, FirmwareVersion, Pressure, PressureLowerLimit, PressureUpperLimit,
        VerifyGracePeriod, VerifyWarningPeriod, VerifyPeriod, VerificationTime, Verifier, Timestamp, TimeStampDayDifference, ResultTimeStampDayDifference }

    public enum Broadcast { RUN, INJECT, STOP, HOLD, CONTINUE, INJECTRESPONSE, SAMPLEARRIVED, SAMPLEARRIVEDRESPONSE,
        AbortError, AbortRequested, BatchStoppedImmediately, InjectCancelled, Acquisition, ShutdownDevice,
        StopFlow, Begin, Done, End, Acquire, ControllerOperate, ApplyMethod,
        Aborted, AcquisitionAbortEnd, AcquisitionAbortStart, AcquisitionStart, AfterRun, AnalysisStart, CalibrationTableSubMethodEntry, Cancel, CurrentInstrumentStatusChanged, ErrorStop, HoldStop, InitialTable, InstrumentShutdown, MethodDownload, MethodEnd, PostEquilibration, PostInjection, PostInjectionBeforeAutozero, PreflightCheckResult, RetentionZeroCrossed, SampleEnd, SampleStart, SequenceEnd, Start, StartVIS8, Stop, StopManualAcquisition, ZeroCross }

    public enum SampleType { Unknown, Blank, Validate, Calibration, Matrix, Spiked, Unspiked, Timebase }

    public interface ISymbol
    {
        string Name { get; }
        IStruct Owner { get; }
        bool ExcludeFromSymbolTable { get; set; }
        AuditLevel AuditLevel { get; set; }
        bool ImmediateNotReady { get; set; }
    }

    public interface IStruct : ISymbol
    {
        IIntProperty CreateStandardProperty(StandardPropertyID id, ITypeInt dataType);
        IDoubleProperty CreateStandardProperty(StandardPropertyID id, ITypeDouble dataType);
        IStringProperty CreateStandardProperty(StandardPropertyID id, ITypeString dataType);
        IIntProperty CreateProperty(string name, string helpText, ITypeInt dataType);
        IDoubleProperty CreateProperty(string name, string helpText, ITypeDouble dataType);
        IStringProperty CreateProperty(string name, string helpText, ITypeString dataType);
        /// <summary>An int property 0/1 whose values are named falseName and trueName.</summary>
        IIntProperty CreateBooleanProperty(string name, string helpText, string falseName, string trueName);
        /// <summary>The property whose value stands for the struct when the struct itself is read.</summary>
        IProperty DefaultGetProperty { get; set; }
        /// <summary>The property that is set when the struct itself is assigned.</summary>
        IProperty DefaultSetProperty { get; set; }
        /// <summary>Whether the struct is a device, a channel or a group of properties.</summary>
        SymbolType Type { get; }
    }

    public interface IDevice : IStruct
    {
        /// <summary>Set by the driver while it needs time to end a run; the controller then waits up to TerminationTimeout (ms).</summary>
        bool DelayTermination { get; set; }
        int TerminationTimeout { get; set; }
        /// <summary>A broadcast step of a program in its preflight.</summary>
        event BroadcastEventHandler OnPreflightBroadcast;
        void AuditMessage(AuditLevel level, string text);
        ICommand CreateCommand(string name, string helpText);
        void SetOwner(IDevice owner);
        IStruct CreateStruct(string name, string helpText);
        IFlowHandler CreateFlowHandler(ITypeDouble flowType, int componentCount, int componentPrecision);
        IInjectHandler CreateInjectHandler(ITypeDouble volumeType, ITypeInt positionType);
        void AbortSample(string message);
        event SequencePreflightEventHandler OnSequenceStart;
        event SequencePreflightEventHandler OnSequenceEnd;
        event PreflightEventHandler OnPreflightBegin;
        event SamplePreflightEventHandler OnBatchPreflightSample;
        event PreflightEventHandler OnPreflightEnd;
        event PreflightEventHandler OnTransferPreflightToRun;
        event BroadcastEventHandler OnBroadcast;
        /// <summary>The instruments the device belongs to (bit mask), as given to CreateDeviceOnInstrument.</summary>
        long InstrumentMap { get; }
        event RuntimeEventHandler OnLatch;
        event RuntimeEventHandler OnSync;
        event PreflightEventHandler OnPreflightSync;
        event BatchPreflightEventHandler OnBatchPreflightBegin;
        event BatchPreflightEventHandler OnBatchPreflightEnd;
        event SequenceChangeEventHandler OnSequenceChange;
    }

    public interface IChannel : IDevice
    {
        /// <summary>Whether the channel's signal is a chromatogram to integrate.</summary>
        bool NeedsIntegration { get; set; }
        /// <summary>Data points with their own times (ms from the acquisition start).</summary>
        void UpdateDataEx(DataPointEx[] dataPoints);
        /// <summary>64-bit data points with their own times (ns from the acquisition start).</summary>
        void UpdateDataEx(DataPointInt64[] dataPoints);
        /// <summary>Reports the pump's pressure ripple of each acquisition: points above minPressure, ripple in % of the mean.</summary>
        void CreatePumpRippleCalculator(double minPressure, double warningRipple, double minFlow, double errorRipple, long minPoints);
        /// <summary>Reports the linearity of the pressure signal over each acquisition (slope, offset, correlation).</summary>
        void CreatePressureChannelLinearityCalculator(double minSlope, double maxSlope, int slopeDigits, double minOffset, double maxOffset, int offsetDigits, double minCorrelation, int correlationDigits);
        ICommand AcquisitionOnCommand { get; }
        ICommand AcquisitionOffCommand { get; }
        IIntProperty AcquisitionStateProperty { get; }
        IIntProperty AverageProperty { get; }
        IDoubleProperty MaxAutoStepProperty { get; }
        IDoubleProperty SignalFactorProperty { get; }
        IDoubleProperty StepProperty { get; }
        IIntProperty TimeStepDivisorProperty { get; }
        IIntProperty TimeStepFactorProperty { get; }
        string PhysicalQuantity { get; set; }
        void AddPropertyToChannelInfo(IProperty property);
        void UpdateData(int index, int[] data);
        void NoMoreData();
        event DataFinishedEventHandler OnDataFinished;
    }

    public interface ICommand : ISymbol
    {
        /// <summary>The device the command belongs to.</summary>
        IDevice Device { get; }
        /// <summary>A parameter of the command by name; null when it has none of that name.</summary>
        IParameter FindParameter(string name);
        IIntParameter AddParameter(string name, string helpText, ITypeInt dataType);
        IDoubleParameter AddParameter(string name, string helpText, ITypeDouble dataType);
        IStringParameter AddParameter(string name, string helpText, ITypeString dataType);
        event CommandEventHandler OnCommand;
        event CommandEventHandler OnPreflightCommand;
    }

    public interface IParameter
    {
        string Name { get; }
        IDataType DataType { get; }
        /// <summary>A call of the command must give a value for it.</summary>
        bool Required { get; set; }
    }
    public interface IIntParameter : IParameter { }
    public interface IDoubleParameter : IParameter { }
    public interface IStringParameter : IParameter { }
    public interface IParameterValue { IParameter Parameter { get; } }
    public interface IIntParameterValue : IParameterValue { int? Value { get; } }
    public interface IDoubleParameterValue : IParameterValue { double? Value { get; } }
    public interface IStringParameterValue : IParameterValue { string Value { get; } }

    /// <summary>The symbols of a pump's flow: nominal and actual flow, the components %A.. and their eluent names.</summary>
    public interface IFlowHandler
    {
        IDoubleProperty FlowNominalProperty { get; }
        IDoubleProperty FlowValueProperty { get; }
        IDoubleProperty[] ComponentProperties { get; }
        IStringProperty[] EquateProperties { get; }
    }

    /// <summary>The symbols of an injecting device: the Inject command, Position and Volume.</summary>
    public interface IInjectHandler
    {
        ICommand InjectCommand { get; }
        IIntProperty PositionProperty { get; }
        IDoubleProperty VolumeProperty { get; }
        /// <summary>Tells the controller that the injection is done.</summary>
        void NotifyInjectResponse();
    }

    public interface IProperty : ISymbol
    {
        /// <summary>The device the property belongs to.</summary>
        IDevice Device { get; }
        string HelpText { get; set; }
        bool Writeable { get; set; }
        /// <summary>Whether a program may ramp the property (value = ramp from, to, duration).</summary>
        bool RampSyntax { get; set; }
        IDataType DataType { get; }
        IDataType ValueType { get; }
        void LogValue();
        event SetPropertyEventHandler OnSetProperty;
        event SetPropertyEventHandler OnPreflightSetProperty;
        /// <summary>A program ramps the property (RampSyntax): at run time / in preflight.</summary>
        event SetRampEventHandler OnSetRamp;
        event SetRampEventHandler OnPreflightSetRamp;
    }

    public interface IIntProperty : IProperty
    {
        int? Value { get; }
        void Update(int? value);
    }

    public interface IDoubleProperty : IProperty
    {
        double? Value { get; }
        void Update(double? value);
        new ITypeDouble DataType { get; }
    }

    public interface IStringProperty : IProperty
    {
        string Value { get; }
        void Update(string value);
    }

    public interface IDataType
    {
        string Unit { get; set; }
        /// <summary>The named values of the type; null when it has none.</summary>
        NamedValueList NamedValues { get; }
    }
    public interface ITypeInt : IDataType { void AddNamedValue(string name, int value); int[] LegalValues { get; set; } /// <summary>Whether only the named values may be set.</summary>
        bool NamedValuesOnly { get; set; } }
    public interface ITypeDouble : IType { int Digits { get; } double Minimum { get; set; } double Maximum { get; set; } double[] LegalValues { get; set; } void AddNamedValue(string name, double value); }
    public interface ITypeString : IDataType { }

    public interface IRunContext
    {
        IList<IProgramStep> ProgramSteps { get; }
        /// <summary>The length of the program (its last step's time).</summary>
        RetentionTime ProgramTime { get; }
        /// <summary>The instrument (timebase) the run belongs to.</summary>
        Mivotor.Chromeleon.DDK.InstrumentID InstrumentID { get; }
        bool IsSemanticCheck { get; }
        bool IsPowerFailure { get; }
        /// <summary>Whether the run uses only this instrument (no other instrument shares a device).</summary>
        bool IsStandAlone { get; }
        bool IsManual { get; }
        /// <summary>True while the program runs, false in its preflight.</summary>
        bool IsExecution { get; }
        bool IsEmergency { get; }
        bool IsReadyCheck { get; }
        bool IsPreExecCheck { get; }
        bool IsSample { get; }
        /// <summary>Data a driver keeps with the context from one preflight event to the next.</summary>
        object CustomData { get; set; }
        /// <summary>The user the run belongs to.</summary>
        IUserInfo UserInfo { get; }
    }

    public interface IProgramStep { RetentionTime Retention { get; } }
    public interface ICommandStep : IProgramStep { ICommand Command { get; } /// <summary>The value the step gives a parameter; null when none.</summary>
        IParameterValue ParameterValue(IParameter parameter); }
    public interface IPropertyAssignmentStep : IProgramStep { IProperty Property { get; } IPropertyValue Value { get; } }
    public interface IRampStep : IProgramStep { IPropertyValue StartValue { get; } IPropertyValue EndValue { get; } RetentionTime Duration { get; } }
    public interface IBroadcastStep : IProgramStep { Broadcast Broadcast { get; } }
    public interface IPropertyValue { IProperty Property { get; } }
    public interface IIntPropertyValue : IPropertyValue { int? Value { get; } }
    public interface IDoublePropertyValue : IPropertyValue { double? Value { get; } }

    /// <summary>A time in a program, in minutes from its start.</summary>
    public class RetentionTime
    {
        /// <summary>The minutes of a time that is not set.</summary>
        public const double InvalidValue = -1.0;

        public RetentionTime(double minutes) { Minutes = minutes; }
        /// <summary>A time marked as the program's initial time (its start conditions).</summary>
        public RetentionTime(double minutes, bool initial) { Minutes = minutes; Initial = initial; }
        public double Minutes { get; }
        public bool Initial { get; }
        /// <summary>The time in 1/100 s; Int32.MinValue for a time that is not set.</summary>
        public int HundredthSeconds => Minutes == InvalidValue ? int.MinValue : (int)Math.Round(Minutes * 6000.0);

        public override bool Equals(object obj) { RetentionTime other = obj as RetentionTime; return !ReferenceEquals(other, null) && other.Minutes.Equals(Minutes) && other.Initial == Initial; }
        public override int GetHashCode() => Minutes.GetHashCode();
        public static bool operator ==(RetentionTime a, RetentionTime b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(RetentionTime a, RetentionTime b) => !(a == b);
    }

    public class SetPropertyEventArgs : EventArgs
    {
        public SetPropertyEventArgs(IProperty property, IRunContext runContext) { Property = property; RunContext = runContext; }
        public IProperty Property { get; }
        public IRunContext RunContext { get; }
        /// <summary>The program time of the set (0 for a manual set).</summary>
        public RetentionTime RetentionTime { get; set; } = new RetentionTime(0);
    }

    public class SetIntPropertyEventArgs : SetPropertyEventArgs
    {
        public SetIntPropertyEventArgs(IIntProperty property, IRunContext runContext, int? newValue) : base(property, runContext) { NewValue = newValue; }
        public int? NewValue { get; }
    }

    public class SetDoublePropertyEventArgs : SetPropertyEventArgs
    {
        public SetDoublePropertyEventArgs(IDoubleProperty property, IRunContext runContext, double? newValue) : base(property, runContext) { NewValue = newValue; }
        public double? NewValue { get; }
    }

    public class SetStringPropertyEventArgs : SetPropertyEventArgs
    {
        public SetStringPropertyEventArgs(IStringProperty property, IRunContext runContext, string newValue) : base(property, runContext) { NewValue = newValue; }
        public string NewValue { get; }
    }

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(ICommand command, IRunContext runContext) { Command = command; RunContext = runContext; }
        public ICommand Command { get; }
        public IRunContext RunContext { get; }
        /// <summary>The value given for a parameter of the command; null when none was given.</summary>
        public virtual IParameterValue ParameterValue(IParameter parameter) => null;
    }

    public class PreflightEventArgs : EventArgs
    {
        public PreflightEventArgs(IRunContext runContext) { RunContext = runContext; }
        public IRunContext RunContext { get; }
    }

    public class BroadcastEventArgs : EventArgs
    {
        public BroadcastEventArgs(Broadcast broadcast) { Broadcast = broadcast; }
        public Broadcast Broadcast { get; }
        /// <summary>The run that sends the broadcast; null for one sent by hand.</summary>
        public IRunContext RunContext { get; set; }
        public Mivotor.Chromeleon.DDK.InstrumentID InstrumentID { get; set; } = Mivotor.Chromeleon.DDK.InstrumentID.InstrumentID1;
        /// <summary>How the broadcast is sent: "Preflight" or "Run".</summary>
        public string Modality { get; set; }
    }

    public class DataFinishedEventArgs : EventArgs { }

    public class SequencePreflightEventArgs : EventArgs
    {
        public SequencePreflightEventArgs(IRunContext runContext, ISequencePreflight sequencePreflight = null) { RunContext = runContext; SequencePreflight = sequencePreflight; }
        public IRunContext RunContext { get; }
        public ISequencePreflight SequencePreflight { get; }
    }

    /// <summary>One sample of a batch as its preflight sees it.</summary>
    public interface ISamplePreflight
    {
        int Number { get; }
        SampleType SampleType { get; }
        double? InjectVolume { get; }
        IRunContext RunContext { get; }
    }

    public class SamplePreflightEventArgs : EventArgs
    {
        public SamplePreflightEventArgs(ISamplePreflight samplePreflight) { SamplePreflight = samplePreflight; }
        public ISamplePreflight SamplePreflight { get; }
    }

    public delegate void SetPropertyEventHandler(SetPropertyEventArgs args);
    public delegate void CommandEventHandler(CommandEventArgs args);
    public delegate void PreflightEventHandler(PreflightEventArgs args);
    public delegate void BroadcastEventHandler(BroadcastEventArgs args);
    public delegate void DataFinishedEventHandler(DataFinishedEventArgs args);
    public delegate void SequencePreflightEventHandler(SequencePreflightEventArgs args);
    public delegate void SamplePreflightEventHandler(SamplePreflightEventArgs args);
}
