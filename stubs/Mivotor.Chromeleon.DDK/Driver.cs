// Stand-in for the instrument controller's driver API (DDK V1), namespace Mivotor.Chromeleon.DDK:
// the interfaces a driver implements and the IDDK the controller hands to it. Written from the
// callers in the driver parts; the Host's implementation of IDDK is InProcess/Ddk.cs.
using System;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK
{
    /// <summary>A driver class the instrument controller creates, configures, initializes and connects.</summary>
    public interface IDriver
    {
        string Configuration { get; set; }
        void Init(IDDK ddk);
        void Connect();
        void Disconnect();
        void Exit();
    }

    /// <summary>A driver that answers text queries of the configuration side.</summary>
    public interface IDriverSendReceive
    {
        void OnSendReceive(IDDK cmDDK, string inputString, out string outputString);
    }

    /// <summary>The id under which the controller finds a driver class.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DriverIDAttribute : Attribute
    {
        public DriverIDAttribute(string id) { ID = id; }
        public string ID { get; }
    }

    /// <summary>The controller's side as a driver sees it: creates symbols and types, takes audit and disconnect requests.</summary>
    public interface IDDK
    {
        IDevice CreateDevice(string name, string helpText);
        IChannel CreateChannel(string name, string helpText, IType dataType);
        /// <summary>A device on the given instruments (bit mask).</summary>
        IDevice CreateDeviceOnInstrument(string name, string helpText, long instrumentMap);
        IChannel CreateChannelOnInstrument(string name, string helpText, IType dataType, long instrumentMap);
        /// <summary>A device shared by the instruments of the timebase vectors (names: the instruments' sides); compare is asked whether their programs fit.</summary>
        IGCDualDevice CreateGCDualDevice(string name, string helpText, long[] instrumentMaps, string[] sideNames, CompareProgramsEventHandler compare);
        /// <summary>An input port (a level other drivers wait for) offered by the driver.</summary>
        IInputPort_Provider CreateInputPort(IPortProvidingDriver driver, string name);
        /// <summary>A pass-through port offered by the driver.</summary>
        IGenericPort_Provider CreateGenericPort(IPortProvidingDriver driver, string name);
        /// <summary>The name of an instrument (timebase).</summary>
        string GetInstrumentName(InstrumentID instrument);
        ITypeDouble CreateDouble(double min, double max, int precision);
        ITypeInt CreateInt(int min, int max);
        ITypeString CreateString(int maxLength);
        void Disconnect();
        /// <summary>An audit message of the driver itself (not of one of its devices).</summary>
        void AuditMessage(AuditLevel level, string text);
        /// <summary>Raised before the controller disconnects the driver; an Error audit meanwhile refuses it.</summary>
        event CommandEventHandler OnPreflightDisconnect;
    }
}
