// Stand-in for the method editor's shared "advanced controls" library
// (Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls): a label and a value control for one
// property of a device (number box, list of legal values, check box), made by a factory that returns
// null when the device has no such property. The editor binds each control when it initialises the
// page (see Hosting.ISymbolBoundControl): the value shown is the property's step in the method, the
// user's entry is parsed and checked by the symbol's type, and the step stays in the method while the
// control's editor component is enabled. Conditions and check boxes enable dependent controls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls
{
    /// <summary>A condition on a property's numeric value and the controls enabled while it holds.</summary>
    public class Condition
    {
        public Condition(Func<double, bool> predicate, IEnumerable<Control> controls)
        {
            Predicate = predicate;
            Controls = controls?.ToList() ?? new List<Control>();
        }

        public Condition(Func<double, bool> predicate, IEnumerable<AdvancedPropertyControlDefinition> definitions)
        {
            Predicate = predicate;
            Definitions = definitions.ToList();
            Controls = new List<Control>();
        }

        public Func<double, bool> Predicate { get; }
        public List<Control> Controls { get; }
        public List<AdvancedPropertyControlDefinition> Definitions { get; }
    }

    /// <summary>A label and a value control bound to one property.</summary>
    public abstract class AdvancedPropertyControl : FlowLayoutPanel, ISymbolBoundControl, ISupportEditorComponent
    {
        readonly List<Condition> m_Conditions = new List<Condition>();
        readonly ToolTip m_ToolTip = new ToolTip();
        protected bool m_Showing;
        string m_Error;

        protected AdvancedPropertyControl(IProperty property, string label, Control valueControl)
        {
            Property = property ?? throw new ArgumentNullException(nameof(property));
            // One row (label, value, unit) first; controls shown below it follow (see ControlledPropertyControl).
            AutoSize = true;
            WrapContents = false;
            FlowDirection = FlowDirection.TopDown;
            Margin = new Padding(0);
            Row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            Controls.Add(Row);
            Label = new Label { Name = "laPropertyName", Text = label ?? property.Name, AutoSize = false, Width = 160, TextAlign = ContentAlignment.MiddleLeft, Margin = new Padding(3, 6, 3, 3) };
            ValueControl = valueControl;
            valueControl.Name = "PropertyValue";
            m_ToolTip.SetToolTip(valueControl, property.HelpText);
            if (!(valueControl is CheckBox))
                Row.Controls.Add(Label);
            Row.Controls.Add(valueControl);
            string unit = (property as INumericProperty)?.DataType.DefaultUnit;
            if (!string.IsNullOrEmpty(unit) && !(this is LegalValuesPropertyControl) && !(this is ControlledPropertyControl))
                Row.Controls.Add(new Label { Text = unit, AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
        }

        public Label Label { get; }
        /// <summary>The row of label, value control and unit.</summary>
        public FlowLayoutPanel Row { get; }
        public Control ValueControl { get; }
        public IProperty Property { get; }
        PropertyStepController m_Controller;

        /// <summary>The binding to the method; a control placed on a page after the editor bound the page binds when first asked.</summary>
        public PropertyStepController Controller
        {
            get
            {
                if (m_Controller == null)
                    for (Control parent = Parent; parent != null; parent = parent.Parent)
                        if (parent is IInitPage && s_PageComponents.TryGetValue(parent, out IEditorComponent component))
                        {
                            ((ISymbolBoundControl)this).Bind(component);
                            break;
                        }
                return m_Controller;
            }
        }

        // The component of each page (IInitPage control) whose advanced controls the editor bound.
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Control, IEditorComponent> s_PageComponents = new System.Runtime.CompilerServices.ConditionalWeakTable<Control, IEditorComponent>();

        public IEditorComponent EditorComponent => Controller?.EditorComponent;
        public ISymbolValue SymbolValue => Controller?.SymbolValue;
        /// <summary>The value in the method as a number (null without a value, or before the editor bound the control).</summary>
        public double? NumericValue => (SymbolValue as INumericSymbolValue)?.Value;

        /// <summary>Raised after the value changed (by the user or by the method).</summary>
        public event EventHandler ValueChanged;

        public string SymbolPath => Property.Path;
        internal bool? RequestedEnabled;
        bool ISymbolBoundControl.IsBound => m_Controller != null;

        void ISymbolBoundControl.Bind(IEditorComponent pageComponent)
        {
            if (m_Controller != null)
                return;
            for (Control parent = Parent; parent != null; parent = parent.Parent)
                if (parent is IInitPage)
                {
                    s_PageComponents.Remove(parent);
                    s_PageComponents.Add(parent, pageComponent);
                    break;
                }
            m_Controller = new PropertyStepController(pageComponent, ValueControl, Property);
            Controller.SymbolValue.PropertyChanged += (s, e) => Refresh(true);
            Controller.SymbolValue.OnValidation += (s, e) => ShowError(e.Result.Failed ? e.Result.ErrorMessage : null);
            // A control a condition or check box disabled before the editor bound it keeps its step out of the method.
            if (RequestedEnabled == false)
                Controller.EditorComponent.SetEnabled(false, true);
            m_ValueHandlers.ForEach(h => Controller.SymbolValue.PropertyChanged += h);
            m_ValueHandlers.Clear();
            OnBound();
            // Bound before the page's Initialize: the value (and what it enables) is shown after it.
            if (EditorSession.DeferredShows != null)
                EditorSession.DeferredShows.Add(() => Refresh(true));
            else
                Refresh(true);
        }

        protected virtual void OnBound() { }

        /// <summary>A control made while its page initialises binds to the page's component at once (else the editor binds it after).</summary>
        protected void BindNow()
        {
            if (m_Controller == null && EditorSession.InitializingPageComponent != null)
                ((ISymbolBoundControl)this).Bind(EditorSession.InitializingPageComponent);
        }

        readonly List<System.ComponentModel.PropertyChangedEventHandler> m_ValueHandlers = new List<System.ComponentModel.PropertyChangedEventHandler>();

        /// <summary>Calls the handler whenever the value in the method changes (from when the editor binds the control).</summary>
        public void AttachToSymbolValueChangedEvent(System.ComponentModel.PropertyChangedEventHandler handler)
        {
            if (Controller != null)
                SymbolValue.PropertyChanged += handler;
            else
                m_ValueHandlers.Add(handler);
        }

        /// <summary>The value in the method (null before the editor bound the control, or for a text property).</summary>
        public INumericSymbolValue GetSymbolValue() => SymbolValue as INumericSymbolValue;

        void Refresh(bool raise)
        {
            m_Showing = true;
            try { ShowValue(); }
            finally { m_Showing = false; }
            ApplyConditions();
            if (raise)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void ShowValue();

        /// <summary>Hands the user's text to the value; a text that the type refuses keeps the old value and marks the control.</summary>
        protected void Commit(string text)
        {
            if (m_Showing || Controller == null)
                return;
            if (text == (SymbolValue.BindingValue ?? string.Empty))
            {
                ShowError(null);
                return;
            }
            try { SymbolValue.BindingValue = text; }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ArgumentException || ex is SymbolException)
            {
                ShowError(ex.Message);
                Refresh(false);
            }
        }

        void ShowError(string message)
        {
            m_Error = message;
            ValueControl.BackColor = message == null ? (ValueControl is CheckBox ? SystemColors.Control : SystemColors.Window) : Color.MistyRose;
            m_ToolTip.SetToolTip(ValueControl, message ?? Property.HelpText);
        }

        /// <summary>While the predicate holds for the value, the controls are enabled (and their steps are in the method).</summary>
        public void AddEnableCondition(Func<double, bool> predicate, List<Control> controls)
        {
            m_Conditions.Add(new Condition(predicate, controls));
            ApplyConditions();
        }

        internal void AddCondition(Condition condition)
        {
            m_Conditions.Add(condition);
            ApplyConditions();
        }

        protected virtual void ApplyConditions()
        {
            if (Controller == null)
                return;
            double? value = NumericValue;
            foreach (Condition condition in m_Conditions)
            {
                bool enable = Enabled && value.HasValue && condition.Predicate(value.Value);
                foreach (Control control in condition.Controls)
                    AdvancedControlsHelper.EnableControl(control, enable);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            ApplyConditions();
        }

        void ISymbolBoundControl.EnterText(string text) => EnterText(text);

        protected virtual void EnterText(string text)
        {
            ValueControl.Text = text;
            Commit(text);
        }

        string ISymbolBoundControl.Describe()
        {
            string state = Enabled ? "" : " (disabled)";
            if (Controller != null && Controller.EditorComponent.IsActive != true)
                state += " (no step)";
            return Property.Path + " = '" + ValueText + "'" + state + (m_Error != null ? "  error: " + m_Error : "");
        }

        protected virtual string ValueText => ValueControl.Text;
    }

    /// <summary>A number box with the property's unit.</summary>
    public class SimpleNumericPropertyControl : AdvancedPropertyControl
    {
        public SimpleNumericPropertyControl(IDevice device, string propertyName, string label)
            : this((IProperty)device.Child(propertyName), label) { }

        public SimpleNumericPropertyControl(IProperty property, string label)
            : base(property, label, new TextBox { Width = 90 })
        {
            ValueControl.Validating += (s, e) => Commit(ValueControl.Text);
            ValueControl.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Commit(ValueControl.Text); };
            BindNow();
        }

        protected override void ShowValue() => ValueControl.Text = SymbolValue.BindingValue ?? string.Empty;
    }

    /// <summary>A list of the property's legal values.</summary>
    public class LegalValuesPropertyControl : AdvancedPropertyControl
    {
        public LegalValuesPropertyControl(IDevice device, string propertyName, string label)
            : this((IProperty)device.Child(propertyName), label) { }

        public LegalValuesPropertyControl(IProperty property, string label)
            : base(property, label, new ComboBox { Width = 150, DropDownStyle = ComboBoxStyle.DropDownList })
        {
            foreach (string choice in property.ValueType.UserInterfaceHelper.GetChoiceList(FormatInfo.DefaultFormat))
                Combo.Items.Add(choice);
            Combo.SelectedIndexChanged += (s, e) => Commit(Combo.SelectedItem as string ?? string.Empty);
            BindNow();
        }

        public ComboBox Combo => (ComboBox)ValueControl;

        protected override void ShowValue()
        {
            string text = SymbolValue.BindingValue ?? string.Empty;
            int index = Combo.Items.IndexOf(text);
            if (index < 0 && text.Length > 0)
                index = Combo.Items.Add(text);
            Combo.SelectedIndex = index;
        }

        protected override void EnterText(string text)
        {
            int index = Combo.Items.IndexOf(text);
            if (index >= 0)
                Combo.SelectedIndex = index;
            else
                Commit(text);
        }
    }

    /// <summary>A legal-values list with the property's range shown beside it.</summary>
    public class LegalValuesPropertyWithRangeLabelControl : LegalValuesPropertyControl
    {
        public LegalValuesPropertyWithRangeLabelControl(IProperty property, string label) : base(property, label)
        {
            string range = (property as INumericProperty)?.DataType.FormatRange(FormatInfo.DefaultFormat);
            if (!string.IsNullOrEmpty(range))
                Row.Controls.Add(new Label { Text = range, AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
        }
    }

    /// <summary>
    /// A check box for an on/off property (checked = the "On" value, else 1; unchecked = the "Off" value, else 0;
    /// indeterminate with ThreeState = no value). Controls added by AddControl are enabled while it is not unchecked.
    /// </summary>
    public class ControlledPropertyControl : AdvancedPropertyControl
    {
        readonly List<Control> m_Dependents = new List<Control>();
        Func<double, bool> m_EnableCondition;

        public ControlledPropertyControl(IDevice device, string propertyName, string label)
            : this((IProperty)device.Child(propertyName), label) { }

        public ControlledPropertyControl(IProperty property, string label)
            : base(property, label, new CheckBox { Text = label ?? property.Name, AutoSize = true, ThreeState = true })
        {
            CheckBox.CheckStateChanged += (s, e) =>
            {
                if (m_Showing || Controller == null)
                    return;
                var value = (INumericSymbolValue)SymbolValue;
                try { value.Value = CheckBox.CheckState == CheckState.Indeterminate ? (double?)null : CheckBox.Checked ? OnValue : OffValue; }
                catch (Exception ex) when (ex is ArgumentException || ex is SymbolException || ex is InvalidOperationException) { ShowValue(); }
                EnableDependents();
            };
            BindNow();
        }

        public CheckBox CheckBox => (CheckBox)ValueControl;
        public bool ThreeState { get => CheckBox.ThreeState; set => CheckBox.ThreeState = value; }
        public CheckState CheckState => CheckBox.CheckState;

        double OnValue => AdvancedControlsHelper.TryGetNumericValueFormLegalValue("On", Property) ?? 1;
        double OffValue => AdvancedControlsHelper.TryGetNumericValueFormLegalValue("Off", Property) ?? 0;

        public void AddControl(Control control)
        {
            m_Dependents.Add(control);
            EnableDependents();
        }

        /// <summary>Dependent controls (enabled as AddControl's); with addToPanel they are also shown below the check box.</summary>
        public void AddControlRange(IEnumerable<Control> controls, bool addToPanel)
        {
            List<Control> list = controls.Where(c => c != null).ToList();
            if (addToPanel)
                AddControlsOnlyToPanel(list);
            foreach (Control control in list)
                m_Dependents.Add(control);
            EnableDependents();
        }

        /// <summary>Shows controls below the check box without making them depend on it.</summary>
        public void AddControlsOnlyToPanel(IEnumerable<Control> controls)
        {
            foreach (Control control in controls.Where(c => c != null))
            {
                control.Margin = new Padding(20, 0, 0, 0);
                Controls.Add(control);
            }
        }

        /// <summary>The dependent controls are enabled while this holds for the value (instead of while the box is not unchecked).</summary>
        public void SetEnableCondition(Func<double, bool> condition)
        {
            m_EnableCondition = condition;
            EnableDependents();
        }

        public void AttachToCheckChanged(EventHandler handler) => CheckBox.CheckStateChanged += handler;

        /// <summary>The nominal value's control of a check box made with one (AdvancedControlFactory.CreateControlledPropertyControl with two properties).</summary>
        public SimpleNumericPropertyControl SimpleNumericPropertyControl { get; internal set; }

        protected override void ShowValue()
        {
            double? value = NumericValue;
            CheckBox.CheckState = !value.HasValue ? (ThreeState ? CheckState.Indeterminate : CheckState.Unchecked)
                : value.Value == OffValue ? CheckState.Unchecked : CheckState.Checked;
            EnableDependents();
        }

        void EnableDependents()
        {
            if (Controller == null)
                return;
            double? value = NumericValue;
            bool enable = m_EnableCondition != null ? value.HasValue && m_EnableCondition(value.Value) : CheckBox.CheckState != CheckState.Unchecked;
            foreach (Control control in m_Dependents)
                AdvancedControlsHelper.EnableControl(control, Enabled && enable);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            EnableDependents();
        }

        protected override void EnterText(string text) =>
            CheckBox.CheckState = text == "" ? CheckState.Indeterminate
                : text == "0" || text.Equals("false", StringComparison.OrdinalIgnoreCase) || text.Equals("Off", StringComparison.OrdinalIgnoreCase) ? CheckState.Unchecked : CheckState.Checked;

        protected override string ValueText => CheckBox.CheckState.ToString();
    }

    public enum ControlType { CheckBox, Edit, LegalValues }

    /// <summary>What AdvancedControlFactory.TryCreate makes: a property, its label and the kind of control.</summary>
    public class AdvancedPropertyControlDefinition
    {
        public AdvancedPropertyControlDefinition(string propertyName, string label, ControlType controlType)
        {
            PropertyName = propertyName;
            Label = label;
            ControlType = controlType;
        }

        public string PropertyName { get; }
        public string Label { get; }
        public ControlType ControlType { get; }
    }

    /// <summary>A definition with conditions: each condition's definitions are made below it and enabled while the condition holds.</summary>
    public class AdvancedPropertyConditionalControlDefinition : AdvancedPropertyControlDefinition
    {
        public AdvancedPropertyConditionalControlDefinition(string propertyName, string label, ControlType controlType, IEnumerable<Condition> conditions)
            : base(propertyName, label, controlType)
        {
            Conditions = conditions.ToList();
        }

        public AdvancedPropertyConditionalControlDefinition(string propertyName, string label, ControlType controlType, params Condition[] conditions)
            : this(propertyName, label, controlType, (IEnumerable<Condition>)conditions) { }

        public List<Condition> Conditions { get; }
    }

    public static class AdvancedControlFactory
    {
        static IProperty Find(ISymbol device, string name) => device?.Child(name) as IProperty;

        public static SimpleNumericPropertyControl CreateSimpleNumericPropertyControl(ISymbol device, string propertyName, string label)
        {
            IProperty property = Find(device, propertyName);
            return property == null ? null : new SimpleNumericPropertyControl(property, label);
        }

        public static LegalValuesPropertyControl CreateLegalValuesPropertyControl(ISymbol device, string propertyName, string label)
        {
            IProperty property = Find(device, propertyName);
            return property == null ? null : new LegalValuesPropertyControl(property, label);
        }

        public static LegalValuesPropertyControl CreateLegalValuesPropertyWithRangeLabelControl(ISymbol device, string propertyName, string label)
        {
            IProperty property = Find(device, propertyName);
            return property == null ? null : new LegalValuesPropertyWithRangeLabelControl(property, label);
        }

        public static ControlledPropertyControl CreateControlledPropertyControl(ISymbol device, string propertyName, string label)
        {
            IProperty property = Find(device, propertyName);
            return property == null ? null : new ControlledPropertyControl(property, label);
        }

        /// <summary>A check box for the control property and, enabled by it, a number box for the nominal value.</summary>
        public static ControlledPropertyControl CreateControlledPropertyControl(ISymbol device, string controlPropertyName, string nominalPropertyName, string controlLabel, string nominalLabel)
        {
            ControlledPropertyControl check = CreateControlledPropertyControl(device, controlPropertyName, controlLabel);
            SimpleNumericPropertyControl nominal = CreateSimpleNumericPropertyControl(device, nominalPropertyName, nominalLabel);
            if (check == null || nominal == null)
                return null;
            check.ThreeState = false;
            check.SimpleNumericPropertyControl = nominal;
            check.AddControlRange(new[] { nominal }, true);
            return check;
        }

        /// <summary>As CreateControlledPropertyControl, under a headline.</summary>
        public static Control CreateControlledPropertyWithHeadlineControl(ISymbol device, string controlPropertyName, string nominalPropertyName, string controlLabel, string nominalLabel, string headline)
        {
            Control controls = CreateControlledPropertyControl(device, controlPropertyName, nominalPropertyName, controlLabel, nominalLabel);
            if (controls == null)
                return null;
            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
            panel.Controls.Add(new Label { Text = headline, AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) });
            panel.Controls.Add(controls);
            return panel;
        }

        /// <summary>Makes the defined control (null without the property); a conditional one gets its conditions' controls below it.</summary>
        public static Control TryCreate(AdvancedPropertyControlDefinition definition, ISymbol device)
        {
            AdvancedPropertyControl control = Create(definition, device);
            if (control == null)
                return null;
            if (!(definition is AdvancedPropertyConditionalControlDefinition conditional))
                return control;
            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
            panel.Controls.Add(control);
            foreach (Condition condition in conditional.Conditions)
            {
                // Controls a condition was given are shown below the defining control as well.
                foreach (Control given in condition.Controls.Where(c => c != null && c.Parent == null))
                {
                    given.Margin = new Padding(20, 0, 0, 0);
                    panel.Controls.Add(given);
                }
                foreach (AdvancedPropertyControlDefinition inner in condition.Definitions ?? new List<AdvancedPropertyControlDefinition>())
                {
                    Control made = TryCreate(inner, device);
                    if (made == null)
                        continue;
                    made.Margin = new Padding(20, 0, 0, 0);
                    panel.Controls.Add(made);
                    condition.Controls.Add(made);
                }
                control.AddCondition(condition);
            }
            return panel;
        }

        static AdvancedPropertyControl Create(AdvancedPropertyControlDefinition definition, ISymbol device)
        {
            switch (definition.ControlType)
            {
                case ControlType.CheckBox: return CreateControlledPropertyControl(device, definition.PropertyName, definition.Label);
                case ControlType.LegalValues: return CreateLegalValuesPropertyControl(device, definition.PropertyName, definition.Label);
                default: return CreateSimpleNumericPropertyControl(device, definition.PropertyName, definition.Label);
            }
        }
    }

    /// <summary>Gives the labels of all advanced controls below a control one width, so their value controls line up.</summary>
    public class AdvancedControlsLayoutManager
    {
        public void AlignControlsAccordingToLabels(Control parent)
        {
            List<AdvancedPropertyControl> controls = Descendants(parent).OfType<AdvancedPropertyControl>().Where(c => c.Label.Parent != null).ToList();
            if (controls.Count == 0)
                return;
            int width = controls.Max(c => TextRenderer.MeasureText(c.Label.Text, c.Label.Font).Width) + 8;
            foreach (AdvancedPropertyControl control in controls)
                control.Label.Width = width;
        }

        static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in Descendants(child))
                    yield return inner;
            }
        }
    }

    public static class AdvancedControlsHelper
    {
        /// <summary>Enables a control and, for one bound to the method, its editor component (so its step leaves the method when disabled).</summary>
        public static void EnableControl(Control control, bool enable)
        {
            control.Enabled = enable;
            if (control is AdvancedPropertyControl advanced)
                advanced.RequestedEnabled = enable;
            if (control is ISupportEditorComponent support && support.EditorComponent != null)
                support.EditorComponent.SetEnabled(enable, true);
            foreach (Control inner in control.Controls)
                if (inner is ISupportEditorComponent)
                    EnableControl(inner, enable);
        }

        /// <summary>Puts a step of the command into the first time step of the stage (the initial stage by default).</summary>
        public static ISymbolStep CreateStep(ISymbol command, IEditorComponent component, SeparationMethodStage stage = SeparationMethodStage.Initial)
        {
            ISymbolStep step = component.EditMethod.CreateStep(command, component);
            component.EditMethod.Stages.GetFirstTimeStepOfStage(stage, true).SymbolSteps.Add(step);
            return step;
        }

        /// <summary>The method's first step of the command (any stage), or null.</summary>
        public static bool TryToGetSymbolStep(ISymbol command, IEditMethod method, out ISymbolStep step)
        {
            step = method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps).FirstOrDefault(s => !s.Removed && s.Symbol.Path == command.Path);
            return step != null;
        }

        /// <summary>True when the method holds a step of the symbol or of any symbol below it.</summary>
        public static bool CheckMethodForSymbolStepsOfDevice(ISymbol symbol, IEditMethod method)
        {
            if (symbol == null || method == null)
                return false;
            string path = symbol.Path;
            return method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps)
                .Any(s => !s.Removed && (s.Symbol.Path == path || s.Symbol.Path.StartsWith(path + ".", StringComparison.Ordinal)));
        }

        /// <summary>The number of a property's legal value of that name (null without the property or the name).</summary>
        public static double? TryGetNumericValueFormLegalValue(string valueName, ISymbol device, string propertyName) =>
            TryGetNumericValueFormLegalValue(valueName, device?.Child(propertyName) as IProperty);

        internal static double? TryGetNumericValueFormLegalValue(string valueName, IProperty property)
        {
            var discrete = (property as INumericProperty)?.DataType.DiscreteValues;
            return discrete?.FirstOrDefault(v => string.Equals(v.Name, valueName, StringComparison.OrdinalIgnoreCase))?.Value;
        }

        /// <summary>As TryGetNumericValueFormLegalValue; a missing value is an error.</summary>
        public static double GetNumericValueFormLegalValue(string valueName, ISymbol device, string propertyName) =>
            TryGetNumericValueFormLegalValue(valueName, device, propertyName)
            ?? throw new ArgumentException("'" + device?.Name + "." + propertyName + "' has no legal value '" + valueName + "'.");

        public static string ConvertToString(string format, double value) => value.ToString(format, CultureInfo.CurrentCulture);
    }
}
