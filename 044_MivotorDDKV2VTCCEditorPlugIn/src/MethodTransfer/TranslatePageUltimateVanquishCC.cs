using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.VTCC.EditorPlugIn.Properties;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer
{
  public partial class TranslatePageUltimateVanquishCC : UserControl, IInitTransferDevicePage
  {
    private readonly MethodTransferBase m_TransferModule;
    private IMethodTransferPage m_Page;
    private IDevice m_SourceMainDevice;
    private IDevice m_TargetMainDevice;
    private IEditMethod m_EditMethod;
    /// <summary>
    /// Null when the method gives no usable temperature, and 0.0 when it switches temperature
    /// control off.
    /// </summary>
    private double? m_ChamberTemperature;
    /// <summary>
    /// True when the method uses valves but the target offers none.
    /// </summary>
    private bool m_NoValvesWarning;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components;
    private SeparatorLine m_SeparatorLeftPreheater;
    private SeparatorLine m_SeparatorRightPreheater;
    private Panel m_PanelLeftPreheater;
    private RadioButton m_radLeftPhOff;
    private RadioButton m_radLeftPhChamberTemp;
    private RadioButton m_radLeftPhNoSetting;
    private Panel m_PanelRightPreheater;
    private RadioButton m_radRightPhOff;
    private RadioButton m_radRightPhChamberTemp;
    private RadioButton m_radRightPhNoSetting;
    private Panel m_PanelValves;
    private SeparatorLine m_SeparatorValves;
    private Label m_LabelLeftValve;
    private ComboBox m_ComboLeftValveTarget;
    private Label m_LabelTranslatedMethod;
    private Label m_LabelOriginalMehod;
    private Panel m_PanelRightValve;
    private ComboBox m_ComboRightValveTarget;
    private Label m_LabelRightValve;

    /// <summary>
    /// Needed for Windows Forms Designer support.
    /// </summary>
    public TranslatePageUltimateVanquishCC()
    {
      // Designer-only: m_TransferModule stays null, so Initialize needs the internal constructor.
      InitializeComponent();
    }

    /// <summary>
    /// The constructor sets the transfer module.
    /// </summary>
    /// <param name="transferModule">the transfer module</param>
    internal TranslatePageUltimateVanquishCC(MethodTransferBase transferModule)
    {
      m_TransferModule = transferModule;

      InitializeComponent();
    }

    /// <summary>
    /// The interface implementation initializes the method transfer page.
    /// </summary>
    /// <param name="page">the page to initialize</param>
    /// <param name="plugInSymbol">the symbol of this KIT's method transfer plugin</param>
    /// <param name="editMethod">the edit method</param>
    /// <param name="sourceDeviceSymbol">the source device symbol</param>
    public void Initialize(IMethodTransferPage page, ISymbol plugInSymbol, IEditMethod editMethod, ISymbol sourceDeviceSymbol)
    {
      m_Page = page;

      // store, copy and cast arguments
      m_TargetMainDevice = plugInSymbol as IDevice;
      m_EditMethod = editMethod;
      m_SourceMainDevice = sourceDeviceSymbol as IDevice;

      // initialize the title and description
      page.Title = Resources.TranslationUltimateTitle;
      // A missing device shows as an empty name and model number in the description.
      page.Description = string.Format(Resources.TranslationUltimateDescription,
        m_SourceMainDevice == null ? string.Empty : m_SourceMainDevice.Name,
        GetModelNo(m_SourceMainDevice),
        m_TargetMainDevice == null ? string.Empty : m_TargetMainDevice.Name,
        GetModelNo(m_TargetMainDevice));

      // register for page events
      page.PageValidationEvent += new EventHandler<PageValidationArgs>(OnPageValidationEvent);
      page.PageLeaveEvent += new EventHandler<PageLeaveArgs>(OnPageLeaveEvent);

      // add help support
      if (page is IPageHelpSupport)
        (page as IPageHelpSupport).TopicId = HelpTopicIds.PTTranslateUltimate;

      // get the initial chamber temperature
      m_ChamberTemperature = InitialChamberTemperature();

      // initialize and show/hide the left preheater controls...
      InitializeLeftPreheaterControls();

      // ... and the right preheater controls
      InitializeRightPreheaterControls();

      // initialize and show/hide the valve controls
      InitializeValveControls();

      // if neither preheater nor valve assignment controls are visible,
      // there are translation actions that can be and have to be collected automatically
      if (!m_PanelLeftPreheater.Visible &&
          !m_PanelRightPreheater.Visible && !m_PanelValves.Visible)
      {
        // Otherwise actions are collected only when the page is left with Next. A hidden page
        // takes no input, so its actions and messages are collected here once.
        CollectActionsAndMessages();

        // since the page has no input, it isn't needed
        Visible = false;
      }
    }

    /// <summary>
    /// Initializes and shows or hides the left preheater controls.
    /// </summary>
    private void InitializeLeftPreheaterControls()
    {
      IDevice leftPreheater = m_TransferModule.FindTargetDeviceByInternalName("0:PREH.A");

      // if there is a left preheater, check if the temperature is in range of the hardware,
      // and ...
      if (leftPreheater != null && m_ChamberTemperature != null)
      {
        // Without a target range the minimum defaults to 0. For example, a minimum of 30 with a
        // chamber temperature of 25 hides the panel but checks Off, so a switch-off action is
        // still stored for this preheater. NoSetting, used when there is no preheater or no
        // chamber temperature, stores nothing.
        double minTemp = 0.0;
        IStruct tempGroup = leftPreheater.Child("Temperature") as IStruct;
        INumericProperty nominalTemp = (tempGroup == null ? null : tempGroup.Child("Nominal") as INumericProperty);
        if (nominalTemp != null && nominalTemp.DataType.Range != null)
          minTemp = nominalTemp.DataType.Range.Minimum;
        if (m_ChamberTemperature.Value >= minTemp)
        {
          m_PanelLeftPreheater.Visible = true;
          m_radLeftPhChamberTemp.Enabled = true;
          // ... set the radio buttons according to the special ModulePresent property first
          INumericProperty pmModulePresentProp = leftPreheater.Child("ModulePresent") as INumericProperty;
          // A ModulePresent value above 0 preselects the chamber temperature. A missing property
          // or one without a value preselects Off.
          m_radLeftPhChamberTemp.Checked = (pmModulePresentProp == null || !pmModulePresentProp.Value.HasValue ? false : pmModulePresentProp.Value.Value > 0.0);
          m_radLeftPhOff.Checked = !m_radLeftPhChamberTemp.Checked;
          // cannot be in no setting anymore
          m_radLeftPhNoSetting.Checked = false;
        }
        else
        {
          m_radLeftPhChamberTemp.Checked = false;
          m_radLeftPhOff.Checked = true;
          m_radLeftPhNoSetting.Checked = false;
          m_PanelLeftPreheater.Visible = false;
        }
      }
      else // otherwise show the control as not configured
      {
        m_radLeftPhChamberTemp.Checked = false;
        m_radLeftPhOff.Checked = false;
        m_radLeftPhNoSetting.Checked = true;
        m_PanelLeftPreheater.Visible = false;
      }
    }

    /// <summary>
    /// Initializes and shows or hides the right preheater controls.
    /// </summary>
    private void InitializeRightPreheaterControls()
    {
      IDevice rightPreheater = m_TransferModule.FindTargetDeviceByInternalName("0:PREH.B");

      // if there is a right preheater, check if the temperature is in range of the hardware,
      // and ...
      if (rightPreheater != null && m_ChamberTemperature != null)
      {
        double minTemp = 0.0;
        IStruct tempGroup = rightPreheater.Child("Temperature") as IStruct;
        INumericProperty nominalTemp = (tempGroup == null ? null : tempGroup.Child("Nominal") as INumericProperty);
        if (nominalTemp != null && nominalTemp.DataType.Range != null)
          minTemp = nominalTemp.DataType.Range.Minimum;
        if (m_ChamberTemperature.Value > minTemp)
        {
          m_PanelRightPreheater.Visible = true;
          m_radRightPhChamberTemp.Enabled = true;
          // ... set the radio buttons according to the special ModulePresent property first
          INumericProperty pmModulePresentProp = rightPreheater.Child("ModulePresent") as INumericProperty;
          // The right preheater is preselected for the chamber temperature only when the left one
          // isn't, so at most one preheater starts in that mode. This reads the left radio button,
          // so the left controls must be initialized before these.
          m_radRightPhChamberTemp.Checked = (m_radLeftPhChamberTemp.Checked == true ? false :
            pmModulePresentProp == null || !pmModulePresentProp.Value.HasValue ? false : pmModulePresentProp.Value.Value > 0.0);
          m_radRightPhOff.Checked = !m_radRightPhChamberTemp.Checked;
          // cannot be in no setting anymore
          m_radRightPhNoSetting.Checked = false;
        }
        else
        {
          m_radRightPhChamberTemp.Checked = false;
          m_radRightPhOff.Checked = true;
          m_radRightPhNoSetting.Checked = false;
          m_PanelRightPreheater.Visible = false;
        }
      }
      else // otherwise show the control as not configured
      {
        m_radRightPhChamberTemp.Checked = false;
        m_radRightPhOff.Checked = false;
        m_radRightPhNoSetting.Checked = true;
        m_PanelRightPreheater.Visible = false;
      }
    }

    /// <summary>
    /// Shows the valve warnings or error.
    /// </summary>
    private void InitializeValveControls()
    {
      // The valve panel appears only when the method has steps for at least one source valve.
      bool hasLeftValve = HasMethodSteps(m_SourceMainDevice, "ValveLeft"),
        hasRightValve = HasMethodSteps(m_SourceMainDevice, "ValveRight");
      if (!hasLeftValve && !hasRightValve)
      {
        m_PanelValves.Visible = false;
        return;
      }

      // Valve assignment needs UltimateTCCTransfer; with other transfer modules the panel is
      // hidden.
      UltimateTCCTransfer tccTransferModule = m_TransferModule as UltimateTCCTransfer;
      if (tccTransferModule == null)
      {
        m_PanelValves.Visible = false;
        return;
      }
      tccTransferModule.CheckValveAssignmentsInitialized();

      IDevice upperValveDevice = tccTransferModule.FindUpperValveDevice(),
        lowerValveDevice = tccTransferModule.FindLowerValveDevice();
      // The method uses valves but the target offers none, so only a warning is added and no
      // assignment can be made.
      if (upperValveDevice == null && lowerValveDevice == null)
      {
        m_Page.Messages.AddMessage(AuditLevel.Warning, Resources.TranslationWarningNoValves);
        m_NoValvesWarning = true;
        m_PanelValves.Visible = false;
        return;
      }

      m_ComboLeftValveTarget.Items.Clear();
      m_ComboRightValveTarget.Items.Clear();

      // fill valve combos with available valve targets, but check first
      if (hasLeftValve && upperValveDevice != null &&
          ValvesHaveSamePositionEnums(m_SourceMainDevice, "ValveLeft", upperValveDevice, "CurrentPosition"))
        m_ComboLeftValveTarget.Items.Add(upperValveDevice.Name);
      if (hasRightValve && upperValveDevice != null &&
        ValvesHaveSamePositionEnums(m_SourceMainDevice, "ValveRight", upperValveDevice, "CurrentPosition"))
          m_ComboRightValveTarget.Items.Add(upperValveDevice.Name);
      if (hasLeftValve && lowerValveDevice != null &&
          ValvesHaveSamePositionEnums(m_SourceMainDevice, "ValveLeft", lowerValveDevice, "CurrentPosition"))
        m_ComboLeftValveTarget.Items.Add(lowerValveDevice.Name);
      if (hasRightValve && lowerValveDevice != null &&
        ValvesHaveSamePositionEnums(m_SourceMainDevice, "ValveRight", lowerValveDevice, "CurrentPosition"))
          m_ComboRightValveTarget.Items.Add(lowerValveDevice.Name);

      // fill the combo with the 'None' option
      m_ComboLeftValveTarget.Items.Add(Resources.None);
      m_ComboRightValveTarget.Items.Add(Resources.None);

      // preselect the combo choices with the current targets, or None if no targets
      m_ComboLeftValveTarget.SelectedItem = (tccTransferModule.LeftValveTargetDevice == null ? Resources.None : tccTransferModule.LeftValveTargetDevice.Name);
      m_ComboRightValveTarget.SelectedItem = (tccTransferModule.RightValveTargetDevice == null ? Resources.None : tccTransferModule.RightValveTargetDevice.Name);

      // preselect defaults if the target valve assignment is still undefined (or 'None') 
      // but the other assignment is assigned:
      // the left valve should be assigned to the right valve target (and vice versa)
      if (hasLeftValve && tccTransferModule.LeftValveTargetDevice == null && !hasRightValve && tccTransferModule.RightValveTargetDevice != null)
      {
        m_ComboLeftValveTarget.SelectedItem = tccTransferModule.RightValveTargetDevice.Name;
        m_ComboRightValveTarget.SelectedItem = Resources.None;
      }
      if (hasRightValve && tccTransferModule.RightValveTargetDevice == null && !hasLeftValve && tccTransferModule.LeftValveTargetDevice != null)
      {
        m_ComboLeftValveTarget.SelectedItem = Resources.None;
        m_ComboRightValveTarget.SelectedItem = tccTransferModule.LeftValveTargetDevice.Name;
      }

      // show or hide the right combo
      if (!hasRightValve)
      {
        m_PanelRightValve.Visible = false;
      }
      else if (!hasLeftValve)
      {
        // move the right row to left combo location
        m_PanelRightValve.Location = new System.Drawing.Point(m_PanelRightValve.Location.X, m_LabelLeftValve.Location.Y - m_LabelRightValve.Location.Y);
      }

      // finally, show the valve controls
      m_PanelValves.Visible = true;
    }

    /// <summary>
    /// The event gets fired when pressing the OK or Next button.
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="args">the event arguments</param>
    private void OnPageValidationEvent(object sender, PageValidationArgs args)
    {
      // there's no input to validate here
    }

    /// <summary>
    /// Event gets fired when moving forward or backward
    /// This event assures that the translation actions and messages are updated 
    /// even if the EditorPage is calling OnEditingStepsComplete before the Continue action is evaluated
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="args">the event arguments</param>
    private void OnPageLeaveEvent(object sender, PageLeaveArgs args)
    {
      // if continue than leave is also called
      if (args.Context == PageEventContext.Next)
      {
        // store valve target assignments
        UltimateTCCTransfer tccTransferModule = m_TransferModule as UltimateTCCTransfer;
        if (tccTransferModule != null)
        {
          // None and an empty selection both mean no target. Any other entry is a device name
          // looked up as a child of the target main device.
          string leftValveTargetName = m_ComboLeftValveTarget.SelectedItem as string;
          tccTransferModule.LeftValveTargetDevice = (string.IsNullOrEmpty(leftValveTargetName) || leftValveTargetName == Resources.None ?
            null : m_TargetMainDevice.Child(leftValveTargetName));
          string rightValveTargetName = m_ComboRightValveTarget.SelectedItem as string;
          tccTransferModule.RightValveTargetDevice = (string.IsNullOrEmpty(rightValveTargetName) || rightValveTargetName == Resources.None ?
            null : m_TargetMainDevice.Child(rightValveTargetName));
        }

        // Cleared first so that leaving with Next more than once, after going back, doesn't stack
        // duplicate actions or messages.
        m_Page.StoredActions.RemoveAll();
        m_Page.Messages.Clear();
        if (m_NoValvesWarning)
          m_Page.Messages.AddMessage(AuditLevel.Warning, Resources.TranslationWarningNoValves);
        CollectActionsAndMessages();
      }
    }

    /// <summary>
    /// Prevents both valve combos from selecting the same target valve.
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="e">the event arguments</param>
    private void ComboValveTarget_SelectedIndexChanged(object sender, EventArgs e)
    {
      string leftValveTargetName = m_ComboLeftValveTarget.SelectedItem as string;
      string rightValveTargetName = m_ComboRightValveTarget.SelectedItem as string;

      // don't allow both target valves to be the same
      if (leftValveTargetName != Resources.None && leftValveTargetName == rightValveTargetName)
      {
        if (sender == m_ComboLeftValveTarget)
        {
          foreach (string item in m_ComboRightValveTarget.Items)
          {
            if (item != leftValveTargetName)
            {
              m_ComboRightValveTarget.SelectedItem = item;
              break;
            }
          }
        }
        else if (sender == m_ComboRightValveTarget)
        {
          foreach (string item in m_ComboLeftValveTarget.Items)
          {
            if (item != rightValveTargetName)
            {
              m_ComboLeftValveTarget.SelectedItem = item;
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the initial chamber temperature setting.
    /// </summary>
    /// <returns>the initial temperature or null if something is wrong or the instrument method doesn't define a temperature</returns>
    private double? InitialChamberTemperature()
    {
      return InitialTemperature(string.Empty);
    }

    /// <summary>
    /// Gets the initial cooler temperature setting that is used to decide
    /// if the post column cooler is supported by the new device.
    /// </summary>
    /// <returns>the initial temperature or null if something is wrong or the instrument method doesn't define a temperature</returns>
    private double? InitialCoolerTemperature()
    {
      return InitialTemperature("Cooler_");
    }

    /// <summary>
    /// Gets the initial temperature setting that is used to decide
    /// if a device is supported by the new device.
    /// </summary>
    /// <param name="prefix">the prefix of the temperature control properties, may be empty or "Cooler_"</param>
    /// <returns>the initial temperature or null if something is wrong or the instrument method doesn't define a temperature</returns>
    private double? InitialTemperature(string prefix)
    {
      // Only the first time step of the General stage is read, so later steps don't affect the
      // suggested temperature.
      ITimeStep firstTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.General, false);
      if (firstTimeStep == null)
        return null;

      IDevice timedEventSourceDevice = m_SourceMainDevice;
      // if this is a translation from UltimateACC, the source might be a subdevice
      if (m_TransferModule is UltimateACCTransfer && timedEventSourceDevice.Child("EquilibrationTime") == null)
        timedEventSourceDevice = m_SourceMainDevice.Children.FirstOrDefault(d => d.Child("EquilibrationTime") != null) as IDevice;

      INumericProperty nominalTempCtrlProp = (timedEventSourceDevice == null ? null : timedEventSourceDevice.Child(prefix + "TempCtrl") as INumericProperty);
      if (nominalTempCtrlProp == null)
        return null;
      IStruct tempGroup = timedEventSourceDevice.Child(prefix + "Temperature") as IStruct;
      INumericProperty nominalTemperatureProp = (tempGroup == null ? null : tempGroup.Child("Nominal") as INumericProperty);
      if (nominalTemperatureProp == null)
        return null;

      // get the values - 1. temp ctrl
      IPropertyStep onOffStep = firstTimeStep.SymbolSteps.LastOrDefault(s => s.Symbol.Path.Equals(nominalTempCtrlProp.Path, StringComparison.InvariantCulture)) as IPropertyStep;
      // Switched-off temperature control yields 0.0 rather than null, so callers treat the
      // temperature as known. A value of 0 adds no temperature mode action, and for the cooler it
      // counts as off.
      if (onOffStep != null && onOffStep.ValueExpression.ValueAsConstantDouble != null && onOffStep.ValueExpression.ValueAsConstantDouble == (double) NominalTempCtrl.Off)
        return 0.0; // don't even look for the temperature

      // 2. nominal temperature
      IPropertyStep temperatureStep = firstTimeStep.SymbolSteps.LastOrDefault(s => s.Symbol.Path.Equals(nominalTemperatureProp.Path, StringComparison.InvariantCulture)) as IPropertyStep;
      if (temperatureStep == null)
        return null; // no step found, cannot suggest values

      // Null when the step's value isn't a constant.
      return temperatureStep.ValueExpression.ValueAsConstantDouble;
    }

    /// <summary>
    /// Checks if a method has steps for a device property.
    /// </summary>
    /// <param name="device">the source device</param>
    /// <param name="propertyName">the property name</param>
    /// <returns>true if the method contains steps for the device/property pair, false otherwise</returns>
    private bool HasMethodSteps(IDevice device, string propertyName)
    {
      // A source device without the property counts as having no steps. All stages and time steps
      // are searched, matching by symbol path.
      ISymbol symbol = device.Child(propertyName);
      if (symbol != null)
      {
        foreach (IStage stage in m_EditMethod.Stages)
        {
          foreach (ITimeStep timeStep in stage.TimeSteps)
          {
            if (timeStep.SymbolSteps.Any(s => s.Symbol.Path.Equals(symbol.Path, StringComparison.InvariantCulture)))
              return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Returns the device's model number.
    /// </summary>
    /// <param name="mainDevice">the main device to take the model number from</param>
    /// <returns>the device's model number, an empty string if it is not found. (mainly for design-mode)</returns>
    private string GetModelNo(ISymbol mainDevice)
    {
      if (mainDevice != null)
      {
        IStringProperty pmModelNo = mainDevice.Child("ModelNo") as IStringProperty;
        if (pmModelNo != null)
          return pmModelNo.Value;
      }

      return string.Empty;
    }

    /// <summary>
    /// Collects the actions and messages for the translation.
    /// This includes temperature settings from the old method, and
    /// shutting off the chiller if it's not supported anymore.
    /// </summary>
    private void CollectActionsAndMessages()
    {
      string sourceDriverId = m_TransferModule.GetSourceDriverId(m_SourceMainDevice);

      // check the temperature settings if available
      if (m_ChamberTemperature != null)
      {
        CheckTemperatureLimit();
        AddTemperatureModeActions(sourceDriverId);
        AddPreHeaterActions(sourceDriverId);
      }

      // check the lower Peltier cooler module if available
      AddPostColumnCoolerActions(sourceDriverId);

      // add the pump device name actions
      m_TransferModule.AddPumpDeviceNameActions(m_SourceMainDevice, m_Page, m_EditMethod, m_Page.StoredActions);
    }

    /// <summary>
    /// Checks if the source temperature can be set in the device. If the target device's upper limit
    /// is exceeded, an error message is added.
    /// </summary>
    private void CheckTemperatureLimit()
    {
      // find the target temperature range
      IDevice ccDevice = m_TransferModule.FindTargetDeviceByInternalName("0:CC");
      IStruct tempGroup = (ccDevice == null ? null : ccDevice.Child("Temperature") as IStruct);
      INumericProperty nominalTempProp = (tempGroup == null ? null : tempGroup.Child("Nominal") as INumericProperty);
      if (nominalTempProp != null && nominalTempProp.DataType.Range != null)
      {
        // Only the upper limit raises an error; a temperature below the minimum is not reported
        // here.
        if (m_ChamberTemperature.Value > nominalTempProp.DataType.Range.Maximum)
          m_Page.Messages.AddMessage(AuditLevel.Error, Resources.TranslationErrorTemperature);
      }
    }

    /// <summary>
    /// Adds the temperature control on/off action if the temperature is largen than zero
    /// because the source instrument method seems to intend temperature control.
    /// </summary>
    /// <param name="sourceDriverId">the source driver id</param>
    private void AddTemperatureModeActions(string sourceDriverId)
    {
      // Zero also stands for temperature control switched off in the source method, so no mode
      // action is added then, nor for negative values.
      if (m_ChamberTemperature.Value > 0)
        m_Page.StoredActions.AddAction(new AddTemperatureModeAction(sourceDriverId));
    }

    /// <summary>
    /// Adds the actions for the preheaters depending on the state of the radio buttons.
    /// </summary>
    /// <param name="sourceDriverId">the source driver id</param>
    private void AddPreHeaterActions(string sourceDriverId)
    {
      AddPreHeaterAction(sourceDriverId, "0:PREH.A", m_radLeftPhChamberTemp.Checked, m_radLeftPhOff.Checked);
      AddPreHeaterAction(sourceDriverId, "0:PREH.B", m_radRightPhChamberTemp.Checked, m_radRightPhOff.Checked);
    }

    /// <summary>
    /// Adds an action that changes a preheater setting, with or without the temperature.
    /// </summary>
    /// <param name="sourceDriverId">the source driver id</param>
    /// <param name="internalName">the internal (driver) device name</param>
    /// <param name="switchOn">true if temperature control should be switched on, false otherwise</param>
    /// <param name="switchOff">true if temperature control should be switched off, false otherwise</param>
    private void AddPreHeaterAction(string sourceDriverId, string internalName, bool switchOn, bool switchOff)
    {
      // switchOn wins over switchOff. With both false (No setting), no action is added.
      if (switchOn)
      {
        // check the temperature range min and max before assuming it's in range
        bool tempClipped = false;
        double safeTemp = m_ChamberTemperature.Value;
        IDevice targetPrehDevice = m_TransferModule.FindTargetDeviceByInternalName(internalName);
        IStruct tempGroup = (targetPrehDevice == null ? null : targetPrehDevice.Child("Temperature") as IStruct);
        INumericProperty nominalTempProp = (tempGroup == null ? null : tempGroup.Child("Nominal") as INumericProperty);
        if (nominalTempProp != null && nominalTempProp.DataType.Range != null)
        {
          // For example, a chamber temperature of 110 with a range of 20 to 100 gives a
          // SetTemperatureAction with 100 and a clip warning. Within range, the chamber
          // temperature goes unchanged to SetChamberTemperatureAction.
          if (m_ChamberTemperature.Value > nominalTempProp.DataType.Range.Maximum)
          {
            tempClipped = true;
            safeTemp = nominalTempProp.DataType.Range.Maximum;
          }
          else if (m_ChamberTemperature.Value < nominalTempProp.DataType.Range.Minimum)
          {
            tempClipped = true;
            safeTemp = nominalTempProp.DataType.Range.Minimum;
          }
        }
        if (tempClipped)
        {
          m_Page.StoredActions.AddAction(new SetTemperatureAction(sourceDriverId, internalName, safeTemp));
          // The part after the colon picks the label: PREH.A is the left preheater, and any other
          // name is the right.
          string prehId = (internalName.Substring(internalName.IndexOf(':') + 1).Equals("PREH.A", StringComparison.InvariantCulture) ? Resources.TranslationActionLeftPreheater :
            Resources.TranslationActionRightPreheater);
          string message = string.Format(Resources.TranslationWarningClipPreheaterTemp,
            prehId, nominalTempProp.DataType.ToString(safeTemp, new NumericFormatInfo() { UseUnits = true }));
          m_Page.Messages.AddMessage(AuditLevel.Warning, message);
        }
        else
        {
          m_Page.StoredActions.AddAction(new SetChamberTemperatureAction(sourceDriverId, internalName, safeTemp));
        }
      }
      else if (switchOff)
      {
        m_Page.StoredActions.AddAction(new SetChamberTemperatureAction(sourceDriverId, internalName));
      }
    }

    /// <summary>
    /// Adds the shut-off or set temperature action if the PCC device is available (or a custom Cooler_ device).
    /// </summary>
    /// <param name="sourceDriverId">the source driver id</param>
    private void AddPostColumnCoolerActions(string sourceDriverId)
    {
      // shut it off if not supported
      IDevice coolerDevice = m_TransferModule.FindTargetDeviceByInternalName("0:PCC");
      IStruct tempGroup = (coolerDevice == null ? null : coolerDevice.Child("Temperature") as IStruct);
      INumericProperty nominalTempProp = (tempGroup == null ? null : tempGroup.Child("Nominal") as INumericProperty);
      if (nominalTempProp != null && nominalTempProp.DataType.Range != null)
      {
        // check the cooler temperature for a VWD/DAD in the target
        double? coolerTemp = InitialCoolerTemperature();
        // Reducing the cooler takes precedence over any clipping below. It applies when
        // TargetContainsVDAD() holds and the chamber runs above
        // ReduceCoolerTemperatureAction.SafeTemperature, while the cooler is undefined, off (0 or
        // below) or also above that value.
        if (TargetContainsVDAD() && m_ChamberTemperature != null && m_ChamberTemperature.Value > ReduceCoolerTemperatureAction.SafeTemperature &&
            (coolerTemp == null || coolerTemp.Value <= 0 || coolerTemp.Value > ReduceCoolerTemperatureAction.SafeTemperature))
          m_Page.StoredActions.AddAction(new ReduceCoolerTemperatureAction(sourceDriverId));
        else if (coolerTemp != null)
        {
          // Only a cooler temperature outside the target range produces an action; one inside it
          // gets no step here. For example, with a range of 5 to 20, a cooler at 25 is clipped to
          // 20 with a warning.
          if (coolerTemp.Value < nominalTempProp.DataType.Range.Minimum)
          {
            // if the old temperature was 0 or undefined
            // offer clipping at the min temperature
            if (m_ChamberTemperature != null &&
                m_ChamberTemperature.Value < nominalTempProp.DataType.Range.Minimum)
            {
              // the old chamber temperature was even not within the valid range
              m_Page.StoredActions.AddAction(new SetTemperatureAction(sourceDriverId, "0:PCC"));
              // When the chamber was also below the cooler minimum, the SetTemperatureAction
              // without a temperature goes together with the PCC-off warning.
              m_Page.Messages.AddMessage(AuditLevel.Warning, Resources.TranslationWarningPCCOff);
            }
            else
            {
              // Also reached when the chamber temperature is null.
              m_Page.StoredActions.AddAction(new SetTemperatureAction(sourceDriverId, "0:PCC", nominalTempProp.DataType.Range.Minimum));
              string text = string.Format(Resources.TranslationWarningPCCSet,
                nominalTempProp.DataType.ToString(nominalTempProp.DataType.Range.Minimum, new NumericFormatInfo() { UseUnits = true }));
              m_Page.Messages.AddMessage(AuditLevel.Warning, text);
            }
          }
          else if (coolerTemp.Value > nominalTempProp.DataType.Range.Maximum)
          {
            // clip at the max temperature
            m_Page.StoredActions.AddAction(new SetTemperatureAction(sourceDriverId, "0:PCC", nominalTempProp.DataType.Range.Maximum));
            string text = string.Format(Resources.TranslationWarningPCCSet,
              nominalTempProp.DataType.ToString(nominalTempProp.DataType.Range.Maximum, new NumericFormatInfo() { UseUnits = true }));
            m_Page.Messages.AddMessage(AuditLevel.Warning, text);
          }
        }
      }
    }

    /// <summary>
    /// Checks if the target valve's enum contains all of the source valve enum values.
    /// </summary>
    /// <param name="sourceDevice">the source device whose valves to check for</param>
    /// <param name="sourceValvePropertyName">the source valve property name</param>
    /// <param name="targetDevice">the target device whose valve to check</param>
    /// <param name="targetValvePropertyName">the target valve property name</param>
    private bool ValvesHaveSamePositionEnums(IDevice sourceDevice, string sourceValvePropertyName, IDevice targetDevice, string targetValvePropertyName)
    {
      // A missing property on either side rejects the target valve. If the method has no steps for
      // the source valve, the target counts as matching.
      INumericProperty sourceValveProperty = sourceDevice.Child(sourceValvePropertyName) as INumericProperty;
      INumericProperty targetValveProperty = targetDevice.Child(targetValvePropertyName) as INumericProperty;
      if (sourceValveProperty == null || targetValveProperty == null)
        return false;

      // iterate through the steps and test the values against the target
      foreach (IStage stage in m_EditMethod.Stages)
      {
        foreach (ITimeStep step in stage.TimeSteps)
        {
          foreach (IPropertyStep propStep in step.SymbolSteps.OfType<IPropertyStep>().Where(s => s.Symbol == sourceValveProperty))
          {
            double? value = propStep.ValueExpression.ValueAsConstantDouble;
            string binding = propStep.SymbolValue.BindingValue;
            bool valueAvailable = false;

            // Discrete targets are matched by the position's binding name, not its number, so both
            // valves must use the same names. Numeric targets need a constant value within the
            // range, both ends included.
            if (targetValveProperty.DataType.DiscreteValues != null)
            {
              valueAvailable = !string.IsNullOrEmpty(binding) &&
                targetValveProperty.DataType.DiscreteValues.FindByName(binding) != null;
            }
            else
            {
              valueAvailable = value != null &&
                targetValveProperty.DataType.Range != null &&
                value.Value >= targetValveProperty.DataType.Range.Minimum &&
                value.Value <= targetValveProperty.DataType.Range.Maximum;
            }

            // quit at the first value that doesn't have a match in the target
            if (!valueAvailable)
              return false;
          }
        }
      }

      // all values seem to be supported
      return true;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(TranslatePageUltimateVanquishCC));
      this.m_SeparatorLeftPreheater = new SeparatorLine();
      this.m_SeparatorRightPreheater = new SeparatorLine();
      this.m_PanelLeftPreheater = new Panel();
      this.m_radLeftPhOff = new RadioButton();
      this.m_radLeftPhChamberTemp = new RadioButton();
      this.m_radLeftPhNoSetting = new RadioButton();
      this.m_PanelRightPreheater = new Panel();
      this.m_radRightPhOff = new RadioButton();
      this.m_radRightPhChamberTemp = new RadioButton();
      this.m_radRightPhNoSetting = new RadioButton();
      this.m_PanelValves = new Panel();
      this.m_LabelTranslatedMethod = new Label();
      this.m_LabelOriginalMehod = new Label();
      this.m_ComboLeftValveTarget = new ComboBox();
      this.m_LabelLeftValve = new Label();
      this.m_SeparatorValves = new SeparatorLine();
      this.m_PanelRightValve = new Panel();
      this.m_ComboRightValveTarget = new ComboBox();
      this.m_LabelRightValve = new Label();
      this.m_PanelLeftPreheater.SuspendLayout();
      this.m_PanelRightPreheater.SuspendLayout();
      this.m_PanelValves.SuspendLayout();
      this.m_PanelRightValve.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_SeparatorLeftPreheater
      // 
      this.m_SeparatorLeftPreheater.BackColor = System.Drawing.Color.Transparent;
      this.m_SeparatorLeftPreheater.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.m_SeparatorLeftPreheater, "m_SeparatorLeftPreheater");
      this.m_SeparatorLeftPreheater.Name = "m_SeparatorLeftPreheater";
      this.m_SeparatorLeftPreheater.TabStop = false;
      // 
      // m_SeparatorRightPreheater
      // 
      this.m_SeparatorRightPreheater.BackColor = System.Drawing.Color.Transparent;
      this.m_SeparatorRightPreheater.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.m_SeparatorRightPreheater, "m_SeparatorRightPreheater");
      this.m_SeparatorRightPreheater.Name = "m_SeparatorRightPreheater";
      this.m_SeparatorRightPreheater.TabStop = false;
      // 
      // m_PanelLeftPreheater
      // 
      this.m_PanelLeftPreheater.Controls.Add(this.m_radLeftPhOff);
      this.m_PanelLeftPreheater.Controls.Add(this.m_radLeftPhChamberTemp);
      this.m_PanelLeftPreheater.Controls.Add(this.m_radLeftPhNoSetting);
      resources.ApplyResources(this.m_PanelLeftPreheater, "m_PanelLeftPreheater");
      this.m_PanelLeftPreheater.Name = "m_PanelLeftPreheater";
      // 
      // m_radLeftPhOff
      // 
      resources.ApplyResources(this.m_radLeftPhOff, "m_radLeftPhOff");
      this.m_radLeftPhOff.Name = "m_radLeftPhOff";
      this.m_radLeftPhOff.TabStop = true;
      this.m_radLeftPhOff.UseVisualStyleBackColor = true;
      // 
      // m_radLeftPhChamberTemp
      // 
      resources.ApplyResources(this.m_radLeftPhChamberTemp, "m_radLeftPhChamberTemp");
      this.m_radLeftPhChamberTemp.Name = "m_radLeftPhChamberTemp";
      this.m_radLeftPhChamberTemp.TabStop = true;
      this.m_radLeftPhChamberTemp.UseVisualStyleBackColor = true;
      // 
      // m_radLeftPhNoSetting
      // 
      resources.ApplyResources(this.m_radLeftPhNoSetting, "m_radLeftPhNoSetting");
      this.m_radLeftPhNoSetting.Name = "m_radLeftPhNoSetting";
      this.m_radLeftPhNoSetting.TabStop = true;
      this.m_radLeftPhNoSetting.UseVisualStyleBackColor = true;
      // 
      // m_PanelRightPreheater
      // 
      this.m_PanelRightPreheater.Controls.Add(this.m_radRightPhOff);
      this.m_PanelRightPreheater.Controls.Add(this.m_radRightPhChamberTemp);
      this.m_PanelRightPreheater.Controls.Add(this.m_radRightPhNoSetting);
      resources.ApplyResources(this.m_PanelRightPreheater, "m_PanelRightPreheater");
      this.m_PanelRightPreheater.Name = "m_PanelRightPreheater";
      // 
      // m_radRightPhOff
      // 
      resources.ApplyResources(this.m_radRightPhOff, "m_radRightPhOff");
      this.m_radRightPhOff.Name = "m_radRightPhOff";
      this.m_radRightPhOff.TabStop = true;
      this.m_radRightPhOff.UseVisualStyleBackColor = true;
      // 
      // m_radRightPhChamberTemp
      // 
      resources.ApplyResources(this.m_radRightPhChamberTemp, "m_radRightPhChamberTemp");
      this.m_radRightPhChamberTemp.Name = "m_radRightPhChamberTemp";
      this.m_radRightPhChamberTemp.TabStop = true;
      this.m_radRightPhChamberTemp.UseVisualStyleBackColor = true;
      // 
      // m_radRightPhNoSetting
      // 
      resources.ApplyResources(this.m_radRightPhNoSetting, "m_radRightPhNoSetting");
      this.m_radRightPhNoSetting.Name = "m_radRightPhNoSetting";
      this.m_radRightPhNoSetting.TabStop = true;
      this.m_radRightPhNoSetting.UseVisualStyleBackColor = true;
      // 
      // m_PanelValves
      // 
      resources.ApplyResources(this.m_PanelValves, "m_PanelValves");
      this.m_PanelValves.Controls.Add(this.m_PanelRightValve);
      this.m_PanelValves.Controls.Add(this.m_LabelTranslatedMethod);
      this.m_PanelValves.Controls.Add(this.m_LabelOriginalMehod);
      this.m_PanelValves.Controls.Add(this.m_ComboLeftValveTarget);
      this.m_PanelValves.Controls.Add(this.m_LabelLeftValve);
      this.m_PanelValves.Controls.Add(this.m_SeparatorValves);
      this.m_PanelValves.Name = "m_PanelValves";
      // 
      // m_LabelTranslatedMethod
      // 
      resources.ApplyResources(this.m_LabelTranslatedMethod, "m_LabelTranslatedMethod");
      this.m_LabelTranslatedMethod.Name = "m_LabelTranslatedMethod";
      // 
      // m_LabelOriginalMehod
      // 
      resources.ApplyResources(this.m_LabelOriginalMehod, "m_LabelOriginalMehod");
      this.m_LabelOriginalMehod.Name = "m_LabelOriginalMehod";
      // 
      // m_ComboLeftValveTarget
      // 
      this.m_ComboLeftValveTarget.DropDownStyle = ComboBoxStyle.DropDownList;
      this.m_ComboLeftValveTarget.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboLeftValveTarget, "m_ComboLeftValveTarget");
      this.m_ComboLeftValveTarget.Name = "m_ComboLeftValveTarget";
      this.m_ComboLeftValveTarget.SelectedIndexChanged += new EventHandler(this.ComboValveTarget_SelectedIndexChanged);
      // 
      // m_LabelLeftValve
      // 
      resources.ApplyResources(this.m_LabelLeftValve, "m_LabelLeftValve");
      this.m_LabelLeftValve.Name = "m_LabelLeftValve";
      // 
      // m_SeparatorValves
      // 
      this.m_SeparatorValves.BackColor = System.Drawing.Color.Transparent;
      this.m_SeparatorValves.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.m_SeparatorValves, "m_SeparatorValves");
      this.m_SeparatorValves.Name = "m_SeparatorValves";
      this.m_SeparatorValves.TabStop = false;
      // 
      // m_PanelRightValve
      // 
      resources.ApplyResources(this.m_PanelRightValve, "m_PanelRightValve");
      this.m_PanelRightValve.Controls.Add(this.m_ComboRightValveTarget);
      this.m_PanelRightValve.Controls.Add(this.m_LabelRightValve);
      this.m_PanelRightValve.Name = "m_PanelRightValve";
      // 
      // m_ComboRightValveTarget
      // 
      this.m_ComboRightValveTarget.DropDownStyle = ComboBoxStyle.DropDownList;
      this.m_ComboRightValveTarget.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboRightValveTarget, "m_ComboRightValveTarget");
      this.m_ComboRightValveTarget.Name = "m_ComboRightValveTarget";
      this.m_ComboRightValveTarget.SelectedIndexChanged += new EventHandler(this.ComboValveTarget_SelectedIndexChanged);
      // 
      // m_LabelRightValve
      // 
      resources.ApplyResources(this.m_LabelRightValve, "m_LabelRightValve");
      this.m_LabelRightValve.Name = "m_LabelRightValve";
      // 
      // TranslatePageUltimateVanquishCC
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.m_PanelValves);
      this.Controls.Add(this.m_PanelRightPreheater);
      this.Controls.Add(this.m_PanelLeftPreheater);
      this.Controls.Add(this.m_SeparatorRightPreheater);
      this.Controls.Add(this.m_SeparatorLeftPreheater);
      this.Name = "TranslatePageUltimateVanquishCC";
      this.m_PanelLeftPreheater.ResumeLayout(false);
      this.m_PanelLeftPreheater.PerformLayout();
      this.m_PanelRightPreheater.ResumeLayout(false);
      this.m_PanelRightPreheater.PerformLayout();
      this.m_PanelValves.ResumeLayout(false);
      this.m_PanelValves.PerformLayout();
      this.m_PanelRightValve.ResumeLayout(false);
      this.m_PanelRightValve.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
