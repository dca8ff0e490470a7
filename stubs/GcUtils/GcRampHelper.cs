// Stand-in for the GC helper library's ramp helper (namespace GcUtils.GcRampHelper): a ramp
// (temperature, pressure or flow program) as steps of target, rate and hold time, its limits,
// and how it is read from the property-assignment and ramp steps of a run. Written from the
// callers (part 014).
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace GcUtils.GcRampHelper
{
    /// <summary>One step of a ramp: reach TargetValue at Rate (per minute), then hold for HoldTime minutes.</summary>
    public class RampStep
    {
        public double TargetValue { get; set; }
        /// <summary>0 for the first step (the initial value) and for a jump.</summary>
        public double Rate { get; set; }
        public double HoldTime { get; set; }
        /// <summary>Start time of the step in minutes from the program start.</summary>
        public double StartTime { get; set; }
        public bool IsConstant => Rate == 0;
    }

    public class Ramp
    {
        public Ramp() { RampSteps = new List<RampStep>(); }
        public List<RampStep> RampSteps { get; }

        /// <summary>Whether the ramp keeps one value all the time (no step changes it).</summary>
        public bool IsRampConstant()
        {
            if (RampSteps.Count <= 1)
                return true;
            double first = RampSteps[0].TargetValue;
            return RampSteps.All(s => s.TargetValue == first);
        }

        /// <summary>Moves the steps so that the first one starts at 0 (times before 0 become hold time of step 0).</summary>
        public void AdjustRampToStartAtTimeZero()
        {
            if (RampSteps.Count == 0)
                return;
            double shift = RampSteps[0].StartTime;
            if (shift == 0)
                return;
            if (shift < 0)
                RampSteps[0].HoldTime = Math.Max(0, RampSteps[0].HoldTime + shift);
            foreach (RampStep s in RampSteps)
                s.StartTime -= shift;
            RampSteps[0].StartTime = 0;
        }
    }

    /// <summary>Limits of a ramp: number of ramps, rate and time ranges and their precision.</summary>
    public class RampAttributes
    {
        public short? MaxRampNo { get; set; }
        public float? RateStep { get; set; }
        public float? RateEpsilon { get; set; }
        public float? RateRound { get; set; }
        public short? RateDigits { get; set; }
        public float? RateMaximum { get; set; }
        public float? CoolingRateMax { get; set; }
        public float? TotalTimeMax { get; set; }
        public short? TotalTimeDigits { get; set; }
        public float? TotalTimeEpsilon { get; set; }
        public float? TotalTimeRound { get; set; }
        public float? TotalTimeStep { get; set; }
        public float? IsoTimeMax { get; set; }
        public short? IsoTimeDigits { get; set; }
        public float? IsoTimeEpsilon { get; set; }
        public float? IsoTimeRound { get; set; }
        public float? IsoTimeStep { get; set; }
        /// <summary>The name of the other controlled quantity (e.g. "Flow" for a pressure ramp).</summary>
        public string Alternative { get; set; }
        public double RateConversionFactor { get; set; } = 1.0;
    }

    /// <summary>Reads the ramp of one nominal property from a run and checks it against the attributes.</summary>
    public class RampHandler
    {
        private readonly IProperty m_Nominal;
        private readonly RampAttributes m_Attributes;

        public RampHandler(IProperty nominal, RampAttributes attributes)
        {
            m_Nominal = nominal;
            m_Attributes = attributes;
        }

        public RampAttributes Attributes => m_Attributes;

        /// <summary>
        /// The ramp of the property in the run: each assignment is a step (a jump), each ramp step
        /// (from, to, duration) a step at the rate between; hold times run to the next step.
        /// Null when the run neither assigns nor ramps the property.
        /// </summary>
        public Ramp ExtractRampFromRunContext(IRunContext runContext)
        {
            if (runContext == null || runContext.ProgramSteps == null || m_Nominal == null)
                return null;
            List<KeyValuePair<double, RampStep>> steps = new List<KeyValuePair<double, RampStep>>();
            foreach (IProgramStep step in runContext.ProgramSteps)
            {
                double time = step.Retention == null ? 0 : step.Retention.Minutes;
                IPropertyAssignmentStep assignment = step as IPropertyAssignmentStep;
                IRampStep ramp = step as IRampStep;
                if (assignment != null && assignment.Property == m_Nominal)
                {
                    double? value = ValueOf(assignment.Value);
                    if (value.HasValue)
                        steps.Add(new KeyValuePair<double, RampStep>(time, new RampStep { TargetValue = value.Value, StartTime = time }));
                }
                else if (ramp != null && ramp.EndValue != null && ramp.EndValue.Property == m_Nominal)
                {
                    double? from = ValueOf(ramp.StartValue), to = ValueOf(ramp.EndValue);
                    double duration = ramp.Duration == null ? 0 : ramp.Duration.Minutes;
                    if (to.HasValue)
                    {
                        double rate = (from.HasValue && duration > 0) ? Math.Abs(to.Value - from.Value) / duration : 0;
                        // The rate's end is where the next hold starts.
                        steps.Add(new KeyValuePair<double, RampStep>(time, new RampStep { TargetValue = to.Value, Rate = rate * m_Attributes?.RateConversionFactor ?? rate, StartTime = time + duration }));
                    }
                }
            }
            if (steps.Count == 0)
                return null;
            Ramp result = new Ramp();
            foreach (KeyValuePair<double, RampStep> s in steps.OrderBy(p => p.Key))
                result.RampSteps.Add(s.Value);
            for (int i = 0; i < result.RampSteps.Count - 1; i++)
                result.RampSteps[i].HoldTime = Math.Max(0, StartOfNext(steps.OrderBy(p => p.Key).ElementAt(i + 1)) - result.RampSteps[i].StartTime);
            return result;
        }

        private static double StartOfNext(KeyValuePair<double, RampStep> next) => next.Key;

        private static double? ValueOf(IPropertyValue value)
        {
            IDoublePropertyValue d = value as IDoublePropertyValue;
            if (d != null)
                return d.Value;
            IIntPropertyValue i = value as IIntPropertyValue;
            return i != null && i.Value.HasValue ? i.Value : (double?)null;
        }
    }
}
