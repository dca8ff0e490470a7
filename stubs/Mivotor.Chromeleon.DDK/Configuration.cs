// Stand-in for the configuration side of the driver API (namespace Mivotor.Chromeleon.DDK): the
// interfaces a configuration plug-in implements, the exchange the configuration program hands to its
// dialog, the plug-in's icon attribute and the help call. Written from the callers in the
// configuration parts; the Host's configuration program is stubs/Host/ConfigCommand.cs.
using System;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK
{
    /// <summary>A configuration plug-in: holds a driver's configuration XML and edits it in its dialog.</summary>
    public interface IConfigurationPlugin
    {
        string Configuration { get; set; }
        string ConfigurationReport { get; }
        /// <summary>Shows the dialog; true when the user accepted it.</summary>
        bool ShowConfigurationDialog(IConfigDriverExchange configDriverExchange);
    }

    /// <summary>Short texts the configuration program shows beside the device.</summary>
    public interface IConfigurationDescriptors
    {
        string ConnectInfo { get; }
        string InstrumentInfo(InstrumentID Instrument);
    }

    /// <summary>A plug-in whose device may be attached to several instruments (bit mask of InstrumentID).</summary>
    public interface IConfigurationPluginSharedInstruments
    {
        long AttachedTo { get; set; }
        /// <summary>The instruments of the installation, given by the configuration program.</summary>
        IInstrumentInfo InstrumentConfiguration { set; }
    }

    /// <summary>The names of the installation's instruments.</summary>
    public interface IInstrumentInfo
    {
        /// <summary>The instrument's name; empty when there is no such instrument.</summary>
        string GetInstrumentName(InstrumentID instrument);
    }

    /// <summary>Kinds of ports that drivers of the installation offer to other drivers.</summary>
    public enum PortTypes
    {
        PT_GENERAL_COMMUNICATION_PORT,
    }

    /// <summary>What the configuration program offers the dialog.</summary>
    public interface IConfigDriverExchange
    {
        bool DebugMode { get; }
        IWin32Window ParentWindow { get; }
        /// <summary>The ports of that type the installation's drivers offer: &lt;PortNames&gt;&lt;Driver name=".."&gt;&lt;Port name=".."/&gt;&lt;/Driver&gt;...&lt;/PortNames&gt;.</summary>
        void GetPortNames(PortTypes type, ref string portNames);
    }

    /// <summary>The exchange with the driver of the device being configured.</summary>
    public interface IConfigSendReceive : IConfigDriverExchange
    {
        void SendReceive(string input, out string output);
        void SendReceiveEx(string input, out string output);
    }

    /// <summary>An instrument of the data system, one bit each.</summary>
    [Flags]
    public enum InstrumentID
    {
        InstrumentID1 = 1,
        InstrumentID2 = 0x2,
        InstrumentID3 = 0x4,
        InstrumentID4 = 0x8,
        InstrumentID5 = 0x10,
        InstrumentID6 = 0x20,
        InstrumentID7 = 0x40,
        InstrumentID8 = 0x80,
        InstrumentID9 = 0x100,
        InstrumentID10 = 0x200,
        InstrumentID11 = 0x400,
        InstrumentID12 = 0x800,
        InstrumentID13 = 0x1000,
        InstrumentID14 = 0x2000,
        InstrumentID15 = 0x4000,
        InstrumentID16 = 0x8000,
    }

    /// <summary>The bitmap resource (name in the plug-in's assembly) the configuration program shows for the device.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomIconAttribute : Attribute
    {
        public CustomIconAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Help topics of the configuration dialogs.</summary>
    public static class HelpTopics
    {
        public enum TopicId
        {
            TriPlus300HS_ConfigurationCommunicationDialog = 3001,
            TriPlus300HS_ConfigurationOptionsDialog,
            SHELPID_GENERAL_PAGE,
            SHELPID_SIGNAL_PAGE,
            CoronaVeo_Configuration,
            VanquishSamplerConfigGeneral,
            VanquishSamplerConfigOptions,
            VanquishSamplerConfigLinks,
            VanquishSamplerConfigRelays,
            VanquishSamplerConfigInputs,
            Vanquish_Devices_Autosampler_AddConfigureSamplerHard,
        }

        /// <summary>The help topic of the Corona Veo configuration.</summary>
        public const TopicId ConfigurationHelpTopicId = TopicId.CoronaVeo_Configuration;
    }

    /// <summary>The data system's help: there is no help system here, the call is shown on standard output.</summary>
    public class HelpManager
    {
        public void CallHelpSystem(IntPtr window, HelpTopics.TopicId topic)
        {
            Console.WriteLine("help: topic {0} ({1}) for window 0x{2:x}", topic, (int)topic, window.ToInt64());
        }
    }
}

namespace Mivotor.Chromeleon.DDK.InProcess
{
    /// <summary>
    /// Marks a stand-in of a driver's answers to the configuration program (an IDriverSendReceive),
    /// used by the Host when the driver with that id is not built.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DriverStandInAttribute : Attribute
    {
        public DriverStandInAttribute(string driverId) { DriverID = driverId; }
        public string DriverID { get; }
    }
}
