/*
 * Registers a device wake-up startup task for the pump when the symbol supports one, and does this
 * once in the constructor. The task gets a callback that checks the stored flow devices each time
 * it is called, so their current state decides whether the task is active.
 */
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.StartupComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.Pump3x00.SmartXPlugIn
{
	internal class SmartStartupModule
	{
		/// <summary>
		/// Every task added by this class is filed under this fixed category.
		/// </summary>
		private const DeviceCategory Category = DeviceCategory.FluidHandling; // For now it can only be pump: category will not be a parameter 
		private readonly IStartupTaskCollection m_Tasks;
		private readonly ISymbol m_Symbol;
		private readonly IEnumerable<SmartStartupFlowDevice> m_FlowDevices;

		public SmartStartupModule(
			ISmartXPlugIn plugIn,
			ISymbol symbol,
			IEnumerable<SmartStartupFlowDevice> flowDevices)
		{
			var smartStartup = plugIn.SmartStartup;

			m_Tasks = smartStartup.Tasks;
			m_Symbol = symbol;
			m_FlowDevices = flowDevices;

			// Runs last because it reads m_Symbol and m_Tasks, which must already be set.
			CreateGeneralComponents();
		}

		private void CreateGeneralComponents()
		{
			if (DeviceWakeUpTask.CanUseTask(m_Symbol))
			{
				// The combined flags make the task apply at the device, method and sequence
				// levels.
				m_Tasks.Add(
					new DeviceWakeUpTask(m_Symbol, IsAnyFlowDeviceActive),
					Category,
					StartupScope.Device | StartupScope.Method | StartupScope.Sequence);
			}
		}

		/// <summary>
		/// This method will return true, if one flow device is active.
		/// </summary>
		private bool IsAnyFlowDeviceActive() => m_FlowDevices.Select(startup => startup.DeviceNode).Any(deviceNode => deviceNode.CanCreateSteps);
	}
}
