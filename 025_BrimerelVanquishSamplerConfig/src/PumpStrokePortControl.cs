/*
 * Lets the user pick a general communication port for each injection unit and stores it in the
 * sampler configuration as a driver\port string. AttachToParentControl queries the available ports
 * as XML from the driver exchange and fills both combo boxes with shared PortInstance entries,
 * each list led by its own none entry. It also preselects the configured ports and keeps each
 * configuration node in its combo's Tag. SaveSettings later writes the selections back into those
 * nodes, and UpdateSamplerConfiguration shows or hides the second unit's list.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Mivotor.Chromeleon.DDK;
using Brimerel.Vanquish.Utils;
using Brimerel.Vanquish.Utils.Controls;

namespace Brimerel.Vanquish.Sampler.Config
{
    /// <summary>
    /// User Interface part to edit the sampler syringe network port 
    /// </summary>
    public class PumpStrokePortControl : UserControl
    {
        #region Members

        /// <summary>
        /// Provides the XML list of available ports in AttachToParentControl.
        /// </summary>
        private IConfigDriverExchange m_configDriverExchange = null;
        private ParentConfigPageArguments m_parentPageLink = null;
        private SamplerConfigurationParser m_samplerConfigParser = null;

        /// <summary>
        /// Set by UpdateSamplerConfiguration; true shows and enables the second unit's list.
        /// </summary>
        private bool m_bIsDualSampler = false;

        /// <summary>
        /// Simple wrapper class to encapsulate the XML content of the system library into a simple class
        /// </summary>
        internal class PortInstance
        {
            /// <summary>
            /// Builds an entry from a Driver element of the port list. The driver name comes from
            /// the element's name attribute, and the port name from the name attribute of its first
            /// Port child; a missing attribute leaves that part empty.
            /// </summary>
            internal PortInstance(XmlNode portDriverNode)
            {
                XmlNode port = portDriverNode.SelectSingleNode("Port");
                XmlNode nameNode = portDriverNode.Attributes.GetNamedItem("name");
                if (nameNode != null)
                {
                    m_driverName = nameNode.InnerText;
                }
                else
                {
                    m_driverName = String.Empty;
                }
                XmlNode portNode = port.Attributes.GetNamedItem("name");
                if (portNode != null)
                {
                    m_portName = portNode.InnerText;
                }
                else
                {
                    m_portName = String.Empty;
                }
            }

            /// <summary>
            /// An empty entry, shown as &lt;None&gt; and saved as an empty string.
            /// </summary>
            internal PortInstance()
            {
                m_portName = String.Empty;
                m_driverName = String.Empty;
            }

            /// <summary>
            /// Parses the saved driver\port form: "Drv\COM3" gives driver "Drv" and port "COM3". A
            /// string without exactly one backslash, including the empty string, yields an empty
            /// entry.
            /// </summary>
            internal PortInstance(string configString)
            {
                string[] splitConfigPort = configString.Split(new char[] { '\\' });
                if (splitConfigPort != null && splitConfigPort.Length == 2)
                {
                    m_driverName = splitConfigPort[0];
                    m_portName = splitConfigPort[1];
                }
                else
                {
                    m_portName = String.Empty;
                    m_driverName = String.Empty;
                }
            }

            internal string PortName
            {
                get { return m_portName; }
            }

            internal string ProvidingDriver
            {
                get { return m_driverName; }
            }

            /// <summary>
            /// Inverse of the string constructor: "Drv" and "COM3" give "Drv\COM3". An entry
            /// missing either part gives an empty string, which is what SaveSettings stores for
            /// &lt;None&gt;.
            /// </summary>
            internal string PortGlobalIdentifier
            {
                get
                {
                    if (!String.IsNullOrEmpty(m_driverName) &&
                        !String.IsNullOrEmpty(m_portName))
                    {
                        return String.Format("{0}\\{1}", m_driverName, m_portName);
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            internal bool IsEmptyPort
            {
                get
                {
                    return (String.IsNullOrEmpty(m_portName) ||
                            String.IsNullOrEmpty(m_driverName));
                }
            }

            /// <summary>
            /// Both names must compare equal, and an entry with an empty part never matches
            /// anything, so a none entry is never selected by a match.
            /// </summary>
            internal bool Matches(PortInstance port)
            {
                if (port != null &&
                    !String.IsNullOrEmpty(m_driverName) &&
                    !String.IsNullOrEmpty(m_portName) &&
                    m_portName.CompareTo(port.PortName) == 0 &&
                    m_driverName.CompareTo(port.ProvidingDriver) == 0)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Display text in the combos, for example "COM3 (Drv)".
            /// </summary>
            public override string ToString()
            {
                if (!String.IsNullOrEmpty(m_driverName) &&
                    !String.IsNullOrEmpty(m_portName))
                {
                    return String.Format("{0} ({1})", m_portName, m_driverName);
                }
                else
                {
                    return "<None>";
                }
            }

            private string m_driverName;
            private string m_portName;
        }

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PumpStrokePortControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Public function to attach the driver exchange interface and the parent page arguments to this control
        /// </summary>
        /// <param name="configDriverExchange">Interface to query the available ports</param>
        /// <param name="parentArgs">Arguments of the parent configuration page</param>
        public void AttachToParentControl(IConfigDriverExchange configDriverExchange, ParentConfigPageArguments parentArgs)
        {
            m_configDriverExchange = configDriverExchange;
            m_parentPageLink = parentArgs;
            m_samplerConfigParser = m_parentPageLink.ConfigParser as SamplerConfigurationParser;

            // Filled by GetPortNames with an XML document whose PortNames/Driver elements list the
            // ports.
            String strPorts = null;
            m_configDriverExchange.GetPortNames(PortTypes.PT_GENERAL_COMMUNICATION_PORT, ref strPorts);

            // Fill the combo box with the available ports
            PortInstance nonePort = new PortInstance();
            // Each list starts with its own none entry selected, which stays selected when no
            // listed port matches the configuration.
            coBo_StrokeSyncPumpList1.Items.Add(nonePort);
            coBo_StrokeSyncPumpList1.SelectedItem = nonePort;
            PortInstance nonePortSampler2 = new PortInstance();
            this.coBo_StrokeSyncPumpList2.Items.Add(nonePortSampler2);
            this.coBo_StrokeSyncPumpList2.SelectedItem = nonePortSampler2;

            //
            // First fill in the text box with the state we have from
            // the given configparser
            //
            XmlNode node = m_samplerConfigParser.GetPumpStrokeSyncPortNode("Sampler1");
            // A missing Sampler1 node yields an empty entry, so only <None> ends up selected.
            PortInstance cfgPortSampler1 = new PortInstance(node != null ? node.InnerText : "");
            coBo_StrokeSyncPumpList1.Tag = node;

            XmlNode nodeSampler2 = m_samplerConfigParser.GetPumpStrokeSyncPortNode("Sampler2");
            // The second unit's node is optional; without it the combo gets no Tag, and
            // SaveSettings writes nothing for it.
            PortInstance cfgPortSampler2 = nonePortSampler2;
            if (nodeSampler2 != null)
            {
                cfgPortSampler2 = new PortInstance(nodeSampler2.InnerText);
                this.coBo_StrokeSyncPumpList2.Tag = nodeSampler2;
            }

            XmlDocument allPorts = new XmlDocument();
            allPorts.LoadXml(strPorts);

            XmlNodeList totalPorts = allPorts.SelectNodes("PortNames/Driver");

            // The same PortInstance object is added to both lists, and the configured port is
            // selected in each list independently.
            foreach (XmlNode driverNode in totalPorts)
            {
                PortInstance port = new PortInstance(driverNode);
                coBo_StrokeSyncPumpList1.Items.Add(port);

                if (port.Matches(cfgPortSampler1))
                {
                    coBo_StrokeSyncPumpList1.SelectedItem = port;
                }

                this.coBo_StrokeSyncPumpList2.Items.Add(port);

                if (port.Matches(cfgPortSampler2))
                {
                    this.coBo_StrokeSyncPumpList2.SelectedItem = port;
                }
            }

            // Dual layout is used only when the parser reports two injection units.
            UpdateSamplerConfiguration(m_samplerConfigParser.NumberOfInjectionUnits == 2);

            // With only the none entry present no port is available, so the whole control is
            // disabled.
            this.Enabled = (coBo_StrokeSyncPumpList1.Items.Count > 1);
        }

        /// <summary>
        /// Public function to save the updated setting back to the configuration parser object
        /// </summary>
        public void SaveSettings()
        {
            XmlNode configNode = coBo_StrokeSyncPumpList1.Tag as XmlNode;
            PortInstance selectedPort = coBo_StrokeSyncPumpList1.SelectedItem as PortInstance;

            if (configNode != null && selectedPort != null)
            {
                // Selecting the none entry writes an empty string.
                configNode.InnerText = selectedPort.PortGlobalIdentifier;
            }

            XmlNode configNode2 = coBo_StrokeSyncPumpList2.Tag as XmlNode;
            // When the second list is disabled (single layout), the second unit's stored port is
            // cleared instead of saving its selection.
            if (coBo_StrokeSyncPumpList2.Enabled)
            {
                PortInstance selectedPort2 = this.coBo_StrokeSyncPumpList2.SelectedItem as PortInstance;
                if (configNode2 != null && selectedPort2 != null)
                {
                    configNode2.InnerText = selectedPort2.PortGlobalIdentifier;
                }
            }
            else if (configNode2 != null)
            {
                configNode2.InnerText = String.Empty;
            }
        }

        /// <summary>
        /// Public function to configure the controls based of the number of Injection Units present
        /// </summary>
        /// <param name="isDualSampler">Is it a dual sampler?</param>
        internal void UpdateSamplerConfiguration(Boolean isDualSampler)
        {
            m_bIsDualSampler = isDualSampler;
            lbInjectionUnit1.Visible = m_bIsDualSampler;
            lbInjectionUnit2.Visible = m_bIsDualSampler;
            coBo_StrokeSyncPumpList2.Visible = m_bIsDualSampler;
            coBo_StrokeSyncPumpList2.Enabled = m_bIsDualSampler;
            // Hard-coded geometry: in dual layout the first list is 298 pixels wide at (126, 20);
            // in single layout it is 418 wide at (6, 42).
            coBo_StrokeSyncPumpList1.Width = m_bIsDualSampler ? 298 : 418;
            coBo_StrokeSyncPumpList1.Location = m_bIsDualSampler ? new System.Drawing.Point(126, 20) : new System.Drawing.Point(6, 42);
        }

        #endregion
        #region Private Functions

        /// <summary>
        /// IDisposable
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer-built layout whose positions and texts come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PumpStrokePortControl));
            this.gB_PumpStrokePort = new System.Windows.Forms.GroupBox();
            this.lbInjectionUnit2 = new System.Windows.Forms.Label();
            this.lbInjectionUnit1 = new System.Windows.Forms.Label();
            this.coBo_StrokeSyncPumpList1 = new System.Windows.Forms.ComboBox();
            this.coBo_StrokeSyncPumpList2 = new System.Windows.Forms.ComboBox();
            this.labelPumpLink = new System.Windows.Forms.Label();
            this.gB_PumpStrokePort.SuspendLayout();
            this.SuspendLayout();
            // 
            // gB_PumpStrokePort
            // 
            this.gB_PumpStrokePort.Controls.Add(this.lbInjectionUnit2);
            this.gB_PumpStrokePort.Controls.Add(this.lbInjectionUnit1);
            this.gB_PumpStrokePort.Controls.Add(this.coBo_StrokeSyncPumpList1);
            this.gB_PumpStrokePort.Controls.Add(this.coBo_StrokeSyncPumpList2);
            this.gB_PumpStrokePort.Controls.Add(this.labelPumpLink);
            resources.ApplyResources(this.gB_PumpStrokePort, "gB_PumpStrokePort");
            this.gB_PumpStrokePort.Name = "gB_PumpStrokePort";
            this.gB_PumpStrokePort.TabStop = false;
            // 
            // lbInjectionUnit2
            // 
            resources.ApplyResources(this.lbInjectionUnit2, "lbInjectionUnit2");
            this.lbInjectionUnit2.Name = "lbInjectionUnit2";
            // 
            // lbInjectionUnit1
            // 
            resources.ApplyResources(this.lbInjectionUnit1, "lbInjectionUnit1");
            this.lbInjectionUnit1.Name = "lbInjectionUnit1";
            // 
            // coBo_StrokeSyncPumpList1
            // 
            this.coBo_StrokeSyncPumpList1.FormattingEnabled = true;
            resources.ApplyResources(this.coBo_StrokeSyncPumpList1, "coBo_StrokeSyncPumpList1");
            this.coBo_StrokeSyncPumpList1.Name = "coBo_StrokeSyncPumpList1";
            // 
            // coBo_StrokeSyncPumpList2
            // 
            this.coBo_StrokeSyncPumpList2.FormattingEnabled = true;
            resources.ApplyResources(this.coBo_StrokeSyncPumpList2, "coBo_StrokeSyncPumpList2");
            this.coBo_StrokeSyncPumpList2.Name = "coBo_StrokeSyncPumpList2";
            // 
            // labelPumpLink
            // 
            resources.ApplyResources(this.labelPumpLink, "labelPumpLink");
            this.labelPumpLink.Name = "labelPumpLink";
            // 
            // PumpStrokePortControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gB_PumpStrokePort);
            this.Name = "PumpStrokePortControl";
            this.gB_PumpStrokePort.ResumeLayout(false);
            this.gB_PumpStrokePort.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Attributes

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gB_PumpStrokePort;
        private System.Windows.Forms.ComboBox coBo_StrokeSyncPumpList1;
        private System.Windows.Forms.Label labelPumpLink;
        private System.Windows.Forms.ComboBox coBo_StrokeSyncPumpList2;
        private System.Windows.Forms.Label lbInjectionUnit1;
        private System.Windows.Forms.Label lbInjectionUnit2;
        #endregion
    }
}
