#region using

using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;

#endregion using

namespace GalleVan.LC200Series.PELC200Pump
{
    /// <summary>
    /// Manages a timetable entry
    /// </summary>
    internal class TimeTable
    {
        /// <summary>
        /// List of Items and Values for use in scripts
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Generic List should not be exposed publicly but this is a private implementation")]
        private readonly List<TimetableEntry> m_TimeTable;

        /// <summary>
        /// Constructor
        /// </summary>
        internal TimeTable()
        {
            m_TimeTable = new List<TimetableEntry>();
        }


        #region Method AddTableEntryToLut

        /// <summary>
        /// Add an entry to the LUT
        /// </summary>
        /// <param name="rampStep">The flow ramp step to add</param>
        internal void AddFlowRampToLut(IRampStep rampStep)
        {
            if (rampStep != null)
            {
                m_TimeTable.Add(new TimetableEntry(rampStep, TimeTableItem.Flow));
                // Closes the open initial entry for Flow, using this step's retention time as the
                // end of its duration. A null step is ignored.
                UpdateInitialEntry(TimeTableItem.Flow, rampStep.Retention.Minutes);
            }
        }
        /// <summary>
        /// Add an entry to the LUT
        /// </summary>
        /// <param name="rampStep">The ramp step to add</param>
        /// <param name="item">The key for the entry</param>
        internal void AddRampItemToLut(IRampStep rampStep, TimeTableItem item)
        {
            if (rampStep != null)
            {
                m_TimeTable.Add(new TimetableEntry(rampStep, item));
                UpdateInitialEntry(item, rampStep.Retention.Minutes);
            }
        }

        internal void AddPropertyStepToLut(IPropertyAssignmentStep step, TimeTableItem item)
        {
            if (step != null)
            {
                UpdateInitialEntry(item, step.Retention.Minutes);
                m_TimeTable.Add(new TimetableEntry(step, item));
            }
        }

        /// <summary>
        /// Initial entries stay open until the first step for their item is added. They must be
        /// added before the steps, or they are never closed.
        /// </summary>
        internal void AddInitialValues(Dictionary<TimeTableItem, Double> initialValues)
        {
            if((initialValues != null)&&(initialValues.Count > 0))
            {
                foreach (var valueItem in initialValues)
                {
                    m_TimeTable.Add(new TimetableEntry(valueItem.Value, valueItem.Key));
                }
            }
        }


        #endregion Method AddRTtoLut

        private void UpdateInitialEntry(TimeTableItem item, double retentionTimeNextStep)
        {
            // Find returns the item's open entry: its initial entry, or the assignment added after
            // it. Once closed it is no longer found, so the next step added for the item closes it.
            var initEntry = m_TimeTable.Find(elem => elem.Item == item && elem.IsInitialEntry);
            if (initEntry != null)
            {
                initEntry.UpdateIntitialEntryDuration(retentionTimeNextStep);
            }
        }

        /// <summary>
        /// Returns the item's value at rtInMin and at rtInMin + duration, both taken from the first
        /// entry, in insertion order, whose range contains rtInMin. Example: a ramp at 1 min, 2 min
        /// long, from 10 to 30, with rtInMin 2 and duration 0.5, gives [20, 25].
        /// </summary>
        internal Double?[] GetInterpolatedValueForItem(Double rtInMin, Double duration, TimeTableItem item)
        {
            if (m_TimeTable != null)
            {
                foreach (TimetableEntry currEntry in m_TimeTable)
                {
                    if (currEntry.Item == item && currEntry.IsInTimeRange(rtInMin))
                    {
                        return new Double?[] { currEntry.GetValueAtTime(rtInMin), currEntry.GetValueAtTime(rtInMin + duration) };
                    }
                }
                // If no entry in time table (initial case) is available, try to get the open entry
                var initEntry = m_TimeTable.Find(elem => elem.Item == item && elem.IsInitialEntry);
                if (initEntry != null)
                {
                    var singleValue = initEntry.GetValueAtTime(rtInMin);
                    return new Double?[] { singleValue, singleValue };
                }
            }
            // Null when no entry and no open initial entry exist for the item.
            return null;

        }
    }
}
