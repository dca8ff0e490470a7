// Stand-in for the instrument controller's symbol API (DDK V1), namespace Mivotor.Chromeleon.Symbols:
// devices, channels, properties, commands, data types, run contexts, program steps, event args.
// Written from the callers in the driver parts; the Host's implementation is in InProcess/.
using System;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Symbols
{
    public enum AuditLevel { Debug, Service, Expert, Advanced, Normal, Message, Status, FlowCondition, Warning, Error, Abort, NeverAudit }

    public enum StandardPropertyID { DeviceModelNumber, DeviceSerialNumber, DeviceReady, Ready, Wavelength }

    public enum Broadcast { RUN, INJECT, STOP, HOLD, CONTINUE }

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
    }

    public interface IDevice : IStruct
    {
        void AuditMessage(AuditLevel level, string text);
        ICommand CreateCommand(string name, string helpText);
        void SetOwner(IDevice owner);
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
        event CommandEventHandler OnCommand;
    }

    public interface IProperty : ISymbol
    {
        string HelpText { get; set; }
        bool Writeable { get; set; }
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
    }

    public interface IProgramStep { RetentionTime Retention { get; } }
    public interface ICommandStep : IProgramStep { ICommand Command { get; } }
    public interface IPropertyAssignmentStep : IProgramStep { IProperty Property { get; } IPropertyValue Value { get; } }
    public interface IPropertyValue { IProperty Property { get; } }
    public interface IIntPropertyValue : IPropertyValue { int? Value { get; } }
    public interface IDoublePropertyValue : IPropertyValue { double? Value { get; } }

    /// <summary>A time in a program, in minutes from its start.</summary>
    public class RetentionTime
    {
        public RetentionTime(double minutes) { Minutes = minutes; }
        public double Minutes { get; }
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

    public delegate void SetPropertyEventHandler(SetPropertyEventArgs args);
    public delegate void CommandEventHandler(CommandEventArgs args);
    public delegate void PreflightEventHandler(PreflightEventArgs args);
    public delegate void BroadcastEventHandler(BroadcastEventArgs args);
    public delegate void DataFinishedEventHandler(DataFinishedEventArgs args);
}
