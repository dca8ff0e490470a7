using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn
{
    /// <summary>
    /// User control for temp control and temperature setting.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Using classes from Chromeleon DDE")]
    public class TemperatureControl : UserControl, IInitPage
    {
        private bool m_Initialized;               // indicates if the control was initialized via 'Init' method call
        private string m_ModuleName;              // name of module (driver) this control is used for
        private bool m_RangeVisible;              // indicates if range label is visible for controlled items
        private bool m_ShowHelpBubbles;           // indicates if help bubbles are visible for controlled items
        private bool m_ShowModeBox;               // indicates if the box for mode (T or Ta combo) should be visible
        private int m_LastKeyValue;               // last alt key value pressed (ChildControlPreviewKeyDown or ChildControlKeyUp)
        private bool m_AdvancedMode;              // indicates if we're in Advanced mode
        private bool m_TempCtrlChangingByLinkedTemp; // indicates if TempCtrl.IsOn value is being changed by linked temperature
        private bool m_TempCtrlChangedByLinkedTemp;  // indicates if TempCtrl.IsOn value was changed by linked temperature
        private bool m_IsPreheater;               // indicates if it's a Preheater driver

        private System.ComponentModel.IContainer components;
        private PropertyStepCheckBox m_TempControlCheckBox;
        private PropertyStepTextBox m_TextBoxNominal;
        private PropertyStepTextBox m_TextBoxEquilibrationTime;
        private PropertyRangeLabel m_RangeLabelReadyTempDelta;
        private PropertyRangeLabel m_RangeLabelEquilibrationTime;
        private PropertyRangeLabel m_RangeLabelNominalTemperature;
        private PropertyStepComboBox m_ComboBoxReadyTempDelta;
        private PropertyStepComboBox m_ComboBoxMode;
        private PropertyStepTextBox m_TextBoxFanSpeed;
        private PropertyRangeLabel m_RangeLabelFanSpeed;

        /// <summary>
        /// Fields in the temperature control - used for querying/setting focus.
        /// </summary>
        public enum InputFields
        {
            /// <summary>No Field</summary>
            None = -1,
            /// <summary>Temperature Control</summary>
            TempCtrl = 0,
            /// <summary>Nominal Temperature</summary>
            TempNominal = 1,
            /// <summary>Equilibration Time</summary>
            EquilibrationTime = 2,
            /// <summary>Ready Temperature Delta</summary>
            ReadyTempDelta = 3,
            /// <summary>Temperature Control Mode</summary>
            Mode = 4,
            /// <summary>Fan Speed</summary>
            FanSpeed = 5,
        }

        /// <summary>
        /// Gets or sets a value indicating the name of the module for which this control is being used.
        /// </summary>
        [Browsable(true)]
        public string ModuleName
        {
            get
            {
                return m_ModuleName;
            }

            set
            {
                m_ModuleName = value;
                if (m_Initialized)
                    throw new InvalidOperationException("The symbol name cannot be changed after the control has been initialized.");

                // An empty module name yields bare paths such as "TempCtrl", while "Oven" yields
                // "Oven.TempCtrl". Initialize builds its symbol names with the same rule, so the
                // two must stay in step.
                string tempUnitModuleName = m_ModuleName;
                if (m_ModuleName.Length > 0)
                    tempUnitModuleName += ".";

                // The checkbox caption is the module name itself.
                m_TempControlCheckBox.Text = value;
                m_TempControlCheckBox.SymbolPath = tempUnitModuleName + "TempCtrl";
                m_TextBoxNominal.SymbolPath = tempUnitModuleName + "Temperature.Nominal";
                m_TextBoxEquilibrationTime.SymbolPath = tempUnitModuleName + "EquilibrationTime";
                m_ComboBoxReadyTempDelta.SymbolPath = tempUnitModuleName + "ReadyTempDelta";
                m_ComboBoxMode.SymbolPath = tempUnitModuleName + "Mode";
                m_TextBoxFanSpeed.SymbolPath = tempUnitModuleName + "FanSpeed";
                m_RangeLabelNominalTemperature.SymbolPath = tempUnitModuleName + "Temperature.Nominal";
                m_RangeLabelEquilibrationTime.SymbolPath = tempUnitModuleName + "EquilibrationTime";
                m_RangeLabelReadyTempDelta.SymbolPath = tempUnitModuleName + "ReadyTempDelta";
                m_RangeLabelFanSpeed.SymbolPath = tempUnitModuleName + "FanSpeed";
                CalculateMinimumSize();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the range label is visible for controlled items.
        /// </summary>
        [Browsable(true)]
        public bool RangeVisible
        {
            get
            {
                return m_RangeVisible;
            }

            set
            {
                m_RangeVisible = value;
                // The fan speed range label is not changed here; ShowModeBox and
                // AdvancedModeVisibility set it.
                m_RangeLabelNominalTemperature.Visible = value;
                m_RangeLabelEquilibrationTime.Visible = value;
                m_RangeLabelReadyTempDelta.Visible = value;
                CalculateMinimumSize();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if help bubbles are visible for controlled items.
        /// </summary>
        [Browsable(true)]
        public bool ShowHelpBubbles
        {
            get
            {
                return m_ShowHelpBubbles;
            }

            set
            {
                m_ShowHelpBubbles = value;
                // Controllers may not exist yet; Initialize applies the stored flag once they are
                // bound.
                if (m_TempControlCheckBox.Controller != null)
                    m_TempControlCheckBox.Controller.ShowHelpBubble = value;
                if (m_TextBoxNominal.Controller != null)
                    m_TextBoxNominal.Controller.ShowHelpBubble = value;
                if (m_TextBoxEquilibrationTime.Controller != null)
                    m_TextBoxEquilibrationTime.Controller.ShowHelpBubble = value;
                if (m_ComboBoxReadyTempDelta.Controller != null)
                    m_ComboBoxReadyTempDelta.Controller.ShowHelpBubble = value;
                if (m_ComboBoxMode.Controller != null)
                    m_ComboBoxMode.Controller.ShowHelpBubble = value;
                if (m_TextBoxFanSpeed.Controller != null)
                    m_TextBoxFanSpeed.Controller.ShowHelpBubble = value;
                CalculateMinimumSize();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the box for mode (T or Ta combo) should be visible.
        /// </summary>
        [Browsable(true)]
        public bool ShowModeBox
        {
            get
            {
                return m_ShowModeBox;
            }

            set
            {
                m_ShowModeBox = value;
                m_ComboBoxMode.Visible = value;
                // Fan speed needs both the mode box and advanced mode. Its range label also needs
                // RangeVisible.
                m_TextBoxFanSpeed.Visible = value && m_AdvancedMode;
                m_RangeLabelFanSpeed.Visible = value && m_AdvancedMode && m_RangeVisible;
                CalculateMinimumSize();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if it's a Preheater driver.
        /// </summary>
        [Browsable(true)]
        public bool IsPreheater
        {
            get { return m_IsPreheater; }
            set { m_IsPreheater = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if controlled values are visible.
        /// </summary>
        [Browsable(true)]
        public bool AdvancedModeVisibility
        {
            get
            {
                return m_AdvancedMode;
            }

            set
            {
                if (value)
                {
                    // Re-enables a preheater checkbox that easy mode disabled for lack of a linked
                    // temperature.
                    if (IsPreheater)
                        m_TempControlCheckBox.Enabled = true;
                    m_TextBoxNominal.Visible = true;
                    if (m_TextBoxNominal.Controller != null)
                        m_TextBoxNominal.Controller.ShowHelpBubble = m_ShowHelpBubbles;
                    m_RangeLabelNominalTemperature.Visible = m_RangeVisible;

                    m_ComboBoxReadyTempDelta.Visible = true;
                    if (m_ComboBoxReadyTempDelta.Controller != null)
                        m_ComboBoxReadyTempDelta.Controller.ShowHelpBubble = m_ShowHelpBubbles;
                    m_RangeLabelReadyTempDelta.Visible = m_RangeVisible;

                    m_TextBoxEquilibrationTime.Visible = true;
                    if (m_TextBoxEquilibrationTime.Controller != null)
                        m_TextBoxEquilibrationTime.Controller.ShowHelpBubble = m_ShowHelpBubbles;
                    m_RangeLabelEquilibrationTime.Visible = m_RangeVisible;

                    if (m_ShowModeBox)
                    {
                        m_TextBoxFanSpeed.Visible = true;
                        if (m_TextBoxFanSpeed.Controller != null)
                            m_TextBoxFanSpeed.Controller.ShowHelpBubble = m_ShowHelpBubbles;
                        m_RangeLabelFanSpeed.Visible = m_RangeVisible;

                        // swap the ready delta and mode boxes
                        if (m_ComboBoxReadyTempDelta.Top > m_ComboBoxMode.Top)
                        {
                            // The Top comparison makes the swap idempotent: setting advanced mode
                            // twice leaves the layout alone. Advanced mode puts ReadyTempDelta in
                            // the upper of the two slots and Mode below it.
                            int tempTop = m_ComboBoxMode.Top;
                            int tempTop2 = m_ComboBoxReadyTempDelta.Top;
                            m_ComboBoxReadyTempDelta.Location = new System.Drawing.Point(m_ComboBoxReadyTempDelta.Left, tempTop);
                            m_ComboBoxMode.Location = new System.Drawing.Point(m_ComboBoxMode.Left, tempTop2);
                        }
                    }
                }
                else
                {
                    if (m_ComboBoxReadyTempDelta.Controller != null)
                        m_ComboBoxReadyTempDelta.Controller.ShowHelpBubble = false;
                    m_ComboBoxReadyTempDelta.Visible = false;
                    m_RangeLabelReadyTempDelta.Visible = false;

                    if (m_TextBoxEquilibrationTime.Controller != null)
                        m_TextBoxEquilibrationTime.Controller.ShowHelpBubble = false;
                    m_TextBoxEquilibrationTime.Visible = false;
                    m_RangeLabelEquilibrationTime.Visible = false;

                    if (m_ShowModeBox)
                    {
                        if (m_TextBoxFanSpeed.Controller != null)
                            m_TextBoxFanSpeed.Controller.ShowHelpBubble = false;
                        m_TextBoxFanSpeed.Visible = false;
                        m_RangeLabelFanSpeed.Visible = false;

                        // swap the mode and ready delta boxes back
                        if (m_ComboBoxReadyTempDelta.Top < m_ComboBoxMode.Top)
                        {
                            // Restores Mode to the upper slot for easy mode; the mode box stays
                            // visible. The nominal box is not hidden here;
                            // SetDefaultsForEasyMode(double?, bool) does that.
                            int tempTop = m_ComboBoxReadyTempDelta.Top;
                            int tempTop2 = m_ComboBoxMode.Top;
                            m_ComboBoxMode.Location = new System.Drawing.Point(m_ComboBoxMode.Left, tempTop);
                            m_ComboBoxReadyTempDelta.Location = new System.Drawing.Point(m_ComboBoxReadyTempDelta.Left, tempTop2);
                        }
                    }
                }

                // Assigned after the layout changes and before CalculateMinimumSize, which reads
                // it.
                m_AdvancedMode = value;
                CalculateMinimumSize();
            }
        }

        /// <summary>
        /// Gets the nominal temperature for temperature control of doors.
        /// </summary>
        public double? NominalTemperature
        {
            get
            {
                double d;
                // Null when temperature control is off, nothing is bound, or the text does not
                // parse. The text is parsed with the current culture, so the decimal separator
                // must be the user's.
                if (m_TempControlCheckBox.Checked
                    && (m_TextBoxNominal.Controller != null)
                    && (m_TextBoxNominal.Controller.SymbolValue != null)
                    && double.TryParse(m_TextBoxNominal.Controller.SymbolValue.BindingValue, System.Globalization.NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                {
                    return d;
                }

                return null;
            }
        }

        /// <summary>
        /// Fires when the nominal temperature setting changes.
        /// </summary>
        public event PropertyChangedEventHandler NominalTemperatureChanged;

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the TemperatureControl class.
        /// </summary>
        public TemperatureControl()
        {
            InitializeComponent();

            // Initialize the component
            m_Initialized = false;
            // Must follow InitializeComponent, because the setter writes the child controls'
            // symbol paths. m_Initialized must be false beforehand, or the setter throws. The
            // flags below are assigned after this call, so the minimum size it computes uses their
            // default false values.
            ModuleName = string.Empty;
            m_RangeVisible = true;
            m_ShowHelpBubbles = true;
            m_ShowModeBox = true;
            m_LastKeyValue = 0;
            m_AdvancedMode = true;
        }

        /// <summary>
        /// Initialize the link to the components and the associated symbols.
        /// </summary>
        /// <param name="page">The page the control is on.</param>
        /// <param name="editMethod">The edit method container that stores the list of components included in the method.</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Symbol-value change handlers are attached on each page enter and detached on leave,
            // not here.
            page.Component.PageEnterEvent += OnComponentPageEnterEvent;
            page.Component.PageLeaveEvent += OnComponentPageLeaveEvent;

            string symbolModuleName = m_ModuleName;
            if (m_ModuleName.Length > 0)
                symbolModuleName += ".";

            ISymbol modeSymbol = page.Component.Symbol.Child(symbolModuleName + "Mode");

            ISymbol temperatureSymbol = page.Component.Symbol.Child(symbolModuleName + "Temperature");
            if (temperatureSymbol != null)
            {
                // Ties the enabled state of the nominal, equilibration and ready-delta inputs,
                // their range labels and, when present, the mode box to the TempCtrl checkbox. Fan
                // speed is left out; CheckFanSpeedEnabled sets it from both TempCtrl and mode.
                var tempRelatedControls = new EnableController(page.Component, m_TempControlCheckBox.Controller);
                tempRelatedControls.ControlledItems.AddRange(new Control[] { m_TextBoxNominal, m_TextBoxEquilibrationTime, m_ComboBoxReadyTempDelta });
                tempRelatedControls.ControlledItems.AddRange(new Control[] { m_RangeLabelNominalTemperature, m_RangeLabelEquilibrationTime, m_RangeLabelReadyTempDelta });
                if (modeSymbol != null)
                    tempRelatedControls.ControlledItems.Add(m_ComboBoxMode);
            }

            if (m_TempControlCheckBox.Controller != null)
                m_TempControlCheckBox.Controller.ShowHelpBubble = m_ShowHelpBubbles;
            if (m_TextBoxNominal.Controller != null)
                m_TextBoxNominal.Controller.ShowHelpBubble = m_ShowHelpBubbles;
            if (m_TextBoxEquilibrationTime.Controller != null)
                m_TextBoxEquilibrationTime.Controller.ShowHelpBubble = m_ShowHelpBubbles;
            if (m_ComboBoxReadyTempDelta.Controller != null)
                m_ComboBoxReadyTempDelta.Controller.ShowHelpBubble = m_ShowHelpBubbles;
            // Fan speed gets its help bubble only when a mode symbol exists, since fan speed is
            // shown only together with the mode box.
            if ((modeSymbol != null) && (m_ComboBoxMode.Controller != null))
            {
                m_ComboBoxMode.Controller.ShowHelpBubble = m_ShowHelpBubbles;
                if (m_TextBoxFanSpeed.Controller != null)
                    m_TextBoxFanSpeed.Controller.ShowHelpBubble = m_ShowHelpBubbles;
            }

            // Assigns the field rather than the property, so visibility and minimum size are not
            // recomputed here. It also decides whether page enter and leave subscribe to the mode
            // symbol.
            m_ShowModeBox = modeSymbol != null;

            m_Initialized = true;
        }

        /// <summary>
        /// Activate the field, based on its associated AccessKey.
        /// </summary>
        /// <param name="field">The field to activate.</param>
        /// <returns>True if the field can be activated, false otherwise.</returns>
        public bool ActivateByAccessKey(InputFields field)
        {
            if (!Visible || !Enabled)
                return false;
            
            // TempCtrl field can be activated even if it's not checked
            if ((field != InputFields.TempCtrl) && !m_TempControlCheckBox.Checked)
                return false;

            Parent.Focus();
            switch (field)
            {
                case InputFields.TempCtrl:
                    m_TempControlCheckBox.Focus();
                    // The TempCtrl access key toggles the checkbox as well as focusing it, so it
                    // acts like a click. The other access keys only move focus.
                    m_TempControlCheckBox.Checked = !m_TempControlCheckBox.Checked;
                    break;
                case InputFields.TempNominal:
                    m_TextBoxNominal.Focus();
                    break;
                case InputFields.EquilibrationTime:
                    m_TextBoxEquilibrationTime.Focus();
                    break;
                case InputFields.ReadyTempDelta:
                    m_ComboBoxReadyTempDelta.Focus();
                    break;
                case InputFields.Mode:
                    m_ComboBoxMode.Focus();
                    break;
                case InputFields.FanSpeed:
                    m_TextBoxFanSpeed.Focus();
                    break;
                default:
                    break;
            }

            return true;
        }
        
        /// <summary>
        /// Gets the name of the field that currently has focus.
        /// </summary>
        public InputFields FocusedField
        {
            get
            {
                InputFields focusedField = InputFields.None;
                if (m_TempControlCheckBox.Focused)
                    focusedField = InputFields.TempCtrl;
                else if (m_TextBoxNominal.Focused)
                    focusedField = InputFields.TempNominal;
                else if (m_TextBoxEquilibrationTime.Focused)
                    focusedField = InputFields.EquilibrationTime;
                else if (m_ComboBoxReadyTempDelta.Focused)
                    focusedField = InputFields.ReadyTempDelta;
                else if (m_ComboBoxMode.Focused)
                    focusedField = InputFields.Mode;
                else if (m_TextBoxFanSpeed.Focused)
                    focusedField = InputFields.FanSpeed;

                return focusedField;
            }
        }

        /// <summary>
        /// Checks if any of editable values on this control does not have a
        /// default value.
        /// </summary>
        /// <returns>True if any of the values has been changed, false
        /// otherwise.</returns>
        public bool AnyNonDefaultValueSet()
        {
            // if the module is not turned on (all values should be default)
            if (!m_TempControlCheckBox.Checked)
            {
                // An unchecked module always counts as default, whatever its fields hold.
                return false;
            }

            // Temperature Ready-Delta
            INumericSymbolValue valueReadyTempDelta = m_ComboBoxReadyTempDelta.Controller == null ? null : m_ComboBoxReadyTempDelta.Controller.SymbolValue as INumericSymbolValue;
            // Null counts as non-default. The expected values mirror SetDefaultsForEasyMode: ready
            // delta 0.5 with a mode box or 1.0 without, equilibration time 1.0, and fan speed 5.0.
            // Both methods must change together.
            if (valueReadyTempDelta != null)
            {
                if (!valueReadyTempDelta.Value.HasValue)
                {
                    return true;
                }
                
                // default value: 0.5 or 1.0
                if (valueReadyTempDelta.Value.Value != (m_ShowModeBox ? 0.5 : 1.0))
                {
                    return true;
                }
            }

            // Equilibration Time
            INumericSymbolValue equilibrationTime = m_TextBoxEquilibrationTime.Controller == null ? null : m_TextBoxEquilibrationTime.Controller.SymbolValue as INumericSymbolValue;
            if (equilibrationTime != null)
            {
                if (!equilibrationTime.Value.HasValue)
                {
                    return true;
                }

                if (equilibrationTime.Value.Value != 1.0)
                {
                    return true;
                }
            }

            // If we have the Mode box then we may need to check the
            // Fan Speed control for default value.
            if (m_ShowModeBox)
            {
                bool fanSpeedEnabled = false;

                // Check the Mode combobox for a null value or a mode > 0 
                INumericSymbolValue chamberModeValue = m_ComboBoxMode.Controller.SymbolValue as INumericSymbolValue;
                if (chamberModeValue != null)
                {
                    fanSpeedEnabled = !chamberModeValue.Value.HasValue || (chamberModeValue.Value.Value > 0);
                }

                // Check the FanSpeed value if enabled
                INumericSymbolValue fanSpeedValue = m_TextBoxFanSpeed.Controller == null ? null : m_TextBoxFanSpeed.Controller.SymbolValue as INumericSymbolValue;
                if (fanSpeedValue != null)
                {
                    if (fanSpeedEnabled)
                    {
                        if (!fanSpeedValue.Value.HasValue)
                        {
                            return true;
                        }

                        if (fanSpeedValue.Value.Value != 5.0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Fan speed shouldn't be defined
                        if (fanSpeedValue.AllowNullValue)
                        {
                            // With mode 0, a nullable fan speed must be empty to count as default.
                            // A non-nullable one is not checked here, since defaulting writes 5.0
                            // to it.
                            if (fanSpeedValue.Value.HasValue)
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check if temperature range is unlinked.
        /// </summary>
        /// <param name="linkedTemperature">Linked temperature value.</param>
        /// <returns>true if temperature is unlinked from linked temperature.</returns>
        public bool TemperatureUnLinked(double linkedTemperature)
        {
            // Reports unlinked only while the module is on and the nominal differs from the linked
            // value by more than 0.01. When the linked value lies outside the nominal range, a
            // nominal equal to the nearest bound still counts as linked, which matches the
            // clamping in SetDefaultsForEasyMode. With a range of 5 to 80 and a linked 90, a
            // nominal of 80 returns false and 70 returns true.
            if (m_TempControlCheckBox.Checked)
            {
                var symbolValue = m_TextBoxNominal.Controller.SymbolValue as INumericSymbolValue;
                if (symbolValue != null && symbolValue.Value != null)
                {
                    double temeprature = (double)symbolValue.Value;
                    if (Math.Abs(temeprature - linkedTemperature) > 0.01)
                    {
                        var property = symbolValue.Symbol as INumericProperty;
                        if (linkedTemperature >= property.DataType.Range.Minimum && linkedTemperature <= property.DataType.Range.Maximum)
                            return true;
                        else if (linkedTemperature < property.DataType.Range.Minimum && Math.Abs(temeprature - property.DataType.Range.Minimum) > 0.01)
                            return true;
                        else if (linkedTemperature > property.DataType.Range.Maximum && Math.Abs(temeprature - property.DataType.Range.Maximum) > 0.01)
                            return true;
                    }
                }
            }

            return false;
        }

        #endregion Public Methods

        /// <summary>
        /// Set default values for all editable fields on this control.
        /// </summary>
        public void SetDefaultsForEasyMode()
        {
            // If the module is not turned on (defaults will have already been
            // populated for these fields) then do nothing (especially don't
            // check the fan speed value because it shouldn't be populated
            // for that chamber mode)
            INumericSymbolValue tempCtrlValue = m_TempControlCheckBox.Controller.SymbolValue as INumericSymbolValue;
            // Only an explicit 0 stops here; a null TempCtrl value falls through and the defaults
            // are written.
            if (tempCtrlValue != null && tempCtrlValue.Value != null && tempCtrlValue.Value == 0.0)
            {
                return;
            }

            // Temperature Ready-Delta
            INumericSymbolValue valueReadyTempDelta = m_ComboBoxReadyTempDelta.Controller == null ? null : m_ComboBoxReadyTempDelta.Controller.SymbolValue as INumericSymbolValue;
            if (valueReadyTempDelta != null)
            {
                valueReadyTempDelta.Value = m_ShowModeBox ? 0.5 : 1.0;
            }

            // Equilibration Time
            INumericSymbolValue equilibrationTime = m_TextBoxEquilibrationTime.Controller == null ? null : m_TextBoxEquilibrationTime.Controller.SymbolValue as INumericSymbolValue;
            if (equilibrationTime != null)
            {
                equilibrationTime.Value = 1.0;
            }

            // If we have the Mode box then we may need
            // to set the Fan Speed control to its default value.
            if (m_ShowModeBox)
            {
                bool fanSpeedEnabled = false;

                // Check the Mode combobox for a null value or a mode > 0 to decide if fan speed should
                // be enabled / remain enabled
                INumericSymbolValue chamberModeValue = m_ComboBoxMode.Controller.SymbolValue as INumericSymbolValue;
                if (chamberModeValue != null)
                {
                    fanSpeedEnabled = !chamberModeValue.Value.HasValue || (chamberModeValue.Value.Value > 0);
                }

                // Set the FanSpeed control value if it is enabled or null if disabled
                INumericSymbolValue fanSpeedValue = m_TextBoxFanSpeed.Controller == null ? null : m_TextBoxFanSpeed.Controller.SymbolValue as INumericSymbolValue;
                if (fanSpeedValue != null)
                {
                    // Same fan speed rule as in OnModeSymbolValueChanged: 5.0 unless the mode is 0
                    // and the value is nullable.
                    fanSpeedValue.Value = fanSpeedEnabled ? 5.0 : ((fanSpeedValue.AllowNullValue) ? (double?)null : 5.0);
                }
            }
        }

        /// <summary>
        /// Set default values for all editable fields on this control.
        /// </summary>
        /// <param name="linkedTemperature">Linked temperature value.</param>
        /// <param name="bRetainValues">if true, retain the values of the displayed settings
        /// (ie, Temperature.Nominal, ReadyTempDelta, and Mode), otherwise clear them.</param>
        public void SetDefaultsForEasyMode(double? linkedTemperature, bool bRetainValues)
        {
            // The nominal temperature text box and its range label are hidden in easy mode.
            if (m_TextBoxNominal.Controller != null)
                m_TextBoxNominal.Controller.ShowHelpBubble = false;
            // Hidden even when bRetainValues is true; AdvancedModeVisibility shows it again.
            m_TextBoxNominal.Visible = false;
            m_RangeLabelNominalTemperature.Visible = false;

            //if we wish to retain the values - just return now
            if (bRetainValues)
                return;

            INumericSymbolValue tempCtrlValue = m_TempControlCheckBox.Controller.SymbolValue as INumericSymbolValue;
            // Without a numeric TempCtrl value, none of the defaults below are applied.
            if (tempCtrlValue == null)
                return;

            // Skipped when TempCtrl was last switched by the linked temperature and no user change
            // has come since. In that case the linked defaults below are applied again, even when
            // that earlier switch turned the module off. The flag is set in
            // OnTempControlSymbolValueChanged while m_TempCtrlChangingByLinkedTemp is true, and it
            // is cleared by a user change or on page enter.
            if ((!m_TempCtrlChangedByLinkedTemp))
            {
                if (IsPreheater)
                {
                    // Enabling the checkbox here undoes a disable left by an earlier call that had
                    // no linked temperature.
                    if(linkedTemperature.HasValue)
                        m_TempControlCheckBox.Enabled = true;
                    else
                    {
                        // in the default setting, Preheater temperature control is
                        // linked with column compartment temperature.
                        // if in easy mode the linked temperature is unknown, then
                        // turn off Preheater temperature control.
                        m_TempControlCheckBox.Enabled = false;
                        // Raising m_TempCtrlChangingByLinkedTemp around the write makes the change
                        // handler record it as a linked change. The handler then returns before
                        // notifying NominalTemperatureChanged or updating fan speed enablement.
                        // The flag must be lowered right after, or later user toggles would be
                        // taken as linked ones too.
                        m_TempCtrlChangingByLinkedTemp = true;
                        tempCtrlValue.Value = 0;
                        m_TempCtrlChangingByLinkedTemp = false;
                    }
                }

                // If the module is not turned on (the defaults will have already been
                // populated for the rest of these fields) then do nothing.
                if (tempCtrlValue.Value == null)
                    return;

                if (tempCtrlValue.Value.Value == 0.0)
                    return;
            }

            // TempCtrl is written below before the parameterless overload runs at the end, because
            // that overload reads it. On 0 that overload leaves the other fields alone; on 1 it
            // fills in the ReadyTempDelta, EquilibrationTime and FanSpeed defaults.
            INumericSymbolValue nominalTempValue = m_TextBoxNominal.Controller.SymbolValue as INumericSymbolValue;
            INumericProperty nominalProp = null;
            if (nominalTempValue != null)
            { 
                nominalProp = nominalTempValue.Symbol as INumericProperty;
            }

            if (linkedTemperature.HasValue
                && nominalProp != null
                && nominalProp.DataType.Range != null)
            {
                // The linked temperature is clamped into the nominal range. With a range of 5 to
                // 80, a linked value of 90 gives 80, 2 gives 5, and 40 stays 40.
                if (linkedTemperature.Value < nominalProp.DataType.Range.Minimum)
                    nominalTempValue.Value = nominalProp.DataType.Range.Minimum;
                else if (linkedTemperature.Value > nominalProp.DataType.Range.Maximum)
                    nominalTempValue.Value = nominalProp.DataType.Range.Maximum;
                else
                    nominalTempValue.Value = linkedTemperature.Value;

                // If temperature is defined, then the parent temperature control module
                // must be turned on.
                m_TempCtrlChangingByLinkedTemp = true;
                tempCtrlValue.Value = 1;
                m_TempCtrlChangingByLinkedTemp = false;
            }
            else
            {
                // Temperature is nullable.
                if (m_TextBoxNominal.Controller.SymbolValue != null && m_TextBoxNominal.Controller.SymbolValue.AllowNullValue)
                    m_TextBoxNominal.Controller.SymbolValue.BindingValue = string.Empty;

                // If temperature is NOT defined, then the parent temperature control module
                // is turned off, as well.
                m_TempCtrlChangingByLinkedTemp = true;
                // A non-nullable nominal keeps its previous value, yet the module is still
                // switched off.
                tempCtrlValue.Value = 0;
                m_TempCtrlChangingByLinkedTemp = false;
            }

            // The nominal temperature doesn't let us set its own defaults.
            // So after changing the temp control value check if we should
            // change the 'linked' defaults too (module is off).
            SetDefaultsForEasyMode();
        }

        #region Events

        /// <summary>
        /// Handle component page enter event, adding event handlers for value changes in properties.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="pageEnterArgs">The page enter event arguments.</param>
        private void OnComponentPageEnterEvent(object sender, PageEnterArgs pageEnterArgs)
        {
            // Each page visit starts with no pending linked change, so the next easy-mode
            // defaulting applies the normal on/off early returns.
            m_TempCtrlChangingByLinkedTemp = false;
            m_TempCtrlChangedByLinkedTemp = false;

            if ((m_TempControlCheckBox.Controller != null) && (m_TempControlCheckBox.Controller.SymbolValue != null))
                m_TempControlCheckBox.Controller.SymbolValue.PropertyChanged += OnTempControlSymbolValueChanged;
            if ((m_TextBoxNominal.Controller != null) && (m_TextBoxNominal.Controller.SymbolValue != null))
                m_TextBoxNominal.Controller.SymbolValue.PropertyChanged += OnNominalSymbolValueChanged;
            // Enter and leave test the same m_ShowModeBox. It must not change while the page is
            // shown, or the mode handler is not removed on leave.
            if (m_ShowModeBox && (m_ComboBoxMode.Controller != null) && (m_ComboBoxMode.Controller.SymbolValue != null))
                m_ComboBoxMode.Controller.SymbolValue.PropertyChanged += OnModeSymbolValueChanged;

            // Updates the fan speed editbox to be enabled or disabled, based on temp control checkbox and
            // chamber mode state.
            CheckFanSpeedEnabled();
        }

        /// <summary>
        /// Handle component page leave event, removing event handlers for value changes in properties.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="pageLeaveArgs">The page leave event arguments.</param>
        private void OnComponentPageLeaveEvent(object sender, PageLeaveArgs pageLeaveArgs)
        {
            // Does not have to be done, because controllers have been removed.
            // But we'll do it just to be safe.
            if ((m_TempControlCheckBox.Controller != null) && (m_TempControlCheckBox.Controller.SymbolValue != null))
                m_TempControlCheckBox.Controller.SymbolValue.PropertyChanged -= OnTempControlSymbolValueChanged;
            if ((m_TextBoxNominal.Controller != null) && (m_TextBoxNominal.Controller.SymbolValue != null))
                m_TextBoxNominal.Controller.SymbolValue.PropertyChanged -= OnNominalSymbolValueChanged;
            if (m_ShowModeBox && (m_ComboBoxMode.Controller != null) && (m_ComboBoxMode.Controller.SymbolValue != null))
                m_ComboBoxMode.Controller.SymbolValue.PropertyChanged -= OnModeSymbolValueChanged;
        }

        /// <summary>
        /// Child control previewing keydown event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The preview keydown event arguments.</param>
        private void ChildControlPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // this event can happen multiple times, until a corresponding keyup is encountered,
            // so we must prevent multiple key presses from causing us to propogate the signal upwards.
            if (e.Alt && !e.Control && !e.Shift && e.KeyValue > 32 && e.KeyValue != m_LastKeyValue)
            {
                // Only Alt with a key above 32 and without Ctrl or Shift is forwarded, and only
                // once per press. Autorepeat delivers the same KeyValue, which matches
                // m_LastKeyValue and is dropped. A different key pressed while the first is held
                // is forwarded because its value differs.
                m_LastKeyValue = e.KeyValue;
                // Propagate event to this user control level.
                OnPreviewKeyDown(e);
            }
        }

        /// <summary>
        /// Child control key up event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The keyup event arguments.</param>
        private void ChildControlKeyUp(object sender, KeyEventArgs e)
        {
            // Only the key-up of the last forwarded key clears m_LastKeyValue and is raised on
            // this control, so this control sees matching down/up pairs. Releasing any other key
            // is not raised here.
            if (e.KeyValue == m_LastKeyValue)
            {
                m_LastKeyValue = 0;
                // Propagate the event to this user control level.
                OnKeyUp(e);
            }
        }
        #endregion Events

        // Private implementation methods

        /// <summary>
        /// Calculates the minimum size of the control, based on the visible subcontrols.
        /// </summary>
        private void CalculateMinimumSize()
        {
            // minimum x size
            int sizeX = (m_ShowModeBox ? m_ComboBoxMode.Right : m_TempControlCheckBox.Right) + 3;
            // Example: a mode box right edge of 150 gives 153, help bubbles add 16 for 169, and
            // with range labels visible the 185 floor applies. Without range labels, the width
            // only has to clear the nominal box plus 16.
            if (m_ShowHelpBubbles)
                sizeX += 16;

            if (m_RangeVisible)
            {
                if (sizeX < 185)
                    sizeX = 185;
            }
            else
            {
                if (sizeX < m_TextBoxNominal.Right + 16)
                    sizeX = m_TextBoxNominal.Right + 16;
            }

            // minimum y size
            int sizeY = 5;
            // Height is 5 plus the bottom of the lowest row shown: fan speed, mode box,
            // equilibration time or nominal, in that order of precedence.
            if (m_ShowModeBox && m_AdvancedMode)
                sizeY += m_TextBoxFanSpeed.Bottom;
            else if (m_ShowModeBox)
                sizeY += m_ComboBoxMode.Bottom;
            else if (m_AdvancedMode)
                sizeY += m_TextBoxEquilibrationTime.Bottom;
            else
                sizeY += m_TextBoxNominal.Bottom;

            this.MinimumSize = new System.Drawing.Size(sizeX, sizeY);
        }

        #region Event Handlers
        /// <summary>
        /// Handle value changes in temperature control symbol.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="propertyChangedEventArgs">The property changed event arguments.</param>
        private void OnTempControlSymbolValueChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // BindingValue notifications are ignored; the handler reacts only to the other
            // property names raised for the value.
            if (propertyChangedEventArgs.PropertyName == "BindingValue")
                return;

            // A change made inside the guarded writes in SetDefaultsForEasyMode is only recorded.
            // Listeners and fan speed enablement are not updated for it.
            if (m_TempCtrlChangingByLinkedTemp)
            {
                m_TempCtrlChangedByLinkedTemp = true;
                return;
            }

            // Notify users
            if (NominalTemperatureChanged != null)
                NominalTemperatureChanged(this, new PropertyChangedEventArgs("TempControl"));

            // Updates the fan speed editbox to be enabled or disabled, based on temp control checkbox and
            // chamber mode state.
            CheckFanSpeedEnabled();

            // A user change clears the linked mark, so the next easy-mode defaulting keeps the
            // user's on/off choice.
            m_TempCtrlChangedByLinkedTemp = false;
        }

        /// <summary>
        /// Handle value changes in nominal temperature symbol.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="propertyChangedEventArgs">The property changed event arguments.</param>
        private void OnNominalSymbolValueChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "BindingValue")
                return;

            // Notify users
            if (NominalTemperatureChanged != null)
                NominalTemperatureChanged(this, new PropertyChangedEventArgs("NominalTemperature"));
        }

        /// <summary>
        /// Handle value changes in chamber mode symbol.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="propertyChangedEventArgs">The property changed event arguments.</param>
        private void OnModeSymbolValueChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Update the fan speed enabled setting based on the chamber mode if the chamber temp control is on.
            CheckFanSpeedEnabled();

            // In advanced mode only the fan speed enabled state follows the mode. In easy mode its
            // value is also reset. Unlike the other handlers, this one runs for every property
            // name, including BindingValue.
            if ( true == m_AdvancedMode )
            {
                return;
            }

            bool fanSpeedEnabled = false;

            // Check the Mode combobox for a null value or a mode > 0 to decide if fan speed should
            // be enabled / remain enabled
            INumericSymbolValue chamberModeValue = m_ComboBoxMode.Controller.SymbolValue as INumericSymbolValue;
            if (chamberModeValue != null)
            {
                fanSpeedEnabled = !chamberModeValue.Value.HasValue || (chamberModeValue.Value.Value > 0);
            }

            // Set the FanSpeed control value if it is enabled or null if disabled
            INumericSymbolValue fanSpeedValue = m_TextBoxFanSpeed.Controller == null ? null : m_TextBoxFanSpeed.Controller.SymbolValue as INumericSymbolValue;
            if (fanSpeedValue != null)
            {
                // Mode 0 empties a nullable fan speed and writes 5.0 to a non-nullable one. Any
                // mode above 0, or no mode at all, gives 5.0. This is the same rule as in
                // SetDefaultsForEasyMode and AnyNonDefaultValueSet.
                fanSpeedValue.Value = fanSpeedEnabled ? 5.0 : ((fanSpeedValue.AllowNullValue) ? (double?)null : 5.0);
            }
        }

        /// <summary>
        /// Handle changes to the chamber mode and / or temp controls checkboxes - update fan speed edit
        /// box enabled state.
        /// </summary>
        private void CheckFanSpeedEnabled()
        {
            // get the temp control state
            bool checkBoxChecked = false;
            INumericSymbolValue tempCtrlValue = m_TempControlCheckBox.Controller?.SymbolValue as INumericSymbolValue;
            if (tempCtrlValue != null)
            {
                // A null TempCtrl counts as on, and a null mode counts as fan-enabled, so fan
                // speed stays editable until a value says otherwise. The editor component and the
                // text box always get the same state.
                checkBoxChecked = !tempCtrlValue.Value.HasValue || (tempCtrlValue.Value.Value > 0);
            }
            // set fan speed enabled from mode
            bool fanSpeedEnabled = false;
            INumericSymbolValue chamberModeValue = m_ComboBoxMode.Controller?.SymbolValue as INumericSymbolValue;
            if (chamberModeValue != null)
            {
                fanSpeedEnabled = !chamberModeValue.Value.HasValue || (chamberModeValue.Value.Value > 0);
            }

            // change fan speed enabled
            if (m_TextBoxFanSpeed.Controller != null && m_TextBoxFanSpeed.Controller.EditorComponent != null)
            {
                // When chamber mode is not a nominal temp mode then fan speed has to be disabled
                m_TextBoxFanSpeed.Controller.EditorComponent.Enabled = (checkBoxChecked & fanSpeedEnabled);
                m_TextBoxFanSpeed.Enabled = (checkBoxChecked & fanSpeedEnabled);
            }
        }

        #endregion Event Handlers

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
        /// Creates and lays out the child controls.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TemperatureControl));
            this.m_TempControlCheckBox = new PropertyStepCheckBox();
            this.m_TextBoxNominal = new PropertyStepTextBox();
            this.m_TextBoxEquilibrationTime = new PropertyStepTextBox();
            this.m_RangeLabelReadyTempDelta = new PropertyRangeLabel();
            this.m_RangeLabelEquilibrationTime = new PropertyRangeLabel();
            this.m_RangeLabelNominalTemperature = new PropertyRangeLabel();
            this.m_ComboBoxReadyTempDelta = new PropertyStepComboBox();
            this.m_ComboBoxMode = new PropertyStepComboBox();
            this.m_TextBoxFanSpeed = new PropertyStepTextBox();
            this.m_RangeLabelFanSpeed = new PropertyRangeLabel();
            this.SuspendLayout();
            // 
            // m_TempControlCheckBox
            // 
            resources.ApplyResources(this.m_TempControlCheckBox, "m_TempControlCheckBox");
            this.m_TempControlCheckBox.Name = "m_TempControlCheckBox";
            this.m_TempControlCheckBox.SymbolPath = "";
            this.m_TempControlCheckBox.UseVisualStyleBackColor = true;
            this.m_TempControlCheckBox.KeyUp += ChildControlKeyUp;
            this.m_TempControlCheckBox.PreviewKeyDown += ChildControlPreviewKeyDown;
            // 
            // m_TextBoxNominal
            // 
            resources.ApplyResources(this.m_TextBoxNominal, "m_TextBoxNominal");
            this.m_TextBoxNominal.Name = "m_TextBoxNominal";
            this.m_TextBoxNominal.SymbolPath = "";
            this.m_TextBoxNominal.KeyUp += ChildControlKeyUp;
            this.m_TextBoxNominal.PreviewKeyDown += ChildControlPreviewKeyDown;
            // 
            // m_TextBoxEquilibrationTime
            // 
            resources.ApplyResources(this.m_TextBoxEquilibrationTime, "m_TextBoxEquilibrationTime");
            this.m_TextBoxEquilibrationTime.Name = "m_TextBoxEquilibrationTime";
            this.m_TextBoxEquilibrationTime.SymbolPath = "";
            this.m_TextBoxEquilibrationTime.KeyUp += ChildControlKeyUp;
            this.m_TextBoxEquilibrationTime.PreviewKeyDown += ChildControlPreviewKeyDown;
            // 
            // m_RangeLabelReadyTempDelta
            // 
            resources.ApplyResources(this.m_RangeLabelReadyTempDelta, "m_RangeLabelReadyTempDelta");
            this.m_RangeLabelReadyTempDelta.Name = "m_RangeLabelReadyTempDelta";
            this.m_RangeLabelReadyTempDelta.SymbolPath = "";
            // 
            // m_RangeLabelEquilibrationTime
            // 
            resources.ApplyResources(this.m_RangeLabelEquilibrationTime, "m_RangeLabelEquilibrationTime");
            this.m_RangeLabelEquilibrationTime.Name = "m_RangeLabelEquilibrationTime";
            this.m_RangeLabelEquilibrationTime.SymbolPath = "";
            // 
            // m_RangeLabelNominalTemperature
            // 
            resources.ApplyResources(this.m_RangeLabelNominalTemperature, "m_RangeLabelNominalTemperature");
            this.m_RangeLabelNominalTemperature.Name = "m_RangeLabelNominalTemperature";
            this.m_RangeLabelNominalTemperature.SymbolPath = "";
            // 
            // m_ComboBoxReadyTempDelta
            // 
            this.m_ComboBoxReadyTempDelta.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxReadyTempDelta, "m_ComboBoxReadyTempDelta");
            this.m_ComboBoxReadyTempDelta.Name = "m_ComboBoxReadyTempDelta";
            this.m_ComboBoxReadyTempDelta.SymbolPath = "";
            this.m_ComboBoxReadyTempDelta.KeyUp += ChildControlKeyUp;
            this.m_ComboBoxReadyTempDelta.PreviewKeyDown += ChildControlPreviewKeyDown;
            // 
            // m_ComboBoxMode
            // 
            this.m_ComboBoxMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_ComboBoxMode.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxMode, "m_ComboBoxMode");
            this.m_ComboBoxMode.Name = "m_ComboBoxMode";
            this.m_ComboBoxMode.SymbolPath = "";
            this.m_ComboBoxMode.KeyUp += ChildControlKeyUp;
            this.m_ComboBoxMode.PreviewKeyDown += ChildControlPreviewKeyDown;
            // 
            // m_TextBoxFanSpeed
            // 
            resources.ApplyResources(this.m_TextBoxFanSpeed, "m_TextBoxFanSpeed");
            this.m_TextBoxFanSpeed.Name = "m_TextBoxFanSpeed";
            this.m_TextBoxFanSpeed.SymbolPath = "FanSpeed";
            this.m_TextBoxFanSpeed.KeyUp += ChildControlKeyUp;
            this.m_TextBoxFanSpeed.PreviewKeyDown += ChildControlPreviewKeyDown;
            // 
            // m_RangeLabelFanSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelFanSpeed, "m_RangeLabelFanSpeed");
            this.m_RangeLabelFanSpeed.Name = "m_RangeLabelFanSpeed";
            this.m_RangeLabelFanSpeed.SymbolPath = "FanSpeed";
            // 
            // TemperatureControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_TextBoxFanSpeed);
            this.Controls.Add(this.m_RangeLabelFanSpeed);
            this.Controls.Add(this.m_ComboBoxMode);
            this.Controls.Add(this.m_ComboBoxReadyTempDelta);
            this.Controls.Add(this.m_TempControlCheckBox);
            this.Controls.Add(this.m_TextBoxNominal);
            this.Controls.Add(this.m_TextBoxEquilibrationTime);
            this.Controls.Add(this.m_RangeLabelReadyTempDelta);
            this.Controls.Add(this.m_RangeLabelEquilibrationTime);
            this.Controls.Add(this.m_RangeLabelNominalTemperature);
            this.MinimumSize = new System.Drawing.Size(187, 147);
            this.Name = "TemperatureControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
