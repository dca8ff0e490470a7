/*
 * Chooses where a newly reported device goes, using only the driver instances configured at call
 * time, and calls at most one outcome on IReconfigurationActions: add the driver to an existing
 * instrument, create a new instrument with it, or ask for manual configuration. Nothing happens
 * when the module and driver pair is already configured. Each configured driver instance holds
 * parallel InstrumentNames and AutoconfigIDs lists, which the private helpers read by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.DecisionEngine
{
    public static class HardwareMonitoringDecisionEngine
    {
        /// <summary>
        /// When the device has an autoconfiguration ID, the instruments holding that same ID decide
        /// the target. When it has none, the decision rests on how many instruments hold any ID.
        /// </summary>
        public static void HandleNewDriverInstance(NewHardware newHardware, IReconfigurationActions reconfigurationActions)
        {
            IList<DriverInstanceInfo> configuredDevices = reconfigurationActions.ConfiguredDevices;

            //Is hardware already configured ?
            foreach( var item in configuredDevices )
            {
                // Both IDs must match, so another module of the same driver still goes on to be
                // placed.
                if( newHardware.ModuleID == item.ModuleID
                    && newHardware.DriverID == item.DriverID )
                {
                    //If it's so we exit
                    return;
                }
            }

            if( !string.IsNullOrEmpty(newHardware.AutoConfigurationID) )
            {
                List<string> instrumentNamesList = GetInstrumentsContainingDriversWithSameAutoconfigID(newHardware,configuredDevices);

                // With one match the device joins that instrument; for example, ID x found only on
                // instrument A adds the driver to A.
                if (instrumentNamesList.Count == 1)
                {
                    reconfigurationActions.AddNewDriverToInstrument(newHardware, instrumentNamesList.First());
                    return;
                }
                else if (instrumentNamesList.Count <= 0)
                {
                    string freeInstrumentName;
                    // With no match, the single instrument that has no ID at all is reused if it
                    // exists; otherwise a new instrument is created.
                    if( IsThereOneInstrumentWithoutAnyAutoconfigID(configuredDevices, out freeInstrumentName) )
                    {
                        reconfigurationActions.AddNewDriverToInstrument( newHardware, freeInstrumentName );
                        return;
                    }
                    else
                    { 
                        reconfigurationActions.AddNewInstrumentAndDriver(newHardware);
                        return;
                    }

                }
                else
                {
                    // Several instruments share the ID, so the target is ambiguous.
                    reconfigurationActions.ManualConfigurationRequired( newHardware.HardwareName );
                    return;
                }
            }
            else
            {
                if (configuredDevices.Count <= 0)
                {
                    reconfigurationActions.AddNewInstrumentAndDriver(newHardware);
                }
                else
                {
                    List<string> instrumentListWithAutoconfigurationID = GetInstrumentListWithAutoconfigurationID(configuredDevices);
                    // If exactly one instrument holds an ID, the device joins it; none or several
                    // such instruments need manual configuration.
                    if ( instrumentListWithAutoconfigurationID.Count == 1 )
                    {
                        reconfigurationActions.AddNewDriverToInstrument( newHardware, instrumentListWithAutoconfigurationID.First() );
                    }
                    else
                    { 
                        reconfigurationActions.ManualConfigurationRequired( newHardware.HardwareName );
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Collects the distinct names of instruments with an entry whose ID equals the device's,
        /// compared ordinally by string ==. For example, entries (A, x), (B, x), (A, x) with ID x
        /// give [A, B].
        /// </summary>
        private static List<string> GetInstrumentsContainingDriversWithSameAutoconfigID(NewHardware newHardware, IList<DriverInstanceInfo> configuredDevices)
        {
            List<string> instrumentList = new List<string>();
            foreach (DriverInstanceInfo driverInstance in configuredDevices)
            {
                for (int i = 0; i < driverInstance.InstrumentNames.Count; i++)
                {
                    // AutoconfigIDs is read at each InstrumentNames index, so it must be at least
                    // as long.
                    if( driverInstance.AutoconfigIDs[i] == newHardware.AutoConfigurationID 
                         && !instrumentList.Contains( driverInstance.InstrumentNames[i] ) )
                    { 
                        instrumentList.Add( driverInstance.InstrumentNames[i] );
                    }
                }
            }
            return instrumentList;
        }

        /// <summary>
        /// Collects the distinct names of instruments with any entry holding a non-empty ID.
        /// </summary>
        private static List<string> GetInstrumentListWithAutoconfigurationID( IList<DriverInstanceInfo> configuredDevices)
        {
            List<string> instrumentList = new List<string>();
            foreach (DriverInstanceInfo driverInstance in configuredDevices)
            {
                for (int i = 0; i < driverInstance.InstrumentNames.Count; i++)
                {
                    if (!string.IsNullOrEmpty(driverInstance.AutoconfigIDs[i])
                         && !instrumentList.Contains(driverInstance.InstrumentNames[i]))
                    {
                        instrumentList.Add(driverInstance.InstrumentNames[i]);
                    }
                }
            }
            return instrumentList;
        }

        /// <summary>
        /// Returns true when every entry has an empty ID and all entries name the same instrument,
        /// and reports that name. An empty list gives false and an empty name.
        /// </summary>
        private static bool IsThereOneInstrumentWithoutAnyAutoconfigID( IList<DriverInstanceInfo> configuredDevices, out string instrumentName)
        {
            if( !configuredDevices.Any() )
            {
                instrumentName = string.Empty;
                return false;
            }
            bool isThereOneInstrumentWithoutAnyAutoconfigID = true;
            instrumentName = string.Empty;
            foreach (DriverInstanceInfo driverInstance in configuredDevices)
            {
                for (int i = 0; i < driverInstance.InstrumentNames.Count; i++)
                {
                    // Fails on a non-empty ID or on a name that differs from the first one seen.
                    // Names A, A with empty IDs give true and A; A then B give false.
                    if (!string.IsNullOrEmpty(driverInstance.AutoconfigIDs[i])
                        || ( !string.IsNullOrEmpty(instrumentName) && !string.Equals( instrumentName, driverInstance.InstrumentNames[i])) 
                        )
                    {
                        isThereOneInstrumentWithoutAnyAutoconfigID = false;
                        // This break leaves only the current driver's loop, and once the flag is
                        // false it never returns to true.
                        break;
                    }
                    else
                    {
                        instrumentName = driverInstance.InstrumentNames[i];
                    }

                }
            }
            return isThereOneInstrumentWithoutAnyAutoconfigID;
        }
    }
}
