/*
 * Decides where each device of a source instrument method lands on the current main device during
 * method transfer, and collects editing actions for that transfer. GetTranslateTarget tries a
 * fixed cascade of matches and stops at the first that fills queryArgs: a DriverID child, the
 * source InternalName, a name prefixed by the source main device name, the parent's InternalName,
 * and last a plain name lookup for low audit levels. Internal-name matching can remap column and
 * pre-heater names between flow paths. It uses CheckForSourceFlowPathUsage and IsFlowPathUsed to
 * find the one flow path the source method uses.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;

using Resources = Mivotor.DDK.V2.VTCC.EditorPlugIn.Properties.Resources;


namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer
{
    using MethodTransfer = Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;

    internal class VanquishMethodTransfer: MethodTransferBase
    {
        #region Internal static members

        /// <summary>
        /// Returns true only for an exact, case-sensitive match with the one driver id below; null
        /// or any other id gives false.
        /// </summary>
        internal static bool ResponsibleFor(string sourceDriverId)
        {
            bool matching = false;

            if (sourceDriverId == "Brimerel.Vanquish.TCC")
            {
                matching = true;
            }
            return matching;
        }
        /// <summary>
        /// Substrings of an internal name that mark pre-heaters, pre-heater channels, valves and
        /// columns. Only names containing one of them are offered candidate targets or flow path
        /// remapping.
        /// </summary>
        private readonly string[] internalNameFragments = new string[] { ":PREH", ":sPREH", "Valve", ":Col." };
        #endregion

        #region Constructor / destructor

        internal VanquishMethodTransfer(ISymbol mainDevice): base(mainDevice)
        {
        }

        #endregion

        #region Internal members

        /// <summary>
        /// Fills queryArgs for one source device rather than returning a result. Each successful
        /// step returns at once, so earlier matches take priority over later ones; if nothing
        /// matches, queryArgs keeps the values the caller gave it.
        /// </summary>
        internal void GetTranslateTarget(MethodTransfer.QueryTargetDeviceEventArgs queryArgs)
        {
            //  Translate, if device has new technical naming scheme
            //
            if (queryArgs.SourceDevice.Children.Any(symbol => symbol.Name.Equals("DriverID", StringComparison.InvariantCulture)))
            {
                // A source carrying a DriverID child is mapped as a whole onto the main device.
                queryArgs.MatchLevel = MethodTransfer.ModuleMatchLevel.DeviceTypeMatches;
                queryArgs.DefaultTargetDevicePath = MainDevice.Path;
                return;
            }


            // Only a non-empty InternalName string property is used; if that match yields no
            // candidates, the name-based steps below still run.
            IStringProperty internalName = queryArgs.SourceDevice.Children.FirstOrDefault(symbol => symbol is IStringProperty && symbol.Name.Equals("InternalName", StringComparison.InvariantCulture)) as IStringProperty;

            if (internalName != null && !String.IsNullOrEmpty(internalName.Value))
            {
                if (GetTranslateTargetByInternalName(queryArgs, internalName.Value))
                {
                    return;
                }
            }

            IDevice mainDeviceSource = GetSourceMainDevice(queryArgs.SourceDevice);

            // The source name must start with, but not equal, the main device name, so a non-empty
            // suffix is left for GetTranslateTargetByMainDeviceName.
            if (!queryArgs.SourceDevice.Name.Equals(mainDeviceSource.Name, StringComparison.InvariantCulture) && queryArgs.SourceDevice.Name.StartsWith(mainDeviceSource.Name, StringComparison.InvariantCulture))
            {
                if (GetTranslateTargetByMainDeviceName(queryArgs, mainDeviceSource.Name))
                {
                    return;
                }
            }

            // A sub-device whose parent is a device other than the source main device is matched
            // through the parent's InternalName.
            IDevice parentDevice = queryArgs.SourceDevice.Parent as IDevice;

            if (parentDevice != null && !parentDevice.Path.Equals(mainDeviceSource.Path, StringComparison.InvariantCulture))
            {
                internalName = (parentDevice.Children.FirstOrDefault(symbol => symbol is IStringProperty && symbol.Name.Equals("InternalName", StringComparison.InvariantCulture))) as IStringProperty;

                if (internalName != null && !String.IsNullOrEmpty(internalName.Value))
                {
                    if (GetTranslateTargetByInternalNameSubDev(queryArgs, parentDevice.Name, internalName.Value))
                    {
                        return;
                    }
                }
            }

            if (queryArgs.SourceDevice.AuditLevel <= AuditLevel.Identity)
            {
                // symbol of source device has been audited "Moderately",
                // try to match symbol paths independent from a device
                //
                var matchSymbol = FindTargetDeviceByName(queryArgs.SourceDevice.Name);

                if (matchSymbol != null)
                {
                    queryArgs.MatchLevel = MethodTransfer.ModuleMatchLevel.DeviceTypeMatches;
                    queryArgs.DefaultTargetDevicePath = matchSymbol.Path;
                }
            }
        }

        /// <summary>
        /// Returns true only when at least one candidate path was collected; a default path alone
        /// is not enough. Candidates are gathered for each fragment contained in the source name,
        /// so a name containing two fragments adds candidates for both.
        /// </summary>
        private bool GetTranslateTargetByInternalName(MethodTransfer.QueryTargetDeviceEventArgs queryArgs, string internalNameOfSource)
        {
            // 1) fill matching targets with possible translate targets

            foreach (string fragment in internalNameFragments.Where(f => internalNameOfSource.IndexOf(f, StringComparison.InvariantCulture) >= 0))
            {
                foreach (var symbol in FindAllTargetsByFragment(fragment))
                {
                    // Valve candidates are kept only if their CurrentPosition discrete values
                    // agree with those of the source valve.
                    if (internalNameOfSource.EndsWith("Valve", StringComparison.InvariantCulture))
                    {
                        if (CheckForCompatibleValve(queryArgs, symbol))
                        {
                            queryArgs.MatchingTargetDevicePaths.Add(symbol.Path);
                        }
                    }
                    else
                    {
                        queryArgs.MatchingTargetDevicePaths.Add(symbol.Path);
                    }
                }
            }

            // 2) set default target path if possible
            IDevice translateTarget = TargetDeviceByInternalNameWithFlowPathMapping(queryArgs, internalNameOfSource);

            // The default target is set even when its valve positions differ; the mismatch only
            // becomes a warning for the user.
            if (translateTarget != null)
            {
                queryArgs.DefaultTargetDevicePath = translateTarget.Path;

                if (internalNameOfSource.EndsWith("Valve", StringComparison.InvariantCulture))
                {
                    if (!CheckForCompatibleValve(queryArgs, translateTarget))
                    {
                        queryArgs.IncompatibilityWarning = Resources.IncompatibilityValveType;
                    }
                }
            }

            // 3) if matching targets exist, return with new device type match level
            if (queryArgs.MatchingTargetDevicePaths.Count > 0)
            {
                // With candidates but no mapped default, the default path is cleared so the choice
                // is left among the candidates.
                if (translateTarget == null)
                {
                    queryArgs.DefaultTargetDevicePath = String.Empty;
                }
                queryArgs.MatchLevel = MethodTransfer.ModuleMatchLevel.DeviceTypeMatches;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the source main device name prefix with the target main device name. For source
        /// main device "SrcTCC" and source device "SrcTCC_Valve", the suffix "_Valve" gives the
        /// lookup name "MyTCC_Valve" when the target main device is "MyTCC".
        /// </summary>
        private bool GetTranslateTargetByMainDeviceName(MethodTransfer.QueryTargetDeviceEventArgs queryArgs, string mainDeviceNameOfSource)
        {
            string sourceSuffix = queryArgs.SourceDevice.Name.Substring(mainDeviceNameOfSource.Length);

            ISymbol translateTarget = FindDeviceByName(MainDevice.Name + sourceSuffix, MainDevice);

            if (translateTarget != null)
            {
                queryArgs.MatchLevel = MethodTransfer.ModuleMatchLevel.DeviceTypeMatches;
                queryArgs.DefaultTargetDevicePath = translateTarget.Path;
                return true;
            }
            return false;
        }

        private bool GetTranslateTargetByInternalNameSubDev(MethodTransfer.QueryTargetDeviceEventArgs queryArgs, string deviceNameOfSourceParent, string internalNameOfSourceParent)
        {
            ISymbol translateTargetParent;

            // Without a target parent path the parent is found by internal name, with flow path
            // remapping. Otherwise the path is cut after the main device name plus one separator
            // character, and the rest is searched by name.
            if (String.IsNullOrEmpty(queryArgs.TargetParentDevicePath))
            {
                translateTargetParent = TargetDeviceByInternalNameWithFlowPathMapping(queryArgs, internalNameOfSourceParent);
            }
            else
            {
                translateTargetParent = FindDeviceByName(queryArgs.TargetParentDevicePath.Substring(MainDevice.Name.Length + 1), MainDevice);
            }

            if (null == translateTargetParent)
            {
                return false;
            }

            // Only a sub-device name beginning with its parent's name is mapped. The suffix is then
            // reattached to the target parent's name.
            if (!queryArgs.SourceDevice.Name.StartsWith(deviceNameOfSourceParent, StringComparison.InvariantCulture))
            {
                return false;
            }
            string sourceParentSuffix = queryArgs.SourceDevice.Name.Substring(deviceNameOfSourceParent.Length);

            // The sub-device is searched below the target parent only: source parent "ColA" with
            // sub-device "ColA_Temp" and target parent "Col2" looks for "Col2_Temp".
            var translateTargetSub = FindDeviceByName(translateTargetParent.Name + sourceParentSuffix, translateTargetParent);
            if (translateTargetSub != null)
            {
                queryArgs.MatchLevel = MethodTransfer.ModuleMatchLevel.DeviceTypeMatches;
                queryArgs.DefaultTargetDevicePath = translateTargetSub.Path;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both devices must have a CurrentPosition numeric property; if either lacks it, the
        /// valves count as incompatible.
        /// </summary>
        private bool CheckForCompatibleValve(MethodTransfer.QueryTargetDeviceEventArgs queryArgs, ISymbol targetValveDevice)
        {
            INumericProperty positionSource = queryArgs.SourceDevice.Children.FirstOrDefault(symbol => symbol is INumericProperty && symbol.Name.Equals(SymbolName.CurrentPosition, StringComparison.InvariantCulture)) as INumericProperty;
            INumericProperty positionTarget = targetValveDevice.Children.FirstOrDefault(symbol => symbol is INumericProperty && symbol.Name.Equals(SymbolName.CurrentPosition, StringComparison.InvariantCulture)) as INumericProperty;

            if (positionSource != null && positionTarget != null)
            {
                if (DiscreteValuesEquals(positionSource, positionTarget))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the discrete value sets of two properties, where null or empty on both sides
        /// counts as equal. Otherwise the counts must match and each reference value must be found
        /// in the compared set. Its name must be equal when the reference value is named, while an
        /// unnamed reference value accepts any name. Example: reference {1:"A", 2:"B"} against
        /// {1:"A", 2:"C"} fails on value 2.
        /// </summary>
        private bool DiscreteValuesEquals(INumericProperty propRef, INumericProperty propCmp)
        {
            if (propRef.DataType.DiscreteValues != null && propRef.DataType.DiscreteValues.Count > 0)
            {
                if (propCmp.DataType.DiscreteValues != null && propCmp.DataType.DiscreteValues.Count == propRef.DataType.DiscreteValues.Count)
                {
                    foreach (var value in propRef.DataType.DiscreteValues)
                    {
                        var valueCompare = propCmp.DataType.DiscreteValues.Find(value.Value);

                        if (valueCompare == null)
                        {
                            return false;
                        }

                        if (value.Name != null)
                        {
                            if (valueCompare.Name == null)
                            {
                                return false;
                            }
                            if (!value.Name.Equals(valueCompare.Name, StringComparison.InvariantCulture))
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (propCmp.DataType.DiscreteValues != null && propCmp.DataType.DiscreteValues.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Remaps the internal name only when SingleFlowPath is non-negative, the name contains a
        /// fragment after its first character, and the source method uses exactly one flow path.
        /// Otherwise the name is searched unchanged. A remapped name that comes back empty yields
        /// null instead of falling back to the original name.
        /// </summary>
        private IDevice TargetDeviceByInternalNameWithFlowPathMapping(MethodTransfer.QueryTargetDeviceEventArgs queryArgs, string internalName)
        {
            if (SingleFlowPath >= 0 && internalNameFragments.Any(f => internalName.IndexOf(f, StringComparison.InvariantCulture) > 0))
            {
                int sourceSingleFlowPath = CheckForSourceFlowPathUsage(queryArgs);

                if (sourceSingleFlowPath >= 0)
                {
                    var mappedInternalName = MappedInternalName(internalName, sourceSingleFlowPath);

                    if (!String.IsNullOrEmpty(mappedInternalName))
                    {
                        return FindDeviceByInternalName(MainDevice, mappedInternalName);
                    }
                    return null;
                }
            }
            return FindDeviceByInternalName(MainDevice, internalName);
        }

        /// <summary>
        /// Returns the index of the single flow path the source method uses, or -1 if none or more
        /// than one is used; the loop stops at the second used path. Example: used paths {1} give
        /// 1; {0, 2} give usedSingleFlowPath 0 and finalFlowPathToCheck 2, hence -1.
        /// </summary>
        private int CheckForSourceFlowPathUsage(MethodTransfer.QueryTargetDeviceEventArgs queryArgs)
        {
            IDevice mainDeviceSource = GetSourceMainDevice(queryArgs.SourceDevice);

            int usedSingleFlowPath = -1;    // -1 = not used || used more than one..
            int finalFlowPathToCheck = -1;
            for (int flowPath = 0; flowPath < GetNoFlowPath(mainDeviceSource); flowPath++)
            {
                if (IsFlowPathUsed(mainDeviceSource, flowPath, queryArgs.EditMethod))
                {
                    if (usedSingleFlowPath < 0)
                    {
                        usedSingleFlowPath = flowPath;
                        finalFlowPathToCheck = flowPath;
                    }
                    else
                    {
                        finalFlowPathToCheck = flowPath;
                        break;
                    }
                }
            }
            if (usedSingleFlowPath < 0 || finalFlowPathToCheck < 0 || usedSingleFlowPath != finalFlowPathToCheck)
            {
                return -1;
            }
            return usedSingleFlowPath;
        }

        /// <summary>
        /// Checks the upper column, lower column, pre-heater and pre-heater channel of the flow
        /// path in that order, returning at the first sign of use. With no method, the mere
        /// presence of any of these devices counts as use. With a method, a column counts when its
        /// ActiveColumn maximum is above zero.
        /// </summary>
        protected static bool IsFlowPathUsed(IDevice mainDevice, int flowPath, Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.IEditMethod method)
        {
            IDevice column = FindDeviceByInternalName(mainDevice, InternalNameOfUpperColumn(flowPath));
            if (column != null)
            {
                if (method == null)
                {
                    return true;
                }
                INumericProperty columnPosition = column.Child(SymbolName.ActiveColumn) as INumericProperty;

                double? activePosition = method.Queries.GetMaxValue(columnPosition);

                if (activePosition.HasValue && activePosition.Value > 0)
                {
                    return true;
                }
            }

            column = FindDeviceByInternalName(mainDevice, InternalNameOfLowerColumn(flowPath));
            if (column != null)
            {
                if (method == null)
                {
                    return true;
                }
                INumericProperty columnPosition = column.Child(SymbolName.ActiveColumn) as INumericProperty;

                double? activePosition = method.Queries.GetMaxValue(columnPosition);

                if (activePosition.HasValue && activePosition.Value > 0)
                {
                    return true;
                }
            }

            IDevice preHeater = FindDeviceByInternalName(mainDevice, InternalNameOfPreHeater(flowPath));
            // A pre-heater counts as used when the method's maximum of TempCtrl, or failing that
            // of Temperature.Nominal, is above zero.
            if (preHeater != null)
            {
                if (method == null)
                {
                    return true;
                }

                // Evaluate nominal temp

                INumericProperty nominalTemp = preHeater.Child(TemperatureSymbolName.TempCtrl) as INumericProperty;

                double? activeTemp = method.Queries.GetMaxValue(nominalTemp);

                if (activeTemp.HasValue && activeTemp.Value > 0)
                {
                    return true;
                }

                // Evaluate actual temp (= pre heater in use but temp ctrl had no value!)

                INumericProperty actTemp = (preHeater.Child(TemperatureSymbolName.Temperature) as IStruct).Child("Nominal") as INumericProperty;

                activeTemp = method.Queries.GetMaxValue(actTemp);

                if (activeTemp.HasValue && activeTemp.Value > 0)
                {
                    return true;
                }
            }

            IDevice preHeaterChannel = FindDeviceByInternalName(mainDevice, InternalNameOfPreHeaterChannel(flowPath));
            if (preHeaterChannel != null)
            {
                if (method == null)
                {
                    return true;
                }

                // A pre-heater channel counts as used when the method has AcqOn in its initial or
                // its timed steps.
                ICommand acqCommand = preHeaterChannel.Child("AcqOn") as ICommand;

                if (method.Queries.HasInitialSteps(acqCommand))
                {
                    return true;
                }
                if (method.Queries.HasTimedSteps(acqCommand))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Translates an internal name from the source flow path to SingleFlowPath. Example: with
        /// source flow path 0 and SingleFlowPath 1, the upper column name of flow path 0 becomes
        /// that of flow path 1. A column or pre-heater name belonging to any other flow path
        /// returns an empty string, and names without these markers return unchanged.
        /// </summary>
        private string MappedInternalName(string internalName, int singleUsedSourceFlowPath)
        {
            if (internalName.IndexOf(":Col.", StringComparison.InvariantCulture) > 0)
            {
                if (internalName.Equals(InternalNameOfUpperColumn(singleUsedSourceFlowPath)))
                {
                    return InternalNameOfUpperColumn(SingleFlowPath);
                }
                if (internalName.Equals(InternalNameOfLowerColumn(singleUsedSourceFlowPath)))
                {
                    return InternalNameOfLowerColumn(SingleFlowPath);
                }
                return String.Empty;
            }
            if (internalName.IndexOf(":PREH.", StringComparison.InvariantCulture) > 0)
            {
                if (internalName.Equals(InternalNameOfPreHeater(singleUsedSourceFlowPath)))
                {
                    return InternalNameOfPreHeater(SingleFlowPath);
                }
                return String.Empty;
            }
            if (internalName.IndexOf(":sPREH.", StringComparison.InvariantCulture) > 0)
            {
                if (internalName.Equals(InternalNameOfPreHeaterChannel(singleUsedSourceFlowPath)))
                {
                    return InternalNameOfPreHeaterChannel(SingleFlowPath);
                }
                return String.Empty;
            }

            return internalName;
        }

        #endregion Internal members

        #region Internal members for method editing

        /// <summary>
        /// Only adds pump device name actions, passing the source device, name mapping, edited
        /// method and stored action list straight through.
        /// </summary>
        internal void CollectActionsAndMessages(MethodTransfer.CollectActionsAndMessagesEventArgs args)
        {
            AddPumpDeviceNameActions(args.SourceDevice, args.DeviceNameMapping, args.EditMethod,args.StoredActions);
        }

        #endregion Internal members for method editing
    }
}
