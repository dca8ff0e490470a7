/*
 * Connects one auxiliary carrier line's pressure controller to the instrument and turns its
 * pressure program into method parameters. The constructor takes the line's pressure limits and
 * rate settings from the aux carrier config, then creates the ramp attributes and the inner
 * pressure module. DoInit wraps the module's actual, nominal and on/off properties so they map to
 * direct-control and method parameters. At run time, the extracted ramp is stored in a
 * TraceRunContext entry keyed by IsPrimary and Channel. GetRampParameters then emits either a
 * pressure ramp program or a constant-pressure set point, always in PSI and minutes.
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
    internal class AuxCarrierPressureRampModule : PressureRampModule
    {
        private readonly Trace1300Utils.AuxCarrierConfig m_AuxCarrierConfig;
        private readonly int m_Index;

        internal AuxCarrierPressureRampModule(Trace1300Utils.AuxCarrierConfig cfg, IDriverInfo driverInfo, IDevice owner, int index) : base(driverInfo, owner)
        {
            m_AuxCarrierConfig = cfg;

            if (cfg != null)
            {
                PressurePropCfg = cfg.PressureConfig;
                PressureRateCfg = cfg.PressureProgramRateConfig;
                m_Index = index;
            }

            CreateRampAttributes();
            CreatePressureModule();
        }

        private bool IsPrimary
        {
            // Index 0 is treated as the primary aux carrier.
            get { return m_Index == 0; }
        }

        private int Channel
        {
            // The channel comes from the config's line number and is passed with the index to
            // every parameter built here.
            get { return m_AuxCarrierConfig.Line; }
        }


        protected override void DoInit(IDriverInfo driverInfo, IDevice owner)
        {
            if (PressureModule != null)
            {
                PressureModule.Init(driverInfo, owner);
                // Live pressure readings and set points use the configured user unit, unlike the
                // PSI parameters built for the method.
                ValueProperty = new DoublePropertyEx(PressureModule.PressureValue, new AuxCarrier_PressureAct(m_Index, Channel, PressurePropCfg.UserDefinedUnit));
                DynamicParams.Add(ValueProperty.DirectControlParameter);
                NominalProperty = new DoublePropertyEx(PressureModule.PressureNominal, new AuxCarrier_PressureSet(m_Index, Channel, PressurePropCfg.UserDefinedUnit), new AuxCarrierMethod_PressureSet(m_Index, Channel, PressurePropCfg.UserDefinedUnit));
                DynamicParams.Add(NominalProperty.DirectControlParameter);

                // The lookup tables get the pressure properties only outside demo mode. A null
                // driverInfo counts as not in demo mode.
                if (driverInfo == null || !(driverInfo.IsDemoModeActive))
                {
                    LutParamsDoubleProperties.Add(ValueProperty.DirectControlParameter, ValueProperty);
                    LutParamsDoubleProperties.Add(NominalProperty.DirectControlParameter, NominalProperty);
                }
                
                Controller = new IntegerPropertyEx(PressureModule.ControllerProperty, new AuxCarrier_PressureOn(m_Index, Channel), new AuxCarrierMethod_PressureOn(m_Index, Channel));
                // The on/off controller is reset to Off at initialization.
                Controller.CmProperty.Update((int) OnOff.Off);
                LutParamsIntProperties.Add(Controller.DirectControlParameter, Controller);
                DynamicParams.Add(Controller.DirectControlParameter);
            }
        }


        protected override void AdditionalRampChecks(IRunContext runContext)
        {
            base.AdditionalRampChecks(runContext);

            // The ramp is stored in the shared per-line pressure entry, which GetRampParameters
            // fetches again through GetOrCreateAuxPressureRampInfo.
            if (runContext != null && PressureModule != null && PressureModule.RampHandler != null)
            {
                var traceRunContext = runContext.CustomData as TraceRunContext;
                var pressureRampInfo = traceRunContext.GetOrCreateAuxPressureRampInfo(IsPrimary, Channel);
                pressureRampInfo.Ramp = PressureModule.RampHandler.ExtractRampFromRunContext(runContext);
            }
        }


        protected override IEnumerable<IParam> GetRampParameters(TraceRunContext rc)
        {
            var info = rc.GetOrCreateAuxPressureRampInfo(IsPrimary, Channel);
            bool isPressureTurnedOn = false;
            // Each controller assignment step found overwrites ControllerOnOff, so the last one in
            // the run context decides the state.
            var properties = PreflightHelper.GetPropertyAssignmentSteps(rc.RunContext, new List<IProperty> { PressureModule.ControllerProperty });

            if (properties != null)
            {
                foreach (var propertyAssignmentStep in properties)
                {
                    if (propertyAssignmentStep != null && propertyAssignmentStep.Property == PressureModule.ControllerProperty)
                    {
                        info.ControllerOnOff = PreflightHelper.ConvertIntPropertyAssignmentStepToEnum(propertyAssignmentStep, OnOff.Off);
                    }
                }
            }

            var methodParams = new List<IParam>();

            if (PressureModule != null && PressureModule.RampHandler != null)
            {
                info.Ramp = PressureModule.RampHandler.ExtractRampFromRunContext(rc.RunContext);
            }

            // An explicit controller state is sent unchanged. Marking pressure as turned on stops
            // a second, implicit On from being added below, even if the state was Off.
            if (info.ControllerOnOff != null && info.ControllerOnOff.HasValue)
            {
                AuxCarrierMethod_PressureOn pressureOn = new AuxCarrierMethod_PressureOn(m_Index, Channel);
                pressureOn.Value = info.ControllerOnOff.Value;
                methodParams.Add(pressureOn);
                isPressureTurnedOn = true;
            }

            // Only a ramp that exists and is not constant is programmed as a pressure ramp.
            if (info.Ramp != null && !info.Ramp.IsRampConstant())
            {
                if (!isPressureTurnedOn)
                {
                    methodParams.Add(new AuxCarrierMethod_PressureOn(m_Index, Channel, OnOff.On));
                }

                // The first step gives the initial pressure and initial hold. The remaining steps
                // become segments.
                var pressureInitial = new AuxCarrierMethod_PressureSet(m_Index, Channel, PhysUnitEnum.PSI);
                pressureInitial.Value = info.Ramp.RampSteps[0].TargetValue;
                methodParams.Add(pressureInitial);

                methodParams.Add(new AuxCarrierMethod_CarrierMode(m_Index, Channel, CarrierMode.PressureRamp));

                var initialHoldTime = new AuxCarrierMethod_InitialTime(m_Index, Channel, PhysUnitEnum.Minutes);
                initialHoldTime.Value = info.Ramp.RampSteps[0].HoldTime;
                methodParams.Add(initialHoldTime);

                var numberRamps = new AuxCarrierMethod_NumberRamps(m_Index, Channel);
                // For example, four steps give three ramps, and the loop fills segments 0, 1 and 2
                // with rate, target pressure and hold time.
                numberRamps.Value = info.Ramp.RampSteps.Count - 1;
                methodParams.Add(numberRamps);

                for (int i = 1; i < info.Ramp.RampSteps.Count; ++i)
                {
                    var pRamp = new AuxCarrierMethod_PressureRampRate(m_Index, Channel, i - 1, PhysUnitEnum.PSI_per_min);
                    var value = new AuxCarrierMethod_PressureRampValue(m_Index, Channel, i - 1, PhysUnitEnum.PSI);
                    var holdTime = new AuxCarrierMethod_RampHoldTime(m_Index, Channel, i - 1, PhysUnitEnum.Minutes);
                    pRamp.Value = info.Ramp.RampSteps[i].Rate;
                    value.Value = info.Ramp.RampSteps[i].TargetValue;
                    holdTime.Value = info.Ramp.RampSteps[i].HoldTime;

                    methodParams.Add(pRamp);
                    methodParams.Add(value);
                    methodParams.Add(holdTime);
                }
            }
            else
            {
                // Despite the name, this is the constant pressure value from the ramp. Without it,
                // nothing beyond the controller parameter is emitted.
                double? programTime = rc.GetInitialConstValueFromRamp(info.Ramp);

                if (programTime != null && programTime.HasValue)
                {
                    if (!isPressureTurnedOn)
                    {
                        methodParams.Add(new AuxCarrierMethod_PressureOn(m_Index, Channel, OnOff.On));
                    }

                    methodParams.Add(new AuxCarrierMethod_CarrierMode(m_Index, Channel, CarrierMode.Constant_pressure));
                    var nominal = new AuxCarrierMethod_PressureSet(m_Index, Channel, PhysUnitEnum.PSI);
                    nominal.Value = programTime.Value;
                    methodParams.Add(nominal);
                    // An automatic run sets the hold to the full program time in minutes. A manual
                    // run instead sends an extra pressure-on parameter.
                    if (!rc.RunContext.IsManual)
                    {
                        var constHoldTime = new AuxCarrierMethod_InitialTime(m_Index, Channel, PhysUnitEnum.Minutes);
                        constHoldTime.Value = rc.GetProgramTimeInMinutes();
                        methodParams.Add(constHoldTime);
                    }
                    else if (rc.RunContext.IsManual)
                    {
                        methodParams.Add(new AuxCarrierMethod_PressureOn(m_Index, Channel, OnOff.On));
                    }

                    // The zero ramp count closes the constant-pressure program.
                    methodParams.Add(new AuxCarrierMethod_NumberRamps(m_Index, Channel, 0));
                }
            }

            return methodParams;
        }
    }
}
