/*
 * Implements the flame ionisation detector module of the Trace1300 driver on top of the shared
 * detector base class, which asks it for device parameters through a set of overridden hooks. Each
 * hook builds read parameters (FID_*), method write parameters (DetMethod_*) or a configuration
 * parameter (Config_*), addressed by the detector's Location and using units from the matching
 * configuration section. Init runs after construction: it adds the flame, flameout-retry and
 * ignition-threshold properties, sets the channel's signal factor, and registers constraint
 * controllers that link flame on/off to the air, hydrogen and temperature controls.
 */
using System;
using System.Collections.Generic;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.ExtendedProperties;

namespace Trace1300.Driver.Modules
{
    using CmSymbols = Mivotor.Chromeleon.Symbols;
    /// <summary>
    /// FID Driver Class.  
    /// </summary>
    internal class FID : TraceBaseDetectorModule
    {
        #region Constructor
        // Create the Callbacks and the Readonly Properties needed for the System Controller (Communication Loop)
        /// <summary>
        /// The constructor of FID is internal and can only be called within Trace1300 assembly.
        /// </summary>
        internal FID(GcUtils.ConfigurationHelper.DetectorConfig detCfg, GcMain gcMain, TimedEventsMethodModule eventsModule)
            : base(detCfg, gcMain, eventsModule, string.Format(PropertyHelpText.HID_DetectorDevice, PropertyHelpText.HID_FID))
        {
            // The `as` cast yields null for any other config type, so a non-FID config stops
            // construction here; later code such as GetIgnitionThresholdParam dereferences
            // m_FidConfig without a null check and relies on this.
            m_FidConfig = DetectorConfig as Trace1300Utils.FIDConfig;
            if (m_FidConfig == null)
                throw new ArgumentException("DetectorConfig should be of type FIDConfig");
        }
        #endregion

        #region Module Overrides
        // Use this function to create symbols that "belong" to the module.  This is done commonly
        // with module symbols that reside under the GC Instrument in Chromeleon, such as method variables.
        /// <summary>
        /// Initialize the Instance.
        /// </summary>
        /// <param name="driver">The Driver Interface.</param>
        /// <param name="owner">The Owner.</param>
        public override void Init(GcUtils.Modules.IDriverInfo driver, CmSymbols.IDevice owner)
        {
            // Base initialisation runs first, before the FID-specific properties; FlameOn,
            // TemperatureCtrl, AirFlowCtrl, HydrogenFlowCtrl and Channel, tested below, are not
            // assigned in this class.
            base.Init(driver, owner);

            // Fills m_FlameoutRetryProperty, which the controller block below requires to be
            // non-null.
            CreateFlameOnProperty();      // Creates a boolean method symbol.
            CreateFlameoutRetryProperty(); // Creates a boolean method symbol.
            CreateIgnitionThresholdProperty();

            if (Channel != null && DetectorConfig != null && DetectorConfig.SignalConfig != null)
            {
                // Example: with the 32-bit interface and SignalConfig.Digits = 3, GetSignalFactor
                // returns 10^-2 = 0.01.
                Channel.SignalFactorProperty.Update(GetSignalFactor());
            }

            // If any of these properties is missing, none of the four constraint controllers is
            // registered and flame on/off has no effect on the other controls.
            if (FlameOn != null && m_FlameoutRetryProperty != null && IgnitionThreshold != null && TemperatureCtrl != null && AirFlowCtrl != null && HydrogenFlowCtrl != null &&
                HydrogenFlowCtrl != null)
            {
                // Cached as the trigger property shared by the ready-for-download,
                // dependent-properties and acquisition controllers below.
                m_FlameOnOffProperty = FlameOn.CmProperty;

                // download only the ignition threshold
                // if flame off then flameoutretry (off), ignition threshold (don't care - hence download)
                // if flame on then flameout retry (on/off), ignition threshold (require download)
                CmHelpers.ConstraintController.PropertyStepsReadyForDownloadController ignThreshold =
                    new CmHelpers.ConstraintController.PropertyStepsReadyForDownloadController(
                    new CmSymbols.IProperty[] { IgnitionThreshold.CmProperty, m_FlameOnOffProperty, m_FlameoutRetryProperty.CmProperty });
                // Groups ignition threshold, flame on/off and flameout retry so their method steps
                // are checked together; the Fail flags stop emergency, power-failure and manual
                // execution from failing the check.
                ignThreshold.FailOnEmergency = false;
                ignThreshold.FailOnPowerFailure = false;
                ignThreshold.FailOnManualExecution = false;
                // Lets a single formula assignment satisfy the group.
                ignThreshold.AllowSingleFormulaAssignment = true;
                ConstraintControllers.Add(ignThreshold);

                // if flame on then set to one
                // startup this time to be on
                CmHelpers.ConstraintController.DependentPropertiesController depPropsOn = new CmHelpers.ConstraintController.DependentPropertiesController(
                    m_FlameOnOffProperty, GcUtils.Defines.OnOff.On, new Dictionary<CmSymbols.IProperty, object[]> {
                    {AirFlowCtrl.CmProperty, new object[] { GcUtils.Defines.OnOff.On } },
                    {HydrogenFlowCtrl.CmProperty, new object[] { GcUtils.Defines.OnOff.On } },
                    {TemperatureCtrl.CmProperty, new object[] { GcUtils.Defines.OnOff.On } }
                });
                // When flame is set On, air flow, hydrogen flow and temperature control are all
                // switched On with it.
                depPropsOn.FailOnEmergency = false;
                depPropsOn.FailOnPowerFailure = false;
                depPropsOn.FailOnManualExecution = false;
                depPropsOn.AuditLevel = CmSymbols.AuditLevel.Normal;
                ConstraintControllers.Add(depPropsOn);

                // if flame off then set to zero
                // startup this time to be off
                CmHelpers.ConstraintController.DependentPropertiesController depPropsOff = new CmHelpers.ConstraintController.DependentPropertiesController(
                    m_FlameOnOffProperty, GcUtils.Defines.OnOff.Off, new Dictionary<CmSymbols.IProperty, object[]> {
                    {AirFlowCtrl.CmProperty, new object[] { GcUtils.Defines.OnOff.Off } },
                    {HydrogenFlowCtrl.CmProperty, new object[] { GcUtils.Defines.OnOff.Off } }
                });
                // Switching flame Off turns off only air and hydrogen; temperature control is not
                // in this dictionary and keeps its current state.
                depPropsOff.FailOnEmergency = false;
                depPropsOff.FailOnPowerFailure = false;
                depPropsOff.FailOnManualExecution = false;
                depPropsOff.AuditLevel = CmSymbols.AuditLevel.Normal;
                ConstraintControllers.Add(depPropsOff);

                // Ties flame on/off to acquisition on Channel, with On as the value the flame
                // property must hold while data is acquired.
                CmHelpers.ConstraintController.ValueDuringAcquisitionController<GcUtils.Defines.OnOff> valueDuringAcqController =
    new CmHelpers.ConstraintController.ValueDuringAcquisitionController<GcUtils.Defines.OnOff>(
        Channel, new Dictionary<CmSymbols.IProperty, GcUtils.Defines.OnOff>
        { { m_FlameOnOffProperty, GcUtils.Defines.OnOff.On } });
                valueDuringAcqController.FailOnEmergency = false;
                valueDuringAcqController.FailOnPowerFailure = false;
                valueDuringAcqController.FailOnManualExecution = false;
                valueDuringAcqController.AuditLevel = CmSymbols.AuditLevel.Normal;
                ConstraintControllers.Add(valueDuringAcqController);
            }
        }
        #endregion

        /// <inheritdoc />
        protected override double GetSignalFactor()
        {
            // The Int64 path uses Digits directly: Digits = 4 gives 10^-4 = 0.0001.
            if (UseInt64Interface && m_FidConfig != null && m_FidConfig.Int64SignalConfig != null)
            {
                return Math.Pow(10, -m_FidConfig.Int64SignalConfig.Digits);
            }

            // Fallback when the Int64 interface is off or has no config.
            if (DetectorConfig != null && DetectorConfig.SignalConfig != null)
            {
                // Here one digit is subtracted first: Digits = 3 gives 10^-(3-1) = 0.01.
                return Math.Pow(10, -(DetectorConfig.SignalConfig.Digits - 1));
            }
            // Without any signal configuration the raw value is used unscaled.
            return 1;
        }

        /// <inheritdoc />
        protected override TextParam GetFirmwareParam()
        {
            // Firmware version is read from the FID at this detector's location.
            return new FID_FirmwareVersion(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override TextParam GetSerialNumberParam()
        {
            return new FID_SerialNumber(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override void GetTemperatureControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // The on/off state is read from the detector while changes are written to the detector
            // method.
            readParam = new FID_TemperatureOn(DetectorConfig.Location);
            writeParam = new DetMethod_TemperatureOn(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override void GetTemperatureStructParams(out TemperatureParam readParamNominal,
            out TemperatureParam writeParamNominal,
            out TemperatureParam readParamValue)
        {
            // Nominal setpoint read, nominal setpoint write and actual value, all in the
            // temperature config's user-defined unit.
            readParamNominal = new FID_TemperatureSet(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_TemperatureSet(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new FID_TemperatureAct(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        /// <inheritdoc />
        protected override void GetMakeupFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // Same read/write split as temperature, applied to makeup gas flow.
            readParam = new FID_MakeupFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_MakeupFlowOn(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override void GetMakeupFlowStructParams(out FlowParam readParamNominal,
            out FlowParam writeParamNominal,
            out FlowParam readParamValue)
        {
            // Units come from MakeUpFlowConfig; a missing section there throws
            // NullReferenceException here.
            readParamNominal = new FID_MakeupFlowSet(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_MakeupFlowSet(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            readParamValue = new FID_MakeupFlowAct(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
        }

        /// <inheritdoc />
        protected override void GetFuelFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // For this detector the base class's fuel flow maps to hydrogen.
            readParam = new FID_HydrogenFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_HydrogenFlowOn(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override void GetFuelFlowStructParams(out FlowParam readParamNominal,
            out FlowParam writeParamNominal,
            out FlowParam readParamValue)
        {
            // Hydrogen setpoint and actual values use the FuelFlowConfig unit.
            readParamNominal = new FID_HydrogenFlowSet(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_HydrogenFlowSet(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
            readParamValue = new FID_HydrogenFlowAct(DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
        }

        /// <inheritdoc />
        protected override void GetUtilFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // The base class's utility flow maps to air for this detector.
            readParam = new FID_AirFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_AirFlowOn(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override void GetUtilFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out  FlowParam readParamValue)
        {
            // Air setpoint and actual values use the UtilFlowConfig unit.
            readParamNominal = new FID_AirFlowSet(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_AirFlowSet(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
            readParamValue = new FID_AirFlowAct(DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
        }

        /// <inheritdoc />
        protected override void GetMakeupGasTypeParam(out MakeupGasTypeParam param)
        {
            // Makeup gas type comes from a configuration parameter, not a method parameter.
            param = new Config_MakeupGasType(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override void GetSignalLevelParam(out FloatParam param)
        {
            // Signal level is reported in the SignalConfig unit.
            param = new FID_SignalLevel(DetectorConfig.Location, DetectorConfig.SignalConfig.UserDefinedUnit);
        }

        /// <inheritdoc />
        protected override void GetManifoldTemperatureParam(out TemperatureParam param)
        {
            // Manifold temperature is read-only and shares the detector temperature unit.
            param = new FID_ManifoldTemperatureAct(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        /// <inheritdoc />
        protected override void GetFlameOnParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // One method parameter instance serves as both read and write side of the flame on/off
            // control.
            writeParam = readParam = new DetMethod_FID_FlameOn(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override void GetFlameStatusParam(out EnumerationParam<Utils.FlameStatus> readParam)
        {
            // The actual flame status is a separate read-only enumeration, so a requested On can
            // differ from the reported flame state.
            readParam = new FID_FlameOn(DetectorConfig.Location);
        }

        /// <inheritdoc />
        protected override void GetIgnitionThresholdParam(out FixedParam param, out GcUtils.ConfigurationHelper.PropertyConfig propCfg)
        {
            // The property limits and units come from the FID config's IgnitionThreshold section,
            // and the write parameter uses the same unit.
            propCfg = m_FidConfig.IgnitionThreshold;
            param = new DetMethod_FID_IgnitionThreshold(DetectorConfig.Location, m_FidConfig.IgnitionThreshold.UserDefinedUnit);
        }

        #region Private Methods
        /// <summary>
        /// Builds the "FlameoutRetry" control property with one method parameter as both read and
        /// write side, as for flame on.
        /// </summary>
        private void CreateFlameoutRetryProperty()
        {
            var flameOutRetryParam = new DetMethod_FID_FlameOutRetryOn(DetectorConfig.Location);
            m_FlameoutRetryProperty = CreateCtrlProperty("FlameoutRetry",
                flameOutRetryParam,
                flameOutRetryParam);
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Flame on/off property taken from FlameOn in Init; trigger for the dependent-property and
        /// acquisition controllers.
        /// </summary>
        private CmSymbols.IIntProperty m_FlameOnOffProperty;
        /// <summary>
        /// Flameout-retry property, grouped with the ignition threshold for download readiness.
        /// </summary>
        private IntegerPropertyEx m_FlameoutRetryProperty;

        /// <summary>
        /// FID-typed view of DetectorConfig, set once in the constructor and never null after it
        /// succeeds.
        /// </summary>
        private readonly Trace1300Utils.FIDConfig m_FidConfig;
        #endregion
    }
}
