/*
 * Exposes an NPD detector's controls as driver properties on top of TraceBaseDetectorModule. The
 * overridden Get*Param methods give the base detector module read and write parameter objects for
 * temperature, makeup, hydrogen and air flows, signal level, manifold temperature, firmware and
 * serial number. Each of these is addressed by the detector's Location and uses the matching
 * config's user-defined unit. Init then adds the bead power, source saver, bead current and
 * polarization voltage properties, plus bead status when the driver supports extended info. It
 * also sets the channel's signal factor and registers constraint controllers that tie these
 * properties to the temperature and flow controls.
 */
namespace Trace1300.Driver.Modules
{
    using System;
    using System.Collections.Generic;
    using CmHelpers;
    using CmHelpers.ConstraintController;
    using Mivotor.Chromeleon.Symbols;
    using GcUtils.ConfigurationHelper;
    using GcUtils.Defines;
    using GcUtils.Modules;
    using Trace1300.Driver.ExtendedProperties;
    using Trace1300.Driver.MethodParameters;
    using Trace1300.Driver.Properties;
    using Trace1300.Driver.Utils;
    using Trace1300Utils;

    /// <summary>
    /// Requires an NPDConfig, because the Int64 signal digits, source current and polarization
    /// voltage settings are read from that subtype rather than from the generic DetectorConfig.
    /// </summary>
    internal class NPD : TraceBaseDetectorModule
    {
        #region Fields

        /// <summary>
        /// Typed view of DetectorConfig, set once in the constructor and never null once the
        /// constructor has returned.
        /// </summary>
        private readonly NPDConfig m_NpdConfig;

        /// <summary>
        /// The four property fields stay null until Init creates them, and Init adds its constraint
        /// controllers only if all four are non-null.
        /// </summary>
        private IntegerPropertyEx m_SrcCurrentOnProperty;

        private IntegerPropertyEx m_SrcSaverOnProperty;

        private DoublePropertyEx m_SrcCurrentProperty;

        private DoublePropertyEx m_PolVoltageProperty;

        #endregion

        #region Constructors

        internal NPD(DetectorConfig detCfg, GcMain gcMain, TimedEventsMethodModule eventsModule)
            : base(detCfg, gcMain, eventsModule, string.Format(PropertyHelpText.HID_DetectorDevice, PropertyHelpText.HID_NPD))
        {
            // DetectorConfig is the base class's view of detCfg, and the as-cast yields null both
            // for a null config and for a wrong type, so either case throws ArgumentException.
            m_NpdConfig = DetectorConfig as NPDConfig;
            if (m_NpdConfig == null)
                throw new ArgumentException("DetectorConfig should be of type NPDConfig");
        }

        #endregion

        #region Methods

        public override void Init(IDriverInfo driver, IDevice owner)
        {
            // Base initialization runs before the NPD-specific properties are created, so the null
            // checks further down see whatever state the base leaves behind.
            base.Init(driver, owner);
            // The four property creators must run before the constraint controllers are built,
            // because those controllers take the resulting CmProperty objects.
            CreateSourceCurrentOnProperty();
            CreateSourceSaverOnProperty();
            CreateSourceCurrentProperty();
            CreatePolarizationVoltageProperty();

            // Without extended info no BeadStatus property is created at all.
            if ((Driver != null) && Driver.SupportsExtendedInfo)
                CreateBeadStatusProperty();

            // The channel's signal factor is updated only when a signal config exists; see
            // GetSignalFactor for how the scale is derived.
            if ((Channel != null) && (DetectorConfig != null) && (DetectorConfig.SignalConfig != null))
                Channel.SignalFactorProperty.Update(GetSignalFactor());

            // All eight properties must exist; if any one is missing, none of the three constraint
            // controllers is added.
            if ((m_SrcCurrentOnProperty != null) && (m_SrcCurrentProperty != null) &&
                (m_SrcSaverOnProperty != null) && (m_PolVoltageProperty != null) &&
                (TemperatureCtrl != null) && (AirFlowCtrl != null) &&
                (HydrogenFlowCtrl != null) && (MakeupFlowCtrl != null))
            {
                // Groups the four NPD method properties in a download-readiness controller. The
                // failure flags are turned off for emergency, power-failure and manual execution,
                // and a single formula assignment is allowed.
                ConstraintControllers.Add(new PropertyStepsReadyForDownloadController(
                                                                                      new IProperty[]
                                                                                      {
                                                                                          m_SrcCurrentOnProperty.CmProperty, m_SrcSaverOnProperty.CmProperty,
                                                                                          m_SrcCurrentProperty.CmProperty, m_PolVoltageProperty.CmProperty
                                                                                      })
                                                                                          {
                                                                                              FailOnEmergency = false,
                                                                                              FailOnPowerFailure = false,
                                                                                              FailOnManualExecution = false,
                                                                                              AllowSingleFormulaAssignment = true
                                                                                          });

                // Links bead power with the value Off to the air, hydrogen and makeup flow
                // controls, each listed with Off as its only value.
                ConstraintControllers.Add(new DependentPropertiesController(m_SrcCurrentOnProperty.CmProperty, OnOff.Off,
                                                                           new Dictionary<IProperty, object[]>
                                                                           {
                                                                               {
                                                                                   AirFlowCtrl.CmProperty,
                                                                                   new object[] {OnOff.Off}
                                                                               },
                                                                               {
                                                                                   HydrogenFlowCtrl.CmProperty,
                                                                                   new object[]
                                                                                   {
                                                                                       OnOff.Off
                                                                                   }
                                                                               },
                                                                               {
                                                                                   MakeupFlowCtrl.CmProperty,
                                                                                   new object[]
                                                                                   {
                                                                                       OnOff.Off
                                                                                   }
                                                                               }
                                                                           })
                                                                               {
                                                                                   FailOnEmergency = false,
                                                                                   FailOnPowerFailure = false,
                                                                                   FailOnManualExecution = false,
                                                                                   AuditLevel = AuditLevel.Normal
                                                                               }
                                            );

                // Links detector temperature with the value Off to bead power with Off. Together
                // with the controller above, this chains temperature to bead power and bead power
                // to the three flows.
                ConstraintControllers.Add(new DependentPropertiesController(TemperatureCtrl.CmProperty, OnOff.Off,
                                                                           new Dictionary<IProperty, object[]>
                                                                           {
                                                                               {
                                                                                   m_SrcCurrentOnProperty.CmProperty, new object[] {OnOff.Off}
                                                                               }
                                                                           })
                                                                               {
                                                                                   FailOnEmergency = false,
                                                                                   FailOnPowerFailure = false,
                                                                                   FailOnManualExecution = false,
                                                                                   AuditLevel = AuditLevel.Normal
                                                                               }
                    );
            }
        }

        protected override double GetSignalFactor()
        {
            // On the Int64 interface the factor is 10 to the power minus Digits, so Digits 3 gives
            // 0.001. This path needs both the flag and an Int64SignalConfig; if either is missing,
            // the next branch is used.
            if (UseInt64Interface && (m_NpdConfig != null) && (m_NpdConfig.Int64SignalConfig != null))
                return Math.Pow(10, -m_NpdConfig.Int64SignalConfig.Digits);
            // The plain signal config uses Digits minus one, so Digits 3 gives 10^-2 = 0.01, one
            // decade coarser than the Int64 path for the same digit count. Without any signal
            // config the factor stays 1.
            if (DetectorConfig != null && (DetectorConfig.SignalConfig != null))
                return Math.Pow(10, -(DetectorConfig.SignalConfig.Digits - 1));
            return 1;
        }

        protected override TextParam GetFirmwareParam()
        {
            // Firmware and serial number are read through NPD-specific text parameters addressed
            // only by the detector's Location.
            return new NPD_FirmwareVersion(DetectorConfig.Location);
        }

        protected override TextParam GetSerialNumberParam()
        {
            return new NPD_SerialNumber(DetectorConfig.Location);
        }

        protected override void GetTemperatureControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // Read parameters come from the NPD status set and write parameters from the detector
            // method set; every controller getter below follows the same pairing.
            readParam = new NPD_TemperatureOn(DetectorConfig.Location);
            writeParam = new DetMethod_TemperatureOn(DetectorConfig.Location);
        }

        protected override void GetTemperatureStructParams(out TemperatureParam readParamNominal, out TemperatureParam writeParamNominal, out TemperatureParam readParamValue)
        {
            // Nominal readback, nominal write and actual value all take the temperature config's
            // user-defined unit, so the three temperatures are expressed in one unit.
            readParamNominal = new NPD_TemperatureSet(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_TemperatureSet(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new NPD_TemperatureAct(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        protected override void GetMakeupFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new NPD_MakeupFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_MakeupFlowOn(DetectorConfig.Location);
        }

        protected override void GetMakeupFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            // The makeup flow triple uses the MakeUpFlowConfig unit for nominal readback, nominal
            // write and actual value alike.
            readParamNominal = new NPD_MakeupFlowSet(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_MakeupFlowSet(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            readParamValue = new NPD_MakeupFlowAct(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
        }


        protected override void GetFuelFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // The generic fuel flow slot is served by the hydrogen parameters, and the matching
            // struct getter below uses FuelFlowConfig for their unit.
            readParam = new NPD_HydrogenFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_HydrogenFlowOn(DetectorConfig.Location);
        }

        protected override void GetFuelFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new NPD_HydrogenFlowSet(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_HydrogenFlowSet(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
            readParamValue = new NPD_HydrogenFlowAct(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
        }

        protected override void GetUtilFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // The generic utility flow slot is served by the air parameters, whose unit comes from
            // UtilFlowConfig.
            readParam = new NPD_AirFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_AirFlowOn(DetectorConfig.Location);
        }

        protected override void GetUtilFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new NPD_AirFlowSet(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_AirFlowSet(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
            readParamValue = new NPD_AirFlowAct(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
        }

        protected override void GetMakeupGasTypeParam(out MakeupGasTypeParam param)
        {
            // Makeup gas type comes from a configuration parameter rather than an NPD one and
            // takes no unit.
            param = new Config_MakeupGasType(DetectorConfig.Location);
        }

        protected override void GetSignalLevelParam(out FloatParam param)
        {
            // Signal level has only a read parameter and is expressed in the signal config's unit.
            param = new NPD_SignalLevel(DetectorConfig.Location, DetectorConfig.SignalConfig.UserDefinedUnit);
        }

        protected override void GetManifoldTemperatureParam(out TemperatureParam param)
        {
            // Manifold temperature is read-only here and shares the detector temperature unit.
            param = new NPD_ManifoldTemperatureAct(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        private void CreateSourceCurrentOnProperty()
        {
            var paramCurrOn = new DetMethod_NPD_SourceCurrentOn(DetectorConfig.Location);
            // The same parameter object serves as both the read and the write side of the
            // BeadPower property.
            m_SrcCurrentOnProperty = CreateCtrlProperty("BeadPower", paramCurrOn, paramCurrOn);
        }

        private void CreateSourceSaverOnProperty()
        {
            var paramSrcSaverOn = new DetMethod_NPD_SourceSaverOn(DetectorConfig.Location);
            // As with bead power, one parameter object is both the read and the write side of
            // SourceSaverCtrl.
            m_SrcSaverOnProperty = CreateCtrlProperty("SourceSaverCtrl", paramSrcSaverOn, paramSrcSaverOn);
        }

        private void CreateSourceCurrentProperty()
        {
            // The method parameter converts in the SourceCurrent config's user-defined unit.
            var sourceCurrentSetMethodParam = new DetMethod_NPD_SourceCurrentSet(DetectorConfig.Location, m_NpdConfig.SourceCurrent.UserDefinedUnit);
            // BeadCurrent takes its range from the SourceCurrent config, with the lower limit
            // passed separately as well, and changes are audited at Manipulation level.
            m_SrcCurrentProperty = CreateDoubleProperty("BeadCurrent", sourceCurrentSetMethodParam, m_NpdConfig.SourceCurrent.LowerLimit, m_NpdConfig.SourceCurrent, true, AuditLevel.Manipulation);

            // TimedBeadCurrent is a separate property created without a device parameter, with the
            // same lower and upper limits, digits and unit as BeadCurrent.
            var prop = PropertyHelpers.CreateDoubleProperty(Ddk, DDKDevice, "TimedBeadCurrent",
                                PropertyHelpers.GetHelpTextForSymbol("TimedBeadCurrent", PropertyHelpText.ResourceManager),
                                AuditLevel.Manipulation, m_NpdConfig.SourceCurrent.LowerLimit, m_NpdConfig.SourceCurrent.UpperLimit, m_NpdConfig.SourceCurrent.Digits,
                                SymbolFactory.GetUnitName(m_NpdConfig.SourceCurrent.UserDefinedUnit), true);
            if (prop != null)
            {
                // The timed property starts at 0.0 and is handed to the timed-events module under
                // this detector's Location. If creation returned null, the module never receives
                // it.
                prop.Update(0.0);
                TimedEventsMethodModule.SetNpdSourceCurrentProperty(DetectorConfig.Location, prop);
            }
        }

        private void CreatePolarizationVoltageProperty()
        {
            // PolVoltage follows the BeadCurrent pattern, taking its unit, lower limit and range
            // from the PolarizationVoltage config and auditing at Manipulation level.
            var polarizationVoltageSetMethodParam = new DetMethod_NPD_PolarizationVoltageSet(DetectorConfig.Location, m_NpdConfig.PolarizationVoltage.UserDefinedUnit);
            m_PolVoltageProperty = CreateDoubleProperty("PolVoltage", polarizationVoltageSetMethodParam,
                                                m_NpdConfig.PolarizationVoltage.LowerLimit, m_NpdConfig.PolarizationVoltage, true, AuditLevel.Manipulation);
        }

        private void CreateBeadStatusProperty()
        {
            // Repeats the extended-info check from Init, so a call on a driver without extended
            // info creates nothing.
            if (Driver != null && Driver.SupportsExtendedInfo)
            {
                var beadStatusMethodParam = new NPD_BeadStatus(DetectorConfig.Location);
                // The enum property starts at BeadStatus.Off and is fed by the NPD_BeadStatus
                // parameter; the returned property is not stored in a field.
                CreateEnumProperty("BeadStatus", beadStatusMethodParam, BeadStatus.Off, false, AuditLevel.Manipulation);                
            }
        }

        #endregion
    }
}
