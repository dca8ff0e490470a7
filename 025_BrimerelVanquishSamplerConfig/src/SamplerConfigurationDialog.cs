/*
 * Edits a sampler configuration through a tabbed dialog and writes the changes back into the XML
 * nodes of a shared SamplerConfigurationParser when OK is pressed. Init must run after
 * construction. It connects the child controls to the parser, the error provider and the driver
 * interface, and stores each option's XML node in the Tag of its control. When not in virtual mode
 * it also asks the connected module for its real capabilities. Those capabilities and the
 * configured model ID are kept in fields, and they decide which options are enabled as the user
 * changes the connection, the virtual device type or the charger setting. The dialog also serves
 * as the firmware-download callback: it passes driver requests through and allows an upgrade only
 * for the configured address.
 */
using Mivotor.Chromeleon.DDK;
using HelpTopics = Mivotor.Chromeleon.DDK.HelpTopics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Brimerel.Vanquish.Utils;
using Brimerel.Vanquish.Utils.Controls;
using Brimerel.Vanquish.Sampler.Config.Properties;
using ConfigHelpers;
using PropertyData = Mivotor.CoronaVeo.Config.PropertyData;
using PropertyRepository = Mivotor.CoronaVeo.Config.PropertyRepository;

namespace Brimerel.Vanquish.Sampler.Config
{
    public class SamplerConfigurationDialog : Form, IFirmwareCtrlCallback
    {
        /// <summary>
        /// Address taken from the configuration in Init. CanUpgradeFirmware compares it with
        /// m_DialogModuleAddress.
        /// </summary>
        private string m_DriverCfgModuleAddress = string.Empty;
        /// <summary>
        /// Address that UpdateActualConfiguration last queried. It starts equal to the configured
        /// address and is overwritten every time a connection is probed.
        /// </summary>
        private string m_DialogModuleAddress = string.Empty;

        // hold sampler config data
        private SamplerConfigurationParser m_cfg;

        // hold interface to communicate with driver
        private IConfigSendReceive m_sendReceive;

        // hold interface for access to instrument specific information
        private IInstrumentInfo m_instrumentInfo;

        // hold reference to ChromeleonH help system object
        private HelpManager m_helpManager;

        // hold debug mode
        private bool m_DebugMode;

        // Relay API list and source info
        private readonly BindingList<PropertyRepository> m_RelayList;

        // Input API list and source info
        private readonly BindingList<PropertyRepository> m_InputList;

        // hold actual hw capabilities
        private bool? m_bActSupportTempCtrl = null;
        /// <summary>
        /// Null here, and in the temperature flag above, means no capability is known yet. Init
        /// fills both from a hardware query that returned a reply, or in virtual mode copies them
        /// from the current check boxes.
        /// </summary>
        private bool? m_bActSupportBarcode = null;
        /// <summary>
        /// Starts as true. A probe clears it when the hardware reports no HPG sync or when the
        /// configuration has no Sampler1 HPG Sync node. UpdateHPGSyncControls uses it to enable the
        /// sync check boxes.
        /// </summary>
        private bool m_bActHasHPGSync = true;
        /// <summary>
        /// True only when the configuration contains a Charger CarouselRacksForCharger node. It
        /// decides whether the reserved-racks combo box and its label are shown at all.
        /// </summary>
        bool m_bCfgSupportChargerPoolConcept = false;

        // hold current device type
        private VAS_ModelIDs m_ActModelID = VAS_ModelIDs.Undefined;
        /// <summary>
        /// Model the configuration is edited for. Init reads it from the Subtype driver parameter,
        /// and it is later replaced by a successfully probed model or a chosen virtual device type.
        /// The dual-unit rules for racks, relays and HPG sync all read this field. m_ActModelID
        /// changes only after a hardware query.
        /// </summary>
        private VAS_ModelIDs m_currentCfgModelID = VAS_ModelIDs.Undefined;

        private IContainer components;
        private Button buOK;
        private Button buCancel;
        private TabControl taCo_SamplerConfiguration;
        private TabPage taPa_General;
        private TabPage taPa_Options;
        /// <summary>
        /// This control and downloadChargerFirmwareCtrl are the same control type. Init gives the
        /// second one a Charger prefix and its own caption.
        /// </summary>
        private DownloadFirmwareCtrl downloadFirmwareCtrl;
        private ConnectionConfigCtrl connectionConfigCtrl;
        private Button buHelp;
        /// <summary>
        /// Passed to every child control through ParentConfigPageArguments, so all pages report
        /// validation errors through this one provider.
        /// </summary>
        private ErrorProvider errorProvider;
        private TabPage taPa_Debug;
        private DebugControls debugControls;
        private DeviceNameConfigControl deviceNameConfigControl;
        private GroupBox gB_DeviceOptions;
        private CheckBox cB_BarcodeSupport;
        private CheckBox cB_TemperatureControl;
        private TabPage taPa_Relays;
        private DataGridView daGrVi_Relays;
        private TabPage taPa_Inputs;
        private DataGridView daGrVi_Inputs;
        private DownloadFirmwareCtrl downloadChargerFirmwareCtrl;
        private TabPage taPa_Links;
        private PumpStrokePortControl pumpStrokePortControl;
        private Label labelDualInjectResponseMode;
        private ComboBox cbDualInjectResponseMode;
        private ComboBox cb_ReservedRacks;
        private Label labelNoReservedRacks;
        private CheckBox chBo_RightHPGSync;
        private CheckBox chBo_LeftHPGSync;
        private GroupBox grBo_SIIEnvironment;
        private Label lb_SIIDelayTimeUnit;
        private NumericUpDown nud_SIIDelayTime;
        private Label lb_SIIDelayTime;

        /// <summary>
        /// Constructor of the SamplerConfiguration Dialog
        /// </summary>
        public SamplerConfigurationDialog()
        {
            // Creates the download controls used below, so it has to run first.
            InitializeComponent();

            // Both lists start empty. FillRelaysTabPage and FillInputsTabPage fill them at the end
            // of Init.
            m_RelayList = new BindingList<PropertyRepository>();
            m_InputList = new BindingList<PropertyRepository>();

            // set callback interface in firmware download controls
            downloadFirmwareCtrl.InitCallback(this);
            // Both download controls call back into this dialog through IFirmwareCtrlCallback to
            // reach the driver and to ask whether an upgrade is allowed.
            downloadChargerFirmwareCtrl.InitCallback(this);
        }

        /// <summary>
        /// Must be called once before the dialog is shown. cde is cast to IConfigSendReceive with
        /// as; if the cast fails, m_sendReceive stays null, Init makes no hardware query, and
        /// SendReceive returns empty text.
        /// </summary>
        public void Init(SamplerConfigurationParser cfg, IConfigDriverExchange cde, HelpManager helpManager, IInstrumentInfo instrumentInfo)
        {
            m_cfg = cfg;
            m_sendReceive = (cde as IConfigSendReceive);
            m_helpManager = helpManager;
            // The debug flag decides whether the Debug tab is kept. It is also passed to each
            // child page and to the binding-list fill.
            m_DebugMode = cde.DebugMode;

            m_instrumentInfo = instrumentInfo;

            m_DriverCfgModuleAddress = m_cfg.USBAddress;
            // Both addresses start out equal, so CanUpgradeFirmware is true from the start if the
            // configured address is non-empty.
            m_DialogModuleAddress = m_DriverCfgModuleAddress;

            connectionConfigCtrl.Init(cfg, m_sendReceive, helpManager);
            // These four events keep the rest of the dialog in step with the connection page: a
            // newly browsed USB connection, the virtual mode switch, the charger switch and the
            // virtual device type.
            connectionConfigCtrl.OnHasUpdatedBrowseConnection += new HasUpdatedBrowseConnection(OnNewUSBConnection);
            connectionConfigCtrl.OnHasUpdatedVirtualModeSetting += new HasUpdatedVirtualModeSetting(OnNewVirtualModeSetting);
            connectionConfigCtrl.OnHasChargerEnabledUpdate += new HasChargerEnabledUpdate(OnChargerEnabledUpdate);
            connectionConfigCtrl.OnHasUpdatedVirtualDeviceType += new HasUpdatedVirtualDeviceType(OnVirtualDeviceTypeChanged);

            // <<<------------debug contribution control begin
            {
                // The Debug page receives only the plain duplicate-name check. The device-name
                // control below receives the same method as its instrument-level check.
                ParentConfigPageArguments args = new ParentConfigPageArguments()
                {
                    ParentTabControl = taCo_SamplerConfiguration,
                    ParentPage = taPa_Debug,
                    IsDebugMode = m_DebugMode,
                    ErrorProvider = errorProvider,
                    ConfigParser = m_cfg,
                    DeviceNameValidationCb = ValidateDeviceName,
                    DuplicateDeviceNamesCb = CheckDuplicateDeviceNames,
                    DuplicateDeviceNamesCbOnInstrument = null
                };
                // attach the debug control to the parent controls
                debugControls.AttachToParentControl(args);
                debugControls.FillSettings();
            }
            // <<<------------debug contribution control end

            // <<<------------config contribution control begin
            {
                ParentConfigPageArguments args = new ParentConfigPageArguments()
                {
                    ParentTabControl = taCo_SamplerConfiguration,
                    ParentPage = taPa_Options,
                    IsDebugMode = m_DebugMode,
                    ErrorProvider = errorProvider,
                    ConfigParser = m_cfg,
                    DeviceNameValidationCb = ValidateDeviceName,
                    DuplicateDeviceNamesCb = null,
                    DuplicateDeviceNamesCbOnInstrument = CheckDuplicateDeviceNames
                };
                // attach this to the device name control
                deviceNameConfigControl.AttachToParentControl(args, m_instrumentInfo);
                // FillSettings runs after the control is attached, so the control has the parser
                // and callbacks before it reads its values.
                deviceNameConfigControl.FillSettings();
            }
            {
                // The Links page needs no name callbacks. The pump stroke control also receives
                // the raw driver exchange object.
                ParentConfigPageArguments args = new ParentConfigPageArguments()
                {
                    ParentTabControl = taCo_SamplerConfiguration,
                    ParentPage = taPa_Links,
                    IsDebugMode = m_DebugMode,
                    ErrorProvider = errorProvider,
                    ConfigParser = m_cfg,
                    DeviceNameValidationCb = null,
                    DuplicateDeviceNamesCb = null,
                    DuplicateDeviceNamesCbOnInstrument = null
                };
                // attach this to the config control
                pumpStrokePortControl.AttachToParentControl(cde, args);
            }
            // <<<------------config contribution control end

            // fill settings for the SII delay time
            var siiDelayTimeCfg = m_cfg.GetDeviceParameterNode("Charger", "SIIDelay");
            // Each option control keeps its XML node in Tag. A null Tag means the configuration
            // lacks that parameter; the control is then disabled where the code checks for it, and
            // buOK_Click skips writing it back.
            nud_SIIDelayTime.Tag = siiDelayTimeCfg;
            if (siiDelayTimeCfg != null)
            {
                // Read with the invariant culture so the stored text is interpreted the same way
                // on every locale. A missing node falls back to 10.
                nud_SIIDelayTime.Value = Convert.ToDecimal(siiDelayTimeCfg.InnerText, CultureInfo.InvariantCulture);
            }
            else
            {
                nud_SIIDelayTime.Value = 10;
            }

            // fill LeftHPG Sync settings
            var hpgLeftSyncCfg = m_cfg.GetDeviceParameterNode("Sampler1", "HPG Sync");
            chBo_LeftHPGSync.Tag = hpgLeftSyncCfg;
            if (hpgLeftSyncCfg != null)
            {
                // Boolean.Parse accepts only True or False, in any case. A missing node leaves the
                // box unchecked.
                chBo_LeftHPGSync.Checked = Boolean.Parse(hpgLeftSyncCfg.InnerText);
            }
            else
                chBo_LeftHPGSync.Checked = false;


            // fill RightHPG Sync settings
            var hpgRightSyncCfg = m_cfg.GetDeviceParameterNode("Sampler2", "HPG Sync");
            chBo_RightHPGSync.Tag = hpgRightSyncCfg;
            if (hpgRightSyncCfg != null)
            {
                chBo_RightHPGSync.Checked = Boolean.Parse(hpgRightSyncCfg.InnerText);
            }
            else
                chBo_RightHPGSync.Checked = false;


            // fill options tage
            {
                downloadFirmwareCtrl.UpdateFirmwareList();

                // The charger download control must get its prefix and caption before it builds
                // its firmware list.
                downloadChargerFirmwareCtrl.SetPrefix("Charger");
                downloadChargerFirmwareCtrl.UpdateCaptionString(Resources.CaptionChargerFirmware);
                downloadChargerFirmwareCtrl.UpdateFirmwareList();

                var tempCfg = cfg.GetDeviceParameterNode("MainDevice", "TemperatureControl");
                cB_TemperatureControl.Tag = tempCfg;
                // A missing TemperatureControl node reads as unchecked.
                cB_TemperatureControl.CheckState = (tempCfg != null && Boolean.Parse(tempCfg.InnerText)) ? CheckState.Checked : CheckState.Unchecked;

                var barcodeCfg = cfg.GetDeviceParameterNode("MainDevice", "BarcodeSupport");
                cB_BarcodeSupport.Tag = barcodeCfg;
                cB_BarcodeSupport.CheckState = (Boolean.Parse(barcodeCfg.InnerText)) ? CheckState.Checked : CheckState.Unchecked;

                string modelIDStr = m_cfg.DriverParameter("Subtype", "");
                // Hyphens are replaced by underscores so the subtype text can match an enum member
                // name. An empty or unknown subtype leaves the configured model Undefined and the
                // temperature box keeps its designer state.
                modelIDStr = modelIDStr.Replace('-', '_');
                if (!String.IsNullOrEmpty(modelIDStr) && Enum.IsDefined(typeof(VAS_ModelIDs), modelIDStr))
                {
                    VAS_ModelIDs modelID = (VAS_ModelIDs)Enum.Parse(typeof(VAS_ModelIDs), modelIDStr);
                    // The temperature box is enabled only for the models listed in
                    // HasTemperatureControlSupport.
                    cB_TemperatureControl.Enabled = HasTemperatureControlSupport(modelID);
                    m_currentCfgModelID = modelID;
                }
                else
                    m_currentCfgModelID = VAS_ModelIDs.Undefined;

                // The barcode box is never editable. Its check state only follows the stored
                // value, the hardware probe or the virtual model.
                cB_BarcodeSupport.Enabled = false;

                if (!connectionConfigCtrl.InVirtualMode)
                {
                    bool hasTempCtrl, hasBarcodeSupport, hasDualInjectionUnits, hasHPGSyncSupport;
                    VAS_ModelIDs modelID;
                    // The probe runs with overrideCfg false, so stored values and check boxes are
                    // left alone and only the actual-capability fields change. Any non-empty reply
                    // is accepted here, even one whose Error flag is set. In that case the out
                    // values are the defaults: false, Undefined, and HPG sync true.
                    if (m_sendReceive != null && !String.IsNullOrEmpty(UpdateActualConfiguration(cfg.USBAddress, false, out hasTempCtrl, out hasBarcodeSupport, out hasDualInjectionUnits, out hasHPGSyncSupport, out modelID)))
                    {
                        m_ActModelID = modelID;
                        m_bActSupportTempCtrl = hasTempCtrl;
                        m_bActSupportBarcode = hasBarcodeSupport;
                        // HPG sync counts as available only if the hardware supports it and the
                        // configuration also has the left sync node.
                        m_bActHasHPGSync = hasHPGSyncSupport && (chBo_LeftHPGSync.Tag != null);
                    }
                }
                else
                {
                    // With no hardware to ask, the stored settings stand in for the capabilities,
                    // and firmware downloads are switched off.
                    m_bActSupportTempCtrl = cB_TemperatureControl.CheckState == CheckState.Checked;
                    m_bActSupportBarcode = cB_BarcodeSupport.CheckState == CheckState.Checked;
                    m_bActHasHPGSync = chBo_LeftHPGSync.Tag != null;
                    downloadFirmwareCtrl.Enabled = downloadChargerFirmwareCtrl.Enabled = false;
                }

                // update config for dual inject response mode
                var dualInjectResponseModeCfg = cfg.GetDeviceParameterNode("Sampler2", "InjectResponseMode");
                cbDualInjectResponseMode.Tag = dualInjectResponseModeCfg;
                int responseMode;
                // Only text that parses as an integer selects an entry. Otherwise the combo box
                // keeps whatever selection the designer gave it.
                if ((dualInjectResponseModeCfg != null) && (Int32.TryParse(dualInjectResponseModeCfg.InnerText, out responseMode)))
                {
                    cbDualInjectResponseMode.SelectedIndex = responseMode;
                }

                // set the hpg selection control
                UpdateHPGSyncControls( m_ActModelID, m_bActHasHPGSync);

            }
            // show download charger firmware ctrl depending on charger enabled
            downloadChargerFirmwareCtrl.Visible = connectionConfigCtrl.ChargerEnabled;
            // The charger flag of the connection page controls whether the charger firmware
            // control is visible and which charger options the device-name control offers.
            deviceNameConfigControl.UpdateChargerOption(connectionConfigCtrl.ChargerEnabled);

            // fill choice of number reserved racks for charger when dual carousel is used
            // check whether cfg supports it
            XmlNode cfgNode = cfg.GetDeviceParameterNode("Charger", "CarouselRacksForCharger");
            // The node's presence is recorded once here. UpdateChargerNoRacksEnableSettings reads
            // this field on every later call.
            m_bCfgSupportChargerPoolConcept = cfgNode != null;
            cb_ReservedRacks.Tag = cfgNode;
            if (m_bCfgSupportChargerPoolConcept)
            {
                // The node stores a rack count from 1 to 4, and the combo index is that count
                // minus one. For example, a stored 2 selects index 1, and a missing value defaults
                // to count 1, which is index 0.
                cb_ReservedRacks.SelectedIndex = cfg.IntDeviceParameter("Charger", "CarouselRacksForCharger", 1)-1;
            }
            // set control state according to config
            UpdateChargerNoRacksEnableSettings(connectionConfigCtrl.ChargerEnabled,
                (m_currentCfgModelID == VAS_ModelIDs.VHS || m_currentCfgModelID == VAS_ModelIDs.VCT) ? 2 : 1);

            // set charger SII Environment settings
            grBo_SIIEnvironment.Enabled = connectionConfigCtrl.ChargerEnabled && (nud_SIIDelayTime.Tag != null);
            // The label, the unit and the field follow the same rule as their group box: enabled
            // only while the charger is on and the SIIDelay node exists.
            lb_SIIDelayTime.Enabled = connectionConfigCtrl.ChargerEnabled && (nud_SIIDelayTime.Tag != null);
            lb_SIIDelayTimeUnit.Enabled = connectionConfigCtrl.ChargerEnabled && (nud_SIIDelayTime.Tag != null);
            nud_SIIDelayTime.Enabled = connectionConfigCtrl.ChargerEnabled && (nud_SIIDelayTime.Tag != null);

            // Binds the relay and input lists to their grids and attaches the validation and
            // formatting handlers.
            FillRelaysTabPage();
            FillInputsTabPage();

            // Outside debug mode the Debug page is removed from the tab control. Its control was
            // still attached and filled above.
            if (!m_DebugMode)
                taCo_SamplerConfiguration.Controls.Remove(taPa_Debug);
        }


        /// <summary>
        /// Overload used as the name-check callback. It forwards with IsAttachedTo fixed at 2L.
        /// </summary>
        private bool CheckDuplicateDeviceNames(string deviceName, out string errorString, bool checkServiceChannels)
        {
            return CheckDuplicateDeviceNames(deviceName, out errorString, checkServiceChannels, 2L);
        }

        /// <summary>
        /// A name is rejected if the device-name control already has it for the given IsAttachedTo
        /// value, or if any enabled relay or input row uses it. Disabled rows never clash. The
        /// first clash found decides the message. The comparison is string.Equals, which is ordinal
        /// and case-sensitive.
        /// </summary>
        private bool CheckDuplicateDeviceNames(string deviceName, out string errorString, bool checkServiceChannels, long IsAttachedTo)
        {
            errorString = string.Empty;
            if (deviceNameConfigControl.DoesDeviceNameAlreadyExist(deviceName, IsAttachedTo))
            {
                errorString = Resources.SamplerDeviceNameExists;
                return false;
            }
            foreach (PropertyRepository props in m_RelayList)
            {
                PropertyData propsName = props.FindProperty("Name");
                // Every row must have Name and Enabled properties. The Enabled value goes through
                // Convert.ToBoolean, and the Name value is compared as text.
                if(Convert.ToBoolean(props.FindProperty("Enabled").Value) && deviceName.Equals(propsName.Value.ToString()))
                {
                    errorString = Resources.RelayDeviceNameExists;
                    return false;
                }
            }
            foreach (PropertyRepository props in m_InputList)
            {
                PropertyData propsName = props.FindProperty("Name");
                if (Convert.ToBoolean(props.FindProperty("Enabled").Value) && deviceName.Equals(propsName.Value.ToString()))
                {
                    errorString = Resources.InputDeviceNameExists;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true, and puts the error on relay row 0, only when relay 1 is on, relay 2 is off
        /// and response-mode index 0 is selected. Otherwise it clears that row's error text. For
        /// example, (0, true, false) gives an error, while (1, true, false) and (0, true, true)
        /// clear it.
        /// </summary>
        private bool CheckRelaySelection(Int32 indexCbDualInjectResponseMode, bool bRelay1Val, bool bRelay2Val)
        {
            if ((bRelay2Val == false && (indexCbDualInjectResponseMode == 0)) && (bRelay1Val == true && bRelay2Val == false))
            {
                daGrVi_Relays.Rows[0].ErrorText = Resources.Error_RelayConfiguration_InjectResponse;
                return true;
            }
            daGrVi_Relays.Rows[0].ErrorText = "";
            return false;
        }

        /// <summary>
        /// Checks run in order: empty, then allowed characters, then length. "1abc" fails on its
        /// leading digit, "Pump A" fails on the space, and a valid 25-character name fails only on
        /// length. The limit of 24 characters includes the 24th.
        /// </summary>
        private bool ValidateDeviceName(string deviceName, out string errorString)
        {
            errorString = string.Empty;
            if (deviceName.Length == 0)
            {
                errorString = Resources.Error_DeviceNameEmpty;
                return false;
            }
            // Matches either a digit at the start or any character other than ASCII letters,
            // digits, underscore and percent. Any match makes the name invalid.
            Regex validateDeviceNameChars_charval = new Regex(@"^\d|[^a-zA-Z0-9_%]");
            if (validateDeviceNameChars_charval.Match(deviceName).Success)
            {
                errorString = Resources.Error_DeviceNameInvalid;
                return false;
            }
            if (deviceName.Length > 24)
            {
                errorString = Resources.Error_DeviceNameTooLong;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Saves in a fixed order: child controls first, then the options stored in Tags, then the
        /// relay and input lists, and last the response mode. Only parameters that exist as nodes
        /// are written back.
        /// </summary>
        private void buOK_Click(object sender, EventArgs e)
        {
            connectionConfigCtrl.SaveSettings();
            debugControls.FetchSettings();
            deviceNameConfigControl.SaveSettings();
            pumpStrokePortControl.SaveSettings();

            // iterate through temp control and barcode support nodes
            {
                XmlNode tempCfg = cB_TemperatureControl.Tag as XmlNode;
                if (tempCfg != null)
                {
                    // Convert.ToString(bool) produces True or False, which Boolean.Parse in Init
                    // reads back.
                    tempCfg.InnerText = Convert.ToString(cB_TemperatureControl.Checked);
                }
                XmlNode barcodeCfg = cB_BarcodeSupport.Tag as XmlNode;
                if (barcodeCfg != null)
                {
                    barcodeCfg.InnerText = Convert.ToString(cB_BarcodeSupport.Checked);
                }
                XmlNode hpgLeftSyncCfg = chBo_LeftHPGSync.Tag as XmlNode;
                if (hpgLeftSyncCfg != null)
                {
                    // The sync values are written as Enabled and Checked together, so a box
                    // disabled for lack of support always stores False.
                    hpgLeftSyncCfg.InnerText = Convert.ToString(chBo_LeftHPGSync.Enabled && chBo_LeftHPGSync.Checked);
                }
                XmlNode hpgRightSyncCfg = chBo_RightHPGSync.Tag as XmlNode;
                if (hpgRightSyncCfg != null)
                {
                    hpgRightSyncCfg.InnerText = Convert.ToString(chBo_RightHPGSync.Enabled && chBo_RightHPGSync.Checked);
                }

                XmlNode siiDelayCfg = nud_SIIDelayTime.Tag as XmlNode;
                // The SII delay is written only while the charger is enabled. Otherwise the node
                // keeps its previous text.
                if (siiDelayCfg != null && connectionConfigCtrl.ChargerEnabled)
                {
                    siiDelayCfg.InnerText = Convert.ToString(nud_SIIDelayTime.Value, CultureInfo.InvariantCulture);
                }

            }
            // Copies the grid edits held in the binding lists back into the configuration.
            PropertyRepositoryHelpers.ApplyBindingListConfiguration(m_InputList);
            PropertyRepositoryHelpers.ApplyBindingListConfiguration(m_RelayList);

            // store the selection of inject response mode
            XmlNode dualInjectResponseModeCfg = cbDualInjectResponseMode.Tag as XmlNode;
            // A selection of -1, meaning nothing selected, leaves the stored response mode
            // unchanged.
            if ((dualInjectResponseModeCfg != null) && (cbDualInjectResponseMode.SelectedIndex >= 0))
            {
                dualInjectResponseModeCfg.InnerText = Convert.ToString(cbDualInjectResponseMode.SelectedIndex);
            }
            // Setting DialogResult on a modal form already ends it. Close then raises FormClosed,
            // which stops the download controls.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The designer sets CausesValidation false on this button, so a failing Validating handler
        /// cannot block Cancel.
        /// </summary>
        private void buCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Raised for F1, and gives the same topic as the Help button.
        /// </summary>
        private void SamplerConfigurationDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        /// <summary>
        /// Chooses a help topic by the name of the selected tab. Nothing happens without a help
        /// manager.
        /// </summary>
        private void ShowHelp()
        {
            if (m_helpManager != null)
            {
                HelpTopics.TopicId assembly;

                switch (taCo_SamplerConfiguration.SelectedTab.Name)
                {
                    // The Debug page, and any tab not listed, falls through to the General topic.
                    default :
                    case "taPa_General" :
                        assembly = HelpTopics.TopicId.VanquishSamplerConfigGeneral;
                        break;
                    case "taPa_Options" :
                        assembly = HelpTopics.TopicId.VanquishSamplerConfigOptions;
                        break;
                    case "taPa_Links" :
                        assembly = HelpTopics.TopicId.VanquishSamplerConfigLinks;
                        break;
                    case "taPa_Relays" :
                        assembly = HelpTopics.TopicId.VanquishSamplerConfigRelays;
                        break;
                    case "taPa_Inputs" :
                        assembly = HelpTopics.TopicId.VanquishSamplerConfigInputs;
                        break;
                }
                m_helpManager.CallHelpSystem(this.Handle, assembly);
            }
        }

        /// <summary>
        /// Runs when a new USB connection is browsed. The probe runs with overrideCfg true, so the
        /// stored temperature and barcode values are overwritten by the hardware. Then both model
        /// fields take the probed model, and every model-dependent control is refreshed.
        /// </summary>
        private void OnNewUSBConnection(string newUSB)
        {
            if (!String.IsNullOrEmpty(newUSB))
            {
                if (m_sendReceive != null)
                {
                    bool hasTempCtrl;
                    bool hasBarcodeSupport;
                    bool hasHPGSyncSupport;
                    bool hasDualInjectionUnits;
                    VAS_ModelIDs modelID;
                    string rets = UpdateActualConfiguration(newUSB, true, out hasTempCtrl, out hasBarcodeSupport, out hasDualInjectionUnits, out hasHPGSyncSupport, out modelID);
                    if (!String.IsNullOrEmpty(rets))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(rets);
                        XmlNode errNode = xmlDoc.SelectSingleNode("SendReceiveResponse/GetConfig/Error");
                        // A missing or empty Error node counts as an error. Nothing below runs
                        // unless the reply explicitly says Error is False.
                        bool hasErr = (errNode != null && !String.IsNullOrEmpty(errNode.InnerText) ? Boolean.Parse(errNode.InnerText) : true);
                        if (!hasErr)
                        {
                            m_ActModelID = modelID;
                            m_currentCfgModelID = modelID;
                            m_bActSupportTempCtrl = hasTempCtrl;
                            m_bActSupportBarcode = hasBarcodeSupport;
                            m_bActHasHPGSync = (hasHPGSyncSupport && (chBo_LeftHPGSync.Tag != null));
                            // The temperature box becomes enabled and checked exactly when the
                            // hardware reports temperature control.
                            cB_TemperatureControl.Enabled = (bool)m_bActSupportTempCtrl;
                            cB_TemperatureControl.CheckState = ((bool)m_bActSupportTempCtrl) ? CheckState.Checked : CheckState.Unchecked;
                            cB_BarcodeSupport.CheckState = ((bool)m_bActSupportBarcode) ? CheckState.Checked : CheckState.Unchecked;
                            if (deviceNameConfigControl != null)
                                deviceNameConfigControl.UpdateSamplerConfiguration(HasTwoInjectionUnits(m_ActModelID));
                            if (pumpStrokePortControl != null)
                                pumpStrokePortControl.UpdateSamplerConfiguration(HasTwoInjectionUnits(m_ActModelID));

                            // The response mode can be chosen only for a two-unit model while
                            // relay 2 is disabled.
                            cbDualInjectResponseMode.Enabled = (HasTwoInjectionUnits(m_currentCfgModelID) && (!Relay2Enabled));
                            labelDualInjectResponseMode.Enabled = cbDualInjectResponseMode.Enabled;
                            UpdateChargerNoRacksEnableSettings(connectionConfigCtrl.ChargerEnabled, HasTwoInjectionUnits(m_currentCfgModelID) ? 2 : 1);
                            // set the hpg selection control
                            UpdateHPGSyncControls( m_currentCfgModelID, m_bActHasHPGSync);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a GetConfig request holding a USBAdress element to the driver and reads the
        /// capabilities from the reply. m_DialogModuleAddress is set before the send, so probing
        /// any other address makes CanUpgradeFirmware false. The raw reply is returned, so callers
        /// can check its Error flag themselves.
        /// </summary>
        private string UpdateActualConfiguration(string usbStr, bool overrideCfg, out bool hasTempCtrl, out bool hasBarcodeSupport, out bool hasTwoInjectionUnits, out bool hasHPGSyncSupport, out VAS_ModelIDs modelID)
        {
            XmlDocument inDoc = new XmlDocument();
            XmlNode confNode = inDoc.CreateNode(XmlNodeType.Element, "GetConfig", "");
            XmlNode adrNode = inDoc.CreateNode(XmlNodeType.Element, "USBAdress", "");
            adrNode.InnerText = usbStr;
            m_DialogModuleAddress = usbStr;
            confNode.AppendChild(adrNode);
            inDoc.AppendChild(confNode);

            string retStr = string.Empty;
            m_sendReceive.SendReceiveEx(inDoc.InnerXml, out retStr);
            XmlDocument xmlDoc = new XmlDocument();
            // An empty or malformed reply makes LoadXml throw an XmlException, which reaches the
            // caller.
            xmlDoc.LoadXml(retStr);
            XmlNode errNode = xmlDoc.SelectSingleNode("SendReceiveResponse/GetConfig/Error");
            bool hasErr = (errNode != null && !String.IsNullOrEmpty(errNode.InnerText) ? Boolean.Parse(errNode.InnerText) : true);
            hasTempCtrl = false;
            hasBarcodeSupport = false;
            modelID = VAS_ModelIDs.Undefined;
            hasTwoInjectionUnits = false;
            // HPG sync defaults to true, so a reply without an HPGSyncSupported element does not
            // switch the feature off.
            hasHPGSyncSupport = true;
            if (!hasErr)
            {
                XmlNode tempNode = xmlDoc.SelectSingleNode("SendReceiveResponse/GetConfig/TemperatureControl");
                if (tempNode != null && !String.IsNullOrEmpty(tempNode.InnerText))
                {
                    var tempCfg = m_cfg.GetDeviceParameterNode("MainDevice", "TemperatureControl");
                    // A hardware value is read only if the configuration has the matching node.
                    // Otherwise the out flag stays false.
                    if (tempCfg != null)
                    {
                        // TryParse leaves the flag false for text that is not a boolean.
                        Boolean.TryParse(tempNode.InnerText, out hasTempCtrl);
                        // Only with overrideCfg are the stored node and the check box replaced by
                        // what the hardware reports.
                        if (cB_TemperatureControl != null && overrideCfg)
                        {
                            tempCfg.InnerText = tempNode.InnerText;
                            cB_TemperatureControl.Checked = hasTempCtrl;
                        }
                    }
                }
                XmlNode baNode = xmlDoc.SelectSingleNode("SendReceiveResponse/GetConfig/BarcodeReaderInstalled");
                if (baNode != null && !String.IsNullOrEmpty(baNode.InnerText))
                {
                    var barCfg = m_cfg.GetDeviceParameterNode("MainDevice", "BarcodeSupport");
                    if (barCfg != null)
                    {
                        Boolean.TryParse(baNode.InnerText, out hasBarcodeSupport);
                        if (cB_BarcodeSupport != null && overrideCfg)
                        {
                            barCfg.InnerText = baNode.InnerText;
                            cB_BarcodeSupport.Checked = hasBarcodeSupport;
                        }
                    }
                }

                XmlNode hpgSupportNode = xmlDoc.SelectSingleNode("SendReceiveResponse/GetConfig/HPGSyncSupported");
                if (hpgSupportNode != null && !String.IsNullOrEmpty(hpgSupportNode.InnerText))
                {
                    Boolean.TryParse(hpgSupportNode.InnerText, out hasHPGSyncSupport);
                }

                XmlNode modelNode = xmlDoc.SelectSingleNode("SendReceiveResponse/GetConfig/ModelID");
                // The model text must equal an enum member name exactly, because Enum.IsDefined
                // with a string is case-sensitive. The connection page is also told the new type.
                if (modelNode != null && !String.IsNullOrEmpty(modelNode.InnerText) && (Enum.IsDefined(typeof(VAS_ModelIDs), modelNode.InnerText)))
                {
                    connectionConfigCtrl.SetNewDeviceType(modelNode.InnerText);
                    modelID = (VAS_ModelIDs)Enum.Parse(typeof(VAS_ModelIDs), modelNode.InnerText);
                    // The out flag is true only for VHS.
                    hasTwoInjectionUnits = modelID == VAS_ModelIDs.VHS;
                }

            }

            return retStr;
        }

        /// <summary>
        /// Virtual mode has no hardware, so both firmware download controls are disabled; turning
        /// it off enables them again.
        /// </summary>
        private void OnNewVirtualModeSetting(bool newMode)
        {
            downloadFirmwareCtrl.Enabled = !newMode;
            downloadChargerFirmwareCtrl.Enabled = !newMode;
        }

        /// <summary>
        /// Repeats the charger-dependent part of Init: firmware control visibility, device-name
        /// options, the rack minimum and the SII delay controls.
        /// </summary>
        private void OnChargerEnabledUpdate(bool newEnabled)
        {
            downloadChargerFirmwareCtrl.Visible = newEnabled;
            deviceNameConfigControl.UpdateChargerOption(newEnabled);

            // fill choice of number reserved racks for charger when dual carousel is used
            UpdateChargerNoRacksEnableSettings(newEnabled, 
                (m_currentCfgModelID == VAS_ModelIDs.VHS || m_currentCfgModelID == VAS_ModelIDs.VCT) ? 2 : 1);
            
            grBo_SIIEnvironment.Enabled = newEnabled && (nud_SIIDelayTime.Tag != null);
            lb_SIIDelayTime.Enabled = newEnabled && (nud_SIIDelayTime.Tag != null);
            lb_SIIDelayTimeUnit.Enabled = newEnabled && (nud_SIIDelayTime.Tag != null);
            nud_SIIDelayTime.Enabled = newEnabled && (nud_SIIDelayTime.Tag != null);
        }

        /// <summary>
        /// Switches to a virtual model without querying hardware, so every option comes from the
        /// model tables below. Temperature control is cleared when the model lacks it, and barcode
        /// support is set exactly when the model has a reader. HPG sync keeps the capability flag
        /// from Init or from the last successful probe.
        /// </summary>
        private void OnVirtualDeviceTypeChanged(VAS_ModelIDs newModelID)
        {
            m_currentCfgModelID = newModelID;

            cB_TemperatureControl.Enabled = HasTemperatureControlSupport(newModelID);
            if (!HasTemperatureControlSupport(newModelID))
                cB_TemperatureControl.Checked = false;
            // update Barcode support
            cB_BarcodeSupport.Checked = HasBarcodeReaderSupport(newModelID);

            // update selection possible ports for post charge flush
            if (deviceNameConfigControl != null)
                deviceNameConfigControl.UpdateSamplerConfiguration(HasTwoInjectionUnits(newModelID));
            if (pumpStrokePortControl != null)
                pumpStrokePortControl.UpdateSamplerConfiguration(HasTwoInjectionUnits(newModelID));

            cbDualInjectResponseMode.Enabled = (HasTwoInjectionUnits(newModelID) && (!Relay2Enabled));
            labelDualInjectResponseMode.Enabled = cbDualInjectResponseMode.Enabled;
            UpdateChargerNoRacksEnableSettings(connectionConfigCtrl.ChargerEnabled, HasTwoInjectionUnits(newModelID) ? 2 : 1);
            // set the hpg selection control
            UpdateHPGSyncControls( m_currentCfgModelID, m_bActHasHPGSync);
        }


        /// <summary>
        /// The rack controls are shown only when the configuration supports the charger pool, and
        /// enabled only while the charger is on. If one rack is selected (index 0) but the model
        /// needs at least two, the user is warned and index 1 is selected. For example, with VHS
        /// and the charger on, a stored 1 becomes 2. The parameter is a local value, not a field.
        /// </summary>
        private void UpdateChargerNoRacksEnableSettings(bool m_bChargerEnabled, int minReservedRacks)
        {
            cb_ReservedRacks.Visible = m_bCfgSupportChargerPoolConcept;
            cb_ReservedRacks.Enabled = m_bCfgSupportChargerPoolConcept & m_bChargerEnabled;
            labelNoReservedRacks.Visible = m_bCfgSupportChargerPoolConcept;
            labelNoReservedRacks.Enabled = m_bCfgSupportChargerPoolConcept & m_bChargerEnabled;
            if (m_bCfgSupportChargerPoolConcept & m_bChargerEnabled && cb_ReservedRacks.SelectedIndex == 0 && minReservedRacks > 1 )
            {
                MessageBox.Show(Resources.Warn_NumberOfReservedRacksChanged, Resources.Warning, MessageBoxButtons.OK);
                cb_ReservedRacks.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Writes the rack count, index plus one, into the node. Index -1 gives 0 and is ignored,
        /// so the node keeps its old value.
        /// </summary>
        private void cb_ReservedRacks_SelectedIndexChanged(object sender, EventArgs e)
        {
            XmlNode cfgNode = cb_ReservedRacks.Tag as XmlNode;
            if (cfgNode != null)
            {
                Int32 tmpVal = cb_ReservedRacks.SelectedIndex + 1;
                if (tmpVal > 0 && tmpVal <= 4)
                    cfgNode.InnerText = tmpVal.ToString();
            }
        }

        /// <summary>
        /// Refuses a count of 1 for VCT and VHS and shows an error. A count from 1 to 4 that is
        /// otherwise valid clears the error. With no selection, focus is held without a message.
        /// Nothing is checked when the node is missing.
        /// </summary>
        private void cb_ReservedRacks_Validating(object sender, CancelEventArgs e)
        {
            XmlNode cfgNode = cb_ReservedRacks.Tag as XmlNode;
            if (cfgNode != null)
            {
                Int32 tmpVal = cb_ReservedRacks.SelectedIndex + 1;
                if (tmpVal > 0 && tmpVal <= 4)
                {
                    if (m_currentCfgModelID == VAS_ModelIDs.VCT || m_currentCfgModelID == VAS_ModelIDs.VHS)
                    {
                        if (tmpVal == 1)
                        {
                            errorProvider.SetError(cb_ReservedRacks, Resources.ErrorChargerMin2RacksForDVAS);
                            e.Cancel = true;
                            return;
                        }
                    }
                    errorProvider.SetError(cb_ReservedRacks, "");
                    e.Cancel = false;
                    return;
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The left box is always visible and is enabled by the sync capability. The right box is
        /// visible only for two-unit models and enabled only when the capability is also present. A
        /// disabled box is unchecked. For example, VHS with sync enables both and shows the dual
        /// caption, while a single-unit model hides the right box.
        /// </summary>
        private void UpdateHPGSyncControls(VAS_ModelIDs newModelID, bool bHasHPGSyncFunc)
        {
            chBo_LeftHPGSync.Visible = true;
            chBo_LeftHPGSync.Enabled = bHasHPGSyncFunc;
            if (!bHasHPGSyncFunc)
                chBo_LeftHPGSync.Checked = false;
            bool bEnabled = HasTwoInjectionUnits(newModelID) & bHasHPGSyncFunc;
            chBo_LeftHPGSync.Text = bEnabled ? Resources.labelHPGLeftDualVAS : Resources.labelHPGLeftSingleVAS;
            chBo_RightHPGSync.Visible = HasTwoInjectionUnits(newModelID);
            chBo_RightHPGSync.Enabled = bEnabled;
            if( !bEnabled)
                chBo_RightHPGSync.Checked = false;
        }

        #region Firmware Callback interface

        /// <summary>
        /// True only when the configured address is non-empty and equals the address last probed.
        /// </summary>
        public bool CanUpgradeFirmware
        {
            get
            {
                return (!String.IsNullOrEmpty(m_DriverCfgModuleAddress) && m_DriverCfgModuleAddress.Equals(m_DialogModuleAddress));
            }
        }

        /// <summary>
        /// Forwards firmware requests to the driver. Without a send/receive interface it returns an
        /// empty string.
        /// </summary>
        public void SendReceive(string inStr, out string outStr)
        {
            if (m_sendReceive != null)
            {
                m_sendReceive.SendReceive(inStr, out outStr);
            }
            else
            {
                outStr = string.Empty;
            }
        }

        /// <summary>
        /// Lets a download control set the dialog result.
        /// </summary>
        public void UpdateDialogResult(DialogResult newRes)
        {
            this.DialogResult = newRes;
        }

        public void UpdateDialogState(VanquishUtilities.DialogState newState)
        {
        }

        #endregion


        /// <summary>
        /// Calls OnFormClosed on both download controls when the form closes.
        /// </summary>
        private void SamplerConfigurationDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            Trace.WriteLine("Sampler config form closed - stopping all worker threads if they are still running");
            this.downloadFirmwareCtrl.OnFormClosed();
            this.downloadChargerFirmwareCtrl.OnFormClosed();
        }

        /// <summary>
        /// The delay must lie between 5 and 3600 inclusive while the field is enabled. A value of 4
        /// shows an error and keeps focus, and 3600 passes. A disabled field always passes and has
        /// its error cleared.
        /// </summary>
        private void nud_SIIDelyTime_Validating(object sender, CancelEventArgs e)
        {
            Int32 inputVal = Convert.ToInt32(nud_SIIDelayTime.Value);
            bool bOutOfRange = nud_SIIDelayTime.Enabled && (inputVal > 3600 || inputVal < 5);
            errorProvider.SetError(nud_SIIDelayTime, bOutOfRange ? Resources.Error_SIIModeOutOfRange : "");
            e.Cancel = bOutOfRange;
        }

        // Fill inputs/relays controls
        private void FillRelaysTabPage()
        {
            // Clearing DataSource first makes the grid rebind even when the same list object is
            // assigned again.
            PropertyRepositoryHelpers.FillBindingList(m_cfg.GetRelayNodeList(), m_RelayList, m_DebugMode );

            daGrVi_Relays.DataSource = null;
            daGrVi_Relays.DataSource = m_RelayList;
            // The grid must have generated columns named Name and Enabled. The last column takes
            // up the remaining width.
            daGrVi_Relays.Columns[daGrVi_Relays.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            daGrVi_Relays.Columns["Name"].HeaderText = Resources.RelayColumnName;
            daGrVi_Relays.Columns["Enabled"].HeaderText = Resources.RelayColumnEnabled;
            // The relay grid runs two validating handlers in order. RelayLink_CellValidating
            // returns at once if the name check has already cancelled.
            daGrVi_Relays.CellValidating += DataGridView_NameValidating;
            daGrVi_Relays.CellValidating += RelayLink_CellValidating;
            daGrVi_Relays.CellEndEdit += DataGridView_CellEndEdit;
            daGrVi_Relays.CellFormatting += DataGridView_CellFormatting;
            daGrVi_Relays.CellValidated += daGrVi_Relays_CellValidated;
        }

        private void FillInputsTabPage()
        {
            PropertyRepositoryHelpers.FillBindingList(m_cfg.GetInputNodeList(), m_InputList, m_DebugMode);

            daGrVi_Inputs.DataSource = null;
            daGrVi_Inputs.DataSource = m_InputList;
            daGrVi_Inputs.Columns[daGrVi_Inputs.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            daGrVi_Inputs.Columns["Name"].HeaderText = Resources.InputColumnName;
            daGrVi_Inputs.Columns["Enabled"].HeaderText = Resources.InputColumnEnabled;
            // The inputs grid gets only the shared handlers. Relay-pair rules do not apply to
            // inputs.
            daGrVi_Inputs.CellValidating += DataGridView_NameValidating;
            daGrVi_Inputs.CellEndEdit += DataGridView_CellEndEdit;
            daGrVi_Inputs.CellFormatting += DataGridView_CellFormatting;
        }


        // common handler for inputs and relay tables
        private void DataGridView_NameValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only cells the user actually changed are checked. Two edits trigger a name check:
            // changing the Name of an enabled row, or switching a row to enabled. The error goes
            // to the current row, and e.Cancel keeps the edit open.
            DataGridView dataGrid = sender as DataGridView;
            if (dataGrid != null && dataGrid.IsCurrentCellDirty)
            {
                // needs to validate duplicate names
                BindingList<PropertyRepository> repoList = dataGrid.DataSource as BindingList<PropertyRepository>;
                PropertyData valueProp = repoList[e.RowIndex].FindProperty(dataGrid.Columns[e.ColumnIndex].DataPropertyName);
                PropertyData nameProp = repoList[e.RowIndex].FindProperty("Name");
                PropertyData enabledProp = repoList[e.RowIndex].FindProperty("Enabled");
                string errorString;
                if (dataGrid.Columns[e.ColumnIndex].DataPropertyName == "Name" && enabledProp != null && Convert.ToBoolean(enabledProp.Value))
                {
                    // A name left unchanged is not rechecked, so a row never clashes with its own
                    // stored name.
                    if (valueProp.Value.ToString() != e.FormattedValue.ToString())
                    {
                        // we have a new device name - check the name
                        bool hasErr = false;
                        if (!ValidateDeviceName(e.FormattedValue.ToString(), out errorString))
                        {
                            // ValidateDeviceName always sets a message when it fails, so this only
                            // turns that failure into the error flag.
                            hasErr = !string.IsNullOrEmpty(errorString);
                        }
                        if (!hasErr)
                            hasErr |= !CheckDuplicateDeviceNames(e.FormattedValue.ToString(), out errorString, true);
                        dataGrid.CurrentRow.ErrorText = errorString;
                        e.Cancel = hasErr;
                    }
                }
                else if (dataGrid.Columns[e.ColumnIndex].DataPropertyName == "Enabled" && nameProp != null && Convert.ToBoolean(e.FormattedValue))
                {
                    // we have a new device name - check the name
                    bool hasErr = false;
                    if (!ValidateDeviceName(nameProp.Value.ToString(), out errorString))
                    {
                        hasErr = !string.IsNullOrEmpty(errorString);
                    }
                    if (!hasErr)
                        hasErr |= !CheckDuplicateDeviceNames(nameProp.Value.ToString(), out errorString, true);
                    dataGrid.CurrentRow.ErrorText = errorString;
                    e.Cancel = hasErr;
                }
            }
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Formatting is shared with other grids through DataGridEventHelpers.
            DataGridEventHelpers.DataGridView_CellFormatting(sender, e);
        }

        private void DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // End-of-edit handling is also shared through DataGridEventHelpers.
            DataGridEventHelpers.DataGridView_CellEndEdit(sender, e);
        }


        // handler for updating Relay error text for dual sampler configurations
        private void RelayLink_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // handler for updating Relay error text for dual sampler configurations
            if (m_currentCfgModelID != VAS_ModelIDs.VHS && m_currentCfgModelID != VAS_ModelIDs.VCT)
                return;
            // If the name check has already cancelled the edit, the relay pair is not evaluated.
            if (e.Cancel)
                return;
            DataGridView dataGrid = sender as DataGridView;
            if (dataGrid != null)
            {
                BindingList<PropertyRepository> repoList = dataGrid.DataSource as BindingList<PropertyRepository>;
                PropertyData theEnabledProp = repoList[e.RowIndex].FindProperty("Enabled");
                // Row 0 pairs with row 1, and any other row pairs with row 0, so at least two rows
                // are needed.
                Int32 tmpIdx = e.RowIndex != 0 ? 0 : 1;
                PropertyData otherProp = repoList[tmpIdx].FindProperty("Enabled");
                if (dataGrid.Columns[e.ColumnIndex].DataPropertyName == "Enabled" && theEnabledProp != null && otherProp != null && e.FormattedValue != null)
                {
                    bool theRelay, otherRelay;
                    // Builds the pair in relay 1, relay 2 order, using the pending value for the
                    // row being edited and the stored value for the other row.
                    if (e.RowIndex == 0)
                    {
                        theRelay = Convert.ToBoolean(e.FormattedValue);
                        otherRelay = Convert.ToBoolean(otherProp.Value);
                    }
                    else
                    {
                        theRelay = Convert.ToBoolean(otherProp.Value);
                        otherRelay = Convert.ToBoolean(e.FormattedValue);
                    }
                    // The result is ignored. Only the row 0 error text changes, and the edit
                    // itself is never cancelled.
                    CheckRelaySelection(cbDualInjectResponseMode.SelectedIndex, theRelay, otherRelay);
                    e.Cancel = false;
                }
                else
                {
                    // Edits to other columns clear any error shown on the grid.
                    errorProvider.SetError(dataGrid, "");
                    e.Cancel = false;
                }
            }
        }


        /// <summary>
        /// Checks the relay pair again whenever the response mode changes, but only once the grid
        /// has at least two rows.
        /// </summary>
        private void cbDualInjectResponseMode_SelectedValueChanged(object sender, EventArgs e)
        {
            // handler for updating Relay error text for dual sampler configurations
            if (daGrVi_Relays == null || daGrVi_Relays.Rows == null || daGrVi_Relays.Rows.Count < 2 || daGrVi_Relays.Rows[0].Cells.Count < 1)
                return;
            CheckRelaySelection(cbDualInjectResponseMode.SelectedIndex, Relay1Enabled, Relay2Enabled);
        }

        /// <summary>
        /// Focus stays on the Relays page while relay 1 is on, relay 2 is off and mode index 0 is
        /// selected.
        /// </summary>
        private void taPa_Relays_Validating(object sender, CancelEventArgs e)
        {
            // handler for updating Relay error text for dual sampler configurations
            if (daGrVi_Relays == null || daGrVi_Relays.Rows == null || daGrVi_Relays.Rows.Count < 2 || daGrVi_Relays.Rows[0].Cells.Count < 1)
                return;
            e.Cancel = CheckRelaySelection(cbDualInjectResponseMode.SelectedIndex, Relay1Enabled, Relay2Enabled);
        }

        /// <summary>
        /// Runs after the value is committed. For both rows otherRelay reads row 1, relay 2. The
        /// response mode is enabled only for VCT or VHS while relay 2 is off.
        /// </summary>
        private void daGrVi_Relays_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dataGrid = sender as DataGridView;
            if (dataGrid != null)
            {
                BindingList<PropertyRepository> repoList = dataGrid.DataSource as BindingList<PropertyRepository>;
                PropertyData theEnabledProp = repoList[e.RowIndex].FindProperty("Enabled");
                Int32 tmpIdx = e.RowIndex != 0 ? 0 : 1;
                PropertyData otherProp = repoList[tmpIdx].FindProperty("Enabled");
                if (dataGrid.Columns[e.ColumnIndex].DataPropertyName == "Enabled" && theEnabledProp != null && otherProp != null)
                {
                    bool otherRelay;
                    if (e.RowIndex == 0)
                    {
                        otherRelay = Convert.ToBoolean(otherProp.Value);
                    }
                    else
                    {
                        otherRelay = Convert.ToBoolean(theEnabledProp.Value);
                    }
                    cbDualInjectResponseMode.Enabled = (m_currentCfgModelID == VAS_ModelIDs.VCT || m_currentCfgModelID == VAS_ModelIDs.VHS) && !otherRelay;
                    labelDualInjectResponseMode.Enabled = cbDualInjectResponseMode.Enabled;
                }
            }
        }

        /// <summary>
        /// Checked only while the combo box is enabled. Any mode above index 0 is refused when
        /// relay 1 is on and relay 2 is off.
        /// </summary>
        private void cbDualInjectResponseMode_Validating(object sender, CancelEventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            if (combobox != null && combobox.Enabled)
            {
                if ((combobox.SelectedIndex > 0) && !Relay2Enabled && Relay1Enabled)
                {
                    errorProvider.SetError(combobox, Resources.Error_InjectResponseConfiguration);
                    e.Cancel = true;
                    return;
                }
                errorProvider.SetError(combobox, "");
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Relay 2 is the row at index 1 of the bound list.
        /// </summary>
        private bool Relay2Enabled
        {
            get
            {
                return RelayEnabled(1);
            }
        }

        /// <summary>
        /// Relay 1 is the row at index 0.
        /// </summary>
        private bool Relay1Enabled
        {
            get
            {
                return RelayEnabled(0);
            }
        }

        /// <summary>
        /// Reads the committed Enabled value from the bound list. A missing list, a missing row or
        /// a missing property all give false.
        /// </summary>
        private bool RelayEnabled(int idx)
        {
            BindingList<PropertyRepository> repoList = daGrVi_Relays.DataSource as BindingList<PropertyRepository>;
            if (repoList != null && repoList.Count > idx)
            {
                PropertyData theEnabledProp = repoList[idx].FindProperty("Enabled");
                if (theEnabledProp != null)
                    return Convert.ToBoolean(theEnabledProp.Value);
            }
            return false;
        }


        /// <summary>
        /// Models whose temperature check box may be enabled.
        /// </summary>
        private bool HasTemperatureControlSupport(VAS_ModelIDs modelID)
        {
            return (modelID == VAS_ModelIDs.VWS || modelID == VAS_ModelIDs.VPS || modelID == VAS_ModelIDs.VHS || modelID == VAS_ModelIDs.VCT || modelID == VAS_ModelIDs.VH3);
        }

        /// <summary>
        /// The same models as for temperature control, plus VF3.
        /// </summary>
        private bool HasBarcodeReaderSupport(VAS_ModelIDs modelID)
        {
            return (modelID == VAS_ModelIDs.VWS || modelID == VAS_ModelIDs.VPS || modelID == VAS_ModelIDs.VHS || modelID == VAS_ModelIDs.VCT || modelID == VAS_ModelIDs.VH3 || modelID == VAS_ModelIDs.VF3);
        }

        /// <summary>
        /// VHS and VCT count as two-unit models for HPG sync, rack minimum, relay rules and port
        /// choices.
        /// </summary>
        private bool HasTwoInjectionUnits(VAS_ModelIDs modelID)
        {
            return (modelID == VAS_ModelIDs.VHS || modelID == VAS_ModelIDs.VCT);
        
        }

        /// <summary>
        /// Disposes the designer container, which holds the error provider, before the base form
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control, applies localized layout and text from the form resources, and
        /// attaches the event handlers. The OK button is the accept button. Cancel and Help skip
        /// validation. The SII field allows up to 100000 and starts at 10, so the 5 to 3600 range
        /// is enforced only by its Validating handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SamplerConfigurationDialog));
            this.buOK = new Button();
            this.buCancel = new Button();
            this.taCo_SamplerConfiguration = new TabControl();
            this.taPa_General = new TabPage();
            this.downloadChargerFirmwareCtrl = new DownloadFirmwareCtrl();
            this.downloadFirmwareCtrl = new DownloadFirmwareCtrl();
            this.connectionConfigCtrl = new ConnectionConfigCtrl();
            this.taPa_Options = new TabPage();
            this.gB_DeviceOptions = new GroupBox();
            this.chBo_RightHPGSync = new CheckBox();
            this.chBo_LeftHPGSync = new CheckBox();
            this.cb_ReservedRacks = new ComboBox();
            this.labelNoReservedRacks = new Label();
            this.cB_BarcodeSupport = new CheckBox();
            this.cB_TemperatureControl = new CheckBox();
            this.deviceNameConfigControl = new DeviceNameConfigControl();
            this.taPa_Links = new TabPage();
            this.grBo_SIIEnvironment = new GroupBox();
            this.lb_SIIDelayTimeUnit = new Label();
            this.nud_SIIDelayTime = new NumericUpDown();
            this.lb_SIIDelayTime = new Label();
            this.pumpStrokePortControl = new PumpStrokePortControl();
            this.taPa_Relays = new TabPage();
            this.labelDualInjectResponseMode = new Label();
            this.cbDualInjectResponseMode = new ComboBox();
            this.daGrVi_Relays = new DataGridView();
            this.taPa_Inputs = new TabPage();
            this.daGrVi_Inputs = new DataGridView();
            this.taPa_Debug = new TabPage();
            this.debugControls = new DebugControls();
            this.buHelp = new Button();
            this.errorProvider = new ErrorProvider(this.components);
            this.taCo_SamplerConfiguration.SuspendLayout();
            this.taPa_General.SuspendLayout();
            this.taPa_Options.SuspendLayout();
            this.gB_DeviceOptions.SuspendLayout();
            this.taPa_Links.SuspendLayout();
            this.grBo_SIIEnvironment.SuspendLayout();
            ((ISupportInitialize)(this.nud_SIIDelayTime)).BeginInit();
            this.taPa_Relays.SuspendLayout();
            ((ISupportInitialize)(this.daGrVi_Relays)).BeginInit();
            this.taPa_Inputs.SuspendLayout();
            ((ISupportInitialize)(this.daGrVi_Inputs)).BeginInit();
            this.taPa_Debug.SuspendLayout();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // buOK
            // 
            resources.ApplyResources(this.buOK, "buOK");
            this.buOK.Name = "buOK";
            this.buOK.UseVisualStyleBackColor = true;
            this.buOK.Click += new EventHandler(this.buOK_Click);
            // 
            // buCancel
            // 
            this.buCancel.CausesValidation = false;
            this.buCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.buCancel, "buCancel");
            this.buCancel.Name = "buCancel";
            this.buCancel.UseVisualStyleBackColor = true;
            this.buCancel.Click += new EventHandler(this.buCancel_Click);
            // 
            // taCo_SamplerConfiguration
            // 
            this.taCo_SamplerConfiguration.Controls.Add(this.taPa_General);
            this.taCo_SamplerConfiguration.Controls.Add(this.taPa_Options);
            this.taCo_SamplerConfiguration.Controls.Add(this.taPa_Links);
            this.taCo_SamplerConfiguration.Controls.Add(this.taPa_Relays);
            this.taCo_SamplerConfiguration.Controls.Add(this.taPa_Inputs);
            this.taCo_SamplerConfiguration.Controls.Add(this.taPa_Debug);
            resources.ApplyResources(this.taCo_SamplerConfiguration, "taCo_SamplerConfiguration");
            this.taCo_SamplerConfiguration.Name = "taCo_SamplerConfiguration";
            this.taCo_SamplerConfiguration.SelectedIndex = 0;
            // 
            // taPa_General
            // 
            this.taPa_General.Controls.Add(this.downloadChargerFirmwareCtrl);
            this.taPa_General.Controls.Add(this.downloadFirmwareCtrl);
            this.taPa_General.Controls.Add(this.connectionConfigCtrl);
            resources.ApplyResources(this.taPa_General, "taPa_General");
            this.taPa_General.Name = "taPa_General";
            this.taPa_General.UseVisualStyleBackColor = true;
            // 
            // downloadChargerFirmwareCtrl
            // 
            resources.ApplyResources(this.downloadChargerFirmwareCtrl, "downloadChargerFirmwareCtrl");
            this.downloadChargerFirmwareCtrl.Name = "downloadChargerFirmwareCtrl";
            // 
            // downloadFirmwareCtrl
            // 
            resources.ApplyResources(this.downloadFirmwareCtrl, "downloadFirmwareCtrl");
            this.downloadFirmwareCtrl.Name = "downloadFirmwareCtrl";
            // 
            // connectionConfigCtrl
            // 
            resources.ApplyResources(this.connectionConfigCtrl, "connectionConfigCtrl");
            this.connectionConfigCtrl.Name = "connectionConfigCtrl";
            // 
            // taPa_Options
            // 
            this.taPa_Options.Controls.Add(this.gB_DeviceOptions);
            this.taPa_Options.Controls.Add(this.deviceNameConfigControl);
            resources.ApplyResources(this.taPa_Options, "taPa_Options");
            this.taPa_Options.Name = "taPa_Options";
            this.taPa_Options.UseVisualStyleBackColor = true;
            // 
            // gB_DeviceOptions
            // 
            this.gB_DeviceOptions.Controls.Add(this.chBo_RightHPGSync);
            this.gB_DeviceOptions.Controls.Add(this.chBo_LeftHPGSync);
            this.gB_DeviceOptions.Controls.Add(this.cb_ReservedRacks);
            this.gB_DeviceOptions.Controls.Add(this.labelNoReservedRacks);
            this.gB_DeviceOptions.Controls.Add(this.cB_BarcodeSupport);
            this.gB_DeviceOptions.Controls.Add(this.cB_TemperatureControl);
            resources.ApplyResources(this.gB_DeviceOptions, "gB_DeviceOptions");
            this.gB_DeviceOptions.Name = "gB_DeviceOptions";
            this.gB_DeviceOptions.TabStop = false;
            // 
            // chBo_RightHPGSync
            // 
            resources.ApplyResources(this.chBo_RightHPGSync, "chBo_RightHPGSync");
            this.chBo_RightHPGSync.Name = "chBo_RightHPGSync";
            this.chBo_RightHPGSync.UseVisualStyleBackColor = true;
            // 
            // chBo_LeftHPGSync
            // 
            resources.ApplyResources(this.chBo_LeftHPGSync, "chBo_LeftHPGSync");
            this.chBo_LeftHPGSync.Name = "chBo_LeftHPGSync";
            this.chBo_LeftHPGSync.UseVisualStyleBackColor = true;
            // 
            // cb_ReservedRacks
            // 
            this.cb_ReservedRacks.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_ReservedRacks.FormattingEnabled = true;
            this.cb_ReservedRacks.Items.AddRange(new object[] {
            resources.GetString("cb_ReservedRacks.Items"),
            resources.GetString("cb_ReservedRacks.Items1"),
            resources.GetString("cb_ReservedRacks.Items2"),
            resources.GetString("cb_ReservedRacks.Items3")});
            resources.ApplyResources(this.cb_ReservedRacks, "cb_ReservedRacks");
            this.cb_ReservedRacks.Name = "cb_ReservedRacks";
            this.cb_ReservedRacks.SelectedIndexChanged += new EventHandler(this.cb_ReservedRacks_SelectedIndexChanged);
            this.cb_ReservedRacks.Validating += new CancelEventHandler(this.cb_ReservedRacks_Validating);
            // 
            // labelNoReservedRacks
            // 
            resources.ApplyResources(this.labelNoReservedRacks, "labelNoReservedRacks");
            this.labelNoReservedRacks.Name = "labelNoReservedRacks";
            // 
            // cB_BarcodeSupport
            // 
            resources.ApplyResources(this.cB_BarcodeSupport, "cB_BarcodeSupport");
            this.cB_BarcodeSupport.Name = "cB_BarcodeSupport";
            this.cB_BarcodeSupport.UseVisualStyleBackColor = true;
            // 
            // cB_TemperatureControl
            // 
            resources.ApplyResources(this.cB_TemperatureControl, "cB_TemperatureControl");
            this.cB_TemperatureControl.Name = "cB_TemperatureControl";
            this.cB_TemperatureControl.UseVisualStyleBackColor = true;
            // 
            // deviceNameConfigControl
            // 
            resources.ApplyResources(this.deviceNameConfigControl, "deviceNameConfigControl");
            this.deviceNameConfigControl.Name = "deviceNameConfigControl";
            // 
            // taPa_Links
            // 
            this.taPa_Links.Controls.Add(this.grBo_SIIEnvironment);
            this.taPa_Links.Controls.Add(this.pumpStrokePortControl);
            resources.ApplyResources(this.taPa_Links, "taPa_Links");
            this.taPa_Links.Name = "taPa_Links";
            this.taPa_Links.UseVisualStyleBackColor = true;
            // 
            // grBo_SIIEnvironment
            // 
            this.grBo_SIIEnvironment.Controls.Add(this.lb_SIIDelayTimeUnit);
            this.grBo_SIIEnvironment.Controls.Add(this.nud_SIIDelayTime);
            this.grBo_SIIEnvironment.Controls.Add(this.lb_SIIDelayTime);
            resources.ApplyResources(this.grBo_SIIEnvironment, "grBo_SIIEnvironment");
            this.grBo_SIIEnvironment.Name = "grBo_SIIEnvironment";
            this.grBo_SIIEnvironment.TabStop = false;
            // 
            // lb_SIIDelayTimeUnit
            // 
            resources.ApplyResources(this.lb_SIIDelayTimeUnit, "lb_SIIDelayTimeUnit");
            this.lb_SIIDelayTimeUnit.Name = "lb_SIIDelayTimeUnit";
            // 
            // nud_SIIDelayTime
            // 
            resources.ApplyResources(this.nud_SIIDelayTime, "nud_SIIDelayTime");
            this.nud_SIIDelayTime.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nud_SIIDelayTime.Name = "nud_SIIDelayTime";
            this.nud_SIIDelayTime.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nud_SIIDelayTime.Validating += new CancelEventHandler(this.nud_SIIDelyTime_Validating);
            // 
            // lb_SIIDelayTime
            // 
            resources.ApplyResources(this.lb_SIIDelayTime, "lb_SIIDelayTime");
            this.lb_SIIDelayTime.Name = "lb_SIIDelayTime";
            // 
            // pumpStrokePortControl
            // 
            resources.ApplyResources(this.pumpStrokePortControl, "pumpStrokePortControl");
            this.pumpStrokePortControl.Name = "pumpStrokePortControl";
            // 
            // taPa_Relays
            // 
            this.taPa_Relays.Controls.Add(this.labelDualInjectResponseMode);
            this.taPa_Relays.Controls.Add(this.cbDualInjectResponseMode);
            this.taPa_Relays.Controls.Add(this.daGrVi_Relays);
            resources.ApplyResources(this.taPa_Relays, "taPa_Relays");
            this.taPa_Relays.Name = "taPa_Relays";
            this.taPa_Relays.UseVisualStyleBackColor = true;
            this.taPa_Relays.Validating += new CancelEventHandler(this.taPa_Relays_Validating);
            // 
            // labelDualInjectResponseMode
            // 
            resources.ApplyResources(this.labelDualInjectResponseMode, "labelDualInjectResponseMode");
            this.labelDualInjectResponseMode.Name = "labelDualInjectResponseMode";
            // 
            // cbDualInjectResponseMode
            // 
            this.cbDualInjectResponseMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDualInjectResponseMode.FormattingEnabled = true;
            this.cbDualInjectResponseMode.Items.AddRange(new object[] {
            resources.GetString("cbDualInjectResponseMode.Items"),
            resources.GetString("cbDualInjectResponseMode.Items1")});
            resources.ApplyResources(this.cbDualInjectResponseMode, "cbDualInjectResponseMode");
            this.cbDualInjectResponseMode.Name = "cbDualInjectResponseMode";
            this.cbDualInjectResponseMode.SelectedValueChanged += new EventHandler(this.cbDualInjectResponseMode_SelectedValueChanged);
            this.cbDualInjectResponseMode.Validating += new CancelEventHandler(this.cbDualInjectResponseMode_Validating);
            // 
            // daGrVi_Relays
            // 
            this.daGrVi_Relays.AllowUserToAddRows = false;
            this.daGrVi_Relays.AllowUserToDeleteRows = false;
            this.daGrVi_Relays.AllowUserToOrderColumns = true;
            this.daGrVi_Relays.AllowUserToResizeRows = false;
            this.daGrVi_Relays.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.daGrVi_Relays.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.daGrVi_Relays, "daGrVi_Relays");
            this.daGrVi_Relays.Name = "daGrVi_Relays";
            this.daGrVi_Relays.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.daGrVi_Relays.StandardTab = true;
            // 
            // taPa_Inputs
            // 
            this.taPa_Inputs.Controls.Add(this.daGrVi_Inputs);
            resources.ApplyResources(this.taPa_Inputs, "taPa_Inputs");
            this.taPa_Inputs.Name = "taPa_Inputs";
            this.taPa_Inputs.UseVisualStyleBackColor = true;
            // 
            // daGrVi_Inputs
            // 
            this.daGrVi_Inputs.AllowUserToAddRows = false;
            this.daGrVi_Inputs.AllowUserToDeleteRows = false;
            this.daGrVi_Inputs.AllowUserToOrderColumns = true;
            this.daGrVi_Inputs.AllowUserToResizeRows = false;
            this.daGrVi_Inputs.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.daGrVi_Inputs.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.daGrVi_Inputs, "daGrVi_Inputs");
            this.daGrVi_Inputs.Name = "daGrVi_Inputs";
            this.daGrVi_Inputs.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.daGrVi_Inputs.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.daGrVi_Inputs.StandardTab = true;
            // 
            // taPa_Debug
            // 
            this.taPa_Debug.Controls.Add(this.debugControls);
            resources.ApplyResources(this.taPa_Debug, "taPa_Debug");
            this.taPa_Debug.Name = "taPa_Debug";
            this.taPa_Debug.UseVisualStyleBackColor = true;
            // 
            // debugControls
            // 
            this.debugControls.IsVisibleCheckBoxPumpView = false;
            resources.ApplyResources(this.debugControls, "debugControls");
            this.debugControls.Name = "debugControls";
            // 
            // buHelp
            // 
            this.buHelp.CausesValidation = false;
            resources.ApplyResources(this.buHelp, "buHelp");
            this.buHelp.Name = "buHelp";
            this.buHelp.UseVisualStyleBackColor = true;
            this.buHelp.Click += new EventHandler(this.buHelp_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // SamplerConfigurationDialog
            // 
            this.AcceptButton = this.buOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buCancel;
            this.Controls.Add(this.buHelp);
            this.Controls.Add(this.taCo_SamplerConfiguration);
            this.Controls.Add(this.buCancel);
            this.Controls.Add(this.buOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SamplerConfigurationDialog";
            this.ShowInTaskbar = false;
            this.FormClosed += new FormClosedEventHandler(this.SamplerConfigurationDialog_FormClosed);
            this.HelpRequested += new HelpEventHandler(this.SamplerConfigurationDialog_HelpRequested);
            this.taCo_SamplerConfiguration.ResumeLayout(false);
            this.taPa_General.ResumeLayout(false);
            this.taPa_Options.ResumeLayout(false);
            this.gB_DeviceOptions.ResumeLayout(false);
            this.gB_DeviceOptions.PerformLayout();
            this.taPa_Links.ResumeLayout(false);
            this.grBo_SIIEnvironment.ResumeLayout(false);
            this.grBo_SIIEnvironment.PerformLayout();
            ((ISupportInitialize)(this.nud_SIIDelayTime)).EndInit();
            this.taPa_Relays.ResumeLayout(false);
            this.taPa_Relays.PerformLayout();
            ((ISupportInitialize)(this.daGrVi_Relays)).EndInit();
            this.taPa_Inputs.ResumeLayout(false);
            ((ISupportInitialize)(this.daGrVi_Inputs)).EndInit();
            this.taPa_Debug.ResumeLayout(false);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
