// Stand-in for the instrument controller's dual devices and ports (DDK V1): the Host's in-process
// GC dual device (a device shared by two instruments with its Sharable and DualTimeout
// properties), input ports and generic pass-through ports offered by a port-providing driver.
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.InProcess
{
    public class GCDualDevice : Device, IGCDualDevice
    {
        public GCDualDevice(Ddk ddk, string name, string helpText, long[] instrumentMaps, string[] sideNames, CompareProgramsEventHandler compare)
            : base(ddk, name, helpText, instrumentMaps == null ? 1 : Combine(instrumentMaps))
        {
            SideNames = sideNames;
            Compare = compare;
            SharableProperty = CreateBooleanProperty("Sharable", "Whether both instruments may use the device at once.", "Off", "On");
            SharableProperty.Update(0);
            DualTimeoutProperty = CreateProperty("DualTimeout", "How long one instrument waits for the other's program (s).", ddk.CreateInt(0, 86400));
            DualTimeoutProperty.Update(60);
        }

        public string[] SideNames { get; }
        /// <summary>Asked with the programs of both instruments whether they may run together.</summary>
        public CompareProgramsEventHandler Compare { get; }
        public IIntProperty SharableProperty { get; }
        public IIntProperty DualTimeoutProperty { get; }

        /// <summary>Whether the two programs may run together (the driver's answer; true without a handler).</summary>
        public bool ComparePrograms(IRunContext first, IRunContext second)
        {
            CompareProgramEventHandlerArgs args = new CompareProgramEventHandlerArgs(first, second);
            Compare?.Invoke(this, args);
            return args.IsEqual;
        }

        private static long Combine(long[] maps)
        {
            long all = 0;
            foreach (long m in maps)
                all |= m;
            return all;
        }
    }

    /// <summary>A port that other drivers use; the using drivers are listed in AllocatedBy.</summary>
    public abstract class Port : IPort_Provider
    {
        protected Port(Ddk ddk, string name) { Ddk = ddk; PortName = name; }
        protected Ddk Ddk { get; }
        public string DriverName { get; set; }
        public abstract string FriendlyTypeName { get; }
        public string PortName { get; }
        public List<string> AllocatedBy { get; set; } = new List<string>();
    }

    /// <summary>An input port: its level is kept and every change is audited.</summary>
    public class InputPort : Port, IInputPort_Provider
    {
        public InputPort(Ddk ddk, string name) : base(ddk, name) { }
        public override string FriendlyTypeName => "Input";
        public bool Value { get; private set; }

        public void Update(bool value)
        {
            if (value != Value)
                Ddk.Audit(AuditLevel.Status, "Port " + PortName, value ? "high" : "low");
            Value = value;
        }
    }

    /// <summary>A generic port: a using driver's call goes to the providing driver's handler; its events are kept and audited.</summary>
    public class GenericPort : Port, IGenericPort_Provider
    {
        public GenericPort(Ddk ddk, string name) : base(ddk, name) { }
        public override string FriendlyTypeName => "Generic";
        public event IGenericPort_Provider_Handler_SS OnPortCall;
        /// <summary>The events and errors the providing driver sent, oldest first.</summary>
        public List<string> Events { get; } = new List<string>();

        public string PortCall(string someXml) => OnPortCall == null ? null : OnPortCall(someXml);

        public void FireAsyncError(int errorCode, string errorMessage)
        {
            Events.Add("Error " + errorCode + ": " + errorMessage);
            Ddk.Audit(AuditLevel.Error, "Port " + PortName, errorCode + ": " + errorMessage);
        }

        public void FireAsyncEvent(string someXml)
        {
            Events.Add(someXml);
            Ddk.Audit(AuditLevel.Status, "Port " + PortName, someXml);
        }
    }
}
