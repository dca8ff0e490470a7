// Stand-in for the data system's driver helper constraint controllers (CmHelpers.ConstraintController):
// rules on the property assignments and command steps of a program (and on manual assignments),
// checked when the device's preflight ends (and in a manual assignment's preflight), each failure
// audited on the device at the controller's audit level. Written from the callers (part 014).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace CmHelpers.ConstraintController
{
    public interface IConstraintController
    {
        bool FailOnManualExecution { get; set; }
        bool FailOnSampleExecution { get; set; }
        bool FailOnSemanticCheck { get; set; }
        bool FailOnEmergency { get; set; }
        bool FailOnPowerFailure { get; set; }
        AuditLevel AuditLevel { get; set; }
        void Activate();
        void Deactivate();
        /// <summary>The rule's failures for the run (empty when it holds or does not apply).</summary>
        IList<string> Check(IRunContext runContext);
    }

    /// <summary>One assignment of a program (or a manual one) as the rules see it.</summary>
    public sealed class Assignment
    {
        public Assignment(IProperty property, double time, object value) { Property = property; Time = time; Value = value; }
        public IProperty Property { get; }
        public double Time { get; }
        /// <summary>The assigned value (int, double, string); null for a formula that has no value yet.</summary>
        public object Value { get; }
    }

    public abstract class ConstraintControllerBase : IConstraintController
    {
        private readonly ISymbol[] m_Symbols;
        private IDevice m_Device;
        private IRunContext m_ManualContext;
        private Assignment m_ManualAssignment;

        protected ConstraintControllerBase(params ISymbol[] symbols)
        {
            m_Symbols = symbols.Where(s => s != null).ToArray();
        }

        public bool FailOnManualExecution { get; set; } = true;
        public bool FailOnSampleExecution { get; set; } = true;
        public bool FailOnSemanticCheck { get; set; } = true;
        public bool FailOnEmergency { get; set; } = true;
        public bool FailOnPowerFailure { get; set; } = true;
        public AuditLevel AuditLevel { get; set; } = AuditLevel.Error;
        public bool IsActive => m_Device != null;

        /// <summary>The device whose audit trail gets the failures: the first symbol's owning device.</summary>
        protected virtual IDevice Device
        {
            get
            {
                foreach (ISymbol symbol in m_Symbols)
                {
                    for (ISymbol s = symbol; s != null; s = s.Owner)
                        if (s is IDevice d)
                            return d;
                }
                return null;
            }
        }

        public void Activate()
        {
            if (m_Device != null)
                return;
            m_Device = Device;
            if (m_Device == null)
                return;
            m_Device.OnPreflightEnd += OnPreflightEnd;
            foreach (IProperty p in m_Symbols.OfType<IProperty>())
                p.OnPreflightSetProperty += OnPreflightSetProperty;
            foreach (ICommand c in m_Symbols.OfType<ICommand>())
                c.OnPreflightCommand += OnPreflightCommand;
        }

        public void Deactivate()
        {
            if (m_Device == null)
                return;
            m_Device.OnPreflightEnd -= OnPreflightEnd;
            foreach (IProperty p in m_Symbols.OfType<IProperty>())
                p.OnPreflightSetProperty -= OnPreflightSetProperty;
            foreach (ICommand c in m_Symbols.OfType<ICommand>())
                c.OnPreflightCommand -= OnPreflightCommand;
            m_Device = null;
        }

        private void OnPreflightEnd(PreflightEventArgs args)
        {
            if (args.RunContext != null && !args.RunContext.IsManual)
                Report(Check(args.RunContext));
        }

        private void OnPreflightSetProperty(SetPropertyEventArgs args)
        {
            if (args.RunContext == null || !args.RunContext.IsManual)
                return;
            m_ManualContext = args.RunContext;
            m_ManualAssignment = new Assignment(args.Property, 0, NewValueOf(args));
            try { Report(Check(args.RunContext)); }
            finally { m_ManualContext = null; m_ManualAssignment = null; }
        }

        private void OnPreflightCommand(CommandEventArgs args)
        {
            if (args.RunContext != null && args.RunContext.IsManual)
                Report(CheckManualCommand(args.Command, args.RunContext));
        }

        private void Report(IList<string> failures)
        {
            if (m_Device == null)
                return;
            foreach (string failure in failures)
                m_Device.AuditMessage(AuditLevel, failure);
        }

        public IList<string> Check(IRunContext runContext)
        {
            if (runContext == null || !Applies(runContext))
                return new string[0];
            List<string> failures = new List<string>();
            Check(runContext, failures);
            return failures;
        }

        /// <summary>Whether the rule is checked for this kind of run.</summary>
        protected bool Applies(IRunContext rc)
        {
            if (rc.IsEmergency)
                return FailOnEmergency;
            if (rc.IsManual)
                return FailOnManualExecution;
            if (rc.IsSample)
                return FailOnSampleExecution;
            return FailOnSemanticCheck;
        }

        protected abstract void Check(IRunContext runContext, List<string> failures);

        protected virtual IList<string> CheckManualCommand(ICommand command, IRunContext runContext) => new string[0];

        /// <summary>The assignments of the run (the manual assignment in a manual preflight), by time.</summary>
        protected IEnumerable<Assignment> Assignments(IRunContext rc)
        {
            if (m_ManualAssignment != null && rc == m_ManualContext)
                return new[] { m_ManualAssignment };
            return PreflightHelper.GetProgramSteps(rc).OfType<IPropertyAssignmentStep>()
                .Select(s => new Assignment(s.Property, Time(s), PreflightHelper.GetPropertyValue(s.Value)))
                .OrderBy(a => a.Time).ToList();
        }

        protected IEnumerable<Assignment> Assignments(IRunContext rc, IProperty property) =>
            Assignments(rc).Where(a => a.Property == property);

        protected static double Time(IProgramStep step) => step.Retention == null ? 0 : step.Retention.Minutes;

        protected static IEnumerable<ICommandStep> CommandSteps(IRunContext rc, ICommand command) =>
            PreflightHelper.GetProgramSteps(rc).OfType<ICommandStep>().Where(s => s.Command == command);

        /// <summary>The property's value at a time: its last assignment up to then, else its current value.</summary>
        protected object ValueAt(IRunContext rc, IProperty property, double time)
        {
            Assignment last = Assignments(rc, property).Where(a => a.Time <= time).LastOrDefault();
            return last != null ? last.Value : PreflightHelper.GetCurrentValue(property);
        }

        protected static bool Same(object a, object b)
        {
            if (a == null || b == null)
                return a == null && b == null;
            if (a is Enum || b is Enum || a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
            {
                try { return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture); }
                catch (FormatException) { }
                catch (InvalidCastException) { }
            }
            return string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        protected static string Name(ISymbol symbol) => PreflightHelper.BuildQualifiedSymbolName(symbol);

        private static object NewValueOf(SetPropertyEventArgs args)
        {
            if (args is SetIntPropertyEventArgs i) return i.NewValue;
            if (args is SetDoublePropertyEventArgs d) return d.NewValue;
            if (args is SetStringPropertyEventArgs s) return s.NewValue;
            return null;
        }
    }

    /// <summary>A set point may only be given while its controller is (assigned) On, or the given value.</summary>
    public class ControllerSetPointConstraintController : ConstraintControllerBase
    {
        private readonly IProperty m_Controller, m_SetPoint;
        private readonly object m_ControllerValue;

        public ControllerSetPointConstraintController(IProperty controller, IProperty setPoint) : this(controller, setPoint, 1) { }
        public ControllerSetPointConstraintController(IProperty controller, IProperty setPoint, object controllerValue) : base(controller, setPoint)
        {
            m_Controller = controller; m_SetPoint = setPoint; m_ControllerValue = controllerValue;
        }

        public bool FailOnControllerPropertyNotAssigned { get; set; } = true;
        public bool UseCurrentPropertyValueDuringCheck { get; set; } = true;

        protected override void Check(IRunContext rc, List<string> failures)
        {
            foreach (Assignment a in Assignments(rc, m_SetPoint))
            {
                Assignment ctrl = Assignments(rc, m_Controller).Where(c => c.Time <= a.Time).LastOrDefault();
                object value = ctrl != null ? ctrl.Value : (UseCurrentPropertyValueDuringCheck || rc.IsManual ? PreflightHelper.GetCurrentValue(m_Controller) : null);
                if (ctrl == null && value == null && !FailOnControllerPropertyNotAssigned)
                    continue;
                if (!Same(value, m_ControllerValue))
                {
                    failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} is set while {1} is not {2}.", Name(m_SetPoint), Name(m_Controller), m_ControllerValue));
                    return;
                }
            }
        }
    }

    /// <summary>A value must lie within the property's range and not above the upper-limit property.</summary>
    public class MinMaxConstraintController : ConstraintControllerBase
    {
        private readonly IProperty m_Property, m_UpperLimit;

        public MinMaxConstraintController(IProperty property, IProperty upperLimit) : base(property, upperLimit)
        {
            m_Property = property; m_UpperLimit = upperLimit;
        }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            object limit = PreflightHelper.GetCurrentValue(m_UpperLimit);
            foreach (Assignment a in Assignments(rc, m_Property))
                if (a.Value != null && limit != null && Convert.ToDouble(a.Value, CultureInfo.InvariantCulture) > Convert.ToDouble(limit, CultureInfo.InvariantCulture))
                    failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} = {1} is above the upper limit {2} ({3}).", Name(m_Property), a.Value, limit, Name(m_UpperLimit)));
        }
    }

    /// <summary>The property keeps one value in all assignments before the broadcast.</summary>
    public class ValueConstantBeforeBroadCastController : ConstraintControllerBase
    {
        private readonly Broadcast m_Broadcast;
        private readonly IProperty m_Property;

        public ValueConstantBeforeBroadCastController(Broadcast broadcast, IProperty property) : base(property)
        {
            m_Broadcast = broadcast; m_Property = property;
        }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            double? at = PreflightHelper.GetBroadcastTime(rc, m_Broadcast);
            if (!at.HasValue)
                return;
            List<Assignment> before = Assignments(rc, m_Property).Where(a => a.Time < at.Value).ToList();
            if (before.Select(a => a.Value).Distinct(new SameComparer()).Count() > 1)
                failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} must not change before {1}.", Name(m_Property), m_Broadcast));
        }
    }

    /// <summary>The property is not assigned after the broadcast.</summary>
    public class NoPropertyAssignmentsAfterBroadCastController : ConstraintControllerBase
    {
        private readonly Broadcast m_Broadcast;
        private readonly IProperty m_Property;

        public NoPropertyAssignmentsAfterBroadCastController(Broadcast broadcast, IProperty property) : base(property)
        {
            m_Broadcast = broadcast; m_Property = property;
        }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            double? at = PreflightHelper.GetBroadcastTime(rc, m_Broadcast);
            if (at.HasValue && Assignments(rc, m_Property).Any(a => a.Time > at.Value))
                failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} must not be set after {1}.", Name(m_Property), m_Broadcast));
        }
    }

    /// <summary>No assignment of the property at a negative time.</summary>
    public class NoPropertyAssignmentsWithNegativeTimeController : ConstraintControllerBase
    {
        private readonly IProperty m_Property;

        public NoPropertyAssignmentsWithNegativeTimeController(IProperty property) : base(property) { m_Property = property; }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            if (Assignments(rc, m_Property).Any(a => a.Time < 0))
                failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} must not be set at a negative time.", Name(m_Property)));
        }
    }

    /// <summary>Every assignment of the properties has a value (a formula is allowed once when AllowSingleFormulaAssignment).</summary>
    public class PropertyStepsReadyForDownloadController : ConstraintControllerBase
    {
        private readonly IProperty[] m_Properties;

        public PropertyStepsReadyForDownloadController(params IProperty[] properties) : base(properties) { m_Properties = properties; }

        public bool AllowSingleFormulaAssignment { get; set; }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            foreach (IProperty p in m_Properties)
            {
                List<Assignment> all = Assignments(rc, p).ToList();
                int formulas = all.Count(a => a.Value == null);
                if (formulas > 0 && !(AllowSingleFormulaAssignment && all.Count == 1))
                    failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} has an assignment without a value.", Name(p)));
            }
        }
    }

    /// <summary>When the property takes the value (any value when null), each dependent property must hold one of its allowed values.</summary>
    public class DependentPropertiesController : ConstraintControllerBase
    {
        private readonly IProperty m_Property;
        private readonly object m_Value;
        private readonly Dictionary<IProperty, object[]> m_Dependencies;

        public DependentPropertiesController(IProperty property, object value, Dictionary<IProperty, object[]> dependencies)
            : base(new ISymbol[] { property }.Concat(dependencies.Keys).ToArray())
        {
            m_Property = property; m_Value = value; m_Dependencies = dependencies;
        }

        protected override IDevice Device => FirstDevice(m_Property) ?? base.Device;

        internal static IDevice FirstDevice(ISymbol symbol)
        {
            for (ISymbol s = symbol; s != null; s = s.Owner)
                if (s is IDevice d)
                    return d;
            return null;
        }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            foreach (Assignment a in Assignments(rc, m_Property))
            {
                if (m_Value != null && !Same(a.Value, m_Value))
                    continue;
                foreach (KeyValuePair<IProperty, object[]> dep in m_Dependencies)
                {
                    object value = ValueAt(rc, dep.Key, a.Time);
                    if (!dep.Value.Any(v => Same(value, v)))
                        failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} = {1} needs {2} = {3}.", Name(m_Property), a.Value, Name(dep.Key),
                            string.Join(" or ", dep.Value.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
                }
            }
        }
    }

    /// <summary>The property must not take the value (any value when null) while all the other properties hold theirs.</summary>
    public class IncompatiblePropertiesController : ConstraintControllerBase
    {
        private readonly IProperty m_Property;
        private readonly object m_Value;
        private readonly KeyValuePair<IProperty, object>[] m_Others;

        private readonly string m_Message;

        public IncompatiblePropertiesController(IProperty property, object value, params KeyValuePair<IProperty, object>[] others)
            : this(property, value, null, others) { }

        /// <summary>As above, with the text audited when the rule fails.</summary>
        public IncompatiblePropertiesController(IProperty property, object value, string message, params KeyValuePair<IProperty, object>[] others)
            : base(new ISymbol[] { property }.Concat(others.Select(o => (ISymbol)o.Key)).ToArray())
        {
            m_Property = property; m_Value = value; m_Others = others; m_Message = message;
        }

        protected override IDevice Device => DependentPropertiesController.FirstDevice(m_Property) ?? base.Device;

        protected override void Check(IRunContext rc, List<string> failures)
        {
            foreach (Assignment a in Assignments(rc, m_Property))
            {
                if (m_Value != null && !Same(a.Value, m_Value))
                    continue;
                if (m_Others.All(o => o.Value == null ? PreflightHelper.IsUsed(rc, o.Key) : Same(ValueAt(rc, o.Key, a.Time), o.Value)))
                {
                    failures.Add(m_Message ?? string.Format(CultureInfo.InvariantCulture, "{0} = {1} cannot be combined with {2}.", Name(m_Property), a.Value,
                        string.Join(", ", m_Others.Select(o => Name(o.Key) + " = " + o.Value))));
                    return;
                }
            }
        }
    }

    /// <summary>Base of the rules on a channel's acquisition (between its AcqOn and AcqOff steps).</summary>
    public abstract class AcquisitionConstraintController : ConstraintControllerBase
    {
        protected AcquisitionConstraintController(IChannel channel, params ISymbol[] symbols) : base(new ISymbol[] { channel }.Concat(symbols).ToArray())
        {
            Channel = channel;
        }

        protected IChannel Channel { get; }

        /// <summary>The (start, end) times of the channel's acquisitions; an open one ends at the last step.</summary>
        protected List<KeyValuePair<double, double>> Acquisitions(IRunContext rc)
        {
            List<KeyValuePair<double, double>> result = new List<KeyValuePair<double, double>>();
            double? on = null;
            double last = PreflightHelper.GetProgramSteps(rc).Select(Time).DefaultIfEmpty(0).Max();
            foreach (ICommandStep s in PreflightHelper.GetProgramSteps(rc).OfType<ICommandStep>().OrderBy(Time))
            {
                if (s.Command == Channel.AcquisitionOnCommand && !on.HasValue)
                    on = Time(s);
                else if (s.Command == Channel.AcquisitionOffCommand && on.HasValue)
                {
                    result.Add(new KeyValuePair<double, double>(on.Value, Time(s)));
                    on = null;
                }
            }
            if (on.HasValue)
                result.Add(new KeyValuePair<double, double>(on.Value, last));
            return result;
        }
    }

    /// <summary>During acquisition the properties must hold the given values.</summary>
    public class ValueDuringAcquisitionController<T> : AcquisitionConstraintController
    {
        private readonly Dictionary<IProperty, T> m_Values;

        public ValueDuringAcquisitionController(IChannel channel, Dictionary<IProperty, T> values) : base(channel, values.Keys.ToArray())
        {
            m_Values = values;
        }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            foreach (KeyValuePair<double, double> acq in Acquisitions(rc))
                foreach (KeyValuePair<IProperty, T> pv in m_Values)
                {
                    bool wrong = !Same(ValueAt(rc, pv.Key, acq.Key), pv.Value) ||
                                 Assignments(rc, pv.Key).Any(a => a.Time > acq.Key && a.Time < acq.Value && !Same(a.Value, pv.Value));
                    if (wrong)
                        failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} must be {1} during the acquisition of {2}.", Name(pv.Key), pv.Value, Channel.Name));
                }
        }
    }

    /// <summary>The property is not changed during acquisition.</summary>
    public class ConstantPropertyDuringAcquisitionController : AcquisitionConstraintController
    {
        private readonly IProperty m_Property;

        public ConstantPropertyDuringAcquisitionController(IChannel channel, IProperty property) : base(channel, property) { m_Property = property; }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            foreach (KeyValuePair<double, double> acq in Acquisitions(rc))
                if (Assignments(rc, m_Property).Any(a => a.Time > acq.Key && a.Time < acq.Value))
                    failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} must not change during the acquisition of {1}.", Name(m_Property), Channel.Name));
        }
    }

    /// <summary>Every AcqOff follows an AcqOn; with AcqOnAcqOffOnlyOncePerChannel at most one of each.</summary>
    public class AcqOnAcqOffCountController : AcquisitionConstraintController
    {
        public AcqOnAcqOffCountController(IChannel channel) : base(channel) { }

        public bool AcqOnAcqOffOnlyOncePerChannel { get; set; }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            int on = CommandSteps(rc, Channel.AcquisitionOnCommand).Count();
            int off = CommandSteps(rc, Channel.AcquisitionOffCommand).Count();
            if (AcqOnAcqOffOnlyOncePerChannel && (on > 1 || off > 1))
                failures.Add(string.Format(CultureInfo.InvariantCulture, "{0}: AcqOn and AcqOff may be used only once.", Channel.Name));
            else if (off > on)
                failures.Add(string.Format(CultureInfo.InvariantCulture, "{0}: AcqOff without AcqOn.", Channel.Name));
        }
    }

    /// <summary>A symbol that is used in the program needs the required symbol in the program too.</summary>
    public class DependentSymbolController : ConstraintControllerBase
    {
        private readonly ISymbol m_Required, m_Dependent;

        public DependentSymbolController(ISymbol required, ISymbol dependent) : base(dependent, required)
        {
            m_Required = required; m_Dependent = dependent;
        }

        /// <summary>The text audited when the rule fails (instead of the standard one).</summary>
        public string CustomErrorMessage { get; set; }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            if (rc.IsManual)
                return;
            if (PreflightHelper.IsSymbolUsed(rc, m_Dependent) && !PreflightHelper.IsSymbolUsed(rc, m_Required))
                failures.Add(CustomErrorMessage ?? string.Format(CultureInfo.InvariantCulture, "{0} needs {1} in the program.", Name(m_Dependent), Name(m_Required)));
        }
    }

    /// <summary>The program must use the symbol.</summary>
    public class RequiredSymbolController : ConstraintControllerBase
    {
        private readonly ISymbol m_Symbol;

        public RequiredSymbolController(ISymbol symbol) : base(symbol) { m_Symbol = symbol; }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            if (!rc.IsManual && !PreflightHelper.IsSymbolUsed(rc, m_Symbol))
                failures.Add(string.Format(CultureInfo.InvariantCulture, "The program does not use {0}.", Name(m_Symbol)));
        }
    }

    /// <summary>The property's values must be among the allowed ones.</summary>
    public class ValidEnumValueController<T> : ConstraintControllerBase
    {
        private readonly IProperty m_Property;

        public ValidEnumValueController(IProperty property) : base(property) { m_Property = property; }

        public IEnumerable<T> AllowedEnumValues { get; set; }

        protected override void Check(IRunContext rc, List<string> failures)
        {
            if (AllowedEnumValues == null)
                return;
            foreach (Assignment a in Assignments(rc, m_Property))
                if (a.Value != null && !AllowedEnumValues.Any(v => Same(a.Value, v)))
                    failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} = {1} is not supported.", Name(m_Property), a.Value));
        }
    }

    /// <summary>The command must not be run by hand.</summary>
    public class ManualExecutionForbiddenController : ConstraintControllerBase
    {
        private readonly ICommand m_Command;

        public ManualExecutionForbiddenController(ICommand command) : base(command) { m_Command = command; }

        public bool AllowMonitorBaseline { get; set; }

        protected override void Check(IRunContext rc, List<string> failures) { }

        protected override IList<string> CheckManualCommand(ICommand command, IRunContext runContext) =>
            command == m_Command ? new[] { string.Format(CultureInfo.InvariantCulture, "{0} cannot be run manually.", Name(m_Command)) } : new string[0];
    }

    /// <summary>The symbols may only be run by hand, never from a program.</summary>
    public class ManualExecutionController : ConstraintControllerBase
    {
        private readonly IDevice m_Device;
        private readonly ISymbol[] m_Symbols;

        public ManualExecutionController(IDevice device, ISymbol[] symbols) : base(symbols) { m_Device = device; m_Symbols = symbols; }

        protected override IDevice Device => m_Device;

        protected override void Check(IRunContext rc, List<string> failures)
        {
            if (rc.IsManual)
                return;
            foreach (ISymbol s in m_Symbols)
                if (PreflightHelper.IsSymbolUsed(rc, s))
                    failures.Add(string.Format(CultureInfo.InvariantCulture, "{0} can only be run manually.", Name(s)));
        }
    }

    internal sealed class SameComparer : IEqualityComparer<object>
    {
        public new bool Equals(object x, object y) => x == null ? y == null : y != null && Convert.ToString(x, CultureInfo.InvariantCulture) == Convert.ToString(y, CultureInfo.InvariantCulture);
        public int GetHashCode(object obj) => obj == null ? 0 : Convert.ToString(obj, CultureInfo.InvariantCulture).GetHashCode();
    }
}
