/*
 * Hosts the UV detector driver for the data system. It keeps an XML configuration string, parses
 * it into fields, creates the device object and answers text queries from the configuration UI.
 * The constructor loads an embedded default configuration and parses it at once. Init parses
 * whatever configuration the host has stored since then, and only after that creates the device.
 * Connect, Disconnect and ErrorDisconnect all forward to the device object, so they depend on Init
 * having run first, and query replies are lists joined with the '#' separator.
 */
using System;
using System.IO;
using System.Reflection;
using System.IO.Ports;
using System.Xml;

using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

namespace GalleVan.LC200Series.DRAMETO
{
    [DriverID("Mivotor.GalleVan.LC200.UV")]
    public class DRAMETODriver : IDriver, IDriverSendReceive
    {
        //----------------------------------------------
        // Constants and member variables
        //----------------------------------------------
        // Constants
        const string StrSep = "#";
        /// <summary>
        /// These three texts are offered as choices by ListWavelengthRanges and matched exactly by
        /// ConvertWavelengthRange, so changing one changes what a stored configuration maps to.
        /// </summary>
        const string StrUvVis = "190-700 nm";
        const string StrUv = "190-360 nm";
        const string StrVis = "360-700 nm";
        internal const string StrWildcard = "*";
        internal const string StrDemofileExt = ".DRAMETO";
        
        // Member variables
        IDDK m_DDK = null;
        IDevice m_MyDevice;
        /// <summary>
        /// The "COM1" default is replaced as soon as the constructor parses the configuration.
        /// </summary>
        internal string m_COMPort = "COM1";
        internal DRAMETODevice m_UVDevice;
        private string m_Configuration;
        internal string m_DeviceName;
        internal int m_DemoMode;
        internal string m_DemoFileName;
        internal string m_ChannelName;
        internal int m_SamplesPerBuffer;
        internal int m_WavelengthRange;
        internal bool m_ChannelUsed = true;

        //----------------------------------------------
        // Constructor
        //----------------------------------------------
        public DRAMETODriver()
        {
            Stream sm = null;
            try
            {
                // The resource name is the namespace plus the file name; if no such resource
                // exists the stream is null, the StreamReader constructor throws, and the
                // exception is traced and rethrown below.
                sm = GetType().Assembly.GetManifestResourceStream(
                   "GalleVan.LC200Series.DRAMETO" + "." + "DefaultConfiguration.xml");
                using (StreamReader sr = new StreamReader(sm))
                {
                    m_Configuration = sr.ReadToEnd();
                }

                // Parsing here fills the fields from the default configuration, so they hold
                // values even before Init runs.
                GetXmlConfiguration();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                if (sm != null)
                    sm.Close();
            }
        }

        //----------------------------------------------
        // IDriver.Configuration Property
        //----------------------------------------------
        string IDriver.Configuration
        {
            get { return m_Configuration; }
            // The setter only stores the text; the fields are refreshed when Init calls
            // GetXmlConfiguration again.
            set { m_Configuration = value; }
        }

        //----------------------------------------------
        // IDriver.Init()
        //----------------------------------------------
        void IDriver.Init(IDDK ddk)
        {
            // Save ddk interface pointer
            m_DDK = ddk;

            try
            {
                // initialize driver configuration
                GetXmlConfiguration();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                throw;
            }

            // Create UV Device
            m_UVDevice = new DRAMETODevice(this);
            // Create a proper Cm.Device object
            m_MyDevice = m_UVDevice.Create(ddk);
        }

        //----------------------------------------------
        // IDriver.Connect() - called when driver is connected to a device board
        //----------------------------------------------
        void IDriver.Connect()
        {
            // A failed connect is cleaned up with OnDisconnect(true), the same call
            // ErrorDisconnect makes, before the exception reports the failure to the host.
            if (m_UVDevice.OnConnect() != true)
            {
                m_UVDevice.OnDisconnect(true); // do cleanup
                throw new Exception(Properties.Resources.ERR_Connect);
            }
        }

        //----------------------------------------------
        // IDriver.Disconnect() - called when driver is disconnected from board
        //----------------------------------------------
        void IDriver.Disconnect()
        {
            //
            // Disconnect driver from the device - Control is going to be removed.
            //
            m_UVDevice.OnDisconnect(false);
        }

        //----------------------------------------------
        // IDriver.Exit() - called when Driver should be deinitialized.
        //----------------------------------------------
        void IDriver.Exit()
        {
        }

        //----------------------------------------------
        // CMMBaseDevice event handlers
        //----------------------------------------------
        public void ErrorDisconnect()
        {
            m_UVDevice.OnDisconnect(true);
            // Requires Init to have stored the DDK, otherwise m_DDK is still null here.
            m_DDK.Disconnect();
        }

        //----------------------------------------------
        // IDriverSendReceive.OnSendReceive() - called to communicate with the driver
        //----------------------------------------------
        public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
        {
            // Unknown commands fall through the switch and return this empty string.
            outputString = string.Empty;

            // Only the text before the first '#' picks the command: for "ListComPorts#x" the
            // command is "ListComPorts" and the rest is ignored.
            string strCommand = inputString.Split(StrSep.ToCharArray())[0];
            switch (strCommand)
            {
                case "ListComPorts":
                    outputString = ListComPorts();
                    break;
                case "ListDemoFileNames":
                    outputString = ListDemoFileNames();
                    break;
                case "ListWavelengthRanges":
                    // Always replies "190-700 nm#190-360 nm#360-700 nm".
                    outputString = StrUvVis + StrSep + StrUv + StrSep + StrVis;
                    break;
            }
        }

        //------------------------------------------------
        // Create a separated string of available COM ports
        //------------------------------------------------
        private string ListComPorts()
        {
            string[] stringComPorts = SerialPort.GetPortNames();

            // No ports yields an empty reply rather than a lone separator.
            if ((stringComPorts == null) || (stringComPorts.Length == 0))
                return string.Empty;

            string outputString = string.Empty;
            foreach (string strCOM in stringComPorts)
            {
                // Each name is followed by a separator, so "COM1" and "COM3" build "COM1#COM3#"
                // before trimming.
                outputString += strCOM + StrSep;
            }
            // TrimEnd drops the trailing separator, giving "COM1#COM3".
            return outputString.TrimEnd(StrSep.ToCharArray());
        }

        //------------------------------------------------
        // Create a separated string of available .DRAMETO files in demo mode
        //------------------------------------------------
        private string ListDemoFileNames()
        {
            // Searches only the folder that holds this assembly, for files matching "*.DRAMETO".
            string[] stringDemoFiles =
                Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                StrWildcard + StrDemofileExt);

            if ((stringDemoFiles == null) || (stringDemoFiles.Length == 0))
                return string.Empty;

            string outputString = string.Empty;
            foreach (string strFile in stringDemoFiles)
            {
                // Names are listed without the extension, so "Demo1.DRAMETO" becomes "Demo1".
                // GetXmlConfiguration appends the extension back when it reads the configured
                // name.
                outputString += Path.GetFileNameWithoutExtension(strFile) + StrSep;
            }
            return outputString.TrimEnd(StrSep.ToCharArray());
        }

        //------------------------------------------------
        //  Read the initial configuration from the XML configuration file
        //------------------------------------------------
        private void GetXmlConfiguration()
        {
            //
            // read configuration from xml data
            //
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed text. Each lookup below returns null for a missing node,
            // so reading InnerText then throws a NullReferenceException, and int.Parse throws on a
            // non-integer Demo Mode; all of these reach the trace-and-rethrow handlers in the
            // constructor and Init.
            doc.LoadXml(m_Configuration);

            // Main device node
            m_DeviceName = doc.SelectSingleNode(
               "Configuration/Driver/Device[@name=\"MainDevice\"]/Parameter[@name=\"Device Name\"]"
               ).InnerText;

            // Communication node
            m_COMPort = doc.SelectSingleNode(
               "Configuration/Driver/Communication/Parameter[@name=\"Port\"]"
               ).InnerText;

            // Demo node
            m_DemoMode = int.Parse(doc.SelectSingleNode(
               "Configuration/Driver/Parameter[@name=\"Demo Mode\"]"
               ).InnerText);
            // A configured "Demo1" is held as "Demo1.DRAMETO", a full file name.
            m_DemoFileName = doc.SelectSingleNode(
               "Configuration/Driver/Parameter[@name=\"Demo Filename\"]"
               ).InnerText + StrDemofileExt;

            // Channels node
            m_ChannelName = doc.SelectSingleNode(
               "Configuration/Driver/Channels/Channel[@name=\"UV_VIS\"]"
               + "/Parameter[@name=\"Device Name\"]"
               ).InnerText;
            // Reset on every parse, so no configuration node can turn the channel off.
            m_ChannelUsed = true;
            m_WavelengthRange = ConvertWavelengthRange(
               doc.SelectSingleNode(
               "Configuration/Driver/Channels/Channel[@name=\"UV_VIS\"]"
              + "/Parameter[@name=\"Wavelength Range\"]"
              ).InnerText);
            // Fixed at 10 regardless of the configuration.
            m_SamplesPerBuffer = 10;
        }

        //------------------------------------------------
        //  Convert the text of the wavelength range to int
        //------------------------------------------------
        private int ConvertWavelengthRange(string strRange)
        {
            int iRange;

            // Matching is exact and case-sensitive: "190-360 nm" gives 2, while any unrecognised
            // text, such as "190-360nm", falls to the default 1, the same as the full UV-VIS
            // range.
            switch (strRange)
            {
                case StrUvVis: iRange = 1; break;
                case StrUv: iRange = 2; break;
                case StrVis: iRange = 3; break;
                default: iRange = 1; break;
            }
            return iRange;
        }
    }
}
