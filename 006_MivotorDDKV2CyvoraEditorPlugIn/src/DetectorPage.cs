/*
 * Builds a settings page for one GC detector channel from whatever properties that channel
 * exposes, and switches those controls on or off as the detector is used or not. The constructor
 * reads the channel's "Type" and "EFCType" strings and fills the detector, gas-flow and signal
 * panels. Initialize must run after construction because it stores the page and editor component
 * that every event handler uses. In Method mode it registers the channel as a data-acquisition
 * detector and binds the acquisition-time fields; in Device mode it hides those fields, builds a
 * channel editor and creates the autozero step at once. ActivateDeactivatePage is the single
 * switch reached from page enter, the active checkbox, detector selection and the PageEnabled and
 * ShowPageInWizard setters. It adds or removes the autozero step, enables controls and sub pages,
 * and sets the type labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "No Documentation here")]
    public partial class DetectorPage : UserControl, IInitPage, IGcPage, ISupportGcSubPages
    {
        #region internal static class DetectorProperties
        /// <summary>
        /// Child names looked up on m_Channel and handed to AdvancedControlFactory. The code treats
        /// a null result from Child as "this detector has no such property", so one page serves
        /// detectors with different property sets.
        /// </summary>
        internal static class DetectorProperties
        {
            public const string TimeConstant = "TimeConstant";
            public const string Range = "Range";
            public const string Electronics = "Electronics";
            public const string TempCtrl = "TempCtrl";
            public const string TempNominal = "Temperature.Nominal";
            public const string Autozero = "Autozero";
            public const string Type = "Type";
            public const string MakeupFlowNominal = "MakeupFlow.Nominal";
            public const string HydrogenFlowNominal = "HydrogenFlow.Nominal";
            public const string AirFlowNominal = "AirFlow.Nominal";
            public const string TotalMakeupFlowNominal = "TotalMakeupFlow.Nominal";
            public const string TotalReferenceFlowNominal = "TotalReferenceFlow.Nominal";
            public const string FilamentTemperatureNominal = "FilamentTemperature.Nominal";
            public const string FilamentTemperatureUpperLimit = "FilamentTemperature.UpperLimit";
            public const string Polarity = "Polarity";
            public const string GasType = "GasType";
            public const string BeadCurrent = "BeadCurrent";
            public const string BeadPower = "BeadPower";
            public const string CellContactPotential = "CellContactPotential";
            public const string CellCurrentSelection = "CellCurrentSelection";
        }
        #endregion

        #region TypeEfcDetector
        /// <summary>
        /// Parsed from the channel's "EFCType" string in InitializeEfcType. Both names and numbers
        /// parse, so "Type14" and "14" give Type14. The field keeps its default of 0, which matches
        /// no member, when the property is missing or unparsable, and ActivateDeactivatePage then
        /// shows the unknown-type label.
        /// </summary>
        private enum TypeEfcDetector
        {
            None = -1,
            Type11 = 11,
            Type14 = 14,
        }
        #endregion

        #region Public Constant Fields
        /// <summary>
        /// Compared with m_DetectorTypeName in ActivateDeactivatePage. Only FID, ECD, TCD and TSD
        /// have a localized label there; any other name, PFPD and MTCD included, is shown as the
        /// raw type string.
        /// </summary>
        public const string TypeFid = "FID";
        public const string TypeTsd = "TSD";
        public const string TypeTcd = "TCD";
        public const string TypeEcd = "ECD";
        public const string TypePfpd = "PFPD";
        public const string TypeMtcd = "MTCD";

        /// <summary>
        /// Child names of the start and stop commands that CreateChannelEditor passes to the
        /// channel description in Device mode.
        /// </summary>
        public const string AcqOn = "AcqOn";
        public const string AcqOff = "AcqOff";
        #endregion

        #region Private Fields
        /// <summary>
        /// Set once, from the constructor, through InitializeEfcType; read only when
        /// ActivateDeactivatePage picks the EFC label text.
        /// </summary>
        private TypeEfcDetector m_EfcType;

        /// <summary>
        /// Acquisition time bounds in minutes. They are shown in the range label, form the
        /// MethodTimeRange of the Device-mode editor, and MaxAcqTime is the limit CheckAcqOffTime
        /// enforces on the off time.
        /// </summary>
        private const double MinAcqTime = 0;
        private const double MaxAcqTime = 999.99;

        // Variable name for Autozero symbol step
        private ISymbolStep m_AutozeroStep = null;

        // The Data Acquisition Component for the Signals below
        DataAcquisitionComponent m_DacComp;
        // Object to control Detetctor
        IDetector m_Detector;
        // Editor for the signals
        IChannelEditor m_Editor;
        // EditorComponent that is used to created IChannelEditor object
        IEditorComponent m_EditorComponent;

        /// <summary>
        /// Autozero command symbol read from the channel in Initialize; every autozero step created
        /// by this page is built from it.
        /// </summary>
        ISymbol m_AutoZeroCmd = null;
        private readonly IChannel m_Channel;
        private readonly IEditorPlugIn m_PlugIn;
        private readonly string m_DetectorTypeName;
        /// <summary>
        /// Sub pages that follow this page's enabled and wizard-visibility state; AddSubPages fills
        /// it.
        /// </summary>
        private readonly List<IGcPage> m_SubPages;
        /// <summary>
        /// Stored by Initialize; ShowPageInWizard checks it for null because that setter can run
        /// before Initialize.
        /// </summary>
        IPage m_Page;
        /// <summary>
        /// Both symbol values are kept between page enter and page leave so PageLeaveEvent can
        /// remove the same handlers it added.
        /// </summary>
        INumericSymbolValue m_FilamentTemperatureUpperLimitSymbolValue;
        INumericSymbolValue m_FilamentTemperatureSymbolValue;

        /// <summary>
        /// Stay null unless the channel has the matching filament child; AttachToPropertySteps only
        /// wires the range check when both exist.
        /// </summary>
        SimpleNumericPropertyControl m_ControlFilamentTemperatureNominal = null;
        LegalValuesPropertyControl m_ControlFilamentTemperatureUpperLimit = null;
        #endregion
        #region Public

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channel">IChannel</param>
        /// <param name="plugIn">IEditorPlugIn</param>
        public DetectorPage(
            IChannel channel,
            IEditorPlugIn plugIn)
        {
            // Initialize controls
            this.InitializeComponent();

            // Initialize parameters
            m_AutozeroStep = null;
            m_Channel = channel;
            m_PlugIn = plugIn;
            // When "Type" is missing or not a string property the name stays null, every type
            // comparison fails, and the label receives the null name.
            if (channel.Child("Type") is IStringProperty typeProperty)
            {
                m_DetectorTypeName = typeProperty.Value;
            }
            m_SubPages = new List<IGcPage>();

            // clear flowlayoutpanel
            ClearPanel(m_DetectorPanel, false);
            // Must run before the page is activated, since ActivateDeactivatePage reads m_EfcType
            // to choose the EFC label.
            InitializeEfcType(m_Channel);

            // Create and fill flow layout panel controls
            this.CreateControls();
        }

        /// <summary>
        /// Initialize vars to show detector page
        /// </summary>
        /// <param name="page">IPage</param>
        /// <param name="editMethod">IEditMethod</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // The page is required because page.Component is dereferenced a few lines below.
            Check.Assert(page != null, "page is null");
            // A help topic is set only for pages that support one; other pages are used as they
            // are.
            var test = page as IPageHelpSupport;
            if (test != null)
                test.TopicId = HelpTopicId.DetectorPage;

            m_Page = page;
            m_EditorComponent = page.Component;
            // Enable Autozero button
            m_EditorComponent.PageEnterEvent += PageEnterEvent;
            // Leaving detaches the filament handlers; validation adds a missing autozero step.
            m_EditorComponent.PageLeaveEvent += PageLeaveEvent;
            m_EditorComponent.PageValidationEvent += PageValidationEvent;
            // Looked up before the mode branches because both of them build or find an autozero
            // step from it.
            m_AutoZeroCmd = m_Channel.Child(DetectorProperties.Autozero);

            // init data acquisition panel
            if (editMethod.Mode == EditMode.Method)
            {
                // The detector starts unselected, and its SelectedChanged event then drives
                // ActivateDeactivatePage. m_Detector has to exist before InitDataAcqPanel, which
                // reads its Symbol. An autozero step already in the method is picked up rather
                // than a new one created.
                m_Detector = m_PlugIn.System.DataAcquisition.Detectors.Add(m_Channel, true);
                m_Detector.Selected = false;
                m_Detector.SelectedChanged += this.OnDetectorSelectionChanged;
                InitDataAcqPanel();
                AdvancedControlsHelper.TryToGetSymbolStep(m_AutoZeroCmd, editMethod, out m_AutozeroStep);
            }
            if (editMethod.Mode == EditMode.Device)
            {
                // In Device mode the acquisition fields are taken out and the signal panel is
                // hidden. Start and stop are handled by the channel editor built next.
                m_SignalPanel.Controls.Remove(m_AcqParamPanel);
                m_SignalPanel.Hide();
                CreateChannelEditor();
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent, (SeparationMethodStage)StageTimePlotEditorPlugIn.Stage);
            }            
        }
        #endregion
        #region Private
        /// <summary>
        /// Panel order matters only for the final step: alignment of labels across the whole table
        /// runs after all three panels are filled.
        /// </summary>
        private void CreateControls()
        {
            this.FillDetectorPanel();
            this.FillGasFlowControlPanel();
            this.FillSignalPanel();
            AdvancedControlsLayoutManager advancedControlsLayoutManager = new AdvancedControlsLayoutManager();
            advancedControlsLayoutManager.AlignControlsAccordingToLabels(m_TableLayoutPanel);
        }

        /// <summary>
        /// Clearing keeps child 0, the designer's separator line, so the gas section keeps its
        /// headline.
        /// </summary>
        private void FillGasFlowControlPanel()
        {
            try
            {
                ClearPanel(m_GasSettingsFlowPanel, false);
                m_GasSettingsFlowPanel.SuspendLayout();

                // The section is shown only when air flow, total makeup flow or gas type exists. A
                // detector with only hydrogen, makeup or reference flow has its gas panel hidden.
                if (m_Channel.Child(DetectorProperties.AirFlowNominal) is null
                    && m_Channel.Child(DetectorProperties.TotalMakeupFlowNominal) is null
                    && m_Channel.Child(DetectorProperties.GasType) is null)
                {
                    m_GasSettingsFlowPanel.Hide();
                }
                else
                {
                    // The factory may return null for a property the channel lacks; list order is
                    // display order.
                    var controls = new List<Control>()
                    {
                        AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel, DetectorProperties.GasType, DetectorLabels.GasType),
                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.AirFlowNominal, DetectorLabels.AirFlowNominal),
                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.HydrogenFlowNominal, DetectorLabels.HydrogenFlowNominal),
                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.MakeupFlowNominal, DetectorLabels.MakeupFlowNominal),
                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.TotalMakeupFlowNominal, DetectorLabels.TotalMakeupFlowNominal),
                        AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.TotalReferenceFlowNominal, DetectorLabels.TotalReferenceFlowNominal)
                    };

                    if (controls.Count > 0)
                    {
                        foreach (Control elem in controls)
                        {
                            // Null entries are skipped so that only properties the channel really
                            // has get a control.
                            if (elem != null)
                            {
                                m_GasSettingsFlowPanel.Controls.Add(elem);
                            }
                        }
                    }

                    m_GasSettingsFlowPanel.Show();
                }

                // Layout is resumed before alignment so the aligner measures the controls in their
                // final places. Any exception above is swallowed, leaving whatever was added so
                // far.
                m_GasSettingsFlowPanel.ResumeLayout(true);
                AdvancedControlsLayoutManager advancedControlsLayoutManager = new AdvancedControlsLayoutManager();
                advancedControlsLayoutManager.AlignControlsAccordingToLabels(m_GasSettingsFlowPanel);
            }
            catch (Exception)
            {
                // Ignoring all Exceptions
            }
        }

        /// <summary>
        /// Controls are built in a fixed list whose order is the on-screen order. Temperature and
        /// bead current are also attached to their controlling checkboxes, so each is tied to its
        /// on/off switch.
        /// </summary>
        private void FillDetectorPanel()
        {
            try
            {
                m_DetectorPanel.SuspendLayout();

                // TempCtrl
                ControlledPropertyControl CheckBoxTemperatureControl = AdvancedControlFactory.CreateControlledPropertyControl(m_Channel, DetectorProperties.TempCtrl, DetectorLabels.TemperatureCtrl);
                if (CheckBoxTemperatureControl != null)
                {
                    // Two-state only, so the controlled temperature is either on or off.
                    CheckBoxTemperatureControl.ThreeState = false;
                }
                // Temperature.Nominal
                SimpleNumericPropertyControl TemperatureControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.TempNominal, DetectorLabels.Temperature);
                // The temperature control is attached only when both it and its checkbox exist.
                if (TemperatureControl != null)
                    if (CheckBoxTemperatureControl != null)
                    {
                        CheckBoxTemperatureControl.AddControl(TemperatureControl);
                    }

                // BeadPower
                ControlledPropertyControl BeadPowerControl = AdvancedControlFactory.CreateControlledPropertyControl(m_Channel, DetectorProperties.BeadPower, DetectorLabels.BeadPower);
                if (BeadPowerControl != null)
                {
                    BeadPowerControl.ThreeState = false;
                }

                // Bead Current
                SimpleNumericPropertyControl BeadCurrentControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.BeadCurrent, DetectorLabels.BeadCurrent);
                if (BeadCurrentControl != null)
                {
                    if (BeadPowerControl != null)
                    {
                        // Bead current is linked to bead power the same way temperature is linked
                        // to its control.
                        BeadPowerControl.AddControl(BeadCurrentControl);
                    }
                }

                // The filament controls are created only when the child exists, so their fields
                // stay null otherwise and AttachToPropertySteps skips the range check.
                if (m_Channel.Child(DetectorProperties.FilamentTemperatureNominal) != null)
                {
                    // FilamentTemperatureNominal
                    m_ControlFilamentTemperatureNominal = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.FilamentTemperatureNominal, DetectorLabels.FilamentTemperatureNominal);
                }
                if (m_Channel.Child(DetectorProperties.FilamentTemperatureUpperLimit) != null)
                {
                    // FilamentTemperatureUpperLimit
                    m_ControlFilamentTemperatureUpperLimit = AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel, DetectorProperties.FilamentTemperatureUpperLimit, DetectorLabels.FilamentTemperatureUpperLimit);
                }

                // Nulls from the factory or the unset fields are allowed here and filtered by the
                // loop below.
                List<Control> controls = new List<Control>()
                {
                    CheckBoxTemperatureControl,
                    TemperatureControl,
                    m_ControlFilamentTemperatureNominal,
                    m_ControlFilamentTemperatureUpperLimit,
                    AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel, DetectorProperties.Electronics, DetectorLabels.Electronics),
                    AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel, DetectorProperties.Range, DetectorLabels.RangeLabel),
                    AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel, DetectorProperties.TimeConstant, DetectorLabels.TimeConstant),
                    AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel, DetectorProperties.Polarity, DetectorLabels.Polarity),
                    BeadPowerControl,
                    BeadCurrentControl,
                    AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Channel, DetectorProperties.CellCurrentSelection, DetectorLabels.CellCurrentSelection),
                    AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, DetectorProperties.CellContactPotential, DetectorLabels.CellContactPotential)
                };

                foreach (Control elem in controls)
                {
                    if (elem != null)
                    {
                        m_DetectorPanel.Controls.Add(elem);
                    }
                }

                // Any exception in this method is swallowed; controls added before it stay in the
                // panel.
                m_DetectorPanel.ResumeLayout(true);
            }
            catch (Exception)
            {
                // Ignoring all Exceptions
            }
        }

        private void FillSignalPanel()
        {
            try
            {
                m_SignalPanel.Controls.Add(m_AcqParamPanel);
            }
            catch (Exception)
            {
                // Ignoring all Exceptions
            }
        }

        /// <summary>
        /// "None" is matched exactly, and any other text goes to a case-insensitive Enum.TryParse.
        /// "type11" and "11" both give Type11, and "none" in lower case parses to None as well.
        /// Text that fails to parse leaves the field unchanged. A null Value throws on Equals, and
        /// the catch swallows it.
        /// </summary>
        private void InitializeEfcType(IDevice device)
        {
            try
            {
                if (device.Child("EFCType") is IStringProperty stringProp)
                {
                    if (stringProp.Value.Equals("None"))
                    {
                        m_EfcType = TypeEfcDetector.None;
                    }
                    else
                    {
                        if (Enum.TryParse(stringProp.Value, true, out TypeEfcDetector tmp))
                        {
                            m_EfcType = tmp;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignoring all Exceptions
            }
        }

        /// <summary>
        /// Runs on every page enter. It needs both filament controls, and it hooks the same handler
        /// to both values so a change to either one re-checks the pair.
        /// </summary>
        private void AttachToPropertySteps()
        {
            if (m_ControlFilamentTemperatureNominal != null && m_ControlFilamentTemperatureUpperLimit != null)
            {
                INumericSymbolValue temp = m_ControlFilamentTemperatureNominal.GetSymbolValue();
                if (temp != null)
                {
                    m_FilamentTemperatureSymbolValue = temp;
                    m_FilamentTemperatureSymbolValue.PropertyChanged += this.OnFilamentTemperatureValueChanged;
                }
                INumericSymbolValue tempUpperLimit = m_ControlFilamentTemperatureUpperLimit.GetSymbolValue();
                if (tempUpperLimit != null)
                {
                    m_FilamentTemperatureUpperLimitSymbolValue = tempUpperLimit;
                    m_FilamentTemperatureUpperLimitSymbolValue.PropertyChanged += this.OnFilamentTemperatureValueChanged;
                }
            }
        }
        /// <summary>
        /// Initialize the data acquisition panel
        /// </summary>
        private void InitDataAcqPanel()
        {
            // The range label lists both bounds formatted with "F3" and the minutes unit from
            // resources.
            RangeLabelAcqOff.Text = string.Format(
                Resources.LabelMinutesRange,
                AdvancedControlsHelper.ConvertToString("F3", MinAcqTime),
                AdvancedControlsHelper.ConvertToString("F3", MaxAcqTime),
                Resources.UnitMinutes);

            // Only the first call builds the component and subscribes the handlers, so later calls
            // do not add duplicate subscriptions.
            if (m_DacComp == null)
            {
                IChannelDescription channelDesc = m_PlugIn.System.DataAcquisition.CreateChannelDescription(m_Detector.Symbol);
                channelDesc.InitiallyActivated = false;
                // The component binds the on/off time text boxes and the active checkbox to the
                // detector's channel description. m_Editor is taken from it.
                m_DacComp = new DataAcquisitionComponent(m_EditorComponent, channelDesc, teboAcqOn, teboAcqOff, checkBoDetectorActive);
                m_Editor = m_DacComp.Editor;
                teboAcqOff.TextChanged += this.OnAcqOffTimeChanged;
                checkBoDetectorActive.CheckedChanged += this.OnCheckBoDetectorActiveCheckedChanged;
                teboAcqOff.Validated += this.OnTeboAcqOffValidated;
                teboAcqOff.Validating += this.OnTeboAcqOffValidating;
            }
            // Both Visible and Enabled are set to true by the chained assignment.
            m_AcqParamPanel.Visible = m_AcqParamPanel.Enabled = true;
        }

        /// <summary>
        /// Check Acquisition off time
        /// </summary>
        /// <returns>True if time valid, false otherwise</returns>
        private bool CheckAcqOffTime()
        {
            // An inactive detector has nothing to check, so any stale error is cleared and the
            // text counts as valid.
            if (!checkBoDetectorActive.Checked)
            {
                m_ErrorProvider.Clear();
                return true;
            }

            // The text is parsed in the current culture. With a dot decimal separator "12.5"
            // passes and "1000" fails because 1000 > 999.99; empty or unparsable text also fails.
            if (float.TryParse(teboAcqOff.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out float acqOffTime)
                && acqOffTime <= MaxAcqTime)
            {
                m_ErrorProvider.Clear();
                return true;
            }

            // The error text names the maximum, formatted with "F3".
            m_ErrorProvider.SetError(teboAcqOff, string.Format(Resources.ErrInvalidAcqOffTime, AdvancedControlsHelper.ConvertToString("F3", MaxAcqTime)));
            return false;
        }

        /// <summary>
        /// Steps run in this order: tidy the autozero step, cascade the state to sub pages and
        /// controls, then refresh the two type labels.
        /// </summary>
        private void ActivateDeactivatePage(bool state)
        {
            // check and remove Autozero-Step if it is from an older Method-Table and session is open
            if (m_AutozeroStep is { Removed: false } &&
                state == false &&
                m_EditorComponent.EditMethod.IsDeviceViewSessionOpen)
            {
                // Deactivating while a device view session is open removes the live autozero step
                // from the method.
                m_AutozeroStep.Remove();
                m_AutozeroStep = null;
            }

            if (m_AutozeroStep != null &&
                m_AutozeroStep.Removed)
            {
                // A step already removed elsewhere is dropped here so the next activation can
                // create a fresh one.
                m_AutozeroStep = null;
            }

            // Create SymbolStep
            if (m_AutozeroStep == null && state == true)
            {
                // Activating without a step adds exactly one autozero step.
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent, (SeparationMethodStage)StageTimePlotEditorPlugIn.Stage);
            }

            if (m_SubPages != null)
            {
                m_SubPages.ForEach(elem => elem.PageEnabled = state);
            }

            foreach (Control control in m_SignalPanel.Controls)
            {
                // The acquisition panel, found by Name, is left enabled. It holds the active
                // checkbox that calls this method, so the user can still turn the detector back
                // on.
                if (control.Name != m_AcqParamPanel.Name)
                {
                    {
                        control.Enabled = state;
                    }
                }
            }
            foreach (Control control in m_DetectorPanel.Controls)
            {
                control.Enabled = state;
            }

            foreach (Control control in m_GasSettingsFlowPanel.Controls)
            {
                control.Enabled = state;
            }

            if (m_EditorComponent != null)
            {
                m_EditorComponent.Enabled = state;
            }

            m_DetectorPanel.Enabled = state;

            // Unlisted values, including the default 0 when no EFC type was read, fall through to
            // the unknown label.
            if (m_EfcType == TypeEfcDetector.None)
            {
                labelEFCType.Text = Properties.DetectorLabels.EFCTypeNone;
            }
            else if (m_EfcType == TypeEfcDetector.Type11)
            {
                labelEFCType.Text = Properties.DetectorLabels.EFCType11;
            }
            else if (m_EfcType == TypeEfcDetector.Type14)
            {
                labelEFCType.Text = Properties.DetectorLabels.EFCType14;
            }
            else
            {
                labelEFCType.Text = Properties.DetectorLabels.EFCTypeUnknown;
            }

            if (string.Equals(m_DetectorTypeName, TypeFid))
            {
                laActiveDetectorType.Text = Properties.DetectorLabels.FID;
            }
            else if (string.Equals(m_DetectorTypeName, TypeEcd))
            {
                laActiveDetectorType.Text = Properties.DetectorLabels.ECD;
            }
            else if (string.Equals(m_DetectorTypeName, TypeTcd))
            {
                laActiveDetectorType.Text = Properties.DetectorLabels.TCD;
            }
            else if (string.Equals(m_DetectorTypeName, TypeTsd))
            {
                laActiveDetectorType.Text = Properties.DetectorLabels.TSD;
            }
            else
            {
                laActiveDetectorType.Text = m_DetectorTypeName;
            }
        }

        /// <summary>
        /// Create the editor for editing real method table directly without using method wizard 
        /// </summary>
        private void CreateChannelEditor()
        {
            // define On and Off commands
            ICommand AcqOn = m_Channel.Child(DetectorPage.AcqOn) as ICommand;
            ICommand AcqOff = m_Channel.Child(DetectorPage.AcqOff) as ICommand;

            // constraints
            MethodTimeRange range = new MethodTimeRange(
                MethodTime.FromMinutes(MinAcqTime),
                MethodTime.FromMinutes(MaxAcqTime));

            IChannelDescription channelDesc = m_EditorComponent.SystemComponent.DataAcquisition.CreateChannelDescription(m_Channel, AcqOn, AcqOff, range);

            // The editor is created once and starts deactivated. PageEnterEvent switches it on
            // when the page is entered in Device mode.
            if (m_Editor == null)
            {
                // create IChannelEditor
                channelDesc.InitiallyActivated = false;
                m_Editor = channelDesc.CreateChannelEditor(m_EditorComponent);
                // deactivate Signal Page
                m_Editor.Activated = false;
            }
        }

        /// <summary>
        /// Removes children from the end. With four children and deleteHeadlineToo false, three are
        /// removed and child 0, the headline, stays; with true all four go.
        /// </summary>
        private void ClearPanel(Control c, bool deleteHeadlineToo)
        {
            int start = deleteHeadlineToo ? 0 : 1;
            while (c.Controls.Count > start)
            {
                c.Controls.RemoveAt(c.Controls.Count - 1);
            }
        }

        /// <summary>
        /// Eventhandler, if the page is ednabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            // In Device mode the editor made in Initialize is switched on. In Method mode the page
            // is active only if the method already holds symbol steps for this channel.
            if (m_EditorComponent.EditMethod.Mode == EditMode.Device)
            {
                m_Editor.Activated = true;
            }
            else
            {
                bool deviceHasSymbolstepInMethod = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(m_Channel, m_EditorComponent.EditMethod);
                ActivateDeactivatePage(deviceHasSymbolstepInMethod);
            }
            // The filament watchers are wired on every enter and removed on leave.
            AttachToPropertySteps();
        }

        /// <summary>
        /// Eventhandler if the page is disabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageLeaveEvent(object sender, EventArgs e)
        {
            // The fields are nulled after unhooking, so the handler's null checks make it a no-op
            // until the next enter re-attaches.
            if (m_FilamentTemperatureSymbolValue != null)
            {
                m_FilamentTemperatureSymbolValue.PropertyChanged -= this.OnFilamentTemperatureValueChanged;
                m_FilamentTemperatureSymbolValue = null;
            }
            if (m_FilamentTemperatureUpperLimitSymbolValue != null)
            {
                m_FilamentTemperatureUpperLimitSymbolValue.PropertyChanged -= this.OnFilamentTemperatureValueChanged;
                m_FilamentTemperatureUpperLimitSymbolValue = null;
            }
        }

        /// <summary>
        /// Both values are marked in error when the upper limit is below the nominal temperature.
        /// Nominal 300 with limit 250 sets the errors; limit 300 clears them, so equal values are
        /// allowed. If any value is null, nothing changes and the earlier error state remains.
        /// </summary>
        private void OnFilamentTemperatureValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (m_FilamentTemperatureSymbolValue != null)
            {
                if (m_FilamentTemperatureSymbolValue.Value != null && m_FilamentTemperatureUpperLimitSymbolValue != null)
                {
                    if (m_FilamentTemperatureUpperLimitSymbolValue.Value != null)
                    {
                        if (m_FilamentTemperatureUpperLimitSymbolValue.Value < m_FilamentTemperatureSymbolValue.Value)
                        {
                            m_FilamentTemperatureUpperLimitSymbolValue.ConstraintError.SetError(Properties.InletLabels.ConstraintErrorFilament);
                            m_FilamentTemperatureSymbolValue.ConstraintError.SetError(Properties.InletLabels.ConstraintErrorFilament);
                        }
                        else
                        {
                            m_FilamentTemperatureUpperLimitSymbolValue.ConstraintError.ResetError();
                            m_FilamentTemperatureSymbolValue.ConstraintError.ResetError();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validate if the page content is valide
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageValidationEvent(object sender, PageValidationArgs e)
        {
            // add Autozero step if it is missing
            if (m_AutozeroStep == null && checkBoDetectorActive.CheckState == CheckState.Checked)
            {
                // A checked detector must have an autozero step. If earlier deactivation removed
                // it, one is recreated during validation.
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent, (SeparationMethodStage)StageTimePlotEditorPlugIn.Stage);
            }
        }


        private void OnCheckBoDetectorActiveCheckedChanged(object sender, EventArgs e)
        {
            // Only Checked counts as active; Unchecked and Indeterminate both deactivate.
            ActivateDeactivatePage(checkBoDetectorActive.CheckState == CheckState.Checked);
        }

        private void OnAcqOffTimeChanged(object sender, EventArgs e)
        {
            // While the detector is inactive, typing does not trigger the check; otherwise the
            // error updates as the user types.
            if (!checkBoDetectorActive.Checked)
            {
                return;
            }
            CheckAcqOffTime();
        }

        private void OnTeboAcqOffValidated(object sender, EventArgs e)
        {
            // A successful validation clears the error icon.
            m_ErrorProvider.Clear();
        }

        private void OnTeboAcqOffValidating(object sender, CancelEventArgs e)
        {
            // Cancelling keeps focus in the off-time box until the text is valid or the detector
            // is unchecked.
            e.Cancel = !CheckAcqOffTime();
        }

        private void OnDetectorSelectionChanged(object sender, EventArgs e)
        {
            // Limited to Method mode, the only mode in which Initialize assigns m_Detector.
            if (m_EditorComponent.EditMethod != null &&
                m_EditorComponent.EditMethod.Mode == EditMode.Method)
            {
                ActivateDeactivatePage(m_Detector.Selected);
            }
        }

        /// <summary>
        /// Returns the name of the device
        /// </summary>
        public string DeviceName
        {
            get
            {
                // An empty string is returned instead of throwing when there is no channel.
                if (m_Channel == null)
                {
                    return string.Empty;
                }
                return m_Channel.Name;
            }
        }

        /// <summary>
        /// Returns the gc side
        /// </summary>
        public int? GcSide
        {
            get
            {
                return GcPageHelper.GetGcSideAttributeValue(m_Channel);
            }
        }

        /// <summary>
        /// Sets the visibility of the detector page to wizard
        /// </summary>
        public bool ShowPageInWizard
        {
            set
            {
                // Unlike PageEnabled, this also sets the page's Enabled and Visible and passes the
                // wizard flag on to every sub page.
                ActivateDeactivatePage(value);
                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }
                if (m_SubPages != null)
                {
                    // Sub pages get the wizard flag here; ActivateDeactivatePage above already set
                    // their PageEnabled.
                    m_SubPages.ForEach(elem => elem.ShowPageInWizard = value);
                }
            }
        }

        /// <summary>
        /// Returns the systemDevice
        /// </summary>
        public IDevice Device
        {
            get
            {
                return m_Channel;
            }
        }

        /// <summary>
        /// Enable or disable the page
        /// </summary>
        public bool PageEnabled
        {
            set
            {
                // Enables or disables without touching page visibility.
                ActivateDeactivatePage(value);
            }
        }

        /// <summary>
        /// Add Subpage
        /// </summary>
        /// <param name="subPage">SubPage</param>
        public void AddSubPages(IGcPage subPage)
        {
            // The same sub page is never added twice, so cascades reach it once.
            if (m_SubPages != null && !m_SubPages.Contains(subPage))
            {
                m_SubPages.Add(subPage);
            }
        }

        /// <summary>
        /// Get the SubPages
        /// </summary>
        public IList<IGcPage> SubPages
        {
            get
            {
                // This returns the live list, so a caller's changes affect which sub pages follow
                // this page.
                return m_SubPages;
            }
        }
        #endregion

    }
}
