/*
 * Builds and runs the inlet property page of an instrument method editor. The constructor creates
 * the temperature, phase and split-mode controls, Initialize binds the page to the method, and
 * each page entry refreshes enable states, the split ratio and the PTV grid from the method's
 * current steps. The split-mode selector is the hub: its value decides, through condition lists
 * and enable callbacks, which child controls are shown or enabled, and SplitModeChanged re-runs
 * the update helpers whenever it changes. Split flow and split ratio are kept in step by two
 * handlers that share one re-entrancy flag and divide by the method's initial flow. Utility
 * buttons open a phase program chart built from the page's values, two calculators, an external
 * assistant process, and a retention time alignment tool that writes a calculated flow or pressure
 * back into the matching method steps.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using System.Collections;
using System.Globalization;
using System.ComponentModel;

using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using IMEPageFactory = Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding;
using Mivotor.Chromeleon.DDK.V2.Symbols;

using Mivotor.Chromeleon.Help;

using Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties;

using Brimerel.GCMS.Data.PhysicalQuantity;

using Microsoft.Win32;

#endregion Using directives

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    public partial class MasterInletPage : UserControl, IInitPage, IGcPage, ISupportGcSubPages, IMEPageFactory.ISupportIMEPageDefaults
    {
        #region Member Variables

        /// <summary>
        /// Set in Initialize from the page's component. PageEnterEvent is subscribed on it and
        /// ActivateDeactivatePage toggles its Enabled, so Initialize must run before the page is
        /// entered or the use-inlet checkbox is changed.
        /// </summary>
        private IEditorComponent m_EditorComponent;
        /// <summary>
        /// The method being edited. Every scan of time steps (flow lookups, PGM values, alignment
        /// tool) reads from it. Its Mode and Modified flags decide whether editor components are
        /// enabled along with the visible controls.
        /// </summary>
        private IEditMethod m_EditMethod;
        /// <summary>
        /// The inlet device whose child symbols back every control on the page. Device returns it,
        /// and all Child lookups in this class go through it.
        /// </summary>
        private readonly IDevice m_Inlet;
        /// <summary>
        /// Resource text looked up from the device's InletType value through c_inlTypes. It stays
        /// null when that property is missing, not numeric, has no value or is out of range.
        /// </summary>
        private string m_InletTypeDescription;
        private readonly Trace1300InletType m_InletType;
        private readonly IEditorPlugIn m_PlugIn;
        private readonly Trace1300PlugIn m_BrimerelGCPlugIn;
        /// <summary>
        /// Sub pages registered through AddSubPages; a page already in the list is not added twice.
        /// ActivateDeactivatePage sets PageEnabled on each one, so they follow the use-inlet
        /// checkbox.
        /// </summary>
        private readonly List<IGcPage> m_SubPages;
        private readonly IMEPageFactory.ISupportIMEPageDefaults m_RampPageHelper;

        private ControlledPropertyControl m_ConstSepPurgeCtrl;
        /// <summary>
        /// Checkbox controls found by name while CreateControls walks InletPropertyList; each stays
        /// null when the device lacks that property. The ramp checkbox also owns the inject
        /// pressure box, and UpdatePTVGridEnabledState enables it only in the LargeVolume and
        /// Splitless modes.
        /// </summary>
        private ControlledPropertyControl m_PressRampCtrl;
        private ControlledPropertyControl m_EvapPhaseCtrl;
        private ControlledPropertyControl m_CleanPhaseCtrl;
        private ControlledPropertyControl m_CryoCtrl;

        /// <summary>
        /// Controls whose property name starts with "Pulse". CreateSplitControls gives them an
        /// enable condition tied to surge modes, but only when the list is non-empty after nulls
        /// are removed.
        /// </summary>
        private List<Control> m_PulseCtrls;
        /// <summary>
        /// Grid boxes per PTV phase. The constructor fills them before CreateControls runs, so the
        /// evap and clean checkboxes can take them over through AddControlRange;
        /// UpdatePTVGridEnabledState then walks the same lists to set Enabled.
        /// </summary>
        private List<Control> m_TransferCtrls;
        private List<Control> m_EvapCtrls;
        private List<Control> m_CleanCtrls;
        /// <summary>
        /// Cryogenics controls collected while CreateControls walks the property list; the
        /// cryogenics checkbox enables them as a group.
        /// </summary>
        private List<Control> m_CryoCtrls;
        private List<Control> m_InjectCtrls;

        private IPage m_Page;
        /// <summary>
        /// Name of the split-mode discrete value last resolved by UpdateActiveMode. It keeps its
        /// previous value when a numeric mode has no matching discrete value, and it is tested as a
        /// string for "CT", "Surge" and "OnColumn".
        /// </summary>
        private string m_ActiveInletMode;
        /// <summary>
        /// Lower-right panel controls that UpdatePTVGridEnabledState and CommitMethod reach
        /// directly. CommitMethod casts them to SimpleNumericPropertyControl and
        /// LegalValuesPropertyControl respectively.
        /// </summary>
        private Control m_TransferTimeDelay;
        private Control m_PostCycleTempMode;
        /// <summary>
        /// Temperature control from CreateControls; it stays null when the device has no TempCtrl
        /// property.
        /// </summary>
        private Control m_TempCtrl;

        /// <summary>
        /// Device property behind the split-mode selector. It is also the resource key for the
        /// selector's caption and the name whose data type UpdateActiveMode uses.
        /// </summary>
        private const string ModePropertyName = "SplitMode";
        /// <summary>
        /// The LegalValuesPropertyControl found inside the conditional split-mode control. Most
        /// enable-state helpers read the selected mode from it and do nothing while it is null.
        /// </summary>
        private LegalValuesPropertyControl m_SplitModeControl;
        /// <summary>
        /// Data type of the SplitMode property, used by UpdateActiveMode to map a numeric mode to
        /// its discrete name. It stays null when the property is not numeric.
        /// </summary>
        private ITypeNumeric m_SplitModeType;
        private ControlledPropertyControl m_ConstSeptumPurgeController;
        private SimpleNumericPropertyControl m_StopPurgeForControl;
        private ControlledPropertyControl m_HeSaverModeController;
        private SimpleNumericPropertyControl m_HeSaverDelayControl;
        private SimpleNumericPropertyControl m_SplitFlowControl;
        /// <summary>
        /// Split ratio box and label, created in GetSplitFlowAndRatioControls and not by the
        /// designer. Their visibility follows flow control; their enabled state follows the split
        /// modes.
        /// </summary>
        private TextBox m_TextBoxSplitRatio;
        private Label m_LabelSplitRatio;
        private bool m_FlowCtrlOn;
        /// <summary>
        /// Flow.Nominal read from the method at the last page entry, used as the divisor in every
        /// ratio calculation. It is -1 when no step holds a value for it.
        /// </summary>
        private double m_InitialFlowValue;
        /// <summary>
        /// Re-entrancy flag. It is set while one side of the split flow and split ratio pair is
        /// being written, so the other side's change handler does not write back in turn.
        /// </summary>
        private bool m_SplitFlowRatioUpdating;
        /// <summary>
        /// Standalone numeric symbol value that is not tied to a device symbol. It is used only to
        /// validate the ratio text and to hold the error shown by the two presenters.
        /// </summary>
        private INumericSymbolValue m_MySplitRatioSymbolValue;

        /// <summary>
        /// Numeric codes of the SplitMode legal values, looked up by name in CreateSplitControls. A
        /// field is null when the device has no such legal value or the inlet type does not use it;
        /// a non-null mode never equals null, so comparisons against a null field are always false.
        /// </summary>
        private double? m_SplitModeValue;
        private double? m_SplitLessMode;
        private double? m_SplitLessSurgeMode;
        private double? m_CtSplitModeValue;
        private double? m_PtvSplitModeValue;
        private double? m_OnColumnModeValue;
        private double? m_ptvSplitLessMode;
        private double? m_ctSplitLessMode;
        private double? m_ctSplitLessSurgeMode;
        private double? m_ptvLargeVolumeMode;

        private const string TempModePropertyName = "PostCycleTempMode";
        /// <summary>
        /// Codes of the PostCycleTempMode legal values, used only to convert the selected value in
        /// CommitMethod.
        /// </summary>
        private double? m_OffPostCycleValue;
        private double? m_CoolDownPostCycleValue;
        private double? m_MaintainPostCycleValue;

        /// <summary>
        /// Utility buttons created on first request by the properties below. They are null until
        /// then, so the Paint handler skips nulls when it equalises their widths.
        /// </summary>
        private Button m_DisplayPhaseProgramPlot;
        private Button m_ShowVapourVolumeCalculator;
        private Button m_ShowColumnFlowCalculator;
        private Button m_ShowLviAssistant;
        private Button m_RetentionTimeAlignmentToolButton;

        /// <summary>
        /// Executable path cached from the registry. While no path is found it stays null, so the
        /// registry is read again on each access.
        /// </summary>
        private string m_LviAssistantPath;
        /// <summary>
        /// Assistant process started by ShowLviAssistant_Click and non-null only while it runs. The
        /// Exited handler resets it, and Dispose in the designer part kills it if it is still set.
        /// </summary>
        private Process m_LviAssistantProcess;

        /// <summary>
        /// Desktop bounds of the chart dialog when it was last closed. It is Empty until then, so
        /// the first opening uses the dialog's own default position.
        /// </summary>
        private System.Drawing.Rectangle m_rectChart = System.Drawing.Rectangle.Empty;

        #endregion Member Variables

        #region Initialization

        /// <summary>
        /// Builds only the designer controls. The readonly fields stay unset and no property
        /// controls are created, so this form of the page is not usable for editing.
        /// </summary>
        internal MasterInletPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the dependencies, then builds the phase lists before CreateControls and
        /// CreateSplitControls run, because both read them. CreateSplitControls must come after
        /// CreateControls, since it uses m_PulseCtrls, the phase checkboxes, m_CryoCtrls and
        /// m_TempCtrl set there.
        /// </summary>
        internal MasterInletPage(IDevice inlet, Trace1300InletType type, Trace1300PlugIn plugIn, IEditorPlugIn editorPlugIn, IMEPageFactory.ISupportIMEPageDefaults rampPageHelper)
            : this()
        {
            m_BrimerelGCPlugIn = plugIn;
            m_PlugIn = editorPlugIn;
            m_InletType = type;
            m_Inlet = inlet;
            m_RampPageHelper = rampPageHelper;

            // set up some controls etc.
            m_InjectCtrls = new List<Control> { m_TextBoxInjFlow, m_TextBoxInjPressure, m_TextBoxInjTime };
            m_TransferCtrls = new List<Control> { m_TextBoxTransRate, m_TextBoxTransTemp, m_TextBoxTransTime };
            m_EvapCtrls = new List<Control> { m_TextBoxEvapRate, m_TextBoxEvapTemp, m_TextBoxEvapTime };
            m_CleanCtrls = new List<Control> { m_TextBoxCleanTime, m_TextBoxCleanTemp, m_CheckBoxCleanBackflush, m_TextBoxCleanFlow, m_TextBoxCleanRate };
            m_SubPages = new List<IGcPage>();
            m_CryoCtrls = new List<Control>();

            // Paint handler that fixes the header row height and the button widths once real fonts
            // and DPI are known.
            Paint += MasterInletPagePaint;

            CreateControls();
            CreateSplitControls();
        }

        public bool IsPTV
        {
            get { return m_InletType == Trace1300InletType.PTV; }
        }

        /// <summary>
        /// Chooses the help topic by inlet type, stores the page, component and method, and
        /// subscribes to page entry. It also hooks the ramp and evap checkboxes so that toggling
        /// either one refreshes the PTV grid. The casts assume the page implements
        /// IPageHelpSupport.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            if (IsPTV)
            {
                ((IPageHelpSupport)page).TopicId = HelpTopicId.SharedComponents_InletPage_PTV;
            }
            else
            {
                ((IPageHelpSupport)page).TopicId = HelpTopicId.SharedComponents_InletPage_GC;
            }

            m_Page = page;
            m_EditorComponent = page.Component;
            m_EditMethod = editMethod;
            m_EditorComponent.PageEnterEvent += PageEnterEvent;

            if (m_PressRampCtrl != null)
            {
                m_PressRampCtrl.AttachToCheckChanged(UpdatePTVGridEnabledState);
            }
            if (m_EvapPhaseCtrl != null)
            {
                m_EvapPhaseCtrl.AttachToCheckChanged(UpdatePTVGridEnabledState);
            }

            // Attached here and not in the constructor because creating the ratio value needs
            // m_EditMethod's type factory.
            AttachSplitRatioPresenters();

            if (IsPTV)
            {
                HidePTVRampHelpBubbles(ptvRampPanel);
            }

            // The alignment tool button shows only in method mode. Its getter would create the
            // button if CreateControls had not already done so.
            RetentionTimeAlignmentToolButton.Visible = m_EditMethod.Mode == EditMode.Method;
        }

        /// <summary>
        /// Walks the control tree depth first and turns off the help bubble on every
        /// PropertyStepTextBox and PropertyStepCheckBox. The casts assume their controllers are
        /// PropertyStepController instances.
        /// </summary>
        private void HidePTVRampHelpBubbles(Control control)
        {
            foreach (Control c in control.Controls)
            {
                HidePTVRampHelpBubbles(c);

                if ((c) is PropertyStepTextBox)
                {
                    ((PropertyStepController)((PropertyStepTextBox)c).Controller).ShowHelpBubble = false;
                }
                if ((c) is PropertyStepCheckBox)
                {
                    ((PropertyStepController)((PropertyStepCheckBox)c).Controller).ShowHelpBubble = false;
                }
            }
        }

        /// <summary>
        /// Sizes the grid header row so the pressure header's wrapped text fits in column 1, then
        /// gives all utility buttons the width of the widest one.
        /// </summary>
        private void MasterInletPagePaint(object sender, PaintEventArgs e)
        {
            // Unsubscribing first makes the handler run only on the first paint, even if a later
            // step throws.
            Paint -= MasterInletPagePaint;

            var measureText = labelPressure.Text;
            // Available text width is column 1's width minus the label's horizontal margins. For
            // example, a column of 90 with margins 3 and 3 gives 84.
            var width = ptvRampPanel.GetColumnWidths()[1] - (labelPressure.Margin.Left + labelPressure.Margin.Right);
            if (Math.Abs(e.Graphics.DpiX - 96) >= 0.1)
            {
                // At any DPI other than 96, the width shrinks by 6 more, so with the example above
                // 84 becomes 78, which makes the text wrap earlier and the row taller.
                width = width - 6; // Reduce the width to prevent this text being too wide
            }
            var textSize = e.Graphics.MeasureString(measureText, labelPressure.Font, width);
            var height2 = textSize.Height;
            height2 += 10;
            ptvRampPanel.RowStyles[0].SizeType = SizeType.Absolute;
            // Measured height plus 10 of padding, rounded up. For example, a measured height of
            // 31.2 gives 41.2, and the row becomes 42 high with an absolute size type.
            ptvRampPanel.RowStyles[0].Height = (float)Math.Ceiling(height2);

            // Get the largest width button
            var buttonsToFix = new[] { m_DisplayPhaseProgramPlot, m_ShowVapourVolumeCalculator, m_ShowColumnFlowCalculator, m_ShowLviAssistant, m_RetentionTimeAlignmentToolButton };
            // A null button counts as width 0 in the maximum. The buttons use
            // AutoSizeMode.GrowOnly, so setting the larger width sticks.
            var maxWidth = buttonsToFix.Max(b => b == null ? 0 : b.Width);

            // Update all the buttons to have the width of the widest button
            foreach (var button in buttonsToFix.Where(b => b!=null))
            {
                button.Width = maxWidth;
            }
        }
        #endregion Initialization

        #region Event Handler

        /// <summary>
        /// Only a fully checked state activates the page; unchecked and indeterminate both
        /// deactivate it.
        /// </summary>
        private void checkBoUseInlet_CheckedChanged(object sender, EventArgs e)
        {
            ActivateDeactivatePage(checkBoUseInlet.CheckState == CheckState.Checked);
        }

        /// <summary>
        /// Runs on every entry to the page and re-reads the method, since other pages may have
        /// changed it. The update calls come after the value-changed hooks, so the page shows
        /// current values at once.
        /// </summary>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (m_EditMethod.Mode == EditMode.SeparationMethod)
            {
                // In separation-method mode the use-inlet checkbox is hidden, and the defaults
                // button follows the plug-in's flag.
                checkBoUseInlet.Visible = false;
                btnDefaultMethod.Visible = !m_BrimerelGCPlugIn.HidePageSetDefaultsButtons;
            }
            else
            {
                checkBoUseInlet.Visible = true;
                // Setting Checked raises CheckedChanged, which enables or disables the page to
                // match whether the method already holds steps for this device.
                checkBoUseInlet.Checked = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(Device, m_EditMethod);
            }
            // Attach to the value changed events of split mode and split flow
            if (m_SplitModeControl != null)
            {
                // The hooks are attached on each entry, so changes to split mode or split flow
                // made on this page drive the dependent controls and the ratio.
                m_SplitModeControl.AttachToSymbolValueChangedEvent(SplitModeChanged);
            }

            if (m_SplitFlowControl != null)
            {
                m_SplitFlowControl.AttachToSymbolValueChangedEvent(SplitFlow_ValueChanged);
            }

            UpdateStopPurgeForControlActivationState();
            UpdateSplitRatioVisibility();
            UpdateHeSaverControlActivationState();
            UpdateSplitRatioEnabledState();

            // The grid, temperature control and header labels exist only for PTV inlets, so they
            // are refreshed only then.
            if (IsPTV)
            {
                UpdateTempCtrlEnableState();
                UpdatePTVGridEnabledState(this, null);
                UpdatePTVGridLabels();
            }
        }

        /// <summary>
        /// Calculates the Split Ratio when changing pages
        /// </summary>
        private void UpdateSplitRatioVisibility()
        {
            // The flag is raised before the ratio box text is set, so SplitRatio_TextChanged does
            // not turn the new text back into a split flow.
            m_SplitFlowRatioUpdating = true;
            m_FlowCtrlOn = GetFlowCtrlOn();
            m_InitialFlowValue = GetInitialFlowValue();
            double currentSplitFlow = GetCurrentSplitFlowValue();

            // Hide controls if flow control is off
            m_LabelSplitRatio.Visible = m_TextBoxSplitRatio.Visible = m_FlowCtrlOn;

            // Both values must have been found; -1 is the "not found" mark from the two lookups.
            // For example, split flow 50 and initial flow 1.2 give 41.67, shown as "42" by the F0
            // format.
            if (!m_InitialFlowValue.Equals(-1) && !currentSplitFlow.Equals(-1))
            {
                double ratio = currentSplitFlow / m_InitialFlowValue;
                m_TextBoxSplitRatio.Text = ratio.ToString("F0", NumberFormatInfo.CurrentInfo);
            }
            else
            {
                // With either value missing the box shows "0".
                m_TextBoxSplitRatio.Text = 0.0.ToString("F0", NumberFormatInfo.CurrentInfo);
            }

            m_SplitFlowRatioUpdating = false;
        }

        /// <summary>
        /// Scans every time step of every stage for a FlowCtrl step. The first step with a value
        /// decides, and any non-zero value counts as on; with no such step the result is false.
        /// </summary>
        private bool GetFlowCtrlOn()
        {
            foreach (var timeStep in m_EditMethod.Stages.GetAllTimeSteps())
            {
                foreach (ISymbolStep symbolStep in timeStep.SymbolSteps)
                {
                    // The symbols are compared by reference, so a step matches only when Child
                    // returns the same symbol object the step holds.
                    if (symbolStep.Symbol == Device.Child("FlowCtrl"))
                    {
                        double? flowCtrlValue = ((INumericSymbolValue)symbolStep.ToIPropertyStep().SymbolValue).Value;
                        if (flowCtrlValue != null)
                            return flowCtrlValue != 0.0;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first non-null Flow.Nominal value found across all time steps, or -1 when
        /// there is none; a step whose value is null is skipped.
        /// </summary>
        private double GetInitialFlowValue()
        {
            foreach (var timeStep in m_EditMethod.Stages.GetAllTimeSteps())
                foreach (var symbolStep in timeStep.SymbolSteps)
                {
                    if (symbolStep.Symbol == Device.Child("Flow.Nominal"))
                    {
                        double? initialFlowValue =
                            ((INumericSymbolValue)symbolStep.ToIPropertyStep().SymbolValue).Value;
                        if (initialFlowValue != null)
                            return initialFlowValue.Value;
                    }
                }
            return -1;
        }
        /// <summary>
        /// Same scan as GetInitialFlowValue for SplitFlow.Nominal, also returning -1 when nothing
        /// is found.
        /// </summary>
        private double GetCurrentSplitFlowValue()
        {
            foreach (var timeStep in m_EditMethod.Stages.GetAllTimeSteps())
                foreach (var symbolStep in timeStep.SymbolSteps)
                {
                    if (symbolStep.Symbol == Device.Child("SplitFlow.Nominal"))
                    {
                        double? currentFlowValue =
                            ((INumericSymbolValue)symbolStep.ToIPropertyStep().SymbolValue).Value;
                        if (currentFlowValue != null)
                            return currentFlowValue.Value;
                    }
                }
            return -1;
        }

        /// <summary>
        /// Disable irrelevant flow TextBoxes for certain injection modes and reenable the relevant ones.
        /// </summary>
        private void UpdatePTVGridEnabledState(object sender, EventArgs e)
        {
            // Does nothing for non-PTV inlets. It runs on page entry, on split-mode change, on the
            // ramp and evap checkbox changes, and on EnabledChanged of two grid boxes.
            if (IsPTV)
            {
                // Editor components are switched only in separation-method mode or once the method
                // has been modified; otherwise only the visible Enabled flags change.
                var enablePropertyController = m_EditMethod.Mode == EditMode.SeparationMethod
                                               || m_EditMethod.Modified;

                // The selected mode's binding string is tested by substring. For example,
                // "CT_SplitlessWithSurge" contains "CT", so ctModeEnabled is false and the whole
                // grid is disabled.
                var cryoPhaseCondition = m_SplitModeControl.GetSymbolValue().BindingValue;
                var cryoModeEnabled = cryoPhaseCondition.Contains("LargeVolume");
                var ctModeEnabled = !cryoPhaseCondition.Contains("CT") && !cryoPhaseCondition.Contains("OnColumn");

                // The ramp checkbox is enabled only when the mode string is exactly "LargeVolume"
                // or "Splitless"; for example, "SplitlessWithSurge" does not match and disables
                // it.
                m_PressRampCtrl.Enabled = cryoPhaseCondition.Equals("LargeVolume") || cryoPhaseCondition.Equals("Splitless") ? true : false;

                var evapCondition = m_EvapPhaseCtrl.CheckState == CheckState.Checked;
                var cleanCondition = m_CleanPhaseCtrl.CheckState == CheckState.Checked;
                // The ramp only counts when its checkbox is both checked and enabled, so in a
                // disabled mode a checked ramp leaves the pressure boxes off.
                var rampCondition = m_PressRampCtrl.CheckState == CheckState.Checked && m_PressRampCtrl.Enabled;

                // enable/disable evap controllers etc.
                foreach (var ctrl in m_EvapCtrls)
                {
                    // Evap boxes need the evap phase on and a non-CT, non-OnColumn mode.
                    ctrl.Enabled = evapCondition && ctModeEnabled;
                    if (enablePropertyController)
                    {
                        if (ctrl is SimpleNumericPropertyControl)
                            ((SimpleNumericPropertyControl)ctrl).EditorComponent.Enabled = evapCondition && ctModeEnabled;
                        if (ctrl is ControlledPropertyControl)
                            ((ControlledPropertyControl)ctrl).EditorComponent.Enabled = evapCondition && ctModeEnabled;
                    }
                }

                foreach (var ctrl in m_TransferCtrls)
                {
                    // Transfer boxes depend only on the mode, since the transfer phase has no
                    // checkbox of its own.
                    ctrl.Enabled = ctModeEnabled;
                    if (enablePropertyController)
                    {
                        if (ctrl is SimpleNumericPropertyControl)
                            ((SimpleNumericPropertyControl)ctrl).EditorComponent.Enabled = ctModeEnabled;
                        if (ctrl is ControlledPropertyControl)
                            ((ControlledPropertyControl)ctrl).EditorComponent.Enabled = ctModeEnabled;
                    }
                }

                foreach (var ctrl in m_CleanCtrls)
                {
                    // Clean boxes need the clean phase on and a non-CT, non-OnColumn mode.
                    ctrl.Enabled = cleanCondition && ctModeEnabled;
                    if (enablePropertyController)
                    {
                        if (ctrl is SimpleNumericPropertyControl)
                            ((SimpleNumericPropertyControl)ctrl).EditorComponent.Enabled = cleanCondition && ctModeEnabled;
                        if (ctrl is ControlledPropertyControl)
                            ((ControlledPropertyControl)ctrl).EditorComponent.Enabled = cleanCondition && ctModeEnabled;
                    }
                }

                // enable/disable the correct text boxes etc. for the inject phase
                m_TextBoxInjPressure.Enabled = rampCondition && ctModeEnabled;

                // enable/disable the correct text boxes etc. for the evaporation phase
                m_TextBoxEvapPressure.Enabled = evapCondition && rampCondition && ctModeEnabled;

                // enable/disable the correct text boxes etc. for the transfer phase
                m_TextBoxTransPressure.Enabled = rampCondition && ctModeEnabled;

                // now handle flow fields etc.
                m_TextBoxInjTime.Enabled = ctModeEnabled;
                // Flow boxes and the inject/evap backflush also need a mode containing
                // "LargeVolume". For example, in "Splitless" they are disabled while the ramp and
                // pressures may still be enabled.
                m_TextBoxEvapFlow.Enabled = evapCondition &&
                                            cryoModeEnabled && ctModeEnabled;
                m_CheckBoxInjEvapBackflush.Enabled = cryoModeEnabled && ctModeEnabled;
                m_TextBoxInjFlow.Enabled = cryoModeEnabled && ctModeEnabled;
                m_TransferTimeDelay.Enabled = cryoModeEnabled && ctModeEnabled;

                m_PostCycleTempMode.Enabled = ctModeEnabled;

                // The three backflush controls show only when the device has a BackflushCtrl
                // property.
                labelBackflush.Visible = m_CheckBoxInjEvapBackflush.Visible = m_CheckBoxCleanBackflush.Visible = Device.Child("BackflushCtrl") != null;

                if (enablePropertyController)
                {
                    m_TextBoxTransPressure.EditorComponent.Enabled = ctModeEnabled && rampCondition;
                    m_TextBoxEvapPressure.EditorComponent.Enabled = ctModeEnabled && evapCondition && rampCondition;
                    m_TextBoxEvapFlow.EditorComponent.Enabled = evapCondition && cryoModeEnabled && ctModeEnabled;
                    m_TextBoxInjFlow.Enabled = cryoModeEnabled && ctModeEnabled;
                    // The backflush editor component is checked for null before it is copied from
                    // the checkbox's own state.
                    if (m_CheckBoxInjEvapBackflush.EditorComponent != null)
                        m_CheckBoxInjEvapBackflush.EditorComponent.Enabled = m_CheckBoxInjEvapBackflush.Enabled;
                }
            }
        }

        /// <summary>
        /// Header texts show each column's range and unit taken from the Evap properties, so every
        /// phase row shares those limits. The casts assume the device provides all five Evap
        /// properties as numeric properties.
        /// </summary>
        private void UpdatePTVGridLabels()
        {
            double min = (Device.Child("EvapPressure") as INumericProperty).DataType.Range.Minimum;
            double max = (Device.Child("EvapPressure") as INumericProperty).DataType.Range.Maximum;
            string unit = (Device.Child("EvapPressure") as INumericProperty).DataType.DefaultUnit;
            labelPressure.Text = string.Format(InletLabels.PtvPressure, min, max, unit);

            min = (Device.Child("EvapRamp") as INumericProperty).DataType.Range.Minimum;
            max = (Device.Child("EvapRamp") as INumericProperty).DataType.Range.Maximum;
            unit = (Device.Child("EvapRamp") as INumericProperty).DataType.DefaultUnit;
            labelTempRate.Text = string.Format(InletLabels.PtvRamp, min, max, unit);

            min = (Device.Child("EvapTemperature") as INumericProperty).DataType.Range.Minimum;
            max = (Device.Child("EvapTemperature") as INumericProperty).DataType.Range.Maximum;
            unit = (Device.Child("EvapTemperature") as INumericProperty).DataType.DefaultUnit;
            labelTemp.Text = string.Format(InletLabels.PtvTemperature, min, max, unit);

            min = (Device.Child("EvapTime") as INumericProperty).DataType.Range.Minimum;
            max = (Device.Child("EvapTime") as INumericProperty).DataType.Range.Maximum;
            unit = (Device.Child("EvapTime") as INumericProperty).DataType.DefaultUnit;
            labelTime.Text = string.Format(InletLabels.PtvTime, min, max, unit);

            min = (Device.Child("EvapFlow") as INumericProperty).DataType.Range.Minimum;
            max = (Device.Child("EvapFlow") as INumericProperty).DataType.Range.Maximum;
            unit = (Device.Child("EvapFlow") as INumericProperty).DataType.DefaultUnit;
            labelFlow.Text = string.Format(InletLabels.PtvFlow, min, max, unit);
        }

        #endregion Event Handler

        #region helper functions

        /// <summary>
        /// Builds the split-mode selector as a conditional control. Each Condition pairs a test on
        /// the selected mode's numeric code with the controls shown for it, and enable conditions
        /// are then added for pulse and cold-phase controls. The panel's first child is kept when
        /// it is cleared.
        /// </summary>
        private void CreateSplitControls()
        {
            middleLeftPanel.SuspendLayout();
            ClearPanel(middleLeftPanel, false);

            m_SplitModeValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Split", m_Inlet, ModePropertyName);

            m_SplitLessMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Splitless", m_Inlet, ModePropertyName);

            m_SplitLessSurgeMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("SplitlessWithSurge", m_Inlet, ModePropertyName);

            // "Split" and "Splitless" are kept in the septum fields only for a Septum inlet. The
            // same codes are stored in the PTV fields below only for a PTV inlet, so each inlet
            // type matches exactly one set.
            if (m_InletType != Trace1300InletType.Septum)
            {
                m_SplitModeValue = null;
                m_SplitLessMode = null;
            }

            m_PtvSplitModeValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Split", m_Inlet, ModePropertyName);
            m_ptvSplitLessMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Splitless", m_Inlet, ModePropertyName);
            m_CtSplitModeValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("CT_Split", m_Inlet, ModePropertyName);
            m_ctSplitLessMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("CT_Splitless", m_Inlet, ModePropertyName);
            m_ctSplitLessSurgeMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("CT_SplitlessWithSurge", m_Inlet, ModePropertyName);
            m_ptvLargeVolumeMode = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("LargeVolume", m_Inlet, ModePropertyName);
            m_OnColumnModeValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("OnColumn", m_Inlet, ModePropertyName);
            if (m_InletType != Trace1300InletType.PTV)
            {
                m_PtvSplitModeValue = null;
                m_ptvSplitLessMode = null;
            }

            m_OffPostCycleValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Off", m_Inlet, TempModePropertyName);
            m_CoolDownPostCycleValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("CoolDown", m_Inlet, TempModePropertyName);
            m_MaintainPostCycleValue = AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Maintain", m_Inlet, TempModePropertyName);

            // The two purge controls are paired only when both exist: the stop-purge field lives
            // inside the purge controller and is enabled while IsNotSplitMode returns true for the
            // checkbox value.
            m_ConstSeptumPurgeController = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, "ConstSeptumPurge", GetResourceString("ConstSeptumPurge"));
            m_StopPurgeForControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Inlet, "StopPurgeFor", GetResourceString("StopPurgeFor"));
            if (m_ConstSeptumPurgeController != null && m_StopPurgeForControl != null)
            {
                m_ConstSeptumPurgeController.AddControlsOnlyToPanel(new List<Control> { m_StopPurgeForControl });
                m_ConstSeptumPurgeController.AddEnableCondition(IsNotSplitMode, new List<Control> { m_StopPurgeForControl });
            }

            // Condition lists built below are handed to the conditional control in the order they
            // are added.
            var conditions = new List<Condition>(10);

            // Split-flow checkbox for every split, splitless and large-volume mode, but not
            // OnColumn. When it is checked (value above 0.5) it shows the split flow and ratio
            // controls. GetSplitFlowAndRatioControls runs now, while the list is built, whatever
            // the selected mode.
            conditions.Add(new Condition(item => item == m_SplitLessMode ||
                                                 item == m_SplitLessSurgeMode ||
                                                 item == m_ptvSplitLessMode ||
                                                 item == m_PtvSplitModeValue ||
                                                 item == m_CtSplitModeValue ||
                                                 item == m_SplitModeValue ||
                                                 item == m_ctSplitLessMode ||
                                                 item == m_ctSplitLessSurgeMode ||
                                                 item == m_ptvLargeVolumeMode,
                                                 new List<AdvancedPropertyControlDefinition>
                                                     {
                                                        new AdvancedPropertyConditionalControlDefinition(
                                                              "SplitFlowCtrl",
                                                              GetResourceString("SplitFlowCtrl"),
                                                              ControlType.CheckBox,
                                                              new List<Condition>
                                                              {
                                                                  new Condition(
                                                                      elem => elem > .5,
                                                                      GetSplitFlowAndRatioControls())
                                                              })
                                                     }));
            // Splitless time appears only in the splitless, surge and large-volume modes, never in
            // plain Split.
            conditions.Add(new Condition(item => item == m_SplitLessMode ||
                                                 item == m_SplitLessSurgeMode ||
                                                 item == m_ptvSplitLessMode ||
                                                 item == m_ctSplitLessMode ||
                                                 item == m_ctSplitLessSurgeMode ||
                                                 item == m_ptvLargeVolumeMode,
                                                 new List<AdvancedPropertyControlDefinition>
                                                     {
                                                        new AdvancedPropertyControlDefinition(
                                                              "SplitlessTime",
                                                              GetResourceString("SplitlessTime"),
                                                              ControlType.Edit)
                                                     }));
            // The purge flow checkbox is the only condition that also covers OnColumn; its nominal
            // value field shows while it is checked.
            conditions.Add(new Condition(item => item == m_SplitLessMode ||
                                                 item == m_SplitLessSurgeMode ||
                                                 item == m_ptvSplitLessMode ||
                                                 item == m_PtvSplitModeValue ||
                                                 item == m_CtSplitModeValue ||
                                                 item == m_SplitModeValue ||
                                                 item == m_ctSplitLessMode ||
                                                 item == m_ctSplitLessSurgeMode ||
                                                 item == m_ptvLargeVolumeMode ||
                                                 item == m_OnColumnModeValue,
                                                 new List<AdvancedPropertyControlDefinition>
                                                     {
                                                        new AdvancedPropertyConditionalControlDefinition(
                                                              "PurgeFlowCtrl",
                                                              GetResourceString("PurgeFlowCtrl"),
                                                              ControlType.CheckBox,
                                                              new List<Condition>
                                                              {
                                                                  new Condition(
                                                                      elem => elem > .5,
                                                                      new List<AdvancedPropertyControlDefinition>
                                                                      {
                                                                        new AdvancedPropertyControlDefinition(
                                                                            "PurgeFlow.Nominal",
                                                                            GetResourceString("PurgeFlowNominal"),
                                                                            ControlType.Edit)
                                                                      })
                                                              })
                                                     }));

            if (m_ConstSeptumPurgeController != null)
            {
                // Constant septum purge appears only in splitless-type and large-volume modes and
                // only when the device has that property.
                conditions.Add(new Condition(item => item == m_SplitLessMode ||
                                                     item == m_SplitLessSurgeMode ||
                                                     item == m_ptvSplitLessMode ||
                                                     item == m_ptvLargeVolumeMode ||
                                                     item == m_ctSplitLessMode ||
                                                     item == m_ctSplitLessSurgeMode,
                                                     new List<Control>
                                                     {
                                                        // Main controls
                                                        m_ConstSeptumPurgeController
                                                     }));
            }

            // Pulse pressure and time appear only in the two surge modes.
            conditions.Add(new Condition(item => item == m_SplitLessSurgeMode ||
                                                 item == m_ctSplitLessSurgeMode,
                                                 new List<AdvancedPropertyControlDefinition>
                                                     {
                                                        new AdvancedPropertyControlDefinition(
                                                            "PulsePressure",
                                                            GetResourceString("PulsePressure"),
                                                            ControlType.Edit),
                                                        new AdvancedPropertyControlDefinition(
                                                            "PulseTime",
                                                            GetResourceString("PulseTime"),
                                                            ControlType.Edit),
                                                     }));
            // Vacuum correction gets a help bubble with its range and shows in all split,
            // splitless and large-volume modes when the device has it.
            var vacuumCorrectionController = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, "VacuumCorrection", GetResourceString("VacuumCompensation"));
            if (vacuumCorrectionController != null)
            {
                AddHelpHandler(vacuumCorrectionController, "VacuumCorrection");
                conditions.Add(new Condition(item => item == m_SplitModeValue ||
                                                     item == m_SplitLessMode ||
                                                     item == m_SplitLessSurgeMode ||
                                                     item == m_PtvSplitModeValue ||
                                                     item == m_ptvSplitLessMode ||
                                                     item == m_ptvLargeVolumeMode ||
                                                     item == m_CtSplitModeValue ||
                                                     item == m_ctSplitLessMode ||
                                                     item == m_ctSplitLessSurgeMode,
                                                     new List<Control>
                                                     {
                                                        vacuumCorrectionController
                                                     }));
            }
            conditions.Add(new Condition(item => item == m_SplitLessMode ||
                                                 item == m_SplitLessSurgeMode ||
                                                 item == m_ptvSplitLessMode ||
                                                 item == m_PtvSplitModeValue ||
                                                 item == m_CtSplitModeValue ||
                                                 item == m_SplitModeValue ||
                                                 item == m_ctSplitLessMode ||
                                                 item == m_ctSplitLessSurgeMode ||
                                                 item == m_ptvLargeVolumeMode,
                                                 new List<AdvancedPropertyControlDefinition>
                                                     {
                                                        new AdvancedPropertyConditionalControlDefinition(
                                                              "GasSaverCtrl",
                                                              GetResourceString("GasSaver"),
                                                              ControlType.CheckBox,
                                                              new List<Condition>
                                                              {
                                                                  new Condition(
                                                                      elem => elem > .5,
                                                                      new List<AdvancedPropertyControlDefinition>
                                                                      {
                                                                        new AdvancedPropertyControlDefinition("GasSaverFlow", GetResourceString("GasSaverFlow"), ControlType.Edit),
                                                                        new AdvancedPropertyControlDefinition("GasSaverTime", GetResourceString("GasSaverTime"), ControlType.Edit),
                                                                      })
                                                              })
                                                     }));

            // The backflush group nests twice: the checkbox shows the start time and a
            // custom-duration checkbox, and that checkbox in turn shows the duration field.
            if (Device.Child("BackflushCtrl") != null)
            {
                conditions.Add(new Condition(item => item == m_SplitModeValue ||
                                                     item == m_SplitLessMode ||
                                                     item == m_SplitLessSurgeMode ||
                                                     item == m_CtSplitModeValue ||
                                                     item == m_ctSplitLessMode ||
                                                     item == m_ctSplitLessSurgeMode,
                                                     new List<AdvancedPropertyControlDefinition>
                                                     {
                                                        new AdvancedPropertyConditionalControlDefinition(
                                                              "BackflushCtrl",
                                                              GetResourceString("BackflushCtrl"),
                                                              ControlType.CheckBox,
                                                              new List<Condition>
                                                              {
                                                                  new Condition(
                                                                      elem => elem > .5,
                                                                      new List<AdvancedPropertyControlDefinition>
                                                                      {
                                                                        new AdvancedPropertyControlDefinition("BackflushStartTime", GetResourceString("BackflushStartTime"), ControlType.Edit),
                                                                        new AdvancedPropertyConditionalControlDefinition(
                                                                              "BackflushCustomDurationCtrl",
                                                                              GetResourceString("BackflushCustomDurationCtrl"),
                                                                              ControlType.CheckBox,
                                                                              new List<Condition>
                                                                              {
                                                                                  new Condition(
                                                                                      elem => elem > .5,
                                                                                      new List<AdvancedPropertyControlDefinition>
                                                                                      {
                                                                                        new AdvancedPropertyControlDefinition("BackflushCustomDuration", GetResourceString("BackflushCustomDuration"), ControlType.Edit),
                                                                                      })
                                                                              }),
                                                                      })
                                                              })
                                                     }));
            }

            m_HeSaverModeController = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, "HeSaverMode", GetResourceString("HeSaverMode"));
            m_HeSaverDelayControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Inlet, "HeSaverDelay", GetResourceString("HeSaverDelay"));
            if (m_HeSaverModeController != null && m_HeSaverDelayControl != null)
            {
                // The He saver delay is enabled only in septum Split mode with the saver checkbox
                // on; see IsSplitModeAndSomethingElseEnabled.
                m_HeSaverModeController.AddEnableCondition(IsSplitModeAndSomethingElseEnabled, new List<Control> { m_HeSaverDelayControl });
                // The test item => true shows the He saver controls in every mode.
                conditions.Add(
                    new Condition(
                        item => true,
                        new List<Control>
                         {
                             // Main controls
                             m_HeSaverModeController,
                             m_HeSaverDelayControl
                         }));
            }

            if (Device.Child("GSVStartTime") != null && Device.Child("GSVDuration") != null)
            {
                // GSV timing shows only for the septum Split code; on other inlet types
                // m_SplitModeValue is null, so the test never matches.
                conditions.Add(new Condition(
                    item => item == m_SplitModeValue,
                    new List<AdvancedPropertyControlDefinition>
                        {
                            new AdvancedPropertyControlDefinition("GSVStartTime", GetResourceString("GSVStartTime"), ControlType.Edit),
                            new AdvancedPropertyControlDefinition("GSVDuration", GetResourceString("GSVDuration"), ControlType.Edit),
                        }));
            }
            // TryCreate may return null, in which case nothing is added and m_SplitModeControl
            // stays null, which the helpers check.
            var conditionalControl = AdvancedControlFactory.TryCreate(new AdvancedPropertyConditionalControlDefinition(ModePropertyName, GetResourceString(ModePropertyName), ControlType.LegalValues, conditions), m_Inlet);

            if (conditionalControl != null)
            {
                middleLeftPanel.Controls.Add(conditionalControl);

                // The selector inside the conditional control is found by type, taking the first
                // LegalValuesPropertyControl child.
                m_SplitModeControl = conditionalControl.Controls.OfType<LegalValuesPropertyControl>().FirstOrDefault();

                if (Device.Child(ModePropertyName) is INumericProperty)
                {
                    m_SplitModeType = ((INumericProperty)Device.Child(ModePropertyName)).DataType;
                }

                // Make sure there is no null controls in the pulse controls list - this is just being extra safe
                m_PulseCtrls.RemoveAll(elem => elem == null);
                if (m_PulseCtrls != null &&
                    m_PulseCtrls.Count > 0
                    )
                {
                    m_SplitModeControl.AddEnableCondition(
                        d =>
                        {
                            // UpdateActiveMode runs inside the condition so the mode name and plot
                            // button are current before the name is tested; pulse controls need a
                            // "Surge" mode that is not OnColumn.
                            UpdateActiveMode(d);
                            return m_PulseCtrls != null &&
                                   m_PulseCtrls.Count > 0 &&
                                   !string.IsNullOrEmpty(m_ActiveInletMode) &&
                                   m_ActiveInletMode.Contains("Surge") &&
                                   !m_ActiveInletMode.Contains("OnColumn");
                        },
                        m_PulseCtrls
                        );
                }

                // Make sure there is no null controls in the clean/evap lists - this is just being extra safe
                var allControls = new List<Control>();
                allControls.Add(m_CleanPhaseCtrl);
                allControls.Add(m_PressRampCtrl);
                allControls.Add(m_CryoCtrl);
                allControls.Add(m_EvapPhaseCtrl);
                allControls.AddRange(m_CryoCtrls);
                allControls.RemoveAll(elem => elem == null);
                // The cold-phase checkboxes and cryo controls are enabled only for a PTV inlet in
                // a mode not starting with "CT" and not containing "OnColumn".
                if (allControls.Count > 0)
                {
                    m_SplitModeControl.AddEnableCondition(
                        d =>
                        {
                            UpdateActiveMode(d);
                            return m_InletType == Trace1300InletType.PTV &&
                                   !string.IsNullOrEmpty(m_ActiveInletMode) &&
                                   !m_ActiveInletMode.StartsWith("CT") &&
                                   !m_ActiveInletMode.Contains("OnColumn"); // Cold phase disabled for CT inject mode
                        },
                        allControls
                        );
                }
            }

            middleLeftPanel.ResumeLayout();
            // Aligns the controls of the whole left panel by their labels after both panels are
            // filled.
            var layoutManager = new AdvancedControlsLayoutManager();
            layoutManager.AlignControlsAccordingToLabels(leftPanel);
        }

        /// <summary>
        /// Creates the split flow control and a flow panel holding the ratio label and box, and
        /// stores all three in fields for the ratio handlers.
        /// </summary>
        private List<Control> GetSplitFlowAndRatioControls()
        {
            m_SplitFlowControl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(Device, "SplitFlow.Nominal", GetResourceString("SplitFlow"));

            var tmpPanel = new FlowLayoutPanel();
            tmpPanel.Margin = tmpPanel.Padding = new Padding(0);
            tmpPanel.Dock = DockStyle.Fill;
            tmpPanel.AutoSize = true;
            tmpPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tmpPanel.FlowDirection = FlowDirection.LeftToRight;

            m_LabelSplitRatio = new Label();
            m_LabelSplitRatio.Margin = new Padding(3, 6, 0, 3);
            m_LabelSplitRatio.AutoSize = true;
            m_LabelSplitRatio.Text = GetResourceString("SplitRatio");
            m_LabelSplitRatio.Name = "laPropertyName";

            m_TextBoxSplitRatio = new TextBox();
            m_TextBoxSplitRatio.Name = "PropertyValue";
            // The ratio box takes the size of the second child of the split flow control's first
            // child, so that control must exist and have that nesting.
            m_TextBoxSplitRatio.Size = m_SplitFlowControl.Controls[0].Controls[1].Size;
            m_TextBoxSplitRatio.Margin = new Padding(3, 3, 3, 3);
            m_TextBoxSplitRatio.TextChanged += SplitRatio_TextChanged;

            tmpPanel.Controls.Add(m_LabelSplitRatio);
            tmpPanel.Controls.Add(m_TextBoxSplitRatio);

            return new List<Control>()
                                   {
                                       m_SplitFlowControl,
                                       tmpPanel
                                   };
        }

        private void AttachSplitRatioPresenters()
        {
            // The ratio value is created from this numeric type, and the two presenters show its
            // errors as an icon and as a back colour on the ratio box.
            var myTypeNumeric = m_EditMethod.ChromeleonTypes.CreateNumericType(0, 10000, 1, string.Empty);
            m_MySplitRatioSymbolValue = m_EditMethod.ChromeleonTypes.CreateNumericSymbolValue(myTypeNumeric);

            new IconErrorPresenter(m_TextBoxSplitRatio, new SymbolValueValidator { SymbolValue = m_MySplitRatioSymbolValue });
            new BackColorErrorPresenter(m_TextBoxSplitRatio, new SymbolValueValidator { SymbolValue = m_MySplitRatioSymbolValue });
        }

        /// <summary>
        /// Recomputes the ratio from a new split flow. For example, a split flow of 60 with initial
        /// flow 1.5 gives "40". A zero initial flow is skipped, because the division would give
        /// infinity or NaN.
        /// </summary>
        private void SplitFlow_ValueChanged(object sender, EventArgs args)
        {
            if (!m_SplitFlowRatioUpdating && !m_InitialFlowValue.Equals(0d))
            {
                m_SplitFlowRatioUpdating = true;

                // Set the ratio textbox 
                m_TextBoxSplitRatio.Text =
                    (Double.Parse(m_SplitFlowControl.GetSymbolValue().BindingValue) / m_InitialFlowValue).
                    ToString("F0", NumberFormatInfo.CurrentInfo);

                m_SplitFlowRatioUpdating = false;
            }
        }

        /// <summary>
        /// Turns a typed ratio into a split flow setpoint when the text validates, parses and stays
        /// within the split flow symbol's range; otherwise the error is set on the ratio value.
        /// </summary>
        private void SplitRatio_TextChanged(object sender, EventArgs args)
        {
            if (!m_SplitFlowRatioUpdating && !m_InitialFlowValue.Equals(0d))
            {
                m_SplitFlowRatioUpdating = true;

                // Test if the string can be converted into a number
                ParseResult result = m_MySplitRatioSymbolValue.ValidateValue(m_TextBoxSplitRatio.Text);
                if (result.Success)
                {
                    m_MySplitRatioSymbolValue.ConstraintError.ResetError();

                    double ratio;
                    if (Double.TryParse(m_TextBoxSplitRatio.Text, out ratio))
                    {
                        // Example: ratio 33 with initial flow 1.2 gives 39.6, which must lie
                        // within the split flow range and is written as "40" by the F0 format.
                        ratio *= m_InitialFlowValue;
                        if (m_SplitFlowControl.GetSymbolValue().Symbol is INumericProperty &&
                            ratio >= ((INumericProperty)m_SplitFlowControl.GetSymbolValue().Symbol).DataType.Range.Minimum &&
                            ratio <= ((INumericProperty)m_SplitFlowControl.GetSymbolValue().Symbol).DataType.Range.Maximum)
                        {
                            // Set the Split Flow setpoint
                            m_SplitFlowControl.GetSymbolValue().BindingValue = (Double.Parse(m_TextBoxSplitRatio.Text) * m_InitialFlowValue).ToString("F0", NumberFormatInfo.CurrentInfo);
                        }
                    }
                }
                else
                {
                    m_MySplitRatioSymbolValue.ConstraintError.SetError(result.ErrorMessage);
                }
                m_SplitFlowRatioUpdating = false;
            }
        }

        /// <summary>
        /// Used as an enable condition with the purge checkbox value: true when it is below 0.5,
        /// that is unchecked. It also refreshes the stop-purge state as a side effect.
        /// </summary>
        private bool IsNotSplitMode(double controllerValue)
        {
            UpdateStopPurgeForControlActivationState();
            return controllerValue < 0.5;
        }

        /// <summary>
        /// One handler keeps every mode-dependent control in step; the non-PTV parts return early
        /// inside their helpers.
        /// </summary>
        private void SplitModeChanged(object sender, PropertyChangedEventArgs args)
        {
            UpdateStopPurgeForControlActivationState();
            UpdateHeSaverControlActivationState();
            UpdateTempCtrlEnableState();
            UpdatePTVGridEnabledState(sender, args);
            UpdateSplitRatioEnabledState();

        }

        /// <summary>
        /// Ratio box and label are enabled only when the selected code equals one of the three
        /// Split codes; in every other mode they stay disabled.
        /// </summary>
        private void UpdateSplitRatioEnabledState()
        {
            // make sure the controls exist
            if (m_LabelSplitRatio != null &&
                m_TextBoxSplitRatio != null &&
                m_SplitModeControl != null
                )
            {
                // Actually, only enable if Split as selected
                // Otherwise, disable
                m_TextBoxSplitRatio.Enabled = m_LabelSplitRatio.Enabled =
                                              m_SplitModeControl.GetSymbolValue().Value == m_SplitModeValue ||
                                              m_SplitModeControl.GetSymbolValue().Value == m_PtvSplitModeValue ||
                                              m_SplitModeControl.GetSymbolValue().Value == m_CtSplitModeValue;
            }
        }

        /// <summary>
        /// Stop purge is enabled only outside the three Split modes and only while constant septum
        /// purge is absent or unchecked. It is left unchanged while the selected mode has no value.
        /// </summary>
        private void UpdateStopPurgeForControlActivationState()
        {
            if (m_SplitModeControl != null && m_StopPurgeForControl != null)
            {
                var value = m_SplitModeControl.GetSymbolValue();
                if (value != null && value.Value != null)
                {
                    var curMode = value.Value;
                    m_StopPurgeForControl.Enabled =
                        !(curMode == m_SplitModeValue ||
                        curMode == m_CtSplitModeValue ||
                        curMode == m_PtvSplitModeValue)
                        && (m_ConstSeptumPurgeController == null || m_ConstSeptumPurgeController.CheckState == CheckState.Unchecked);
                    // The editor component follows the visible state only in separation-method
                    // mode or once the method has been modified.
                    if (m_Page.Component.EditMethod.Modified ||
                        m_Page.Component.EditMethod.Mode == EditMode.SeparationMethod)
                    {
                        m_StopPurgeForControl.EditorComponent.Enabled = m_StopPurgeForControl.Enabled;
                    }
                }
            }
        }

        private void UpdateHeSaverControlActivationState()
        {
            if (m_HeSaverModeController != null && m_HeSaverDelayControl != null)
            {
                // Enable only when He saver mode is on and Split mode is on
                m_HeSaverDelayControl.Enabled = IsSplitModeAndSomethingElseEnabled(
                    m_HeSaverModeController.CheckState == CheckState.Checked ? 1 : 0);
                if (m_Page.Component.EditMethod.Modified ||
                    m_Page.Component.EditMethod.Mode == EditMode.SeparationMethod)
                {
                    m_HeSaverDelayControl.EditorComponent.Enabled = m_HeSaverDelayControl.Enabled;
                }
            }
        }

        /// <summary>
        /// True only when the selected code equals m_SplitModeValue, which is non-null only on
        /// Septum inlets, and the controller value is above 0.5; any missing piece gives false.
        /// </summary>
        private bool IsSplitModeAndSomethingElseEnabled(double controllerValue)
        {
            if (m_SplitModeControl != null)
            {
                var value = m_SplitModeControl.GetSymbolValue();
                if (value != null)
                {
                    var curMode = value.Value;
                    if (curMode != null)
                    {
                        return curMode == m_SplitModeValue &&
                               controllerValue > 0.5;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Temperature control is disabled only when the selected code equals the OnColumn code; if
        /// the device has no OnColumn value the field is null and the control stays enabled.
        /// </summary>
        private void UpdateTempCtrlEnableState()
        {
            // Disable temp control for on column mode
            m_TempCtrl.Enabled = m_SplitModeControl.GetSymbolValue().Value != m_OnColumnModeValue;
        }

        /// <summary>
        /// Builds the temperature section, the property-list controls and the utility buttons. It
        /// places phase and transfer controls on the lower right and the rest on the upper left,
        /// then wires the phase checkboxes to their grid boxes.
        /// </summary>
        private void CreateControls()
        {
            upperLeftPanel.SuspendLayout();

            // add a separator line
            var separator = CreateSeparator(GetResourceString("TemperatureSettings"));
            // The separator is added only together with the temperature control. Without one, the
            // upper-left panel is emptied and collapsed to zero height.
            Control ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, "TempCtrl", InletProperties.Temperature, InletLabels.TempCtrl, InletLabels.TemperatureNominal);

            if (ctrl != null)
            {
                upperLeftPanel.Controls.Add(separator);
                upperLeftPanel.Controls.Add(ctrl);
                m_TempCtrl = ctrl;
            }
            else
            {
                ClearPanel(upperLeftPanel, true);
                upperLeftPanel.MinimumSize = new System.Drawing.Size(0, 0);
                upperLeftPanel.Height = 0;
            }

            if (m_Inlet.Child("InletType") is INumericProperty)
            {
                var inletTypePar = (INumericProperty)m_Inlet.Child("InletType");

                if (inletTypePar.Value != null)
                {
                    int value = Convert.ToInt32(inletTypePar.Value.Value);
                    // The value indexes c_inlTypes; for example, 2 selects "PTV" as the resource
                    // key, and anything outside 0 to 3 leaves the description unset.
                    if (value >= 0 && value < c_inlTypes.Length)
                    {
                        m_InletTypeDescription = GetResourceString(c_inlTypes[value]);
                    }
                }
            }
            m_PulseCtrls = new List<Control>(2);

            // Rows are processed in InletPropertyList order, which is also the order controls are
            // added to the panels.
            foreach (PropDef myRow in InletProperties.InletPropertyList)
            {
                ctrl = null;
                // Headline kinds become separators; Controller rows pair a property with its
                // nominal value. A row whose property the device lacks gets a null control and is
                // skipped below.
                switch (myRow.PropClass)
                {
                    case PropertyControlClass.MajorHeadline:
                    case PropertyControlClass.Headline:
                        {
                            ctrl = CreateSeparator(GetResourceString(myRow.PropName));
                            break;
                        }
                    case PropertyControlClass.Controller:
                        {
                            ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, myRow.PropName, myRow.NominalName, GetResourceString(myRow.PropName), GetResourceString(myRow.NominalName));
                            break;
                        }
                    case PropertyControlClass.SimpleEdit:
                        {
                            ctrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Inlet, myRow.PropName, GetResourceString(myRow.PropName));
                            break;
                        }
                    case PropertyControlClass.LegalValues:
                        {
                            ctrl = AdvancedControlFactory.CreateLegalValuesPropertyControl(m_Inlet, myRow.PropName, GetResourceString(myRow.PropName));
                            break;
                        }
                    case PropertyControlClass.CheckBox:
                        {
                            ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, myRow.PropName, GetResourceString(myRow.PropName));
                            break;
                        }
                    case MasterInletPage.PropertyControlClass.SimpleCheckBox:
                        {
                            ctrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Inlet, myRow.PropName, GetResourceString(myRow.PropName));
                            if (ctrl != null)
                            {
                                AddHelpHandler(ctrl, myRow.PropName);
                            }
                            break;
                        }
                }

                if (ctrl != null)
                {
                    myRow.AddControl(ctrl);
                }

                if (String.Compare(myRow.PropName, "ConstSeptumPurge", StringComparison.InvariantCulture) == 0 && ctrl != null)
                {
                    m_ConstSepPurgeCtrl = (ControlledPropertyControl)ctrl;
                    // The purge control is enabled by values below 0.5, so it is active while the
                    // controlling value is off.
                    m_ConstSepPurgeCtrl.SetEnableCondition((d) => d < 0.5);
                    m_ConstSepPurgeCtrl.ThreeState = false;
                }
                else if (String.Compare(myRow.PropName, "RampedPressureCtrl", StringComparison.InvariantCulture) == 0 && ctrl != null)
                {
                    m_PressRampCtrl = (ControlledPropertyControl)ctrl;
                    m_PressRampCtrl.ThreeState = false;
                    // The ramp checkbox owns the inject pressure box and enables it through
                    // MyEnableCondition, so pressure is editable only for a PTV inlet outside CT
                    // modes.
                    m_PressRampCtrl.AddControlRange(new List<Control> { m_TextBoxInjPressure }, false);
                    m_PressRampCtrl.SetEnableCondition(MyEnableCondition);
                }
                else if (String.Compare(myRow.PropName, "EvapPhaseCtrl", StringComparison.InvariantCulture) == 0 && ctrl != null)
                {
                    m_EvapPhaseCtrl = (ControlledPropertyControl)ctrl;
                    m_EvapPhaseCtrl.ThreeState = false;
                }
                else if (String.Compare(myRow.PropName, "CleanPhaseCtrl", StringComparison.InvariantCulture) == 0 && ctrl != null)
                {
                    m_CleanPhaseCtrl = (ControlledPropertyControl)ctrl;
                    m_CleanPhaseCtrl.ThreeState = false;
                }
                else if (String.Compare(myRow.PropName, "CryogenicsCtrl", StringComparison.InvariantCulture) == 0 && ctrl != null)
                {
                    m_CryoCtrl = (ControlledPropertyControl)ctrl;
                    m_CryoCtrl.ThreeState = false;
                }
                else if (myRow.PropName.StartsWith("Pulse") && ctrl != null)
                {
                    m_PulseCtrls.Add(ctrl);
                }

                // IsCryogenicsProp is also true for CryogenicsCtrl, since that row is a
                // SimpleCheckBox and not a CheckBox, so it is excluded by name here.
                if (myRow.IsCryogenicsProp && myRow.PropName != "CryogenicsCtrl")
                {
                    m_CryoCtrls.Add(myRow.MyControl);
                }

                if (ctrl != null)
                {
                    if (String.Compare(myRow.PropName, "TransferDelayTime", StringComparison.InvariantCulture) == 0)
                    {
                        m_TransferTimeDelay = ctrl;
                    }

                    if (String.Compare(myRow.PropName, TempModePropertyName, StringComparison.InvariantCulture) == 0)
                    {
                        m_PostCycleTempMode = ctrl;
                    }

                    // These five rows go to the lower-right panel next to the PTV grid; every
                    // other row goes to the upper-left panel.
                    if (String.Compare(myRow.PropName, "RampedPressureCtrl", StringComparison.InvariantCulture) == 0 ||
                        String.Compare(myRow.PropName, "EvapPhaseCtrl", StringComparison.InvariantCulture) == 0 ||
                        String.Compare(myRow.PropName, "CleanPhaseCtrl", StringComparison.InvariantCulture) == 0 ||
                        String.Compare(myRow.PropName, "TransferDelayTime", StringComparison.InvariantCulture) == 0 ||
                        String.Compare(myRow.PropName, "PostCycleTempMode", StringComparison.InvariantCulture) == 0)
                    {
                        lowerRightPanel.Controls.Add(ctrl);
                    }
                    else
                    {
                        upperLeftPanel.Controls.Add(ctrl);
                    }
                }
            }

            // The PTV header and the grid are shown only for PTV inlets.
            if (IsPTV)
            {
                upperRightPanel.Controls.Add(CreateSeparator(GetResourceString("PTVSettings")));
                ptvRampPanel.Visible = true;
            }
            else
            {
                ptvRampPanel.Visible = false;
            }

            // Each phase checkbox takes over its own grid boxes, with MyEnableCondition deciding
            // when they are enabled.
            if (m_EvapPhaseCtrl != null && m_EvapCtrls != null && m_EvapCtrls.Count > 0)
            {
                m_EvapPhaseCtrl.AddControlRange(m_EvapCtrls, false);
                m_EvapPhaseCtrl.SetEnableCondition(MyEnableCondition);
            }

            if (m_CleanPhaseCtrl != null && m_CleanCtrls != null && m_CleanCtrls.Count > 0)
            {
                m_CleanPhaseCtrl.AddControlRange(m_CleanCtrls, false);
                m_CleanPhaseCtrl.SetEnableCondition(MyEnableCondition);
            }

            if (m_CryoCtrl != null && m_CryoCtrls != null && m_CryoCtrls.Count > 0)
            {
                m_CryoCtrl.AddControlRange(m_CryoCtrls, false);
                m_CryoCtrl.SetEnableCondition(MyEnableCondition);
            }

            // Show only for PTV
            if (IsPTV)
            {
                // The plot button exists only for PTV, which is why UpdateActiveMode and the Paint
                // handler may find it null.
                lowerRightPanel.Controls.Add(PhaseProgramPlotButton);
            }
            lowerRightPanel.Controls.Add(CreateSeparator(InletLabels.Utilities));
            // The vapour volume calculator is offered for PTV and Septum inlets; the column flow
            // calculator and the alignment tool are offered for all inlet types.
            if (m_InletType == Trace1300InletType.PTV || m_InletType == Trace1300InletType.Septum)
            {
                lowerRightPanel.Controls.Add(VapourVolumeCalculatorButton);
            }
            lowerRightPanel.Controls.Add(ColumnFlowCalculatorButton);
            // The assistant button is added only when the registry names an existing file at
            // construction time.
            if (LviAssistantExists)
            {
                lowerRightPanel.Controls.Add(LviAssistantButton);
            }
            lowerRightPanel.Controls.Add(RetentionTimeAlignmentToolButton);

            upperLeftPanel.ResumeLayout();
            var layoutManager = new AdvancedControlsLayoutManager();
            layoutManager.AlignControlsAccordingToLabels(leftPanel);
        }

        /// <summary>
        /// Shows a help bubble with the property's help text and range; it does nothing when the
        /// control or the device property is missing.
        /// </summary>
        private void AddHelpHandler(Control userControl, string propertyName)
        {
            ISymbol symbol = Device.Child(propertyName);

            if (userControl != null && symbol != null)
            {
                var ip = new IconErrorPresenter(userControl, null);
                ip.HelpText = symbol.GetHelpTextWithRange();
                ip.ShowHelpBubble = true;
            }
        }

        private string LviAssistantPath
        {
            get
            {
                // The current-user registry hive is tried under two subkeys, the second being the
                // 32-bit view, and the "PathName" value is used as the path.
                if (m_LviAssistantPath == null)
                {
                    RegistryKey rk = null;
                    RegistryKey cuRk = Registry.CurrentUser;
                    if (cuRk != null)
                    {
                        rk = cuRk.OpenSubKey(@"Software\Classes\VirtualStore\Machine\Software\SL-LV Assistant\");
                        if (rk == null)
                        {
                            rk = cuRk.OpenSubKey(@"Software\Classes\VirtualStore\Machine\Software\Wow6432Node\SL-LV Assistant\");
                        }
                    }

                    // If neither key exists or the value is missing, the path stays null and the
                    // next access searches again.
                    if (rk != null)
                    {
                        object obj = rk.GetValue("PathName");
                        if (obj != null)
                        {
                            m_LviAssistantPath = obj.ToString();
                        }
                    }
                }
                return m_LviAssistantPath;
            }
        }

        private bool LviAssistantExists
        {
            get
            {
                // Both conditions are checked, so an empty registry entry or a deleted file hides
                // the button and blocks starting the process.
                return !string.IsNullOrEmpty(LviAssistantPath) && File.Exists(LviAssistantPath);
            }
        }

        private Control PhaseProgramPlotButton
        {
            get
            {
                // Each button property creates its button once and returns the same instance
                // afterwards.
                if (m_DisplayPhaseProgramPlot == null)
                {
                    m_DisplayPhaseProgramPlot = CreateButton(InletLabels.DisplayPhaseProgramPlot, InletLabels.DisplayPhaseProgramPlotTooltip, ShowPTVChart_Click);
                }
                return m_DisplayPhaseProgramPlot;
            }
        }

        private Control VapourVolumeCalculatorButton
        {
            get
            {
                if (m_ShowVapourVolumeCalculator == null)
                {
                    m_ShowVapourVolumeCalculator = CreateButton(InletLabels.ShowVapourVolumeCalculator, InletLabels.ShowsTheVapourVolumeCalculator, ShowVapourVolumeCalculator_Click);
                }
                return m_ShowVapourVolumeCalculator;
            }
        }

        private Control ColumnFlowCalculatorButton
        {
            get
            {
                if (m_ShowColumnFlowCalculator == null)
                {
                    m_ShowColumnFlowCalculator = CreateButton(InletLabels.ShowColumnFlowCalculator, InletLabels.ShowsTheColumnFlowCalculator, ShowColumnFlowCalculator_Click);
                }
                return m_ShowColumnFlowCalculator;
            }
        }

        private Control LviAssistantButton
        {
            get
            {
                if (m_ShowLviAssistant == null)
                {
                    m_ShowLviAssistant = CreateButton(InletLabels.ShowLargeVolumeSplitlessAssistant, InletLabels.ShowsTheLargeVolumeSplitlessAssistant, ShowLviAssistant_Click);
                }
                return m_ShowLviAssistant;
            }
        }

        private Control RetentionTimeAlignmentToolButton
        {
            get
            {
                if (m_RetentionTimeAlignmentToolButton == null)
                {
                    m_RetentionTimeAlignmentToolButton = CreateButton(InletLabels.RetentionTimeAlignmentTool, InletLabels.ShowTheRetentionTimeAlignmentTool, OnRetentionTimeAlignmentToolClick);
                }
                return m_RetentionTimeAlignmentToolButton;
            }
        }

        /// <summary>
        /// Buttons size to their text and can only grow, which the Paint handler relies on when it
        /// widens them. Each gets its own tooltip.
        /// </summary>
        private Button CreateButton(string text, string helpString, EventHandler handler)
        {
            var helpString1 = helpString;
            var button = new Button { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowOnly, Text = text, Anchor = AnchorStyles.Bottom | AnchorStyles.Left, Margin = new Padding(9, 3, 3, 5) };
            button.Click += handler;
            var toolTip = new ToolTip();
            toolTip.SetToolTip(button, helpString1);
            return button;
        }

        /// <summary>
        /// Separators have a fixed 350 by 30 size anchored top-left.
        /// </summary>
        private SeparatorLine CreateSeparator(string text)
        {
            var sep = new SeparatorLine
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                Text = text,
                Size = new System.Drawing.Size(350, 30)
            };
            return sep;
        }

        /// <summary>
        /// Maps the selected numeric code to the chart's PTV mode by comparing it against the PTV
        /// and CT codes in turn. A code that matches none of them, including the septum Split code,
        /// falls back to Split.
        /// </summary>
        private Brimerel.GCMS.GC.PTVMode ConvertCMSplitModeToCMTRACE1300SeriesplitMode(double splitMode)
        {
            Brimerel.GCMS.GC.PTVMode traceSplitMode = Brimerel.GCMS.GC.PTVMode.Split;
            if (splitMode == m_PtvSplitModeValue)
                traceSplitMode = Brimerel.GCMS.GC.PTVMode.Split;
            else if (splitMode == m_ptvSplitLessMode)
                traceSplitMode = Brimerel.GCMS.GC.PTVMode.Splitless;
            else if (splitMode == m_CtSplitModeValue)
                traceSplitMode = Brimerel.GCMS.GC.PTVMode.CtSplit;
            else if (splitMode == m_ctSplitLessMode)
                traceSplitMode = Brimerel.GCMS.GC.PTVMode.CtSplitless;
            else if (splitMode == m_ctSplitLessSurgeMode)
                traceSplitMode = Brimerel.GCMS.GC.PTVMode.CtSplitlessWithSurge;
            else if (splitMode == m_ptvLargeVolumeMode)
                traceSplitMode = Brimerel.GCMS.GC.PTVMode.LargeVolume;
            else if (splitMode == m_OnColumnModeValue)
                traceSplitMode = Brimerel.GCMS.GC.PTVMode.OnColumn;
            return traceSplitMode;
        }

        /// <summary>
        /// Maps the post-cycle mode code; an unmatched code falls back to SetPointOff.
        /// </summary>
        private Brimerel.GCMS.GC.PTVPostCycleTempMode ConvertCMPostCycleTemperatureModeToCMTRACE1300SeriesPostCycleTemperatureMode(double modeValue)
        {
            Brimerel.GCMS.GC.PTVPostCycleTempMode traceSplitMode = Brimerel.GCMS.GC.PTVPostCycleTempMode.SetPointOff;
            if (modeValue == m_OffPostCycleValue)
                traceSplitMode = Brimerel.GCMS.GC.PTVPostCycleTempMode.SetPointOff;
            else if (modeValue == m_CoolDownPostCycleValue)
                traceSplitMode = Brimerel.GCMS.GC.PTVPostCycleTempMode.Cooldown;
            else if (modeValue == m_MaintainPostCycleValue)
                traceSplitMode = Brimerel.GCMS.GC.PTVPostCycleTempMode.LastSetTemperature;
            return traceSplitMode;
        }

        /// <summary>
        /// Get some values from PGM file for PTV. Designer creates bizare PGMs...
        /// </summary>
        /// <returns>Some value in inlet PGM</returns>
        private double GetPGMValue(string symbolName)
        {
            // Searches only the COMPONENTS stage. Within a time step the last matching step wins,
            // because the loop runs backwards. Across time steps the earliest one with a match
            // wins. Returns -1 when the symbol has no step or its step holds no value.
            foreach (var tStep in m_EditMethod.Stages.GetStage(SeparationMethodStage.Initial).TimeSteps)
            {
                for (int i = tStep.SymbolSteps.Count - 1; i >= 0; i--)
                {
                    var symbolStep = tStep.SymbolSteps[i];
                    // Device.Child is looked up again for each step and compared by reference with
                    // the step's symbol.
                    if (symbolStep.Symbol == Device.Child(symbolName))
                    {
                        double? value =
                            ((INumericSymbolValue)symbolStep.ToIPropertyStep().SymbolValue).Value;
                        return value ?? -1;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Builds a pressure from a value in the given unit. Only "bar", "kPa" and "psi" are
        /// recognised; any other unit gives 0 bar. For example, 20 with "psi" becomes FromPSI(20).
        /// </summary>
        private Pressure GetTRACE1300SeriesPressure(double value, string unit)
        {
            Pressure TraceV2Pressure = Pressure.FromBar(0);
            switch (unit)
            {
                case "bar":
                    TraceV2Pressure = Pressure.FromBar(value);
                    break;

                case "kPa":
                    TraceV2Pressure = Pressure.FromKPA(value);
                    break;

                case "psi":
                    TraceV2Pressure = Pressure.FromPSI(value);
                    break;
            }

            return TraceV2Pressure;
        }

        /// <summary>
        /// Copies the page's current settings into a fresh PTV method for the chart. Values from
        /// controls are taken only when non-null, and values read through GetPGMValue are skipped
        /// when they come back as -1, leaving the method's defaults.
        /// </summary>
        private void CommitMethod(Brimerel.GCMS.Hermes.PTVMethod ptv)
        {
            // One pressure unit, from EvapPressure, is applied to every pressure copied below.
            var pressureUnit = (Device.Child("EvapPressure") as INumericProperty).DataType.DefaultUnit;

            // get from dropdown box
            INumericSymbolValue symbolValue;
            if (m_SplitModeControl != null)
            {
                symbolValue = m_SplitModeControl.GetSymbolValue();
                if (symbolValue != null)
                {
                    double? splitModeValue = symbolValue.Value;
                    if (splitModeValue != null)
                        ptv.SplitMode = ConvertCMSplitModeToCMTRACE1300SeriesplitMode(splitModeValue.Value);
                }
            }

            var tempCtrl = m_TempCtrl as ControlledPropertyControl;
            ptv.TemperatureEnable = tempCtrl.CheckState == CheckState.Checked;
            symbolValue = tempCtrl.SimpleNumericPropertyControl.GetSymbolValue();
            if (symbolValue != null)
            {
                double? tempValue = symbolValue.Value;
                if (tempValue != null)
                    ptv.Temperature = Temperature.FromCelsius(tempValue.Value);
            }

            // Split flow control counts as on only for a value of exactly 1.
            var flow = GetPGMValue("SplitFlowCtrl");
            if (flow != -1) ptv.SplitFlowEnable = (flow) == 1;

            flow = GetPGMValue("SplitFlow.Nominal");
            if (flow != -1) ptv.SplitFlow = VolumeFlow.FromMilPerMinute(flow);

            flow = GetPGMValue("SplitlessTime");
            if (flow != -1) ptv.SplitlessTime = TimeSpan.FromMinutes(flow);

            flow = GetPGMValue("PulsePressure");
            if (flow != -1) ptv.SurgePressure = GetTRACE1300SeriesPressure(flow, pressureUnit);
            flow = GetPGMValue("PulseTime");
            if (flow != -1) ptv.SurgeDuration = TimeSpan.FromMinutes(flow);

            // Purge flow is read only when its control value is exactly 1.0; otherwise it is set
            // to 0 mL/min, not left at its default.
            flow = GetPGMValue("PurgeFlowCtrl");
            if (Equals(flow, 1.0))
            {
                flow = GetPGMValue("PurgeFlow.Nominal");
                if (flow != -1) ptv.PurgeFlow = VolumeFlow.FromMilPerMinute(flow);
            }
            else
                ptv.PurgeFlow = VolumeFlow.FromMilPerMinute(0);

            // The purge and stop-purge controllers are used without a null check, so the device
            // must provide both for this to work.
            ptv.ConstantSeptumPurge = (m_ConstSeptumPurgeController.CheckState == CheckState.Checked);
            symbolValue = m_StopPurgeForControl.GetSymbolValue();
            if (symbolValue != null)
            {
                double? tempValue = symbolValue.Value;
                if (tempValue != null)
                    ptv.StopPurgeTime = TimeSpan.FromMinutes(tempValue.Value);
            }

            ptv.UseEvaporationPhase = m_EvapPhaseCtrl.CheckState == CheckState.Checked;
            ptv.UseCleaningPhase = m_CleanPhaseCtrl.CheckState == CheckState.Checked;
            ptv.UseRampedPressure = m_PressRampCtrl.CheckState == CheckState.Checked;

            // Transfer delay and post-cycle mode are read through casts of the stored controls, so
            // their types must match what the factory created.
            symbolValue = (m_TransferTimeDelay as SimpleNumericPropertyControl).GetSymbolValue();
            if (symbolValue != null)
            {
                double? delayValue = symbolValue.Value;
                if (delayValue != null)
                    ptv.TransferTemperatureDelay = TimeSpan.FromMinutes(delayValue.Value);
            }

            // now for the "oddities"
            symbolValue = (m_PostCycleTempMode as LegalValuesPropertyControl).GetSymbolValue(); ;
            if (symbolValue != null)
            {
                double? modeValue = symbolValue.Value;
                if (modeValue != null)
                    ptv.PostCycleTemperatureMode = ConvertCMPostCycleTemperatureModeToCMTRACE1300SeriesPostCycleTemperatureMode(modeValue.Value);
            }

            // Properties -> Injection
            var valueAsDouble = m_TextBoxInjPressure.Controller.ValueAsDouble;
            // Grid values come from each box's controller; inject, evap and transfer pressures use
            // the EvapPressure unit, and rates are taken as degrees Celsius per second.
            if (valueAsDouble != null)
                ptv.InjectPressure = GetTRACE1300SeriesPressure(valueAsDouble.Value, pressureUnit);

            valueAsDouble = m_TextBoxInjTime.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.InjectTime = TimeSpan.FromMinutes(valueAsDouble.Value);

            valueAsDouble = m_TextBoxInjFlow.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.InjectFlow = VolumeFlow.FromMilPerMinute(valueAsDouble.Value);

            // Backflush flags are set only when the checkbox has a symbol value, and count as true
            // only for exactly 1.
            if (m_CheckBoxInjEvapBackflush.Controller.SymbolValue != null)
                ptv.InjectBackflush = m_CheckBoxInjEvapBackflush.Controller.ValueAsDouble == 1;

            // Properties -> Evaporation
            valueAsDouble = m_TextBoxEvapPressure.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.EvapPressure = GetTRACE1300SeriesPressure(valueAsDouble.Value, pressureUnit);

            valueAsDouble = m_TextBoxEvapRate.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.EvapRate = TemperatureRate.FromCelsiusPerSecond(valueAsDouble.Value);

            valueAsDouble = m_TextBoxEvapTemp.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.EvapTemperature = Temperature.FromCelsius(valueAsDouble.Value);

            valueAsDouble = m_TextBoxEvapTime.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.EvapTime = TimeSpan.FromMinutes(valueAsDouble.Value);

            valueAsDouble = m_TextBoxEvapFlow.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.EvapFlow = VolumeFlow.FromMilPerMinute(valueAsDouble.Value);

            // Properties -> Transfer
            valueAsDouble = m_TextBoxTransPressure.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.TransferPressure = GetTRACE1300SeriesPressure(valueAsDouble.Value, pressureUnit);

            valueAsDouble = m_TextBoxTransRate.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.TransferRate = TemperatureRate.FromCelsiusPerSecond(valueAsDouble.Value);

            valueAsDouble = m_TextBoxTransTemp.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.TransferTemperature = Temperature.FromCelsius(valueAsDouble.Value);

            valueAsDouble = m_TextBoxTransTime.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.TransferTime = TimeSpan.FromMinutes(valueAsDouble.Value);

            // Properties -> Clean
            valueAsDouble = m_TextBoxCleanRate.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.CleanRate = TemperatureRate.FromCelsiusPerSecond(valueAsDouble.Value);

            valueAsDouble = m_TextBoxCleanTemp.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.CleanTemperature = Temperature.FromCelsius(valueAsDouble.Value);

            valueAsDouble = m_TextBoxCleanTime.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.CleanTime = TimeSpan.FromMinutes(valueAsDouble.Value);

            valueAsDouble = m_TextBoxCleanFlow.Controller.ValueAsDouble;
            if (valueAsDouble != null)
                ptv.CleanFlow = VolumeFlow.FromMilPerMinute(valueAsDouble.Value);

            if (m_CheckBoxCleanBackflush.Controller.SymbolValue != null)
                ptv.CleanBackflush = m_CheckBoxCleanBackflush.Controller.ValueAsDouble == 1;
        }

        /// <summary>
        /// Builds the method from the page, then shows the chart modally. It restores the last
        /// position and saves the new one after the dialog closes.
        /// </summary>
        private void ShowPTVChart_Click(object sender, EventArgs eventArgs)
        {
            var ptvToUse = new Brimerel.GCMS.Hermes.PTVMethod();

            CommitMethod(ptvToUse);

            // The second argument tells the dialog whether the device has a BackflushCtrl
            // property.
            using (var ptvDlg = new Brimerel.GCMS.Hermes.Controls.Method.Inlet.PTVChartDlg(ptvToUse, Device.Child("BackflushCtrl") != null))
            {
                if (!m_rectChart.IsEmpty)
                {
                    ptvDlg.StartPosition = FormStartPosition.Manual;
                    ptvDlg.DesktopBounds = m_rectChart;
                }

                ptvDlg.HelpRequested += dlg_HelpRequested;

                ptvDlg.ShowDialog(this);

                // Save Location of Dialog to make next time opening of dialog, the same
                m_rectChart = ptvDlg.DesktopBounds;
            }
        }

        private void ShowVapourVolumeCalculator_Click(object sender, EventArgs eventArgs)
        {
            // Both calculator dialogs take the device's pressure units from the plug-in and are
            // shown modally over the page.
            var dlg = new Brimerel.GCMS.Hermes.Controls.VaporVolumeCalcDlg
            {
                PressureUnits = m_BrimerelGCPlugIn.GetPressureUnits(Device)
            };
            dlg.ShowDialog(this);
        }

        private void ShowColumnFlowCalculator_Click(object sender, EventArgs eventArgs)
        {
            var dlg = new Brimerel.GCMS.Hermes.Controls.ColumnFlowCalcDlg
            {
                PressureUnits = m_BrimerelGCPlugIn.GetPressureUnits(Device)
            };
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Starts the assistant only when the file exists and no instance started here is still
        /// running, so clicks while it runs do nothing.
        /// </summary>
        private void ShowLviAssistant_Click(object sender, EventArgs eventArgs)
        {
            if (LviAssistantExists && m_LviAssistantProcess == null)
            {
                m_LviAssistantProcess = new Process();
                m_LviAssistantProcess.StartInfo.FileName = LviAssistantPath;
                // EnableRaisingEvents must be true for Exited to fire, which is what frees the
                // field for the next start.
                m_LviAssistantProcess.EnableRaisingEvents = true;
                m_LviAssistantProcess.Start();
                m_LviAssistantProcess.Exited += LviAssistantProcess_Exited;
            }
        }

        /// <summary>
        /// Unhooks, disposes and clears the process field so a new instance can be started.
        /// </summary>
        private void LviAssistantProcess_Exited(object sender, EventArgs e)
        {
            m_LviAssistantProcess.Exited -= LviAssistantProcess_Exited;
            m_LviAssistantProcess.Dispose();
            m_LviAssistantProcess = null;
        }

        /// <summary>
        /// Help requests from the chart dialog open the PTV inlet topic and are marked handled.
        /// </summary>
        private void dlg_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            var mgr = new HelpManager();
            mgr.DisplayTopicId(sender as Control, HelpTopicId.SharedComponents_InletPage_PTV);
            hlpevent.Handled = true;
        }
 
        /// <summary>
        /// Resolves the numeric mode to its discrete name when the SplitMode type is known. The
        /// plot button is enabled only for PTV modes not starting with "CT" and not containing
        /// "OnColumn".
        /// </summary>
        private void UpdateActiveMode(double d)
        {
            var discreteValue = m_SplitModeType == null ? null : m_SplitModeType.DiscreteValues.Find(d);

            if (discreteValue != null)
            {
                m_ActiveInletMode = discreteValue.Name;
            }
            m_DisplayPhaseProgramPlot.Enabled = m_InletType == Trace1300InletType.PTV &&
                                           !string.IsNullOrEmpty(m_ActiveInletMode) &&
                                           !m_ActiveInletMode.StartsWith("CT") &&
                                           !m_ActiveInletMode.Contains("OnColumn");
        }

        /// <summary>
        /// Enables or disables sub pages, the upper-left panel and the editor component together;
        /// the split and grid panels are not touched here.
        /// </summary>
        private void ActivateDeactivatePage(bool state)
        {
            if (m_SubPages != null)
            {
                m_SubPages.ForEach(elem => elem.PageEnabled = state);
            }
            upperLeftPanel.Enabled = state;
            m_EditorComponent.Enabled = state;
        }

        internal Trace1300InletType GetInletType()
        {
            return m_InletType;
        }
        /// <summary>
        /// Returns null when the resource key does not exist.
        /// </summary>
        private string GetResourceString(string itemName)
        {
            return InletLabels.ResourceManager.GetString(itemName);
        }

        /// <summary>
        /// Removes children from the end until only `leave` remain. For example, a panel with five
        /// children and deleteHeadlineToo false keeps just its first child.
        /// </summary>
        private void ClearPanel(Control c, bool deleteHeadlineToo)
        {
            int leave = deleteHeadlineToo ? 0 : 1;
            while (c.Controls.Count > leave)
            {
                c.Controls.RemoveAt(c.Controls.Count - 1);
            }
        }

        /// <summary>
        /// Shared enable condition for phase and ramp controls: the inlet must be PTV, the
        /// controlling value above 0.5, and the active mode unknown or not starting with "CT". For
        /// example, value 1 with mode "CT_Split" gives false.
        /// </summary>
        private bool MyEnableCondition(double d)
        {
            // Also want to disable the cold, evap and clean phases when the inlet mode is PTV_CT_SPLIT or PTV_CT_SPLIT_SLESS or PTV_CT_SLESS_SUR
            // i.e. PTV CT modes are determined by the string return from UpdateActiveMode(d) starting with "CT", m_ActiveInletMode.StartsWith("CT")
            return m_InletType == Trace1300InletType.PTV && d > .5 && (String.IsNullOrEmpty(m_ActiveInletMode) || !m_ActiveInletMode.StartsWith("CT"));
        }
        #endregion helper functions

        #region Public Members
        /// <summary>
        /// Indexed by the device's numeric InletType value; the entries double as resource keys.
        /// </summary>
        internal static string[] c_inlTypes = { "SSL", "SSL_EPC", "PTV", "Unknown" };

        public string DeviceName
        {
            get
            {
                // Returns an empty string when no device was supplied, which is the case for the
                // designer-only constructor.
                if (m_Inlet == null) return string.Empty;
                return m_Inlet.Name;
            }
        }

        public int? GcSide
        {
            get
            {
                return GcPageHelper.GetGcSideAttributeValue(m_Inlet);
            }
        }

        /// <summary>
        /// Wizard visibility enables or disables the page content and, once Initialize has set
        /// m_Page, also shows or hides the page itself.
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
            }
        }

        public IDevice Device
        {
            get { return m_Inlet; }
        }

        public bool PageEnabled
        {
            set
            {
                ActivateDeactivatePage(value);
            }
        }

        public void AddSubPages(IGcPage subPage)
        {
            // Ignores a sub page that is already registered, and does nothing for the
            // designer-only instance where the list is null.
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
        /// The defaults button and ApplyDefaults both hand this page to an IMEPageDefaults object,
        /// which sets the page's default values.
        /// </summary>
        private void btnDefaultMethod_Click(object sender, EventArgs e)
        {
            ApplyDefaults(new IMEPageFactory.IMEPageDefaults());
        }

        public void ApplyDefaults(IMEPageFactory.IMEPageDefaults defaulter)
        {
            defaulter.SetPageDefaults(this);
        }

        public Control PageUserControl
        {
            get { return this; }
        }

        public System.IO.Stream EditorXmlStream
        {
            get { return m_BrimerelGCPlugIn.EditorDescriptionStream; }
        }

        public string PageDeviceName
        {
            get { return "Inlet"; }
        }
        public string PageType
        {
            get { return "PropertyPage"; }
        }

        /// <summary>
        /// "GSV" takes precedence whenever the device has a GSVStartTime property; otherwise the
        /// inlet type's enum name is returned.
        /// </summary>
        public string PageChildSymbolValue
        {
            get
            {
                if (Device.Child("GSVStartTime") != null)
                    return "GSV";

                return m_InletType.ToString();
            }
        }

        /// <summary>
        /// Filter text is the device's pressure units, as the plug-in reports them, converted to a
        /// string.
        /// </summary>
        public string PageFilter
        {
            get { return m_BrimerelGCPlugIn.GetPressureUnits(Device).ToString(); }
        }

        /// <summary>
        /// Gathers the tool's configuration from the device and its column. Gas and unit default to
        /// He and kPa, and each is replaced only when the matching property exists. An unsupported
        /// unit or gas code fails with a resource message.
        /// </summary>
        private bool GetConfigurationValuesForAlignmentTool(out RetentionTimeAlignmentTool.GasType gasType,
            out RetentionTimeAlignmentTool.PressureUnit pressureUnit, 
            out float columnLength, out float columnId, out float filmThickness,
            out bool precolumn, out float precolumnLength, out float precolumnId,
            out string error)
        {
            gasType = RetentionTimeAlignmentTool.GasType.He;            
            pressureUnit = RetentionTimeAlignmentTool.PressureUnit.kPa;
            columnLength = columnId = filmThickness = precolumnLength = precolumnId = 0;
            precolumn = false;            
            error = string.Empty;
            // Set pressureUnit
            var pressure = Device.Child("Pressure.Value") as INumericProperty;
            if (pressure!=null)
            {
                // The unit comes from the default unit of Pressure.Value; for example, "bar" maps
                // to the tool's bar unit.
                switch (pressure.DataType.DefaultUnit)
                {
                    case "kPa":
                        pressureUnit = RetentionTimeAlignmentTool.PressureUnit.kPa;
                        break;
                    case "bar":
                        pressureUnit = RetentionTimeAlignmentTool.PressureUnit.bar;
                        break;
                    case "psi":
                        pressureUnit = RetentionTimeAlignmentTool.PressureUnit.psi;
                        break;
                    default:
                        error = Resources.PressureUnitNotSupported;
                        return false;
                }
            }
            // Set GasType
            var gt = Device.Child("GasType") as INumericProperty;
            if (gt != null)
            {
                if (gt.OnlineValue != null)
                {
                    // The online gas code is cast to int and mapped as 1 He, 2 N2, 3 H2, 4 Ar; any
                    // other code fails.
                    switch ((int)gt.OnlineValue.Value)
                    {
                        case 1:
                            gasType = RetentionTimeAlignmentTool.GasType.He;
                            break;
                        case 2:
                            gasType = RetentionTimeAlignmentTool.GasType.N2;
                            break;
                        case 3:
                            gasType = RetentionTimeAlignmentTool.GasType.H2;
                            break;
                        case 4:
                            gasType = RetentionTimeAlignmentTool.GasType.Ar;
                            break;
                        default:
                            error = Resources.CarrierGasNotSupported;
                            return false;
                    }
                }

            }                  
            // Find column associated with the inlet       
            IDevice column = null;
            // The column is the first sibling device whose CarrierModule string equals this
            // inlet's name; without one the method fails with the column-association message.
            foreach (var child in Device.Parent.Children.Where(d => d is IDevice && d.Child("CarrierModule") != null))
            {
                var carrierModule = child.Child("CarrierModule") as IStringProperty;
                if (carrierModule != null)
                {
                    if (carrierModule.Value == Device.Name)
                    {
                        column = (IDevice) child;
                        break;
                    }
                }
            }
            if (column!=null)
            {
                var length = column.Child("Length") as INumericProperty;
                // Each column property must have an online value; the first one missing returns
                // false at once, so later outputs keep their zero defaults.
                if (length?.OnlineValue != null)
                {
                    columnLength = (float) length.OnlineValue.Value;
                }
                else
                {
                    return false;
                }
                var nominalId = column.Child("NominalID") as INumericProperty;
                if (nominalId?.OnlineValue != null)
                {
                    columnId = (float)nominalId.OnlineValue.Value;
                }
                else
                {
                    return false;
                }
                var thickness = column.Child("FilmThickness") as INumericProperty;
                if (thickness?.OnlineValue != null)
                {
                    filmThickness = (float)thickness.OnlineValue.Value;
                }
                else
                {
                    return false;
                }
                var preColPresent = column.Child("PreColPresent") as INumericProperty;
                if (preColPresent?.OnlineValue != null)
                {
                    // The precolumn flag is the magnitude test above 0.1, so 1 gives true and 0
                    // gives false.
                    precolumn = Math.Abs(preColPresent.OnlineValue.Value) > 0.1;
                }
                else
                {
                    return false;
                }
                var preColLength = column.Child("PreColLength") as INumericProperty;
                if (preColLength?.OnlineValue != null)
                {
                    precolumnLength = (float)preColLength.OnlineValue.Value;
                }
                else
                {
                    return false;
                }

                var preColNominalId = column.Child("PreColNominalID") as INumericProperty;
                if (preColNominalId?.OnlineValue != null)
                {
                    precolumnId = (float)preColNominalId.OnlineValue.Value;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                error = Resources.CannotDetermineColumnAssociation;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the current pressure or flow convention, infers if flow or pressure mode is on and gets the from
        /// device inlet. Returns if operation is successful, else false with an error message.
        /// </summary>
        /// <param name="error"> In case of failure, the error message.</param>
        /// <returns>If the operation was successful</returns>
        private bool GetMethodValuesforAlignmentTool(out RetentionTimeAlignmentTool.Mode flowMode,out float flowOrPressure, out int ovenTemperature, out bool vacuumCompensation, out string error)
        {            
            // Reads the method values the tool needs. Flow mode, the chosen nominal value and
            // vacuum correction must each hold one constant value across the method, and the oven
            // temperature comes from the first oven step. Any failure returns false with a
            // matching message.
            flowMode = RetentionTimeAlignmentTool.Mode.Flow;           
            flowOrPressure = ovenTemperature =0;
            vacuumCompensation = false;
            error = string.Empty;
            
            // check for constant value first
            var flowModeValue = GetValueFromMethodIfValueIsConstant(Device.Child("FlowMode") as INumericProperty);
            if (flowModeValue != null)
            {
                // A constant FlowMode above 0.1 means flow mode; 0 means pressure mode, which then
                // decides whether Pressure.Nominal or Flow.Nominal is read next.
                flowMode = flowModeValue.Value > 0.1 ? RetentionTimeAlignmentTool.Mode.Flow : RetentionTimeAlignmentTool.Mode.Pressure;
            }
            else
            {
                error = Resources.FlowModeMissing;
                return false;
            }

            var flowOrPressureValue = GetValueFromMethodIfValueIsConstant(Device.Child(flowMode == RetentionTimeAlignmentTool.Mode.Pressure ? "Pressure.Nominal" : "Flow.Nominal") as INumericProperty);
            if (flowOrPressureValue != null)
            {
                flowOrPressure = (float)flowOrPressureValue.Value;
            }
            else
            {
                error = flowMode == RetentionTimeAlignmentTool.Mode.Pressure
                    ? Resources.PresssureMissingOrNotConstant
                    : Resources.FlowMissingOrNotConstant;
                return false;
            }

            // Oven temperature is the first Temperature.Nominal step of the parent device; its
            // value is truncated to int, so 40.7 becomes 40.
            var tStep =
                GetPropertyStepsForProperty(Device.Parent.Child("Temperature.Nominal") as INumericProperty).FirstOrDefault();
            if (tStep != null)
            {
                var numericSymbolValue = tStep.SymbolValue as INumericSymbolValue;
                if (numericSymbolValue != null && numericSymbolValue.Value != null)
                {
                    ovenTemperature = (int)numericSymbolValue.Value.Value;
                }
                else
                {
                    error = Resources.OvenTemperatureMissing;
                    return false;
                }                
            }
            else
            {
                error = Resources.OvenTemperatureMissing;
                return false;
            }

            var vacuumCompensationValue = GetValueFromMethodIfValueIsConstant(Device.Child("VacuumCorrection") as INumericProperty);
            if (vacuumCompensationValue != null)
            {
                // Vacuum compensation counts as on for a constant value above 0.1.
                vacuumCompensation = vacuumCompensationValue.Value > 0.1;
            }
            else
            {
                error = Resources.VacuumCorrectionMissing;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads configuration first, then method values, and shows an error box if either fails.
        /// On OK it writes the calculated pressure or flow into every matching step.
        /// </summary>
        private void OnRetentionTimeAlignmentToolClick(object sender, EventArgs e)
        {
            var alignTool = new RetentionTimeAlignmentTool();
            string error;
            RetentionTimeAlignmentTool.GasType gasType;
            RetentionTimeAlignmentTool.PressureUnit pressureUnit;
            float columnLength, columnId, filmThickness, precolumnLength, precolumnId;
            bool precolumn;
            if (GetConfigurationValuesForAlignmentTool(out gasType, out pressureUnit, out columnLength, out columnId,
                out filmThickness, out precolumn, out precolumnLength, out precolumnId, out error))
            {
                RetentionTimeAlignmentTool.Mode mode;
                float flowOrPressure;
                int ovenTemperature;
                bool vacuumCompensation;
                if (GetMethodValuesforAlignmentTool(out mode, out flowOrPressure, out ovenTemperature, out vacuumCompensation, out error))
                {
                    alignTool.SetConfiguration(gasType, pressureUnit, columnLength, columnId, filmThickness, precolumn, precolumnLength, precolumnId);
                    alignTool.SetMethod(mode, flowOrPressure, ovenTemperature, vacuumCompensation);
                    if (alignTool.ShowDialog() == DialogResult.OK)
                    {                      
                        // The target symbol and the new value both follow the mode read from the
                        // method, so a pressure-mode method gets the calculated pressure.
                        var targetSymbol = Device.Child(mode == RetentionTimeAlignmentTool.Mode.Pressure ? "Pressure.Nominal" : "Flow.Nominal") as INumericProperty;                        
                        var newValue = mode == RetentionTimeAlignmentTool.Mode.Pressure ? alignTool.CalculatedPressure : alignTool.CalculatedFlow;
                        var propertySteps = GetPropertyStepsForProperty(targetSymbol);
                        // Every time step holding the symbol is overwritten, including later steps
                        // that may have had different values.
                        foreach (var propertyStep in propertySteps)
                        {
                            var numericSymbolValue = propertyStep.SymbolValue as INumericSymbolValue;
                            if (numericSymbolValue != null)
                                numericSymbolValue.Value = newValue;
                        }
                    }
                }
                else
                {
                    MessageBox.Show(error, Resources.RetentionTimeAlignment);
                    return;
                }
            }
            else
            {
                MessageBox.Show(error, Resources.RetentionTimeAlignment);
            }          
        }
        #endregion Public Members

        #region Misc

        /// <summary>
        /// Gets all IPropertySteps in the current method for the specified IProperty. This leads to performance problems 
        /// with symbols when called multiple times or on slow machines. Solutions an optimisation strategy are:
        /// Do not call this method multiple times - cache lookups
        /// Use Symbol object caching to improve symbol performance
        /// Manipulate the symbol directly, but this will bypass Chromeleon protect state testing
        /// </summary>
        private List<IPropertyStep> GetPropertyStepsForProperty(IProperty property)
        {
            // Collects property steps from every stage's time steps whose symbol is the given
            // property by reference. A null property gives an empty list.
            var retVal = new List<IPropertyStep>();
            if (property != null)
            {
                foreach (var timeStep in m_EditMethod.Stages.GetAllTimeSteps())
                {
                    retVal.AddRange(timeStep.SymbolSteps.OfType<IPropertyStep>().Where(ss => ss.Symbol == property));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Return the value of a numeric property if has a constant value in the method.
        /// </summary>
        /// <param name="property">The numeric property</param>
        /// <returns>The constant value or null if the value is not constant.</returns>
        private double? GetValueFromMethodIfValueIsConstant(INumericProperty property)
        {
            // Returns the first non-null step value when every other non-null value lies within
            // 0.00001 of it, else null. Null-valued steps are ignored, and no steps at all gives
            // null. For example, 1.0 and 1.000005 give 1.0, while 1.0 and 1.1 give null.
            double? firstValue = null;
            foreach (var symbolStep in GetPropertyStepsForProperty(property))
            {
                var numericSymbolValue = symbolStep.SymbolValue as INumericSymbolValue;
                if (numericSymbolValue != null && numericSymbolValue.Value != null)
                {
                    if (firstValue != null)
                    {
                        if (Math.Abs(numericSymbolValue.Value.Value - firstValue.Value) > 0.00001)
                        {
                            firstValue = null;
                            break;
                        }
                    }
                    else
                    {
                        firstValue = numericSymbolValue.Value.Value;
                    }
                }
            }
            return firstValue;
        }

        #endregion Misc

        #region Nested Types

        /// <summary>
        /// One row of the property list: its control kind, property name, optional nominal name and
        /// the control created for it.
        /// </summary>
        internal struct PropDef
        {
            private PropertyControlClass m_propClass;
            private string m_propName;
            private string m_nominalName;
            private bool m_bIsRampCtrl;
            private Control m_control;

            /// <summary>
            /// Controller rows pair a property with its nominal value; the other constructors leave
            /// the nominal name empty.
            /// </summary>
            internal PropDef(string propName, string nominalName)
            {
                m_propClass = PropertyControlClass.Controller;
                m_propName = propName;
                m_nominalName = nominalName;
                m_bIsRampCtrl = false;
                m_control = null;
            }

            internal PropDef(PropertyControlClass propClass, string propName)
            {
                m_propClass = propClass;
                m_propName = propName;
                m_nominalName = string.Empty;
                m_bIsRampCtrl = false;
                m_control = null;
            }

            internal PropDef(PropertyControlClass propClass, string propName, bool rampCtrl)
            {
                m_propClass = propClass;
                m_propName = propName;
                m_nominalName = string.Empty;
                m_bIsRampCtrl = rampCtrl;
                m_control = null;
            }

            /// <summary>
            /// Records the control built for this row, which MyControl then returns.
            /// </summary>
            internal void AddControl(Control ctrl)
            {
                m_control = ctrl;
            }

            internal PropertyControlClass PropClass
            {
                get { return m_propClass; }
            }

            internal Control MyControl
            {
                get { return m_control; }
            }

            internal string PropName
            {
                get { return m_propName; }
            }

            internal string NominalName
            {
                get { return m_nominalName; }
            }

            /// <summary>
            /// True for names starting with "Cryo" unless the row kind is CheckBox; CreateControls
            /// uses it to group controls under the cryogenics checkbox.
            /// </summary>
            internal bool IsCryogenicsProp
            {
                get { return m_propName.StartsWith("Cryo") && m_propClass != PropertyControlClass.CheckBox; }
            }
        }

        /// <summary>
        /// Property names and the ordered list of rows that CreateControls turns into controls.
        /// </summary>
        internal static class InletProperties
        {
            public const string TempCtrl = "TempCtrl";
            public const string Temperature = "Temperature.Nominal";
            public const string Pressure = "Pressure";
            public const string PurgeFlow = "PurgeFlow";

            /// <summary>
            /// List order sets panel order; the four Cryogenics rows come first, followed by the
            /// caption, the phase and ramp checkboxes, transfer delay and post-cycle mode.
            /// </summary>
            public static PropDef[] InletPropertyList =
            {
                new PropDef(PropertyControlClass.SimpleCheckBox, "CryogenicsCtrl", true),
                new PropDef(PropertyControlClass.LegalValues, "CryogenicsCoolStage", true),
                new PropDef(PropertyControlClass.SimpleEdit, "CryogenicsThreshold", true),
                new PropDef(PropertyControlClass.SimpleEdit, "CryogenicsTimeout", true),
                new PropDef(PropertyControlClass.MajorHeadline, "InletProgramCaption"),
                new PropDef(PropertyControlClass.SimpleCheckBox, "EvapPhaseCtrl", true),
                new PropDef(PropertyControlClass.SimpleCheckBox, "CleanPhaseCtrl", true),
                new PropDef(PropertyControlClass.SimpleCheckBox, "RampedPressureCtrl"),
                new PropDef(PropertyControlClass.SimpleEdit, "TransferDelayTime"),
                new PropDef(PropertyControlClass.LegalValues, "PostCycleTempMode")
            };
        }

        /// <summary>
        /// Control kinds CreateControls switches on. MajorHeadline and Headline both produce
        /// separators; SimpleCheckBox differs from CheckBox only by adding a help bubble.
        /// </summary>
        internal enum PropertyControlClass
        {
            SimpleEdit,
            CheckBox,
            LegalValues,
            Controller,
            MajorHeadline,
            Headline,
            SimpleCheckBox,
        }

        #endregion Nested Types
    }
}
