using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using System;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid
{
    /// <summary>
    ///  Represents a range of the method's run time, bounded either by explicit times
    ///  or by the start and stop of the run.
    /// </summary>
    public class RunTimeRange
    {
        private static string s_LocalizedStartRun;
        private static string s_LocalizedStopRun;

        /// <summary>Gets the localized start of run text.</summary>
        public static string LocalizedStartRunName
        {
            get
            {
                // The text is cached on first use, so later changes of UI culture are not picked
                // up.
                if (s_LocalizedStartRun == null) s_LocalizedStartRun = Resources.StartRun;
                return s_LocalizedStartRun;
            }
        }

        /// <summary>Gets the localized end of run text.</summary>
        public static string LocalizedStopRunName
        {
            get
            {
                if (s_LocalizedStopRun == null) s_LocalizedStopRun = Resources.StopRun;
                return s_LocalizedStopRun;
            }
        }

        /// <summary>
        /// Returns true if the specified text refer's to the localized start run text.
        /// </summary>
        public static bool IsLocalizedRunStartName(string text)
        {
            // Case is ignored under the current culture, so "start run" matches too.
            return string.Equals(text, LocalizedStartRunName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns true if the specified text refer's to the localized stop run text.
        /// </summary>
        public static bool IsLocalizedRunStopName(string text)
        {
            return string.Equals(text, LocalizedStopRunName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary> Create a default run time range spanning from start run to stop run.</summary>
        public static RunTimeRange CreateRunTimeRange()
        {
            RunTimeRange newTimeRange = new RunTimeRange();
            newTimeRange.StartTimeIsStartRun = true;
            newTimeRange.EndTimeIsStopRun = true;
            return newTimeRange;
        }

        public bool StartTimeIsStartRun { get; set; }

        /// <summary> Start time, uses time unit as reference.</summary>
        public double? StartTime { get; set; }

        public bool EndTimeIsStopRun { get; set; }

        /// <summary> End time, uses time unit as reference.</summary>
        public double? EndTime { get; set; }

        /// <summary> Specifies whether or not flushing is enabled.</summary>
        public bool FlushEnabled { get; set; }

        public bool HasPositiveExtent
        {
            get
            {
                // Start-run and stop-run bounds count as positive regardless of any explicit time.
                // Two explicit times need Start < End, so 2–2 is false. A side with neither a flag
                // nor a time gives false.
                if (StartTimeIsStartRun && EndTimeIsStopRun)
                    return true;
                else if (StartTimeIsStartRun && EndTime != null)
                    return true;
                else if (StartTime != null && EndTimeIsStopRun)
                    return true;
                else if (StartTime != null && EndTime != null)
                    return StartTime.Value < EndTime.Value;

                return false;
            }
        }

        /// <summary>
        /// Returns true if the time range overlaps with the range specified in the method argument.
        /// </summary>
        public bool IsOverlappingWith(RunTimeRange range)
        {
            // A range without positive extent never counts as overlapping.
            if (!range.HasPositiveExtent || !this.HasPositiveExtent)
                return false;

            // This checks only this range's end against the other range's start, so it holds
            // whenever this range ends after the other begins. A stop-run end or a start-run start
            // always counts as overlap. Example: 2–4 against 4–6 gives 4 > 4, false, so touching
            // ranges are allowed.
            if (this.EndTimeIsStopRun && range.StartTimeIsStartRun)
                return true;
            else if (this.EndTimeIsStopRun && range.StartTime != null)
                return true;
            else if (this.EndTime != null && range.StartTimeIsStartRun)
                return true;
            else if (this.EndTime != null && range.StartTime != null)
                return this.EndTime.Value > range.StartTime.Value;

            return false;
        }
    }
}
