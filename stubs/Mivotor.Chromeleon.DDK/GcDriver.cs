// Stand-in for the instrument controller's driver API (DDK V1), the parts a GC driver uses:
// dual (shared) GC devices and the comparison of their two programs, instrument ids (timebase
// vectors in Configuration.cs), input and generic ports of a port-providing driver, 64-bit data points and the
// channel's acquisition state. Written from the callers (part 014); the Host's implementation is
// InProcess/GcDevices.cs.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.Symbols
{
    public enum AcquisitionState { Idle, Acquiring }

    /// <summary>A named value of a data type.</summary>
    public class NamedValue
    {
        public NamedValue(string name, int value) { Name = name; Value = value; }
        public string Name { get; }
        public int Value { get; }
    }

    public class NamedValueList : List<NamedValue>
    {
        /// <summary>The named value with that value; null when none has it.</summary>
        public NamedValue Find(int value) => Find(n => n.Value == value);
    }

    /// <summary>A data type of a channel's signal.</summary>
    public interface IType : IDataType { }

    /// <summary>A device shared by two instruments (a GC with a front and a back timebase).</summary>
    public interface IGCDualDevice : IDevice
    {
        /// <summary>Off/On: whether the device may be used by both instruments at once.</summary>
        IIntProperty SharableProperty { get; }
        /// <summary>How long (s) one instrument waits for the other's program.</summary>
        IIntProperty DualTimeoutProperty { get; }
    }

    /// <summary>The programs of the instruments that share a dual device, numbered from 1.</summary>
    public class CompareProgramEventHandlerArgs : EventArgs
    {
        private readonly IRunContext[] m_Contexts;

        public CompareProgramEventHandlerArgs(params IRunContext[] contexts) { m_Contexts = contexts ?? new IRunContext[0]; }

        /// <summary>The run of instrument number (1-based); null when that instrument has none.</summary>
        public IRunContext RunContext(int number) => number >= 1 && number <= m_Contexts.Length ? m_Contexts[number - 1] : null;

        public IRunContext RunContext(RunContextType which) => RunContext((int)which);

        /// <summary>Set by the driver: whether the programs fit together (both may run).</summary>
        public bool IsEqual { get; set; } = true;
    }

    public enum RunContextType { First = 1, Second = 2 }

    /// <summary>A time stamp of a program at which the devices synchronize (after the steps before it).</summary>
    public interface ISyncStep : IProgramStep { }

    public interface IStringPropertyValue : IPropertyValue { string Value { get; } }

    /// <summary>What kind of symbol a struct is.</summary>
    public enum SymbolType { Device, Group, Channel }

    public delegate void CompareProgramsEventHandler(object sender, CompareProgramEventHandlerArgs args);

    /// <summary>A data point with a 64-bit value at a time (in the channel's time steps).</summary>
    public struct DataPointInt64
    {
        public DataPointInt64(long time, long value) { Time = time; Value = value; }
        public long Time { get; }
        public long Value { get; }
    }
}

namespace Mivotor.Chromeleon.DDK
{
    /// <summary>A driver that offers ports (inject inputs, pass-through ports) to other drivers.</summary>
    public interface IPortProvidingDriver
    {
        void InitPorts(IDDK ddk);
    }

    public interface IPort
    {
        string DriverName { get; set; }
        string FriendlyTypeName { get; }
        string PortName { get; }
    }

    public interface IPort_Provider : IPort
    {
        /// <summary>The drivers that use the port.</summary>
        List<string> AllocatedBy { get; set; }
    }

    /// <summary>An input port: a level (e.g. "injected") another driver waits for.</summary>
    public interface IInputPort_Provider : IPort_Provider
    {
        bool Value { get; }
        void Update(bool value);
    }

    public delegate string IGenericPort_Provider_Handler_SS(string someXml);

    /// <summary>A port that passes XML requests from a using driver to the providing driver and events back.</summary>
    public interface IGenericPort_Provider
    {
        event IGenericPort_Provider_Handler_SS OnPortCall;
        /// <summary>A using driver's request; answered by the OnPortCall handler.</summary>
        string PortCall(string someXml);
        void FireAsyncError(int errorCode, string errorMessage);
        void FireAsyncEvent(string someXml);
    }
}
