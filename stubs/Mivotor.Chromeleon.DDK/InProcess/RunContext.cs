// Stand-in for the instrument controller's run model (DDK V1): run contexts, program steps and the
// values they assign, as the Host builds them for a manual action or a timed program.
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.InProcess
{
    public class RunContext : IRunContext
    {
        public IList<IProgramStep> ProgramSteps { get; } = new List<IProgramStep>();
        public bool IsManual { get; set; }
        public bool IsEmergency { get; set; }
        public bool IsReadyCheck { get; set; }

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
        public CommandStep(double minutes, ICommand command) : base(minutes) { Command = command; }
        public ICommand Command { get; }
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

    public class StringPropertyValue : IPropertyValue
    {
        public StringPropertyValue(IProperty property, string value) { Property = property; Value = value; }
        public IProperty Property { get; }
        public string Value { get; }
    }
}
