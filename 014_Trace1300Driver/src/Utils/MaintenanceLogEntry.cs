/*
 * Holds one maintenance log record and renders it as a line of text. A record is either a standard
 * item or a custom numbered item with a free-text description, and each has a timestamp. The
 * constructor used decides the kind, because only the standard-item constructor sets the flag that
 * ToString checks. Sorter compares two entries by timestamp, so a list of entries can be put in
 * time order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Utils
{
    [SuppressMessage("Microsoft.Maintainability", "CA1804:RemoveUnusedLocals", MessageId = "Trace1300.Driver.Properties.MaintenanceMessages.#CustomItemIndex", Justification = "Consistency reason in maintenance message for custom items. File is auto-generated.")]
    [ContractVerification(true)]
    internal class MaintenanceLogEntry
    {
        #region Constructor

        internal MaintenanceLogEntry(DateTime timeStamp, MaintenanceItem item)
        {
            // Setting the flag here makes ToString look up the entry's text from the item.
            StandardItem = item;
            TimeStamp = timeStamp;
            IsStandardItem = true;
        }

        internal MaintenanceLogEntry(DateTime timeStamp, int index, string description)
        {
            // This constructor leaves the flag false, which selects the custom branch of ToString;
            // StandardItem keeps its default value and is not read there.
            CustomItemIndex = index;
            TimeStamp = timeStamp;
            Description = description;
        }

        #endregion

        private bool IsStandardItem { get; set; }
        private MaintenanceItem StandardItem { get; set; }
        private string Description { get; set; }
        private int CustomItemIndex { get; set; }
        private DateTime TimeStamp { get; set; }

        /// <summary>
        /// Returns the message for the current maintenance item.
        /// </summary>
        public override string ToString()
        {
            if (IsStandardItem)
            {
                // The date and time parts come from ToShortDateString and ToLongTimeString, which
                // use the current culture. The invariant culture applies only to the outer format
                // string.
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2}",
                                     TimeStamp.ToShortDateString(),
                                     TimeStamp.ToLongTimeString(),
                                     MaintenanceCode.GetAuditMessage(StandardItem));
            }
            else
            {
                // The index follows the resource prefix with no space. For index 3 the line reads
                // "[" + prefix + "3] ", then the date, time, a colon and the description.
                return string.Format(CultureInfo.InvariantCulture, "[{0}{1}] {2}: {3} {4}",
                                     MaintenanceMessages.CustomItemIndex,
                                     CustomItemIndex,
                                     TimeStamp.ToShortDateString(),
                                     TimeStamp.ToLongTimeString(),
                                     Description);
            }
        }

        internal static int Sorter(MaintenanceLogEntry left, MaintenanceLogEntry right)
        {
            // Returns a negative, zero or positive value as left's timestamp is earlier than,
            // equal to or later than right's. Both arguments are dereferenced, so neither may be
            // null.
            return left.TimeStamp.CompareTo(right.TimeStamp);
        }
    } // Maintenance Log entry
} // namespace
