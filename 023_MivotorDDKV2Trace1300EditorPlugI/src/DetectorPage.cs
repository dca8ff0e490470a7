/*
 * Builds a Windows Forms editor page for one detector channel, creating its controls from
 * whichever symbols the channel exposes. The constructor fills the signal, detector and gas-flow
 * panels. Initialize then attaches the page to its editor component and branches on the edit mode:
 * method mode gets the data-acquisition controls, device mode gets a channel editor. Page entry,
 * detector selection, the active checkbox and the PageEnabled and ShowPageInWizard setters all
 * lead to ActivateDeactivatePage, which enables or disables the controls and creates or removes
 * the Autozero step. Filament controls share mode state through fields that their registered
 * enable conditions read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties;

using Resources = Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    public partial class DetectorPage : UserControl, IInitPage, IGcPage, ISupportGcSubPages, ISupportIMEPageDefaults
    {
        /// <summary>
        /// Lower bound of the acquisition time range; it is used for the range label and the
        /// device-mode channel editor, while CheckAcqOffTime compares only against MaxAcqTime.
        /// </summary>
        const double MinAcqTime = 0;                           // [min]
        const double MaxAcqTime = 999.99;                      // [min]
        /// <summary>
        /// Suffix that marks the on/off symbol of a controlled property, as in "TempCtrl" or
        /// "AirFlowCtrl"; FillGasFlowControlPanel also uses it to tell control entries from nominal
        /// entries.
        /// </summary>
        private const string ConstStringCtrl = "Ctrl";

        /// <summary>
        /// Autozero step in the edited method; it is null while none exists. ActivateDeactivatePage
        /// and PageValidationEvent create it, and ActivateDeactivatePage removes it again.
        /// </summary>
        ISymbolStep m_AutozeroStep = null;
        DataAcquisitionComponent m_DacComp = null;
        IDetector m_Detector = null;
        IChannelEditor m_Editor;
        IEditorComponent m_EditorComponent;
        /// <summary>
        /// The channel's "Autozero" child symbol, looked up in Initialize and used whenever an
        /// Autozero step has to be created.
        /// </summary>
        private ISymbol m_AutoZeroCmd = null;
        readonly IChannel m_Channel;
        readonly Trace1300PlugIn m_BrimerelGCPlugIn;
        readonly IEditorPlugIn m_PlugIn;
        readonly Trace1300DetectorType m_DetectorType;
        private readonly ISupportIMEPageDefaults m_TimedEventsPageHelper;
        /// <summary>
        /// Checkbox control of the "Filament" property; the filament temperature and mode controls
        /// are hosted in its panel and follow its checked state.
        /// </summary>
        private ControlledPropertyControl m_FilamentOnCtrl;
        /// <summary>
        /// Sub-pages that receive the PageEnabled and ShowPageInWizard values; AddSubPages keeps
        /// entries unique.
        /// </summary>
        private readonly List<IGcPage> m_SubPages;
        /// <summary>
        /// Set while filling the detector panel so that the later "H2DelayTime" control can be
        /// nested inside it.
        /// </summary>
        private ControlledPropertyControl m_H2DelayCtrl = null;
        /// <summary>
        /// Holds the "BeadPower" control, which receives the "BeadCurrent" control in the same way.
        /// </summary>
        private ControlledPropertyControl m_SourceCtrl = null;
        private IPage m_Page;

        private LegalValuesPropertyControl m_FilamentTempModeCtrl;
        /// <summary>
        /// Data type of the "ConstFilamentTemp" symbol; its discrete values map a mode control
        /// value to constant or non-constant filament temperature mode.
        /// </summary>
        private ITypeNumeric m_FilamentTempModeType;
        /// <summary>
        /// Null while the mode is unknown, true for constant mode, false otherwise; the enable
        /// conditions on the filament and mode controls read it.
        /// </summary>
        private bool? m_ConstFilamentTempModeActivated = null;
        /// <summary>
        /// Controls that CheckActivationOfAllFilamentControls enables or disables together from the
        /// filament checkbox state.
        /// </summary>
        private readonly List<Control> m_FilamentRelatedControls;
        private IEditMethod m_EditMethod;

        private SimpleNumericPropertyControl m_ReferenceCurrent = null;
        private SimpleNumericPropertyControl m_PulseAmplitude = null;
        private SimpleNumericPropertyControl m_PulseWidth = null;
        /// <summary>
        /// Pairs of symbol names: an even index holds the on/off symbol and the next index holds
        /// its nominal-value name in underscore form.
        /// </summary>
        private readonly string[] m_GasFlowProperties;

        /// <summary>
        /// The order below matters: designer controls must exist before any panel is filled, and
        /// the gas property table must be set before FillGasFlowControlPanel reads it.
        /// </summary>
        public DetectorPage(IChannel channel, Trace1300DetectorType detType, Trace1300PlugIn plugIn, IEditorPlugIn editorPlugIn, ISupportIMEPageDefaults timedEventsPageHelper)
        {
            InitializeComponent();

            m_AutozeroStep = null;
            m_Channel = channel;
            m_BrimerelGCPlugIn = plugIn;
            m_PlugIn = editorPlugIn;
            m_DetectorType = detType;
            m_TimedEventsPageHelper = timedEventsPageHelper;
            m_SubPages = new List<IGcPage>();
            m_FilamentRelatedControls = new List<Control>(4);
            // Passing false keeps the first child, the designer's separator line, so that the
            // panel keeps its headline.
            ClearPanel(m_GasSettingsFlowPanel, false);

            m_GasFlowProperties = new[] 
                {
                    "AirFlowCtrl", "AirFlow_Nominal", // type 0
                    "MakeupFlowCtrl", "MakeupFlow_Nominal", // type 1
                    "RefFlowCtrl", "RefFlow_Nominal", // type 2
                    "H2FlowCtrl", "H2Flow_Nominal", // type 3
                    "SheathGasFlowCtrl", "SheathGasFlow_Nominal", // type 4
                    "Gas1FlowCtrl", "Gas1Flow_Nominal", // type 5
                    "Gas2FlowCtrl", "Gas2Flow_Nominal", // type 6
                    "Gas3FlowCtrl", "Gas3Flow_Nominal" // type 7
                };
            
            CreateControls();

            // Only detector types other than None and Generic get gas-flow controls; for those two
            // the whole gas panel leaves the table layout.
            if (detType != Trace1300DetectorType.None && detType != Trace1300DetectorType.Generic)
            {
                FillGasFlowControlPanel();
            }
            else
            {
                m_TableLayoutPanel.Controls.Remove(m_GasSettingsFlowPanel);
            }
        }

        /// <summary>
        /// Must run after construction, because the handlers and the acquisition and channel
        /// editors depend on the page, its component and the edit method supplied here.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Set Help Topic
            var helpSupport = page as IPageHelpSupport;
            if (helpSupport != null)
            {
                helpSupport.TopicId = HelpTopicId.DetectorPage;
            }

            m_EditorComponent = page.Component;
            m_Page = page;
            m_EditorComponent.PageEnterEvent += PageEnterEvent;
            m_EditorComponent.PageValidationEvent += PageValidationEvent;
            page.Component.DeviceViewSessionEnterEvent += SessionEnterEvent;
            m_EditMethod = editMethod;

            m_AutoZeroCmd = m_Channel.Child("Autozero");

            // In method mode the channel is registered as a detector, starting unselected, and
            // selection changes then drive page activation. An Autozero step that is already in
            // the method is picked up instead of a new one being created.
            if (editMethod.Mode == EditMode.Method)
            {
                m_Detector = m_PlugIn.System.DataAcquisition.Detectors.Add(m_Channel, true);
                m_Detector.Selected = false;
                m_Detector.SelectedChanged += DetectorSelectionChanged;
                InitDataAcqPanel();

                AdvancedControlsHelper.TryToGetSymbolStep(m_AutoZeroCmd, editMethod, out m_AutozeroStep);
            }

            // In device mode no acquisition on/off times are shown, so that panel is removed. The
            // channel editor and an Autozero step are created at once.
            if (editMethod.Mode == EditMode.Device)
            {
                m_SignalPanel.Controls.Remove(m_AcqParamPanel);
                CreateChannelEditor();
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent);
            }
        }

        /// <summary>
        /// Alignment runs last because it measures the labels of the controls that the two fill
        /// calls just added.
        /// </summary>
        private void CreateControls()
        {
            m_SignalPanel.Controls.Add(m_AcqParamPanel);
            FillSignalPanel();
            FillDetectorPanel();

            new AdvancedControlsLayoutManager().AlignControlsAccordingToLabels(m_TableLayoutPanel);
        }

        /// <summary>
        /// Walks the property pairs and adds one control for each gas whose on/off symbol exists on
        /// the channel. If the nominal symbol exists too, the control also gets a value field. If
        /// no gas has a nominal value, the panel is halved, and if only the headline is left, the
        /// panel is emptied.
        /// </summary>
        private void FillGasFlowControlPanel()
        {
            try
            {
                ClearPanel(m_GasSettingsFlowPanel, false);
                Control ctrl;
                bool flowRateSet = false;
                // The loop stops before the last entry because each match also reads the following
                // entry as its nominal name.
                for (int i = 0; i < m_GasFlowProperties.Length - 1; i++)
                {
                    // Only even entries contain "Ctrl", so odd nominal entries are skipped here,
                    // as are gases whose control symbol is missing or not numeric.
                    if (m_GasFlowProperties[i].Contains(ConstStringCtrl) && (m_Channel.Child(m_GasFlowProperties[i]) as INumericProperty) != null)
                    {
                        string nominal = m_GasFlowProperties[i + 1];

                        if (!string.IsNullOrEmpty(nominal))
                        {                                            
                            // "_7." => Convert from a form as inserted in the EditorDescription (e.g.: _7_Nominal) to a generalized form _7.Nominal
                            // to find the preceding identifier of the symbol name 
                            nominal = nominal.Replace('_', '.');
                            if ((m_Channel.Child(nominal)) as INumericProperty != null)
                            {
                                // Labels come from the unconverted names, such as "AirFlowCtrl"
                                // and "AirFlow_Nominal", because resource keys keep the underscore
                                // form.
                                ctrl = AdvancedControlFactory.CreateControlledPropertyControl(
                                    m_Channel,
                                    m_GasFlowProperties[i],
                                    nominal,
                                    FormatResourceString(m_GasFlowProperties[i]),
                                    FormatResourceString(m_GasFlowProperties[i + 1]));
                                // Records that at least one gas has a value field, which keeps the
                                // panel at full width.
                                flowRateSet = true;
                            }
                            else
                            {
                                ctrl = AdvancedControlFactory.CreateControlledPropertyControl(
                                    m_Channel,
                                    m_GasFlowProperties[i],
                                    FormatResourceString(m_GasFlowProperties[i])
                                    );
                            }

                            if (ctrl != null)
                            {
                                m_GasSettingsFlowPanel.Controls.Add(ctrl);
                            }
                        }
                    }
                }

                if (!flowRateSet)
                {
                    // Make panel half with to support one line only!
                    m_sepLineGasSettings.Width /= 2; 
                    m_GasSettingsFlowPanel.Width /= 2;
                }
                
                // The separator line counts as one child, so fewer than two means no gas control
                // was added; the separator is then removed as well.
                if (m_GasSettingsFlowPanel.Controls.Count < 2)
                {
                    ClearPanel(m_GasSettingsFlowPanel, true);
                }

                new AdvancedControlsLayoutManager().AlignControlsAccordingToLabels(m_GasSettingsFlowPanel);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Entering a device view session refreshes the page the same way as entering it; the null
        /// args are not read by PageEnterEvent.
        /// </summary>
        private void SessionEnterEvent(object sender, SessionEventArgs e)
        {
            PageEnterEvent(sender, null);
        }

        /// <summary>
        /// Device mode always activates the channel editor. Method mode enables the page only if
        /// the method already contains steps for this channel. Filament controls are then
        /// re-evaluated when a filament checkbox exists.
        /// </summary>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (m_EditorComponent.EditMethod.Mode == EditMode.Device)
            {
                m_Editor.Activated = true;
                // The defaults button stays visible unless the plugin asks to hide it.
                btnSetDefaultValues.Visible = m_BrimerelGCPlugIn.HidePageSetDefaultsButtons == false;
            }
            else
            {
                var flag = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(m_Channel, m_EditorComponent.EditMethod);
                ActivateDeactivatePage(flag);
            }

            if (m_FilamentOnCtrl != null)
            {
                CheckActivationOfAllFilamentControls(sender, e);
            }
        }

        /// <summary>
        /// On validation a checked active checkbox guarantees an Autozero step, even if none was
        /// created earlier.
        /// </summary>
        private void PageValidationEvent(object sender, PageValidationArgs e)
        {
            if (m_AutozeroStep == null && checkBoDetectorActive.CheckState == CheckState.Checked)
            {
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent);
            }
        }

        /// <summary>
        /// Creates one control for each entry of DetectorPropertyList whose symbol the factory can
        /// build, and adds it to the panel unless it is nested in a parent checkbox control.
        /// Because the list is walked in order, parent entries such as "H2Delay", "BeadPower" and
        /// "Filament" must come before their dependents. If no control is added, the whole panel is
        /// emptied.
        /// </summary>
        private void FillDetectorPanel()
        {
            try
            {
                m_DetectorPanel.SuspendLayout();

                int propertyCount = 0;
                foreach (var prop in DetectorProperties.DetectorPropertyList)
                {
                    bool relocateControl = false;
                    Control ctrl = null;

                    switch (prop.PropClass)
                    {
                        // Controlled temperature: the on/off symbol name is derived from the
                        // property name, and the nominal value is its ".Nominal" child.
                        case PropertyControlClass.TempCtrl:
                            // "Temperature"
                            if (!prop.PropName.Contains("DetTemp"))
                            {
                                // The FPD detector reads "Temperature" with its own label keys;
                                // the symbols are the same as in the generic branch below.
                                if (string.Compare(prop.PropName, "Temperature", StringComparison.InvariantCulture) == 0 && m_DetectorType == Trace1300DetectorType.FPD)
                                { //Force the Temperature Control to TempCtrl as Default
                                  //Configure FPD "Temperature" as "TempCtrl"
                                    ctrl = AdvancedControlFactory.CreateControlledPropertyControl(
                                                                       m_Channel, "TempCtrl", "Temperature.Nominal",
                                                                       GetResourceString("FPDTemperatureCtrl"), GetResourceString("FPDTemperature"));
                                }
                                else
                                {
                                    // Worked example: "Temperature" gives "Temp" + "Ctrl" =
                                    // "TempCtrl" and "Temperature.Nominal".
                                    ctrl = AdvancedControlFactory.CreateControlledPropertyControl(
                                                                    m_Channel, prop.PropName.Substring(0, 4) + ConstStringCtrl, prop.PropName + ".Nominal",
                                                                    GetResourceString(prop.PropName + ConstStringCtrl), GetResourceString(prop.PropName));
                                }
                            }
                            else
                            {   
                                // Worked example: "DetTemp" gives its first seven characters +
                                // "Ctrl" = "DetTempCtrl" and "DetTemp.Nominal".
                                ctrl = AdvancedControlFactory.CreateControlledPropertyControl(
                                                                  m_Channel, prop.PropName.Substring(0, 7) + ConstStringCtrl, prop.PropName + ".Nominal",
                                                                  GetResourceString(prop.PropName + ConstStringCtrl), GetResourceString(prop.PropName));
                            }
                            break;
                        case PropertyControlClass.SimpleEdit:
                            // Resource keys use underscores, so a dotted name such as "A.B" is
                            // looked up as "A_B".
                            string propertyShiftedName = prop.PropName.Contains(".") ? prop.PropName.Replace('.', '_') : prop.PropName;
                            ctrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, prop.PropName, GetResourceString(propertyShiftedName));
                            break;
                        // Plain two-state checkbox; the third, indeterminate state is turned off.
                        case PropertyControlClass.CheckBox:
                            ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Channel, prop.PropName, GetResourceString(prop.PropName));
                            if (ctrl != null)
                            {
                                ((ControlledPropertyControl)ctrl).ThreeState = false;
                            }

                            break;
                        // Like CheckBox, but it also shows a help bubble with the symbol's help
                        // text and range.
                        case PropertyControlClass.SimpleCheckBox:
                            ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Channel, prop.PropName, GetResourceString(prop.PropName));
                            if (ctrl != null)
                            {
                                ((ControlledPropertyControl)ctrl).ThreeState = false;
                                AddHelpHandler(ctrl, prop.PropName);
                            }

                            break;
                        case PropertyControlClass.LegalValues:
                            // "ConstFilamentTemp" gets no panel slot of its own (ctrl stays null).
                            // Its mode control and the temperature inputs are hosted inside the
                            // filament checkbox panel, each enabled by the mode and the filament
                            // state.
                            if (string.Compare(prop.PropName, "ConstFilamentTemp", StringComparison.InvariantCulture) == 0)
                            {
                                m_FilamentTempModeCtrl = AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel,
                                                                                                                 prop.
                                                                                                                     PropName,
                                                                                                                 GetResourceString(
                                                                                                                     prop.
                                                                                                                         PropName));
                                if (m_FilamentTempModeCtrl != null)
                                {
                                    // update the The variable m_FilamentTempModeType for proper check.
                                    var symbol = m_Channel.Child("ConstFilamentTemp") as INumericProperty;
                                    if (symbol != null)
                                    {
                                        m_FilamentTempModeType = symbol.DataType;
                                    }

                                    // !!! Here "else-if" alternate is not applicable, because we put Constant state FilamentTemperatureCtrl and 
                                    //     non-Constant SPP mode FilamentTemperatureCtrl on top of one another. Please keep it to "if" because
                                    //     otherwise there is no possibility to switch between Const and Non-const (SPP) mode! 
                                    if (m_FilamentOnCtrl != null)
                                    {
                                        m_FilamentOnCtrl.AddControlsOnlyToPanel(new List<Control> { m_FilamentTempModeCtrl });
                                        m_FilamentRelatedControls.Add(m_FilamentTempModeCtrl);
                                        // The mode selector is enabled only while the filament
                                        // checkbox is checked.
                                        m_FilamentOnCtrl.AddEnableCondition(IsFilamentCtrlChecked, new List<Control> { m_FilamentTempModeCtrl });
                                        m_FilamentOnCtrl.AttachToCheckChanged(CheckActivationOfAllFilamentControls);
                                    }

                                    SimpleNumericPropertyControl fpfilTempNorm =
                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel,
                                        "FilamentTemperature.Nominal", GetResourceString("FilamentTemperature_Nominal"));
                                    // The nominal temperature is enabled only in constant mode.
                                    // The condition also refreshes the shared mode field from the
                                    // selector value it receives.
                                    m_FilamentTempModeCtrl.AddEnableCondition(
                                        item =>
                                        {
                                            UpdateActiveFilamentTemperatureMode(item);
                                            return m_ConstFilamentTempModeActivated.HasValue && m_ConstFilamentTempModeActivated.Value;
                                        },
                                        new List<Control> { fpfilTempNorm });

                                    if (m_FilamentOnCtrl != null && fpfilTempNorm != null)
                                    {
                                        m_FilamentOnCtrl.AddControlsOnlyToPanel(new List<Control> { fpfilTempNorm });
                                        // Combined condition: constant mode and filament switched
                                        // on.
                                        m_FilamentOnCtrl.AddEnableCondition(value => m_ConstFilamentTempModeActivated.HasValue &&
                                                                                    m_ConstFilamentTempModeActivated.Value &&
                                                                                    IsFilamentCtrlChecked(value),
                                            new List<Control> { fpfilTempNorm });
                                        m_FilamentRelatedControls.Add(fpfilTempNorm);
                                    }

                                    // Voltage and upper-limit controls that are enabled in
                                    // non-constant mode.
                                    var spFpfilTempTriple = new List<Control>(2);
                                    SimpleNumericPropertyControl fpfilTempCtrl =
                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel,
                                                                                                  "FilamentVoltage",
                                                                                                  GetResourceString(
                                                                                                      "FilamentVoltage"));
                                    if (fpfilTempCtrl != null)
                                    {
                                        spFpfilTempTriple.Add(fpfilTempCtrl);
                                        m_FilamentRelatedControls.Add(fpfilTempCtrl);
                                    }

                                    fpfilTempCtrl =
                                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel,
                                                                                                  "FilamentTemperature.UpperLimit",
                                                                                                  GetResourceString(
                                                                                                      "FilamentTemperature_UpperLimit"));
                                    if (fpfilTempCtrl != null)
                                    {
                                        spFpfilTempTriple.Add(fpfilTempCtrl);
                                        m_FilamentRelatedControls.Add(fpfilTempCtrl);
                                    }

                                    // Mirror of the constant-mode condition: enabled only when the
                                    // mode is known and is not constant.
                                    m_FilamentTempModeCtrl.AddEnableCondition(
                                        item =>
                                        {
                                            UpdateActiveFilamentTemperatureMode(item);
                                            return m_ConstFilamentTempModeActivated.HasValue && !m_ConstFilamentTempModeActivated.Value;
                                        },
                                        spFpfilTempTriple);

                                    if (m_FilamentOnCtrl != null && (spFpfilTempTriple.Count) > 0)
                                    {
                                        m_FilamentOnCtrl.AddControlsOnlyToPanel(spFpfilTempTriple);
                                        m_FilamentOnCtrl.AddEnableCondition(
                                            value => m_ConstFilamentTempModeActivated.HasValue &&
                                                     !m_ConstFilamentTempModeActivated.Value &&
                                                     IsFilamentCtrlChecked(value), spFpfilTempTriple);
                                    }

                                }
                            }
                            else
                            {
                                ctrl = AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel, prop.PropName,
                                                                                               GetResourceString(
                                                                                                   prop.PropName));
                            }

                            break;
                    }

                    if (ctrl != null)
                    {
                        prop.AddControl(ctrl);
                    }

                    // The string comparisons below are ordinal and case-sensitive. They remember
                    // parent controls and nest dependents into them, and a nested control then
                    // skips the panel add further down.
                    if (string.Compare("H2Delay", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null)
                    {
                        m_H2DelayCtrl = ctrl as ControlledPropertyControl;
                    }
                    if (string.Compare("BeadPower", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null)
                    {
                        m_SourceCtrl = ctrl as ControlledPropertyControl;
                    }

                    if (string.Compare("Filament", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null)
                    {
                        m_FilamentOnCtrl = ctrl as ControlledPropertyControl;
                    }

                    if (string.Compare("FilamentTemperature", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null)
                    {
                        m_FilamentRelatedControls.Add(ctrl);
                        // "FilamentTemperature" is nested in the filament checkbox and listed for
                        // group enabling; it relies on "Filament" coming earlier in the list.
                        m_FilamentOnCtrl.AddControl(ctrl);
                    }

                    if (string.Compare("H2DelayTime", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null && m_H2DelayCtrl != null)
                    {
                        m_H2DelayCtrl.AddControl(ctrl);
                        relocateControl = true;
                    }

                    if (string.Compare("BeadCurrent", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null && m_SourceCtrl != null)
                    {
                        m_SourceCtrl.AddControl(ctrl);
                        relocateControl = true;
                    }

                    if (ctrl != null)
                    {
                        propertyCount++;
                        if (!relocateControl)
                        {
                            m_DetectorPanel.Controls.Add(ctrl);
                        }
                    }

                    // When a "RefCurrent" control exists, an ECD defaults button is placed in
                    // column 1 of row 2 of the table, beside the detector panel in column 0.
                    if (string.Compare("RefCurrent", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null)
                    {
                        m_ReferenceCurrent = ctrl as SimpleNumericPropertyControl;
                        propertyCount++;
                        m_TableLayoutPanel.Controls.Add(AddECDDefaultButton(), 1, 2);
                    }
                    if (string.Compare("PulseAmplitude", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null)
                    {
                        m_PulseAmplitude = ctrl as SimpleNumericPropertyControl;
                    }
                    if (string.Compare("PulseWidth", prop.PropName, StringComparison.InvariantCulture) == 0 && ctrl != null)
                    {
                        m_PulseWidth = ctrl as SimpleNumericPropertyControl;
                    }
                }

                // If no property produced a control, everything is removed, headline included.
                if (propertyCount == 0)
                {
                    ClearPanel(m_DetectorPanel, true);
                }

                m_DetectorPanel.ResumeLayout(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Attaches an icon presenter that shows the symbol's help text together with its range as
        /// a bubble. Nothing is attached if the control or the symbol is missing.
        /// </summary>
        private void AddHelpHandler(Control userControl, string propertyName)
        {
            var symbol = m_Channel.Child(propertyName);
            if (userControl != null && symbol != null)
            {
                var symbolErrorPresenter = new IconErrorPresenter(userControl, null);
                symbolErrorPresenter.HelpText = symbol.GetHelpTextWithRange();
                symbolErrorPresenter.ShowHelpBubble = true;
            }
        }

        /// <summary>
        /// Builds the ECD defaults button with a tooltip. It only grows when auto-sized, and the
        /// caller places it in the table.
        /// </summary>
        private Control AddECDDefaultButton()
        {
            Button btn = new Button();
            btn.AutoSize = true;
            btn.AutoSizeMode = AutoSizeMode.GrowOnly;
            btn.Text = DetectorLabels.ECDDefaultValueButton;
            btn.Click += ButtonEcdDefaultOnClick;
            btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btn.Margin = new Padding(9, 3, 3, 5);

            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(btn, DetectorLabels.ECDDefaultValueTooltip);

            return btn;
        }

        /// <summary>
        /// Writes fixed defaults straight into the symbol values: reference current 0.5, pulse
        /// amplitude 50.0, pulse width 1.0.
        /// </summary>
        private void ButtonEcdDefaultOnClick(object sender, EventArgs eventArgs)
        {
            m_ReferenceCurrent.GetSymbolValue().Value = 0.5;
            m_PulseAmplitude.GetSymbolValue().Value = 50.0;
            m_PulseWidth.GetSymbolValue().Value = 1.0;
        }

        /// <summary>
        /// Adds signal controls in display order: collection rate, then signal source, range, gain
        /// and polarity, each only when its symbol exists. The collection rate control is requested
        /// without a prior symbol check and is added only if the factory returns a control.
        /// </summary>
        private void FillSignalPanel()
        {
            try
            {
                // Data Collection Rate
                var dataCollectionRateCtrl = AdvancedControlFactory.CreateLegalValuesPropertyWithRangeLabelControl(
                    m_Channel, "Data_Collection_Rate", Resources.DataCollectionRate);
                if (dataCollectionRateCtrl != null)
                {
                    m_SignalPanel.Controls.Add(dataCollectionRateCtrl);
                }

                // Signal Source
                if (m_Channel.Child("SignalSource") != null)
                {
                    var signalSourceCtrl = AdvancedControlFactory.CreateLegalValuesPropertyWithRangeLabelControl(
                        m_Channel, "SignalSource", Resources.SignalSource);
                    if (signalSourceCtrl != null)
                    {
                        m_SignalPanel.Controls.Add(signalSourceCtrl);
                    }
                }

                // Range
                if (m_Channel.Child("Range") != null)
                {
                    var rangeCtrl = AdvancedControlFactory.CreateLegalValuesPropertyWithRangeLabelControl(
                        m_Channel, "Range", Resources.Range);
                    if (rangeCtrl != null)
                    {
                        m_SignalPanel.Controls.Add(rangeCtrl);
                    }
                }

                // Gain
                if (m_Channel.Child("Gain") != null)
                {
                    var gainCtrl = AdvancedControlFactory.CreateLegalValuesPropertyWithRangeLabelControl(
                        m_Channel, "Gain", Resources.Gain);
                    if (gainCtrl != null)
                    {
                        m_SignalPanel.Controls.Add(gainCtrl);
                    }
                }

                // Polarity
                if (m_Channel.Child("Polarity") != null)
                {
                    var polarityCtrl = AdvancedControlFactory.CreateLegalValuesPropertyWithRangeLabelControl(
                        m_Channel, "Polarity", Resources.Polarity);
                    if (polarityCtrl != null)
                    {
                        m_SignalPanel.Controls.Add(polarityCtrl);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the range label with both bounds formatted F3, for example 0.000 and 999.990. On
        /// its first call it creates the acquisition component and hooks the textbox and checkbox
        /// events; the null check on m_DacComp keeps the hooks from being attached twice.
        /// </summary>
        private void InitDataAcqPanel()
        {
            RangeLabelAcqOff.Text = String.Format(Resources.LabelMinutesRange,
                                      AdvancedControlsHelper.ConvertToString("F3", MinAcqTime), AdvancedControlsHelper.ConvertToString("F3", MaxAcqTime), Resources.UnitMinutes);

            if (m_DacComp == null)
            {
                IChannelDescription rc = m_PlugIn.System.DataAcquisition.CreateChannelDescription(m_Detector.Symbol);

                // The channel starts deactivated; the active checkbox owned by the acquisition
                // component switches it.
                rc.InitiallyActivated = false;

                m_DacComp = new DataAcquisitionComponent(m_EditorComponent, rc, teboAcqOn, teboAcqOff, checkBoDetectorActive);

                // Shares the component's editor with PageEnterEvent, which activates it in device
                // mode.
                m_Editor = m_DacComp.Editor;

                // activate "AcqOff" TB only if "detector active" is checked
                teboAcqOff.TextChanged += AcqOffTime_Changed;
                checkBoDetectorActive.CheckedChanged += CheckBoDetectorActiveCheckedChanged;

                // check for plausibility of AcqOff value
                teboAcqOff.Validated += TeboAcqOffValidated;
                teboAcqOff.Validating += TeboAcqOffValidating;
            }

            m_AcqParamPanel.Visible = m_AcqParamPanel.Enabled = true;
        }

        /// <summary>
        /// Returns true when the detector is inactive, or when the off time parses in the current
        /// culture and is at most MaxAcqTime; for example, "12.5" under an invariant-style culture
        /// is valid, while "1000" sets an error on the textbox and returns false.
        /// </summary>
        private bool CheckAcqOffTime()
        {
            // if "off"-time is not empty it must be a valid value
            if (!checkBoDetectorActive.Checked)
            {
                // clear old error message and return true, as "off"-Time has no value
                m_ErrorProvider.Clear();
                return true;
            }

            float acquisitionOffTimeValue;
            //
            // if deactivation time is not empty it must be a valid value
            if (Single.TryParse(teboAcqOff.Text, System.Globalization.NumberStyles.Number, CultureInfo.CurrentCulture, out acquisitionOffTimeValue))
            {
                if (acquisitionOffTimeValue <= MaxAcqTime)
                {
                    // clear old error message
                    m_ErrorProvider.Clear();
                    return true;
                }
            }
            m_ErrorProvider.SetError(teboAcqOff, String.Format(Resources.ErrInvalidAcqOffTime, AdvancedControlsHelper.ConvertToString("F3", MaxAcqTime)));
            return false;
        }

        /// <summary>
        /// Central switch for enabling the page. When deactivating with a device view session open,
        /// it removes the Autozero step. A reference to a removed step is dropped, and activating
        /// creates the step again. It then pushes the state to sub-pages, all panel controls except
        /// the acquisition panel, the editor component and the detector panel, and finally
        /// refreshes the detector type label.
        /// </summary>
        private void ActivateDeactivatePage(bool state)
        {
            if (m_AutozeroStep != null
                && !m_AutozeroStep.Removed
                && !state
                && m_EditorComponent.EditMethod.IsDeviceViewSessionOpen)
            {
                m_AutozeroStep.Remove();
                m_AutozeroStep = null;
            }
            if (m_AutozeroStep != null
                && m_AutozeroStep.Removed)
            {
                m_AutozeroStep = null;
            }
            if (m_AutozeroStep == null
                && state)
            {
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent);
            }

            if (m_SubPages != null)
            {
                m_SubPages.ForEach(elem => elem.PageEnabled = state);
            }
            // Signal Panel
            foreach (var ctrl in m_SignalPanel.Controls)
            {
                // The acquisition panel is recognized by its Name, so that its own checkbox stays
                // usable and can re-enable the page.
                if (((Control)ctrl).Name != m_AcqParamPanel.Name)
                {
                    ((Control)ctrl).Enabled = state;
                }
            }

            foreach (var ctrl in m_DetectorPanel.Controls)
            {
                ((Control)ctrl).Enabled = state;
            }

            foreach (var ctrl in m_GasSettingsFlowPanel.Controls)
            {
                ((Control)ctrl).Enabled = state;
            }

            m_EditorComponent.Enabled = state;
            m_DetectorPanel.Enabled = state;

            // The label text comes from the detector type's enum name used as a resource key.
            laActiveDetectorType.Text = DetectorLabels.ResourceManager.GetString(m_DetectorType.ToString());
        }

        /// <summary>
        /// Device-mode only: builds a channel editor bound to the AcqOn and AcqOff commands and
        /// limited to 0 to 999.99 minutes. It is created once and starts inactive until
        /// PageEnterEvent activates it.
        /// </summary>
        private void CreateChannelEditor()
        {
            var ac = m_Channel.Child("AcqOn") as ICommand;
            var rc = m_Channel.Child("AcqOff") as ICommand;
            var timeRange = new MethodTimeRange(MethodTime.FromMinutes(MinAcqTime), MethodTime.FromMinutes(MaxAcqTime));
            IChannelDescription channelDescription = m_EditorComponent.SystemComponent.DataAcquisition.CreateChannelDescription(m_Channel, ac, rc, timeRange);
            if (m_Editor == null)
            {
                channelDescription.InitiallyActivated = false;

                m_Editor = channelDescription.CreateChannelEditor(m_EditorComponent);
                m_Editor.Activated = false;
            }
        }

        /// <summary>
        /// Removes children from the end until the minimum is reached, so the first child, the
        /// headline, survives when deleteHeadlineToo is false; for example, 5 children with false
        /// leaves 1.
        /// </summary>
        private static void ClearPanel(Control c, bool deleteHeadlineToo)
        {
            int minCount = deleteHeadlineToo ? 0 : 1;
            while (c.Controls.Count > minCount)
            {
                c.Controls.RemoveAt(c.Controls.Count - 1);
            }
        }

        private string GetResourceString(string itemName)
        {
            return DetectorLabels.ResourceManager.GetString(itemName);
        }

        /// <summary>
        /// For gas 1 to 3 labels, the resource string is a format string whose placeholder receives
        /// the gas type read from the matching "GasNGasType" symbol. Worked example: "Gas2FlowCtrl"
        /// reads "Gas2GasType", and a value of 2 formats as Nitrogen. Without that symbol or value,
        /// the string stays unformatted.
        /// </summary>
        private string FormatResourceString(string itemName)
        {
            var desc = GetResourceString(itemName);
            if (itemName.StartsWith("Gas1") || 
                itemName.StartsWith("Gas2") || 
                itemName.StartsWith("Gas3"))
            {
                var sym = itemName.Substring(0, 4) + "GasType";

                var gasTypeSymbol = m_Channel.Child(sym) as INumericProperty;
                if (gasTypeSymbol != null)
                {
                    if (gasTypeSymbol.Value != null)
                    {
                        desc = string.Format(desc, (GasType)gasTypeSymbol.Value.Value);
                    }
                }
            }

            return desc;
        }

        /// <summary>
        /// Looks up d among the mode type's discrete values: a found entry whose Value is above 0.5
        /// means constant mode, any other found entry means non-constant mode, and no match, or no
        /// type, means unknown (null).
        /// </summary>
        void UpdateActiveFilamentTemperatureMode(double d)
        {
            var dv = m_FilamentTempModeType == null ? null : m_FilamentTempModeType.DiscreteValues.Find(d);
            if (dv != null)
            {
                m_ConstFilamentTempModeActivated = (dv.Value > 0.5);
            }
            else
            {
                m_ConstFilamentTempModeActivated = null;
            }
        }

        /// <summary>
        /// Numeric checkbox values above 0.5 count as checked, so 1 is on and 0 is off.
        /// </summary>
        private bool IsFilamentCtrlChecked(double val)
        {
            return val > 0.5;
        }


        [SuppressMessage("Microsoft.Performance", "CC0091")]
        private void CheckBoDetectorActiveCheckedChanged(object sender, EventArgs e)
        {
            // Only a fully checked state activates the page; unchecked and indeterminate both
            // deactivate it.
            ActivateDeactivatePage(checkBoDetectorActive.CheckState == CheckState.Checked);
        }

        /// <summary>
        /// Re-validates while typing, but only while the detector is active, because an inactive
        /// detector needs no off time.
        /// </summary>
        private void AcqOffTime_Changed(object sender, EventArgs e)
        {
            if (!checkBoDetectorActive.Checked)
            {
                return;
            }

            CheckAcqOffTime();
        }

        private void TeboAcqOffValidated(object sender, EventArgs e)
        {
            m_ErrorProvider.Clear();
        }

        private void TeboAcqOffValidating(object sender, CancelEventArgs e)
        {
            // Cancelling keeps focus in the textbox until the off time is valid.
            e.Cancel = !CheckAcqOffTime();
        }

        /// <summary>
        /// In method mode the page follows the detector's selection in the data acquisition.
        /// </summary>
        private void DetectorSelectionChanged(object sender, EventArgs e)
        {
            if (m_EditorComponent.EditMethod != null && m_EditorComponent.EditMethod.Mode == EditMode.Method)
            {
                ActivateDeactivatePage(m_Detector.Selected);
            }
        }

        /// <summary>
        /// Enables each filament-related control from the filament checkbox. The change is passed
        /// to the editor component with default values in device mode, or in method mode once the
        /// method has been modified.
        /// </summary>
        private void CheckActivationOfAllFilamentControls(object sender, EventArgs e)
        {
            var useDefaultVals =
                (m_EditMethod.Modified && m_EditMethod.Mode == EditMode.Method) || m_EditMethod.Mode == EditMode.Device;

            foreach (var ctrl in m_FilamentRelatedControls)
            {
                ctrl.Enabled = m_FilamentOnCtrl.CheckState == CheckState.Checked;
                var c = ctrl as ISupportEditorComponent;
                if (c != null)
                {
                    c.EditorComponent.SetEnabled(ctrl.Enabled, useDefaultVals);
                }
            }
        }

        #region Inner classes

        /// <summary>
        /// Picks which factory method and which nesting rules FillDetectorPanel applies to a
        /// property.
        /// </summary>
        internal enum PropertyControlClass
        {
            SimpleEdit, CheckBox, LegalValues, TempCtrl, SimpleCheckBox
        }

        internal static class DetectorProperties
        {
            public const string Autozero = "Autozero";

            /// <summary>
            /// Order is significant: each parent entry must precede the entries that
            /// FillDetectorPanel nests into it.
            /// </summary>
            public static PropDef[] DetectorPropertyList = new[]
            { 
                new PropDef(PropertyControlClass.TempCtrl, "Temperature"),
                new PropDef(PropertyControlClass.TempCtrl, "DetTemp"),
                new PropDef(PropertyControlClass.SimpleCheckBox, "Flame"),
                new PropDef(PropertyControlClass.SimpleCheckBox, "FlameoutRetry"),
                new PropDef(PropertyControlClass.SimpleEdit, "LitOffset"),
                new PropDef(PropertyControlClass.LegalValues, "ColumnSource"),
                new PropDef(PropertyControlClass.SimpleCheckBox, "Filament"),
                new PropDef(PropertyControlClass.SimpleEdit, "FilamentTemperature"),
                new PropDef(PropertyControlClass.SimpleEdit, "PulseAmplitude"), 
                new PropDef(PropertyControlClass.SimpleEdit, "PulseWidth"),
                new PropDef(PropertyControlClass.SimpleEdit, "RefCurrent"),
                new PropDef(PropertyControlClass.SimpleCheckBox, "SourceSaverCtrl"),
                new PropDef(PropertyControlClass.CheckBox, "BeadPower"),
                new PropDef(PropertyControlClass.SimpleEdit, "BeadCurrent"),
                new PropDef(PropertyControlClass.CheckBox, "H2Delay"), 
                new PropDef(PropertyControlClass.SimpleEdit, "H2DelayTime"),
                new PropDef(PropertyControlClass.SimpleEdit, "PolVoltage"),
                new PropDef(PropertyControlClass.SimpleEdit, "TargetOutput"),
                new PropDef(PropertyControlClass.SimpleEdit, "PmtVoltage"),
                new PropDef(PropertyControlClass.SimpleCheckBox, "PulseGen"),
                new PropDef(PropertyControlClass.LegalValues, "PeakWidth")
            };
        }

        /// <summary>
        /// Pairs a property name with its control class for the detector property table.
        /// </summary>
        internal struct PropDef
        {
            private PropertyControlClass m_propClass;
            private string m_propName;
            private Control m_control;

            internal PropDef(PropertyControlClass propClass, string propName)
            {
                m_propClass = propClass;
                m_propName = propName;
                m_control = null;
            }

            internal void AddControl(Control ctrl)
            {
                m_control = ctrl;
            }
            internal Control MyControl
            {
                get { return m_control; }
            }
            internal PropertyControlClass PropClass
            {
                get { return m_propClass; }
            }
            internal string PropName
            {
                get { return m_propName; }
            }

            /// <summary>
            /// True for names that contain "Filament" but are not exactly "Filament"; for example,
            /// "FilamentTemperature" is true and "Filament" is false.
            /// </summary>
            internal bool IsFilamentControl
            {
                get { return m_propName.CompareTo("Filament") != 0 && m_propName.Contains("Filament"); }
            }
        }

        /// <summary>
        /// Declaration order gives the numbers that gas type symbol values map to: None is 0,
        /// Helium 1, up to Air 6.
        /// </summary>
        private enum GasType
        {
            None,
            Helium,
            Nitrogen,
            Hydrogen,
            Argon,
            ArgonMethane,
            Air
        }
        #endregion

        #region IGcPage implementation

        public string DeviceName
        {
            // Returns an empty string when no channel is set.
            get { return m_Channel == null ? string.Empty : m_Channel.Name; }
        }

        public int? GcSide
        {
            get { return GcPageHelper.GetGcSideAttributeValue(m_Channel); }
        }

        /// <summary>
        /// Showing or hiding in the wizard activates the page, sets the host page's enabled and
        /// visible states, and passes the same value to all sub-pages.
        /// </summary>
        public bool ShowPageInWizard
        {
            set
            {
                ActivateDeactivatePage(value);

                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }

                // if we have subpages we would like to propagate the value to the subpages, too
                if (m_SubPages != null)
                {
                    m_SubPages.ForEach(elem => elem.ShowPageInWizard = value);
                }
            }
        }

        public IDevice Device
        {
            get { return m_Channel; }
        }

        /// <summary>
        /// Only activates or deactivates the controls; the host page's visibility stays as it is.
        /// </summary>
        public bool PageEnabled
        {
            set
            {
                ActivateDeactivatePage(value);
            }
        }

        /// <summary>
        /// A sub-page that is already registered is ignored, so repeated calls do not duplicate
        /// propagation.
        /// </summary>
        public void AddSubPages(IGcPage subPage)
        {
            if (m_SubPages != null && !m_SubPages.Contains(subPage))
            {
                m_SubPages.Add(subPage);
            }
        }

        public IList<IGcPage> SubPages
        {
            get { return m_SubPages; }
        }

        /// <summary>
        /// Applies defaults with a new defaulter each time the button is clicked.
        /// </summary>
        private void btnSetDefaultValues_Click(object sender, EventArgs e)
        {
            var defaulter = new IMEPageDefaults();
            ApplyDefaults(defaulter);
        }

        /// <summary>
        /// Defaults this page first, then the timed-events helper when one was supplied.
        /// </summary>
        public void ApplyDefaults(IMEPageDefaults defaulter)
        {
            defaulter.SetPageDefaults(this);

            if (m_TimedEventsPageHelper != null)
            {
                defaulter.SetPageDefaults(m_TimedEventsPageHelper);
            }
        }

        /// <summary>
        /// Gets the user control which is the root control of the <see cref="IEditorPage"/>.
        /// </summary>
        public Control PageUserControl
        {
            get { return this; }
        }
        #endregion
        #region IEditorPage implementation

        /// <summary>
        /// Gets the stream which stores the xml definition of the <see cref="IEditorPage"/> to be created.
        /// </summary>
        public Stream EditorXmlStream
        {
            get { return m_BrimerelGCPlugIn.EditorDescriptionStream; }
        }

        /// <summary>
        /// Gets the name of the main device the <see cref="IEditorPage"/> belongs to.
        /// </summary>
        public string PageDeviceName
        {
            get { return "Detector"; }
        }

        /// <summary>
        /// Gets the type of the HW-device the <see cref="IEditorPage"/> belongs to.
        /// </summary>
        public string PageType
        {
            get { return "PropertyPage"; }
        }

        /// <summary>
        /// Gets the name of the child channel symbol the <see cref="IEditorPage"/> belongs.
        /// </summary>
        public string PageChildSymbolValue
        {
            // The detector type's enum name serves as the child symbol value.
            get { return m_DetectorType.ToString(); }
        }

        /// <summary>
        /// Gets the filter for the editor detector page
        /// </summary>
        public string PageFilter
        {
            // Picks the filter from the collection rate symbol: if 30 is a legal value, it returns
            // "60"; otherwise, if 25 is a legal value, it returns "50"; without the symbol or
            // either value, it returns "Aux".
            get
            {
                var frequency = Device.Child("Data_Collection_Rate") as INumericProperty;
                if (frequency != null)
                {
                    if (frequency.DataType.DiscreteValues.Find(30) != null)
                    {
                        return "60";
                    }
                    else if (frequency.DataType.DiscreteValues.Find(25) != null)
                    {
                        return "50";
                    }
                }
                return "Aux";
            }
        }
        #endregion

        #region Dispose Support

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
