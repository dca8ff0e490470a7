/*
 * Turns a GC inlet's carrier flow or pressure program into instrument method commands for the
 * inlet at a configured location. Each of the two classes extends a base ramp module. The
 * constructor copies limit and rate settings from the inlet config. DoInit links the inner
 * module's properties to SSL- or PTV-specific actual, set and on commands and registers them as
 * dynamic and lookup parameters. GetRampParameters then reads the run context and emits either a
 * multi-step ramp or a constant setpoint held for the program time; it dereferences the inlet
 * config's location, so it expects a non-null config.
 */
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;
using CmHelpers;
using GcUtils;
using GcUtils.Defines;
using static CmHelpers.UnitConversion;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using GcUtils.ConfigurationHelper;
using Trace1300.Driver.Utils;
using Trace1300Utils;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Represents an inlet waveform generator module.
    /// </summary>
    internal class InletFlowRampModule : FlowRampModule
    {
        /// <summary>
        /// The inlet this module serves: its Location addresses every generated command and its
        /// Type picks the SSL or PTV command set. It may be null, in which case DoInit stops right
        /// after initializing the inner flow module.
        /// </summary>
        private readonly TraceInletConfig m_InletConfig;

        /// <summary>
        /// The flow limits and program rate settings are copied before CreateRampAttributes and
        /// CreateFlowModule run, so both calls see this inlet's settings when cfg is given.
        /// </summary>
        internal InletFlowRampModule(TraceInletConfig cfg, GcUtils.Modules.IDriverInfo driverInfo, IDevice owner)
            :
            base(driverInfo, owner)
        {
            m_InletConfig = cfg;
            if (cfg != null)
            {
                FlowPropCfg = cfg.FlowConfig;
                FlowRateCfg = cfg.FlowProgramRateConfig;
            }

            CreateRampAttributes();
            CreateFlowModule();
        }

        /// <summary>
        /// Works only when the inner flow module exists. Each of ValueProperty (actual flow),
        /// NominalProperty (flow setpoint) and Controller (on/off) pairs a module property with
        /// direct-control commands, and each one's direct-control parameter is added to
        /// m_DynamicParams.
        /// </summary>
        protected override void DoInit(GcUtils.Modules.IDriverInfo driverInfo, IDevice owner)
        {
            if (FlowModule != null)
            {
                FlowModule.Init(driverInfo, owner);

                //apply default values to module properties
                if (m_InletConfig != null)
                {
                    // Default limits are applied only when a config is present. Without one the
                    // method returns here after Init, so no master properties are created.
                    FlowModule.ApplyDefaultValuesToLimitProperties(FlowPropCfg);
                }
                else
                {
                    return;
                }


                //create master properties
                if (m_InletConfig.Type == InletType.SSL)
                {
                    // The actual-flow read command depends on the inlet type; both variants take
                    // the location and the config's user-defined unit.
                    ValueProperty = new DoublePropertyEx(FlowModule.FlowValue,
                        new SSL_ColumnFlowAct(m_InletConfig.Location, FlowPropCfg.UserDefinedUnit));

                }
                else if (m_InletConfig.Type == InletType.PTV)
                {
                    ValueProperty = new DoublePropertyEx(FlowModule.FlowValue,
                        new PTV_ColumnFlowAct(m_InletConfig.Location, FlowPropCfg.UserDefinedUnit));
                }

                //register property
                m_DynamicParams.Add(ValueProperty.DirectControlParameter);

                if (m_InletConfig.Type == InletType.SSL)
                {
                    // The setpoint property carries two commands: the SSL- or PTV-specific column
                    // flow set and the generic inlet-method column flow set, both in the
                    // user-defined unit.
                    NominalProperty = new DoublePropertyEx(FlowModule.FlowNominal,
                        new SSL_ColumnFlowSet(m_InletConfig.Location, FlowPropCfg.UserDefinedUnit),
                        new InletMethod_ColumnFlowSet(m_InletConfig.Location, FlowPropCfg.UserDefinedUnit));
                }
                else if (m_InletConfig.Type == InletType.PTV)
                {
                    NominalProperty = new DoublePropertyEx(FlowModule.FlowNominal,
                        new PTV_ColumnFlowSet(m_InletConfig.Location, FlowPropCfg.UserDefinedUnit),
                        new InletMethod_ColumnFlowSet(m_InletConfig.Location, FlowPropCfg.UserDefinedUnit));
                }
                //register property
                m_DynamicParams.Add(NominalProperty.DirectControlParameter);

                // In demo mode the value and setpoint properties are kept out of the double lookup
                // table. A null driverInfo is treated as non-demo, so they are added in that case.
                if ((driverInfo == null) || (!driverInfo.IsDemoModeActive))
                {
                    LutParamsDoubleProperties.Add(NominalProperty.DirectControlParameter, NominalProperty);
                    LutParamsDoubleProperties.Add(ValueProperty.DirectControlParameter, ValueProperty);
                }

                //create controller property
                if (m_InletConfig.Type == InletType.SSL)
                {
                    // The controller pairs the type-specific column-flow-on command with the
                    // generic InletMethod_ColumnFlowOn.
                    Controller = new IntegerPropertyEx(FlowModule.ControllerProperty,
                        new SSL_ColumnFlowOn(m_InletConfig.Location),
                        new InletMethod_ColumnFlowOn(m_InletConfig.Location));
                }
                else if (m_InletConfig.Type == InletType.PTV)
                {
                    Controller = new IntegerPropertyEx(FlowModule.ControllerProperty,
                        new PTV_ColumnFlowOn(m_InletConfig.Location),
                        new InletMethod_ColumnFlowOn(m_InletConfig.Location));
                }
                // Unlike the two double properties, the controller goes into the integer lookup
                // table whether or not demo mode is active.
                LutParamsIntProperties.Add(Controller.DirectControlParameter, Controller);
                //register property
                m_DynamicParams.Add(Controller.DirectControlParameter);

            }
        }

        /// <summary>
        /// Builds the ordered command list for one run: controller state first, then either a
        /// multi-step flow program or a constant flow hold. The per-location ramp info comes from
        /// the run context and is updated in place with the controller state and ramp found here.
        /// </summary>
        protected override IEnumerable<IParam> GetRampParameters(TraceRunContext rc)
        {
            var rampInfo = rc.GetOrCreateFlowRampInfo(m_InletConfig.Location);
            bool controllerValueSet = false;

            //Controller
            var propSteps = CmHelpers.PreflightHelper.GetPropertyAssignmentSteps(rc.RunContext, new List<IProperty>() { FlowModule.ControllerProperty });

            if (propSteps != null)
            {
                foreach (IPropertyAssignmentStep paStep in propSteps)
                {
                    if ((paStep != null) && (paStep.Property == FlowModule.ControllerProperty))
                    {
                        // Each assignment step on the controller property is converted to OnOff,
                        // with OnOff.OnByEvent passed as the default argument. If several steps
                        // match, the last one wins, because each overwrites ControllerOnOff.
                        rampInfo.ControllerOnOff = PreflightHelper.ConvertIntPropertyAssignmentStepToEnum<OnOff>(paStep, OnOff.OnByEvent);
                    }
                }
            }

            var parameters = new List<IParam>();

            if (FlowModule != null && FlowModule.RampHandler != null)
            {
                // When the inner module or its ramp handler is missing, rampInfo.Ramp keeps
                // whatever the ramp info already held.
                rampInfo.Ramp = FlowModule.RampHandler.ExtractRampFromRunContext(rc.RunContext);
            }



            // An explicit controller state from the method is emitted first. It sets
            // controllerValueSet, which suppresses the automatic OnByTime command added below.
            if ((rampInfo.ControllerOnOff != null && rampInfo.ControllerOnOff.HasValue))
            {
                var controllerOnOffCmd = new InletMethod_ColumnFlowOn(m_InletConfig.Location);
                controllerOnOffCmd.Value = rampInfo.ControllerOnOff.Value;
                parameters.Add(controllerOnOffCmd);
                controllerValueSet = true;
            }

            // For a non-constant ramp, step 0 supplies the start setpoint and the initial hold,
            // and the later steps become numbered ramp segments. A null ramp falls through to the
            // constant branch instead.
            if (rampInfo.Ramp != null && !rampInfo.Ramp.IsRampConstant())
            {
                if (!controllerValueSet)
                {
                    // Without an explicit controller step, the flow controller is switched on by
                    // time.
                    parameters.Add(new InletMethod_ColumnFlowOn(m_InletConfig.Location, OnOff.OnByTime));
                }

                //start value
                var instrumentSetpoint = new InletMethod_ColumnFlowSet(m_InletConfig.Location, PhysUnitEnum.ml_min);
                instrumentSetpoint.Value = rampInfo.Ramp.RampSteps[0].TargetValue;
                parameters.Add(instrumentSetpoint);
                //Ramp Mode
                parameters.Add(new InletMethod_CarrierMode(m_InletConfig.Location, CarrierMode.ConstantFlowRamp));
                //Start Ramp after
                var initialHoldTime = new InletMethod_CarrierInitialTime(m_InletConfig.Location, PhysUnitEnum.Minutes);
                initialHoldTime.Value = rampInfo.Ramp.RampSteps[0].HoldTime;
                parameters.Add(initialHoldTime);

                //Number of ramp steps
                InletMethod_CarrierNumberRamps carrierNumberRamps = new InletMethod_CarrierNumberRamps(m_InletConfig.Location);
                // The segment count excludes the start step. For example, steps with targets 1.0,
                // 2.0 and 3.0 give a count of 2.
                carrierNumberRamps.Value = rampInfo.Ramp.RampSteps.Count - 1;
                parameters.Add(carrierNumberRamps);

                // Ramp step i is written at instrument segment index i-1 as rate (ml/min per min),
                // target (ml/min) and hold time (minutes), in that order. For three steps this
                // gives indices 0 and 1 and six parameters.
                for (int i = 1; i < rampInfo.Ramp.RampSteps.Count; ++i)
                {
                    var pressureRampRate = new InletMethod_FlowRampRate(m_InletConfig.Location, i - 1, PhysUnitEnum.ml_min_per_min);
                    var pressureRampValue = new InletMethod_FlowRampValue(m_InletConfig.Location, i - 1, PhysUnitEnum.ml_min);
                    var pressureRampHoldTime = new InletMethod_CarrierRampHoldTime(m_InletConfig.Location, i - 1, PhysUnitEnum.Minutes);
                    pressureRampRate.Value = rampInfo.Ramp.RampSteps[i].Rate;
                    pressureRampValue.Value = rampInfo.Ramp.RampSteps[i].TargetValue;
                    pressureRampHoldTime.Value = rampInfo.Ramp.RampSteps[i].HoldTime;
                    parameters.Add(pressureRampRate);
                    parameters.Add(pressureRampValue);
                    parameters.Add(pressureRampHoldTime);
                }
            }
            else
            {
                // This branch covers both a constant ramp and a null ramp. The value comes from
                // the run context helper; if it yields nothing, no mode, setpoint or segment count
                // is emitted, only the controller command if one was set.
                double? nominalValue = rc.GetInitialConstValueFromRamp(rampInfo.Ramp);

                if (nominalValue != null && nominalValue.HasValue)
                {
                    if (!controllerValueSet)
                    {
                        parameters.Add(new InletMethod_ColumnFlowOn(m_InletConfig.Location, OnOff.OnByTime));
                    }

                    //Ramp Mode
                    parameters.Add(new InletMethod_CarrierMode(m_InletConfig.Location, CarrierMode.Constant_flow));
                    var instrumentSetpoint = new InletMethod_ColumnFlowSet(m_InletConfig.Location, PhysUnitEnum.ml_min);
                    instrumentSetpoint.Value = nominalValue.Value;
                    parameters.Add(instrumentSetpoint);

                    // In an automated run the constant flow is held for the whole program time,
                    // written in minutes as the initial time. Manual runs emit no hold time.
                    if (!rc.RunContext.IsManual)
                    {
                        //time of segment
                        var flowTimeSetpoint = new InletMethod_CarrierInitialTime(m_InletConfig.Location, PhysUnitEnum.Minutes);
                        flowTimeSetpoint.Value = rc.GetProgramTimeInMinutes();
                        parameters.Add(flowTimeSetpoint);
                    }
                    else if (rc.RunContext.IsManual && !controllerValueSet)
                    {
                        parameters.Add(new InletMethod_ColumnFlowOn(m_InletConfig.Location, OnOff.OnByTime));
                    }

                    //Number of ramp steps
                    parameters.Add(new InletMethod_CarrierNumberRamps(m_InletConfig.Location, 0));
                }
            }

            return parameters;
        }

    }

    /// <summary>
    /// Represents an inlet waveform generator module.
    /// </summary>
    internal class InletPressureRampModule : PressureRampModule
    {
        /// <summary>
        /// The inlet this module serves: Location addresses every command and Type selects the SSL
        /// or PTV command set.
        /// </summary>
        private readonly TraceInletConfig m_InletConfig;

        /// <summary>
        /// Besides the setpoint limits and the program rate, this also copies the maximum pressure
        /// rate setting into MaxPressureRateCfg. All of these are set before CreateRampAttributes
        /// and CreatePressureModule run.
        /// </summary>
        internal InletPressureRampModule(TraceInletConfig cfg, GcUtils.Modules.IDriverInfo driverInfo, IDevice owner)
            :
            base(driverInfo, owner)
        {
            m_InletConfig = cfg;
            if (cfg != null)
            {
                PressurePropCfg = cfg.PressureConfig;
                PressureRateCfg = cfg.PressureProgramRateConfig;
                MaxPressureRateCfg = cfg.PressureRateConfig;
            }

            CreateRampAttributes();
            CreatePressureModule();
        }

        /// <summary>
        /// Follows the same pattern as the flow module, but starts the actual and setpoint
        /// properties at the config's lower pressure limit and the controller at 0 before
        /// registering them.
        /// </summary>
        protected override void DoInit(GcUtils.Modules.IDriverInfo driverInfo, IDevice owner)
        {
            if (PressureModule != null)
            {
                PressureModule.Init(driverInfo, owner);

                //apply default values to module properties
                if (PressurePropCfg != null)
                {
                    PressureModule.ApplyDefaultValuesToLimitProperties(PressurePropCfg);
                }

                //create master properties
                if (m_InletConfig.Type == InletType.SSL)
                {
                    // The actual-pressure read command is SSL- or PTV-specific, in the
                    // user-defined pressure unit.
                    ValueProperty = new DoublePropertyEx(PressureModule.PressureValue,
                        new SSL_PressureAct(m_InletConfig.Location, PressurePropCfg.UserDefinedUnit));
                }
                else if (m_InletConfig.Type == InletType.PTV)
                {
                    ValueProperty = new DoublePropertyEx(PressureModule.PressureValue,
                        new PTV_PressureAct(m_InletConfig.Location, PressurePropCfg.UserDefinedUnit));
                }
                if (ValueProperty != null && PressurePropCfg != null)
                {
                    // The actual-pressure property starts at the configured lower limit.
                    ValueProperty.CmProperty.Update(PressurePropCfg.LowerLimit);
                }
                //register property
                DynamicParams.Add(ValueProperty.DirectControlParameter);


                if (m_InletConfig.Type == InletType.SSL)
                {
                    // The setpoint pairs the type-specific pressure set command with the generic
                    // InletMethod_PressureSet.
                    NominalProperty = new DoublePropertyEx(PressureModule.PressureNominal,
                        new SSL_PressureSet(m_InletConfig.Location, PressurePropCfg.UserDefinedUnit),
                        new InletMethod_PressureSet(m_InletConfig.Location, PressurePropCfg.UserDefinedUnit));
                }
                else if (m_InletConfig.Type == InletType.PTV)
                {
                    NominalProperty = new DoublePropertyEx(PressureModule.PressureNominal,
                        new PTV_PressureSet(m_InletConfig.Location, PressurePropCfg.UserDefinedUnit),
                        new InletMethod_PressureSet(m_InletConfig.Location, PressurePropCfg.UserDefinedUnit));
                }

                if (NominalProperty != null && PressurePropCfg != null)
                {
                    // The setpoint property also starts at the configured lower limit.
                    NominalProperty.CmProperty.Update(PressurePropCfg.LowerLimit);
                }
                //register property
                DynamicParams.Add(NominalProperty.DirectControlParameter);

                // Demo mode keeps the actual and setpoint properties out of the double lookup
                // table; a null driverInfo counts as non-demo.
                if ((driverInfo == null) || (!driverInfo.IsDemoModeActive))
                {
                    LutParamsDoubleProperties.Add(ValueProperty.DirectControlParameter, ValueProperty);
                    LutParamsDoubleProperties.Add(NominalProperty.DirectControlParameter, NominalProperty);
                }

                //create controller property
                if (m_InletConfig.Type == InletType.SSL)
                {
                    Controller = new IntegerPropertyEx(PressureModule.ControllerProperty,
                        new SSL_PressureOn(m_InletConfig.Location),
                        new InletMethod_PressureOn(m_InletConfig.Location));
                }
                else if (m_InletConfig.Type == InletType.PTV)
                {
                    Controller = new IntegerPropertyEx(PressureModule.ControllerProperty,
                        new PTV_PressureOn(m_InletConfig.Location),
                        new InletMethod_PressureOn(m_InletConfig.Location));
                }
                if (Controller != null)
                {
                    // The controller property starts at 0.
                    Controller.CmProperty.Update(0);
                }
                // The controller goes into the integer lookup table regardless of demo mode.
                LutParamsIntProperties.Add(Controller.DirectControlParameter, Controller);
                //register property
                DynamicParams.Add(Controller.DirectControlParameter);

            }
        }

        /// <summary>
        /// Has the same structure as the flow version, but the commands use PSI for setpoints, PSI
        /// per minute for rates, and the pressure on/set command family.
        /// </summary>
        protected override IEnumerable<IParam> GetRampParameters(TraceRunContext rc)
        {
            var rampInfo = rc.GetOrCreatePressureRampInfo(m_InletConfig.Location);

            bool controllerValueSet = false;

            //Controller
            var propSteps = CmHelpers.PreflightHelper.GetPropertyAssignmentSteps(rc.RunContext, new List<IProperty>() { PressureModule.ControllerProperty });

            if (propSteps != null)
            {
                foreach (IPropertyAssignmentStep paStep in propSteps)
                {
                    if ((paStep != null) && (paStep.Property == PressureModule.ControllerProperty))
                    {
                        // Converted with OnOff.OnByEvent as the default argument; when several
                        // steps match, the last one is kept.
                        rampInfo.ControllerOnOff = PreflightHelper.ConvertIntPropertyAssignmentStepToEnum<OnOff>(paStep, OnOff.OnByEvent);
                    }
                }
            }

            var parameters = new List<IParam>();

            if (PressureModule != null && PressureModule.RampHandler != null)
            {
                // If the module or its ramp handler is missing, the ramp info keeps its previous
                // ramp.
                rampInfo.Ramp = PressureModule.RampHandler.ExtractRampFromRunContext(rc.RunContext);
            }

            if ((rampInfo.ControllerOnOff != null && rampInfo.ControllerOnOff.HasValue))
            {
                // An explicit controller state is emitted before any ramp command and blocks the
                // automatic OnByTime command.
                var controllerOnOffCmd = new InletMethod_PressureOn(m_InletConfig.Location);
                controllerOnOffCmd.Value = rampInfo.ControllerOnOff.Value;
                parameters.Add(controllerOnOffCmd);
                controllerValueSet = true;
            }


            // A pressure ramp uses CarrierMode.Constant_pressure, with setpoints in psi and rates in
            // psi/min. The constant case below uses CarrierMode.Constant_pressure.
            if (rampInfo.Ramp != null && !rampInfo.Ramp.IsRampConstant())
            {
                if (!controllerValueSet)
                {
                    // With no controller step in the method, pressure control is switched on by
                    // time.
                    parameters.Add(new InletMethod_PressureOn(m_InletConfig.Location, OnOff.OnByTime));
                }

                //start value
                var instrumentSetpoint = new InletMethod_PressureSet(m_InletConfig.Location, PhysUnitEnum.PSI);
                instrumentSetpoint.Value = rampInfo.Ramp.RampSteps[0].TargetValue;
                parameters.Add(instrumentSetpoint);
                //Ramp Mode
                parameters.Add(new InletMethod_CarrierMode(m_InletConfig.Location, CarrierMode.Constant_pressure));
                //Start Ramp after
                var initialHoldTime = new InletMethod_CarrierInitialTime(m_InletConfig.Location, PhysUnitEnum.Minutes);
                initialHoldTime.Value = rampInfo.Ramp.RampSteps[0].HoldTime;
                parameters.Add(initialHoldTime);

                //Number of ramp steps
                InletMethod_CarrierNumberRamps carrierNumberRamps = new InletMethod_CarrierNumberRamps(m_InletConfig.Location);
                // The count excludes the start step, so four ramp steps give three segments.
                carrierNumberRamps.Value = rampInfo.Ramp.RampSteps.Count - 1;
                parameters.Add(carrierNumberRamps);

                // Ramp step i becomes segment i-1, written as rate, target pressure and hold time;
                // four steps give indices 0 to 2 and nine parameters.
                for (int i = 1; i < rampInfo.Ramp.RampSteps.Count; ++i)
                {
                    var pressureRampRate = new InletMethod_PressureRampRate(m_InletConfig.Location, i - 1, PhysUnitEnum.PSI_per_min);
                    var pressureRampValue = new InletMethod_PressureRampValue(m_InletConfig.Location, i - 1, PhysUnitEnum.PSI);
                    var pressureRampHoldTime = new InletMethod_CarrierRampHoldTime(m_InletConfig.Location, i - 1, PhysUnitEnum.Minutes);
                    pressureRampRate.Value = rampInfo.Ramp.RampSteps[i].Rate;
                    pressureRampValue.Value = rampInfo.Ramp.RampSteps[i].TargetValue;
                    pressureRampHoldTime.Value = rampInfo.Ramp.RampSteps[i].HoldTime;
                    parameters.Add(pressureRampRate);
                    parameters.Add(pressureRampValue);
                    parameters.Add(pressureRampHoldTime);
                }
            }

            else
            {
                // Used for a constant ramp and for a null ramp. When the helper returns no value,
                // only an explicit controller command can appear in the result.
                double? nominalValue = rc.GetInitialConstValueFromRamp(rampInfo.Ramp);
                if (nominalValue != null && nominalValue.HasValue)
                {
                    if (!controllerValueSet)
                    {
                        parameters.Add(new InletMethod_PressureOn(m_InletConfig.Location, OnOff.OnByTime));
                    }

                    //Ramp Mode
                    parameters.Add(new InletMethod_CarrierMode(m_InletConfig.Location, CarrierMode.Constant_pressure));
                    var instrumentSetpoint = new InletMethod_PressureSet(m_InletConfig.Location, PhysUnitEnum.PSI);
                    instrumentSetpoint.Value = nominalValue.Value;
                    parameters.Add(instrumentSetpoint);

                    // Automated runs hold the constant pressure for the program time in minutes;
                    // manual runs skip the hold time.
                    if (!rc.RunContext.IsManual)
                    {
                        //time of segment
                        var pressureTimeSetpoint = new InletMethod_CarrierInitialTime(m_InletConfig.Location, PhysUnitEnum.Minutes);
                        pressureTimeSetpoint.Value = rc.GetProgramTimeInMinutes();
                        parameters.Add(pressureTimeSetpoint);
                    }
                    else if (rc.RunContext.IsManual && !controllerValueSet)
                    {
                        parameters.Add(new InletMethod_PressureOn(m_InletConfig.Location, OnOff.OnByTime));
                    }

                    //Number of ramp steps
                    parameters.Add(new InletMethod_CarrierNumberRamps(m_InletConfig.Location, 0));
                }
            }
            return parameters;
        }

    }


}
