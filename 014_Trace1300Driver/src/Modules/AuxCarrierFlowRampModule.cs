/*
 * Connects one auxiliary carrier line's flow controller to the instrument and turns its flow
 * program into method parameters. The constructor takes the line's flow limits and rate settings
 * from the aux carrier config, then builds the ramp attributes and the inner flow module. DoInit
 * wraps that module's actual, nominal and on/off properties in extended properties tied to
 * direct-control and method parameters. During a run, AdditionalRampChecks and GetRampParameters
 * both store the extracted ramp in a TraceRunContext entry keyed by IsPrimary and Channel.
 * GetRampParameters then emits either a multi-step flow ramp or a single constant-flow set point.
 */
using System.Collections.Generic;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Utils;
using Mivotor.Chromeleon.Symbols;
using GcUtils.Defines;
using GcUtils.Modules;
using CmHelpers;
using static CmHelpers.UnitConversion;

namespace Trace1300.Driver.Modules
{
    internal class AuxCarrierFlowRampModule : FlowRampModule
    {
        private readonly Trace1300Utils.AuxCarrierConfig m_AuxCarrierConfig;
        private readonly int m_Index;

        internal AuxCarrierFlowRampModule(Trace1300Utils.AuxCarrierConfig cfg, IDriverInfo driverInfo, IDevice owner, int index) : base(driverInfo, owner)
        {
            m_AuxCarrierConfig = cfg;

            if (cfg != null)
            {
                FlowPropCfg = cfg.FlowConfig;
                FlowRateCfg = cfg.FlowProgramRateConfig;
                m_Index = index;
            }

            CreateRampAttributes();
            CreateFlowModule();
        }

        protected override void DoInit(IDriverInfo driverInfo, IDevice owner)
        {
            if (FlowModule != null)
            {
                FlowModule.Init(driverInfo, owner);

                if (FlowPropCfg != null)
                {
                    FlowModule.ApplyDefaultValuesToLimitProperties(FlowPropCfg);
                }

                // Live values are tagged with the configured user unit, while the parameters built
                // in GetRampParameters always use ml/min.
                ValueProperty = new DoublePropertyEx(FlowModule.FlowValue, new AuxCarrier_FlowAct(m_Index, Channel, FlowPropCfg.UserDefinedUnit));
                m_DynamicParams.Add(ValueProperty.DirectControlParameter);
                NominalProperty = new DoublePropertyEx(FlowModule.FlowNominal, new AuxCarrier_FlowSet(m_Index, Channel, FlowPropCfg.UserDefinedUnit), new AuxCarrierMethod_ColumnFlowSet(m_Index, Channel, FlowPropCfg.UserDefinedUnit));
                m_DynamicParams.Add(NominalProperty.DirectControlParameter);

                // A null driverInfo counts as not being in demo mode, so the properties are still
                // registered in the lookup tables. In demo mode, only the on/off controller is
                // added.
                if (driverInfo == null || !(driverInfo.IsDemoModeActive))
                {
                    LutParamsDoubleProperties.Add(NominalProperty.DirectControlParameter, NominalProperty);
                    LutParamsDoubleProperties.Add(ValueProperty.DirectControlParameter, ValueProperty);
                }

                Controller = new IntegerPropertyEx(FlowModule.ControllerProperty, new AuxCarrier_FlowOn(m_Index, Channel), new AuxCarrierMethod_ColumnFlowOn(m_Index, Channel));
                // The controller starts as Off until a method or direct command switches it.
                Controller.CmProperty.Update((int)OnOff.Off);
                LutParamsIntProperties.Add(Controller.DirectControlParameter, Controller);
                m_DynamicParams.Add(Controller.DirectControlParameter);
            }
        }

        protected override void AdditionalRampChecks(IRunContext runContext)
        {
            base.AdditionalRampChecks(runContext);

            // The ramp is written into the shared per-line entry so that later preflight steps for
            // this line read the same ramp info object.
            if (runContext != null && FlowModule != null && FlowModule.RampHandler != null)
            {
                var traceRunContext = runContext.CustomData as TraceRunContext;
                var flowRampInfo = traceRunContext.GetOrCreateAuxFlowRampInfo(IsPrimary, Channel);
                flowRampInfo.Ramp = FlowModule.RampHandler.ExtractRampFromRunContext(runContext);
            }
        }

        protected override IEnumerable<IParam> GetRampParameters(TraceRunContext rc)
        {
            var info = rc.GetOrCreateAuxFlowRampInfo(IsPrimary, Channel);
            bool isFlowTurnedOn = false;
            // Only assignment steps for the controller property are searched. Each match
            // overwrites ControllerOnOff, so the last matching step wins.
            var properties = PreflightHelper.GetPropertyAssignmentSteps(rc.RunContext, new List<IProperty> { FlowModule.ControllerProperty });

            if (properties != null)
            {
                foreach (var propertyAssignmentStep in properties)
                {
                    if (propertyAssignmentStep != null && propertyAssignmentStep.Property == FlowModule.ControllerProperty)
                    {
                        info.ControllerOnOff = PreflightHelper.ConvertIntPropertyAssignmentStepToEnum(propertyAssignmentStep, OnOff.Off);
                    }
                }
            }

            var methodParams = new List<IParam>();

            if (FlowModule != null && FlowModule.RampHandler != null)
            {
                info.Ramp = FlowModule.RampHandler.ExtractRampFromRunContext(rc.RunContext);
            }

            // An explicit controller assignment is sent as given, even when it is Off. Setting
            // isFlowTurnedOn then stops the branches below from adding an implicit On.
            if (info.ControllerOnOff != null && info.ControllerOnOff.HasValue)
            {
                AuxCarrierMethod_ColumnFlowOn flowOn = new AuxCarrierMethod_ColumnFlowOn(m_Index, Channel);
                flowOn.Value = info.ControllerOnOff.Value;
                methodParams.Add(flowOn);
                isFlowTurnedOn = true;
            }

            // A ramp that is missing or constant goes to the constant-flow branch. Any other ramp
            // is sent as a programmed ramp.
            if (info.Ramp != null && !info.Ramp.IsRampConstant())
            {
                if (!isFlowTurnedOn)
                {
                    methodParams.Add(new AuxCarrierMethod_ColumnFlowOn(m_Index, Channel, OnOff.On));
                }

                // Step 0 supplies the starting set point and the initial hold time. Every later
                // step becomes one numbered ramp segment.
                var flowInitial = new AuxCarrierMethod_ColumnFlowSet(m_Index, Channel, PhysUnitEnum.ml_min);
                flowInitial.Value = info.Ramp.RampSteps[0].TargetValue;
                methodParams.Add(flowInitial);

                methodParams.Add(new AuxCarrierMethod_CarrierMode(m_Index, Channel, CarrierMode.ConstantFlowRamp));

                var initialHoldTime = new AuxCarrierMethod_InitialTime(m_Index, Channel, PhysUnitEnum.Minutes);
                initialHoldTime.Value = info.Ramp.RampSteps[0].HoldTime;
                methodParams.Add(initialHoldTime);

                var numberRamps = new AuxCarrierMethod_NumberRamps(m_Index, Channel);
                // The segment count excludes the initial step. For example, three steps give
                // NumberRamps = 2, and the loop runs for i = 1 and 2, emitting segments 0 and 1.
                numberRamps.Value = info.Ramp.RampSteps.Count - 1;
                methodParams.Add(numberRamps);

                for (int i = 1; i < info.Ramp.RampSteps.Count; ++i)
                {
                    // Segment indices are zero-based, so step i maps to segment i - 1, and each
                    // segment sends its rate, target and hold time in that order.
                    var fRamp = new AuxCarrierMethod_FlowRampRate(m_Index, Channel, i - 1, PhysUnitEnum.ml_min_per_min);
                    var value = new AuxCarrierMethod_FlowRampValue(m_Index, Channel, i - 1, PhysUnitEnum.ml_min);
                    var holdTime = new AuxCarrierMethod_RampHoldTime(m_Index, Channel, i - 1, PhysUnitEnum.Minutes);
                    fRamp.Value = info.Ramp.RampSteps[i].Rate;
                    value.Value = info.Ramp.RampSteps[i].TargetValue;
                    holdTime.Value = info.Ramp.RampSteps[i].HoldTime;

                    methodParams.Add(fRamp);
                    methodParams.Add(value);
                    methodParams.Add(holdTime);
                }
            }
            else
            {
                // This holds the constant flow value taken from the ramp, not a time. When it has
                // no value, only the controller parameter, if any, is returned.
                double? programTime = rc.GetInitialConstValueFromRamp(info.Ramp);

                if (programTime != null && programTime.HasValue)
                {
                    if (!isFlowTurnedOn)
                    {
                        methodParams.Add(new AuxCarrierMethod_ColumnFlowOn(m_Index, Channel, OnOff.On));
                    }

                    methodParams.Add(new AuxCarrierMethod_CarrierMode(m_Index, Channel, CarrierMode.Constant_flow));
                    var nominal = new AuxCarrierMethod_ColumnFlowSet(m_Index, Channel, PhysUnitEnum.ml_min);
                    nominal.Value = programTime.Value;
                    methodParams.Add(nominal);
                    // An automatic run holds the constant flow for the whole program time in
                    // minutes. A manual run sends no hold time and instead sends another flow-on
                    // parameter.
                    if (!rc.RunContext.IsManual)
                    {
                        var constHoldTime = new AuxCarrierMethod_InitialTime(m_Index, Channel, PhysUnitEnum.Minutes);
                        constHoldTime.Value = rc.GetProgramTimeInMinutes();
                        methodParams.Add(constHoldTime);
                    }
                    else if (rc.RunContext.IsManual)
                    {
                        methodParams.Add(new AuxCarrierMethod_ColumnFlowOn(m_Index, Channel, OnOff.On));
                    }
                    // Zero ramps tells the instrument that only the initial set point applies.
                    methodParams.Add(new AuxCarrierMethod_NumberRamps(m_Index, Channel, 0));
                }
            }

            return methodParams;
        }

        private bool IsPrimary
        {
            // Index 0 marks the primary aux carrier. Any other index is secondary.
            get { return m_Index == 0; }
        }

        private int Channel
        {
            // The channel is the line number from the aux carrier config, not the index passed to
            // the constructor.
            get { return m_AuxCarrierConfig.Line; }
        }
    }
}
