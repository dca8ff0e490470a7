// Stand-in for the instrument method editor's symbol-bound WinForms controls
// (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components). A control names a symbol by
// SymbolPath (below its page's symbol); when the editor initialises the page it binds the control:
// the control shows the value, the user's text is parsed and checked against the symbol's type, and a
// valid value is written as a property step into the method (while the control's component is enabled).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>
    /// Binds a control to a property: SymbolValue is the value of the property's step in the method's
    /// initial stage (or the stage its Stage attribute names), which stays in the method while it holds a value and EditorComponent is enabled.
    /// </summary>
    public class PropertyStepController
    {
        readonly EditMethod m_Method;
        readonly IPropertyStep m_Step;
        readonly SeparationMethodStage m_Stage;

        public PropertyStepController(IEditorComponent parentComponent, Control control, IProperty property)
        {
            Control = control;
            Property = property ?? throw new ArgumentNullException(nameof(property));
            EditorComponent = parentComponent.CreateComponent(property);
            m_Method = (EditMethod)parentComponent.EditMethod;
            // A property whose driver names a stage (attribute Stage, e.g. Wash) has its step there.
            m_Stage = Enum.TryParse(property.GetAttribute("Stage"), out SeparationMethodStage stage) ? stage : EditMethod.InitialStage;
            m_Step = m_Method.StepFor(property, EditorComponent, m_Stage);
            string initial = property is INumericProperty numeric ? numeric.DataType.ToString(numeric.Value, FormatInfo.DefaultFormat)
                : (property as IStringProperty)?.Value;
            if (m_Step.TimeStep == null && !string.IsNullOrEmpty(initial) && !SymbolValue.ReadOnly)
                SymbolValue.BindingValue = initial;
            SymbolValue.PropertyChanged += (s, e) => Sync();
            EditorComponent.EnabledChanged += (s, e) => Sync();
            EditorComponent.DeviceViewSessionEnterEvent += (s, e) =>
            {
                if (m_Step.TimeStep != null)
                    PropertyStepConnected?.Invoke(this, EventArgs.Empty);
            };
            Sync();
        }

        /// <summary>Raised when the step is in the method: when it is added, and when the method is opened for editing.</summary>
        public event EventHandler<EventArgs> PropertyStepConnected;

        public Control Control { get; }
        public IProperty Property { get; }
        public IEditorComponent EditorComponent { get; }
        public ISymbolValue SymbolValue => m_Step.SymbolValue;
        public double? ValueAsDouble => (SymbolValue as INumericSymbolValue)?.Value;
        /// <summary>Whether the control shows the property's help text as its tool tip bubble.</summary>
        public bool ShowHelpBubble { get; set; } = true;

        void Sync()
        {
            bool keep = Hosting.EditorComponent.IsEffectivelyEnabled(EditorComponent) && !SymbolValue.ReadOnly;
            bool wasConnected = m_Step.TimeStep != null;
            m_Method.Keep(m_Step, m_Stage, keep && !string.IsNullOrEmpty(SymbolValue.BindingValue));
            if (!wasConnected && m_Step.TimeStep != null)
                PropertyStepConnected?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Binds a plain text control to a numeric property like PropertyStepTextBox does.</summary>
    public class PropertyStepTextController : PropertyStepController
    {
        /// <summary>Binds to the property at an absolute path (or one below the component's symbol).</summary>
        public PropertyStepTextController(IEditorComponent parentComponent, Control control, string symbolPath)
            : this(parentComponent, control, (parentComponent.EditMethod.SymbolTable?.Child(symbolPath) ?? parentComponent.Symbol?.Child(symbolPath)) as IProperty)
        {
        }

        public PropertyStepTextController(IEditorComponent parentComponent, Control control, IProperty property)
            : base(parentComponent, control, property)
        {
            control.Text = SymbolValue.BindingValue ?? string.Empty;
            SymbolValue.PropertyChanged += (s, e) => control.Text = SymbolValue.BindingValue ?? string.Empty;
            control.Validating += (s, e) =>
            {
                if (control.Text == (SymbolValue.BindingValue ?? string.Empty))
                    return;
                SymbolValue.BindingValue = control.Text;
                control.BackColor = SymbolValue.ValidationState.Failed ? Color.MistyRose : SystemColors.Window;
            };
        }

        /// <summary>Shows the symbol's help when the control gets the focus.</summary>
        public bool ShowHelpBubble { get; set; }
    }

    /// <summary>Binds a plain check box to a numeric property: checked = 1, unchecked = 0.</summary>
    public class PropertyStepCheckBoxController : PropertyStepController
    {
        bool m_Showing;

        public PropertyStepCheckBoxController(IEditorComponent parentComponent, CheckBox checkBox, INumericProperty property)
            : base(parentComponent, checkBox, property)
        {
            Show(checkBox);
            SymbolValue.PropertyChanged += (s, e) => Show(checkBox);
            checkBox.CheckedChanged += (s, e) =>
            {
                if (!m_Showing)
                    ((INumericSymbolValue)SymbolValue).Value = checkBox.Checked ? 1 : 0;
            };
        }

        void Show(CheckBox checkBox)
        {
            m_Showing = true;
            try { checkBox.Checked = ValueAsDouble.HasValue && ValueAsDouble.Value != 0; }
            finally { m_Showing = false; }
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>The binding logic the text-like controls share.</summary>
    internal sealed class ControlBinder
    {
        readonly Control m_Control;
        readonly ToolTip m_ToolTip = new ToolTip();
        bool m_Showing;

        internal ControlBinder(Control control) { m_Control = control; }

        internal PropertyStepController Controller { get; private set; }
        internal string Error { get; private set; }
        internal Action Shown;

        internal bool Bind(IEditorComponent pageComponent, string symbolPath)
        {
            var property = pageComponent.Symbol?.Child(symbolPath) as IProperty;
            if (property == null)
            {
                m_Control.Enabled = false;
                return false;
            }
            Controller = new PropertyStepController(pageComponent, m_Control, property);
            Controller.SymbolValue.PropertyChanged += (s, e) => Show();
            Controller.SymbolValue.OnValidation += (s, e) => ShowError(e.Result.Failed ? e.Result.ErrorMessage : null);
            m_ToolTip.SetToolTip(m_Control, property.HelpText);
            if (Deferred != null)
                Deferred.Add(this);
            else
                Show();
            return true;
        }

        /// <summary>While the editor binds a page before its Initialize, the values are shown only after it (see EditorSession.Start).</summary>
        [ThreadStatic] internal static List<ControlBinder> Deferred;

        internal void Show()
        {
            m_Showing = true;
            try { m_Control.Text = Controller.SymbolValue.BindingValue ?? string.Empty; }
            finally { m_Showing = false; }
            Shown?.Invoke();
        }

        /// <summary>Hands the text to the value; a text that fails keeps the old value and marks the control.</summary>
        internal void Commit(string text)
        {
            if (m_Showing || Controller == null)
                return;
            if (text == (Controller.SymbolValue.BindingValue ?? string.Empty))
            {
                ShowError(null);
                return;
            }
            try { Controller.SymbolValue.BindingValue = text; }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ArgumentException || ex is SymbolException)
            {
                ShowError(ex.Message);
            }
        }

        void ShowError(string message)
        {
            Error = message;
            m_Control.BackColor = message == null ? SystemColors.Window : Color.MistyRose;
            m_ToolTip.SetToolTip(m_Control, message ?? Controller?.Property.HelpText);
        }

        internal string Describe(string symbolPath)
        {
            string state = m_Control.Enabled ? "" : " (disabled)";
            if (Controller != null && Controller.EditorComponent.IsActive != true)
                state += " (no step)";
            string constraint = Controller != null && Controller.SymbolValue.ConstraintError.HasError ? Controller.SymbolValue.ConstraintError.ErrorMessage : null;
            return symbolPath + " = '" + m_Control.Text + "'" + state + (Error != null ? "  error: " + Error : "") + (constraint != null ? "  constraint: " + constraint : "");
        }
    }

    public class PropertyStepComboBox : ComboBox, ISymbolBoundControl
    {
        readonly ControlBinder m_Binder;

        public PropertyStepComboBox()
        {
            m_Binder = new ControlBinder(this);
            SelectionChangeCommitted += (s, e) => m_Binder.Commit(SelectedItem as string ?? Text);
            Validating += (s, e) => m_Binder.Commit(Text);
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) m_Binder.Commit(Text); };
        }

        // A picked item is the value before the page's own SelectedIndexChanged / SelectedValueChanged handlers run.
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndex >= 0)
                m_Binder.Commit(SelectedItem as string ?? Text);
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnSelectedValueChanged(EventArgs e)
        {
            if (SelectedIndex >= 0)
                m_Binder.Commit(SelectedItem as string ?? Text);
            base.OnSelectedValueChanged(e);
        }

        public string SymbolPath { get; set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PropertyStepController Controller => m_Binder.Controller;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditorComponent EditorComponent => Controller?.EditorComponent;
        bool ISymbolBoundControl.IsBound => Controller != null;

        void ISymbolBoundControl.Bind(IEditorComponent pageComponent)
        {
            var property = pageComponent.Symbol?.Child(SymbolPath ?? "") as IProperty;
            if (property != null)
            {
                Items.Clear();
                foreach (string choice in property.ValueType.UserInterfaceHelper.GetChoiceList(Symbols.FormatInfo.DefaultFormat))
                    Items.Add(choice);
            }
            m_Binder.Bind(pageComponent, SymbolPath);
        }

        void ISymbolBoundControl.EnterText(string text)
        {
            Text = text;
            m_Binder.Commit(text);
        }

        string ISymbolBoundControl.Describe() => m_Binder.Describe(SymbolPath);
    }

    public class PropertyStepTextBox : TextBox, ISymbolBoundControl
    {
        readonly ControlBinder m_Binder;

        public PropertyStepTextBox()
        {
            m_Binder = new ControlBinder(this);
            Validating += (s, e) => m_Binder.Commit(Text);
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) m_Binder.Commit(Text); };
        }

        public string SymbolPath { get; set; }
        /// <summary>Shows the symbol's range and help as a tool tip.</summary>
        public bool HasInfoProvider { get; set; }
        public ToolTip SymbolInfoToolTip { get; set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PropertyStepController Controller => m_Binder.Controller;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditorComponent EditorComponent => Controller?.EditorComponent;
        bool ISymbolBoundControl.IsBound => Controller != null;

        void ISymbolBoundControl.Bind(IEditorComponent pageComponent)
        {
            if (m_Binder.Bind(pageComponent, SymbolPath) && HasInfoProvider)
            {
                string range = (Controller.Property as INumericProperty)?.DataType.FormatRange(FormatInfo.DefaultFormat);
                (SymbolInfoToolTip ?? new ToolTip()).SetToolTip(this, string.Join(" ", new[] { Controller.Property.HelpText, range }.Where(t => !string.IsNullOrEmpty(t))));
            }
        }

        void ISymbolBoundControl.EnterText(string text)
        {
            Text = text;
            m_Binder.Commit(text);
        }

        string ISymbolBoundControl.Describe() => m_Binder.Describe(SymbolPath);
    }

    /// <summary>Checked = value 1, unchecked = 0, indeterminate (ThreeState) = no value.</summary>
    public class PropertyStepCheckBox : CheckBox, ISymbolBoundControl
    {
        bool m_Showing;

        public PropertyStepCheckBox()
        {
            CheckStateChanged += (s, e) => Commit();
        }

        public string SymbolPath { get; set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PropertyStepController Controller { get; private set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditorComponent EditorComponent => Controller?.EditorComponent;
        bool ISymbolBoundControl.IsBound => Controller != null;

        void ISymbolBoundControl.Bind(IEditorComponent pageComponent)
        {
            if (!(pageComponent.Symbol?.Child(SymbolPath ?? "") is INumericProperty property))
            {
                Enabled = false;
                return;
            }
            Controller = new PropertyStepController(pageComponent, this, property);
            Controller.SymbolValue.PropertyChanged += (s, e) => Show();
            Show();
        }

        void Show()
        {
            m_Showing = true;
            double? value = Controller.ValueAsDouble;
            CheckState = !value.HasValue ? (ThreeState ? CheckState.Indeterminate : CheckState.Unchecked)
                : value.Value != 0 ? CheckState.Checked : CheckState.Unchecked;
            m_Showing = false;
        }

        void Commit()
        {
            if (m_Showing || Controller == null)
                return;
            var value = (INumericSymbolValue)Controller.SymbolValue;
            try { value.Value = CheckState == CheckState.Indeterminate ? (double?)null : Checked ? 1 : 0; }
            catch (ArgumentException) { Show(); }
        }

        void ISymbolBoundControl.EnterText(string text)
        {
            CheckState = text == "" ? CheckState.Indeterminate : text == "0" || text.Equals("false", StringComparison.OrdinalIgnoreCase) ? CheckState.Unchecked : CheckState.Checked;
        }

        string ISymbolBoundControl.Describe() => SymbolPath + " = " + CheckState + (Enabled ? "" : " (disabled)");
    }

    public class PropertyStepNumericUpDown : NumericUpDown, ISymbolBoundControl
    {
        bool m_Showing;

        public PropertyStepNumericUpDown()
        {
            ValueChanged += (s, e) =>
            {
                if (m_Showing || Controller == null)
                    return;
                try { ((INumericSymbolValue)Controller.SymbolValue).Value = (double)Value; }
                catch (ArgumentException) { Show(); }
            };
        }

        public string SymbolPath { get; set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PropertyStepController Controller { get; private set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEditorComponent EditorComponent => Controller?.EditorComponent;
        bool ISymbolBoundControl.IsBound => Controller != null;

        void ISymbolBoundControl.Bind(IEditorComponent pageComponent)
        {
            if (!(pageComponent.Symbol?.Child(SymbolPath ?? "") is INumericProperty property))
            {
                Enabled = false;
                return;
            }
            if (property.DataType.Range != null)
            {
                Minimum = (decimal)property.DataType.Range.Minimum;
                Maximum = (decimal)property.DataType.Range.Maximum;
            }
            DecimalPlaces = property.DataType.Digits;
            Controller = new PropertyStepController(pageComponent, this, property);
            Controller.SymbolValue.PropertyChanged += (s, e) => Show();
            Show();
        }

        void Show()
        {
            double? value = Controller.ValueAsDouble;
            if (!value.HasValue)
                return;
            m_Showing = true;
            Value = Math.Max(Minimum, Math.Min(Maximum, (decimal)value.Value));
            m_Showing = false;
        }

        void ISymbolBoundControl.EnterText(string text)
        {
            Text = text;
            ValidateEditText();
        }

        string ISymbolBoundControl.Describe() => SymbolPath + " = " + Value + (Enabled ? "" : " (disabled)");
    }

    /// <summary>Shows the range of the numeric symbol at an absolute path (or one below the component's symbol) in a label.</summary>
    public class PropertyRangeTextController
    {
        public PropertyRangeTextController(IEditorComponent component, Control control, string symbolPath)
            : this(component, control, (component.EditMethod.SymbolTable?.Child(symbolPath) ?? component.Symbol?.Child(symbolPath)) as INumericProperty)
        {
        }

        public PropertyRangeTextController(IEditorComponent component, Control control, INumericProperty property)
        {
            Property = property;
            control.Text = Property?.DataType.FormatRange(Symbols.FormatInfo.DefaultFormat) ?? string.Empty;
        }

        public INumericProperty Property { get; }
    }

    /// <summary>
    /// Keeps a nominal value between its lower and upper limit: a nominal outside them (or a lower
    /// limit above the upper one) sets a constraint error on that value, and the page does not validate.
    /// </summary>
    public class MinMaxNominalController
    {
        readonly PropertyStepController m_Lower, m_Upper, m_Nominal;

        public MinMaxNominalController(IEditorComponent component, ISymbol symbol, PropertyStepController lower, PropertyStepController upper, PropertyStepController nominal)
        {
            Symbol = symbol;
            m_Lower = lower;
            m_Upper = upper;
            m_Nominal = nominal;
            foreach (PropertyStepController controller in new[] { lower, upper, nominal }.Where(c => c != null))
                controller.SymbolValue.PropertyChanged += (s, e) => Check();
            component.PageValidationEvent += (s, e) =>
            {
                string error = new[] { m_Lower, m_Nominal }.Where(c => c != null).Select(c => c.SymbolValue.ConstraintError)
                    .Where(c => c.HasError).Select(c => c.ErrorMessage).FirstOrDefault();
                if (error != null)
                    e.Fail(error);
            };
            Check();
        }

        public ISymbol Symbol { get; }

        void Check()
        {
            double? lower = m_Lower?.ValueAsDouble, upper = m_Upper?.ValueAsDouble, nominal = m_Nominal?.ValueAsDouble;
            if (m_Lower != null)
                SetError(m_Lower, lower.HasValue && upper.HasValue && lower > upper ? "The lower limit " + lower + " is above the upper limit " + upper + "." : null);
            if (m_Nominal != null)
                SetError(m_Nominal, nominal.HasValue && (lower.HasValue && nominal < lower || upper.HasValue && nominal > upper)
                    ? "The value " + nominal + " is outside the limits " + lower + " .. " + upper + "." : null);
        }

        static void SetError(PropertyStepController controller, string message)
        {
            if (message == null)
                controller.SymbolValue.ConstraintError.ResetError();
            else
                controller.SymbolValue.ConstraintError.SetError(message, ConstraintErrorSeverity.Error);
        }
    }

    /// <summary>
    /// Binds a combo box to a property with a list of its own to pick from; with FailOnConstraintError
    /// the page does not validate while the value carries a constraint error.
    /// </summary>
    public class PropertyStepCustomizableComboBoxController : PropertyStepController
    {
        public PropertyStepCustomizableComboBoxController(IEditorComponent parentComponent, ComboBox comboBox, IEnumerable<string> items, IProperty property)
            : base(parentComponent, comboBox, property)
        {
            // The page fills the box's list where it wants to; an empty list gets the controller's items when it drops down.
            List<string> choices = (items ?? Enumerable.Empty<string>()).ToList();
            comboBox.DropDown += (s, e) =>
            {
                if (comboBox.Items.Count == 0)
                    comboBox.Items.AddRange(choices.ToArray());
            };
            comboBox.Text = SymbolValue.BindingValue ?? string.Empty;
            SymbolValue.PropertyChanged += (s, e) => comboBox.Text = SymbolValue.BindingValue ?? string.Empty;
            EventHandler commit = (s, e) =>
            {
                if (comboBox.Text != (SymbolValue.BindingValue ?? string.Empty))
                    SymbolValue.BindingValue = comboBox.Text;
            };
            comboBox.SelectionChangeCommitted += commit;
            comboBox.Validated += commit;
            EditorComponent.PageValidationEvent += (s, e) =>
            {
                // A component switched off (no step in the method) is not checked.
                if (FailOnConstraintError && EditorComponent.IsActive != false && SymbolValue.ConstraintError.HasError)
                    e.Fail(SymbolValue.ConstraintError.ErrorMessage);
            };
        }

        public bool FailOnConstraintError { get; set; }
    }

    /// <summary>Shows the allowed range of a numeric symbol, e.g. "[5.0..80.0 °C]".</summary>
    public class PropertyRangeLabel : Label, ISymbolBoundControl
    {
        bool m_Bound;

        public string SymbolPath { get; set; }
        bool ISymbolBoundControl.IsBound => m_Bound;

        void ISymbolBoundControl.Bind(IEditorComponent pageComponent)
        {
            var property = pageComponent.Symbol?.Child(SymbolPath ?? "") as INumericProperty;
            m_Bound = property != null;
            Text = property?.DataType.FormatRange(FormatInfo.DefaultFormat) ?? string.Empty;
        }

        void ISymbolBoundControl.EnterText(string text) { }
        string ISymbolBoundControl.Describe() => SymbolPath + " range " + Text;
    }

    /// <summary>A caption (Text, in ForeColor) followed by a horizontal line across the control.</summary>
    public class SeparatorLine : Control
    {
        public SeparatorLine()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public Color LineColor { get; set; } = Color.LightGray;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int x = 0;
            if (!string.IsNullOrEmpty(Text))
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, (Height - Font.Height) / 2), ForeColor);
                x = TextRenderer.MeasureText(Text, Font).Width + 4;
            }
            using (var pen = new Pen(LineColor))
                e.Graphics.DrawLine(pen, x, Height / 2, Width, Height / 2);
        }
    }

    /// <summary>Enables its controlled items (and their step components) while EnableCondition holds for the controller's value.</summary>
    public class EnableController
    {
        readonly PropertyStepController m_Controller;

        public EnableController(IEditorComponent component, PropertyStepController controller)
        {
            Component = component;
            m_Controller = controller;
            controller.SymbolValue.PropertyChanged += (s, e) => Update();
            // The caller sets EnableCondition and ControlledItems after construction: the state is applied on page entry.
            component.PageEnterEvent += (s, e) => Update();
        }

        public IEditorComponent Component { get; }
        public List<Control> ControlledItems { get; } = new List<Control>();
        /// <summary>Default: a value other than 0.</summary>
        public Func<double, bool> EnableCondition { get; set; }

        public void Update()
        {
            double? value = m_Controller.ValueAsDouble;
            bool enabled = value.HasValue && (EnableCondition ?? (v => v != 0))(value.Value);
            foreach (Control control in ControlledItems)
            {
                control.Enabled = enabled;
                PropertyStepController controller = (control as PropertyStepComboBox)?.Controller ?? (control as PropertyStepTextBox)?.Controller
                    ?? (control as PropertyStepCheckBox)?.Controller ?? (control as PropertyStepNumericUpDown)?.Controller;
                if (controller != null)
                    controller.EditorComponent.Enabled = enabled;
            }
        }
    }
}
