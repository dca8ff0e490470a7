// Stand-in for the instrument method editor's method services: gradient plots of the time table,
// numeric types for values without a symbol, questions about the method, the run-time editor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Common.Plotting;
using Co = Mivotor.Chromeleon.Common.Symbols;
using CoTypes = Mivotor.Chromeleon.Common.DataTypes;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    public class MethodVisualization : IMethodVisualization
    {
        readonly EditMethod m_Method;
        internal MethodVisualization(EditMethod method) { m_Method = method; }

        public IGradientPlot CreateGradientPlot(bool showTimeAxis) => new GradientPlot(m_Method);

        /// <summary>A plot of the pump's flow and solvent shares.</summary>
        public IGradientPlot CreatePumpGradientPlot(IPumpDescription pump)
        {
            var plot = new GradientPlot(m_Method);
            Color[] colors = { Color.Black, Color.Blue, Color.Green, Color.Red, Color.Orange };
            int i = 0;
            if (pump.FlowProperty != null)
                plot.AddCurve(pump.FlowProperty.Property, pump.FlowProperty.DisplayName, TrackYAxis.AutoAutoScale, colors[i++]);
            foreach (ISolventProperty solvent in pump.SolventProperties)
                plot.AddCurve(solvent.Property, solvent.DisplayName, TrackYAxis.AutoAutoScale, colors[i++ % colors.Length]);
            return plot;
        }
    }

    /// <summary>Draws each curve's property steps over the method time (a step holds its value until the next).</summary>
    public class GradientPlot : IGradientPlot, IPlot, IPlotEventDispatcher
    {
        readonly EditMethod m_Method;
        readonly List<Tuple<INumericProperty, string, Color>> m_Curves = new List<Tuple<INumericProperty, string, Color>>();

        internal GradientPlot(EditMethod method)
        {
            m_Method = method;
            method.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
        }

        public IPlot PlotModel => this;
        public IPlotEventDispatcher EventDispatcher => this;
        public ContextMenuStrip ContextMenu => null;
        public bool HasZoomControllers => false;
        public bool AutoAutoScaleYAxis { get; set; }
        public event EventHandler OnMouseDown;
        public event EventHandler Changed;

        public void AddCurve(INumericProperty property, string displayName, TrackYAxis trackYAxis, Color color)
        {
            m_Curves.Add(Tuple.Create(property ?? throw new ArgumentNullException(nameof(property)), displayName, color));
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveAllCurves()
        {
            m_Curves.Clear();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The (time, value) points of a property's steps in time order; the initial value is at time 0.</summary>
        public IList<PointF> GetPoints(INumericProperty property) =>
            m_Method.Stages.GetAllTimeSteps()
                .SelectMany(t => t.SymbolSteps.OfType<IPropertyStep>().Where(s => s.Symbol.Path == property.Path)
                    .Select(s => new { Time = t.Time.IsInitial ? 0 : t.Time.Minutes, Value = (s.SymbolValue as INumericSymbolValue)?.Value }))
                .Where(p => p.Value.HasValue)
                .OrderBy(p => p.Time)
                .Select(p => new PointF((float)p.Time, (float)p.Value.Value))
                .ToList();

        public void Draw(Graphics g, Rectangle bounds)
        {
            var curves = m_Curves.Select(c => new { Curve = c, Points = GetPoints(c.Item1) }).ToList();
            var all = curves.SelectMany(c => c.Points).ToList();
            Rectangle area = Rectangle.Inflate(bounds, -30, -15);
            g.DrawRectangle(SystemPens.ControlDark, area);
            if (all.Count == 0 || area.Width <= 0 || area.Height <= 0)
                return;
            float maxTime = Math.Max(1, all.Max(p => p.X));
            float minValue = Math.Min(0, all.Min(p => p.Y)), maxValue = Math.Max(minValue + 1, all.Max(p => p.Y));
            Func<PointF, PointF> map = p => new PointF(area.Left + p.X / maxTime * area.Width, area.Bottom - (p.Y - minValue) / (maxValue - minValue) * area.Height);
            int legendY = bounds.Top;
            foreach (var curve in curves)
            {
                using (var pen = new Pen(curve.Curve.Item3, 2))
                {
                    var points = curve.Points.ToList();
                    if (points.Count > 0)
                        points.Add(new PointF(maxTime, points[points.Count - 1].Y));
                    if (points.Count > 1)
                        g.DrawLines(pen, points.Select(map).ToArray());
                }
                using (var brush = new SolidBrush(curve.Curve.Item3))
                    g.DrawString(curve.Curve.Item2 ?? curve.Curve.Item1.Name, SystemFonts.DefaultFont, brush, area.Left + 2, legendY);
                legendY += 12;
            }
            g.DrawString(maxTime.ToString("0.###", CultureInfo.CurrentCulture) + " min", SystemFonts.DefaultFont, SystemBrushes.ControlText, area.Right - 50, area.Bottom + 1);
        }

        void IPlotEventDispatcher.MouseDown(MouseEventArgs e) => OnMouseDown?.Invoke(this, e);
    }

    /// <summary>
    /// Numeric types and values that belong to no symbol. The editor's symbols come from part 020's
    /// factory, so the editor's caller hands it over as WrapSymbol; each type is a property of a
    /// scratch device of the common model, wrapped like every other symbol.
    /// </summary>
    public class ChromeleonTypes : IChromeleonTypes
    {
        readonly Co.InMemory.Device m_Scratch = new Co.InMemory.Device("EditorTypes");
        readonly Dictionary<ITypeNumeric, INumericProperty> m_Properties = new Dictionary<ITypeNumeric, INumericProperty>();

        /// <summary>Turns a common-model symbol into the V2 symbol (part 020's SymbolFactory.GetSymbol).</summary>
        public Func<Co.Interfaces.ISymbol, ISymbol> WrapSymbol { get; set; }

        public ITypeNumeric CreateNumericType(double minimum, double maximum, int digits, string unit)
        {
            if (WrapSymbol == null)
                throw new InvalidOperationException("The editor has no symbol factory (ChromeleonTypes.WrapSymbol) to make numeric types.");
            var type = new CoTypes.TypeNumeric(new CoTypes.Range<double>(minimum, maximum), null, digits, unit);
            var coProperty = m_Scratch.Add(new Co.InMemory.NumericProperty("Value" + m_Properties.Count, type));
            var property = (INumericProperty)WrapSymbol(coProperty);
            m_Properties[property.DataType] = property;
            return property.DataType;
        }

        public INumericSymbolValue CreateNumericSymbolValue(ITypeNumeric type)
        {
            if (!m_Properties.TryGetValue(type, out INumericProperty property))
                throw new ArgumentException("The type was not made by CreateNumericType.", nameof(type));
            return (INumericSymbolValue)property.CreateSymbolValue(true);
        }
    }

    public class MethodQueries : IMethodQueries
    {
        readonly IEditMethod m_Method;

        public MethodQueries(IEditMethod method) { m_Method = method; }

        public double? GetMaxValue(INumericProperty property) =>
            property == null ? null : m_Method.Stages.SelectMany(s => s.TimeSteps).SelectMany(t => t.SymbolSteps).OfType<IPropertyStep>()
                .Where(p => p.Symbol.Path == property.Path).Select(p => p.ValueExpression.ValueAsConstantDouble).Max();

        public bool HasInitialSteps(ISymbol symbol) => TimeStepsOf(symbol).Any(t => t.Time.IsInitial || t.Stage.Stage == EditMethod.InitialStage || t.Stage.Stage == SeparationMethodStage.General);

        public bool HasTimedSteps(ISymbol symbol) => TimeStepsOf(symbol).Any(t => !t.Time.IsInitial && t.Stage.Stage != EditMethod.InitialStage && t.Stage.Stage != SeparationMethodStage.General);

        IEnumerable<ITimeStep> TimeStepsOf(ISymbol symbol) =>
            symbol == null ? Enumerable.Empty<ITimeStep>() : m_Method.Stages.SelectMany(s => s.TimeSteps).Where(t => t.SymbolSteps.Any(s => s.Symbol.Path == symbol.Path));

        public bool IsChannelActivated(IChannelDescription channel)
        {
            IChannelEditor editor = (channel as IChannelDescriptionExtensions)?.GetChannelEditor();
            return editor != null ? editor.Activated : channel.InitiallyActivated;
        }
    }

    /// <summary>The run time: at least the time of the last time step of the time table.</summary>
    public class MethodRuntimeEditor : IMethodRuntimeEditor
    {
        readonly EditMethod m_Method;
        MethodTime m_RunTime = MethodTime.Zero;
        MethodTime m_LastMinimum = MethodTime.Zero;

        internal MethodRuntimeEditor(EditMethod method)
        {
            m_Method = method;
            // The run time starts as the method's retention time (System.Retention), where the instrument has one.
            m_RunTime = MethodTime.FromMinutes((method.SymbolTable?.Child("System.Retention") as INumericProperty)?.Value ?? 0);
            method.Changed += (s, e) =>
            {
                MethodTime minimum = MinimumRunTime;
                if (minimum != m_LastMinimum)
                {
                    m_LastMinimum = minimum;
                    MinimumRunTimeChanged?.Invoke(this, EventArgs.Empty);
                }
            };
        }

        public bool AllowRemoveExistingTimeSteps { get; set; }
        /// <summary>True once a run time was set (the method then lists it).</summary>
        public bool IsSet { get; private set; }
        public event EventHandler MinimumRunTimeChanged;

        public MethodTime MinimumRunTime
        {
            get
            {
                IStage table = m_Method.Stages.GetStage(SeparationMethodStage.TimeTable);
                var times = table == null ? new List<MethodTime>() : table.TimeSteps.Where(t => !t.Time.IsInitial && t.SymbolSteps.Count > 0).Select(t => t.Time).ToList();
                return times.Count == 0 ? MethodTime.Zero : times.Max();
            }
        }

        /// <summary>Setting a time before the last time step removes the later time steps when allowed, else keeps the minimum.</summary>
        public MethodTime CurrentRunTime
        {
            get => m_RunTime < MinimumRunTime ? MinimumRunTime : m_RunTime;
            set
            {
                if (value < MinimumRunTime && AllowRemoveExistingTimeSteps)
                    foreach (ITimeStep step in m_Method.Stages.GetStage(SeparationMethodStage.TimeTable).TimeSteps.Where(t => t.Time > value).ToList())
                        step.Remove();
                m_RunTime = value;
                IsSet = true;
                m_Method.SetModified();
            }
        }
    }
}
