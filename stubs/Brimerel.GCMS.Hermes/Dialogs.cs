// Stand-in for the GC-MS library's inlet dialogs (Brimerel.GCMS.Hermes.Controls): the PTV phase
// program chart, the vapour volume calculator (ideal gas) and the column flow calculator
// (Poiseuille flow with gas compression), written from the TRACE 1300 editor plug-in's calls.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Brimerel.GCMS.Data.PhysicalQuantity;
using Brimerel.GCMS.GC;

namespace Brimerel.GCMS.Hermes.Controls
{
    /// <summary>A dialog of labelled number boxes and one result line, recalculated on every change.</summary>
    public abstract class CalculatorDialog : Form
    {
        readonly TableLayoutPanel m_Table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
        protected readonly Label Result = new Label { Name = "Result", AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        readonly Button m_Close = new Button { Name = "Close", Text = "Close", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
        PressureUnits m_Units;

        protected CalculatorDialog(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(420, 300);
            Controls.Add(m_Table);
            AcceptButton = CancelButton = m_Close;
            m_Table.Controls.Add(Result);
            m_Table.SetColumnSpan(Result, 2);
            m_Table.Controls.Add(m_Close);
            m_Table.SetColumnSpan(m_Close, 2);
            Shown += (s, e) => Calculate();
        }

        /// <summary>The unit the pressures are entered in.</summary>
        public PressureUnits PressureUnits
        {
            get => m_Units;
            set { m_Units = value; foreach (Label label in m_Table.Controls.OfType<Label>().Where(l => l.Tag as string == "pressure")) label.Text = label.Text.Substring(0, label.Text.LastIndexOf('(')) + "(" + value + ")"; }
        }

        protected TextBox Field(string name, string label, string value, bool pressure = false)
        {
            m_Table.Controls.Add(new Label { Text = label + (pressure ? " (" + PressureUnits + ")" : ""), Tag = pressure ? "pressure" : null, AutoSize = true, Anchor = AnchorStyles.Left });
            var box = new TextBox { Name = name, Text = value, Width = 100 };
            box.TextChanged += (s, e) => Calculate();
            m_Table.Controls.Add(box);
            KeepResultLast();
            return box;
        }

        protected ComboBox Choice(string name, string label, params string[] items)
        {
            m_Table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            var combo = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            combo.Items.AddRange(items);
            combo.SelectedIndex = 0;
            combo.SelectedIndexChanged += (s, e) => Calculate();
            m_Table.Controls.Add(combo);
            KeepResultLast();
            return combo;
        }

        void KeepResultLast()
        {
            m_Table.Controls.SetChildIndex(Result, m_Table.Controls.Count - 1);
            m_Table.Controls.SetChildIndex(m_Close, m_Table.Controls.Count - 1);
        }

        protected static bool Read(TextBox box, out double value) =>
            double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) || double.TryParse(box.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        /// <summary>Recalculates and shows the result (or what is wrong with the input).</summary>
        public abstract void Calculate();
    }

    /// <summary>
    /// Volume of the vapour an injected liquid makes in the inlet: n = V·ρ/M, V_gas = n·R·T/p (p absolute:
    /// the inlet's gauge pressure plus the atmosphere). More vapour than the liner holds backflashes.
    /// </summary>
    public class VaporVolumeCalcDlg : CalculatorDialog
    {
        // Density (g/ml) and molar mass (g/mol) of common solvents.
        static readonly (string Name, double Density, double MolarMass)[] Solvents =
        {
            ("Hexane", 0.655, 86.18), ("Methanol", 0.792, 32.04), ("Acetone", 0.784, 58.08), ("Acetonitrile", 0.786, 41.05),
            ("Dichloromethane", 1.326, 84.93), ("Ethyl acetate", 0.902, 88.11), ("Toluene", 0.867, 92.14), ("Water", 0.998, 18.02),
        };

        readonly ComboBox m_Solvent;
        readonly TextBox m_Volume, m_Temperature, m_Pressure, m_Liner;

        public VaporVolumeCalcDlg() : base("Vapor Volume Calculator")
        {
            m_Solvent = Choice("Solvent", "Solvent", Solvents.Select(s => s.Name).ToArray());
            m_Volume = Field("InjectionVolume", "Injection volume (µl)", "1");
            m_Temperature = Field("InletTemperature", "Inlet temperature (°C)", "250");
            m_Pressure = Field("InletPressure", "Inlet pressure", "100", true);
            m_Liner = Field("LinerVolume", "Liner volume (µl)", "900");
        }

        /// <summary>The vapour volume in µl of the last calculation (null when the input is not valid).</summary>
        public double? VaporVolume { get; private set; }

        public override void Calculate()
        {
            VaporVolume = null;
            if (!Read(m_Volume, out double volume) || !Read(m_Temperature, out double celsius) || !Read(m_Pressure, out double gauge) || !Read(m_Liner, out double liner)
                || volume <= 0 || celsius <= -273.15)
            {
                Result.Text = "Enter a volume above 0 and a temperature above absolute zero.";
                return;
            }
            var solvent = Solvents[m_Solvent.SelectedIndex];
            double pascal = Pressure.From(gauge, PressureUnits).Bar * 1e5 + 101325.0;
            double moles = volume * 1e-3 * solvent.Density / solvent.MolarMass;               // µl -> ml -> g -> mol
            VaporVolume = moles * 8.314462618 * Temperature.FromCelsius(celsius).Kelvin / pascal * 1e9; // m³ -> µl
            Result.Text = string.Format(CultureInfo.CurrentCulture, "Vapor volume: {0:0} µl ({1:0} % of the liner){2}",
                VaporVolume, VaporVolume / liner * 100, VaporVolume > liner ? " - backflash" : "");
        }
    }

    /// <summary>
    /// Carrier flow through a column: F = π·r⁴·(p_i² − p_o²) / (16·η·L·p_o), at the column outlet, given at
    /// 25 °C; the gas viscosity follows η = η₀·(T/273.15 K)^k. Also the average linear velocity (L / hold-up time).
    /// </summary>
    public class ColumnFlowCalcDlg : CalculatorDialog
    {
        // Viscosity at 0 °C (Pa·s) and its temperature exponent.
        static readonly (string Name, double Eta0, double Exponent)[] Gases = { ("Helium", 1.865e-5, 0.68), ("Hydrogen", 0.84e-5, 0.68), ("Nitrogen", 1.66e-5, 0.72), ("Argon", 2.10e-5, 0.75) };

        readonly ComboBox m_Gas;
        readonly TextBox m_Length, m_Diameter, m_Temperature, m_Pressure, m_Outlet;

        public ColumnFlowCalcDlg() : base("Column Flow Calculator")
        {
            m_Gas = Choice("CarrierGas", "Carrier gas", Gases.Select(g => g.Name).ToArray());
            m_Length = Field("Length", "Column length (m)", "30");
            m_Diameter = Field("Diameter", "Inner diameter (mm)", "0.25");
            m_Temperature = Field("ColumnTemperature", "Oven temperature (°C)", "50");
            m_Pressure = Field("InletPressure", "Inlet pressure (gauge)", "100", true);
            m_Outlet = Field("OutletPressure", "Outlet pressure (absolute, bar)", "1.01325");
        }

        /// <summary>Flow in ml/min of the last calculation (null when the input is not valid).</summary>
        public double? Flow { get; private set; }
        public double? LinearVelocity { get; private set; }

        public override void Calculate()
        {
            Flow = LinearVelocity = null;
            if (!Read(m_Length, out double length) || !Read(m_Diameter, out double diameter) || !Read(m_Temperature, out double celsius)
                || !Read(m_Pressure, out double gauge) || !Read(m_Outlet, out double outletValue) || length <= 0 || diameter <= 0 || celsius <= -273.15)
            {
                Result.Text = "Enter a length and a diameter above 0.";
                return;
            }
            var gas = Gases[m_Gas.SelectedIndex];
            double kelvin = celsius + 273.15, outlet = Pressure.FromBar(outletValue).Bar * 1e5;
            double inlet = Pressure.From(gauge, PressureUnits).Bar * 1e5 + 101325.0;
            if (inlet <= outlet)
            {
                Result.Text = "The inlet pressure must be above the outlet pressure.";
                return;
            }
            double eta = gas.Eta0 * Math.Pow(kelvin / 273.15, gas.Exponent), r = diameter / 2000.0;
            double outletFlow = Math.PI * Math.Pow(r, 4) * (inlet * inlet - outlet * outlet) / (16 * eta * length * outlet); // m³/s at the outlet
            Flow = outletFlow * 1e6 * 60 * 298.15 / kelvin;
            // Average linear velocity: u = u_o·j with the compression factor j = 3/2·(P²−1)/(P³−1).
            double p = inlet / outlet, j = 1.5 * (p * p - 1) / (p * p * p - 1);
            LinearVelocity = outletFlow / (Math.PI * r * r) * j * 100;
            Result.Text = string.Format(CultureInfo.CurrentCulture, "Flow: {0:0.00} ml/min, linear velocity: {1:0.0} cm/s", Flow, LinearVelocity);
        }
    }
}

namespace Brimerel.GCMS.Hermes.Controls.Method.Inlet
{
    /// <summary>The PTV inlet's temperature program (read-only): a plot of its phases and their points.</summary>
    public class PTVChartDlg : Form
    {
        public PTVChartDlg(PTVMethod method, bool backflush)
        {
            Method = method;
            Points = method.TemperatureProgram();
            Text = "PTV Phases" + (backflush ? " (backflush)" : "");
            ClientSize = new Size(560, 380);
            var list = new ListView { Name = "Points", Dock = DockStyle.Bottom, Height = 120, View = View.Details, FullRowSelect = true };
            list.Columns.Add("Phase", 120);
            list.Columns.Add("Time (min)", 90);
            list.Columns.Add("Temperature (°C)", 110);
            foreach (PTVMethod.ProgramPoint point in Points)
                list.Items.Add(new ListViewItem(new[] { point.Phase, point.Minutes.ToString("0.00", CultureInfo.CurrentCulture), point.Celsius.ToString("0.#", CultureInfo.CurrentCulture) }));
            var plot = new Panel { Name = "Plot", Dock = DockStyle.Fill, BackColor = Color.White };
            plot.Paint += (s, e) => Draw(e.Graphics, plot.ClientRectangle);
            Controls.Add(plot);
            Controls.Add(list);
        }

        public PTVMethod Method { get; }
        public System.Collections.Generic.IList<PTVMethod.ProgramPoint> Points { get; }

        void Draw(Graphics g, Rectangle area)
        {
            if (Points.Count < 2)
                return;
            area.Inflate(-30, -20);
            double maxT = Math.Max(Points.Max(p => p.Minutes), 0.01), minC = Points.Min(p => p.Celsius), maxC = Math.Max(Points.Max(p => p.Celsius), minC + 1);
            PointF At(PTVMethod.ProgramPoint p) => new PointF(area.Left + (float)(p.Minutes / maxT * area.Width), area.Bottom - (float)((p.Celsius - minC) / (maxC - minC) * area.Height));
            g.DrawRectangle(Pens.Gray, area);
            g.DrawLines(Pens.Blue, Points.Select(At).ToArray());
        }
    }
}
