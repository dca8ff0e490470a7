/*
 * Builds and drives an instrument-method editor page for one inlet device, showing temperature,
 * cryo, split and pulse property controls and a ramp grid for flow, pressure or temperature. The
 * constructor reads the device's EFCType text into an enum and looks up numeric values for the On
 * and Off legal values of ConstantFlowMode, then adds controls to middleLeftPanel according to
 * inlet type, EFC type and which child symbols the device has. Initialize must follow: it stores
 * the page and edit method, subscribes to page-enter events and builds the flow/pressure or
 * temperature ramp grid. On each page enter the use-inlet check box is set from whether the method
 * holds steps for the device or its pressure, flow or temperature symbols, and pulse controls are
 * enabled from ConstantFlowMode steps in the time table. Enabling or disabling the page is passed
 * together to sub pages, middleLeftPanel, the ramp component and the editor component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid;
using GcRampGrid = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.GcRampGrid;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;
using Mivotor.Chromeleon.Help;
using GC_EDIT_Helper;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    public class MasterInletPage : UserControl, IInitPage, IGcPage, ISupportGcSubPages
    {
        #region Variables

        /// <summary>
        /// Null until Initialize runs; PageEnterEvent and EfcType1ConstantFlowModeChanged read the
        /// edit method, so Initialize has to come before the first page enter.
        /// </summary>
        private IEditorComponent m_EditorComponent;
        private IEditMethod m_EditMethod;
        private readonly IDevice m_Device;
        /// <summary>
        /// Stays null when no ramp description could be built, which is why ActivateDeactivatePage
        /// checks it before calling Activate.
        /// </summary>
        private GcRampComponent m_GcGradientComponent;
        private readonly CyvoraInletType m_InletType;
        private readonly List<IGcPage> m_SubPages;
        /// <summary>
        /// Numeric values of the On and Off legal values of ConstantFlowMode, stored as nullable
        /// doubles; if On is null, the comparison in EfcType1ConstantFlowModeChanged is never true.
        /// </summary>
        private double? m_ConstantFlowModeOn;
        private double? m_ConstantFlowModeOff;
        /// <summary>
        /// The three pulse controls are assigned only in the EFC Type1 branch of CreateControls,
        /// and each can still be null if the factory could not create it.
        /// </summary>
        private SimpleNumericPropertyControl m_ControlPulsePressure;
        private SimpleNumericPropertyControl m_ControlPulseTime;
        private ControlledPropertyControl m_ControlPulseEnable;
        /// <summary>
        /// Chooses which ramp grid Initialize builds; any value other than FlowRamp or
        /// TemperatureRamp builds none.
        /// </summary>
        private readonly GcPageFactory.RampControlToInclude m_RampControlToInclude;
        private IPage m_Page;

        /// <summary>
        /// Values are parsed from the device's EFCType text; None is -1, so the enum default of 0
        /// matches no named member.
        /// </summary>
        public enum TypeEfcInlet
        {
            None = -1,
            Type1 = 1,
            Type3 = 3,
            Type4 = 4
        }
        /// <summary>
        /// Keeps the enum default 0 when EFCType is missing or cannot be parsed, so none of the
        /// EFC-type branches in CreateControls or CreateControlsDuringInitialize apply.
        /// </summary>
        private TypeEfcInlet m_EfcType;

        #endregion Variables

        #region Designer Variables

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBoUseInlet;
        private System.Windows.Forms.TableLayoutPanel mainPanel;
        private System.Windows.Forms.TableLayoutPanel leftPanel;
        private System.Windows.Forms.FlowLayoutPanel middleLeftPanel;
        private System.Windows.Forms.FlowLayoutPanel upperLeftPanel;
        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutDeviceInfos;
        private System.Windows.Forms.Label laInletType;
        private System.Windows.Forms.Label laActiveInletType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelEFCType;
        private System.Windows.Forms.TableLayoutPanel m_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel m_GeneralSettingsFlowLayoutPanel;

        #endregion Designer Variables

        #region Constructor

        /// <summary>
        /// Runs only the designer setup; device, sub-page list and EFC type stay unset, and the
        /// null m_SubPages is why ActivateDeactivatePage and AddSubPages check the list first.
        /// </summary>
        internal MasterInletPage()
        {
            this.InitializeComponent();
        }

        internal MasterInletPage(IDevice inlet, CyvoraInletType type, GcPageFactory.RampControlToInclude rampControlToInclude)
        {
            this.InitializeComponent();
            this.m_InletType = type;
            this.m_Device = inlet;
            this.m_SubPages = new List<IGcPage>();

            // EFC type and constant-flow mode values have to be resolved before CreateControls,
            // because it branches on m_EfcType.
            this.InitializeEfcType(inlet);
            this.InitializeConstantFlowModes();
            // Stored here but read only later in Initialize, once the page exists to host the ramp
            // grid.
            this.m_RampControlToInclude = rampControlToInclude;
            this.CreateControls();
        }

        #endregion Constructor

        #region Public IInitPage Methods

        /// <summary>
        /// Initialzes the stuff that depends on the Page/Component.
        /// Then creates the ramp grid.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="editMethod"></param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Has to be stored before the ramp grid is built, because
            // CreateControlsDuringInitialize and CreateControlsDuringInitializeTemperature pass
            // m_Page.Component to the grid.
            this.m_Page = page;
            IPageHelpSupport helpSupp = page as IPageHelpSupport;
            if (helpSupp != null)
            {
                // Only pages that support help get a topic; other pages are used without one.
                helpSupp.TopicId = HelpPath.Inlet_Page;
            }

            this.m_EditorComponent = page.Component;
            this.m_EditMethod = editMethod;

            // From here on every page enter refreshes the use-inlet check box and the pulse
            // controls.
            this.m_EditorComponent.PageEnterEvent += this.PageEnterEvent;

            // Only one ramp grid is built per page, picked by the value given to the constructor.
            if (this.m_RampControlToInclude == GcPageFactory.RampControlToInclude.FlowRamp)
                CreateControlsDuringInitialize();
            else if (this.m_RampControlToInclude == GcPageFactory.RampControlToInclude.TemperatureRamp)
                CreateControlsDuringInitializeTemperature();

        }

        /// <summary>
        /// Subscribed only to the flow/pressure ramp grid. Pulse stays enabled unless the device
        /// has a ConstantFlow property and the selection is anything other than a Constant ramp on
        /// that property; for example, picking a Ramped pressure row disables pulse, while a device
        /// without ConstantFlow always enables it.
        /// </summary>
        private void OnGcGradientComponentSelectedModeChanged(object sender, GcRampTypeChangedArgs e)
        {
            bool enablePulse = true;
            // The as-cast yields null when the child is missing or is not an IProperty, and in
            // that case pulse is enabled for every selection.
            var cfProp = this.m_Device.Child(MasterInletPage.PropertiesInlet.ConstantFlow) as IProperty;
            if (cfProp != null && (e.SelectedRampType != GcRampGrid.RampTypes.Constant || e.SelectedGradientProperty != cfProp))
            {
                enablePulse = false;
            }
            this.ActivatePulseControls(enablePulse);
        }

        private void OnCheckBoUseInletCheckedChanged(object sender, EventArgs e)
        {
            // Indeterminate is treated the same as unchecked and deactivates the page.
            this.ActivateDeactivatePage(this.checkBoUseInlet.CheckState == CheckState.Checked);
        }

        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            // In separation-method mode the check box is hidden and its checked state is left as
            // it was.
            if (this.m_EditMethod.Mode == EditMode.SeparationMethod)
            {
                this.checkBoUseInlet.Visible = false;
            }
            else
            {
                this.checkBoUseInlet.Visible = true;
                var pSymbol = this.m_Device.Child(MasterInletPage.PropertiesInlet.Pressure);
                var flowSymbol = this.m_Device.Child(MasterInletPage.PropertiesInlet.Flow);
                var tempSymbol = this.m_Device.Child(MasterInletPage.PropertiesInlet.Temperature);
                // The box is checked if the method has steps for the device or for any of its
                // three symbols. Changing Checked raises CheckedChanged, which re-runs
                // ActivateDeactivatePage; if the value stays the same, no event fires and the
                // enable state is not refreshed.
                this.checkBoUseInlet.Checked = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(this.m_Device, this.m_EditMethod)
                    || AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(pSymbol, this.m_EditMethod)
                    || AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(flowSymbol, this.m_EditMethod)
                    || AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(tempSymbol, this.m_EditMethod);

                this.checkBoUseInlet.Visible = true;
            }
            // Runs in both modes, so the pulse controls follow the time table each time the page
            // is entered.
            this.InitialActivateDeactivateFlowPressureControls();
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Returns the same reference as the Device property.
        /// </summary>
        internal IDevice GetDevice()
        {
            return this.m_Device;
        }

        /// <summary>
        /// A child that is not an IStringProperty throws on the cast, and a missing child throws on
        /// Value; both are swallowed and m_EfcType keeps its previous value.
        /// </summary>
        private void InitializeEfcType(IDevice device)
        {
            try
            {
                IStringProperty efcType = (IStringProperty)device.Child("EFCType");
                // Exact, case-sensitive match; text such as "none" still becomes None through the
                // case-insensitive TryParse below.
                if (efcType.Value.Equals("None"))
                    this.m_EfcType = TypeEfcInlet.None;
                else
                {
                    TypeEfcInlet type;
                    // Case-insensitive, so "type4" gives Type4; numeric text is accepted too, so
                    // "3" gives Type3. When parsing fails the field is left as it was.
                    if (Enum.TryParse(efcType.Value, true, out type))
                        this.m_EfcType = type;

                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Same parsing as InitializeEfcType, but static and returning None on any failure instead
        /// of leaving a field as it was; IsEverVisible calls it before any page exists.
        /// </summary>
        internal static TypeEfcInlet GetEfcType(IDevice device)
        {
            TypeEfcInlet retVal = TypeEfcInlet.None;
            try
            {
                IStringProperty efcType = (IStringProperty)device.Child("EFCType");
                if (efcType.Value.Equals("None"))
                    retVal = TypeEfcInlet.None;
                else
                {
                    TypeEfcInlet type;
                    if (Enum.TryParse(efcType.Value, true, out type))
                        retVal = type;

                }
            }
            catch (Exception)
            {

            }
            return retVal;
        }

        #endregion Internal Methods

        #region Private methods

        /// <summary>
        /// Called on every page enter so the pulse controls reflect the method's current
        /// ConstantFlowMode steps.
        /// </summary>
        private void InitialActivateDeactivateFlowPressureControls()
        {
            this.EfcType1ConstantFlowModeChanged();
        }

        /// <summary>
        /// Activates or deactivates the pulse controls depending on the selected ramping item for the
        /// constant flow stuff.
        /// </summary>
        /// <param name="enablePulse"></param>
        private void ActivatePulseControls(bool enablePulse)
        {
            // Devices without a PulseEnable child get no change to any pulse control.
            if (this.m_Device.Child(MasterInletPage.PropertiesInlet.PulseEnable) != null)
            {
                this.EnableControlsEditorComponent(this.m_ControlPulseEnable, enablePulse);
                if (enablePulse)
                {
                    // The time and pressure controls follow the enable box, with Indeterminate
                    // counted as on. When enablePulse is false, all three are disabled whatever
                    // the box shows.
                    bool enablePulseEnablePulseValues = this.m_ControlPulseEnable.CheckState == CheckState.Checked ||
                       this.m_ControlPulseEnable.CheckState == CheckState.Indeterminate;
                    this.EnableControlsEditorComponent(this.m_ControlPulseTime, enablePulseEnablePulseValues);
                    this.EnableControlsEditorComponent(this.m_ControlPulsePressure, enablePulseEnablePulseValues);
                }
                else
                {
                    this.EnableControlsEditorComponent(this.m_ControlPulseTime, enablePulse);
                    this.EnableControlsEditorComponent(this.m_ControlPulsePressure, enablePulse);
                }
            }
        }

        /// <summary>
        /// Walks up the Parent chain, starting with symbol's parent, and returns true only if owner
        /// is a proper ancestor. For Device &gt; Pressure &gt; Nominal, (Nominal, Device) gives
        /// true, while (Device, Device) gives false because the symbol itself is never compared.
        /// </summary>
        internal static bool BelongsToOwner(ISymbol symbol, ISymbol owner)
        {
            if (symbol != null && owner != null)
            {
                ISymbol parent = symbol.Parent;
                while (parent != null && parent != owner)
                {
                    parent = parent.Parent;
                }
                // After the loop, parent is either null or owner, so this tells whether the walk
                // reached owner.
                return parent != null && parent == owner;
            }
            return false;
        }

        /// <summary>
        /// Scans every time step of the TimeTable stage for steps on the ConstantFlowMode symbol;
        /// state becomes true if any of them sets the On value. Any exception in the scan ends it,
        /// and the pulse controls are left unchanged.
        /// </summary>
        private void EfcType1ConstantFlowModeChanged()
        {

            try
            {
                bool state = false;

                foreach (ITimeStep item in m_EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable).TimeSteps)
                {
                    foreach (ISymbolStep symbStep in item.SymbolSteps)
                    {
                        IPropertyStep propStep = symbStep as IPropertyStep;
                        // Symbols are compared by reference with the device's child, which is
                        // looked up again for each step.
                        if (symbStep.Symbol == m_Device.Child(MasterInletPage.PropertiesInlet.ConstantFlowMode))
                        {
                            // A step that is not an IPropertyStep, or a value that is not numeric,
                            // throws and ends the whole scan through the catch below. When
                            // m_ConstantFlowModeOn is null, the lifted comparison is false.
                            if (((INumericSymbolValue)propStep.SymbolValue).Value == this.m_ConstantFlowModeOn)
                                state = true;
                        }
                    }
                }

                // For example, a time table that switches ConstantFlowMode to On at any time
                // enables the pulse controls; a table without such a step disables them.
                ActivatePulseControls(state);
            }
            catch (Exception) { }


        }

        /// <summary>
        /// The three type checks are independent, and a null control or a control of another type
        /// matches none of them, so nothing is changed for it. This matters because the pulse
        /// fields can be null.
        /// </summary>
        private void EnableControlsEditorComponent(Control control, bool enable)
        {
            if (control is ControlledPropertyControl)
            {
                ControlledPropertyControl cControl = control as ControlledPropertyControl;
                // Sets both the wrapped editor component and the WinForms Enabled flag so that the
                // control's value and appearance stay in step.
                cControl.EditorComponent.SetEnabled(enable, true);
                cControl.Enabled = enable;
            }
            if (control is LegalValuesPropertyControl)
            {
                LegalValuesPropertyControl cControl = control as LegalValuesPropertyControl;
                cControl.EditorComponent.SetEnabled(enable, true);
                cControl.Enabled = enable;
            }
            if (control is SimpleNumericPropertyControl)
            {
                SimpleNumericPropertyControl cControl = control as SimpleNumericPropertyControl;
                cControl.EditorComponent.SetEnabled(enable, true);
                cControl.Enabled = enable;
            }
        }

        /// <summary>
        /// True if the device has one of the three named EFC types, or has a TempCtrl child even
        /// without an EFC type.
        /// </summary>
        public static bool IsEverVisible(IDevice device)
        {
            var efcType = MasterInletPage.GetEfcType(device);
            ISymbol tempSymbol = (ISymbol)device.Child(MasterInletPage.PropertiesInlet.TempCtrl);
            return (efcType == TypeEfcInlet.Type1 || efcType == TypeEfcInlet.Type3 || efcType == TypeEfcInlet.Type4 || tempSymbol != null);
        }

        /// <summary>
        /// Both values are looked up by legal-value name on the device's ConstantFlowMode symbol
        /// and can be null.
        /// </summary>
        private void InitializeConstantFlowModes()
        {
            this.m_ConstantFlowModeOn = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(MasterInletPage.NameConstantFlowMode.On, this.m_Device, MasterInletPage.PropertiesInlet.ConstantFlowMode);
            this.m_ConstantFlowModeOff = AdvancedControlsHelper.TryGetNumericValueFormLegalValue(MasterInletPage.NameConstantFlowMode.Off, this.m_Device, MasterInletPage.PropertiesInlet.ConstantFlowMode);
        }

        /// <summary>
        /// Used by the check box, the PageEnabled and ShowPageInWizard setters, and the sub pages.
        /// </summary>
        private void ActivateDeactivatePage(bool state)
        {
            if (this.m_SubPages != null)
                this.m_SubPages.ForEach((elem) => { elem.PageEnabled = state; });
            // Kept enabled in every case because it holds the use-inlet check box, so a
            // deactivated page can still be switched back on.
            this.upperLeftPanel.Enabled = true;
            this.middleLeftPanel.Enabled = state;
            // The ramp component exists only after Initialize built at least one ramp description.
            if (this.m_GcGradientComponent != null)
                this.m_GcGradientComponent.Activate(state);

            if (this.m_EditorComponent != null)
            {
                this.m_EditorComponent.Enabled = state;
            }
        }

        #endregion

        #region GUI

        /// <summary>
        /// Create the additional controls for inlet/column.
        /// Temp/Cryo or Inlet Type are things you can show or
        /// hide depending on the given device (e.g. installed inlet type)
        /// </summary>
        private void CreateControls()
        {
            // Layout is suspended while the dynamic controls are added and resumed once at the
            // end.
            this.middleLeftPanel.SuspendLayout();

            // suspend to prevent flickering
            if (this.m_InletType == CyvoraInletType.None)
            {
                // Inlet types other than the four listed here keep the label text from the
                // resources.
                this.laActiveInletType.Text = InletLabels.EFCOnly;
            }
            else if (this.m_InletType == CyvoraInletType.T1177SplitSplitlessCapillary)
            {
                this.laActiveInletType.Text = InletLabels.InletType1177;
            }
            else if (this.m_InletType == CyvoraInletType.T1079UniversalCapillary)
            {
                this.laActiveInletType.Text = InletLabels.InletType1079;
            }
            else if (this.m_InletType == CyvoraInletType.T1041OnColumn)
            {
                this.laActiveInletType.Text = InletLabels.InletType1041;
            }

            // An EFC type of 0, left by a failed parse, matches no branch and keeps the resource
            // text.
            if (this.m_EfcType == TypeEfcInlet.Type1)
            {
                this.labelEFCType.Text = InletLabels.EFCType1;
            }
            else if (m_EfcType == TypeEfcInlet.Type4)
            {
                this.labelEFCType.Text = InletLabels.EFCType4;
            }
            else if (m_EfcType == TypeEfcInlet.Type3)
            {
                this.labelEFCType.Text = InletLabels.EFCType3;
            }
            else if (m_EfcType == TypeEfcInlet.None)
            {
                this.labelEFCType.Text = InletLabels.EFCTypeNone;
            }

            #region Temperature settings

            // Created up front but added only when a temperature or cryo row is actually shown.
            SeparatorLine separatorLine_TempLabel = this.CreateSeparator(InletLabels.TemperatureSettings);

            ControlledPropertyControl controlCryo = AdvancedControlFactory.CreateControlledPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.Cryo, InletLabels.CryoEnable);
            // Two-state only, because the cryo box only switches its dependent controls.
            if (controlCryo != null)
                controlCryo.ThreeState = false;

            SimpleNumericPropertyControl controlCryoTimeout = AdvancedControlFactory.CreateSimpleNumericPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.CryoTimeout, InletLabels.CryoTimeout);
            // The factories can return null, as the checks that follow show.
            SimpleNumericPropertyControl controlCryoThreshold = AdvancedControlFactory.CreateSimpleNumericPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.CryoThreshold, InletLabels.CryoThreshold);
            // Timeout and threshold become dependents of the cryo checkbox only when both cryo and
            // threshold controls could be created.
            if (controlCryo != null && controlCryoThreshold != null)
            {
                controlCryo.AddControl(controlCryoTimeout);
                controlCryo.AddControl(controlCryoThreshold);
            }

            // EFC-only inlets (type None) get no temperature or cryo section.
            if (this.m_InletType != CyvoraInletType.None)
            {
                // For inlets other than the 1079, the whole section, cryo rows included, appears
                // only when the TempCtrl/Temperature.Nominal control could be created; cryo also
                // needs the device's Cryo child.
                if (this.m_InletType != CyvoraInletType.T1079UniversalCapillary)
                {
                    //temp control (legal values controlled property)
                    Control tempSetting = AdvancedControlFactory.CreateControlledPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.TempCtrl, MasterInletPage.PropertiesInlet.TemperatureNominal, InletLabels.TempCtrl, InletLabels.TemperatureNominal);
                    if (tempSetting != null)
                    {
                        middleLeftPanel.Controls.Add(separatorLine_TempLabel);

                        middleLeftPanel.Controls.Add(tempSetting);
                        if (this.m_Device.Child(MasterInletPage.PropertiesInlet.Cryo) != null && controlCryo != null)
                        {
                            middleLeftPanel.Controls.Add(controlCryo);
                            middleLeftPanel.Controls.Add(controlCryoTimeout);
                            if (controlCryoThreshold != null)
                                middleLeftPanel.Controls.Add(controlCryoThreshold);
                        }
                    }
                }
                else
                {
                    // A 1079 with EFC Type1 gets no temperature section; other 1079 variants get
                    // only the cryo rows, without a temperature control.
                    if (this.m_EfcType != TypeEfcInlet.Type1)
                    {
                        // It is the 1079
                        if (this.m_Device.Child(MasterInletPage.PropertiesInlet.Cryo) != null)
                        {
                            if (controlCryo != null)
                            {
                                middleLeftPanel.Controls.Add(separatorLine_TempLabel);
                                middleLeftPanel.Controls.Add(controlCryo);
                                middleLeftPanel.Controls.Add(controlCryoTimeout);
                                if (controlCryoThreshold != null)
                                    middleLeftPanel.Controls.Add(controlCryoThreshold);
                            }
                        }
                    }
                }
            }
            #endregion
            #region Split settings

            // split ratio (only for Inlets with the Mode-Symbol)
            if (this.m_Device.Child(MasterInletPage.PropertiesInlet.Mode) != null)
            {
                // The split section depends only on the Mode child; the split ratio row is added
                // even though its control is not checked for null.
                SeparatorLine separatorLine_SplitLabel = this.CreateSeparator(InletLabels.SplitHeadline);

                Control splitRatio = AdvancedControlFactory.CreateSimpleNumericPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.SplitRatio, InletLabels.SplitRatio);
                LegalValuesPropertyControl splitModeControl = AdvancedControlFactory.CreateLegalValuesPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.Mode, InletLabels.SplitMode);
                // Numeric value that the Mode property holds when the Split legal value is
                // selected.
                double valueToWatch = AdvancedControlsHelper.GetNumericValueFormLegalValue(NameSplitMode.Split, this.m_Device, MasterInletPage.PropertiesInlet.Mode);

                // The split ratio is enabled only while the mode equals the Split value; any other
                // mode, such as Splitless, disables it.
                splitModeControl.AddEnableCondition((item) => item == valueToWatch, new List<Control>() { splitRatio });

                middleLeftPanel.Controls.Add(separatorLine_SplitLabel);
                middleLeftPanel.Controls.Add(splitModeControl);
                middleLeftPanel.Controls.Add(splitRatio);
            }

            #endregion
            #region Flow settings

            // only for inlets with efc type 1
            if (this.m_EfcType == TypeEfcInlet.Type1)
            {
                // Separator, enable box, pressure and time are added only when all three pulse
                // controls were created; otherwise none of them is shown.
                SeparatorLine separatorLine_FlowLabel = this.CreateSeparator(InletLabels.FlowSettings);

                //pulse pressure control:
                this.m_ControlPulsePressure = AdvancedControlFactory.CreateSimpleNumericPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.PulsePressure, InletLabels.PulsePressure);
                this.m_ControlPulseTime = AdvancedControlFactory.CreateSimpleNumericPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.PulseTime, InletLabels.PulseTime);
                this.m_ControlPulseEnable = AdvancedControlFactory.CreateControlledPropertyControl(this.m_Device, MasterInletPage.PropertiesInlet.PulseEnable, InletLabels.PulseEnable);

                if (this.m_ControlPulsePressure != null && this.m_ControlPulseEnable != null && this.m_ControlPulseTime != null)
                {
                    // Two-state only, although ActivatePulseControls still treats Indeterminate as
                    // on.
                    this.m_ControlPulseEnable.ThreeState = false;
                    // Pulse pressure and time become dependents of the enable box, so they follow
                    // its checked state.
                    this.m_ControlPulseEnable.AddControl(this.m_ControlPulsePressure);
                    this.m_ControlPulseEnable.AddControl(this.m_ControlPulseTime);


                    middleLeftPanel.Controls.Add(separatorLine_FlowLabel);
                    middleLeftPanel.Controls.Add(this.m_ControlPulseEnable);
                    middleLeftPanel.Controls.Add(this.m_ControlPulsePressure);
                    middleLeftPanel.Controls.Add(this.m_ControlPulseTime);
                }
            }

            #endregion
            this.middleLeftPanel.ResumeLayout(true);

            // Aligns the labels inside leftPanel, which holds both the check box panel and the
            // dynamic rows, after layout has been resumed.
            AdvancedControlsLayoutManager manager = new AdvancedControlsLayoutManager();
            manager.AlignControlsAccordingToLabels(this.leftPanel);
        }

        /// <summary>
        /// Create the gradient control that allows changing the flow.
        /// </summary>
        private void CreateControlsDuringInitialize()
        {
            // Descriptions are gathered first; the grid is created only if at least one was added.
            List<GcRampGrid.GcRampDescription> gcRampDescriptions = new List<GcRampGrid.GcRampDescription>();

            // find symbols:
            ISymbol symbolInletPressure = this.m_Device.Child(MasterInletPage.PropertiesInlet.Pressure);
            ISymbol symbolInletPressureNominal = this.m_Device.Child(MasterInletPage.PropertiesInlet.PressureNominal);
            ISymbol symbolInletFlowNominal = this.m_Device.Child(MasterInletPage.PropertiesInlet.FlowNominal);
            ISymbol symbolConstantFlow = this.m_Device.Child(MasterInletPage.PropertiesInlet.ConstantFlowMode);

            //add gradients
            if (this.m_EfcType == TypeEfcInlet.Type1)
            {
                // EFC Type1 needs Pressure, Pressure.Nominal and ConstantFlowMode; it gets a
                // pressure row and a constant-flow row that share the ConstantFlowMode controller.
                if (symbolInletPressure != null && symbolInletPressureNominal != null && symbolConstantFlow != null)
                {
                    GcRampGrid.GcRampDescription pressureDesc = new GcRampGrid.GcRampDescription(this.m_Device,
                        MasterInletPage.PropertiesInlet.Pressure,
                        string.Empty,
                        MasterInletPage.PropertiesInlet.PressureNominal, MasterInletPage.PropertiesInlet.ConstantFlowMode);
                    pressureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Disabled, InletLabels.UseCurrentSettings);
                    // The pressure modes pass the Off value through Convert.ToInt32, which rounds
                    // a double and turns a null nullable (boxed as null) into 0.
                    pressureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Ramped, InletLabels.RampedPressure, Convert.ToInt32(this.m_ConstantFlowModeOff), null);
                    pressureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Constant, InletLabels.ConstantPressure, Convert.ToInt32(this.m_ConstantFlowModeOff), null);
                    pressureDesc.DefaultWizardRampType = GcRampGrid.RampTypes.Constant;
                    gcRampDescriptions.Add(pressureDesc);

                    string constantFlow = "Flow";
                    GcRampGrid.GcRampDescription constantFlowDesc = new GcRampGrid.GcRampDescription(this.m_Device,
                       string.Empty,
                       string.Empty,
                       MasterInletPage.PropertiesInlet.ConstantFlow, MasterInletPage.PropertiesInlet.ConstantFlowMode, constantFlow);
                    // The constant-flow row passes the On value, so choosing it selects the On
                    // legal value of ConstantFlowMode.
                    constantFlowDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Constant, InletLabels.ModeConstantFlow, Convert.ToInt32(this.m_ConstantFlowModeOn), null);
                    constantFlowDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Disabled, InletLabels.UseCurrentSettings);
                    // Same stage that EfcType1ConstantFlowModeChanged scans for ConstantFlowMode
                    // steps.
                    constantFlowDesc.SetStagesOfConstantRampSteps(SeparationMethodStage.TimeTable);
                    gcRampDescriptions.Add(constantFlowDesc);
                }
            }
            else if (this.m_EfcType == TypeEfcInlet.Type3)
            {

                // Only Flow.Nominal is checked; the Flow symbol itself is not.
                if (symbolInletFlowNominal != null)
                {

                    GcRampGrid.GcRampDescription flowDesc = new GcRampGrid.GcRampDescription(this.m_Device, MasterInletPage.PropertiesInlet.Flow, "there_is_no_symbol_defined",
                        MasterInletPage.PropertiesInlet.FlowNominal);
                    flowDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Disabled, InletLabels.UseCurrentSettings);
                    flowDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Ramped, InletLabels.RampedFlow);
                    flowDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Constant, InletLabels.ModeConstantFlow);
                    flowDesc.DefaultWizardRampType = GcRampGrid.RampTypes.Constant;
                    gcRampDescriptions.Add(flowDesc);
                }
            }
            else if (this.m_EfcType == TypeEfcInlet.Type4)
            {

                // Type4 adds a pressure row with all three modes and a flow row that offers only
                // Constant.
                if (symbolInletPressureNominal != null)
                {
                    GcRampGrid.GcRampDescription pressureDesc = new GcRampGrid.GcRampDescription(this.m_Device, MasterInletPage.PropertiesInlet.Pressure, "there_is_no_symbol_defined",
                        MasterInletPage.PropertiesInlet.PressureNominal);
                    pressureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Disabled, InletLabels.UseCurrentSettings);
                    pressureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Ramped, InletLabels.RampedPressure);
                    pressureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Constant, InletLabels.ConstantPressure);
                    pressureDesc.DefaultWizardRampType = GcRampGrid.RampTypes.Constant;
                    gcRampDescriptions.Add(pressureDesc);

                    // ConstantFlow documents here the actual flow of the present pressure
                    GcRampGrid.GcRampDescription flowDesc = new GcRampGrid.GcRampDescription(this.m_Device, MasterInletPage.PropertiesInlet.Flow, "there_is_no_symbol_defined",
                        MasterInletPage.PropertiesInlet.FlowNominal);
                    flowDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Constant, InletLabels.ModeConstantFlow);
                    gcRampDescriptions.Add(flowDesc);
                }
            }

            // With no descriptions, m_GcGradientComponent stays null and no mode-change handler is
            // attached.
            if (gcRampDescriptions.Count > 0)
            {
                this.m_GcGradientComponent = new GcRampComponent { Dock = DockStyle.Fill };
                this.m_GcGradientComponent.Initialize(this.m_Page.Component, gcRampDescriptions);
                this.m_GcGradientComponent.SelectedModeChanged += this.OnGcGradientComponentSelectedModeChanged;
                // Placed in column 0, row 3 of m_TableLayoutPanel; the designer fills rows 0 and
                // 1.
                this.m_TableLayoutPanel.Controls.Add(m_GcGradientComponent, 0, 3);
            }
        }

        /// <summary>
        /// Builds the temperature ramp grid. No SelectedModeChanged handler is attached, so this
        /// grid never changes the pulse controls.
        /// </summary>
        private void CreateControlsDuringInitializeTemperature()
        {
            var gcRampDescriptions = new List<GcRampGrid.GcRampDescription>();

            ISymbol temperatureControllerSymbol = this.m_Device.Child(MasterInletPage.PropertiesInlet.TempCtrl);
            ISymbol temperatureNominalSymbol = this.m_Device.Child(MasterInletPage.PropertiesInlet.TemperatureNominal);

            //add gradients
            if (temperatureControllerSymbol != null && temperatureNominalSymbol != null)
            {
                GcRampGrid.GcRampDescription temperatureDesc = new GcRampGrid.GcRampDescription(this.m_Device, MasterInletPage.PropertiesInlet.Temperature, MasterInletPage.PropertiesInlet.TempCtrl,
                       MasterInletPage.PropertiesInlet.TemperatureNominal)
                {
                    ControllerPropertyOffValue = 0,
                    ControllerPropertyOnValue = 1
                };
                // Two Disabled modes are offered, labelled Off and Use current settings.
                temperatureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Disabled, InletLabels.Off);
                temperatureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Disabled, InletLabels.UseCurrentSettings);
                temperatureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Ramped, InletLabels.RampedTemperature);
                temperatureDesc.AddSupportedRampMode(GcRampGrid.RampTypes.Constant, InletLabels.ConstantTemperature);
                temperatureDesc.DefaultWizardRampType = GcRampGrid.RampTypes.Constant;
                gcRampDescriptions.Add(temperatureDesc);
            }

            if (gcRampDescriptions.Count > 0)
            {
                this.m_GcGradientComponent = new GcRampComponent { Dock = DockStyle.Fill };
                this.m_GcGradientComponent.Initialize(this.m_Page.Component, gcRampDescriptions);
                this.m_TableLayoutPanel.Controls.Add(m_GcGradientComponent, 0, 3);
            }

            // Unlike the flow path, which aligns only leftPanel in CreateControls, this aligns the
            // ramp grid's panel as well.
            AdvancedControlsLayoutManager manager = new AdvancedControlsLayoutManager();
            manager.AlignControlsAccordingToLabels(this.leftPanel);
            manager.AlignControlsAccordingToLabels(this.m_TableLayoutPanel);
        }

        private SeparatorLine CreateSeparator(string text)
        {
            // Fixed at 350 by 30 pixels and anchored top-left.
            return new SeparatorLine { Anchor = AnchorStyles.Left | AnchorStyles.Top, Text = text, Size = new System.Drawing.Size(350, 30) };
        }

        #endregion

        #region Interface implementations

        public string DeviceName
        {
            get
            {
                // Empty when the page was built with the parameterless constructor.
                if (this.m_Device == null)
                    return string.Empty;
                else
                    return this.m_Device.Name;
            }
        }

        public int? GcSide
        {
            get { return GcPageHelper.GetGcSideAttributeValue(this.m_Device); }
        }

        public bool ShowPageInWizard
        {
            // Write-only: also shows or hides the hosting page, in addition to switching the
            // controls.
            set
            {
                this.ActivateDeactivatePage(value);
                if (this.m_Page != null)
                {
                    this.m_Page.Enabled = value;
                    this.m_Page.Visible = value;
                }
            }
        }

        public IDevice Device
        {
            get { return this.m_Device; }
        }

        public bool PageEnabled
        {
            set { this.ActivateDeactivatePage(value); }
        }

        /// <summary>
        /// Duplicates are ignored; nothing is stored when the list is null.
        /// </summary>
        public void AddSubPages(IGcPage subPage)
        {
            if (this.m_SubPages != null && !this.m_SubPages.Contains(subPage))
                this.m_SubPages.Add(subPage);
        }

        public IList<IGcPage> SubPages
        {
            // Returns the list itself, not a copy, so callers can change it directly.
            get { return this.m_SubPages; }
        }

        #endregion Interface implementations

        #region Component Designer generated code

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
        /// Layout and text come from the resource file. upperLeftPanel holds the check box,
        /// middleLeftPanel receives the rows added in CreateControls, and m_TableLayoutPanel holds
        /// mainPanel in row 0 and the general settings in row 1.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterInletPage));
            this.checkBoUseInlet = new System.Windows.Forms.CheckBox();
            this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
            this.leftPanel = new System.Windows.Forms.TableLayoutPanel();
            this.middleLeftPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.upperLeftPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
            this.laInletType = new System.Windows.Forms.Label();
            this.laActiveInletType = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelEFCType = new System.Windows.Forms.Label();
            this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_GeneralSettingsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.mainPanel.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.upperLeftPanel.SuspendLayout();
            this.m_FlowLayoutDeviceInfos.SuspendLayout();
            this.m_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoUseInlet
            // 
            resources.ApplyResources(this.checkBoUseInlet, "checkBoUseInlet");
            this.checkBoUseInlet.Name = "checkBoUseInlet";
            this.checkBoUseInlet.UseVisualStyleBackColor = true;
            this.checkBoUseInlet.CheckedChanged += new System.EventHandler(this.OnCheckBoUseInletCheckedChanged);
            // 
            // mainPanel
            // 
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Controls.Add(this.leftPanel, 0, 1);
            this.mainPanel.Controls.Add(this.m_FlowLayoutDeviceInfos, 0, 0);
            this.mainPanel.Name = "mainPanel";
            // 
            // leftPanel
            // 
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Controls.Add(this.middleLeftPanel, 0, 1);
            this.leftPanel.Controls.Add(this.upperLeftPanel, 0, 0);
            this.leftPanel.Name = "leftPanel";
            // 
            // middleLeftPanel
            // 
            resources.ApplyResources(this.middleLeftPanel, "middleLeftPanel");
            this.middleLeftPanel.Name = "middleLeftPanel";
            // 
            // upperLeftPanel
            // 
            resources.ApplyResources(this.upperLeftPanel, "upperLeftPanel");
            this.upperLeftPanel.Controls.Add(this.checkBoUseInlet);
            this.upperLeftPanel.Name = "upperLeftPanel";
            // 
            // m_FlowLayoutDeviceInfos
            // 
            this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laInletType);
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laActiveInletType);
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.label1);
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.labelEFCType);
            resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
            this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
            // 
            // laInletType
            // 
            resources.ApplyResources(this.laInletType, "laInletType");
            this.laInletType.Name = "laInletType";
            // 
            // laActiveInletType
            // 
            resources.ApplyResources(this.laActiveInletType, "laActiveInletType");
            this.laActiveInletType.Name = "laActiveInletType";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelEFCType
            // 
            resources.ApplyResources(this.labelEFCType, "labelEFCType");
            this.labelEFCType.Name = "labelEFCType";
            // 
            // m_TableLayoutPanel
            // 
            resources.ApplyResources(this.m_TableLayoutPanel, "m_TableLayoutPanel");
            this.m_TableLayoutPanel.Controls.Add(this.m_GeneralSettingsFlowLayoutPanel, 0, 1);
            this.m_TableLayoutPanel.Controls.Add(this.mainPanel, 0, 0);
            this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            // 
            // m_GeneralSettingsFlowLayoutPanel
            // 
            resources.ApplyResources(this.m_GeneralSettingsFlowLayoutPanel, "m_GeneralSettingsFlowLayoutPanel");
            this.m_GeneralSettingsFlowLayoutPanel.Name = "m_GeneralSettingsFlowLayoutPanel";
            // 
            // MasterInletPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TableLayoutPanel);
            this.Name = "MasterInletPage";
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.upperLeftPanel.ResumeLayout(false);
            this.upperLeftPanel.PerformLayout();
            this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
            this.m_FlowLayoutDeviceInfos.PerformLayout();
            this.m_TableLayoutPanel.ResumeLayout(false);
            this.m_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Legal-value names resolved to numbers in InitializeConstantFlowModes.
        /// </summary>
        public struct NameConstantFlowMode
        {
            public const string Off = "Off";
            public const string On = "On";
        }

        /// <summary>
        /// Split is resolved in CreateControls to the Mode value that enables the split ratio.
        /// </summary>
        public struct NameSplitMode
        {
            public const string Splitless = "Splitless";
            public const string Split = "Split";
        }

        /// <summary>
        /// Child names passed to IDevice.Child to find the inlet's symbols.
        /// </summary>
        internal static class PropertiesInlet
        {
            public const string TempCtrl = "TempCtrl";
            public const string TemperatureNominal = "Temperature.Nominal";
            public const string Temperature = "Temperature";
            public const string Flow = "Flow";
            public const string FlowNominal = "Flow.Nominal";
            public const string ConstantFlow = "ConstantFlow";
            public const string ConstantFlowMode = "ConstantFlowMode";
            public const string Mode = "Mode";
            public const string PressureNominal = "Pressure.Nominal";
            public const string PulseEnable = "PulseEnable";
            public const string PulsePressure = "PulsePressure";
            public const string PulseTime = "PulseTime";
            public const string Pressure = "Pressure";
            public const string SplitRatio = "SplitRatio";
            public const string Type = "Type";
            public const string Cryo = "Cryo";
            public const string CryoThreshold = "CryoThreshold";
            public const string CryoTimeout = "CryoTimeout";


            internal static class PropertiesSubSymbol
            {
                public const string Nominal = "Nominal";
            }
        }
    }
}
