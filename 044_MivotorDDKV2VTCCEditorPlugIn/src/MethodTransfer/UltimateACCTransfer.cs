using System;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer
{
    /// <summary>
    /// Maps ACC-3000 and ACC-3000T method settings onto the target column compartment. Devices or
    /// properties that end with an empty target path are left out of the transfer.
    /// </summary>
    internal class UltimateACCTransfer : MethodTransferBase
    {
        /// <summary>
        /// Ordinal, case-sensitive match on the two exact driver ids, so other spellings are not
        /// handled here.
        /// </summary>
        internal static bool ResponsibleFor(string sourceDriverId)
        {
            bool responsible = false;
            if (sourceDriverId == "ACC-3000" ||
                sourceDriverId == "ACC-3000T")
            {
                responsible = true;
            }
            return responsible;
        }

        internal UltimateACCTransfer(ISymbol mainDevice)
            : base(mainDevice)
        {
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first hit. The equilibration child maps
        /// fully to the main device, a module maps fully to "0:sCC", and anything at RestrictedROC
        /// or higher maps partially by name. If nothing matches, queryArgs is left unchanged.
        /// </summary>
        internal void GetTranslateTarget(QueryTargetDeviceEventArgs queryArgs)
        {
            // Checks if there is a loaded peripheral or BufferTray that uses EquilibrationTime and matches the source device.
            // In this case, the equilibration time of the source chromatographic oven is transferred to this device.
            IDevice bufferTray =
                GetSourceMainDevice(queryArgs.SourceDevice).Children.FirstOrDefault(d => d.Child("EquilibrationTime") != null) as IDevice;
            // Only the first child carrying EquilibrationTime counts, and its path must match
            // exactly.
            if (bufferTray != null && queryArgs.SourceDevice.Path.Equals(bufferTray.Path, StringComparison.InvariantCulture))
            {
                queryArgs.MatchLevel = ModuleMatchLevel.Full;
                queryArgs.DefaultTargetDevicePath = MainDevice.Path;
                return;
            }

            // Checks if the source device is the chromatographic oven.
            // In this case, look for the UPC, that's the only device that could get these properties.
            if (queryArgs.SourceDevice.Type == SymbolType.Module)
            {
                ISymbol mappedDevice = FindTargetDeviceByInternalName("0:sCC");
                if (mappedDevice != null)
                {
                    queryArgs.MatchLevel = ModuleMatchLevel.Full;
                    queryArgs.DefaultTargetDevicePath = mappedDevice.Path;
                    return;
                }
            }

            // If nothing found yet, also compare the names of the devices
            if (queryArgs.SourceDevice.AuditLevel >= AuditLevel.RestrictedROC)
            {
                // A name match is weaker than the lookups above, hence Partial rather than Full.
                ISymbol mappedDevice = FindDeviceByName(queryArgs.SourceDevice.Name, MainDevice);
                if (mappedDevice != null)
                {
                    queryArgs.MatchLevel = ModuleMatchLevel.Partial;
                    queryArgs.DefaultTargetDevicePath = mappedDevice.Path;
                    return;
                }
            }
        }

        /// <summary>
        /// An empty path drops the property. Symbols that no branch recognises keep whatever path
        /// args already carried.
        /// </summary>
        internal void TranslateSymbol(TranslateSymbolEventArgs args)
        {
            // Client-only symbols are never carried over, whatever their parent.
            if (args.SourceSymbol.AuditLevel == AuditLevel.ClientOnlyRO ||
                args.SourceSymbol.AuditLevel == AuditLevel.ClientOnlyRW)
            {
                args.TargetSymbolPath = string.Empty; // Ignore these properties
                return;
            }

            // Check if the source device provides the EquilibrationPeripheral interface
            IDevice bufferTray =
                GetSourceMainDevice(args.SourceSymbol).Children.FirstOrDefault(d => d.Child("EquilibrationTime") != null) as IDevice;

            // Reference comparison: only properties directly under the first child carrying
            // EquilibrationTime take this branch.
            if (args.SourceSymbol.Parent == bufferTray)
            {
                // - Properties of a peripheral or BufferTray that uses EquilibrationTime
                // If the ACC has these properties (it's an ACC 3000 or ACC), try to match. In all other chromatographic ovens (TCC or compatible), ignore.
                switch (args.SourceSymbol.Name)
                {
                    case "EquilibrationTime":
                    case "ReadyTempDelta":
                    case "TempCtrl":
                    case "Temperature":
                        {
                            ISymbol mappedDevice = FindTargetDeviceByInternalName("0:CC");
                            // Example: "Temperature" becomes "<0:CC path>.Temperature". Without a
                            // "0:CC" unit on the target, the property is dropped.
                            args.TargetSymbolPath = mappedDevice == null ? string.Empty : mappedDevice.Path + "." + args.SourceSymbol.Name; // Properties are the same for everything, let's no exchange the name
                            break;
                        }
                }
            }
            else if (args.SourceSymbol.Parent.Type == SymbolType.Struct)
            {
                // This block and the Signal block below are independent checks. Both test the
                // parent's name, so at most one of them assigns a path.
                if (args.SourceSymbol.Parent.Parent == bufferTray &&
                    args.SourceSymbol.Parent.Name.Equals("Temperature", StringComparison.InvariantCulture))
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

                                // Without the "0:CC" unit or its Temperature child, the nominal
                                // value is dropped rather than redirected.
                                args.TargetSymbolPath = mappedProperty == null ? string.Empty : mappedProperty.Path + ".Nominal";
                                break;
                            }
                    }
                }

                // Applies to a "Signal" child of any module, not only the equilibration child.
                if (args.SourceSymbol.Parent.Parent.Type == SymbolType.Module &&
                    args.SourceSymbol.Parent.Name.Equals("Signal", StringComparison.InvariantCulture))
                {
                    switch (args.SourceSymbol.Name)
                    {
                        // There are no limits for baseline noise and drift in the main chromatographic oven. Remove them.
                        case "LowerLimit":
                        case "UpperLimit":
                            args.TargetSymbolPath = string.Empty;
                            break;
                    }
                }
            }
        }
    }
}
