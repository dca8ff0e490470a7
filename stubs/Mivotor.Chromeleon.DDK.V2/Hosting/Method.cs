// Stand-in for the instrument method editor: the method being edited (stages, time steps, property
// and command steps, step links), held in memory and printed by the Host's `editor` command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting
{
    public class EditMethod : IEditMethod, IEditMethodExtensions
    {
        /// <summary>Stage that holds the method's initial property values (written by the bound controls).</summary>
        public const SeparationMethodStage InitialStage = SeparationMethodStage.Initial;

        public EditMethod(ISymbolTable symbolTable, EditMode mode)
        {
            SymbolTable = symbolTable;
            Mode = mode;
            Stages = new StageCollection(this);
            MethodVisualization = new MethodVisualization(this);
            ChromeleonTypes = new ChromeleonTypes();
            Queries = new MethodQueries(this);
            RuntimeEditor = new MethodRuntimeEditor(this);
        }

        public IMethodVisualization MethodVisualization { get; }
        /// <summary>Numeric types for values without a symbol (its WrapSymbol must be set, see ChromeleonTypes).</summary>
        public ChromeleonTypes ChromeleonTypes { get; }
        IChromeleonTypes IEditMethod.ChromeleonTypes => ChromeleonTypes;
        public IMethodQueries Queries { get; }
        public IMethodRuntimeEditor RuntimeEditor { get; }

        public EditMode Mode { get; }
        public IStageCollection Stages { get; }
        public ISymbolTable SymbolTable { get; }
        public bool Modified { get; internal set; }
        /// <summary>Marks the method modified and raises Changed (plots and the run time follow it).</summary>
        public void SetModified()
        {
            Modified = true;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Changed;
        public bool IsDeviceViewSessionOpen { get; set; }

        public ISymbolStep CreateStep(ISymbol symbol, IEditorComponent component)
        {
            if (symbol == null)
                throw new ArgumentNullException(nameof(symbol));
            if (symbol is IProperty property)
                return new PropertyStep(this, property, component);
            if (symbol is ICommand command)
                return new CommandStep(this, command, component);
            throw new ArgumentException("A step needs a property or a command, not " + symbol.Type + " '" + symbol.Path + "'.");
        }

        public IStepLink CreateStepLink(ISymbol symbol, IEditorComponent component, SeparationMethodStage stage)
        {
            if (!(symbol is IProperty property))
                throw new ArgumentException("A step link needs a property: '" + symbol?.Path + "'.");
            return new StepLink(this, property, component, stage);
        }

        /// <summary>A time before the injection (negative) is in the method's end equilibration stage, which runs before the next injection; the initial time is a time step of the initial stage that keeps that time (grids find their initial values by it).</summary>
        public ITimeStep GetOrCreateTimeStep(MethodTime? time) => Stages.GetStage(time?.IsInitial == true ? InitialStage
            : time < MethodTime.Zero ? SeparationMethodStage.MethodEndEquilibration : SeparationMethodStage.TimeTable, true).TimeSteps.GetOrCreateTimeStep(time ?? MethodTime.Zero);

        /// <summary>The property step for a symbol in a time step, or null.</summary>
        internal static IPropertyStep FindStep(ITimeStep timeStep, ISymbol symbol) =>
            timeStep?.SymbolSteps.OfType<IPropertyStep>().FirstOrDefault(s => s.Symbol.Path == symbol.Path);

        /// <summary>The step of `symbol` already in the first time step of `stage`, else a new one (not yet in the method).</summary>
        internal IPropertyStep StepFor(IProperty symbol, IEditorComponent component, SeparationMethodStage stage) =>
            FindStep(Stages.GetFirstTimeStepOfStage(stage, false), symbol) ?? (IPropertyStep)CreateStep(symbol, component);

        /// <summary>Puts the step into the first time step of `stage`, or takes it out.</summary>
        internal void Keep(IPropertyStep step, SeparationMethodStage stage, bool keep)
        {
            if (keep && step.TimeStep == null)
                Stages.GetFirstTimeStepOfStage(stage, true).SymbolSteps.Add(step);
            else if (!keep && step.TimeStep != null)
                step.Remove();
        }

        /// <summary>The method as text: each stage, its time steps and their steps.</summary>
        public string Describe()
        {
            var text = new StringBuilder();
            text.AppendLine("Method (" + Mode + " mode" + (Modified ? ", modified" : "") + "):");
            if (((MethodRuntimeEditor)RuntimeEditor).IsSet)
                text.AppendLine("  Run time " + RuntimeEditor.CurrentRunTime + " min");
            foreach (IStage stage in Stages)
            {
                text.AppendLine("  Stage " + stage.Stage);
                foreach (ITimeStep timeStep in stage.TimeSteps)
                    foreach (ISymbolStep step in timeStep.SymbolSteps)
                        text.AppendLine("    " + timeStep.Time + " min  " + step);
            }
            return text.ToString();
        }
    }

    public class StageCollection : IStageCollection
    {
        readonly EditMethod m_Method;
        readonly SortedDictionary<SeparationMethodStage, MethodStage> m_Stages = new SortedDictionary<SeparationMethodStage, MethodStage>();

        internal StageCollection(EditMethod method) { m_Method = method; }

        public IStage GetStage(SeparationMethodStage stage) => GetStage(stage, false);

        public IStage GetStage(SeparationMethodStage stage, bool create)
        {
            if (!m_Stages.TryGetValue(stage, out MethodStage found) && create)
            {
                // A new stage starts with its first time step (at the stage's start).
                m_Stages[stage] = found = new MethodStage(stage);
                // In a separation method the stages after the gradient start where it ends, at the method's run time.
                if (m_Method.Mode == EditMode.SeparationMethod && stage > SeparationMethodStage.Gradient && stage <= SeparationMethodStage.PostRun)
                    found.Time = m_Method.RuntimeEditor.CurrentRunTime;
                found.GetOrCreateTimeStep(found.Time);
                m_Method.SetModified();
            }
            return found;
        }

        public ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage, bool create)
        {
            IStage found = GetStage(stage, create);
            if (found == null)
                return null;
            if (found.TimeSteps.Count == 0)
                return create ? found.TimeSteps.GetOrCreateTimeStep(found.Time) : null;
            return found.TimeSteps[0];
        }

        /// <summary>The first time step of an existing stage (a stage has one at its start time), or null without the stage.</summary>
        public ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage) => GetStage(stage) == null ? null : GetFirstTimeStepOfStage(stage, true);

        public void RemoveStage(SeparationMethodStage stage) => RemoveStage(GetStage(stage));

        public void RemoveStage(IStage stage)
        {
            if (stage != null && m_Stages.Remove(stage.Stage))
                m_Method.SetModified();
        }

        /// <summary>The stages in stage order, the Initial stage first (its time comes before every other).</summary>
        IEnumerable<MethodStage> Ordered => m_Stages.Values.OrderBy(s => s.Stage != EditMethod.InitialStage);

        public IEnumerable<ITimeStep> GetAllTimeSteps() => Ordered.SelectMany(s => ((IStage)s).TimeSteps).ToList();

        public IEnumerator<IStage> GetEnumerator() => Ordered.Cast<IStage>().ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MethodStage : IStage, ITimeStepCollection
    {
        readonly List<TimeStep> m_TimeSteps = new List<TimeStep>();

        MethodTime m_Time = MethodTime.Zero;

        /// <summary>The Initial stage starts at the initial time, so everything written to it shares that one time step.</summary>
        internal MethodStage(SeparationMethodStage stage) { Stage = stage; if (stage == EditMethod.InitialStage) m_Time = MethodTime.Initial; }

        public SeparationMethodStage Stage { get; }
        public string Name => Stage.ToString();
        public string DisplayName => System.Text.RegularExpressions.Regex.Replace(Name, "(?<=[a-z])(?=[A-Z])", " ");

        /// <summary>Start of the stage; setting it moves every time step of the stage by the difference.</summary>
        public MethodTime Time
        {
            get => m_Time;
            set
            {
                double delta = value.Minutes - m_Time.Minutes;
                m_Time = value;
                foreach (TimeStep step in m_TimeSteps.Where(t => !t.Time.IsInitial))
                    step.Time = MethodTime.FromMinutes(step.Time.Minutes + delta);
            }
        }

        public ITimeStepCollection TimeSteps => this;

        MethodTime m_Duration = MethodTime.Zero;

        /// <summary>The length set for the stage, at least up to its last time step.</summary>
        public MethodTime Duration
        {
            get
            {
                double last = m_TimeSteps.Where(t => !t.Time.IsInitial).Select(t => t.Time.Minutes - m_Time.Minutes).DefaultIfEmpty(0).Max();
                return MethodTime.FromMinutes(Math.Max(last, m_Duration.Minutes));
            }
            set => m_Duration = value;
        }

        ITimeStep ITimeStepCollection.this[int index] => m_TimeSteps[index];
        int ITimeStepCollection.Count => m_TimeSteps.Count;
        public int IndexOf(ITimeStep timeStep) => m_TimeSteps.IndexOf(timeStep as TimeStep);
        internal void Remove(TimeStep step) => m_TimeSteps.Remove(step);

        /// <summary>The time step at `time`, created in time order when missing.</summary>
        public ITimeStep GetOrCreateTimeStep(MethodTime time)
        {
            TimeStep step = m_TimeSteps.FirstOrDefault(t => t.Time == time);
            if (step == null)
            {
                step = new TimeStep(this, time);
                int index = m_TimeSteps.FindIndex(t => t.Time > time);
                m_TimeSteps.Insert(index < 0 ? m_TimeSteps.Count : index, step);
            }
            return step;
        }

        IEnumerator<ITimeStep> IEnumerable<ITimeStep>.GetEnumerator() => m_TimeSteps.Cast<ITimeStep>().ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_TimeSteps.ToList().GetEnumerator();
    }

    public class TimeStep : ITimeStep, ISymbolStepCollection
    {
        readonly List<SymbolStep> m_Steps = new List<SymbolStep>();

        internal TimeStep(MethodStage stage, MethodTime time) { Stage = stage; Time = time; }

        public MethodTime Time { get; internal set; }
        public IStage Stage { get; }
        public ISymbolStepCollection SymbolSteps => this;
        public int Count => m_Steps.Count;
        public ISymbolStep this[int index] => m_Steps[index];
        public int IndexOf(ISymbolStep step) => m_Steps.IndexOf(step as SymbolStep);
        public bool Removed { get; private set; }

        /// <summary>Takes the time step and its steps out of the method.</summary>
        public void Remove()
        {
            if (Removed)
                return;
            foreach (SymbolStep step in m_Steps.ToList())
                step.Remove();
            ((MethodStage)Stage).Remove(this);
            Removed = true;
        }

        public void Add(ISymbolStep step) => Insert(m_Steps.Count, step);

        public void Insert(int index, ISymbolStep step)
        {
            var own = step as SymbolStep ?? throw new ArgumentException("The step was not created by this editor.");
            if (own.TimeStep != null)
                throw new InvalidOperationException("Step '" + step.Symbol.Path + "' is already in a time step.");
            m_Steps.Insert(index, own);
            own.TimeStep = this;
            own.Restored();
            own.Method.SetModified();
        }

        internal void Remove(SymbolStep step)
        {
            if (m_Steps.Remove(step))
                step.Method.SetModified();
        }

        public IEnumerator<ISymbolStep> GetEnumerator() => m_Steps.Cast<ISymbolStep>().ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class SymbolStep : ISymbolStep
    {
        protected SymbolStep(EditMethod method, ISymbol symbol, IEditorComponent component)
        {
            Method = method;
            Symbol = symbol;
            Component = component;
        }

        internal EditMethod Method { get; }
        public ISymbol Symbol { get; }
        public IEditorComponent Component { get; }
        internal void Restored() => Removed = false;
        public ITimeStep TimeStep { get; internal set; }
        public bool Removed { get; private set; }

        public void Remove()
        {
            if (TimeStep != null)
                Removed = true;
            (TimeStep as TimeStep)?.Remove(this);
            TimeStep = null;
        }
    }

    public class PropertyStep : SymbolStep, IPropertyStep
    {
        internal PropertyStep(EditMethod method, IProperty property, IEditorComponent component) : base(method, property, component)
        {
            SymbolValue = property.CreateSymbolValue(true);
            ValueExpression = new ValueExpression(SymbolValue);
            SymbolValue.PropertyChanged += (s, e) => { if (TimeStep != null) method.SetModified(); };
        }

        public ISymbolValue SymbolValue { get; }
        public IValueExpression ValueExpression { get; }
        public override string ToString() => Symbol.Path + " = " + SymbolValue.BindingValue;
    }

    public class CommandStep : SymbolStep, ICommandStep
    {
        internal CommandStep(EditMethod method, ICommand command, IEditorComponent component) : base(method, command, component)
        {
            Parameters = new CommandStepParameterCollection(command.Children.OfType<IParameter>().Select(p => (ICommandStepParameter)new CommandStepParameter(p)));
            ParameterListExpression = new ParameterListExpression(Parameters);
        }

        public ICommandStepParameterCollection Parameters { get; }
        public IParameterListExpression ParameterListExpression { get; }

        public override string ToString() =>
            Symbol.Path + string.Concat(Parameters.Where(p => !string.IsNullOrEmpty(p.BindingValue)).Select(p => " " + p.Symbol.Name + "=" + p.BindingValue));
    }

    public class CommandStepParameterCollection : List<ICommandStepParameter>, ICommandStepParameterCollection
    {
        internal CommandStepParameterCollection(IEnumerable<ICommandStepParameter> parameters) : base(parameters) { }
        public ICommandStepParameter this[IParameter parameter] => Find(p => p.Symbol.Path == parameter?.Path);
    }

    public class CommandStepParameter : ICommandStepParameter
    {
        readonly ISymbolValue m_Value;

        internal CommandStepParameter(IParameter parameter)
        {
            Symbol = parameter;
            m_Value = parameter.CreateSymbolValue(true);
            ValueExpression = new ValueExpression(m_Value);
        }

        public ISymbol Symbol { get; }
        public ISymbolValue SymbolValue => m_Value;
        public string BindingValue { get => m_Value.BindingValue; set => m_Value.BindingValue = value; }
        public IValueExpression ValueExpression { get; }
    }

    /// <summary>The text of a step's value; Parse checks it against the symbol's type.</summary>
    public class ValueExpression : IValueExpression
    {
        readonly ISymbolValue m_Value;

        internal ValueExpression(ISymbolValue value) { m_Value = value; }

        public string Text => m_Value.BindingValue;
        public bool IsValid => m_Value.ValidationState.Success && !string.IsNullOrEmpty(m_Value.BindingValue);

        public string ValueAsConstantString => m_Value.BindingValue;

        public double? ValueAsConstantDouble
        {
            get => (m_Value as INumericSymbolValue)?.Value;
            set => ((INumericSymbolValue)m_Value).Value = value;
        }

        public void Parse(string text, ExpressionParseOptions options)
        {
            if (string.IsNullOrEmpty(text) && (options & ExpressionParseOptions.AllowEmpty) == 0 && (options & ExpressionParseOptions.ThrowException) != 0)
                throw new ParseException("An empty value is not allowed.");
            m_Value.BindingValue = text;
            if (m_Value.ValidationState.Failed && (options & ExpressionParseOptions.ThrowException) != 0)
                throw new ParseException(m_Value.ValidationState.ErrorMessage);
        }

        public ExpressionValidationResult Validate(string text, ExpressionParseOptions options)
        {
            if (string.IsNullOrEmpty(text))
                return new ExpressionValidationResult((options & ExpressionParseOptions.AllowEmpty) != 0 ? null : "An empty value is not allowed.");
            ParseResult result = m_Value.ValidateValue(text);
            return new ExpressionValidationResult(result.Success ? null : result.ErrorMessage ?? "Invalid value.");
        }

        public string ErrorMessage => m_Value.ValidationState.Failed ? m_Value.ValidationState.ErrorMessage
            : m_Value.ConstraintError.HasError ? m_Value.ConstraintError.ErrorMessage : null;

        /// <summary>The value's text; with IncludeUnit a numeric value gets its unit.</summary>
        public string Format(ExpressionFormatOptions options)
        {
            if ((options & ExpressionFormatOptions.IncludeUnit) != 0 && m_Value is INumericSymbolValue numeric && m_Value.Symbol is INumericProperty property)
                return property.DataType.ToString(numeric.Value, new FormatInfo { UseUnits = true });
            return m_Value.BindingValue ?? string.Empty;
        }
    }

    /// <summary>A command step's parameters as one text: "value, ..." or "name=value, ...".</summary>
    public class ParameterListExpression : IParameterListExpression
    {
        readonly IList<ICommandStepParameter> m_Parameters;

        internal ParameterListExpression(IList<ICommandStepParameter> parameters) { m_Parameters = parameters; }

        public string Format(bool includeNames) =>
            string.Join(", ", m_Parameters.Where(p => !string.IsNullOrEmpty(p.BindingValue)).Select(p => includeNames ? p.Symbol.Name + "=" + p.BindingValue : p.BindingValue));

        public void Parse(string text, bool throwException)
        {
            string[] parts = string.IsNullOrEmpty(text) ? new string[0] : text.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                int equals = part.IndexOf('=');
                ICommandStepParameter parameter = equals > 0
                    ? m_Parameters.FirstOrDefault(p => p.Symbol.Name.Equals(part.Substring(0, equals).Trim(), StringComparison.OrdinalIgnoreCase))
                    : i < m_Parameters.Count ? m_Parameters[i] : null;
                if (parameter == null)
                {
                    if (throwException)
                        throw new ParseException("Unknown parameter '" + part + "'.");
                    continue;
                }
                parameter.BindingValue = equals > 0 ? part.Substring(equals + 1).Trim() : part;
            }
            if (throwException && ErrorMessage != null)
                throw new ParseException(ErrorMessage);
        }

        /// <summary>The first parameter's error, or null.</summary>
        public string ErrorMessage => m_Parameters.Select(p => p.SymbolValue.ValidationState.Failed ? p.Symbol.Name + ": " + p.SymbolValue.ValidationState.ErrorMessage : null)
            .FirstOrDefault(m => m != null);
    }

    /// <summary>A property step the editor keeps in one stage while its value is set and its component enabled.</summary>
    public class StepLink : IStepLink
    {
        readonly EditMethod m_Method;
        readonly IEditorComponent m_Component;
        readonly IPropertyStep m_Step;

        internal StepLink(EditMethod method, IProperty property, IEditorComponent component, SeparationMethodStage stage)
        {
            m_Method = method;
            m_Component = component;
            Symbol = property;
            Stage = stage;
            m_Step = method.StepFor(property, component, stage);
            m_Step.SymbolValue.PropertyChanged += (s, e) => Sync();
            if (component != null)
            {
                component.EnabledChanged += (s, e) => Sync();
                // A step already in the method (e.g. the method template's) is reported when the method is opened for editing.
                component.DeviceViewSessionEnterEvent += (s, e) => { if (ConnectedStep != null) StepConnected?.Invoke(this, EventArgs.Empty); };
            }
        }

        public ISymbol Symbol { get; }
        public SeparationMethodStage Stage { get; }
        /// <summary>The value of the linked step.</summary>
        public ISymbolValue PropertySymbolValue => m_Step.SymbolValue;
        public ISymbolStep ConnectedStep => m_Step.TimeStep != null ? m_Step : null;
        public event EventHandler<EventArgs> StepConnected;
        public event EventHandler<EventArgs> StepDisconnecting;

        void Sync()
        {
            bool enabled = m_Component == null || EditorComponent.IsEffectivelyEnabled(m_Component);
            bool keep = enabled && !string.IsNullOrEmpty(m_Step.SymbolValue.BindingValue);
            bool wasConnected = ConnectedStep != null;
            if (wasConnected && !keep)
                StepDisconnecting?.Invoke(this, EventArgs.Empty);
            m_Method.Keep(m_Step, Stage, keep);
            m_Method.SetModified();
            if (!wasConnected && ConnectedStep != null)
                StepConnected?.Invoke(this, EventArgs.Empty);
        }
    }
}
