/*
 * Maps maintenance items to localized audit messages and returns the text for a given item. A
 * static table is filled once in the type initializer, pairing each listed item with the resource
 * string of the same name. The lookup method reads that table and returns the resource's
 * unknown-item text when an item has no entry. Log entries call this lookup when they format
 * standard items.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Utils
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "We need to sort the maintenance items in the log.")]
    [ContractVerification(true)]
    internal static class MaintenanceCode
    {
        /// <summary>
        /// Keyed by item. Its values are the strings the resource properties returned when the
        /// table was built, and they stay as they were then.
        /// </summary>
        private static readonly Dictionary<MaintenanceItem, string> m_LutCodeLocalizedMsg;

        /// <summary>
        /// Runs once before the class is first used. Dictionary.Add throws on a duplicate key, so
        /// each item may appear only once in this list.
        /// </summary>
        static MaintenanceCode()
        {
            m_LutCodeLocalizedMsg = new Dictionary<MaintenanceItem, string>();

            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ChangedMSPumpOil, MaintenanceMessages.ChangedMSPumpOil);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ChargedMSCalGasVial, MaintenanceMessages.ChargedMSCalGasVial);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.CleanedInletBack, MaintenanceMessages.CleanedInletBack);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.CleanedInletFront, MaintenanceMessages.CleanedInletFront);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.CleanedMSAirFilter, MaintenanceMessages.CleanedMSAirFilter);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.CleanedMSIonSource, MaintenanceMessages.CleanedMSIonSource);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedCarrierFilterBack, MaintenanceMessages.ReplacedCarrierFilterBack);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedCarrierFilterFront, MaintenanceMessages.ReplacedCarrierFilterFront);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedColumnBack, MaintenanceMessages.ReplacedColumnBack);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedColumnFront, MaintenanceMessages.ReplacedColumnFront);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedMSFilament, MaintenanceMessages.ReplacedMSFilament);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedPreColumnBack, MaintenanceMessages.ReplacedPreColumnBack);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedPreColumnFront, MaintenanceMessages.ReplacedPreColumnFront);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedSeptumBack, MaintenanceMessages.ReplacedSeptumBack);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedSeptumFront, MaintenanceMessages.ReplacedSeptumFront);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.TrimmedColumnBack, MaintenanceMessages.TrimmedColumnBack);
            m_LutCodeLocalizedMsg.Add(MaintenanceItem.TrimmedColumnFront, MaintenanceMessages.TrimmedColumnFront);
			m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedLinerBack, MaintenanceMessages.ReplacedLinerBack);
			// Any item value not added in this list is not an error. It falls through to the
			// unknown message in the lookup below.
			m_LutCodeLocalizedMsg.Add(MaintenanceItem.ReplacedLinerFront, MaintenanceMessages.ReplacedLinerFront); 
        }

        /// <summary>
        /// Return audit message for maintenance item as a localized string.
        /// </summary>
        /// <returns>localized maintenance item string</returns>
        internal static string GetAuditMessage(MaintenanceItem item)
        {
            // Return "Unknown" in case the item has no message
            if ((m_LutCodeLocalizedMsg == null) || !m_LutCodeLocalizedMsg.ContainsKey(item))
            {
                // For example, an item value with no Add line above yields this unknown text
                // instead of a KeyNotFoundException from the indexer.
                return MaintenanceMessages.Unknown;
            }

            // The key check above ensures this indexer finds an entry.
            return m_LutCodeLocalizedMsg[item];
        }
    }
} // Trace namespace
