using System;
using System.Linq;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer
{
	/// <summary>
	/// Base class for all driver specific transfer modules.
	/// </summary>
	internal class MethodTransferBase
	{
		protected readonly IDevice MainDevice;
		protected readonly int SingleFlowPath;

		/// <summary>
		/// Constructs a new instance of the transfer module.
		/// </summary>
		/// <param name="mainDevice">Symbol of the target driver to which the transferred method shall be applied.
		/// Must be of type <see cref="IDevice"/>.</param>
		internal MethodTransferBase(ISymbol mainDevice)
		{
			// Must be an IDevice: the next line reads its children at once, so a null here throws
			// during construction.
			MainDevice = mainDevice as IDevice;
			// Needs MainDevice assigned first. It holds the only available flow path, or -1 when
			// none or more than one is present.
			SingleFlowPath = CheckForSingleFlowPath();
		}

		/// <summary>
		/// Finds and returns a target device by device name. Device searching starts from the main device to all children recursively.
		/// </summary>
		/// <param name="deviceName">The device name to search for</param>
		/// <returns>The target device, null if not found</returns>
		internal IDevice FindTargetDeviceByName(string deviceName)
		{
			// The main device is checked before its descendants. Matching is case-sensitive and
			// culture-invariant.
			return MainDevice.Name.Equals(deviceName, StringComparison.InvariantCulture) ? MainDevice : FindDeviceByName(deviceName, MainDevice);
		}

		internal IDevice FindDeviceByName(string deviceName, ISymbol parentDevice)
		{
			foreach (IDevice device in parentDevice.Children.OfType<IDevice>())
			{
				// Only Device and Assembly symbols are matched or descended into. The search is
				// depth-first and returns the first match, so a name found earlier in a sibling
				// branch wins.
				if (device.Type == SymbolType.Device || device.Type == SymbolType.Assembly)
				{
					if (device.Name.Equals(deviceName, StringComparison.InvariantCulture))
					{
						return device;
					}

					// search the childrens
					IDevice resultDevice = FindDeviceByName(deviceName, device);
					if (resultDevice != null)
					{
						return resultDevice;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Finds and returns a target device by internal name.
		/// </summary>
		/// <param name="internalName">The internal name to search for</param>
		/// <returns>The target device or null if no target device is found</returns>
		internal IDevice FindTargetDeviceByInternalName(string internalName)
		{
			return FindDeviceByInternalName(MainDevice, internalName);
		}

		/// <summary>
		/// Finds and returns a target device by given main device and internal name.
		/// </summary>
		/// <param name="mainDevice">The main device to search for</param>
		/// <param name="internalName">The internal name to search for</param>
		/// <returns>The target device or null if no target device is found</returns>
		internal static IDevice FindDeviceByInternalName(IDevice mainDevice, string internalName)
		{
			// Searches direct children only, not deeper levels. Children without a string
			// "InternalName" property are skipped.
			foreach (IDevice device in mainDevice.Children.OfType<IDevice>())
			{
				var internalPropertyBySymbol = device.Child("InternalName") as IStringProperty;
				if (internalPropertyBySymbol != null && internalPropertyBySymbol.Value.Equals(internalName, StringComparison.InvariantCulture))
				{
					return device;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds and returns all target devices where internal name contains the fragment.
		/// </summary>
		/// <param name="internalNameFragment">internal name fragment</param>
		/// <returns>Enumerable list of all found target devices.</returns>
		internal IEnumerable<IDevice> FindAllTargetsByFragment(string internalNameFragment)
		{
			// This is a lazy iterator, so the search runs on enumeration. It is a substring match
			// over direct children only.
			foreach (IDevice device in MainDevice.Children.OfType<IDevice>())
			{
				var internalPropertyBySymbol = device.Child("InternalName") as IStringProperty;
				if (internalPropertyBySymbol != null && internalPropertyBySymbol.Value.IndexOf(internalNameFragment, StringComparison.InvariantCulture) >= 0)
				{
					yield return device;
				}
			}
		}

		/// <summary>
		/// Returns the driver ID of the source device.
		/// </summary>
		/// <param name="sourceDevice">Source device symbol.</param>
		/// <returns>driver Id of the main driver. Returns null of the driver Id cannot be determined.</returns>
		internal string GetSourceDriverId(ISymbol sourceDevice)
		{
			IDevice driver = GetSourceMainDevice(sourceDevice);
			if (driver == null)
			{
				return null;
			}

			// DriverID is preferred. ModelNo is the fallback when no DriverID property exists.
			var driverIdProperty = driver.Child("DriverID") as IStringProperty;
			if (driverIdProperty != null)
			{
				return driverIdProperty.Value;
			}

			var modelNoProperty = driver.Child("ModelNo") as IStringProperty;
			if (modelNoProperty != null)
			{
				return modelNoProperty.Value;
			}

			return null;
		}

		/// <summary>
		/// Returns the main device
		/// </summary>
		/// <param name="sourceDevice"></param>
		/// <returns></returns>
		protected IDevice GetSourceMainDevice(ISymbol sourceDevice)
		{
			// Climbs while the parent is a struct or device, so the topmost such ancestor is
			// returned. The result is null if that ancestor is not an IDevice.
			if (sourceDevice.Parent is IStruct || sourceDevice.Parent is IDevice)
			{
				return GetSourceMainDevice(sourceDevice.Parent);
			}

			return sourceDevice as IDevice;
		}

		/// <summary>
		/// Checks all flow path containers for the availability of devices of it.
		/// </summary>
		/// <returns></returns>
		private int CheckForSingleFlowPath()
		{
			// This is the flow-path count (two per compartment), not the compartment count.
			int noOfPcc = GetNoFlowPath(MainDevice);
			int firstAvailableFlowPath = -1;
			int lastAvailableFlowPath = -1;

			for (int flowPath = 0; flowPath < noOfPcc; flowPath++)
			{
				// check if any device of the flow path is available in the current configuration
				if (IsFlowPathAvailable(MainDevice, flowPath))
				{
					if (firstAvailableFlowPath < 0)
					{
						firstAvailableFlowPath = flowPath;
						lastAvailableFlowPath = flowPath;
					}
					else
					{
						// A second available path already makes the result -1, so the rest need
						// not be scanned.
						lastAvailableFlowPath = flowPath;
						// more then one flow path found
						break;
					}
				}
			}

			// With one compartment where only "0:Col.R.U" exists, path 1 alone is available and 1
			// is returned.
			if (firstAvailableFlowPath < 0 || lastAvailableFlowPath < 0 || firstAvailableFlowPath != lastAvailableFlowPath)
			{
				// no or more flow paths
				return -1;
			}

			return firstAvailableFlowPath;
		}

		/// <summary>
		/// Count column compartments
		/// </summary>
		/// <param name="mainDevice"></param>
		/// <returns></returns>
		protected static int GetNoFlowPath(IDevice mainDevice)
		{
			int noOfPcc = 0;
			foreach (IDevice device in mainDevice.Children.OfType<IDevice>())
			{
				var internalPropertyBySymbol = device.Child("InternalName") as IStringProperty;
				// Any internal name containing ":CC" counts as a compartment.
				if (internalPropertyBySymbol != null && internalPropertyBySymbol.Value.IndexOf(":CC", StringComparison.InvariantCulture) >= 0)
				{
					noOfPcc++;
				}
			}
			// Two compartments give 4 flow paths (0..3).
			return noOfPcc * 2; // one CC has two each ones: R and L
		}

		/// <summary>
		/// Checks if one of the flow path devices are available.
		/// </summary>
		/// <param name="mainDevice"></param>
		/// <param name="flowPath"></param>
		/// <returns></returns>
		private static bool IsFlowPathAvailable(IDevice mainDevice, int flowPath)
		{
			{
				string columnInternalName = InternalNameOfUpperColumn(flowPath);
				if (FindDeviceByInternalName(mainDevice, columnInternalName) != null)
				{
					return true;
				}
			}
			{
				string columnInternalName = InternalNameOfLowerColumn(flowPath);
				if (FindDeviceByInternalName(mainDevice, columnInternalName) != null)
				{
					return true;
				}
			}
			{
				string heaterInternalNamePump = InternalNameOfPreHeater(flowPath);
				if (FindDeviceByInternalName(mainDevice, heaterInternalNamePump) != null)
				{
					return true;
				}
			}
			{
				string heaterChannelInternalName = InternalNameOfPreHeaterChannel(flowPath);
				if (FindDeviceByInternalName(mainDevice, heaterChannelInternalName) != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Get the device internal name for the upper column
		/// </summary>
		/// <param name="flowPath"></param>
		/// <returns></returns>
		protected static string InternalNameOfUpperColumn(int flowPath)
		{
			// The high bits select the compartment and the low bit the side (even L, odd R), e.g.
			// flowPath 3 gives "1:Col.R.U".
			return string.Format("{0}:Col.{1}.U", flowPath >> 1, (flowPath & 1) == 1 ? 'R' : 'L');
		}

		/// <summary>
		/// Get the device internal name for the lower column
		/// </summary>
		/// <param name="flowPath"></param>
		/// <returns></returns>
		protected static string InternalNameOfLowerColumn(int flowPath)
		{
			return string.Format("{0}:Col.{1}.D", flowPath >> 1, (flowPath & 1) == 1 ? 'R' : 'L');
		}

		/// <summary>
		/// Get the device internal name for pre-heater
		/// </summary>
		/// <param name="flowPath"></param>
		/// <returns></returns>
		protected static string InternalNameOfPreHeater(int flowPath)
		{
			// Preheaters use A/B instead of L/R, e.g. flowPath 2 gives "1:PREH.A".
			return string.Format("{0}:PREH.{1}", flowPath >> 1, (flowPath & 1) == 1 ? 'B' : 'A');
		}

		/// <summary>
		/// Get the device internal name for pre-heater channel
		/// </summary>
		/// <param name="flowPath"></param>
		/// <returns></returns>
		protected static string InternalNameOfPreHeaterChannel(int flowPath)
		{
			return string.Format("{0}:sPREH.{1}", flowPath >> 1, (flowPath & 1) == 1 ? 'B' : 'A');
		}

		internal void AddPumpDeviceNameActions(ISymbol sourceMainDevice, IDeviceNameMappingAccess mapping, IEditMethod editMethod, IMethodTransferActionCollection storedActions)
		{
			// get the top parent 
			ISymbol sourceParent = sourceMainDevice;
			// Pressure-source names may refer to devices anywhere in the source tree, so the
			// lookup starts at the root.
			while (sourceParent.Parent != null)
			{
				sourceParent = sourceParent.Parent;
			}

			// searching for pump devices
			foreach (IDevice sourceDevice in sourceMainDevice.Children.OfType<IDevice>())
			{
				// A device counts as a pump only if it has a string "SystemPressure" property.
				IStringProperty sourcePressureProp = sourceDevice.Child("SystemPressure") as IStringProperty;
				if (sourcePressureProp != null)
				{
					IDevice targetDevice = mapping.DefaultTargetDevice(sourceDevice.Path);
					IStringProperty targetPressureProp = targetDevice == null ? null : targetDevice.Child("SystemPressure") as IStringProperty;
					if (targetPressureProp != null)
					{
						// searching for an event step with the name of "SystemPressure" and the main device in the edit method that belong to the pump 
						foreach (IStage stage in editMethod.Stages)
						{
							foreach (ITimeStep timestep in stage.TimeSteps)
							{
								// Steps are matched by the source property path, since the edit
								// method still carries source symbols.
								foreach (ISymbolStep symbolStep in timestep.SymbolSteps.Where((s) => s.Symbol.Path.Equals(sourcePressureProp.Path, StringComparison.InvariantCulture)))
								{
									// The step value is the name of the device supplying the
									// pressure.
									string sourceSystemPressureChildDevice = (symbolStep as IPropertyStep).ValueExpression.ValueAsConstantString;
									ISymbol sourceChildDeviceProp = FindDeviceByName(sourceSystemPressureChildDevice, sourceParent);
									if (sourceChildDeviceProp != null)
									{
										IDevice targetChildDeviceProp = mapping.DefaultTargetDevice(sourceChildDeviceProp.Path);
										// An action is added only when the mapped target name
										// differs, so unchanged names produce no action. It is
										// placed at the same stage and time.
										if (targetChildDeviceProp != null && !sourceSystemPressureChildDevice.Equals(targetChildDeviceProp.Name, StringComparison.InvariantCulture))
										{
											// change driver name in rule
											storedActions.AddPropertyStepAction(stage.Name, timestep.Time, targetPressureProp, targetChildDeviceProp.Name, null);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
