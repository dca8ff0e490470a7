/*
 * Works out timing and parameter values from a run context's program steps. The constructor finds
 * the earliest and latest retention times once. The lookup methods scan assignment steps for the
 * value a given property receives, and the "Relevant" variants fall back to the property's live
 * value during a ready check. GetInitialFlowValue returns the first flow value set by an
 * assignment or a ramp start.
 */
namespace Evnolio.Chromeleon.Fluspeed.Control
{
    using System;
    using Mivotor.Chromeleon.Symbols;

    /// <summary>
    /// Info and support methods for run context
    /// </summary>
    internal class RunContextInfo
    {
        /// <summary>
        /// May be null; every method except GetInitialFlowValue treats a null context as "no
        /// value".
        /// </summary>
        private readonly IRunContext _runContext;

        public RunContextInfo(IRunContext rc)
        {
            this._runContext = rc;
            this.DeterminePgmTimes();
        }

        internal int? PgmStartTime { get; private set; }

        internal int? PgmEndTime { get; private set; }

        /// <summary>
        /// Steps whose retention is Int32.MinValue are ignored. Comparisons against a null start or
        /// end are false, so the explicit null tests seed them. For retentions 0, 100, 50: start
        /// becomes 0, end becomes 100, and 50 changes neither. With only one timed step, end stays
        /// null.
        /// </summary>
        private void DeterminePgmTimes()
        {
            this.PgmStartTime = null;
            this.PgmEndTime = null;

            if (this._runContext != null)
            {
                foreach (IProgramStep step in this._runContext.ProgramSteps)
                {
                    if (step.Retention.HundredthSeconds != Int32.MinValue)
                    {
                        if (
                            step.Retention.HundredthSeconds < this.PgmStartTime
                            || this.PgmStartTime == null)
                        {
                            this.PgmStartTime = step.Retention.HundredthSeconds;
                        }
                        else if (
                            step.Retention.HundredthSeconds > this.PgmEndTime
                            || this.PgmEndTime == null)
                        {
                            this.PgmEndTime = step.Retention.HundredthSeconds;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only assignment steps count. The scan stops at the first timed step whose retention is
        /// lower than the last one seen, and the last matching assignment before that stop wins.
        /// For steps at 0 setting 5, 100 setting 9, then 0 setting 3, the result is 9. Untimed
        /// steps can still assign a value.
        /// </summary>
        public int? GetIntParameterFromPgm(IIntProperty prop)
        {
            if (this._runContext == null || prop == null)
            {
                return null;
            }

            int? val = null;
            int? currentStep = null;

            foreach (IProgramStep step in this._runContext.ProgramSteps)
            {
                if (step as IPropertyAssignmentStep != null)
                {
                    IIntProperty intProperty = ((IPropertyAssignmentStep)step).Property as IIntProperty;
                    IIntPropertyValue intPropertyValue = ((IPropertyAssignmentStep)step).Value as IIntPropertyValue;

                    if (step.Retention.HundredthSeconds != Int32.MinValue)
                    {
                        // A drop in retention ends the scan, so assignments after it are never
                        // read.
                        if (currentStep != null && currentStep > step.Retention.HundredthSeconds)
                        {
                            break;
                        }
                        else
                        {
                            currentStep = step.Retention.HundredthSeconds;
                        }
                    }

                    if (intProperty == prop && intPropertyValue != null)
                    {
                        val = intPropertyValue.Value;
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Falls back to the property's current value only when the program has no assignment and
        /// the run context is a ready check.
        /// </summary>
        public int? GetRelevantRunParameterInt(IIntProperty prop)
        {
            int? val = this.GetIntParameterFromPgm(prop);

            if (val == null && prop != null)
            {
                if (prop.Value != null && this._runContext != null && this._runContext.IsReadyCheck)
                {
                    val = prop.Value;
                }
            }

            return val;
        }

        /// <summary>
        /// Same scan as GetIntParameterFromPgm, but for double properties and values.
        /// </summary>
        public double? GetDoubleParameterFromPgm(IDoubleProperty prop)
        {
            if (this._runContext == null || prop == null)
            {
                return null;
            }

            double? val = null;
            int? currentStep = null;

            foreach (IProgramStep step in this._runContext.ProgramSteps)
            {
                if (step as IPropertyAssignmentStep != null)
                {
                    IDoubleProperty doubleProperty = ((IPropertyAssignmentStep)step).Property as IDoubleProperty;
                    IDoublePropertyValue doublePropertyValue =
                        ((IPropertyAssignmentStep)step).Value as IDoublePropertyValue;

                    if (step.Retention.HundredthSeconds != Int32.MinValue)
                    {
                        if (currentStep != null && currentStep > step.Retention.HundredthSeconds)
                        {
                            break;
                        }
                        else
                        {
                            currentStep = step.Retention.HundredthSeconds;
                        }
                    }

                    if (doubleProperty == prop && doublePropertyValue != null)
                    {
                        val = doublePropertyValue.Value;
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Same fallback rule as GetRelevantRunParameterInt, applied to double properties.
        /// </summary>
        public double? GetRelevantRunParameterDouble(IDoubleProperty prop)
        {
            double? val = this.GetDoubleParameterFromPgm(prop);

            if (val == null && prop != null)
            {
                if (prop.Value != null && this._runContext != null && this._runContext.IsReadyCheck)
                {
                    val = prop.Value;
                }
            }

            return val;
        }

        /// <summary>
        /// Steps are taken in order, and the first assignment to flowProp or the first ramp whose
        /// start value targets flowProp supplies the result. Non-double values are skipped, and
        /// there is no retention check.
        /// </summary>
        public double? GetInitialFlowValue(IDoubleProperty flowProp)
        {
            double? val = null;
            foreach (IProgramStep programStep in this._runContext.ProgramSteps)
            {
                IPropertyAssignmentStep propertyAssignmentStep = programStep as IPropertyAssignmentStep;
                if (propertyAssignmentStep != null && propertyAssignmentStep.Property == flowProp)
                {
                    IDoublePropertyValue value = propertyAssignmentStep.Value as IDoublePropertyValue;
                    if (value != null)
                    {
                        val = value.Value;
                        break;
                    }
                }

                IRampStep rampStep = programStep as IRampStep;
                if (rampStep != null)
                {
                    IPropertyValue startValue = rampStep.StartValue;
                    // The ramp's start value property is compared with flowProp; only a double
                    // start value ends the search.
                    if (rampStep.StartValue.Property == flowProp)
                    {
                        IDoublePropertyValue dblVal = startValue as IDoublePropertyValue;
                        if (dblVal != null)
                        {
                            val = dblVal.Value;
                            break;
                        }
                    }
                }
            }

            return val;
        }
    }
}
