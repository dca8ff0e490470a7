/*
 * Provides an instrument-method editor page for the liquid handler's inject mode, its inject
 * parameters and a wash cycle that is stored as commands in the method script. Initialize wires
 * four page events and sets up controllers that enable parameter fields according to the
 * inject-mode value. On page enter, the wash-cycle selection and wash time come either from
 * defaults (wizard) or from parsing the script through MethodXL215 (method editing). On page leave
 * or wizard finish, the chosen cycle is written back. Two shared flags, m_UpdateScriptAllowed and
 * m_WashCycleChanged, decide whether a control change counts as a user edit that needs a script
 * rewrite.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Common;
using PhysicalUnits = Mivotor.Chromeleon.Common.DataTypes.PhysicalUnits;
using Mivotor.DDK.V2.Driver;
using Mivotor.DDK.V2.CalreNix.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.CalreNix.EditorPlugIn
{
    public partial class Options215LiquidHandler : UserControl, IInitPage
    {
        public Options215LiquidHandler()
        {
            InitializeComponent();
        }

        #region IInitPage Members
        /// <summary>
        /// Stores the page, wraps the component and edited method in a MethodXL215, resets the wash
        /// state and subscribes the page handlers. Every later handler uses m_Method and m_Page, so
        /// this must run first; calling it twice would subscribe each handler twice.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            (page as Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IPageHelpSupport).TopicId = Mivotor.Chromeleon.Help.HelpTopicId.Injectors_Options_215;
            m_Method = new MethodXL215(page.Component, editMethod);
            // Stays 0 until page enter derives a default from MaxWashTime or reads the parsed
            // time.
            m_WashTime = 0;
            m_UpdateScriptAllowed = false;
            m_WashCycleChanged = false;
            page.Component.PageEnterEvent += ComponentOnPageEnterEvent;
            page.Component.PageLeaveEvent += ComponentOnPageLeaveEvent;
            page.Component.PageValidationEvent += ComponentOnPageValidationEvent;
            page.Component.WizardFinishEvent += ComponentOnWizardFinishEvent;

            // The three EnableControllers all watch the inject-mode combo's controller and enable
            // their listed controls only while the current value passes their condition.
            new EnableController(page.Component, (PropertyStepController)m_ComboBoxInjectMode.Controller)
            {
                EnableCondition = InjectModeCondition_TotalLoop,
                ControlledItems =
                {
                    m_TextBoxIntoLoopFactor,m_TextBoxSampleFactor,
                    m_LabelIntoLoopFactor,m_LabelSampleFactor,
                    m_RangeLabelIntoLoopFactor,m_RangeLabelSampleFactor
                }
            };

            new EnableController(page.Component, (PropertyStepController)m_ComboBoxInjectMode.Controller)
            {
                // Push volume is editable for TotalLoopOverfill and PartialOverfillOrCentered.
                EnableCondition = InjectModeCondition_PartialLoop,
                ControlledItems =
                {
                    m_TextBoxPushVolume,
                    m_LabelPushVolume,
                    m_RangeLabelPushVolume
                }
            };

            new EnableController(page.Component, (PropertyStepController)m_ComboBoxInjectMode.Controller)
            {
                // Instrument parameters stay editable in every mode except Custom.
                EnableCondition = InjectModeCondition_NotInCustomMode,
                ControlledItems =
                {
                    m_TextBoxSampleHeight,
                    m_TextBoxSyringeSpeed,
                    m_TextBoxWashSpeed,
                    m_ComboBoxZSpeed,
                    m_TextBoxPreWashVolume,
                    m_TextBoxPostWashVolume,
                    m_TextBoxWashVolume
                }
            };

            // Applies a greater-or-equal constraint between the sample factor and the into-loop
            // factor, and reports Resources.SampleFactorLessLoopFactor when it fails.
            new BinaryConstraintController(page.Component, page.Component.Symbol,
                (PropertyStepController)m_TextBoxSampleFactor.Controller,
                (PropertyStepController)m_TextBoxIntoLoopFactor.Controller)
            {
                Constraints =
                {
                    new BinaryConstraint(BinaryConstraintController.GreaterOrEqualConstraint,
                    Resources.SampleFactorLessLoopFactor)
                }
            };

        }

        #endregion

        #region Member Data

        private IPage m_Page;
        private MethodXL215 m_Method;
        private double m_WashTime;
        /// <summary>
        /// While false, wash-time edits are not marked as changes; it also goes to SetEnabled for
        /// the wash volume.
        /// </summary>
        private bool m_UpdateScriptAllowed;
        /// <summary>
        /// Set when the wash cycle or wash time differs from what was loaded; leave and finish
        /// rewrite the script only on the strength of this flag.
        /// </summary>
        private bool m_WashCycleChanged;

        #endregion
        #region Page Event Handlers

        /// <summary>
        /// Subscribes to the inject-mode symbol on every enter and unsubscribes on every leave, so
        /// the panels only follow the mode while the page is shown.
        /// </summary>
        private void ComponentOnPageEnterEvent(object sender, PageEnterArgs pageEnterArgs)
        {
            ((INotifyPropertyChanged)((PropertyStepController)m_ComboBoxInjectMode.Controller).SymbolValue).PropertyChanged +=
                InjectModePropertyChanged;

            if (pageEnterArgs.Context == PageEventContext.Wizard)
            {
                m_UpdateScriptAllowed = true;

                // In the wizard, defaults apply only until the user picks a cycle, so re-entering
                // keeps their choice.
                if (!m_WashCycleChanged)
                {
                    m_ComboBoxWashCycle.SelectedIndex = 0;
                    // Default time from the limit: max 2 gives 0.5, max 0.3 gives 0.1, and max 0.1
                    // leaves the previous value (0 on first entry).
                    if (m_Method.MaxWashTime >= 0.6) m_WashTime = 0.5;
                    else if (m_Method.MaxWashTime >= 0.2) m_WashTime = 0.1;
                }
            }
            else if (pageEnterArgs.Context == PageEventContext.Method)
            {
                m_UpdateScriptAllowed = false;

                if (m_Method.MaxWashTime >= 0.6) m_WashTime = 0.5;
                else if (m_Method.MaxWashTime >= 0.2) m_WashTime = 0.1;

                // Parse must run before ParseType and ParsedWashTime are read. WashAfterInject
                // maps to index 2 with its parsed time, WashBeforeInject to 1, and anything else
                // to 0.
                m_Method.Parse();

                if (m_Method.ParseType == MethodXL215.MethodParseTypes.WashAfterInject)
                {
                    m_ComboBoxWashCycle.SelectedIndex = 2;
                    m_WashTime = m_Method.ParsedWashTime;
                }
                else if (m_Method.ParseType == MethodXL215.MethodParseTypes.WashBeforeInject)
                {
                    m_ComboBoxWashCycle.SelectedIndex = 1;
                }
                else
                {
                    m_ComboBoxWashCycle.SelectedIndex = 0;
                }

                // Setting SelectedIndex above raises WashCycleSelectedIndexChanged whenever the
                // index changes, which sets the flag. It is reset here so that merely loading the
                // method does not count as an edit.
                m_WashCycleChanged = false;
            }

            // Changing Text raises WashTime_TextChanged, which re-parses and validates the time.
            // In the method context m_UpdateScriptAllowed is false here, so this is not marked as
            // an edit.
            m_TextBoxWashTime.Text = m_WashTime.ToString(CultureInfo.CurrentCulture);
            // With a max of 2, this shows "[0.0..2.0 min]" in the current culture: the wash time is in minutes.
            m_RangeLabelWashTime.Text = string.Format("[{0:f1}..{1:f1} {2}]", 0, m_Method.MaxWashTime,
                PhysicalUnits.GetLocalizedName(PhysicalUnits.Unit.Minute));

            // Also drops any error raised by the validation just triggered, so the page opens
            // without an error icon.
            m_ErrorProvider.Clear();

            ShowHideControls();

            // From here on, user edits to the wash time are recorded as changes.
            m_UpdateScriptAllowed = true;
        }

        private void ComponentOnPageLeaveEvent(object sender, PageLeaveArgs pageLeaveArgs)
        {
            ((INotifyPropertyChanged)((PropertyStepController)m_ComboBoxInjectMode.Controller).SymbolValue).PropertyChanged -=
                InjectModePropertyChanged;

            // Rewrites only after a change, and only for the three recognised wash layouts.
            // Custom, Modified, NoInjectMode and Unknown scripts are left untouched. The old cycle
            // is deleted first; index 1 or 2 then writes a wash cycle (after inject when 2), and
            // index 0 writes a home command.
            if (m_WashCycleChanged)
            {
                if (m_Method.ParseType == MethodXL215.MethodParseTypes.NoWashCycle
                    || m_Method.ParseType == MethodXL215.MethodParseTypes.WashBeforeInject
                    || m_Method.ParseType == MethodXL215.MethodParseTypes.WashAfterInject)
                {
                    m_Method.DeleteWashCycle();

                    if (m_ComboBoxWashCycle.SelectedIndex == 1 || m_ComboBoxWashCycle.SelectedIndex == 2)
                        m_Method.WriteWashCycle(m_ComboBoxWashCycle.SelectedIndex == 2, m_WashTime);
                    else
                        m_Method.WriteHomeCommand();
                }
            }

            m_UpdateScriptAllowed = false;
        }

        /// <summary>
        /// Fails the page with the wash-time error text, if one is set.
        /// </summary>
        private void ComponentOnPageValidationEvent(object sender, PageValidationArgs pageValidationArgs)
        {
            string errorMessage = m_ErrorProvider.GetError(m_TextBoxWashTime);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                pageValidationArgs.Fail(errorMessage);
            }
        }

        private void ComponentOnWizardFinishEvent(object sender, EventArgs eventArgs)
        {
            // A disabled page writes nothing and also keeps its flags.
            if (!m_Page.Enabled) return;

            var injectModeComboBoxSymbol = ((PropertyStepController)m_ComboBoxInjectMode.Controller).SymbolValue
                as Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue;
            if (injectModeComboBoxSymbol != null)
            {
                if (injectModeComboBoxSymbol.Value.HasValue)
                {
                    // Writes a wash cycle or home command only when the inject mode has a value
                    // other than Custom. A missing symbol or value writes nothing.
                    if (InjectModeCondition_NotInCustomMode(injectModeComboBoxSymbol.Value.Value))
                    {
                        if (m_ComboBoxWashCycle.SelectedIndex == 1 || m_ComboBoxWashCycle.SelectedIndex == 2)
                            m_Method.WriteWashCycle(m_ComboBoxWashCycle.SelectedIndex == 2, m_WashTime);
                        else
                            m_Method.WriteHomeCommand();
                    }
                }
            }

            // Resets both flags so a later visit starts from a clean state.
            m_UpdateScriptAllowed = false;
            m_WashCycleChanged = false;
        }

        #endregion

        #region Event Handler
        private void InjectModePropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            ShowHideControls();
        }

        /// <summary>
        /// Indexes 1 and 2 enable the wash volume; only index 2 shows the wash time.
        /// </summary>
        void WashCycleSelectedIndexChanged(object sender, EventArgs e)
        {
            bool washParamEnabled = m_ComboBoxWashCycle.SelectedIndex == 1
                                 || m_ComboBoxWashCycle.SelectedIndex == 2;

            m_LabelWashVolume.Enabled = washParamEnabled;
            m_TextBoxWashVolume.Enabled = washParamEnabled;
            m_RangeLabelWashVolume.Enabled = washParamEnabled;
            ((PropertyStepController)m_TextBoxWashVolume.Controller).EditorComponent.SetEnabled(washParamEnabled, m_UpdateScriptAllowed);

            bool washTimeEnabled = m_ComboBoxWashCycle.SelectedIndex == 2;

            m_LabelWashTime.Visible = washTimeEnabled;
            m_TextBoxWashTime.Visible = washTimeEnabled;
            m_RangeLabelWashTime.Visible = washTimeEnabled;

            if (washTimeEnabled)
            {
                m_TextBoxWashTime.Text = m_WashTime.ToString(CultureInfo.CurrentCulture);
            }

            // The time is validated directly because assigning an unchanged string raises no
            // TextChanged. When hidden, every error is cleared, so a stale wash-time error cannot
            // fail validation.
            if (washTimeEnabled) WashTime_TextChanged(m_TextBoxWashTime, EventArgs.Empty); else m_ErrorProvider.Clear();
            // Set unconditionally, so page enter resets it after its own programmatic selection.
            m_WashCycleChanged = true;
        }

        private void WashTime_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Parses with the current culture, matching the
                // ToString(CultureInfo.CurrentCulture) used to fill the box.
                m_WashTime = Double.Parse(m_TextBoxWashTime.Text);
            }
            catch (FormatException)
            {
                // Unparsable text such as an empty box shows the recommended-number message and
                // stores 0. Any other exception shows its own message.
                m_ErrorProvider.SetError(m_TextBoxWashTime, Resources.RecommendedNumber);
                m_WashTime = 0;
                return;
            }
            catch (Exception ex)
            {
                m_ErrorProvider.SetError(m_TextBoxWashTime, ex.Message);
                m_WashTime = 0;
                return;
            }

            // The accepted range is 0 to MaxWashTime inclusive. With a max of 2, "2.5" is flagged
            // but m_WashTime still holds 2.5, and page validation then fails.
            if (m_WashTime < 0 || m_WashTime > m_Method.MaxWashTime)
            {
                m_ErrorProvider.SetError(m_TextBoxWashTime, Resources.ValueOutOfRange);
                return;
            }

            m_ErrorProvider.Clear();
            // Only edits made after loading mark the cycle as changed.
            if (m_UpdateScriptAllowed) m_WashCycleChanged = true;
        }

        #endregion
        #region Permissible Value Conditions

        /// <summary>
        /// Each condition truncates the symbol value to an int before comparing it with the enum
        /// values, so 1.9 compares as 1.
        /// </summary>
        private bool InjectModeCondition_TotalLoop(double value)
        {
            int v = (int)value;
            return v == (int)Options215LiquidHandlerInjectMode.TotalLoopOverfill ||
                v == (int)Options215LiquidHandlerInjectMode.TotalLoop;
        }

        private bool InjectModeCondition_PartialLoop(double value)
        {
            int v = (int)value;
            return v == (int)Options215LiquidHandlerInjectMode.TotalLoopOverfill ||
                v == (int)Options215LiquidHandlerInjectMode.PartialOverfillOrCentered;
        }

        /// <summary>
        /// True for TotalLoopOverfill, PartialOverfillOrCentered and Centered.
        /// </summary>
        private bool InjectModeCondition_PartialOrCentered(double value)
        {
            int v = (int)value;
            return v == (int)Options215LiquidHandlerInjectMode.TotalLoopOverfill ||
                v == (int)Options215LiquidHandlerInjectMode.PartialOverfillOrCentered || 
                v == (int)Options215LiquidHandlerInjectMode.Centered;
        }

        private bool InjectModeCondition_NotInCustomMode(double value)
        {
            int v = (int)value;

            return v != (int)Options215LiquidHandlerInjectMode.Custom;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Chooses between the inject-mode combo and a read-only overlay, and shows the parameter
        /// panel or one of the warning labels, based on ParseType and the current inject-mode
        /// value.
        /// </summary>
        private void ShowHideControls()
        {
            bool isNoInjectMode = m_Method.ParseType == MethodXL215.MethodParseTypes.NoInjectMode;
            bool isModified = m_Method.ParseType == MethodXL215.MethodParseTypes.Modified;
            //the method is custom if inject mode is custom or if there is no inject mode command or if the method could not be parsed
            var injectModeSymbol = ((PropertyStepController)m_ComboBoxInjectMode.Controller).SymbolValue as Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue;

            // Custom, Modified and NoInjectMode scripts show the raw binding value in an overlay
            // text box, because the combo cannot display a mode it does not list.
            if ((m_Method.ParseType == MethodXL215.MethodParseTypes.Custom) || isModified || isNoInjectMode)
            {
                // This control cannot be disabled as the method may have been saved as custom with the DS6
                // and this editor plugin is therefore required to read the custom injectMode from this xml instrumentMethod.

                m_TextBoxInjectMode.Text = injectModeSymbol.BindingValue;
                // Aligns the overlay with the combo's left edge and makes it one pixel wider, so
                // it covers the combo.
                m_PanelOverInjectMode.Location = new System.Drawing.Point(m_ComboBoxInjectMode.Left, m_PanelOverInjectMode.Top);
                m_PanelOverInjectMode.Size = new System.Drawing.Size(m_ComboBoxInjectMode.Width + 1, m_PanelOverInjectMode.Height);
                m_PanelOverInjectMode.Visible = true;
            }
            else
            {
                // Moves the hidden overlay 20 pixels past the combo's right edge.
                m_PanelOverInjectMode.Location = new System.Drawing.Point(m_ComboBoxInjectMode.Left + m_ComboBoxInjectMode.Width + 20, m_PanelOverInjectMode.Top);
                m_PanelOverInjectMode.Visible = false;
                if (m_Method.ParseType != MethodXL215.MethodParseTypes.Unknown)
                {
                    // Removes the item by its display text. IndexOf returns -1 once it is gone, so
                    // repeated calls do nothing.
                    int index = m_ComboBoxInjectMode.Items.IndexOf("Custom");
                    if (-1 < index)
                        m_ComboBoxInjectMode.Items.RemoveAt(index);
                }
            }

            // A null symbol or a symbol without a value counts as not custom.
            bool isCustomMode = false;
            if (injectModeSymbol != null)
            {
                if (injectModeSymbol.Value.HasValue)
                {
                    isCustomMode = (int)injectModeSymbol.Value.Value == (int)Options215LiquidHandlerInjectMode.Custom;
                }
            }

            // Parameters are shown only for a parsed, unmodified method whose inject mode is
            // present and is not Custom.
            m_PanelInjectParam.Visible = !isCustomMode && !isModified && !isNoInjectMode;
            m_LabelNoInjectModeWarning.Visible = isNoInjectMode;
            m_LabelCustomModeWarning.Visible = isCustomMode;
            m_LabelModifiedWarning.Visible = isModified;
        }
        #endregion
        #region Dispose Form

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the ErrorProvider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
