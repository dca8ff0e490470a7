using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.DDK.V2.VTCC.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer 
{
    /// <summary>
    /// Maps TCC-3000, TCC-3100 and TCC-3200 method settings onto the target's column devices, the
    /// "0:sCC" and "0:PCC" units and two valves.
    /// </summary>
    internal class UltimateTCCTransfer : MethodTransferBase
    {
        /// <summary>
        /// A target column's index in m_ColumnDevices is its rank in this array among the columns
        /// that exist. Example: if only "0:Col.L.U" and "0:Col.L.D" exist, they get indices 0 and
        /// 1. Source columns are matched to these indices after sorting.
        /// </summary>
        private static readonly string[] s_ColumnOrder =
        {
            "0:Col.L.U", "0:Col.R.U", "0:Col.L.D", "0:Col.R.D", "1:Col.L.U", "1:Col.R.U", "1:Col.L.D",
            "1:Col.R.D", "2:Col.L.U", "2:Col.R.U", "2:Col.L.D", "2:Col.R.D"
        };

        private bool m_ValveAssignmentsInitialized;
        private List<IDevice> m_ColumnDevices;

        #region Construction

        /// <summary>
        /// Exact, case-sensitive match on the three driver ids.
        /// </summary>
        internal static bool ResponsibleFor(string sourceDriverId)
        {
            bool responsible = false;
            if (sourceDriverId == "TCC-3000" ||
                sourceDriverId == "TCC-3100" ||
                sourceDriverId == "TCC-3200")
            {
                responsible = true;
            }
            return responsible;
        }

        /// <summary>
        /// The column list is built once here and never refreshed afterwards.
        /// </summary>
        internal UltimateTCCTransfer(ISymbol mainDevice)
            : base(mainDevice)
        {
            m_ValveAssignmentsInitialized = false;
            // Valve targets stay null until CheckValveAssignmentsInitialized runs on the first
            // valve property.
            LeftValveTargetDevice = null;
            RightValveTargetDevice = null;

            // Always use exactly ordered list, UpperLeft as first etc.
            m_ColumnDevices = new List<IDevice>();
            foreach (string column in s_ColumnOrder)
            {
                IDevice columnDevice = FindTargetDeviceByInternalName(column);
                if (columnDevice != null)
                {
                    m_ColumnDevices.Add(columnDevice);
                }
            }
        }

        #endregion

        #region Propierties

        internal ISymbol LeftValveTargetDevice
        {
            get;
            set;
        }

        internal ISymbol RightValveTargetDevice
        {
            get;
            set;
        }

        #endregion

        #region Valves

        /// <summary>
        /// Resolves both valves at most once per instance. A null result is kept as well, so a
        /// missing valve is not searched for again.
        /// </summary>
        internal void CheckValveAssignmentsInitialized()
        {
            if (m_ValveAssignmentsInitialized)
            {
                return;
            }

            // The upper valve serves "ValveLeft" and the lower valve serves "ValveRight".
            LeftValveTargetDevice = FindUpperValveDevice();
            RightValveTargetDevice = FindLowerValveDevice();

            m_ValveAssignmentsInitialized = true;
        }

        /// <summary>
        /// Takes the first upper valve found in the order "0:", "1:", "2:". Returns null if none
        /// exists.
        /// </summary>
        internal IDevice FindUpperValveDevice()
        {
            IDevice upperValveDevice = FindTargetDeviceByInternalName("0:UpperValve");
            if (upperValveDevice == null)
            {
                upperValveDevice = FindTargetDeviceByInternalName("1:UpperValve");
            }
            if (upperValveDevice == null)
            {
                upperValveDevice = FindTargetDeviceByInternalName("2:UpperValve");
            }
            return upperValveDevice;
        }

        internal IDevice FindLowerValveDevice()
        {
            IDevice lowerValveDevice = FindTargetDeviceByInternalName("0:LowerValve");
            if (lowerValveDevice == null)
            {
                lowerValveDevice = FindTargetDeviceByInternalName("1:LowerValve");
            }
            if (lowerValveDevice == null)
            {
                lowerValveDevice = FindTargetDeviceByInternalName("2:LowerValve");
            }
            return lowerValveDevice;
        }

        #endregion

        #region Transfer

        /// <summary>
        /// Order matters, and each match returns. The source main device maps first, then column
        /// devices with an ActiveColumn numeric property, then oven or cooler modules. Lookup by
        /// name is the last resort.
        /// </summary>
        internal void GetTranslateTarget(QueryTargetDeviceEventArgs queryArgs)
        {
            IDevice sourceMainDevice = GetSourceMainDevice(queryArgs.SourceDevice);
            if (queryArgs.SourceDevice.Path.Equals(sourceMainDevice.Path, StringComparison.InvariantCulture))
            {
                queryArgs.MatchLevel = ModuleMatchLevel.Partial;
                queryArgs.DefaultTargetDevicePath = MainDevice.Path;
                return;
            }

            if (queryArgs.SourceDevice.Type == SymbolType.Device)
            {
                INumericProperty activeColumnProperty =
                    queryArgs.SourceDevice.Child("ActiveColumn") as INumericProperty;
                if (activeColumnProperty != null)
                {
                    // Treat for two different scenarios

                    // - We transfer from a TCC that has a 2D valve (= has an ActiveColumn symbol) to ANY TCC -
                    //   map this device to a column device and show a message that there are incompatibilities, because
                    //   (V)TCC does not support valve switching, but the source does (e.g. 2.7 -> 2.5, 2.7 -> ICS5000)
                    // This does only apply if there is at least one column connected, else we don't know anything about the columns
                    queryArgs.MatchLevel = ModuleMatchLevel.Partial;
                    // All target columns are offered as choices, even when a default is set below
                    // or the device is dropped.
                    foreach (IDevice columnDevice in m_ColumnDevices)
                    {
                        queryArgs.MatchingTargetDevicePaths.Add(columnDevice.Path);
                    }
                    // With a single target column there is nothing to switch between, so no
                    // warning is shown.
                    if (m_ColumnDevices.Count > 1)
                    {
                        if (queryArgs.EditMethod != null)
                        {
                            // See if this device is really used in the IM
                            double? maxValue = queryArgs.EditMethod.Queries.GetMaxValue(activeColumnProperty);
                            // Warn only if the method sets ActiveColumn above 0 somewhere. A
                            // method that never raises it gets no warning.
                            if (maxValue.HasValue && maxValue.Value > 0)
                            {
                                queryArgs.IncompatibilityWarning = Resources.IncompatibilityColumnsFluidic;
                            }
                        }
                        else
                        {
                            // It seems that scripts are used, these can use any column, so a warning only is ok
                            queryArgs.IncompatibilityWarning = Resources.IncompatibilityColumnsFluidic;
                        }
                    }

                    // Example: the third source column after sorting (index 2) goes to the third
                    // existing target column. With only two target columns, it gets an empty
                    // default path.
                    int index = GetIndexOfSourceColumnDevice(sourceMainDevice, queryArgs.SourceDevice);
                    if (index >= 0 && index < m_ColumnDevices.Count)
                    {
                        // We have a column device for this index, set it as default device
                        queryArgs.DefaultTargetDevicePath = m_ColumnDevices[index].Path;
                        return;

                    }
                    else 
                    { 
                        // Remove this device, can't be transferred (we already set the other paths above, so it is part of the IM)
                        queryArgs.DefaultTargetDevicePath = string.Empty;
                        return;
                    }
                    
                }
            }

            if (queryArgs.SourceDevice.Type == SymbolType.Module)
            {
                bool upc = false;
                // Only RestrictedRW modules are tested. Other modules fall through to the name
                // match below.
                if (queryArgs.SourceDevice.AuditLevel == AuditLevel.RestrictedRW)
                {
                    // This seems to be the UPC (property of it appear here occasionally, so let's check)
                    upc = queryArgs.SourceDevice.Child("FixTo16856") is IStringProperty ||
                          queryArgs.SourceDevice.Name.IndexOf("Oven", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                          queryArgs.SourceDevice.Name.IndexOf("TCC", StringComparison.InvariantCultureIgnoreCase) >= 0;
                }

                bool pcc = false;
                // A module already taken as the oven is never also treated as the cooler. A name
                // containing both "Oven" and "Cooler" therefore searches for "sCC".
                if (!upc && queryArgs.SourceDevice.AuditLevel == AuditLevel.RestrictedRW)
                {
                    // This seems to be the the cooler
                    pcc = queryArgs.SourceDevice.Name.IndexOf("Cooler", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                          queryArgs.SourceDevice.Name.IndexOf("PCC", StringComparison.InvariantCultureIgnoreCase) >= 0;
                }

                if (upc || pcc)
                {
                    // Search for a device that has "sCC" in InternalName to find target UPC
                    foreach (ISymbol child in MainDevice.ChildrenOfType(SymbolType.Module))
                    {
                        IStringProperty internalNameProperty = (child as IDevice).Child("InternalName") as IStringProperty;
                        if (internalNameProperty != null && !string.IsNullOrEmpty(internalNameProperty.Value))
                        {
                            // Only the text after the first ':' is compared, e.g. "0:sCC" yields
                            // "sCC". Values without ':' are skipped.
                            int separatorIndex = internalNameProperty.Value.IndexOf(':');
                            if (separatorIndex >= 0)
                            {
                                string internalName = internalNameProperty.Value.Substring(separatorIndex + 1);
                                bool found = false;

                                if (upc)
                                {
                                    // Prefix test: "sPCC" does not start with "sCC", so the oven
                                    // and cooler searches never pick each other's unit.
                                    found = internalName.StartsWith("sCC");
                                }

                                if (pcc)
                                {
                                    found = internalName.StartsWith("sPCC");
                                }

                                if (found)
                                {
                                    // The first matching module in ChildrenOfType order wins.
                                    queryArgs.MatchLevel = ModuleMatchLevel.Partial;
                                    queryArgs.DefaultTargetDevicePath = child.Path;
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // If nothing found yet, also compare the names of the devices
            if (queryArgs.SourceDevice.AuditLevel >= AuditLevel.RestrictedROC)
            {
                ISymbol mappedDevice = FindDeviceByName(queryArgs.SourceDevice.Name, MainDevice);
                if (mappedDevice != null)
                {
                    queryArgs.MatchLevel = ModuleMatchLevel.Partial;
                    queryArgs.DefaultTargetDevicePath = mappedDevice.Path;
                }
            }
        }

        /// <summary>
        /// Position of the source column among its sibling devices that have an ActiveColumn
        /// numeric property, after sorting. Returns -1 if the device is not among them.
        /// </summary>
        private int GetIndexOfSourceColumnDevice(IDevice sourceMainDevice, IDevice sourceColumnDevice)
        {
            // Create a new ordered list I can work with here
            List<IDevice> sourceColumnDevices = 
                sourceMainDevice.Children.OfType<IDevice>().Where(d => d.Children.Any(p => p is INumericProperty && p.Name.Equals("ActiveColumn", StringComparison.InvariantCulture))).ToList();
            sourceColumnDevices.Sort(SourceColumnComparison);
            return sourceColumnDevices.IndexOf(sourceColumnDevice);
        }

        /// <summary>
        /// Groups names by the first character from each set, which must sit after position 0.
        /// Names with '1'/'A'/'a' come first, then '2'/'B'/'b', and names with '4'/'D'/'d' come
        /// last; all others fall between. Example: "Col2" sorts ahead of a name matching no set.
        /// List.Sort is not stable, so names returning 0 have no guaranteed order.
        /// </summary>
        private int SourceColumnComparison(IDevice device1, IDevice device2)
        {
            // In single valve and dual 2-position valve mode, we use 1 -A- -B-, 2-A- -B-. In dual 6-position valve mode, we use 1-A-, 2-B-, 3-C-, and 4-D-.
            // The names must start with a number between 1 and 4, the compare function uses this number to order the columns from top left to bottom right
            bool device1Found = device1.Name.IndexOfAny(new char[] { '1', 'A', 'a'}) > 0; // Index > 0, first character must be the number or it cannot be the right device (the A and B in 1-A- do not count)
            bool device2Found = device2.Name.IndexOfAny(new char[] { '1', 'A', 'a' }) > 0;
            if (device1Found && !device2Found)
            {
                return -1;
            }

            if (!device1Found && device2Found)
            {
                return 1;
            }

            device1Found = device1.Name.IndexOfAny(new char[] { '2', 'B', 'b' }) > 0;
            device2Found = device2.Name.IndexOfAny(new char[] { '2', 'B', 'b' }) > 0;
            if (device1Found && !device2Found)
            {
                return -1;
            }

            if (!device1Found && device2Found)
            {
                return 1;
            }

            device1Found = device1.Name.IndexOfAny(new char[] { '4', 'D', 'd' }) > 0;
            device2Found = device2.Name.IndexOfAny(new char[] { '4', 'D', 'd' }) > 0;
            if (device1Found && !device2Found)
            {
                return 1;
            }

            if (!device1Found && device2Found)
            {
                return -1;
            }
            
            // Compare failed so we don't know which one is first
            return 0;
        }

        /// <summary>
        /// Client-only symbols are dropped first. Properties of the main device, of its column
        /// devices and of struct-typed temperature parents are then renamed, redirected or
        /// dropped. Unmatched symbols keep the path already in args.
        /// </summary>
        internal void TranslateSymbol(TranslateSymbolEventArgs args)
        {
            if (args.SourceSymbol.AuditLevel == AuditLevel.ClientOnlyRO ||
                args.SourceSymbol.AuditLevel == AuditLevel.ClientOnlyRW)
            {
                args.TargetSymbolPath = string.Empty; // Ignore these properties
                return;
            }

            IDevice sourceMainDevice = GetSourceMainDevice(args.SourceSymbol);
            if (args.SourceSymbol.Parent == sourceMainDevice)
            {
                switch (args.SourceSymbol.Name)
                {
                    // Match column oven settings (UPC in sources)
                    case "Standby":
                    case "Brightness":
                    case "Contrast":
                    case "AnalyticalPump":
                    case "ReconditionPump":
                        args.TargetSymbolPath = string.Empty; // Don't transfer
                        break;
                    // Match display error
                    case "LeakAlarmOff":
                    case "ClearDisplayError":
                        // Both commands collapse onto the single MuteAlarm target.
                        args.TargetSymbolPath = MainDevice.Path + ".MuteAlarm";
                        break;
                    // Match column compartment settings (UPC in sources)
                    case "EquilibrationTime":
                    case "ReadyTempDelta":
                    case "TempCtrl":
                    case "Temperature":
                        {
                            // All prop attribute "Recorder"=>"EquilibrationTime" 
                            // will result in a match, not only OvenUPC as before.
                            // The equilibration time should always be transferred.
                            ISymbol mappedDevice = FindTargetDeviceByInternalName("0:CC");
                            args.TargetSymbolPath = mappedDevice == null ? string.Empty : mappedDevice.Path + "." + args.SourceSymbol.Name; // Properties are the same for everything, let's no exchange the name
                            break;
                        }
                    // Match cooling device settings (PCC in sources)
                    case "Cooler_EquilibrationTime":
                    case "Cooler_ReadyTempDelta":
                    case "Cooler_TempCtrl":
                    case "Cooler_Temperature":
                        {
                            ISymbol mappedDevice = FindTargetDeviceByInternalName("0:PCC");
                            // Strips the prefix, e.g. "Cooler_TempCtrl" becomes "<0:PCC
                            // path>.TempCtrl". Without a "0:PCC" unit, the property is dropped.
                            args.TargetSymbolPath = mappedDevice == null ? string.Empty : mappedDevice.Path + "." + args.SourceSymbol.Name.Substring("Cooler_".Length);
                            break;
                        }
                    // Match right valve settings (UPC in sources)
                    case "ValveRight":
                        {
                            // Valves are resolved on first use, not in the constructor.
                            CheckValveAssignmentsInitialized();
                            args.TargetSymbolPath = RightValveTargetDevice == null ? string.Empty : RightValveTargetDevice.Path + ".CurrentPosition";
                            break;
                        }
                    // Match left valve settings (UPC in sources)
                    case "ValveLeft":
                        {
                            CheckValveAssignmentsInitialized();
                            args.TargetSymbolPath = LeftValveTargetDevice == null ? string.Empty : LeftValveTargetDevice.Path + ".CurrentPosition";
                            break;
                        }
                }
            }
            else if (args.SourceSymbol.Parent.Type == SymbolType.Device)
            {
                ISymbol sourceDevice = args.SourceSymbol.Parent;
                if (sourceDevice.Parent == sourceMainDevice)
                {
                    // Only FormatChipCard on a column device is redirected; other column-device
                    // properties keep the incoming path. The target follows wherever
                    // GetTranslateTarget sent this column, e.g. a column mapped to "X" gets
                    // "X.FormatTag".
                    if (sourceDevice.Children.Any(c => c.Name.Equals("ActiveColumn", StringComparison.InvariantCulture)) && args.SourceSymbol.Name == "FormatChipCard") // Check that this is one of the TCC's column device
                    {
                        // Add the "FormatTag" command to each column, this can then be regulated in the "execute" section (oven redirects it correctly using the active device)
                        args.TargetSymbolPath = args.MappedTargetDevicePath + ".FormatTag";
                        return;
                    }
                }
            }
            else if (args.SourceSymbol.Parent.Type == SymbolType.Struct)
            {
                // Match limits of main column compartment tempererature
                if (args.SourceSymbol.Parent.Name.Equals("Temperature", StringComparison.InvariantCulture))
                {
                    switch (args.SourceSymbol.Name)
                    {
                        // There are no upper and lower limits in the main chromatographic oven. Remove them.   
                        case "LowerLimit":
                        case "UpperLimit":
                            args.TargetSymbolPath = string.Empty;
                            break;
                        // nominal is the value of the setpoint, which is our nominal
                        case "Nominal":
                            {
                                ISymbol mappedProperty = null;
                                ISymbol mappedDevice = FindTargetDeviceByInternalName("0:CC");
                                if (mappedDevice != null)
                                {
                                    mappedProperty = mappedDevice.Child("Temperature");
                                }

                                args.TargetSymbolPath = mappedProperty == null ? string.Empty : mappedProperty.Path + ".Nominal";
                                break;
                            }
                    }
                }

                // Match limits of cooling device
                if (args.SourceSymbol.Parent.Name.Equals("Cooler_Temperature", StringComparison.InvariantCulture))
                {
                    switch (args.SourceSymbol.Name)
                    {
                        case "LowerLimit":
                        case "UpperLimit":
                            args.TargetSymbolPath = string.Empty;
                            break;
                        // A cooler setpoint goes to the "0:PCC" unit's Temperature.Nominal. If
                        // that unit or its Temperature child is missing, the setpoint is dropped.
                        case "Nominal":
                            {
                                ISymbol mappedProperty = null;
                                ISymbol mappedDevice = FindTargetDeviceByInternalName("0:PCC");
                                if (mappedDevice != null)
                                {
                                    mappedProperty = mappedDevice.Child("Temperature");
                                }

                                args.TargetSymbolPath = mappedProperty == null ? string.Empty : mappedProperty.Path + ".Nominal";
                                break;
                            }
                    }
                }
            }
        }

        #endregion
    }
}
