// Stand-in for the instrument controller's run model (DDK V1): run contexts, program steps and the
// values they assign, as the Host builds them for a manual action or a timed program.
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.InProcess
{
    public class RunContext : IRunContext
    {
        public IList<IProgramStep> ProgramSteps { get; } = new List<IProgramStep>();
        /// <summary>The time of the program's last step.</summary>
        public RetentionTime ProgramTime => new RetentionTime(ProgramSteps.Count == 0 ? 0 : ProgramSteps.Max(s => s.Retention.Minutes));
        public InstrumentID InstrumentID { get; set; } = InstrumentID.InstrumentID1;
        public bool IsSemanticCheck { get; set; }
        public bool IsPowerFailure { get; set; }
        public bool IsStandAlone { get; set; } = true;
        public bool IsManual { get; set; }
        /// <summary>Set when the program leaves preflight and runs.</summary>
        public bool IsExecution { get; set; }
        public bool IsEmergency { get; set; }
        public bool IsReadyCheck { get; set; }
        public bool IsPreExecCheck { get; set; }
        public bool IsSample { get; set; }
        public object CustomData { get; set; }
        /// <summary>The samples of a batch, each shown to the devices' batch preflight.</summary>
        public IList<SamplePreflight> Samples { get; } = new List<SamplePreflight>();
        /// <summary>The user of the run: the account running the Host, with the rights a lab administrator has.</summary>
        public IUserInfo UserInfo { get; set; } = new UserInfo(System.Environment.UserName, true);

        /// <summary>The context of a single action typed by the user.</summary>
        public static RunContext Manual() => new RunContext { IsManual = true };
    }

    public abstract class ProgramStep : IProgramStep
    {
        protected ProgramStep(double minutes) { Retention = new RetentionTime(minutes); }
        public RetentionTime Retention { get; }
    }

    public class CommandStep : ProgramStep, ICommandStep
    {
        public CommandStep(double minutes, ICommand command, IDictionary<string, object> parameters = null) : base(minutes)
        {
            Command = command;
            Parameters = parameters ?? new Dictionary<string, object>();
        }
        public ICommand Command { get; }
        /// <summary>The parameter values the step gives the command, by parameter name.</summary>
        public IDictionary<string, object> Parameters { get; }

        public IParameterValue ParameterValue(IParameter parameter)
        {
            object value;
            Parameter p = parameter as Parameter;
            if (p == null || !Parameters.TryGetValue(p.Name, out value))
                return null;
            object typed = p.Check(value);
            if (p.Type is TypeInt) return new IntParameterValue(p, (int?)typed);
            if (p.Type is TypeDouble) return new DoubleParameterValue(p, (double?)typed);
            if (p.Type is TypeString) return new StringParameterValue(p, (string)typed);
            return null;
        }
    }

    /// <summary>A ramp of a property from one value to another over a duration, starting at the step's time.</summary>
    public class RampStep : ProgramStep, IRampStep
    {
        public RampStep(double minutes, Property property, object startValue, object endValue, double durationMinutes) : base(minutes)
        {
            Property = property;
            StartValue = property.ValueOf(startValue);
            EndValue = property.ValueOf(endValue);
            Start = startValue;
            End = endValue;
            Duration = new RetentionTime(durationMinutes);
        }
        public Property Property { get; }
        public IPropertyValue StartValue { get; }
        public IPropertyValue EndValue { get; }
        public object Start { get; }
        public object End { get; }
        public RetentionTime Duration { get; }
    }

    /// <summary>A broadcast sent to every device at the step's time.</summary>
    public class BroadcastStep : ProgramStep, IBroadcastStep
    {
        public BroadcastStep(double minutes, Broadcast broadcast) : base(minutes) { Broadcast = broadcast; }
        public Broadcast Broadcast { get; }
    }

    /// <summary>One sample of a batch for the batch preflight.</summary>
    public class SamplePreflight : ISamplePreflight, IBatchEntryPreflight
    {
        public SamplePreflight(int number, SampleType sampleType, double? injectVolume, IRunContext runContext)
        {
            Number = number;
            SampleType = sampleType;
            InjectVolume = injectVolume;
            RunContext = runContext;
        }
        public int Number { get; }
        public SampleType SampleType { get; }
        public double? InjectVolume { get; }
        public IRunContext RunContext { get; }
    }

    public class UserInfo : IUserInfo
    {
        public UserInfo(string name, bool administrator)
        {
            Name = name;
            MayApproveQualification = MayChangePerformanceLimit = MayChangeQualificationInterval = MayOverrideQualification = administrator;
        }
        public string Name { get; }
        public bool MayApproveQualification { get; set; }
        public bool MayChangePerformanceLimit { get; set; }
        public bool MayChangeQualificationInterval { get; set; }
        public bool MayOverrideQualification { get; set; }
    }

    /// <summary>The batch of a preflight: its samples as entries.</summary>
    public class BatchPreflight : IBatchPreflight
    {
        public BatchPreflight(IEnumerable<SamplePreflight> samples) { Entries = new List<IBatchEntryPreflight>(samples); }
        public bool UpdatesWanted { get; set; }
        public IList<IBatchEntryPreflight> Entries { get; }
    }

    public class SequencePreflight : ISequencePreflight
    {
        public SequencePreflight(string name) { Name = name; }
        public string Name { get; }
        public InstrumentID InstrumentID { get; set; } = InstrumentID.InstrumentID1;
        public ISamplePreflight RunningSample { get; set; }
    }

    public class PropertyAssignmentStep : ProgramStep, IPropertyAssignmentStep
    {
        public PropertyAssignmentStep(double minutes, Property property, object value) : base(minutes)
        {
            Property = property;
            NewValue = value;
            Value = property.ValueOf(value);
        }
        public IProperty Property { get; }
        public IPropertyValue Value { get; }
        /// <summary>The typed value the step assigns.</summary>
        public object NewValue { get; }
    }

    public class IntPropertyValue : IIntPropertyValue
    {
        public IntPropertyValue(IProperty property, int? value) { Property = property; Value = value; }
        public IProperty Property { get; }
        public int? Value { get; }
    }

    public class DoublePropertyValue : IDoublePropertyValue
    {
        public DoublePropertyValue(IProperty property, double? value) { Property = property; Value = value; }
        public IProperty Property { get; }
        public double? Value { get; }
    }

    public class StringPropertyValue : IStringPropertyValue
    {
        public StringPropertyValue(IProperty property, string value) { Property = property; Value = value; }
        public IProperty Property { get; }
        public string Value { get; }
    }
}
