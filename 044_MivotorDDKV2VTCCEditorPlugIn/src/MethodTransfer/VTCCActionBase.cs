/*
 * Defines transfer actions that edit the first time step of the DriverQuarantinedStartup stage,
 * each run through Execute with the editor component and a MethodTransferBase that looks up target
 * devices by internal name. AddTemperatureModeAction sets the mode and fan speed of the "0:CC"
 * device. SetTemperatureAction switches temperature control for one named device and sets or
 * removes its nominal temperature. Both reuse the last existing step for a property, or create and
 * append one, and return false before changing anything when a target property or that time step
 * is missing.
 */
using System;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer
{
	/// <summary>
	/// Subclasses report through Execute whether the action could be applied to the target method.
	/// </summary>
	internal abstract class VTCCActionBase
	{
		internal abstract bool Execute(IEditorComponent component, MethodTransferBase transferModule);

		internal VTCCActionBase(string sourceDriverID)
		{
			SourceDriverID = sourceDriverID;
		}

		public string SourceDriverID { get; private set; }
	}

	internal class AddTemperatureModeAction : VTCCActionBase, IMethodTransferAction
	{
		internal AddTemperatureModeAction(string sourceDriverId) : base(sourceDriverId)
		{
		}

		public string Description
		{
			// The text is chosen by whether UltimateACCTransfer.ResponsibleFor accepts the stored
			// source driver ID, not by the module later passed to Execute.
			get { return UltimateACCTransfer.ResponsibleFor(SourceDriverID) ? Properties.Resources.TranslationActionAddModeStillAir : Properties.Resources.TranslationActionAddModeForcedAir; }
		}

		internal override bool Execute(IEditorComponent component, MethodTransferBase transferModule)
		{
			// The mode value depends on the module's type: 0 for UltimateACCTransfer, 1 for any
			// other module.
			bool ultimatePump = (transferModule is UltimateACCTransfer);

			// FindDeviceByInternalName checks only direct children of the main device, so a "0:CC"
			// nested deeper yields null and the action returns false.
			var targetColumnTemperatureModeProp = transferModule.FindTargetDeviceByInternalName("0:CC")?.Child("Mode") as Mivotor.Chromeleon.DDK.V2.Symbols.Client.INumericProperty;
			var targetColumnTemperatureFanProp = transferModule.FindTargetDeviceByInternalName("0:CC")?.Child("FanSpeed") as Mivotor.Chromeleon.DDK.V2.Symbols.Client.INumericProperty;
			if (targetColumnTemperatureModeProp == null || targetColumnTemperatureFanProp == null)
			{
				return false;
			}
			var firstStage = component.EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.DriverQuarantinedStartup, false);
			if (firstStage == null)
			{
				return false;
			}
			// LastOrDefault takes the last step for this property in the time step, so only that
			// step gets the new value and any earlier duplicate keeps its old one.
			IPropertyStep columnTemperatureSymbolMode = firstStage.SymbolSteps.LastOrDefault((s) => s.Symbol.Path.Equals(targetColumnTemperatureModeProp.Path, StringComparison.InvariantCulture)) as IPropertyStep;
			if (columnTemperatureSymbolMode == null)
			{
				columnTemperatureSymbolMode = component.CreateStep(targetColumnTemperatureModeProp) as IPropertyStep;
				((Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue)columnTemperatureSymbolMode.SymbolValue).Value = ultimatePump ? 0 : 1;
				firstStage.SymbolSteps.Add(columnTemperatureSymbolMode);
			}
			else
				((Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue)columnTemperatureSymbolMode.SymbolValue).Value = ultimatePump ? 0 : 1;

			IPropertyStep columnTemperatureSymbolFan = firstStage.SymbolSteps.LastOrDefault((s) => s.Symbol.Path.Equals(targetColumnTemperatureFanProp.Path, StringComparison.InvariantCulture)) as IPropertyStep;
			if (columnTemperatureSymbolFan == null)
			{
				columnTemperatureSymbolFan = component.CreateStep(targetColumnTemperatureFanProp) as IPropertyStep;
				((Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue)columnTemperatureSymbolFan.SymbolValue).Value = 5;
				firstStage.SymbolSteps.Add(columnTemperatureSymbolFan);
			}
			else
				((Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue)columnTemperatureSymbolFan.SymbolValue).Value = 5;

			return true;
		}
	}

	internal class SetTemperatureAction : VTCCActionBase, IMethodTransferAction
	{
		protected readonly string m_InternalName;
		/// <summary>
		/// Set only by the constructors: false means switch control off, true means switch it on
		/// and write m_TemperatureValue.
		/// </summary>
		protected readonly bool m_SetTemperature;
		protected readonly double m_TemperatureValue;

		/// <summary>
		/// Disabling form: the temperature value is left at 0 and never written.
		/// </summary>
		internal SetTemperatureAction(string sourceDriverId, string internalName) : base(sourceDriverId)
		{
			m_InternalName = internalName;
			m_SetTemperature = false;
			m_TemperatureValue = 0;
		}

		internal SetTemperatureAction(string sourceDriverId, string internalName, double temperature) : base(sourceDriverId)
		{
			m_InternalName = internalName;
			m_SetTemperature = true;
			m_TemperatureValue = temperature;
		}

		public string Description
		{
			get { return string.Empty; }
		}

		internal override bool Execute(IEditorComponent component, MethodTransferBase transferModule)
		{
			var targetPreHeaterTemperature = transferModule.FindTargetDeviceByInternalName(m_InternalName);
			var temperatureCtrlProp = targetPreHeaterTemperature?.Child("TempCtrl") as Mivotor.Chromeleon.DDK.V2.Symbols.Client.INumericProperty;
			// Nominal is looked up under the Temperature struct; if the device, TempCtrl,
			// Temperature or Nominal is missing, the null-conditional chain ends in null and
			// Execute returns false.
			var targetPreHeaterTemperatureProp = targetPreHeaterTemperature?.Child("Temperature") as Mivotor.Chromeleon.DDK.V2.Symbols.Client.IStruct;
			var targetPreHeaterTemperatureNominalProp = targetPreHeaterTemperatureProp?.Child("Nominal") as Mivotor.Chromeleon.DDK.V2.Symbols.Client.INumericProperty;
			if (targetPreHeaterTemperatureNominalProp == null || temperatureCtrlProp == null)
			{
				return false;
			}
			var firstStage = component.EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.DriverQuarantinedStartup, false);
			if (firstStage == null)
			{
				return false;
			}
			IPropertyStep symbolCtrl = firstStage.SymbolSteps.LastOrDefault((s) => s.Symbol.Path.Equals(temperatureCtrlProp.Path, StringComparison.InvariantCulture)) as IPropertyStep;
			if (symbolCtrl == null)
			{
				symbolCtrl = component.CreateStep(temperatureCtrlProp) as IPropertyStep;
				((Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue)symbolCtrl.SymbolValue).Value = m_SetTemperature ? 1 : 0;
				firstStage.SymbolSteps.Add(symbolCtrl);
			}
			else
				((Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue)symbolCtrl.SymbolValue).Value = m_SetTemperature ? 1 : 0;

			IPropertyStep symbol = firstStage.SymbolSteps.LastOrDefault((s) => s.Symbol.Path.Equals(targetPreHeaterTemperatureNominalProp.Path, StringComparison.InvariantCulture)) as IPropertyStep;

			// With control enabled, the nominal step is created or overwritten. With it disabled,
			// no nominal value is written.
			if (m_SetTemperature)
			{
				if (symbol == null)
				{
					symbol = component.CreateStep(targetPreHeaterTemperatureNominalProp) as IPropertyStep;
					((Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue)symbol.SymbolValue).Value = m_TemperatureValue;
					firstStage.SymbolSteps.Add(symbol);
				}
				else
					((Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue)symbol.SymbolValue).Value = m_TemperatureValue;
			}
			else if (symbol != null)
			{
				// Only the last matching nominal step is removed; any earlier step for the same
				// property stays.
				symbol.Remove();
			}

			return true;
		}
	}
}
