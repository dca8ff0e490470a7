/*
 * Edits one device configuration held in a ConfigurationParameters object and exposes it to the
 * host through the plugin interfaces. The host sets the Configuration XML, which is deserialized
 * and pushed into the controls. Reading it copies the controls back first. ShowConfigurationDialog
 * stores the host's send/receive channel, which the OK and retrieve buttons use to push the
 * serialized configuration to the device or fetch it, reloading the controls whenever the reply
 * carries a configuration. Demo mode skips address validation and blanks the connect info.
 */
namespace Brimerel.TriPlus300HS.Configuration
{
    using System;
    using System.Windows.Forms;
    using System.Globalization;
    using Brimerel.TriPlus300HS.Configuration.Properties;
    using Brimerel.TriPlus300HS.Configuration.Utilities;
    using Brimerel.Drivers.Libraries;
    using Mivotor.Chromeleon.DDK;

    [DriverID("Brimerel.TriPlus300HS")]
    [CustomIcon("Brimerel.TriPlus300HS.bmp")]
    public sealed partial class ConfigurationDialog : Form, IConfigurationPlugin, IConfigurationDescriptors
    {
        #region Init

        /// <summary>
        /// The single parameter store shared by the controls, the XML property, the report and the
        /// device exchanges; SaveToParameters and LoadFromParameters copy values between it and the
        /// form.
        /// </summary>
        readonly ConfigurationParameters m_Configuration;
        /// <summary>
        /// Assigned only in ShowConfigurationDialog through an as-cast, so it is null before that
        /// call or when the host object does not implement IConfigSendReceive.
        /// </summary>
        IConfigSendReceive m_SendReceiveInterface;
        private HelpManager m_HelpManager;

        public ConfigurationDialog()
        {
            m_Configuration = new ConfigurationParameters();

            InitializeComponent();

            m_HelpManager = new HelpManager();
            // F1 help goes to the same tab-dependent topic as the Help button.
            HelpRequested += new HelpEventHandler(ConfigurationDialog_HelpRequested);
        }

        public string Configuration
        {
            get
            {
                // Control values are saved first so the returned XML includes edits not yet
                // stored.
                SaveToParameters();
                return m_Configuration.SerializeToXml();
            }

            set
            {
                m_Configuration.DeserializeFromXml(value);
                // Loading after deserializing makes the controls show the new values.
                LoadFromParameters();
            }
        }

        #endregion

        #region Configuration Declaration

        string IConfigurationPlugin.ConfigurationReport
        {
            // Printed from the stored parameters without calling SaveToParameters, so it reflects
            // the last saved or loaded values, not pending control edits.
            get { return m_Configuration.Print(); }
        }

        bool IConfigurationPlugin.ShowConfigurationDialog(IConfigDriverExchange configDriverExchange)
        {
            m_SendReceiveInterface = configDriverExchange as IConfigSendReceive;
            m_Configuration.EnableDebugMode = configDriverExchange.DebugMode;
            // Modal; it returns once OK (through SendConfigurationToDevice) or Cancel sets
            // DialogResult.
            ShowDialog(configDriverExchange.ParentWindow);
            // SendConfigurationToDevice sets OK in its finally block, so this is also true after a
            // send that reported failure.
            return (DialogResult == DialogResult.OK);
        }

        /// <summary>
        /// Returns the "IP address" configuration parameter to Chromeleon
        /// </summary>
        public string ConnectInfo
        {
            get
            {
                // In demo mode the stored address is withheld and an empty string is returned.
                return m_Configuration != null && !m_Configuration.IsDemoModeActive ?
                        m_Configuration.IPAddress : string.Empty;
            }
        }

        public string InstrumentInfo(InstrumentID Instrument)
        {
            return string.Empty;
        }

        #endregion

        #region Methods

        private void ShowMessageBox(string error, MessageBoxIcon icon)
        {
            MessageBoxOptions opt = 0;
            // Right-to-left UI cultures get right-aligned RTL text; otherwise no options (0) are
            // passed.
            if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft) opt = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            MessageBox.Show(this, error, Resources.TriPlus300HSConfiguration, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1, opt);
        }

        /// <summary>
        /// Copies only the editable fields; tray capacity, barcode, ready-in, start-out, pressure
        /// unit, firmware and serial number are not written here and keep the values last loaded or
        /// received from the device.
        /// </summary>
        private void SaveToParameters()
        {
            m_Configuration.DeviceName = m_DeviceNameMaskedTextBox.Text;
            m_Configuration.IPAddress = m_IPAddressTextBox.Text;
            m_Configuration.LeakTest = (LeakTestInRun)m_LeakTestComboBox.SelectedIndex;
            m_Configuration.MissingVial = (MissingVialInRun)m_MissingVialComboBox.SelectedIndex;
            m_Configuration.WrongVialSize = (WrongVialSizeInRun)m_WrongVialSizeComboBox.SelectedIndex;
            m_Configuration.IsDemoModeActive = m_CheckBoxDemoMode.Checked;
            m_Configuration.CarrierGasControl = (CarrierGasControlType)m_CarrierGasControlComboBox.SelectedIndex;
        }

        private void LoadFromParameters()
        {
            m_DeviceNameMaskedTextBox.Text = m_Configuration.DeviceName;
            m_IPAddressTextBox.Text = m_Configuration.IPAddress;
            m_SHSFirmwareVersionTextBox.Text = m_Configuration.SHSFirmwareVersion;
            m_SHSSerialNumberTextBox.Text = m_Configuration.SHSSerialNumber;
            // Enum values are used directly as item indexes, so each enum's order must match its
            // combo box items; an index outside the item range makes the ComboBox throw.
            m_TrayCapacityComboBox.SelectedIndex = (int)m_Configuration.TrayCapacity;
            m_BarcodeCheckBox.Checked = m_Configuration.Barcode;
            m_ReadyInComboBox.SelectedIndex = (int)m_Configuration.ReadyIn;
            m_StartOutComboBox.SelectedIndex = (int)m_Configuration.StartOut;
            m_LeakTestComboBox.SelectedIndex = (int)m_Configuration.LeakTest;
            m_MissingVialComboBox.SelectedIndex = (int)m_Configuration.MissingVial;
            m_WrongVialSizeComboBox.SelectedIndex = (int)m_Configuration.WrongVialSize;
            m_PressureUnitTypeComboBox.SelectedIndex = (int)m_Configuration.PressureUnit;
            m_CarrierGasControlComboBox.SelectedIndex = (int)m_Configuration.CarrierGasControl;
            // The tray capacity selector and its label are shown only for the MasterVH sampler
            // type.
            m_TrayCapacityComboBox.Visible = (m_Configuration.SamplerType == ASSamplerType.MasterVH);
            m_TrayCapacityLabel.Visible = (m_Configuration.SamplerType == ASSamplerType.MasterVH);
            // Set last; if the value changes, CheckedChanged updates the address box and
            // carrier-gas enabled states.
            m_CheckBoxDemoMode.Checked = m_Configuration.IsDemoModeActive;
        }

        #endregion

        #region Events

        private void mOkButton_Click(object sender, EventArgs e)
        {
            SaveToParameters();
            // Demo mode skips validation; otherwise a failed ValidateConfigurationParameters shows
            // a warning and the dialog stays open with nothing sent.
            if (m_CheckBoxDemoMode.Checked || CheckIpAddress()) SendConfigurationToDevice();
        }

        private void SendConfigurationToDevice()
        {
            Cursor oldCursor = Cursor;
            Cursor = Cursors.WaitCursor;

            try
            {
                if (!GetSetConfigurationFromDevice(SendReceiveRequestConstants.SendConfiguration))
                {
                    ShowMessageBox(Resources.SendConfigurationFailed, MessageBoxIcon.Error);
                }
            }
            finally
            {
                Cursor = oldCursor;
                // Closes the modal dialog with OK whether the send succeeded, reported an error or
                // threw.
                DialogResult = DialogResult.OK;
            }
        }

        private bool CheckIpAddress()
        {
            string error;
            if (!m_Configuration.ValidateConfigurationParameters(out error))
            {
                ShowMessageBox(error, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private void GetConfigurationFromDevice()
        {
            Cursor oldCursor = Cursor;
            Cursor = Cursors.WaitCursor;

            try
            {
                // Only success shows a message here; an error reply is reported inside
                // GetSetConfigurationFromDevice, and an empty reply shows nothing.
                if (GetSetConfigurationFromDevice(SendReceiveRequestConstants.RequestConfiguration))
                {
                    ShowMessageBox(Resources.GetConfigWasSuccessful, MessageBoxIcon.Information);
                }
            }
            finally
            {
                Cursor = oldCursor;
            }
        }

        private void mCancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void mRetrieveConfigurationButton_Click(object sender, EventArgs e)
        {
            SaveToParameters();
            // Same gating as OK, but the dialog stays open after retrieving.
            if (m_CheckBoxDemoMode.Checked || CheckIpAddress()) GetConfigurationFromDevice();
        }

        /// <summary>
        /// Shared by sending and retrieving: only the request identifier differs. It returns true
        /// only when the reply parses and its result flag is true; a null or empty reply, or a
        /// false flag, returns false.
        /// </summary>
        private bool GetSetConfigurationFromDevice(string requestIdentifier)
        {
            SendReceiveRequest request = new SendReceiveRequest(requestIdentifier);
            // The current configuration goes along with both request kinds, so retrieving also
            // transmits the form's saved values.
            request.Arguments.Add(SendReceiveRequestConstants.ConfigurationArgument, m_Configuration.SerializeToXml());

            // Send and receive
            string response;
            m_SendReceiveInterface.SendReceiveEx(SendReceiveRequestSerializationHelper.Serialize(request),
                                                 out response);

            // Evaluate response
            if (!string.IsNullOrEmpty(response))
            {
                request = SendReceiveRequestSerializationHelper.Deserialize(response);

                // The result argument must parse as a boolean; bool.Parse throws on any other
                // text.
                if (bool.Parse(request.Arguments[SendReceiveRequestConstants.SendReceiveResult]))
                {
                    if (request.Arguments.ContainsKey(SendReceiveRequestConstants.ConfigurationArgument))
                    {
                        // A returned configuration replaces the stored parameters wholesale, then
                        // the controls are refreshed from them.
                        m_Configuration.DeserializeFromXml(request.Arguments[SendReceiveRequestConstants.ConfigurationArgument]);
                        LoadFromParameters();
                    }
                    return true;
                }
                // The device-side error text is shown as is; a null or empty reply skips this
                // message.
                ShowMessageBox(request.Arguments[SendReceiveRequestConstants.SendReceiveErrorMessage], MessageBoxIcon.Error);
            }
            return false;

        }

        private void ConfigurationDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            m_HelpManager.CallHelpSystem(Handle, GetCurrentHelpTopic());
            // Marking the event handled stops it from passing to the parent control.
            hlpevent.Handled = true;
        }

        private void mIPAddressTextBox_Leave(object sender, EventArgs e)
        {
            string error;
            // Only warns on leaving the field; focus is not held and the text is kept, with the
            // full check repeated by CheckIpAddress on OK or retrieve.
            if (!m_Configuration.ValidateIPAddress(out error, m_IPAddressTextBox.Text))
            {
                ShowMessageBox(error, MessageBoxIcon.Warning);
            }
        }


        private HelpTopics.TopicId GetCurrentHelpTopic()
        {
            // The communication tab gets its own topic; any other selected tab maps to the options
            // topic.
            if (m_ConfigurationTabControl.SelectedTab == m_CommunicationPage)
            {
                return HelpTopics.TopicId.TriPlus300HS_ConfigurationCommunicationDialog;
            }
            return HelpTopics.TopicId.TriPlus300HS_ConfigurationOptionsDialog;
        }

        private void buHelp_Click(object sender, EventArgs e)
        {
            m_HelpManager.CallHelpSystem(Handle, GetCurrentHelpTopic());
        }

        private void m_checkBoxDemoMode_CheckedChanged(object sender, EventArgs e)
        {
            m_IPAddressTextBox.Enabled = !m_CheckBoxDemoMode.Checked;
            // Stored at once so it also takes effect before SaveToParameters runs.
            m_Configuration.IsDemoModeActive = m_CheckBoxDemoMode.Checked;
            // because instrument Demo mode is disabled after this option is changed on the device
            // we allow defining CarrierGasControlType in configuration for demo instrument
            m_CarrierGasControlComboBox.Enabled = m_CheckBoxDemoMode.Checked;
        }

        #endregion
    }
}
