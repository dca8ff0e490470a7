/*
 * Adapts the shared detector module to a detector whose three gases are named Gas1, Gas2 and Gas3
 * in its hardware parameters. The constructor checks the configuration type, and the overrides
 * return read/write parameter pairs and property names. The base class turns these into device
 * properties. Init first runs the base setup and then adds the read-only ADC full-scale and
 * gas-type properties. Last, it pushes the signal scaling factor to the channel. Each
 * configuration property picks a main or auxiliary parameter class from the detector's location.
 */
using System;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Utils;
using Trace1300Utils;
using Mivotor.Chromeleon.Symbols;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using GcUtils.Modules;
using CmHelpers;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Sits under TraceBaseDetectorModule and only supplies detector-specific parameters and names
    /// through overrides.
    /// </summary>
    internal class GDI: TraceBaseDetectorModule
    {
        /// <summary>
        /// Same object as DetectorConfig, typed as GDIConfig so the Int64 signal settings and the
        /// ADC full-scale choices can be read. The constructor guarantees it is non-null.
        /// </summary>
        private readonly GDIConfig m_GdiConfig;

        /// <summary>
        /// The help text passed to the base is the generic detector-device text with the GDI text
        /// formatted into it.
        /// </summary>
        internal GDI (DetectorConfig detCfg, GcMain gcMain, TimedEventsMethodModule eventsModule)
            : base (detCfg, gcMain, eventsModule, string.Format (PropertyHelpText.HID_DetectorDevice, PropertyHelpText.HID_GDI))
        {
            // An `as` cast gives null for a config of any other type rather than throwing, so the
            // check below turns that case into an explicit ArgumentException.
            m_GdiConfig = detCfg as GDIConfig;

            // if this is null, we've been coded improperly or something seriously is wrong at a lower level.
            if (m_GdiConfig == null)
            {
                 throw new ArgumentException("DetectorConfig should be of type GDIConfig");
            }
        }

        public override void Init (IDriverInfo driver, IDevice owner)
        {
            // Base initialisation runs first, so Channel and the base-created properties exist
            // before the extra properties and the signal factor are set below.
            base.Init (driver, owner);
            // These four properties are created with AuditLevel.NoChangeAllowed, so they report
            // configured values and are not meant to be set from a method.
            CreateAdcFullScaleProperty ();
            CreateGas1GasTypeProperty ();
            CreateGas2GasTypeProperty ();
            CreateGas3GasTypeProperty ();

            // Each part of the chain is checked because Channel or SignalConfig may be absent. In
            // that case the factor update is skipped and nothing throws.
            if (Channel!=null&&DetectorConfig!=null&&DetectorConfig.SignalConfig!=null)  Channel.SignalFactorProperty.Update (GetSignalFactor ());
        }

        /// <summary>
        /// Gives the multiplier that turns raw integer signal counts into the user unit. The Int64
        /// path takes priority over the plain signal settings, and 1 is the fallback.
        /// </summary>
        protected override double GetSignalFactor ()
        {
            // if we're updating according to the int interface, we can get our chromeleon scaling factors from the units setup in hardware
            if (UseInt64Interface&&m_GdiConfig!=null&&m_GdiConfig.Int64SignalConfig!=null)
            {
                // On the Int64 interface the factor is 10 to the minus Digits. For example, Digits
                // = 3 gives 0.001, so a raw value of 12345 reads as 12.345.
                return Math.Pow (10, -(double)m_GdiConfig.Int64SignalConfig.Digits);
            }

            // not much to do otherwise
            if (DetectorConfig!=null&&DetectorConfig.SignalConfig!=null)
            {
                // The non-Int64 path uses one digit fewer. For example, Digits = 3 gives 10^-2 =
                // 0.01, so 12345 reads as 123.45.
                return Math.Pow (10, -(DetectorConfig.SignalConfig.Digits-1));
            }
            // Reached only when there is no signal configuration at all, which leaves raw values
            // unscaled.
            return 1;
        }

        /// <summary>
        /// Firmware and serial-number text parameters are built for this detector's location, so
        /// two detectors at different locations read their own values.
        /// </summary>
        protected override TextParam GetFirmwareParam ()
        {
            return new GDI_FirmwareVersion (DetectorConfig.Location);
        }

        protected override TextParam GetSerialNumberParam ()
        {
            return new GDI_SerialNumber (DetectorConfig.Location);
        }

        /// <summary>
        /// Temperature on/off is read from a GDI-specific parameter but written through the shared
        /// detector method parameter at the same location.
        /// </summary>
        protected override void GetTemperatureControllerParam (out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new GDI_TemperatureOn (DetectorConfig.Location);
            writeParam = new DetMethod_TemperatureOn (DetectorConfig.Location);
        }

        /// <summary>
        /// Setpoint reads, setpoint writes and actual-value reads all use the temperature unit
        /// chosen by the user, so the three stay comparable.
        /// </summary>
        protected override void GetTemperatureStructParams (out TemperatureParam readParamNominal, out TemperatureParam writeParamNominal, out TemperatureParam readParamValue)
        {
            readParamNominal = new GDI_TemperatureSet (DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_TemperatureSet (DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new GDI_TemperatureAct (DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        /// <summary>
        /// The base class's fuel flow maps to Gas1 here. Reads come from the Gas1 parameters, while
        /// writes go through the method's hydrogen-flow parameters.
        /// </summary>
        protected override void GetFuelFlowControllerParam (out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new GDI_Gas1FlowOn (DetectorConfig.Location);
            writeParam = new DetMethod_HydrogenFlowOn (DetectorConfig.Location);
        }

        protected override void GetFuelFlowStructParams (out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new GDI_Gas1FlowSet (DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_HydrogenFlowSet (DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
            readParamValue = new GDI_Gas1FlowAct (DetectorConfig.Location, DetectorConfig.FuelFlowConfig.UserDefinedUnit);
        }

        /// <summary>
        /// These names become the property names the base module creates, so changing them renames
        /// the properties that methods and reports refer to.
        /// </summary>
        protected override string FuelFlowControllerPropertyName
        {
            get { return "Gas1FlowCtrl"; }
        }

        protected override string FuelFlowStructPropertyName
        {
            get { return "Gas1Flow"; }
        }

        /// <summary>
        /// The utility flow maps to Gas2 for reads and to the method's air-flow parameters for
        /// writes, with units from UtilFlowConfig.
        /// </summary>
        protected override void GetUtilFlowControllerParam (out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new GDI_Gas2FlowOn (DetectorConfig.Location);
            writeParam = new DetMethod_AirFlowOn (DetectorConfig.Location);
        }

        protected override void GetUtilFlowStructParams (out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new GDI_Gas2FlowSet (DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_AirFlowSet (DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
            readParamValue = new GDI_Gas2FlowAct (DetectorConfig.Location, DetectorConfig.UtilFlowConfig.UserDefinedUnit);
        }

        protected override string UtilFlowControllerPropertyName
        {
            get { return "Gas2FlowCtrl"; }
        }

        protected override string UtilFlowStructPropertyName
        {
            get { return "Gas2Flow"; }
        }

        /// <summary>
        /// The makeup flow maps to Gas3 for reads and to the method's makeup-flow parameters for
        /// writes, with units from MakeUpFlowConfig.
        /// </summary>
        protected override void GetMakeupFlowControllerParam (out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new GDI_Gas3FlowOn (DetectorConfig.Location);
            writeParam = new DetMethod_MakeupFlowOn (DetectorConfig.Location);
        }

        protected override void GetMakeupFlowStructParams (out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new GDI_Gas3FlowSet (DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            writeParamNominal = new DetMethod_MakeupFlowSet (DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
            readParamValue = new GDI_Gas3FlowAct (DetectorConfig.Location, DetectorConfig.MakeUpFlowConfig.UserDefinedUnit);
        }

        protected override string MakeupFlowControllerPropertyName
        {
            get { return "Gas3FlowCtrl"; }
        }

        protected override string MakeupFlowStructPropertyName
        {
            get { return "Gas3Flow"; }
        }

        /// <summary>
        /// The signal level is read in the signal's user-defined unit, not in the Int64 signal
        /// unit.
        /// </summary>
        protected override void GetSignalLevelParam (out FloatParam param)
        {
            param = new GDI_SignalLevel (DetectorConfig.Location, DetectorConfig.SignalConfig.UserDefinedUnit);
        }

        /// <summary>
        /// The manifold temperature is read-only and shares the detector temperature unit.
        /// </summary>
        protected override void GetManifoldTemperatureParam (out TemperatureParam param)
        {
            param = new GDI_ManifoldTemperatureAct (DetectorConfig.Location, DetectorConfig.TemperatureConfig.UserDefinedUnit);
        }

        private void CreateMaxTemperatureProperty ()
        {
            TemperatureParam maxTempParam;

            if (DetectorConfig.Location!=Location.AuxRight&&DetectorConfig.Location!=Location.AuxLeft)
            {
                maxTempParam = new Config_GDIMaxTemp (DetectorConfig.Location);
            }
            else
            {
                maxTempParam = new Config_AuxGDIMaxTemp (DetectorConfig.Location);
            }

            CreateDoubleProperty ("MaxTemperature", maxTempParam, DetectorConfig.TemperatureConfig.UpperLimit, DetectorConfig.TemperatureConfig, false, AuditLevel.NoChangeAllowed);
        }

        /// <summary>
        /// Pairs the Gas1 hardware parameter with the fuel-flow gas-type selection and its
        /// supported list from the shared detector config.
        /// </summary>
        private void CreateGas1GasTypeProperty ()
        {
            GdiGasTypeParam gasTypeParam;

            // Only AuxRight and AuxLeft use the Aux parameter class. Every other location,
            // including any added later, falls into the main branch.
            if (DetectorConfig.Location!=Location.AuxRight&&DetectorConfig.Location!=Location.AuxLeft)
            {
                gasTypeParam = new Config_GDIGas1GasType (DetectorConfig.Location);
            }
            else
            {
                gasTypeParam = new Config_AuxGDIGas1GasType (DetectorConfig.Location);
            }

            // The supported gas types limit the enum values the property offers, and the selected
            // type is its initial value.
            CreateEnumProperty ("Gas1GasType", gasTypeParam, DetectorConfig.SelectedFuelFlowGasType, false, AuditLevel.NoChangeAllowed, DetectorConfig.SupportedFuelFlowGasTypes);
        }

        private void CreateGas2GasTypeProperty ()
        {
            GdiGasTypeParam gasTypeParam;

            if (DetectorConfig.Location!=Location.AuxRight&&DetectorConfig.Location!=Location.AuxLeft)
            {
                gasTypeParam = new Config_GDIGas2GasType (DetectorConfig.Location);
            }
            else
            {
                gasTypeParam = new Config_AuxGDIGas2GasType (DetectorConfig.Location);
            }

            CreateEnumProperty ("Gas2GasType", gasTypeParam, DetectorConfig.SelectedUtilFlowGasType, false, AuditLevel.NoChangeAllowed, DetectorConfig.SupportedUtilFlowGasTypes);
        }

        private void CreateGas3GasTypeProperty ()
        {
            GdiGasTypeParam gasTypeParam;

            if (DetectorConfig.Location!=Location.AuxRight&&DetectorConfig.Location!=Location.AuxLeft)
            {
                gasTypeParam = new Config_GDIGas3GasType (DetectorConfig.Location);
            }
            else
            {
                gasTypeParam = new Config_AuxGDIGas3GasType (DetectorConfig.Location);
            }

            CreateEnumProperty ("Gas3GasType", gasTypeParam, DetectorConfig.SelectedMakeUpFlowGasType, false, AuditLevel.NoChangeAllowed, DetectorConfig.SupportedMakeUpFlowGasTypes);
        }

        private void CreateGas1FullScaleProperty ()
        {
            FlowParam maxFlowParam;

            if (DetectorConfig.Location!=Location.AuxRight&&DetectorConfig.Location!=Location.AuxLeft)
            {
                maxFlowParam = new Config_GDIGas1FullScale (DetectorConfig.Location);
            }
            else
            {
                maxFlowParam = new Config_AuxGDIGas1FullScale (DetectorConfig.Location);
            }

            CreateDoubleProperty ("Gas1GasFullScale", maxFlowParam, DetectorConfig.FuelFlowConfig.UpperLimit, DetectorConfig.FuelFlowConfig, false, AuditLevel.NoChangeAllowed);
        }

        private void CreateGas2FullScaleProperty ()
        {
            FlowParam maxFlowParam;

            if (DetectorConfig.Location!=Location.AuxRight&&DetectorConfig.Location!=Location.AuxLeft)
            {
                maxFlowParam = new Config_GDIGas2FullScale (DetectorConfig.Location);
            }
            else
            {
                maxFlowParam = new Config_AuxGDIGas2FullScale (DetectorConfig.Location);
            }

            CreateDoubleProperty ("Gas2GasFullScale", maxFlowParam, DetectorConfig.UtilFlowConfig.UpperLimit, DetectorConfig.UtilFlowConfig, false, AuditLevel.NoChangeAllowed);
        }

        private void CreateGas3FullScaleProperty ()
        {
            FlowParam maxFlowParam;

            if (DetectorConfig.Location!=Location.AuxRight&&DetectorConfig.Location!=Location.AuxLeft)
            {
                maxFlowParam = new Config_GDIGas3FullScale (DetectorConfig.Location);
            }
            else
            {
                maxFlowParam = new Config_AuxGDIGas3FullScale (DetectorConfig.Location);
            }

            CreateDoubleProperty ("Gas3GasFullScale", maxFlowParam, DetectorConfig.MakeUpFlowConfig.UpperLimit, DetectorConfig.MakeUpFlowConfig, false, AuditLevel.NoChangeAllowed);
        }

        /// <summary>
        /// The ADC full-scale choices come from GDIConfig rather than DetectorConfig, which is why
        /// m_GdiConfig is used here.
        /// </summary>
        private void CreateAdcFullScaleProperty ()
        {
            AdcFullScaleParam maxAdcFullScaleParam;

            if (DetectorConfig.Location!=Location.AuxRight&&DetectorConfig.Location!=Location.AuxLeft)
            {
                maxAdcFullScaleParam = new Config_GDIAdcFullScale (DetectorConfig.Location);
            }
            else
            {
                maxAdcFullScaleParam = new Config_AuxGDIAdcFullScale (DetectorConfig.Location);
            }

            // As with the gas types, the supported full scales limit the enum values and the
            // selected one is the initial value.
            CreateEnumProperty ("AdcFullScale", maxAdcFullScaleParam, m_GdiConfig.SelectedAdcFullScale, false, AuditLevel.NoChangeAllowed, m_GdiConfig.SupportedAdcFullScales);
        }
    }
}
