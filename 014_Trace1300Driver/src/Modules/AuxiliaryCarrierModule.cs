/*
 * Models one auxiliary carrier gas line of the GC and exposes it as driver properties. Init builds
 * everything: identification properties, then timed-event pressure and flow symbols that are
 * handed to the timed events module. An enhanced module also gets a CarrierModeModule with
 * pressure and flow ramp children, a FlowMode switch and constraints that keep them exclusive; a
 * basic module gets a plain pressure on/off switch and setpoint instead. Later lifecycle calls
 * (checks, method parameters, connect, property updates, demo cache) do their own work and then
 * forward to whichever ramp children exist. FlowMode and the carrier-mode method parameter are
 * kept in step in both directions. Init has to run first, because until then m_CarrierModeModule
 * and m_FlowMode are null and every forwarding step is skipped.
 */
using System;
using System.Collections.Generic;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using CmHelpers;
using ConstraintController = CmHelpers.ConstraintController;
using Defines = GcUtils.Defines;
using GcUtils.Modules;
using Mivotor.Chromeleon.Symbols;
using IProperty = Mivotor.Chromeleon.Symbols.IProperty;

namespace Trace1300.Driver.Modules
{
	internal class AuxiliaryCarrierModule : TraceModule
	{
		#region Private Members

		/// <summary>
		/// When null, ModuleIndex is -1, IsPrimary is false and Init creates no module-specific
		/// properties.
		/// </summary>
		private readonly Trace1300Utils.AuxModuleConfig m_AuxModuleCfg;
		/// <summary>
		/// Line selects which of the three carrier lines (0 to 2) this module drives and reads
		/// status for.
		/// </summary>
		private readonly Trace1300Utils.AuxCarrierConfig m_AuxCarrierConfig;
		/// <summary>
		/// Receives the timed pressure and flow symbols created in Init.
		/// </summary>
		private readonly TimedEventsMethodModule m_TimedEventsMethodModule;

		/// <summary>
		/// Created only for enhanced modules; every forwarding method checks it for null.
		/// </summary>
		private CarrierModeModule m_CarrierModeModule;
		/// <summary>
		/// Created only for enhanced modules, with integer range 0 to 1, mapped to AuxFlowMode.
		/// </summary>
		private IIntProperty m_FlowMode;

		/// <summary>
		/// Registered as a dynamic parameter; UpdateProperties reads its received value to set
		/// m_FlowMode.
		/// </summary>
		private MethodParameters.AuxCarrierMethod_CarrierMode m_CurrentCarrierMode;

		private readonly GcMain m_GcMain;
		#endregion

		#region Constructors
		internal AuxiliaryCarrierModule(Trace1300Utils.AuxModuleConfig auxCfg, Trace1300Utils.Trace1300Config gcCfg, Trace1300Utils.AuxCarrierConfig auxCarrierCfg, TimedEventsMethodModule eventsModule, GcMain main)
			: base(auxCarrierCfg, gcCfg, PropertyHelpText.HID_AuxCarrierModule)
		{
			m_AuxModuleCfg = auxCfg;
			m_AuxCarrierConfig = auxCarrierCfg;
			m_TimedEventsMethodModule = eventsModule;
			m_GcMain = main;
		}
		#endregion

		#region Overrides of ModuleBase

		public override void OnNewGcStatus(GcStatus update)
		{		
			WaitCondition notReadyCause = default(WaitCondition);
			if (update != null && update.IsGcStateValid && m_AuxCarrierConfig != null)
			{
				switch (m_AuxCarrierConfig.Line)
				{
					case 0:
						notReadyCause = (IsPrimary ? update.AuxCarrier1NotReadyCause : update.AuxCarrier4NotReadyCause);
						break;
					case 1:
						notReadyCause = (IsPrimary ? update.AuxCarrier2NotReadyCause : update.AuxCarrier5NotReadyCause);
						break;
					case 2:
						notReadyCause = (IsPrimary ? update.AuxCarrier3NotReadyCause : update.AuxCarrier6NotReadyCause);
						break;
					case -1:
					default:
						break;
				}
			}
			UpdateNotReadyCause(notReadyCause);

		}

		public override void Init(IDriverInfo driver, IDevice owner)
		{
			base.Init(driver, owner);
			if (m_AuxModuleCfg != null)
			{
				CreateSerialNumberProperty();
				CreateFirmwareVersionProperty();
				CreateNotReadyCauseProperty();
				CreateModuleTypeProperty();

				if (m_AuxCarrierConfig != null)
				{
					CreateGasTypeProperty(m_AuxCarrierConfig.Line);
					if (m_AuxCarrierConfig.PressureConfig != null)
					{
						// Timed pressure control starts Off, with its setpoint at the configured
						// lower limit. The first argument of SetAuxFlowPressureSymbols is true
						// only for module index 0, and the flow symbol slot is null here.
						IIntProperty timedCarrierCtrl = PropertyHelpers.CreateIntProperty(Ddk, DDKDevice, "TimedCarrierCtrl", PropertyHelpText.HID_TimedPressureCtrl, AuditLevel.OnlyMethodChange, typeof(Defines.OnOff), true);
						IDoubleProperty timedPressure = PropertyHelpers.CreateDoubleProperty(Ddk, DDKDevice, "TimedPressure", PropertyHelpText.HID_TimedPressure, AuditLevel.OnlyMethodChange, m_AuxCarrierConfig.PressureConfig.LowerLimit, m_AuxCarrierConfig.PressureConfig.UpperLimit, m_AuxCarrierConfig.PressureConfig.Digits, UnitConversionEx.PhysUnitLatin(m_AuxCarrierConfig.PressureConfig.UserDefinedUnit), true);
						if (timedCarrierCtrl != null && timedPressure != null)
						{
							timedCarrierCtrl.Update((int)Defines.OnOff.Off);
							timedPressure.Update(m_AuxCarrierConfig.PressureConfig.LowerLimit);
							m_TimedEventsMethodModule.SetAuxFlowPressureSymbols(ModuleIndex == 0, m_AuxCarrierConfig.Line, timedCarrierCtrl, null, timedPressure);
						}
					}
					if (m_AuxModuleCfg.Enhanced)
					{
						CreateVacuumCorrectionProperty(m_AuxCarrierConfig.Line);
						// The ramp modules are added as children, and their parameters are merged
						// into this module at the end of Init.
						m_CarrierModeModule = new CarrierModeModule(m_AuxCarrierConfig, DDKDevice, m_GcMain, m_AuxModuleCfg.Index);
						if (m_CarrierModeModule.PressureRampModule != null)
						{
							ChildModuleCollection.Add(m_CarrierModeModule.PressureRampModule);
						}
						if (m_CarrierModeModule.FlowRampModule != null)
						{
							ChildModuleCollection.Add(m_CarrierModeModule.FlowRampModule);
						}
						// Must run before the constraint controllers below, because they reference
						// m_FlowMode.
						CreateFlowModeProperty();
						if (m_AuxCarrierConfig.FlowConfig != null)
						{
							IDoubleProperty timedFlowProp = PropertyHelpers.CreateDoubleProperty(Ddk, DDKDevice, "TimedFlow", PropertyHelpText.HID_TimedFlow, AuditLevel.OnlyMethodChange, m_AuxCarrierConfig.FlowConfig.LowerLimit, m_AuxCarrierConfig.FlowConfig.UpperLimit, m_AuxCarrierConfig.FlowConfig.Digits, UnitConversionEx.PhysUnitLatin(m_AuxCarrierConfig.FlowConfig.UserDefinedUnit), true);
							if (timedFlowProp != null)
							{
								timedFlowProp.Update(m_AuxCarrierConfig.FlowConfig.LowerLimit);
								m_TimedEventsMethodModule.SetAuxFlowPressureSymbols(ModuleIndex == 0, m_AuxCarrierConfig.Line, null, timedFlowProp, null);
							}
						}

						// Constraints are built only when both ramps exist. A pressure ramp On
						// excludes a flow ramp On and excludes FlowMode FlowCtrl. A flow ramp On
						// excludes FlowMode PressureCtrl. Each nominal value is tied to the
						// opposite ramp's state and the flow mode. The last controller pairs
						// nominal pressure with nominal flow under the
						// ErrorAuxCarrierFlowAndPressurePresent message.
						if (m_CarrierModeModule.PressureRampModule != null && m_CarrierModeModule.FlowRampModule != null)
						{
						ConstraintController.IncompatiblePropertiesController pressureRampPropertyContr = new ConstraintController.IncompatiblePropertiesController(m_CarrierModeModule.PressureRampModule.Controller.CmProperty, Defines.OnOff.On,
							new KeyValuePair<IProperty, object>(m_CarrierModeModule.FlowRampModule.Controller.CmProperty, Defines.OnOff.On));
						ConstraintController.IncompatiblePropertiesController flowRampPropertyContr = new ConstraintController.IncompatiblePropertiesController(m_CarrierModeModule.FlowRampModule.Controller.CmProperty, Defines.OnOff.On,
							new KeyValuePair<IProperty, object>(m_FlowMode, AuxFlowMode.PressureCtrl));
						ConstraintController.IncompatiblePropertiesController pressureRampPropFlowModeCtrl = new ConstraintController.IncompatiblePropertiesController(m_CarrierModeModule.PressureRampModule.Controller.CmProperty, Defines.OnOff.On,
							new KeyValuePair<IProperty, object>(m_FlowMode, AuxFlowMode.FlowCtrl));
						ConstraintController.IncompatiblePropertiesController flowModeNominalConstraintFlow = new ConstraintController.IncompatiblePropertiesController(m_CarrierModeModule.FlowRampModule.NominalProperty.CmProperty, null,
							new KeyValuePair<IProperty, object>(m_CarrierModeModule.PressureRampModule.Controller.CmProperty, Defines.OnOff.On),
							new KeyValuePair<IProperty, object>(m_CarrierModeModule.FlowRampModule.Controller.CmProperty, Defines.OnOff.Off),
							new KeyValuePair<IProperty, object>(m_FlowMode, AuxFlowMode.PressureCtrl));
						ConstraintController.IncompatiblePropertiesController flowModeNominalConstraintPressure = new ConstraintController.IncompatiblePropertiesController(m_CarrierModeModule.PressureRampModule.NominalProperty.CmProperty, null,
							new KeyValuePair<IProperty, object>(m_CarrierModeModule.FlowRampModule.Controller.CmProperty, Defines.OnOff.On),
							new KeyValuePair<IProperty, object>(m_CarrierModeModule.PressureRampModule.Controller.CmProperty, Defines.OnOff.Off),
							new KeyValuePair<IProperty, object>(m_FlowMode, AuxFlowMode.FlowCtrl));
						ConstraintController.IncompatiblePropertiesController flowFlowPressureControlContr = new ConstraintController.IncompatiblePropertiesController(m_CarrierModeModule.PressureRampModule.NominalProperty.CmProperty, null,
							ErrorMessages.ErrorAuxCarrierFlowAndPressurePresent,
							new KeyValuePair<IProperty, object>(m_CarrierModeModule.FlowRampModule.NominalProperty.CmProperty, null));
						ConstraintControllers.Add(pressureRampPropertyContr);
						ConstraintControllers.Add(flowRampPropertyContr);
						ConstraintControllers.Add(pressureRampPropFlowModeCtrl);
						ConstraintControllers.Add(flowModeNominalConstraintFlow);
						ConstraintControllers.Add(flowModeNominalConstraintPressure);
						ConstraintControllers.Add(flowFlowPressureControlContr);
						}
					}
					else if (m_AuxCarrierConfig.PressureConfig != null)
					{
						var cmParameter = new AuxCarrier_PressureOn(ModuleIndex, m_AuxCarrierConfig.Line);
						var methodParameter = new AuxCarrierMethod_PressureOn(ModuleIndex, m_AuxCarrierConfig.Line);
						ExtendedProperties.IntegerPropertyEx onOffProp = CreateCtrlProperty("PressureCtrl", cmParameter, methodParameter);

						var setParam = new AuxCarrier_PressureSet(ModuleIndex, m_AuxCarrierConfig.Line, m_AuxCarrierConfig.PressureConfig.UserDefinedUnit);
						var setMethodParam = new AuxCarrierMethod_PressureSet(ModuleIndex, m_AuxCarrierConfig.Line, m_AuxCarrierConfig.PressureConfig.UserDefinedUnit);

						var actParam = new AuxCarrier_PressureAct(ModuleIndex, m_AuxCarrierConfig.Line, m_AuxCarrierConfig.PressureConfig.UserDefinedUnit);
						ExtendedProperties.StructEx pressureProp = CreateStructProperty("Pressure", setParam, setMethodParam, actParam, m_AuxCarrierConfig.PressureConfig);

						// Makes the on/off parameter the method controller of the pressure
						// setpoint. This is skipped if any of the pieces was not created.
						if (pressureProp != null && onOffProp != null && pressureProp.ExtendedSetProperty != null)
						{
							pressureProp.ExtendedSetProperty.MethodControllerParameter = onOffProp.MethodParameter as OnOffParam;
						}
					}
				}
			}
			// Runs on every path; these are no-ops unless the enhanced branch created
			// m_CarrierModeModule.
			GetDynamicParametersFromChildModules();
			GetStaticParametersFromChildModules();
			GetWriteableParametersFromChildModules();
		}

		private int ModuleIndex
		{
			get
			{
				// -1 marks a missing module config.
				if (m_AuxModuleCfg == null) { return -1; }
				return m_AuxModuleCfg.Index;
			}
		}

		#region Creation of customized properties
		private void CreateFirmwareVersionProperty()
		{
			if (Driver != null)
			{
				MethodParameters.AuxCarrier_FirmwareVersion param = new MethodParameters.AuxCarrier_FirmwareVersion(ModuleIndex);
				// Default value "Demo", maximum length 8.
				this.CreateStringProperty("FirmwareVersion", param, "Demo", 8, false, AuditLevel.OnlyMethodChange, false);
			}
		}

		private void CreateSerialNumberProperty()
		{
			if (Driver != null)
			{
				MethodParameters.AuxCarrier_SerialNumber param = new MethodParameters.AuxCarrier_SerialNumber(ModuleIndex);
				this.CreateStringProperty("SerialNo", param, "Demo123", 12, false, AuditLevel.OnlyMethodChange, false);
			}
		}

		private void CreateGasTypeProperty(int line)
		{
			Config_AuxCarrierGasType param = new Config_AuxCarrierGasType(ModuleIndex, line);
			// The enum is limited to the configured CarrierGases, with UsedCarrierGas as the
			// initial value.
			CreateEnumProperty<Defines.GasType>("CarrierGasType", param, m_AuxCarrierConfig.UsedCarrierGas, false, AuditLevel.OnlyMethodChange, m_AuxCarrierConfig.CarrierGases);
		}

		/// <summary>
		/// Numeric values 0 and 1 match the range of the FlowMode integer type and the test in
		/// CreateFlowModeParam.
		/// </summary>
		private enum AuxFlowMode
		{
			PressureCtrl,
			FlowCtrl
		}

		private void CreateFlowModeProperty()
		{
			ITypeInt flowModeType = Driver.DDK.CreateInt(0, 1);
			flowModeType.AddNamedValue("PressureCtrl", (int)AuxFlowMode.PressureCtrl);
			flowModeType.AddNamedValue("FlowCtrl", (int)AuxFlowMode.FlowCtrl);

			m_FlowMode = DDKDevice.CreateProperty("FlowMode", PropertyHelpText.HID_FlowMode, flowModeType);
			m_FlowMode.AuditLevel = AuditLevel.OnlyMethodChange;
			// Starts in pressure control, matching the Constant_pressure default in
			// CreateFlowModeParam.
			m_FlowMode.Update((int)AuxFlowMode.PressureCtrl);
			m_FlowMode.OnSetProperty += FlowModeOnSetProperty;

			// Uses m_AuxModuleCfg.Index directly; the enhanced path has already checked that
			// config for null.
			m_CurrentCarrierMode = new AuxCarrierMethod_CarrierMode(m_AuxModuleCfg.Index, m_AuxCarrierConfig.Line);
			DynamicParameters.Add(m_CurrentCarrierMode);
		}

		private void CreateVacuumCorrectionProperty(int line)
		{
			MethodParameters.AuxCarrierMethod_VacuumCompensation param = new MethodParameters.AuxCarrierMethod_VacuumCompensation(ModuleIndex, line);
			CreateEnumProperty<Defines.OnOff>("VacuumCorrection", param, Defines.OnOff.Off, true, AuditLevel.OnlyMethodChange);
		}

		private void CreateModuleTypeProperty()
		{
			if (Driver.DDK != null && DDKDevice != null)
			{
				// ForbidChange audit level; the value is fixed to "AuxCarrier".
				IStringProperty moduleType = PropertyHelpers.CreateStringProperty(Driver.DDK, DDKDevice, "CarrierType", PropertyHelpers.GetHelpTextForSymbol("ModuleType", PropertyHelpText.ResourceManager), AuditLevel.ForbidChange, 12, false);
				if (moduleType != null)
					moduleType.Update("AuxCarrier");
			}
		}
		#endregion

		/// <summary>
		/// Only the ramp children are checked; this module adds no runtime checks of its own.
		/// </summary>
		public override void ExecuteRunTimeChecks(IRunContext runContext)
		{
			if (m_CarrierModeModule != null)
			{
				if (m_CarrierModeModule.PressureRampModule != null)
				{
					m_CarrierModeModule.PressureRampModule.ExecuteRunTimeChecks(runContext);
				}
				if (m_CarrierModeModule.FlowRampModule != null)
				{
					m_CarrierModeModule.FlowRampModule.ExecuteRunTimeChecks(runContext);
				}
			}
		}

		public override void ExecuteSemanticCheck(IRunContext runContext)
		{
			if (m_CarrierModeModule != null)
			{
				if (m_CarrierModeModule.PressureRampModule != null)
				{
					m_CarrierModeModule.PressureRampModule.ExecuteSemanticCheck(runContext);
				}
				if (m_CarrierModeModule.FlowRampModule != null)
				{
					m_CarrierModeModule.FlowRampModule.ExecuteSemanticCheck(runContext);
				}
			}
		}

		/// <summary>
		/// Returns false when the base fails, without touching the ramps. Otherwise the ramp
		/// results are ANDed; with neither ramp present the result stays true. The flow-mode
		/// parameter is then appended unless one with the same GroupID, ParamID and Location is
		/// already in the list, and its absence does not change the result.
		/// </summary>
		public override bool GetMethodParameters(List<Trace1300.Driver.MethodParameters.IParam> methodParameters, TraceRunContext rc)
		{
			if (base.GetMethodParameters(methodParameters, rc))
			{
				bool retVal = true;
				if (m_CarrierModeModule != null)
				{
					if (m_CarrierModeModule.PressureRampModule != null)
					{
						retVal = m_CarrierModeModule.PressureRampModule.GetMethodParameters(methodParameters, rc);
					}
					if (m_CarrierModeModule.FlowRampModule != null)
					{
						// Short-circuits: if the pressure ramp returned false, the flow ramp is
						// not asked for parameters.
						retVal = retVal && m_CarrierModeModule.FlowRampModule.GetMethodParameters(methodParameters, rc);
					}

					MethodParameters.IParam flowModeUpdate = CreateFlowModeParam(rc.RunContext);
					if (flowModeUpdate != null)
					{
						if (!methodParameters.Exists(elem => elem.GroupID == flowModeUpdate.GroupID && elem.ParamID == flowModeUpdate.ParamID && elem.Location == flowModeUpdate.Location))
						{
							methodParameters.Add(flowModeUpdate);
						}
					}
				}
				return retVal;
			}
			return false;
		}

		public override bool Connect()
		{
			bool retVal = base.Connect();
			if (m_CarrierModeModule != null)
			{
				// Because of &&, the carrier-mode connect is skipped when the base connect failed;
				// Disconnect behaves the same way.
				retVal = retVal && m_CarrierModeModule.Connect();
			}
			return retVal;
		}

		public override bool Disconnect()
		{
			bool retVal = base.Disconnect();
			if (m_CarrierModeModule != null)
			{
				retVal = retVal && m_CarrierModeModule.Disconnect();
			}
			return retVal;
		}

		public override void UpdateProperties(IList<MethodParameters.IParam> parameters, UpdateSource source)
		{
			base.UpdateProperties(parameters, source);

			if (m_CarrierModeModule != null)
			{
				if (m_CarrierModeModule.PressureRampModule != null)
				{
					m_CarrierModeModule.PressureRampModule.UpdateProperties(parameters, source);
				}
				if (m_CarrierModeModule.FlowRampModule != null)
				{
					m_CarrierModeModule.FlowRampModule.UpdateProperties(parameters, source);
				}
			}

			if (m_FlowMode != null)
			{
				// Contains relies on the list's equality check against this exact parameter
				// object. Constant_pressure and Ready map to PressureCtrl, Constant_flow and
				// OpWarmUp map to FlowCtrl, and any other mode leaves FlowMode unchanged.
				if (parameters != null && parameters.Contains(m_CurrentCarrierMode) && m_CurrentCarrierMode.HasValue)
				{
					var carrierMode = m_CurrentCarrierMode.Value;
					switch (carrierMode)
					{
						case Defines.CarrierMode.Constant_pressure:
							m_FlowMode.Update((int)AuxFlowMode.PressureCtrl);
							break;
						case Defines.CarrierMode.Constant_flow:
						case Defines.CarrierMode.OpWarmUp:
							m_FlowMode.Update((int)AuxFlowMode.FlowCtrl);
							break;
						case Defines.CarrierMode.Ready:
							m_FlowMode.Update((int)AuxFlowMode.PressureCtrl);
							break;
					}
				}
			}
		}

		public override void PopulateParameterCacheforDemoMode(ParameterCache parameters)
		{
			base.PopulateParameterCacheforDemoMode(parameters);
			if (m_CarrierModeModule != null)
			{
				// Flow ramp first here, the reverse of the order used elsewhere.
				if (m_CarrierModeModule.FlowRampModule != null)
				{
					m_CarrierModeModule.FlowRampModule.PopulateParameterCacheforDemoMode(parameters);
				}
				if (m_CarrierModeModule.PressureRampModule != null)
				{
					m_CarrierModeModule.PressureRampModule.PopulateParameterCacheforDemoMode(parameters);
				}
			}
		}

		private void GetDynamicParametersFromChildModules()
		{
			if (m_CarrierModeModule != null)
			{
				if (m_CarrierModeModule.PressureRampModule != null)
				{
					if (m_CarrierModeModule.PressureRampModule.DynamicParameters != null)
					{
						DynamicParameters.AddRange(m_CarrierModeModule.PressureRampModule.DynamicParameters);
					}
				}

				if (m_CarrierModeModule.FlowRampModule != null)
				{
					if (m_CarrierModeModule.FlowRampModule.DynamicParameters != null)
					{
						DynamicParameters.AddRange(m_CarrierModeModule.FlowRampModule.DynamicParameters);
					}
				}
			}
		}

		private void GetStaticParametersFromChildModules()
		{
			if (m_CarrierModeModule != null)
			{
				if (m_CarrierModeModule.PressureRampModule != null)
				{
					if (m_CarrierModeModule.PressureRampModule.StaticParameters != null)
					{
						StaticParameters.AddRange(m_CarrierModeModule.PressureRampModule.StaticParameters);
					}
				}

				if (m_CarrierModeModule.FlowRampModule != null)
				{
					if (m_CarrierModeModule.FlowRampModule.StaticParameters != null)
					{
						StaticParameters.AddRange(m_CarrierModeModule.FlowRampModule.StaticParameters);
					}
				}
			}
		}

		private void GetWriteableParametersFromChildModules()
		{
			if (m_CarrierModeModule != null)
			{
				if (m_CarrierModeModule.PressureRampModule != null)
				{
					if (m_CarrierModeModule.PressureRampModule.WriteableParameters != null)
					{
						WriteableParameters.AddRange(m_CarrierModeModule.PressureRampModule.WriteableParameters);
					}
				}

				if (m_CarrierModeModule.FlowRampModule != null)
				{
					if (m_CarrierModeModule.FlowRampModule.WriteableParameters != null)
					{
						WriteableParameters.AddRange(m_CarrierModeModule.FlowRampModule.WriteableParameters);
					}
				}
			}
		}

		private bool IsPrimary
		{
			get { return m_AuxModuleCfg != null && m_AuxModuleCfg.Index == 0; }
		}
		#endregion


		/// <summary>
		/// Takes the first assignment step in the run context whose property is this same
		/// m_FlowMode instance and whose value is an integer. A value of 0 becomes
		/// Constant_pressure; 1, any other number or no value becomes Constant_flow. Returns null
		/// when no such step exists.
		/// </summary>
		private MethodParameters.IParam CreateFlowModeParam(IRunContext runContext)
		{
			var steps = PreflightHelper.GetPropertyAssignmentSteps(runContext, new List<IProperty> { m_FlowMode });
			if (steps != null)
			{
				foreach (IPropertyAssignmentStep stp in steps)
				{
					if (stp != null && object.ReferenceEquals(stp.Property, m_FlowMode))
					{
						IIntPropertyValue intval = stp.Value as IIntPropertyValue;
						if (intval != null)
						{
							int byModuleIndex = ModuleIndex;
							int byLine = m_AuxCarrierConfig.Line;
							Defines.CarrierMode flowMode;
							if (intval.Value.HasValue && 0 == intval.Value.Value)
							{
								flowMode = Defines.CarrierMode.Constant_pressure;
							}
							else
							{
								flowMode = Defines.CarrierMode.Constant_flow;
							}
							return new AuxCarrierMethod_CarrierMode(byModuleIndex, byLine, flowMode);
						}
					}
				}
			}
			return null;
		}

		private void FlowModeOnSetProperty(SetPropertyEventArgs args)
		{
			if (m_FlowMode != null)
			{
				// Echoes the requested value straight into the property, with no further device
				// action in this handler.
				m_FlowMode.Update(PropertyHelpers.GetIntFromSetPropertyEventArgs(args));
			}
		}
	}
}
