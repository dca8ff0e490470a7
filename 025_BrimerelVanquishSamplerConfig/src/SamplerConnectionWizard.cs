/*
 * Modal first-run dialog that collects a sampler's connection, pump stroke port and
 * per-injection-unit instrument assignments, and writes them into a shared
 * SamplerConfigurationParser XML tree. Init must be called before the dialog is shown: it wires
 * the child controls to the parser, loads the instrument lists, reads the Subtype driver parameter
 * into m_currentModelNo and lays out the form. Two events from the connection control drive later
 * changes: a new USB address queries the device for its configuration, and a virtual device type
 * choice sets capabilities from fixed model lists. Both update m_currentModelNo, the layout, the
 * default device names and the charger racks. The Next button flushes every child control into the
 * parser before closing with OK.
 */
namespace Brimerel.Vanquish.Sampler.Config {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Xml;
  using Mivotor.Chromeleon.DDK;
  using Brimerel.Vanquish.Sampler.Config;
  using Brimerel.Vanquish.Utils;
  using Brimerel.Vanquish.Utils.Controls;
  using ConfigHelpers;

  /// <summary>
  /// Summary description for SamplerConnectionWizard.
  /// </summary>
  public partial class SamplerConnectionWizard : System.Windows.Forms.Form {
    /// <summary>
    /// Configuration tree handed in by Init; every handler here edits its XML nodes in place rather
    /// than building a new tree.
    /// </summary>
    private SamplerConfigurationParser m_cfg;
    /// <summary>
    /// Set from the exchange object passed to Init; null when that object does not implement
    /// IConfigSendReceive, and then OnNewUSBConnection sends no query.
    /// </summary>
    private IConfigSendReceive m_sendReceive;
    private HelpManager m_helpManager = null;

    private IInstrumentInfo m_instrumentInfo;
    /// <summary>
    /// Model known so far: it starts as the Subtype parameter and is replaced whenever the device
    /// reports a model or the user picks one. OnVirtualDeviceTypeChanged reads the old value before
    /// overwriting it.
    /// </summary>
    private VAS_ModelIDs m_currentModelNo;

    /// <summary>
    /// Layout positions captured once. The group box's spot is reused for the pump control when the
    /// group box is hidden, and the pump control's own spot is used when both injection units are
    /// shown.
    /// </summary>
    private readonly Point m_positionFor1InjectionUnit;
    private readonly Point m_positionFor2InjectionUnits;

    public SamplerConnectionWizard() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Read after InitializeComponent so the positions reflect the applied resources.
      m_positionFor1InjectionUnit = grBo_Instruments.Location;
      m_positionFor2InjectionUnits = pumpStrokePortControl.Location;
    }

    /// <summary>
    /// Order matters here. The instrument lists and maps must be loaded before
    /// UpdateDefaultDeviceNames compares the two combo maps, and the model number must be parsed
    /// before the layout is chosen.
    /// </summary>
    public void Init(SamplerConfigurationParser cfg, IConfigDriverExchange cde, HelpManager helpManager, IInstrumentInfo instrumentInfo) {
      m_cfg = cfg;
      m_sendReceive = cde as IConfigSendReceive;
      m_helpManager = helpManager;
      m_instrumentInfo = instrumentInfo;

      connectionConfigCtrl.Init(cfg, m_sendReceive, helpManager);
      connectionConfigCtrl.OnHasUpdatedBrowseConnection += OnNewUSBConnection;
      connectionConfigCtrl.OnHasUpdatedVirtualDeviceType += OnVirtualDeviceTypeChanged;

      // The wizard has no tab control or parent page, so those and the name validation callbacks
      // stay null; only debug mode, the shared error provider and the parser are passed.
      ParentConfigPageArguments pageArgs = new ParentConfigPageArguments();
      pageArgs.ParentTabControl = null;
      pageArgs.ParentPage = null;
      pageArgs.IsDebugMode = cde.DebugMode;
      pageArgs.ErrorProvider = this.errorProvider;
      pageArgs.ConfigParser = m_cfg;
      pageArgs.DeviceNameValidationCb = null;
      pageArgs.DuplicateDeviceNamesCb = null;
      pageArgs.DuplicateDeviceNamesCbOnInstrument = null;
      pumpStrokePortControl.AttachToParentControl(cde, pageArgs);
      this.instrumentComboCtrl1.InstrumentMapChanged += OnInstrumentAssignmentChanged;
      this.instrumentComboCtrl2.InstrumentMapChanged += OnInstrumentAssignmentChanged;

      FillInstrumentsSettings();

      // Dashes become underscores so the text can match enum member names, e.g. "VH-A10-H" becomes
      // "VH_A10_H". An unknown subtype leaves the model as enum value 0.
      string subType = m_cfg.DriverParameter("Subtype", "VH_A10_A").Replace('-', '_');

      m_currentModelNo = (VAS_ModelIDs)0;
      if (Enum.IsDefined(typeof(VAS_ModelIDs), subType)) {
        m_currentModelNo = (VAS_ModelIDs)Enum.Parse(typeof(VAS_ModelIDs), subType);
      }

      UpdateDialogGeometry(m_currentModelNo);
      UpdateDefaultDeviceNames(m_currentModelNo);
    }

    /// <summary>
    /// Offers every instrument that has a name, testing the 16 single-bit IDs 1, 2, 4 up to 0x8000,
    /// and loads each sampler's current map. Each combo keeps its sampler's Instruments XML node in
    /// Tag, so buNext_Click can write the edited map back.
    /// </summary>
    private void FillInstrumentsSettings() {
      List<InstrumentInfo> instrumentInfoList = new List<InstrumentInfo>();

      for (int i = 0; i < 16; i++) {
        InstrumentID instrument = (InstrumentID)(1 << i);

        string name = m_instrumentInfo.GetInstrumentName(instrument);
        if (!string.IsNullOrEmpty(name)) {
          instrumentInfoList.Add(new InstrumentInfo(Convert.ToInt64(instrument), name));
        }
      }

      XmlNode instrumentsSamplerLeft = m_cfg.GetDeviceParameterNode("Sampler1", "Instruments");
      XmlNode instrumentsSamplerRight = m_cfg.GetDeviceParameterNode("Sampler2", "Instruments");

      this.instrumentComboCtrl1.Tag = instrumentsSamplerLeft;
      this.instrumentComboCtrl2.Tag = instrumentsSamplerRight;

      this.instrumentComboCtrl1.SetInstruments(instrumentInfoList);
      this.instrumentComboCtrl2.SetInstruments(instrumentInfoList);
      this.instrumentComboCtrl1.InstrumentMap = m_cfg.GetDeviceInstrumentMap("Sampler1");
      this.instrumentComboCtrl2.InstrumentMap = m_cfg.GetDeviceInstrumentMap("Sampler2");
    }

    private void buCancel_Click(object sender, System.EventArgs e) {
      this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// The child controls save first. Then each combo's map is written as a decimal string into the
    /// node kept in its Tag. The second combo is skipped while disabled, which UpdateDialogGeometry
    /// does for single-unit models, so Sampler2's stored map stays as it was.
    /// </summary>
    private void buNext_Click(object sender, System.EventArgs e) {
      connectionConfigCtrl.SaveSettings();
      pumpStrokePortControl.SaveSettings();

      this.instrumentComboCtrl1.SaveSettings();
      XmlNode instrumentsSamplerLeft = this.instrumentComboCtrl1.Tag as XmlNode;
      if (instrumentsSamplerLeft != null) {
        instrumentsSamplerLeft.InnerText = this.instrumentComboCtrl1.InstrumentMap.ToString();
      }

      if (this.instrumentComboCtrl2.Enabled) {
        this.instrumentComboCtrl2.SaveSettings();
        XmlNode instrumentsSamplerRight = this.instrumentComboCtrl2.Tag as XmlNode;
        if (instrumentsSamplerRight != null) {
          instrumentsSamplerRight.InnerText = this.instrumentComboCtrl2.InstrumentMap.ToString();
        }
      }

      this.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.Close();
    }

    private void buHelp_Click(object sender, System.EventArgs e) {
      ShowHelp();
    }

    private void SamplerConnectionWizard_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent) {
      ShowHelp();
    }

    /// <summary>
    /// Does nothing when no help manager was given to Init.
    /// </summary>
    private void ShowHelp() {
      if (m_helpManager != null)
        m_helpManager.CallHelpSystem(Handle, HelpTopics.TopicId.Vanquish_Devices_Autosampler_AddConfigureSamplerHard);
    }

    /// <summary>
    /// Any change to the assignments may change the default device names; the change is always
    /// accepted.
    /// </summary>
    private void OnInstrumentAssignmentChanged(object sender, SelectedInstrumentMapValidatingArgs args) {
      UpdateDefaultDeviceNames(m_currentModelNo);
      args.Validated = true;
    }

    /// <summary>
    /// Asks the device at the new address for its configuration and copies temperature control,
    /// barcode reader and model ID into the parser. Skipped when the address is empty or there is
    /// no send-receive interface.
    /// </summary>
    private void OnNewUSBConnection(string newUSB) {
      if (!string.IsNullOrEmpty(newUSB) && m_sendReceive != null) {
        XmlDocument xmlDoc = new XmlDocument();

        // The request is a root element named by STR_GetConfig holding a single STR_UsbAdress
        // element, with the address as its text.
        XmlNode rootNode = xmlDoc.CreateNode(XmlNodeType.Element, ConfigurationParser.STR_GetConfig, "");
        XmlNode usbAdressNode = xmlDoc.CreateNode(XmlNodeType.Element, ConfigurationParser.STR_UsbAdress, "");
        usbAdressNode.InnerText = newUSB;
        rootNode.AppendChild(usbAdressNode);

        xmlDoc.AppendChild(rootNode);

        string response;
        m_sendReceive.SendReceiveEx(xmlDoc.InnerXml, out response);

        // check if perharps was an error
        if (!string.IsNullOrEmpty(response)) {
          XmlDocument requestDoc = new XmlDocument();
          requestDoc.LoadXml(response);
          XmlNode errNode = requestDoc.SelectSingleNode(ConfigurationParser.STR_SendReceiveResponse + "/" + ConfigurationParser.STR_GetConfig + "/" + ConfigurationParser.STR_Error);
          // Stops unless the response has an error node whose text parses as false; a missing or
          // empty error node is treated like an error.
          if (errNode != null && !string.IsNullOrEmpty(errNode.InnerText) ? Boolean.Parse(errNode.InnerText) : true) {
            return;
          }

          XmlNode tempCtrlNode = requestDoc.SelectSingleNode(ConfigurationParser.STR_SendReceiveResponse + "/" + ConfigurationParser.STR_GetConfig + "/" + ConfigurationParser.STR_TempControl);
          if (tempCtrlNode != null && !string.IsNullOrEmpty(tempCtrlNode.InnerText)) {
            XmlNode xmlNode = m_cfg.GetDeviceParameterNode(ConfigurationParser.STR_MainDevice, ConfigurationParser.STR_TempControl);
            if (xmlNode != null) {
              xmlNode.InnerText = tempCtrlNode.InnerText;
            }
          }

          XmlNode barcodeReaderInstalledNode = requestDoc.SelectSingleNode(ConfigurationParser.STR_SendReceiveResponse + "/" + ConfigurationParser.STR_GetConfig + "/" + ConfigurationParser.STR_BarcodeReader);
          if (barcodeReaderInstalledNode != null && !string.IsNullOrEmpty(barcodeReaderInstalledNode.InnerText)) {
            XmlNode xmlNode = m_cfg.GetDeviceParameterNode(ConfigurationParser.STR_MainDevice, "BarcodeSupport");
            if (xmlNode != null) {
              xmlNode.InnerText = barcodeReaderInstalledNode.InnerText;
            }
          }

          XmlNode modelIDNode = requestDoc.SelectSingleNode(ConfigurationParser.STR_SendReceiveResponse + "/" + ConfigurationParser.STR_GetConfig + "/" + ConfigurationParser.STR_ModelID);
          // Only a model ID that names a defined enum member is applied; otherwise the model,
          // layout and names stay unchanged.
          if (modelIDNode != null && !String.IsNullOrEmpty(modelIDNode.InnerText) && Enum.IsDefined(typeof(VAS_ModelIDs), modelIDNode.InnerText)) {
            connectionConfigCtrl.SetNewDeviceType(modelIDNode.InnerText);

            // update deivce specific configuration nodes
            VAS_ModelIDs newModelNo = (VAS_ModelIDs)Enum.Parse(typeof(VAS_ModelIDs), modelIDNode.InnerText);

            if (pumpStrokePortControl != null) {
              pumpStrokePortControl.UpdateSamplerConfiguration(m_cfg.GetNoOfInjectionUnits(newModelNo) > 1);
            }

            // Unlike OnVirtualDeviceTypeChanged, this path does not copy the first combo's map
            // into the second when the model drops to one injection unit.
            m_currentModelNo = newModelNo;

            UpdateDialogGeometry(m_currentModelNo);
            UpdateDefaultDeviceNames(m_currentModelNo);
            this.UpdateReservedRacksForCharger(m_currentModelNo);
          }
        }
      }
    }

    /// <summary>
    /// Applies a virtual model's capabilities from the fixed lists below instead of asking the
    /// device, then updates layout, names and racks the same way as a USB change does.
    /// </summary>
    private void OnVirtualDeviceTypeChanged(VAS_ModelIDs newModelID) {
      XmlNode tempCtrlNode = m_cfg.GetDeviceParameterNode("MainDevice", "TemperatureControl");
      if (tempCtrlNode != null) {
        tempCtrlNode.InnerText = HasTemperatureControlSupport(newModelID) ? "True" : "False";
      }

      XmlNode barcodeReaderNode = m_cfg.GetDeviceParameterNode("MainDevice", "BarcodeSupport");
      if (barcodeReaderNode != null) {
        barcodeReaderNode.InnerText = HasBarcodeReaderSupport(newModelID) ? "True" : "False";
      }

      if (pumpStrokePortControl != null) {
        pumpStrokePortControl.UpdateSamplerConfiguration(m_cfg.GetNoOfInjectionUnits(newModelID) > 1);
      }

      // Leaving a two-unit model for a one-unit one, e.g. VH_A10_H to VP_A10_A, copies the first
      // combo's map into the hidden second combo so both samplers end up on the same instruments.
      // This must run before m_currentModelNo is overwritten.
      if (!HasTwoInjectionUnits(newModelID) && HasTwoInjectionUnits(m_currentModelNo)) {
        if (instrumentComboCtrl2.InstrumentMap != instrumentComboCtrl1.InstrumentMap) {
          instrumentComboCtrl2.InstrumentMap = instrumentComboCtrl1.InstrumentMap;
        }
      }

      m_currentModelNo = newModelID;

      UpdateDialogGeometry(newModelID);
      UpdateDefaultDeviceNames(newModelID);
      UpdateReservedRacksForCharger(newModelID);
    }

    /// <summary>
    /// Fixed per-model capability lists; any model not listed reports no support.
    /// </summary>
    private bool HasTemperatureControlSupport(VAS_ModelIDs modelID) {
      return (modelID == VAS_ModelIDs.VP_A10_A
        || modelID == VAS_ModelIDs.VP_A10_B
        || modelID == VAS_ModelIDs.VH_A10_HP_H
        || modelID == VAS_ModelIDs.VH_A10_H
        || modelID == VAS_ModelIDs.VP_A10_HP_H);
    }

    private bool HasBarcodeReaderSupport(VAS_ModelIDs modelID) {
      return (modelID == VAS_ModelIDs.VP_A10_A
        || modelID == VAS_ModelIDs.VP_A10_B
        || modelID == VAS_ModelIDs.VH_A10_HP_H
        || modelID == VAS_ModelIDs.VH_A10_H
        || modelID == VAS_ModelIDs.VP_A10_HP_H
        || modelID == VAS_ModelIDs.VP_A15k_A);
    }

    /// <summary>
    /// Kept separate from m_cfg.GetNoOfInjectionUnits, which the layout and naming methods use. The
    /// same two models also get two charger racks.
    /// </summary>
    private bool HasTwoInjectionUnits(VAS_ModelIDs modelID) {
      return (modelID == VAS_ModelIDs.VH_A10_HP_H)
        || (modelID == VAS_ModelIDs.VH_A10_H);
    }

    /// <summary>
    /// Shows, enables and places the instrument assignment controls only for models with more than
    /// one injection unit. Otherwise the group box is hidden and the pump control moves into its
    /// place.
    /// </summary>
    private void UpdateDialogGeometry(VAS_ModelIDs modelID) {
      bool hasTwoInjectionUnits = m_cfg.GetNoOfInjectionUnits(modelID) > 1;

      instrumentComboCtrl1.Enabled = hasTwoInjectionUnits;
      instrumentComboCtrl2.Enabled = hasTwoInjectionUnits;
      instrumentComboCtrl1.Visible = hasTwoInjectionUnits;
      instrumentComboCtrl2.Visible = hasTwoInjectionUnits;

      lbInjectionUnit1.Visible = hasTwoInjectionUnits;
      lbInjectionUnit2.Visible = hasTwoInjectionUnits;
      grBo_Instruments.Visible = hasTwoInjectionUnits;

      pumpStrokePortControl.Location = hasTwoInjectionUnits ? m_positionFor2InjectionUnits : m_positionFor1InjectionUnit;
    }

    /// <summary>
    /// With two units and a Sampler2 name node, differing combo maps give both samplers the name
    /// "Sampler", and equal maps give "SamplerLeft" and "SamplerRight". In every other case only
    /// Sampler1 is renamed, to "Sampler".
    /// </summary>
    private void UpdateDefaultDeviceNames(VAS_ModelIDs modelID) {
      bool hasTwoInjectionUnits = m_cfg.GetNoOfInjectionUnits(modelID) > 1;

      XmlNode samplerLeftNode = m_cfg.GetDeviceParameterNode("Sampler1", "Device Name");
      XmlNode samplerRightNode = m_cfg.GetDeviceParameterNode("Sampler2", "Device Name");

      if (hasTwoInjectionUnits && samplerRightNode != null) {
        if (this.instrumentComboCtrl1.CurrentInstrumentMap != this.instrumentComboCtrl2.CurrentInstrumentMap) {
          samplerLeftNode.InnerText = "Sampler";
          samplerRightNode.InnerText = "Sampler";
        }
        else {
          samplerLeftNode.InnerText = "SamplerLeft";
          samplerRightNode.InnerText = "SamplerRight";
        }
      }
      else {
        samplerLeftNode.InnerText = "Sampler";
      }
    }

    /// <summary>
    /// Sets the Charger's CarouselRacksForCharger to "2" for VH_A10_HP_H and VH_A10_H and to "1"
    /// for every other model; nothing happens when the node is absent.
    /// </summary>
    private void UpdateReservedRacksForCharger(VAS_ModelIDs modelID) {
      const string xmlPath = "CarouselRacksForCharger";
      XmlNode nodeRacksForCharger = m_cfg.GetDeviceParameterNode("Charger", xmlPath);

      if (nodeRacksForCharger != null) {
        nodeRacksForCharger.InnerText = ((modelID == VAS_ModelIDs.VH_A10_HP_H) || (modelID == VAS_ModelIDs.VH_A10_H)) ? "2" : "1";
      }
    }
  }
}
