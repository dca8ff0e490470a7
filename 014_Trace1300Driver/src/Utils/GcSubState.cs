/*
 * Turns the GC's numeric detailed-state code into display text using a fixed table built once in
 * the static constructor, where each code carries an English message and a localized resource
 * message. GetSubStateString returns the table's English text for listed codes.
 * GetLocalizedSubStateString returns the localized text prefixed with the NewDetailedState
 * resource. Both treat unlisted codes from 0x8000 through 0x80FF as errors and fall back to the
 * code's decimal number for anything else.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Utils
{
    internal static class GcSubState
    {
        private static readonly Dictionary<int, GcSubStateItem> s_SubStateDictionary;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each code may appear only once; a duplicate
        /// would make the static constructor fail and the whole class unusable. Different codes may
        /// share a message, as 0x0101 and 0x0103 do.
        /// </summary>
        static GcSubState()
        {
            s_SubStateDictionary = new Dictionary<int, GcSubStateItem>();
            s_SubStateDictionary.Add(0x0001, new GcSubStateItem("Initializing peripherals",           GcSubStateMessages.InitPeripherals));
            s_SubStateDictionary.Add(0x0100, new GcSubStateItem("Waiting for ready",                  GcSubStateMessages.WaitForReady));
            s_SubStateDictionary.Add(0x0101, new GcSubStateItem("Waiting for inhibit ready signal",   GcSubStateMessages.WaitForInhibitReady));
            s_SubStateDictionary.Add(0x0103, new GcSubStateItem("Waiting for inhibit ready signal",   GcSubStateMessages.WaitForInhibitReady));
            s_SubStateDictionary.Add(0x0104, new GcSubStateItem("Waiting for equilibration time",     GcSubStateMessages.WaitForEquilibration));
            s_SubStateDictionary.Add(0x0202, new GcSubStateItem("Waiting for prep-run  key",          GcSubStateMessages.WaitForPrepRun));
            s_SubStateDictionary.Add(0x0203, new GcSubStateItem("Waiting for ready delay",            GcSubStateMessages.WaitForReadyDelay));
            s_SubStateDictionary.Add(0x0400, new GcSubStateItem("Executing prep-run events",          GcSubStateMessages.ExecPrepRunEvents));
            s_SubStateDictionary.Add(0x0402, new GcSubStateItem("Waiting for ready delay",            GcSubStateMessages.WaitForReadyDelay));
            s_SubStateDictionary.Add(0x0404, new GcSubStateItem("Waiting for stabilization time",     GcSubStateMessages.WaitForStabilization));
            s_SubStateDictionary.Add(0x0803, new GcSubStateItem("Waiting for start key",              GcSubStateMessages.WaitForStartKey));
            s_SubStateDictionary.Add(0x1010, new GcSubStateItem("Running",                            GcSubStateMessages.GcRunning));
            s_SubStateDictionary.Add(0x2000, new GcSubStateItem("Post run",                           GcSubStateMessages.GcPostRun));
            s_SubStateDictionary.Add(0x4000, new GcSubStateItem("Cooling down",                       GcSubStateMessages.GcCooling));
            s_SubStateDictionary.Add(0x5000, new GcSubStateItem("Cooling down for maintenance",       GcSubStateMessages.MaintenanceCoolDown));
            s_SubStateDictionary.Add(0x5100, new GcSubStateItem("Ready for maintenance",              GcSubStateMessages.ReadyForMaintenance));
            s_SubStateDictionary.Add(0x6000, new GcSubStateItem("Leak check: Pressure on",            GcSubStateMessages.LeakCheckPressOn));
            s_SubStateDictionary.Add(0x6100, new GcSubStateItem("Leak check: Wait for timeout",       GcSubStateMessages.LeakCheckWaitForTimeout));
            s_SubStateDictionary.Add(0x6800, new GcSubStateItem("Column evaluation running",          GcSubStateMessages.ColumnEvaluation));
            s_SubStateDictionary.Add(0x8000, new GcSubStateItem("Error",                              GcSubStateMessages.GcError));
        }

        /// <summary>
        /// An exact table match wins, so 0x8000 itself returns the English "Error", while 0x8005
        /// falls into the error range and returns the GcError resource text. Any other unknown code
        /// comes back as its decimal number in invariant culture, so 0x1234 becomes "4660".
        /// </summary>
        internal static string GetSubStateString(int status)
        {
            if (s_SubStateDictionary.ContainsKey(status))
            {
                return s_SubStateDictionary[status].Message;
            }

            if (status >= 0x8000 && status <= 0x80FF)
            {
                return GcSubStateMessages.GcError;
            }

            return String.Format(
                CultureInfo.InvariantCulture,
                "{0}",
                status);
        }

        /// <summary>
        /// Chooses the message in the same order as GetSubStateString but always wraps it as
        /// "NewDetailedState: message" in the current culture. In the error range the text comes
        /// from the table's 0x8000 entry; if that entry were absent, the message would stay empty
        /// and only the prefix and colon would remain.
        /// </summary>
        internal static string GetLocalizedSubStateString(int status)
        {
            var message = String.Empty;

            if (s_SubStateDictionary.ContainsKey(status))
            {
                message = s_SubStateDictionary[status].LocalizedMessage;
            }
            else if (status >= 0x8000 && status <= 0x80FF)
            {
                GcSubStateItem item;
                if (s_SubStateDictionary.TryGetValue(0x8000, out item))
                {
                    message = item.LocalizedMessage;
                }
            }
            else
            {
                message = String.Format(
                    CultureInfo.CurrentCulture,
                    "{0}",
                    status);
            }
            return String.Format(
                CultureInfo.CurrentCulture,
                "{0}: {1}",
                GcSubStateMessages.NewDetailedState,
                message);
        }

        /// <summary>
        /// Holds one table row; the private setters keep each row fixed once constructed.
        /// </summary>
        private struct GcSubStateItem
        {
            internal string Message { get; private set; }
            internal string LocalizedMessage { get; private set; }

            internal GcSubStateItem(string message, string localizedMessage)
                : this()
            {
                Message = message;
                LocalizedMessage = localizedMessage;
            }
        }
    }
}
