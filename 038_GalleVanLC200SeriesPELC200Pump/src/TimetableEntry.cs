/*
 * Describes one item's value over a span of retention time, as a linear ramp or a constant, for
 * lookups by TimeTable. Ramp steps get a slope from start to end value. Property assignments and
 * initial values are constants that stay open until UpdateIntitialEntryDuration gives them a
 * duration and closes them. IsInTimeRange and GetValueAtTime then tell whether, and what, the
 * entry provides at a given time.
 */
using System;
using Mivotor.Chromeleon.Symbols;

namespace GalleVan.LC200Series.PELC200Pump
{
    class TimetableEntry
    {
        internal TimetableEntry(IRampStep step, TimeTableItem item)
        {
            if (step == null) throw new ArgumentNullException("step");
            m_RetentionTimeInMin = ((IProgramStep)step).Retention.Minutes;
            m_DurationInMin = (step.Duration).Minutes;
            m_TimeTableItem = item;

            IDoublePropertyValue startVal = step.StartValue as IDoublePropertyValue;
            IDoublePropertyValue endVal = step.EndValue as IDoublePropertyValue;
            m_InterpolationFactor = 0;
            m_StartValue = 0d;
            m_InitEntry = false;
            // The slope is set only when both values exist and the duration is positive; otherwise
            // the entry stays a constant 0, even when a start value was given. Example: 1.0 to 2.0
            // over 4 min gives 0.25 per minute.
            if ((startVal != null) && (endVal != null))
            {
                if (startVal.Value.HasValue)
                {
                    if (endVal.Value.HasValue && (m_DurationInMin > 0))
                    {
                        m_StartValue = startVal.Value.Value;
                        m_InterpolationFactor = (endVal.Value.Value - startVal.Value.Value) / m_DurationInMin;
                    }

                }
            }
        }

        internal TimetableEntry(IPropertyAssignmentStep step, TimeTableItem item)
        {
            if (step == null) throw new ArgumentNullException("step");
            m_RetentionTimeInMin = ((IProgramStep)step).Retention.Minutes;
            m_DurationInMin = 0d;
            m_TimeTableItem = item;
            // A factor of 0 marks a constant entry. GetValueAtTime returns the start value for it.
            m_InterpolationFactor = 0d;
            m_StartValue = 0d;
            // The value holds on: like an initial entry, it stays open until the next step for its item.
            m_InitEntry = true;

            var val = step.Value as IDoublePropertyValue;
            if(val != null)
            {
                if(val.Value.HasValue)
                {
                    m_StartValue = val.Value.Value;
                }
            }
            // An integer value is also accepted and widened to double; a value of neither kind
            // leaves the start value at 0.
            var valInt = step.Value as IIntPropertyValue;
            if (valInt != null)
            {
                if (valInt.Value.HasValue)
                {
                    m_StartValue = valInt.Value.Value;
                }
            }
        }


        internal TimetableEntry(Double initialValue, TimeTableItem item)
        {
            m_RetentionTimeInMin = RetentionTime.InvalidValue;
            m_DurationInMin = 0d;
            m_InterpolationFactor = 0d;
            m_TimeTableItem = item;
            m_StartValue = initialValue;
            m_InitEntry = true;
        }

        internal void UpdateIntitialEntryDuration(double retentionTimeNextStep)
        {
            // Example: an assignment at 3 min closed by a step at 5 min gets duration 2, which
            // covers [3, 5).
            m_DurationInMin = Math.Abs(m_RetentionTimeInMin - retentionTimeNextStep);
            m_InitEntry = false;
        }


        private readonly Double m_RetentionTimeInMin;
        private Double m_DurationInMin;
        private readonly Double m_InterpolationFactor;
        private readonly TimeTableItem m_TimeTableItem;
        private readonly Double m_StartValue;
        private bool m_InitEntry;

        internal bool IsInitialEntry
        { get { return m_InitEntry; } }

        internal bool IsInTimeRange(Double retentionTimeInMin)
        {
            // The range is half-open, so an entry that is still open, with duration 0, never
            // matches; TimeTable falls back to the open entry for that case.
            return m_RetentionTimeInMin <= retentionTimeInMin
                   && (m_RetentionTimeInMin + m_DurationInMin) > retentionTimeInMin;
        }

        internal Double GetValueAtTime(Double retentionTimeInMin)
        {
            if (retentionTimeInMin == m_RetentionTimeInMin)
            {
                return m_StartValue;
            }
            if (m_InterpolationFactor == 0)
            {
                return m_StartValue;
            }
            else
            {
                // Linear in time and not clamped: the 1.0-to-2.0 ramp above gives 1.5 two minutes
                // after its start and 2.5 at six minutes.
                return (retentionTimeInMin - m_RetentionTimeInMin) * m_InterpolationFactor + m_StartValue;
            }
        }

       

        internal TimeTableItem Item
        {
            get { return m_TimeTableItem; }
        }


    }
}
