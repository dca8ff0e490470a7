// Stand-in for the vendor's DDK V2 eluent generator pages (namespace Mivotor.DDK.V2.CommonPages.EGPage):
// the concentration page of a generator (initial concentration, curve, gradient on/off) and its
// concentration gradient page (time = concentration rows, written as property steps of the time table).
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

namespace Mivotor.DDK.V2.CommonPages.EGPage
{
    /// <summary>The generator's concentration gradient: rows "minutes=concentration", steps in the time table.</summary>
    public class ConcentrationGradientPage : SymbolRowsPage, IInitPage
    {
        public ConcentrationGradientPage(IEluentGeneratorDescription description)
        {
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }

        public IEluentGeneratorDescription Description { get; }
        internal GradientTableBox Table { get; } = new GradientTableBox { Name = "m_GradientTable" };

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Start(page, editMethod);
            Table.Property = Description.Gradient.Property;
            Table.SymbolPath = Description.Gradient.Property.Name;
            Table.Width = 300;
            AddRow(Description.Gradient.Property.Name + " gradient:", Table);
            Table.Width = 330;
            AddNote("Rows: minutes=" + Description.Gradient.Property.Name + ", separated by ';' (e.g. 0=10; 5=30).", "m_LabelHint");
            page.Component.PageEnterEvent += (s, e) => Table.ShowSteps();
        }

        /// <summary>Takes every gradient step out of the method.</summary>
        public void Clear() => Table.EnterRows(new List<KeyValuePair<double, double>>());
    }

    /// <summary>Text box holding the gradient rows of one numeric property; a bound control of the editor.</summary>
    public class GradientTableBox : TextBox, ISymbolBoundControl
    {
        IEditorComponent m_Component;
        readonly List<IPropertyStep> m_Steps = new List<IPropertyStep>();
        string m_Error;

        public GradientTableBox()
        {
            Validating += (s, e) => Commit(Text);
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Commit(Text); };
        }

        public string SymbolPath { get; set; }
        public INumericProperty Property { get; set; }
        bool ISymbolBoundControl.IsBound => m_Component != null;

        void ISymbolBoundControl.Bind(IEditorComponent pageComponent)
        {
            m_Component = pageComponent;
            ShowSteps();
        }

        /// <summary>The property's steps in the time table (after time zero's initial value) as rows.</summary>
        internal void ShowSteps()
        {
            m_Steps.Clear();
            IStage table = m_Component?.EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable);
            if (table != null)
                foreach (ITimeStep timeStep in table.TimeSteps)
                    m_Steps.AddRange(timeStep.SymbolSteps.OfType<IPropertyStep>().Where(s => s.Symbol.Path == Property.Path));
            Text = string.Join("; ", m_Steps.Select(s => s.TimeStep.Time.Minutes.ToString(CultureInfo.InvariantCulture) + "=" + s.SymbolValue.BindingValue));
        }

        void ISymbolBoundControl.EnterText(string text)
        {
            Text = text;
            Commit(text);
        }

        string ISymbolBoundControl.Describe() =>
            SymbolPath + " gradient = '" + Text + "'" + (Enabled ? "" : " (disabled)") + (m_Error != null ? "  error: " + m_Error : "");

        /// <summary>Parses the rows; times must rise from 0, values lie in the property's range. A bad text keeps the old steps.</summary>
        void Commit(string text)
        {
            if (m_Component == null)
                return;
            var rows = new List<KeyValuePair<double, double>>();
            foreach (string row in (text ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).Where(r => r.Length > 0))
            {
                string[] parts = row.Split('=');
                if (parts.Length != 2 || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double minutes)
                    || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                {
                    m_Error = "Row '" + row + "' is not minutes=value.";
                    return;
                }
                if (minutes < 0 || (rows.Count > 0 && minutes <= rows.Last().Key))
                {
                    m_Error = "Row '" + row + "': the times must rise from 0.";
                    return;
                }
                IRange<double> range = Property.DataType.Range;
                if (range != null && (value < range.Minimum || value > range.Maximum))
                {
                    m_Error = "Row '" + row + "': " + Property.Name + " must lie in " + Property.DataType.FormatRange(FormatInfo.DefaultFormat) + ".";
                    return;
                }
                rows.Add(new KeyValuePair<double, double>(minutes, value));
            }
            EnterRows(rows);
        }

        /// <summary>Replaces the property's gradient steps by one step per row.</summary>
        internal void EnterRows(IList<KeyValuePair<double, double>> rows)
        {
            m_Error = null;
            if (m_Component == null)
                return;
            foreach (IPropertyStep old in m_Steps)
                old.Remove();
            m_Steps.Clear();
            foreach (var row in rows)
            {
                var step = (IPropertyStep)m_Component.CreateStep(Property);
                step.SymbolValue.BindingValue = Property.DataType.ToString(row.Value, FormatInfo.DefaultFormat);
                m_Component.EditMethod.GetOrCreateTimeStep(MethodTime.FromMinutes(row.Key)).SymbolSteps.Add(step);
                m_Steps.Add(step);
            }
            ShowSteps();
        }
    }

    /// <summary>
    /// The generator's concentration page: the concentration the method starts with, the curve (only on the
    /// page given a curve owner) and whether the concentration follows a gradient (shows the gradient page).
    /// </summary>
    public class EgcPage : SymbolRowsPage, IInitPage
    {
        readonly IPage m_GradientPage;
        readonly ConcentrationGradientPage m_Gradient;
        readonly ISymbol m_CurveOwner;
        readonly IEluentGeneratorDescription m_Description;
        readonly CheckBox m_CheckBoxGradient = new CheckBox { Name = "m_CheckBoxGradient", Text = "Concentration gradient" };

        public EgcPage(IPage gradientPage, ConcentrationGradientPage gradient, ISymbol curveOwner, IEluentGeneratorDescription description)
        {
            m_GradientPage = gradientPage;
            m_Gradient = gradient;
            m_CurveOwner = curveOwner;
            m_Description = description;
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            Start(page, editMethod);
            string property = m_Description.Gradient.Property.Name;
            AddSymbolRow(property + ":", property);
            if (m_CurveOwner != null && m_Description.Gradient.Curve != null)
                AddSymbolRow("Curve:", m_Description.Gradient.Curve.Property.Name);
            AddRow("", m_CheckBoxGradient);
            m_CheckBoxGradient.Checked = m_Gradient.Table.Text.Length > 0;
            m_GradientPage.Visible = m_CheckBoxGradient.Checked;
            m_CheckBoxGradient.CheckedChanged += (s, e) =>
            {
                m_GradientPage.Visible = m_CheckBoxGradient.Checked;
                m_Gradient.Table.Enabled = m_CheckBoxGradient.Checked;
                if (!m_CheckBoxGradient.Checked)
                    m_Gradient.Clear();
            };
            m_Gradient.Table.Enabled = m_CheckBoxGradient.Checked;
        }
    }
}
