// Stand-in for the instrument controller's symbol API (DDK V1), namespace Mivotor.Chromeleon.Symbols:
// devices, channels, properties, commands, data types, run contexts, program steps, event args.
// Written from the callers in the driver parts; the Host's implementation is in InProcess/.
using System;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Symbols
{
    public enum AuditLevel { Debug, Service, Expert, Advanced, Normal, Message, Status, FlowCondition, Warning, Error, Abort, NeverAudit,
        Protect, InstrumentSystem, Information, Alert, Fatal }

    public enum StandardPropertyID { DeviceModelNumber, DeviceSerialNumber, DeviceReady, Ready, Wavelength,
        ModelNo, FirmwareVersion, Pressure, PressureLowerLimit, PressureUpperLimit }

    public enum Broadcast { RUN, INJECT, STOP, HOLD, CONTINUE, INJECTRESPONSE, SAMPLEARRIVED, SAMPLEARRIVEDRESPONSE,
        AbortError, AbortRequested, BatchStoppedImmediately, InjectCancelled }

    public enum SampleType { Unknown, Blank, Validate, Calibration, Matrix, Spiked, Unspiked }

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
        /// <summary>The property whose value stands for the struct when the struct itself is read.</summary>
        IProperty DefaultGetProperty { get; set; }
    }

    public interface IDevice : IStruct
    {
        void AuditMessage(AuditLevel level, string text);
        ICommand CreateCommand(string name, string helpText);
        void SetOwner(IDevice owner);
        IIntProperty CreateBooleanProperty(string name, string helpText, string falseName, string trueName);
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
    }

    public interface IChannel : IDevice
    {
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
        /// <summary>A parameter of the command by name; null when it has none of that name.</summary>
        IParameter FindParameter(string name);
        event CommandEventHandler OnCommand;
        event CommandEventHandler OnPreflightCommand;
    }

    public interface IParameter { string Name { get; } IDataType DataType { get; } }
    public interface IParameterValue { IParameter Parameter { get; } }
    public interface IIntParameterValue : IParameterValue { int? Value { get; } }
    public interface IDoubleParameterValue : IParameterValue { double? Value { get; } }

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
        string HelpText { get; set; }
        bool Writeable { get; set; }
        /// <summary>Whether a program may ramp the property (value = ramp from, to, duration).</summary>
        bool RampSyntax { get; set; }
        IDataType DataType { get; }
        IDataType ValueType { get; }
        void LogValue();
        event SetPropertyEventHandler OnSetProperty;
        event SetPropertyEventHandler OnPreflightSetProperty;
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

    public interface IDataType { string Unit { get; set; } }
    public interface ITypeInt : IDataType { void AddNamedValue(string name, int value); }
    public interface ITypeDouble : IDataType { double[] LegalValues { get; set; } }
    public interface ITypeString : IDataType { }

    public interface IRunContext
    {
        IList<IProgramStep> ProgramSteps { get; }
        bool IsManual { get; }
        bool IsEmergency { get; }
        bool IsReadyCheck { get; }
        bool IsPreExecCheck { get; }
        bool IsSample { get; }
        /// <summary>Data a driver keeps with the context from one preflight event to the next.</summary>
        object CustomData { get; set; }
    }

    public interface IProgramStep { RetentionTime Retention { get; } }
    public interface ICommandStep : IProgramStep { ICommand Command { get; } }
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
    }

    public class DataFinishedEventArgs : EventArgs { }

    public class SequencePreflightEventArgs : EventArgs
    {
        public SequencePreflightEventArgs(IRunContext runContext) { RunContext = runContext; }
        public IRunContext RunContext { get; }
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
