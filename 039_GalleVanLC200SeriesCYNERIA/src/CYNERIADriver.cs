/*
 * The driver reads an embedded default XML configuration in the constructor, then re-reads the
 * configuration in Init to create the sampler device. Connect opens the serial communication
 * object and Disconnect or ErrorDisconnect closes it again. Init stores the DDK reference that
 * Connect and ErrorDisconnect use, so Init must run before either of them. OnSendReceive answers a
 * "ListComPorts" request with the port names joined by '#'.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;

using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;

namespace GalleVan.LC200Series.CYNERIA
{
    [DriverIDAttribute("Mivotor.GalleVan.LC200.AS")]
    public class CYNERIADriver : IDriver, IDriverSendReceive
    {
        private IDDK m_DDK = null;
        /// <summary>
        /// Stays null unless Init finds the LoopSize parameter, and Connect checks this to decide
        /// whether the driver must be reconfigured.
        /// </summary>
        private CYNERIADevice m_MyDevice = null;
        /// <summary>
        /// Set by a successful Connect and reset to null by Disconnect or ErrorDisconnect.
        /// </summary>
        private CYNERIAComm m_Comm = null;
        private IDevice m_SamplerDevice = null;

        /// <summary>
        ///  Get a reference to the communications object.
        /// </summary>
        public CYNERIAComm Comm
        {
            get { return m_Comm; }
        }

        private string m_Configuration = null;
        private string m_DeviceName = null;
        private string m_COMPort = null;
        public bool m_DemoMode;
        public int m_SyringeSize;
        public int m_LoopSize;

        /// <summary>
        /// Driver Constructor loads default configuration.
        /// </summary>
        public CYNERIADriver()
        {
            Stream stream = null;

            try
            {
                // If the resource is not found, the stream is null and the StreamReader
                // constructor throws, so the catch block traces and rethrows.
                stream = GetType().Assembly.GetManifestResourceStream("GalleVan.LC200Series.CYNERIA.DefaultConfiguration.xml");

                using (StreamReader reader = new StreamReader(stream))
                {
                    m_Configuration = reader.ReadToEnd();
                }

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(m_Configuration);

                // A missing node makes SelectSingleNode return null, and reading InnerText then
                // throws, which fails construction after the message is traced.
                m_DeviceName = doc.SelectSingleNode("Configuration/Driver/Device[@name=\"MainDevice\"]/Parameter[@name=\"Device Name\"]").InnerText;
                m_COMPort = doc.SelectSingleNode("Configuration/Driver/Communication/Parameter[@name=\"Port\"]").InnerText;
                m_DemoMode = bool.Parse(doc.SelectSingleNode("Configuration/Driver/Parameter[@name=\"Demo Mode\"]").InnerText);
                m_SyringeSize = Convert.ToInt32(doc.SelectSingleNode("Configuration/Driver/SyringeSize/Parameter[@name=\"Size\"]").InnerText);
                // Here the LoopSize parameter must be present, whereas Init tolerates its absence
                // and asks for reconfiguration instead.
                m_LoopSize = Convert.ToInt32(doc.SelectSingleNode("Configuration/Driver/LoopSize/Parameter[@name=\"Size\"]").InnerText);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                throw;
            }
            finally
            {
                if (null != stream)
                {
                    stream.Close();
                }
            }
        }

        #region IDriver Methods

        string IDriver.Configuration
        {
            get { return m_Configuration; }
            set { m_Configuration = value; }
        }

        void IDriver.Connect()
        {
            if (m_MyDevice == null)
            {
                // Init created no device, so the driver must be reconfigured before it can connect.
                m_DDK.AuditMessage(AuditLevel.Error, Properties.Resources.ERR_RECONFIGURE);
                m_DDK.Disconnect();
                return;
            }
            try
            {
                // A port that cannot be opened surfaces as an IOException, which is reported on
                // the sampler device before the DDK disconnects. OnConnect is then skipped.
                m_Comm = new CYNERIAComm(m_COMPort, m_DemoMode);
            }
            catch (IOException ex)
            {
                m_SamplerDevice.AuditMessage(AuditLevel.Warning, ex.Message);
                m_DDK.Disconnect();
                return;
            }
            // Called only after m_Comm exists, so the device can communicate while it handles the
            // connection.
            m_MyDevice.OnConnect();
        }

        void IDriver.Disconnect()
        {
            m_MyDevice.OnDisconnect();
            m_Comm.CloseCOMPort();
            m_Comm = null;
        }

        void IDriver.Exit()
        {
            // Clean up all remaning resources allocated by the driver.
        }

        void IDriver.Init(IDDK ddk)
        {
            // Get a reference to the DDK interface.
            m_DDK = ddk;

            // Reload the driver configuration here.
            XmlDocument doc = new XmlDocument();
            // The configuration may have been replaced through the Configuration setter since
            // construction, so every value is read again from the current text.
            doc.LoadXml(m_Configuration);

            m_DeviceName = doc.SelectSingleNode("Configuration/Driver/Device[@name=\"MainDevice\"]/Parameter[@name=\"Device Name\"]").InnerText;
            m_COMPort = doc.SelectSingleNode("Configuration/Driver/Communication/Parameter[@name=\"Port\"]").InnerText;
            m_DemoMode = bool.Parse(doc.SelectSingleNode("Configuration/Driver/Parameter[@name=\"Demo Mode\"]").InnerText);
            m_SyringeSize = Convert.ToInt32(doc.SelectSingleNode("Configuration/Driver/SyringeSize/Parameter[@name=\"Size\"]").InnerText);

            XmlNode xmlLoopSize = doc.SelectSingleNode("Configuration/Driver/LoopSize/Parameter[@name=\"Size\"]");
            // A configuration without LoopSize leaves m_MyDevice null, so no device is created and
            // a later Connect reports the reconfigure error.
            if (xmlLoopSize != null)
            {
                m_LoopSize = Convert.ToInt32(xmlLoopSize.InnerText);
                m_MyDevice = new CYNERIADevice(this);
                m_SamplerDevice = m_MyDevice.Create(ddk, m_DeviceName);
            }
            else
            {
                // Need to reconfigure driver
                m_DDK.AuditMessage(AuditLevel.Error, Properties.Resources.ERR_RECONFIGURE);
                return;
            }
        }

        #endregion

        /// <summary>
        /// OnSendReceive that allows for sending control commands.
        /// </summary>
        public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
        {
            outputString = "";

            // Only the first '#'-separated token is examined. For example, "ListComPorts#x" still
            // lists the ports, and any other command leaves the output empty.
            string[] strSplit = inputString.Split(new char[]{'#'});
            string strCmd = strSplit[0];
            if (strCmd == "ListComPorts")
            {
                outputString = ListComPorts();
            }
        }

        /// <summary>
        /// ErrorDisconnect is called when a communications or other drivere error occurs.
        /// </summary>
        public void ErrorDisconnect(bool wasConnected)
        {
            if (wasConnected)
            {
                m_MyDevice.OnDisconnect();
            }

            // The port is closed whether or not the device was connected, but the device and the
            // DDK are notified only when it was.
            m_Comm.CloseCOMPort();
            m_Comm = null;

            // Only disconnect the driver if it was connected to the device
            if (wasConnected)
            {
                m_DDK.Disconnect();
            }
        }

        /// <summary>
        /// Returns a list of COMPorts separated by #
        /// </summary>
        private string ListComPorts()
        {
            string[] strPorts = System.IO.Ports.SerialPort.GetPortNames();
            if (strPorts == null || strPorts.Length == 0)
            {
                return "";
            }

            // Return list of COMPorts, separated by #
            string strList = "";
            foreach (string strPort in strPorts)
            {
                // For ports COM1 and COM3, this builds "COM1#COM3#", and the TrimEnd below returns
                // "COM1#COM3".
                strList += strPort + "#";
            }

            // remove trailing #
            return strList.TrimEnd(new char[]{'#'});
        }
    }
}
