/*
 * Provides the FPD detector module of the Trace 1300 driver on top of TraceBaseDetectorModule. The
 * constructor accepts only an FPDConfig, and Init then adds the FPD-specific properties: ignition
 * threshold, flame, PMT voltage, and cell temperature control and setpoint. Init also sets the
 * channel signal factor and registers constraint controllers that tie the flame state to air flow,
 * hydrogen flow and temperature control. The protected overrides supply the read and write
 * parameter objects for each value, all bound to DetectorConfig.Location and using the units from
 * the matching configuration entry.
 */
using System;
using System.Collections.Generic;
using CmHelpers;
using CmHelpers.ConstraintController;
using static CmHelpers.UnitConversion;
using Mivotor.Chromeleon.Symbols;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using GcUtils.Modules;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.Modules
{
    internal class FPD : TraceBaseDetectorModule
    {
        /// <summary>
        /// Stays null until CreatePmtVoltageProperty runs inside Init; the guard before the flame
        /// controllers checks it.
        /// </summary>
        DoublePropertyEx m_PmtVoltageProperty;
        /// <summary>
        /// Set once in the constructor and never null afterwards, so the Create and Get methods use
        /// it without checking.
        /// </summary>
        private readonly Trace1300Utils.FPDConfig m_FpdConfig;

        /// <summary>
        /// Initializes a instance of the FPD module.
        /// </summary>
        /// <param name="detCfg">DetectorConfig parameter that holds the configuration of the FPD.</param>
        /// <param name="gcMain">Reference to the hardware interface module of the gas liquid chromatograph.</param>
        /// <param name="eventsModule">JobModule of the gas liquid chromatograph.</param>
        internal FPD( DetectorConfig detCfg, GcMain gcMain, TimedEventsMethodModule eventsModule )
            : base( detCfg, gcMain, eventsModule, string.Format( PropertyHelpText.HID_DetectorDevice, PropertyHelpText.HID_FPD ) )
        {
            // A config of any other type makes the cast yield null, which the next line turns into
            // an ArgumentException; this happens after the base constructor has already received
            // detCfg.
            m_FpdConfig = detCfg as Trace1300Utils.FPDConfig;
            if( m_FpdConfig == null )
                throw new ArgumentException( "DetectorConfig should be of type FPDConfig" );
        }

        public override void Init(IDriverInfo driver, IDevice owner)
        {
            // Runs the base initialization before any FPD-specific property is created.
            base.Init(driver, owner);

            CreateIgnitionThresholdProperty();
            CreateFlameOnProperty();
            // Must run before the guard below; if m_PmtVoltageProperty were still null there, none
            // of the flame constraint controllers would be registered.
            CreatePmtVoltageProperty();
            CreateCellTemperatureCtrlProperty();
            CreateCellTemperatureStruct();

            // The signal factor is pushed to the channel only when both the channel and the signal
            // configuration exist.
            if (Channel != null && DetectorConfig != null && DetectorConfig.SignalConfig != null)
            {
                Channel.SignalFactorProperty.Update(GetSignalFactor());
            }

            // Either all five controllers are added or none; a single missing property skips every
            // flame constraint.
            if (FlameOn != null && AirFlowCtrl != null && HydrogenFlowCtrl != null && TemperatureCtrl != null && IgnitionThreshold != null && m_PmtVoltageProperty != null)
            {
                // Puts the ignition threshold, flame and PMT voltage properties into one download
                // controller, which accepts a single formula assignment and does not fail on
                // emergency, power-failure or manual execution.
                var flameDownloadHandler = new PropertyStepsReadyForDownloadController(IgnitionThreshold.CmProperty, FlameOn.CmProperty, m_PmtVoltageProperty.CmProperty)
                                            {
                                                FailOnEmergency = false,
                                                FailOnPowerFailure = false,
                                                FailOnManualExecution = false,
                                                AllowSingleFormulaAssignment = true
                                            };
                ConstraintControllers.Add(flameDownloadHandler);

                // Setting the flame On requires air flow, hydrogen flow and temperature control to
                // be On as well.
                ConstraintControllers.Add(new DependentPropertiesController(FlameOn.CmProperty, OnOff.On,
                    new Dictionary<IProperty, object[]>
                        {
                            {AirFlowCtrl.CmProperty, new object[] {OnOff.On}},
                            {HydrogenFlowCtrl.CmProperty, new object[] {OnOff.On}},
                            {TemperatureCtrl.CmProperty, new object[] {OnOff.On}}
                        })
                                          {
                                              FailOnEmergency = false,
                                              FailOnPowerFailure = false,
                                              FailOnManualExecution = false,
                                              AuditLevel = AuditLevel.Resource
                                          });
                // Setting the flame Off requires air and hydrogen flow Off; temperature control is
                // not listed, so it may stay On.
                ConstraintControllers.Add(new DependentPropertiesController(FlameOn.CmProperty, OnOff.Off,
                    new Dictionary<IProperty, object[]>
                        {
                            {AirFlowCtrl.CmProperty, new object[] {OnOff.Off}},
                            {HydrogenFlowCtrl.CmProperty, new object[] {OnOff.Off}}
                        })
                                          {
                                              FailOnEmergency = false,
                                              FailOnPowerFailure = false,
                                              FailOnManualExecution = false,
                                              AuditLevel = AuditLevel.Resource
                                          });
                // The reverse link: switching temperature control Off requires the flame to be
                // Off.
                ConstraintControllers.Add(new DependentPropertiesController(TemperatureCtrl.CmProperty, OnOff.Off,
                    new Dictionary<IProperty, object[]>{{FlameOn.CmProperty, new object[]{OnOff.Off}}})
                                          {
                                              FailOnEmergency = false,
                                              FailOnPowerFailure = false,
                                              FailOnManualExecution = false,
                                              AuditLevel = AuditLevel.Resource
                                          });

                // Requires the flame to be On while the channel is acquiring.
                ConstraintControllers.Add(new ValueDuringAcquisitionController<OnOff>(Channel, new Dictionary<IProperty, OnOff>
                                                                            {{FlameOn.CmProperty, OnOff.On}})
                                          {
                                              FailOnEmergency = false,
                                              FailOnPowerFailure = false,
                                              FailOnManualExecution = false,
                                              AuditLevel = AuditLevel.Resource
                                          });
            }
        }

        protected override double GetSignalFactor()
        {
            // Because && binds tighter than ?:, the whole conjunction selects the Int64 branch.
            // Int64 Digits = 3 gives 10^-3 = 0.001. Otherwise SignalConfig.Digits = 3 gives
            // 10^-(3-1) = 0.01. With neither configuration present, the factor is 1.
            return UseInt64Interface && (m_FpdConfig != null) && (m_FpdConfig.Int64SignalConfig != null) ? Math.Pow(10, -m_FpdConfig.Int64SignalConfig.Digits) : (DetectorConfig != null && DetectorConfig.SignalConfig != null ? Math.Pow(10, -(DetectorConfig.SignalConfig.Digits - 1)) : 1);
        }

        protected override TextParam GetFirmwareParam()
        {
            // The firmware version is read from the detector at its configured location.
            return new FPD_FirmwareVersion(DetectorConfig.Location);
        }

        protected override TextParam GetSerialNumberParam()
        {
            return new FPD_SerialNumber(DetectorConfig.Location);
        }

        protected override void GetTemperatureControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // The state is read back through the FPD_ parameter but written through the DetMethod_
            // method parameter.
            readParam = new FPD_BaseTemperatureOn(DetectorConfig.Location);
            writeParam = new DetMethod_TemperatureOn(DetectorConfig.Location);
        }

        protected override void GetTemperatureStructParams(out TemperatureParam readParamNominal, out TemperatureParam writeParamNominal, out TemperatureParam readParamValue)
        {
            // The nominal read, nominal write and actual readback all use the unit from
            // TemperatureConfig.
            readParamNominal = new FPD_BaseTemperatureSet(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_TemperatureSet(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new FPD_BaseTemperatureAct(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        protected override void GetFuelFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // In this module the fuel flow is mapped to hydrogen.
            readParam = new FPD_HydrogenFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_HydrogenFlowOn(DetectorConfig.Location);
        }

        protected override void GetFuelFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new FPD_HydrogenFlowSet(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_HydrogenFlowSet(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
            // The actual hydrogen flow is read in the same FuelFlowConfig unit as the setpoint.
            readParamValue = new FPD_HydrogenFlowAct(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
        }

        protected override void GetUtilFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // In this module the utility flow is mapped to air.
            readParam = new FPD_AirFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_AirFlowOn(DetectorConfig.Location);
        }

        protected override void GetUtilFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new FPD_AirFlowSet(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_AirFlowSet(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
            readParamValue = new FPD_AirFlowAct(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
        }

        protected override void GetSignalLevelParam(out FloatParam param)
        {
            // The signal level is reported in the unit from SignalConfig.
            param = new FPD_SignalLevel(DetectorConfig.Location, DetectorConfig.SignalConfig.UserDefinedUnit);
        }

        protected override void GetManifoldTemperatureParam(out TemperatureParam param)
        {
            // The manifold temperature shares the unit of the detector temperature configuration.
            param = new FPD_ManifoldTemperatureAct(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        protected override void GetFlameOnParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // One parameter object serves both directions, so the flame on/off value is read back
            // from the method parameter itself; the actual flame state comes separately from
            // GetFlameStatusParam.
            readParam = writeParam = new DetMethod_FPD_FlameOn(DetectorConfig.Location);
        }

        protected override void GetFlameStatusParam(out EnumerationParam<FlameStatus> readParam)
        {
            // The flame state is reported as a FlameStatus enumeration.
            readParam = new FPD_FlameOn(DetectorConfig.Location);
        }

        protected override void GetIgnitionThresholdParam(out FixedParam param, out PropertyConfig propCfg)
        {
            // The property configuration and the parameter unit both come from the FPD-specific
            // IgnitionThreshold entry instead of the generic DetectorConfig.
            propCfg = m_FpdConfig.IgnitionThreshold;
            param = new DetMethod_FID_IgnitionThreshold(DetectorConfig.Location, m_FpdConfig.IgnitionThreshold.UserDefinedUnit);
        }

        /// <summary>
        /// Initializes PmtVoltageProperty
        /// </summary>
        private void CreatePmtVoltageProperty()
        {
            DetMethod_FPD_PmtVoltage readParam = new DetMethod_FPD_PmtVoltage(DetectorConfig.Location, m_FpdConfig.PmtVoltage.UserDefinedUnit);
            // Creates the "PmtVoltage" property from one parameter object, with
            // PmtVoltage.LowerLimit and the PmtVoltage config as its bounds source, at
            // AuditLevel.Initializing.
            m_PmtVoltageProperty = CreateDoubleProperty("PmtVoltage", readParam, m_FpdConfig.PmtVoltage.LowerLimit, m_FpdConfig.PmtVoltage, true, AuditLevel.Initializing);
        }

        private void CreateCellTemperatureCtrlProperty()
        {
            var temperatureReadParam = new FPD_CellTemperatureOn(DetectorConfig.Location);
            var temperatureWriteParam = new DetMethod_FPD_CellOn(DetectorConfig.Location);
            // Creates "DetTempCtrl", which reads the cell heater state through
            // FPD_CellTemperatureOn and writes it through DetMethod_FPD_CellOn.
            CreateCtrlProperty("DetTempCtrl", temperatureReadParam, temperatureWriteParam);
        }

        private void CreateCellTemperatureStruct()
        {
            // The nominal setpoint is read back from the detector; the write counterpart below is
            // the method parameter.
            var temperatureNominalReadParam = new FPD_CellTemperatureSet(DetectorConfig.Location, m_FpdConfig.CellTemperature.UserDefinedUnit);
            // The cell temperature setpoint, the nominal and the actual readbacks all use the
            // unit configured for the cell temperature.
            var temperatureNominalWriteParam = new DetMethod_FPD_CellTemperatureSet(DetectorConfig.Location, m_FpdConfig.CellTemperature.UserDefinedUnit);
            var temperatureValueReadParam = new FPD_CellTemperatureAct(DetectorConfig.Location, m_FpdConfig.CellTemperature.UserDefinedUnit);
            // Creates "DetTemp" from the three cell temperature parameters, using
            // m_FpdConfig.CellTemperature as its configuration.
            CreateStructProperty("DetTemp", temperatureNominalReadParam, temperatureNominalWriteParam, temperatureValueReadParam, m_FpdConfig.CellTemperature);
        }
    }
}
