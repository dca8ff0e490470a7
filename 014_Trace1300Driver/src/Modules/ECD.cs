/*
 * Electron capture detector built on the shared detector base; its overrides supply ECD-specific
 * parameter objects for firmware, serial number, temperature, makeup flow, gas type, signal level
 * and manifold temperature, and each of them is addressed by DetectorConfig.Location. Init first
 * runs the base setup, then adds four pulse-related double properties: reference current, pulse
 * width, pulse delay and pulse amplitude. It sets the channel's signal factor and groups the four
 * properties in one steps-ready controller. GetMethodParameters trims duplicate pulse delay
 * entries from the download list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Symbols;
using CmHelpers;
using GcUtils.Modules;
using GcUtils.ConfigurationHelper;
using Trace1300Utils;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Utils;
using Trace1300.Driver.Properties;
using CmHelpers.ConstraintController;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Electron capture detector. Derived from TraceBaseDetectorModule
    /// </summary>
    internal class ECD : TraceBaseDetectorModule
    {
        /// <summary>
        /// Each field stays null if CreateDoubleProperty returns nothing; the steps controller in
        /// Init is only built when all four exist.
        /// </summary>
        private DoublePropertyEx m_RefCurrentProperty;
        private DoublePropertyEx m_NegPulseWidthProperty;
        private DoublePropertyEx m_PulseDelayProperty;
        private DoublePropertyEx m_NegPulseAmplProperty;

        private readonly ECDConfig m_EcdConfig;

        /// <summary>
        /// CTOR sets the name, detector configuration, and a reference to the device, where it belongs to
        /// </summary>
        /// <param name="gcMain">reference to the main module (used for autozero)</param>
        /// <param name="eventsModule">Reference to timed event module, where additional peripheral components are ON/OFF </param>
        /// <param name="detCfg">Detector initialization settings</param>
        internal ECD(DetectorConfig detCfg, GcMain gcMain, TimedEventsMethodModule eventsModule)
            : base(detCfg, gcMain, eventsModule, string.Format(PropertyHelpText.HID_DetectorDevice, PropertyHelpText.HID_ECD))
        {
            // After this check m_EcdConfig is non-null, which the Create* methods rely on when
            // they read its sub-configs without testing for null.
            m_EcdConfig = detCfg as ECDConfig;
            if (m_EcdConfig == null) throw new ArgumentException("DetectorConfig should be of type ECDConfig");
        }

        public override void Init(IDriverInfo driver, IDevice owner)
        {
            base.Init(driver, owner);

            // These run after base.Init because they use DetectorConfig and the base's property
            // helpers.
            CreateReferenceCurrentProperty();
            CreateNegativePulseWidthProperty();
            CreatePulseDelayProperty();
            CreateNegativePulseAmplitudeProperty();

            // ReSharper disable PossibleNullReferenceException
            if (Channel != null && DetectorConfig != null && DetectorConfig.SignalConfig != null)
            {
                // Only pushed when a channel and a signal config exist; GetSignalFactor picks the
                // Int64 or standard scaling.
                Channel.SignalFactorProperty.Update(GetSignalFactor());
            }
            // ReSharper restore PossibleNullReferenceException

            //each multiftform member has to have the same 'extendedStepsIsAssigned' value; it gets 'true' as soon as one multiformt field is non-empty
            if (m_RefCurrentProperty != null && m_NegPulseWidthProperty != null
                && m_PulseDelayProperty != null && m_NegPulseAmplProperty != null)
            {
                // The four properties form one multi-step group, and the controller does not fail
                // on emergency, power failure or manual execution.
                var propertyStepsReadyForDownloadController =
                    new PropertyStepsReadyForDownloadController(
                        new IProperty[]
                            {
                                m_RefCurrentProperty.CmProperty,
                                m_NegPulseWidthProperty.CmProperty,
                                m_PulseDelayProperty.CmProperty,
                                m_NegPulseAmplProperty.CmProperty
                            })
                        { FailOnEmergency = false, FailOnPowerFailure = false, FailOnManualExecution = false, AllowSingleFormulaAssignment = true };
                ConstraintControllers.Add(propertyStepsReadyForDownloadController);
            }

        }

        /// <summary>
        /// Int64 path: with Digits 3 the factor is 10^-3 = 0.001. Standard path: with Digits 3 it
        /// is 10^-(3-1) = 0.01, one decade coarser. With neither config the factor is 1.
        /// </summary>
        protected override double GetSignalFactor()
        {
            if (UseInt64Interface 
                && m_EcdConfig != null 
                && m_EcdConfig.Int64SignalConfig != null)
                return Math.Pow(10.0, -m_EcdConfig.Int64SignalConfig.Digits);
            
            if (DetectorConfig != null
                && DetectorConfig.SignalConfig != null)
                return Math.Pow(10.0, -(DetectorConfig.SignalConfig.Digits - 1));
            return 1;
        }

        protected override TextParam GetFirmwareParam()
        {
            // All parameter factories below use DetectorConfig.Location, so the same ECD position
            // is read and written.
            return new ECD_FirmwareVersion(DetectorConfig.Location);
        }

        protected override TextParam GetSerialNumberParam()
        {
            return new ECD_SerialNumber(DetectorConfig.Location);
        }

        protected override void GetTemperatureControllerParam(out NumericParam<int> readParam,
                                                                      out NumericParam<int> writeParam)
        {
            // Reads go through ECD-specific status parameters, while writes use the generic
            // detector method parameters at the same location.
            readParam = new ECD_TemperatureOn(DetectorConfig.Location);
            writeParam = new DetMethod_TemperatureOn(DetectorConfig.Location);
        }

        protected override void GetTemperatureStructParams(out TemperatureParam readParamNominal,
                                                                   out TemperatureParam writeParamNominal,
                                                                   out TemperatureParam readParamValue)
        {
            // Set and actual values share the temperature config's user unit, so they are reported
            // in one scale.
            readParamNominal = new ECD_TemperatureSet(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_TemperatureSet(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new ECD_TemperatureAct(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        protected override void GetMakeupFlowControllerParam(out NumericParam<int> readParam,
                                                                    out NumericParam<int> writeParam)
        {
            readParam = new ECD_MakeupFlowOn(DetectorConfig.Location);
            writeParam = new DetMethod_MakeupFlowOn(DetectorConfig.Location);
        }

        protected override void GetMakeupFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal,
                                                        out FlowParam readParamValue)
        {
            // Makeup flow follows the same read-set, write-set, read-actual pattern as
            // temperature, using the makeup flow config's unit.
            readParamNominal = new ECD_MakeupFlowSet(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_MakeupFlowSet(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            readParamValue = new ECD_MakeupFlowAct(DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
        }

        protected override void GetMakeupGasTypeParam(out MakeupGasTypeParam param)
        {
            param = new Config_MakeupGasType(DetectorConfig.Location);
        }

        protected override void GetSignalLevelParam(out FloatParam param)
        {
            // The signal level is reported in the signal config's user unit, the same config used
            // by GetSignalFactor.
            param = new ECD_SignalLevel(DetectorConfig.Location, DetectorConfig.SignalConfig.UserDefinedUnit);
        }

        protected override void GetManifoldTemperatureParam(out TemperatureParam param)
        {
            param = new ECD_ManifoldTemperatureAct(DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }
        /// <summary>
        /// create reference current property returns property
        /// </summary>
        private void CreateReferenceCurrentProperty()
        {
            //write parameter
            DetMethod_ECD_ReferenceCurrent writeParam = new DetMethod_ECD_ReferenceCurrent(DetectorConfig.Location, m_EcdConfig.ReferenceCurrent.UserDefinedUnit);
            // Passes the config's lower limit together with the full reference current config, and
            // audits changes at Message level.
            m_RefCurrentProperty = CreateDoubleProperty("RefCurrent", writeParam, m_EcdConfig.ReferenceCurrent.LowerLimit,
                m_EcdConfig.ReferenceCurrent, true, AuditLevel.Message);
        }


        /// <summary>
        /// create negative pulse width property returns property
        /// </summary>
        private void CreateNegativePulseWidthProperty()
        {

            //write parameter
            DetMethod_ECD_NegativePulseWidth writeParam = new DetMethod_ECD_NegativePulseWidth(DetectorConfig.Location, m_EcdConfig.NegativePulseWidth.UserDefinedUnit);
            m_NegPulseWidthProperty = CreateDoubleProperty("PulseWidth", writeParam, m_EcdConfig.NegativePulseWidth.LowerLimit,
                m_EcdConfig.NegativePulseWidth, true, AuditLevel.Message);
        }


        /// <summary>
        /// create pulse delay property
        /// </summary>
        private void CreatePulseDelayProperty()
        {
            //write parameter(only instrument read only method write)
            DetMethod_ECD_PulseDelay writeParam = new DetMethod_ECD_PulseDelay(DetectorConfig.Location, m_EcdConfig.NegativePulseWidth.UserDefinedUnit);
            // Unlike the other three, this property audits at InternalEvent level, and a preflight
            // handler is attached to it.
            m_PulseDelayProperty = CreateDoubleProperty("PulseDelay", writeParam, m_EcdConfig.NegativePulseWidth.LowerLimit,
                m_EcdConfig.NegativePulseWidth, true, AuditLevel.InternalEvent);
            if (m_PulseDelayProperty != null && m_PulseDelayProperty.CmProperty != null)
            {
                // Attached only if both the wrapper and its CmProperty exist, so a failed creation
                // leaves the property without the handler.
                m_PulseDelayProperty.CmProperty.OnPreflightSetProperty += OnPreflightSetPulseDelayProperty;
            }
        }

        private void OnPreflightSetPulseDelayProperty(SetPropertyEventArgs args)
        {
            // Manual sets produce a warning on the channel; sets from a running method pass
            // silently.
            if (args.RunContext.IsManual && Channel != null)
            {
                Channel.AuditMessage(AuditLevel.Warning, ErrorMessages.SettingEcdPulseDelayNotAllowed);
            }
        }


        /// <summary>
        /// create negative pulse amplitude property returns property
        /// </summary>
        private void CreateNegativePulseAmplitudeProperty()
        {

            //write parameter
            DetMethod_ECD_NegativePulseAmplitude writeParam = new DetMethod_ECD_NegativePulseAmplitude(DetectorConfig.Location,
                m_EcdConfig.NegativePulseAmplitude.UserDefinedUnit);
            m_NegPulseAmplProperty = CreateDoubleProperty("PulseAmplitude", writeParam, m_EcdConfig.NegativePulseAmplitude.LowerLimit,
                m_EcdConfig.NegativePulseAmplitude, true, AuditLevel.Message);
        }

        /// <summary>
        /// overriden base implementation to avoid params added twice
        /// </summary>
        public override bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext rc)
        {
            // After the base call, every entry matching the pulse delay's group, parameter and
            // location but one is removed, so it is downloaded once. The base result is
            // returned unchanged.
            bool result = base.GetMethodParameters(methodParameters, rc);

            //as soon, as there are any params, and the pulse delay is not set to readonly
            if (methodParameters != null && methodParameters.Count > 0 && m_PulseDelayProperty!=null && m_PulseDelayProperty.MethodParameter!=null)
            {
                //if there are parameters with equal 'groupId, paramId, location' tuples => remove it from the parameter list
                List<IParam> repeatedParams = methodParameters.FindAll(
                  elem => elem.GroupID == m_PulseDelayProperty.MethodParameter.GroupID &&
                  elem.ParamID == m_PulseDelayProperty.MethodParameter.ParamID &&
                  elem.Location == m_PulseDelayProperty.MethodParameter.Location);

                // Skip(1) keeps the first match: for a list A, PD, B, PD only the second PD is
                // removed, leaving A, PD, B.
                if (repeatedParams != null && repeatedParams.Count > 0)
                {
                    foreach (var param in repeatedParams.Skip(1))
                    {
                        methodParameters.Remove(param);
                    }
                }
            }
            return result;
        }
    }
}
