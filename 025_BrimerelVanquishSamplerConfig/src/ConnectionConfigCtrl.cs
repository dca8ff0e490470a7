/*
 * Binds the sampler's connection settings (virtual mode, the USB address, an optional charger with
 * its COM port, a device subtype and external rack transfer) to XML nodes obtained from a
 * SamplerConfigurationParser. Init must run first: it stores m_cfg and keeps each node in its
 * checkbox's Tag, and SaveSettings and SetNewDeviceType later read and write those same nodes. The
 * change handlers keep the controls consistent with each other and raise the public delegates so a
 * parent can react. Validating stops focus from leaving the control while a non-virtual setup
 * lacks a valid USB address or charger port.
 */
using Mivotor.Chromeleon.DDK;
using System;
using System.Windows.Forms;
using System.Xml;
using Brimerel.Vanquish.Utils;

namespace Brimerel.Vanquish.Sampler.Config
{
    public partial class ConnectionConfigCtrl : UserControl
    {
        /// <summary>
        /// Assigned only in Init; SetNewDeviceType and SaveSettings dereference it, so Init must be
        /// called before either of them.
        /// </summary>
        private SamplerConfigurationParser m_cfg;

        /// <summary>
        /// Raised with the USB connect info when the USB sub-control reports a state change and
        /// that info is not empty.
        /// </summary>
        public HasUpdatedBrowseConnection OnHasUpdatedBrowseConnection;

        public HasUpdatedVirtualModeSetting OnHasUpdatedVirtualModeSetting;

        public HasChargerEnabledUpdate OnHasChargerEnabledUpdate;

        /// <summary>
        /// Raised only in virtual mode, and only with a name that parses to a VAS_ModelIDs member.
        /// </summary>
        public HasUpdatedVirtualDeviceType OnHasUpdatedVirtualDeviceType;

        public ConnectionConfigCtrl()
        {
            InitializeComponent();
        }

        public void Init(SamplerConfigurationParser cfg, IConfigSendReceive sr, HelpManager helpManager)
        {
            this.m_cfg = cfg;

            // virtual mode setting
            XmlNode node = cfg.GetDriverParameterNode("Demo Mode");
            // The node is kept in Tag so SaveSettings writes back to the same node. bool.Parse
            // throws unless the text is "True" or "False", ignoring case.
            chBoVirtualMode.Tag = node;
            // Assigning Checked raises CheckStateChanged when the value differs, so the handler
            // can already run here and notify the parent during Init.
            chBoVirtualMode.Checked = bool.Parse(node.InnerText);

            // update USB now
            XmlNode usbAddrNode = cfg.GetCommunicationParameterNode("Address");
            this.usbConfigControl.Init(usbAddrNode, sr, helpManager);
            // After this, chBoVirtualMode_CheckStateChanged keeps both sub-controls in step with
            // the checkbox.
            this.usbConfigControl.UpdateVirtualModeStatus(chBoVirtualMode.Checked);

            // charger stuff now
            XmlNode chargerNode = cfg.GetChargerNode("Enabled");
            chBoCharger.Tag = chargerNode;
            chBoCharger.Checked = bool.Parse(chargerNode.InnerText);

            // update COM ports now
            XmlNode chargerPortNode = cfg.GetChargerCommunicationNode("Port");
            rS232ConfigControl.Init(chargerPortNode, sr, helpManager);
            rS232ConfigControl.UpdateVirtualModeStatus(chBoVirtualMode.Checked);

            // disable charger on startup if undesired
            rS232ConfigControl.Enabled = chBoCharger.Checked;

            // init device type
            coBo_DeviceType.Enabled = chBoVirtualMode.Checked;
            // Clearing first stops repeated Init calls from piling up duplicate entries.
            coBo_DeviceType.Items.Clear();
            XmlNode subTypeNode = m_cfg.GetDriverParameterNode("Subtype");
            if (subTypeNode != null)
            {
                XmlAttribute attrib = subTypeNode.Attributes.GetNamedItem("coBo_Names") as XmlAttribute;
                if (attrib != null)
                {
                    // The attribute holds a semicolon-separated list, so "A;B" yields the two
                    // items "A" and "B".
                    string[] deviceTypes = attrib.Value.Split(';');
                    coBo_DeviceType.Items.AddRange(deviceTypes);
                }

                string actDeviceType = subTypeNode.InnerText;
                // Changing the selection raises SelectedIndexChanged, which may report the type to
                // the parent when virtual mode is on.
                coBo_DeviceType.SelectedItem = actDeviceType;
            }

            // external rack transfer configuration
            XmlNode externalRackTransferNode = cfg.GetDeviceParameterNode("MainDevice", "ExternalRackTransfer");
            // A missing node disables the option and leaves Tag unset, so SaveSettings skips it.
            cB_ExternalRackTransfer.Enabled = externalRackTransferNode != null;
            cB_ExternalRackTransfer.CheckState = CheckState.Unchecked;
            if (externalRackTransferNode != null)
            {
                cB_ExternalRackTransfer.Tag = externalRackTransferNode;
                // If this checks the box, its CheckedChanged handler clears chBoCharger, so the
                // two options never both load as checked.
                cB_ExternalRackTransfer.CheckState = bool.Parse(externalRackTransferNode.InnerText) ? CheckState.Checked : CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Does the reverse of the mapping in coBo_DeviceType_SelectedIndexChanged: underscores
        /// become hyphens, so "X_1" is stored and selected as "X-1". Nothing happens if the config
        /// has no Subtype node.
        /// </summary>
        public void SetNewDeviceType(string newType)
        {
            XmlNode subTypeNode = m_cfg.GetDriverParameterNode("Subtype");
            if (subTypeNode != null)
            {
                var cboItem = newType.Replace('_', '-');
                subTypeNode.InnerText = cboItem;
                coBo_DeviceType.SelectedItem = cboItem;
            }
        }

        /// <summary>
        /// Writes each control's state back into the XML nodes that Init stored. An empty or
        /// missing selection leaves the stored subtype unchanged.
        /// </summary>
        public void SaveSettings()
        {
            // save connection info
            XmlNode virtualModeNode = chBoVirtualMode.Tag as XmlNode;
            virtualModeNode.InnerText = chBoVirtualMode.Checked ? bool.TrueString : bool.FalseString;
            this.usbConfigControl.SaveSettings();

            // save charger stuff
            XmlNode chBoNode = chBoCharger.Tag as XmlNode;
            chBoNode.InnerText = chBoCharger.Checked ? bool.TrueString : bool.FalseString;
            this.rS232ConfigControl.SaveSettings();

            // device type
            XmlNode subTypeNode = m_cfg.GetDriverParameterNode("Subtype");
            if (subTypeNode != null && coBo_DeviceType.SelectedItem != null && !string.IsNullOrEmpty(coBo_DeviceType.SelectedItem.ToString()))
            {
                subTypeNode.InnerText = coBo_DeviceType.SelectedItem.ToString();
            }

            // store external rack transfer settings
            XmlNode externalRackTransferNode = cB_ExternalRackTransfer.Tag as XmlNode;
            if (externalRackTransferNode != null)
            {
                // Convert.ToString on a bool yields "True" or "False", which bool.Parse in Init
                // reads back.
                externalRackTransferNode.InnerText = Convert.ToString(cB_ExternalRackTransfer.Checked);
            }
        }

        /// <summary>
        /// An Indeterminate state counts as false here.
        /// </summary>
        public bool InVirtualMode => chBoVirtualMode.CheckState == CheckState.Checked;

        public bool ChargerEnabled => chBoCharger.CheckState == CheckState.Checked;

        private void chBoVirtualMode_CheckStateChanged(object sender, EventArgs e)
        {
            this.usbConfigControl.UpdateVirtualModeStatus(chBoVirtualMode.Checked);
            this.rS232ConfigControl.UpdateVirtualModeStatus(chBoVirtualMode.Checked);

            this.coBo_DeviceType.Enabled = chBoVirtualMode.Checked;

            if (this.OnHasUpdatedVirtualModeSetting != null)
            {
                this.OnHasUpdatedVirtualModeSetting(chBoVirtualMode.Checked);
            }
        }

        private void chBoCharger_CheckStateChanged(object sender, EventArgs e)
        {
            rS232ConfigControl.Enabled = chBoCharger.Checked;

            // The charger and external rack transfer exclude each other. Clearing the other box
            // runs its handler, but that handler acts only on checking, so the two handlers do not
            // loop.
            if (chBoCharger.Checked)
            {
                cB_ExternalRackTransfer.Checked = false;
            }

            if (this.OnHasChargerEnabledUpdate != null)
            {
                this.OnHasChargerEnabledUpdate(chBoCharger.Checked);
            }
        }

        private void usbConfigControl1_OnDialogStateUpdated(VanquishUtilities.DialogState newState)
        {
            if (!string.IsNullOrEmpty(usbConfigControl.ConnectInfo) && this.OnHasUpdatedBrowseConnection != null)
            {
                this.OnHasUpdatedBrowseConnection(usbConfigControl.ConnectInfo);
            }
        }

        private void rS232ConfigControl1_OnDialogStateUpdated(VanquishUtilities.DialogState newState)
        {
        }

        private void ConnectionConfigCtrl_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((chBoVirtualMode.CheckState != CheckState.Checked) && (!usbConfigControl.HasValidConnectInfo))
            {
                // Choosing OK switches to virtual mode, which also skips the charger check below.
                // Cancel keeps focus in the control.
                DialogResult user_answer = MessageBox.Show(Properties.Resources.Error_NoValidUSBAddress, Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if (user_answer == DialogResult.OK)
                {
                    chBoVirtualMode.CheckState = CheckState.Checked;
                }
                else
                {
                    e.Cancel = true;
                }
            }

            if ((chBoCharger.CheckState == CheckState.Checked) && (!rS232ConfigControl.HasValidConnectInfo) && (chBoVirtualMode.CheckState != CheckState.Checked))
            {
                MessageBox.Show(Properties.Resources.Error_Charger_InvalidCOMPort, Properties.Resources.Error_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        private void cB_ExternalRackTransfer_CheckedChanged(object sender, EventArgs e)
        {
            if (cB_ExternalRackTransfer.Checked)
            {
                chBoCharger.Checked = false;
            }
        }

        private void coBo_DeviceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection becomes an empty string, which fails the IsNullOrEmpty test below.
            var coBo_Name = coBo_DeviceType.SelectedItem?.ToString() ?? string.Empty;
            coBo_Name = coBo_Name.Replace('-', '_'); //- isn't allowed in an enum
            // For example, "A-B" becomes "A_B" and is reported only if VAS_ModelIDs defines A_B
            // and virtual mode is on.
            if (chBoVirtualMode.Checked &&
                // Invoke to cause a parent the combobox changed.
                OnHasUpdatedVirtualDeviceType != null &&
                !string.IsNullOrEmpty(coBo_Name) &&
                Enum.IsDefined(typeof(VAS_ModelIDs), coBo_Name))
            {
                // the device type names are derived from deviceids, so relatively safe to cast to an enum
                var newDeviceType = (VAS_ModelIDs)Enum.Parse(typeof(VAS_ModelIDs), coBo_Name);
                OnHasUpdatedVirtualDeviceType(newDeviceType);
            }
        }
    }
}
