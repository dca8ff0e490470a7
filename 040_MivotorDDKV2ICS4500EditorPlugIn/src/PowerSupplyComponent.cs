/*
 * Binds one power supply device's method settings to a group box: an On/Off radio pair mirroring
 * the device's Mode property, and a numeric box with a range label bound to either the current or
 * the voltage set point, picked by the device's supply type. Initialize stores the device symbol,
 * reads type and configuration, sets the label, creates the step and range controllers, hooks the
 * edit-mode events through PlugInInitialize, and loads the radios with InitMode. In Page mode,
 * entering the page reloads Mode from the instrument setup stage and leaving writes it back via
 * CommitMode; in Wizard mode, finishing commits. Every handler checks that m_DeviceSymbol is set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.DDK.V2.Helpers;
using System.Diagnostics;

namespace Mivotor.DDK.V2.ICS4500.EditorPlugIn
{
    public partial class PowerSupplyComponent : UserControl
    {
        /// <summary>
        /// Values that represent power supplies configration.
        /// </summary>
        internal enum PsConfiguration
        {
            /// <summary>
            /// Power supply 1
            /// </summary>
            PS1,
            /// <summary>
            /// Power supply 2
            /// </summary>
            PS2
        }

        /// <summary>
        /// Values that represent power supplies type.
        /// </summary>
        internal enum PsType
        {
            /// <summary>
            /// Constant current power supply.
            /// </summary>
            ConstCurrent,
            /// <summary>
            /// Constant voltage power supply
            /// </summary>
            ConstVoltage
        }

        /// <summary>
        /// Read from the device's PowerSupplyType numeric property by enum order (0 is
        /// ConstCurrent, 1 is ConstVoltage); it picks which set point the box binds to and which
        /// set point step CommitMode positions the new Mode step against.
        /// </summary>
        internal PsType SupplyType { get; set; }

        /// <summary>
        /// Read from the device's Configuration property (0 is PS1, 1 is PS2); it only chooses the
        /// parameter label text.
        /// </summary>
        internal PsConfiguration Configuration { get; set; }

        /// <summary>
        /// Names looked up in the Mode property's discrete values to get the numeric codes that
        /// InitMode compares and CommitMode writes.
        /// </summary>
        private static readonly string m_On = "On";
        private static readonly string m_Off = "Off";
        private IEditMethod m_EditMethod;
        private IPage m_Page;
        /// <summary>
        /// Stays null until Initialize gets a non-null symbol and PlugInInitialize succeeds;
        /// Installed is true exactly when it is set.
        /// </summary>
        protected ISymbol m_DeviceSymbol = null;
        private string m_DeviceSymbolPath = null;
        /// <summary>
        /// Created in Initialize for the chosen set point; radioOn_CheckedChanged uses it to keep
        /// its editor's Enabled state matching the box.
        /// </summary>
        private PropertyStepTextController m_Controller;

        public PowerSupplyComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null deviceSymbol means the slot has no device: the radios and the parameter panel are
        /// hidden and nothing is bound or hooked.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod, ISymbol deviceSymbol)
        {
            if (deviceSymbol == null)
            {
                radioOn.Visible = false;
                radioOff.Visible = false;
                panelParameter.Visible = false;
                return;
            }

            // The name must be stored before PlugInInitialize, which returns false on an empty
            // path; it is also the key used below to look the device up under the page component's
            // symbol.
            DeviceSymbolPath = deviceSymbol.Name;
            componentName.Text = deviceSymbol.Name;

            // On false, m_DeviceSymbol stays null, so Installed is false and the controls remain
            // visible but unbound.
            if (PlugInInitialize(page, editMethod))
            {
                m_DeviceSymbol = deviceSymbol;

                // Always true at this point, since m_DeviceSymbol was just set from a non-null
                // symbol.
                if (Installed)
                {
                    //Find out power supply type and configration
                    SupplyType = (PsType)(deviceSymbol.Child(PsSymbols.PsType) as INumericProperty).Value.Value;
                    // The property's double is cast to the enum, so 1.0 becomes PS2; a value
                    // outside 0 and 1 gives an unnamed enum value and neither label branch below
                    // runs. Reading .Value on a null nullable throws InvalidOperationException.
                    Configuration = (PsConfiguration)(deviceSymbol.Child(PsSymbols.Configuration) as INumericProperty).Value.Value;

                    //Adjust the parameter label first
                    if (SupplyType == PsType.ConstCurrent)
                    {
                        if (Configuration == PsConfiguration.PS1)
                        {
                            m_LabelParameter.Text = Properties.Resources.CurrentSetPoint1;
                        }
                        else if (Configuration == PsConfiguration.PS2)
                        {
                            m_LabelParameter.Text = Properties.Resources.CurrentSetPoint2;
                        }

                        //Bind NumericUpDown
                        m_Controller = new PropertyStepTextController(page.Component, parameterBox, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", m_DeviceSymbolPath, PsSymbols.CurrentSetPoint));
                        {
                            // Both are checked before the box's limits and the editor's Enabled
                            // state are touched.
                            if ((parameterBox != null) && (m_Controller.EditorComponent != null))
                            {
                                ISymbol deviceSymbolParent = page.Component.Symbol.Children[m_DeviceSymbolPath];
                                if (deviceSymbolParent != null)
                                {
                                    // The set point's numeric type range becomes the box's limits;
                                    // Minimum is assigned first, and a NumericUpDown raises
                                    // Maximum to a new Minimum that exceeds it.
                                    parameterBox.Minimum = (decimal)((deviceSymbolParent.Children[PsSymbols.CurrentSetPoint] as INumericProperty).ValueType as ITypeNumeric).Range.Minimum;
                                    parameterBox.Maximum = (decimal)((deviceSymbolParent.Children[PsSymbols.CurrentSetPoint] as INumericProperty).ValueType as ITypeNumeric).Range.Maximum;
                                    INumericProperty numericProp = m_DeviceSymbol.Children[PsSymbols.CurrentSetPoint] as INumericProperty;
                                    if (numericProp != null)
                                    {
                                        // Replaces the designer's two decimal places with the
                                        // property's own digit count, so with Digits 1 a value
                                        // shows as 0.5 rather than 0.50.
                                        parameterBox.DecimalPlaces = numericProp.DataType.Digits;
                                    }
                                }
                                // a bug in PropertyStepTextController, needs to
                                // create the controller first and then set the
                                // enable property here to update the value.
                                m_Controller.EditorComponent.Enabled = parameterBox.Enabled;
                            }
                            // Runs whether or not the block above did.
                            m_Controller.ShowHelpBubble = false;
                        }
                        //Bind range label
                        PropertyRangeTextController rangeController = new PropertyRangeTextController(page.Component, range, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", m_DeviceSymbolPath, PsSymbols.CurrentSetPoint));
                    }
                    else if (SupplyType == PsType.ConstVoltage)
                    {
                        //Initialize the label first
                        if (Configuration == PsConfiguration.PS1)
                        {
                            m_LabelParameter.Text = Properties.Resources.VoltageSetPoint1;
                        }
                        else if (Configuration == PsConfiguration.PS2)
                        {
                            m_LabelParameter.Text = Properties.Resources.VoltageSetPoint2;
                        }

                        //Bind NumericUpDown
                        m_Controller = new PropertyStepTextController(page.Component, parameterBox, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", m_DeviceSymbolPath, PsSymbols.VoltageSetPoint));
                        {
                            // Same setup as the constant-current branch, bound to the VoltageSet
                            // symbol instead.
                            if ((parameterBox != null) && (m_Controller.EditorComponent != null))
                            {
                                ISymbol deviceSymbolParent = page.Component.Symbol.Children[m_DeviceSymbolPath];
                                if (deviceSymbolParent != null)
                                {
                                    parameterBox.Minimum = (decimal)((deviceSymbolParent.Children[PsSymbols.VoltageSetPoint] as INumericProperty).ValueType as ITypeNumeric).Range.Minimum;
                                    parameterBox.Maximum = (decimal)((deviceSymbolParent.Children[PsSymbols.VoltageSetPoint] as INumericProperty).ValueType as ITypeNumeric).Range.Maximum;
                                    INumericProperty numericProp = m_DeviceSymbol.Children[PsSymbols.VoltageSetPoint] as INumericProperty;
                                    if (numericProp != null)
                                    {
                                        parameterBox.DecimalPlaces = numericProp.DataType.Digits;
                                    }
                                }
                                // a bug in PropertyStepTextController, needs to
                                // create the controller first and then set the
                                // enable property here to update the value.
                                m_Controller.EditorComponent.Enabled = parameterBox.Enabled;
                            }
                            m_Controller.ShowHelpBubble = false;
                        }
                        //Bind range label
                        PropertyRangeTextController rangeController = new PropertyRangeTextController(page.Component, range, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", m_DeviceSymbolPath, PsSymbols.VoltageSetPoint));
                    }

                    // Runs after m_Controller is created because setting radioOn.Checked can raise
                    // radioOn_CheckedChanged, which uses the controller.
                    InitMode();
                }
            }
        }

        /// <summary>
        /// Get or set the nick name of the component
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Get or set the symbol path of the property symbol to be bound
        /// </summary>
        public string DeviceSymbolPath
        {
            get
            {
                return m_DeviceSymbolPath;
            }
            set
            {
                // Null and unchanged values are ignored, so the designer's null assignment leaves
                // the path null until Initialize supplies a name.
                if ((m_DeviceSymbolPath != value) && (value != null))
                {
                    m_DeviceSymbolPath = value;
                }
            }
        }

        /// <summary>
        /// Get or set the text displayed in GroupBox.
        /// </summary>
        public string ComponentName
        {
            get
            {
                return componentName.Text;
            }
            set
            {
                // A null caption is ignored and the current text kept.
                if (value != null)
                {
                    componentName.Text = value;
                }
            }
        }

        public string ParameterName
        {
            get
            {
                return m_LabelParameter.Text;
            }
            set
            {
                m_LabelParameter.Text = value;
            }
        }

        /// <summary>
        /// Read-only view of the box's current value, in the limits set by Initialize.
        /// </summary>
        public decimal ParameterValue
        {
            get
            {
                return parameterBox.Value;
            }
        }

        /// <summary>
        /// Gets whether power supply component is installed.
        /// </summary>
        internal bool Installed
        {
            get
            {
                return m_DeviceSymbol != null;
            }
        }

        /// <summary>
        /// Gets symbol path for power supply component
        /// </summary>
        /// <param name="symbolName">symbol name</param>
        /// <returns>full symbol path</returns>
        internal string GetSymbolPath(string symbolName)
        {
            // Joins the device's full Path and a child name with a dot, e.g. Mode gives the path
            // of the device's Mode property; it needs m_DeviceSymbol set, so it is only reached
            // when Installed.
            return m_DeviceSymbol.Path + "." + symbolName;
        }

        /// <summary>
        /// Initialize for page.
        /// </summary>
        /// <param name="page">Method editor page</param>
        /// <param name="editMethod">Edit method</param>
        /// <returns>True if initialized successfully. False otherwise.</returns>
        private bool PlugInInitialize(IPage page, IEditMethod editMethod)
        {
            // Without a path no event is hooked and Initialize binds nothing.
            if (DeviceSymbolPath == null ||
                DeviceSymbolPath.Length < 1)
            {
                return false;
            }

            m_Page = page;
            m_EditMethod = editMethod;

            // Edit mode specific initialization
            switch (m_EditMethod.Mode)
            {
                // Wizard mode commits only once, when the wizard finishes.
                case EditMode.Wizard:
                    m_Page.Component.WizardFinishEvent += new EventHandler<EventArgs>(OnWizardFinish);
                    break;

                // Page mode loads the radios each time the page is entered and stores them each
                // time it is left.
                case EditMode.Page:
                    m_Page.Component.PageLeaveEvent += new EventHandler<PageLeaveArgs>(OnPageLeave);
                    m_Page.Component.PageEnterEvent += new EventHandler<PageEnterArgs>(OnPageEnter);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Page leave event handler.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguemnts</param>
        private void OnPageLeave(object sender, EventArgs e)
        {
            // The mode check repeats the condition under which the handler was hooked.
            if (Installed && m_EditMethod.Mode == EditMode.Page)
            {
                CommitMode();
            }
        }

        /// <summary>
        /// Page enter event handler.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void OnPageEnter(object sender, EventArgs e)
        {
            if (Installed && m_EditMethod.Mode == EditMode.Page)
            {
                InitMode();
            }
        }

        /// <summary>
        /// Wizard finish event handler.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        private void OnWizardFinish(object sender, EventArgs e)
        {
            if (Installed)
            {
                CommitMode();
            }
        }

        /// <summary>
        /// Initialize values
        /// </summary>
        private void InitMode()
        {
            // Wizard mode reads the Mode property's value; Page mode reads the value of the Mode
            // step in the instrument setup stage. For any other mode the value stays null and both
            // radios end up unchecked.
            INumericProperty symbol = m_DeviceSymbol.Children[PsSymbols.Mode] as INumericProperty;
            double? value = null;
            if (m_EditMethod.Mode == EditMode.Wizard)
            {
                value = symbol.Value;
            }
            else if (m_EditMethod.Mode == EditMode.Page)
            {
                ITimeStep stage = DDKHelper.InstrumentSetupStage(m_EditMethod);
                IPropertyStep step = DDKHelper.FindStepInStage(GetSymbolPath(PsSymbols.Mode), stage) as IPropertyStep;
                if (step != null && step.SymbolValue != null)
                {
                    value = (step.SymbolValue as INumericSymbolValue).Value;
                }
                else
                {
                    // No stored step means Off; returning here skips the discrete-value matching
                    // below.
                    radioOff.Checked = true;
                    return;
                }
            }

            ITypeNumeric typeNumeric = symbol.ValueType as ITypeNumeric;
            // The stored value is compared with each discrete code; a value matching neither
            // leaves both radios unchecked and the panel disabled.
            radioOn.Checked = (typeNumeric.DiscreteValues.FindByName(m_On).Value == value);
            radioOff.Checked = (typeNumeric.DiscreteValues.FindByName(m_Off).Value == value);

            // Set here too because assigning Checked its current value raises no CheckedChanged.
            panelParameter.Enabled = radioOn.Checked;
        }

        /// <summary>
        /// Only radioOn is wired; checking Off unchecks On in the same group and raises this
        /// handler as well.
        /// </summary>
        private void radioOn_CheckedChanged(object sender, EventArgs e)
        {
            if (radioOn.Checked)
            {
                panelParameter.Enabled = true;
            }
            else
            {
                panelParameter.Enabled = false;
            }
            // parameterBox.Enabled reads false while its panel is disabled, so the controller's
            // editor follows the panel state.
            m_Controller.EditorComponent.Enabled = parameterBox.Enabled;
        }

        // a bug in NumericUpDown control. control will grab focus but not
        // highlight the old value so typing a new value will results in being
        // appended to the old value, not replacing the old value.
        private void OnNumericUpDownControlEnter(object sender, EventArgs e)
        {
            // Any other sender is ignored.
            NumericUpDown ctrl = sender as NumericUpDown;

            if (ctrl != null)
            {
                // Selects the whole text so a typed value replaces the old one.
                ctrl.Select(0, ctrl.Text.Length);
            }
        }

        /// <summary>
        /// Apply all the values
        /// </summary>
        private void CommitMode()
        {
            // Writes the checked radio's discrete code into the Mode step of the instrument setup
            // stage, creating and inserting the step if it is missing; Off is written whenever On
            // is not checked, including when neither radio is.
            try
            {
                //Find the stage in page
                ITimeStep stage = DDKHelper.InstrumentSetupStage(m_EditMethod);
                IPropertyStep step = DDKHelper.FindStepInStage(GetSymbolPath(PsSymbols.Mode), stage) as IPropertyStep;

                INumericProperty symbol = m_DeviceSymbol.Children[PsSymbols.Mode] as INumericProperty;
                ITypeNumeric valType = symbol.ValueType as ITypeNumeric;
                double value = radioOn.Checked ? valType.DiscreteValues.FindByName(m_On).Value : valType.DiscreteValues.FindByName(m_Off).Value;

                // Update PropertySymbol
                if (step == null)
                {
                    //Create a new symbol step
                    step = m_Page.Component.CreateStep(symbol) as IPropertyStep;
                    // The code is stored as text in the current culture, so 1.5 becomes "1,5"
                    // under a comma-decimal culture.
                    step.SymbolValue.BindingValue = value.ToString(System.Globalization.CultureInfo.CurrentCulture);

                    //Insert the step after CurrentSetPoint or VoltageSetPoint step.
                    int i = 0;
                    // The new step goes at the index of the matching set point step; with any
                    // other supply type the index stays 0, placing it first.
                    if (SupplyType == PsType.ConstCurrent)
                    {
                        i = DDKHelper.GetStepInStageIndex(GetSymbolPath(PsSymbols.CurrentSetPoint), stage);
                    }
                    else if (SupplyType == PsType.ConstVoltage)
                    {
                        i = DDKHelper.GetStepInStageIndex(GetSymbolPath(PsSymbols.VoltageSetPoint), stage);
                    }

                    // A negative index falls back to appending the step at the end of the stage.
                    if (i >= 0)
                    {
                        stage.SymbolSteps.Insert(i, step);
                    }
                    else
                    {
                        stage.SymbolSteps.Add(step);
                    }
                }
                else
                {
                    // An existing step only has its value replaced, keeping its position.
                    step.SymbolValue.BindingValue = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            catch (Exception ex)
            {
                // The message goes to trace output and throw; rethrows with the original stack, so
                // the caller still sees the failure.
                Trace.WriteLine(ex.Message);
                throw;
            }
        }
    }
}
