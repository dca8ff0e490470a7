/*
 * Represents a PTV inlet on the GC and turns its settings into Chromeleon-style properties, each
 * backed by an instrument parameter object keyed by the inlet's configured location. The base
 * inlet class calls the protected Get* overrides to obtain parameter objects for pressure, flow,
 * temperature, split, purge, surge, gas saver, backflush and carrier gas. Init adds PTV-only
 * properties for the injection, evaporation, transfer, clean and post-cycle steps, plus backflush
 * and cryogenics ones when the configuration supports them. It then registers constraint
 * controllers. These tie each dependent property to a split mode or an On/Off switch, and one
 * further controller collects the phase and cryo properties for download readiness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Symbols;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Modules;
using GcUtils.Defines;
using CmHelpers.ConstraintController;
using static CmHelpers.UnitConversion;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// The  class for managing a PTV Inlet.
    /// </summary>
    internal class PTV : TraceBaseInletModule
    {
        // local members
        private ExtendedProperties.IntegerPropertyEx m_EvapPhase;
        /// <summary>
        /// Evaporation-step properties. They are kept in fields because AddConstraintControllers
        /// makes each of them depend on the m_EvapPhase switch, and each Create method points its
        /// MethodControllerParameter at that switch's parameter.
        /// </summary>
        private ExtendedProperties.DoublePropertyEx m_EvapRamp;
        private ExtendedProperties.DoublePropertyEx m_EvapTemperature;
        private ExtendedProperties.DoublePropertyEx m_EvapTime;
        private ExtendedProperties.DoublePropertyEx m_EvapPressure;
        private ExtendedProperties.DoublePropertyEx m_EvapFlow;
        /// <summary>
        /// Clean-step properties, kept for the same reason as the evaporation fields: each depends
        /// on the m_CleanPhase switch.
        /// </summary>
        private ExtendedProperties.IntegerPropertyEx m_CleanPhase;
        private ExtendedProperties.DoublePropertyEx m_CleanRamp;
        private ExtendedProperties.DoublePropertyEx m_CleanTemperature;
        private ExtendedProperties.DoublePropertyEx m_CleanTime;
        private ExtendedProperties.DoublePropertyEx m_CleanFlow;
        /// <summary>
        /// Backflush switches. They are assigned only when InletConfig.SupportsBackFlush is true
        /// and otherwise stay null, so every use below must check for null first.
        /// </summary>
        private ExtendedProperties.IntegerPropertyEx m_InjEvapBackflushCtrl;
        private ExtendedProperties.IntegerPropertyEx m_CleanBackflushCtrl;
        /// <summary>
        /// Cryogenics properties. They are assigned only when InletConfig.HasCryogenics is true, so
        /// they stay null on inlets without cryo, and AddConstraintControllers skips their blocks
        /// on that null check.
        /// </summary>
        private ExtendedProperties.IntegerPropertyEx m_CryoCtrl;
        private ExtendedProperties.IntegerPropertyEx m_CryoCoolStage;
        private ExtendedProperties.DoublePropertyEx m_CryoThreshold;
        private ExtendedProperties.DoublePropertyEx m_CryoTimeout;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cfg">The PTV inlet configuration.</param>
        /// <param name="gcMain">The parent GcMain.</param>
        internal PTV(InletConfig cfg, GcMain gcMain)
            : base(cfg, gcMain, String.Format(PropertyHelpText.HID_InletDevice, PropertyHelpText.HID_PTV))
        {
        }

        /// <summary>
        ///  Init the PTV inlet.
        /// </summary>
        /// <param name="driver">The driver info.</param>
        /// <param name="owner">The inlet device.</param>
        public override void Init(IDriverInfo driver, IDevice owner)
        {
            // Run first so the base inlet's setup is done before PTV-specific properties are
            // added. AddConstraintControllers later reads inherited properties such as SplitMode
            // and SplitFlowCtrl, and it null-checks each one, so any the base leaves null just get
            // no controller.
            base.Init(driver, owner);

            // create all the properties
            CreateInjectTimeProperty();
            CreateInjectPressureProperty();
            CreateInjectionFlowProperty();
            // The phase switch must be created before the five evaporation properties that follow,
            // because each of them dereferences m_EvapPhase.MethodParameter. Moving this call
            // after them would throw a NullReferenceException during Init.
            CreateEvapPhaseProperty();
            CreateEvapRampProperty();
            CreateEvapTemperatureProperty();
            CreateEvapTimeProperty();
            CreateEvapPressureProperty();
            CreateEvapFlowProperty();
            // The transfer-step properties are not stored in fields and are not linked to any
            // phase switch or constraint controller in this class.
            CreateTransferRampProperty();
            CreateTransferTemperatureProperty();
            CreateTransferTimeProperty();
            CreateTransferDelayTimeProperty();
            CreateTransferPressureProperty();
            // As with evaporation, CreateCleanPhaseProperty must run before the clean ramp,
            // temperature, time and flow calls, because they read m_CleanPhase.MethodParameter.
            CreateCleanPhaseProperty();
            CreateCleanRampProperty();
            CreateCleanTemperatureProperty();
            CreateCleanTime();
            CreateCleanFlow();
            CreatePostCycleTemperatureProperty();
            CreateRampedPressureCtrl();
            // Backflush properties exist only on inlets configured for backflush. Without them,
            // m_InjEvapBackflushCtrl and m_CleanBackflushCtrl remain null, and the clean-backflush
            // constraint block is skipped.
            if (InletConfig.SupportsBackFlush)
            {
                CreateInjEvapBackflushCtrl();
                CreateCleanBackflushCtrl();
            }
            if (InletConfig.HasCryogenics)
            {
                // CreateCryoCtrl must come before CreateCryoThreshold and CreateCryoTimeout, which
                // read m_CryoCtrl.MethodParameter. CreateCryoCoolProperty does not read it, so its
                // position after them is not constrained.
                CreateCryoCtrl();
                CreateCryoThreshold();
                CreateCryoTimeout();
                CreateCryoCoolProperty();
            }
            // Must stay last: it builds controllers from every field and inherited property
            // created above, and a property created after this call would get no constraint.
            AddConstraintControllers();
        }
        /// <summary>
        /// Firmware version and serial number are supplied as PTV-specific text parameters for this
        /// inlet's location, for the base class to read.
        /// </summary>
        protected override TextParam GetFirmwareParam()
        {
            return new PTV_FirmwareVersion(InletConfig.Location);
        }

        protected override TextParam GetSerialNumberParam()
        {
            return new PTV_SerialNumber(InletConfig.Location);
        }

        /// <summary>
        /// Control-switch hooks follow one pattern. The read side is a PTV_ status parameter, and
        /// the write side is an InletMethod_ method parameter for the same location.
        /// </summary>
        protected override void GetPressureControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new PTV_PressureOn(InletConfig.Location);
            writeParam = new InletMethod_PressureOn(InletConfig.Location);
        }

        /// <summary>
        /// Struct hooks return three parameters. These are the nominal value as read, the nominal
        /// value as written, and the actual value, each built with the unit configured for that
        /// quantity, here the pressure unit.
        /// </summary>
        protected override void GetPressureStructParams(out PressureParam readParamNominal, out PressureParam writeParamNominal, out PressureParam readParamValue)
        {
            readParamNominal = new PTV_PressureSet(InletConfig.Location, InletConfig.PressureConfig.UserDefinedUnit);
            writeParamNominal = new InletMethod_PressureSet(InletConfig.Location, InletConfig.PressureConfig.UserDefinedUnit);
            readParamValue = new PTV_PressureAct(InletConfig.Location, InletConfig.PressureConfig.UserDefinedUnit);
        }
        /// <summary>
        /// Column flow mirrors the pressure hooks: an on/off pair, plus nominal and actual values
        /// in the flow unit from FlowConfig.
        /// </summary>
        protected override void GetFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new PTV_ColumnFlowOn(InletConfig.Location);
            writeParam = new InletMethod_ColumnFlowOn(InletConfig.Location);
        }

        protected override void GetFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new PTV_ColumnFlowSet(InletConfig.Location, InletConfig.FlowConfig.UserDefinedUnit);
            writeParamNominal = new InletMethod_ColumnFlowSet(InletConfig.Location, InletConfig.FlowConfig.UserDefinedUnit);
            readParamValue = new PTV_ColumnFlowAct(InletConfig.Location, InletConfig.FlowConfig.UserDefinedUnit);
        }

        /// <summary>
        /// Vacuum compensation has only one parameter, a method-side on/off, with no separate PTV_
        /// read counterpart.
        /// </summary>
        protected override void GetVacuumCompensationParam(out NumericParam<int> param)
        {
            param = new InletMethod_VacuumCompensationOn(InletConfig.Location);
        }

        protected override void GetTemperatureControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new PTV_TemperatureOn(InletConfig.Location);
            writeParam = new InletMethod_TemperatureOn(InletConfig.Location);
        }

        /// <summary>
        /// Temperature values use TemperatureConfig's user-defined unit. The cryo threshold
        /// parameter below is built with the same unit.
        /// </summary>
        protected override void GetTemperatureStructParams(out TemperatureParam readParamNominal, out TemperatureParam writeParamNominal, out TemperatureParam readParamValue)
        {
            readParamNominal = new PTV_TemperatureSet(InletConfig.Location, InletConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new InletMethod_TemperatureSet(InletConfig.Location, InletConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new PTV_TemperatureAct(InletConfig.Location, InletConfig.TemperatureConfig.UserDefinedUnit);
        }

        protected override void GetSplitFlowControlParams(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new PTV_SplitFlowOn(InletConfig.Location);
            writeParam = new InletMethod_SplitFlowOn(InletConfig.Location);
        }

        /// <summary>
        /// Split flow uses its own unit from SplitFlowConfig, which is separate from the column
        /// flow unit.
        /// </summary>
        protected override void GetSplitFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamNominal = new PTV_SplitFlowSet(InletConfig.Location, InletConfig.SplitFlowConfig.UserDefinedUnit);
            writeParamNominal = new InletMethod_SplitFlowSet(InletConfig.Location, InletConfig.SplitFlowConfig.UserDefinedUnit);
            readParamValue = new PTV_SplitFlowAct(InletConfig.Location, InletConfig.SplitFlowConfig.UserDefinedUnit);
        }

        /// <summary>
        /// Split ratio is created without a unit argument, unlike the time, pressure and flow
        /// parameters around it.
        /// </summary>
        protected override void GetSplitRatioParam(out FixedParam param)
        {
            param = new InletMethod_SplitRatio(InletConfig.Location);
        }

        /// <summary>
        /// Splitless, surge, gas saver and backflush times below all take TimeConfig's user-defined
        /// unit.
        /// </summary>
        protected override void GetSplitlessTimeParam(out FixedParam param)
        {
            param = new InletMethod_SplitlessTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }

        protected override void GetConstantSeptumPurge(out NumericParam<int> param)
        {
            param = new InletMethod_ConstantSeptumPurgeOn(InletConfig.Location);
        }

        protected override void GetPurgeFlowControlParams(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new PTV_PurgeFlowOn(InletConfig.Location);
            writeParam = new InletMethod_PurgeFlowOn(InletConfig.Location);
        }

        protected override void GetPurgeFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            // Both nominal slots get separate instances of InletMethod_PurgeFlowSet, so the
            // nominal purge flow is read from the method parameter rather than from a PTV_ status
            // parameter. Only the actual value comes from PTV_PurgeFlowAct.
            readParamNominal = new InletMethod_PurgeFlowSet(InletConfig.Location, InletConfig.SeptumPurgeFlowConfig.UserDefinedUnit);
            writeParamNominal = new InletMethod_PurgeFlowSet(InletConfig.Location, InletConfig.SeptumPurgeFlowConfig.UserDefinedUnit);
            readParamValue = new PTV_PurgeFlowAct(InletConfig.Location, InletConfig.SeptumPurgeFlowConfig.UserDefinedUnit);
        }

        protected override void GetStopPurgeTimeParams(out FixedParam param)
        {
            // The stop purge time is fixed to PhysUnitEnum.Minutes instead of following
            // TimeConfig's user-defined unit, as the other time parameters in this class do.
            param = new InletMethod_StopPurgeTime(InletConfig.Location, PhysUnitEnum.Minutes);
        }

        /// <summary>
        /// Surge pressure takes its unit from SurgePressureConfig, not from the main
        /// PressureConfig.
        /// </summary>
        protected override void GetSurgePressureParams(out FixedParam param)
        {
            param = new InletMethod_SurgePressure(InletConfig.Location, InletConfig.SurgePressureConfig.UserDefinedUnit);
        }

        protected override void GetSurgeTimeParam(out FixedParam param)
        {
            param = new InletMethod_SurgeTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }

        protected override void GetGasSaverControlParams(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            // Gas saver has no PTV_ status parameter here: read and write are two separate
            // instances of the same method parameter class.
            readParam = new InletMethod_GasSaverOn(InletConfig.Location);
            writeParam = new InletMethod_GasSaverOn(InletConfig.Location);
        }

        protected override void GetGasSaverFlowParam(out FixedParam param)
        {
            param = new InletMethod_GasSaverFlow(InletConfig.Location, InletConfig.GasSaverFlowConfig.UserDefinedUnit);
        }

        protected override void GetGasSaverTimeParam(out FixedParam param)
        {
            param = new InletMethod_GasSaverTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }

        /// <summary>
        /// Backflush enable and its custom-duration switch use the same pattern: two instances of
        /// one method parameter class serve as both read and write.
        /// </summary>
        protected override void GetBackflushEnableControl(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new InletMethod_CTBackflushEnable(InletConfig.Location);
            writeParam = new InletMethod_CTBackflushEnable(InletConfig.Location);
        }

        protected override void GetBackflushStartTime(out FixedParam param)
        {
            param = new InletMethod_CTBackflushStartTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }

        protected override void GetBackflushCustomDuration(out FixedParam param)
        {
            param = new InletMethod_CTBackflushCustomDuration(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }

        protected override void GetBackflushCustomDurationControl(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = new InletMethod_CTBackflushCustomDurationEnable(InletConfig.Location);
            writeParam = new InletMethod_CTBackflushCustomDurationEnable(InletConfig.Location);
        }

        /// <summary>
        /// Carrier gas type is read through a PTV_ parameter for this inlet's location.
        /// </summary>
        protected override void GetGasTypeProperty(out CarrierGasTypeParam param)
        {
            param = new PTV_CarrierGasType(InletConfig.Location);
        }

        /// <summary>
        /// The injection-phase double properties are created with their config's LowerLimit and
        /// config object. The returned property is discarded because no constraint below references
        /// these three.
        /// </summary>
        private void CreateInjectTimeProperty()
        {
            InletMethod_PTV_InjectTime pMethodParam = new InletMethod_PTV_InjectTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
            CreateDoubleProperty("InjectTime", pMethodParam, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, AuditLevel.SampleSet);
        }

        private void CreateInjectPressureProperty()
        {
            InletMethod_PTV_InjectPressure pMethodParam = new InletMethod_PTV_InjectPressure(InletConfig.Location, InletConfig.InjectionPressureConfig.UserDefinedUnit);
            CreateDoubleProperty("InjectPressure", pMethodParam, InletConfig.InjectionPressureConfig.LowerLimit, InletConfig.InjectionPressureConfig, true, AuditLevel.SampleSet);
        }

        private void CreateInjectionFlowProperty()
        {
            // The property is named "InjectionFlow", but it is backed by the
            // InletMethod_PTV_VentFlow parameter and uses InjectionFlowConfig for its limits and
            // unit.
            InletMethod_PTV_VentFlow pMethodParam = new InletMethod_PTV_VentFlow(InletConfig.Location, InletConfig.InjectionFlowConfig.UserDefinedUnit);
            CreateDoubleProperty("InjectionFlow", pMethodParam, InletConfig.InjectionFlowConfig.LowerLimit, InletConfig.InjectionFlowConfig, true, AuditLevel.SampleSet);
        }

        private void CreateEvapPhaseProperty()
        {
            InletMethod_PTV_EvapOn pMethodParam = new InletMethod_PTV_EvapOn(InletConfig.Location);
            // The same parameter instance serves as both the read and the write side of the
            // evaporation on/off property. Its MethodParameter is what the evaporation values
            // below attach to.
            m_EvapPhase = CreateCtrlProperty("EvapPhaseCtrl", pMethodParam, pMethodParam);
        }

        private void CreateEvapRampProperty()
        {
            InletMethod_PTV_EvapRate pMethodParam = new InletMethod_PTV_EvapRate(InletConfig.Location, InletConfig.EvapRampConfig.UserDefinedUnit);
            m_EvapRamp = CreateDoubleProperty("EvapRamp", pMethodParam, InletConfig.EvapRampConfig.LowerLimit, InletConfig.EvapRampConfig, true, AuditLevel.SampleSet);
            // The ramp is tied to the evaporation switch through MethodControllerParameter. The
            // "as" cast yields null if the switch's MethodParameter is not an OnOffParam, and then
            // no controlling switch is set.
            m_EvapRamp.MethodControllerParameter = m_EvapPhase.MethodParameter as OnOffParam;
        }

        private void CreateEvapTemperatureProperty()
        {
            InletMethod_PTV_EvapTemperature pMethodParam = new InletMethod_PTV_EvapTemperature(InletConfig.Location, InletConfig.EvapTemperatureConfig.UserDefinedUnit);
            m_EvapTemperature = CreateDoubleProperty("EvapTemperature", pMethodParam, InletConfig.EvapTemperatureConfig.LowerLimit, InletConfig.EvapTemperatureConfig, true, AuditLevel.SampleSet);
            // Same link as the ramp: the evaporation temperature is governed by the evaporation
            // on/off parameter.
            m_EvapTemperature.MethodControllerParameter = m_EvapPhase.MethodParameter as OnOffParam;
        }

        private void CreateEvapTimeProperty()
        {
            InletMethod_PTV_EvapTime pMethodParam = new InletMethod_PTV_EvapTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
            m_EvapTime = CreateDoubleProperty("EvapTime", pMethodParam, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, AuditLevel.SampleSet);
            // Evaporation time shares TimeConfig's limits and unit with the inject, transfer and
            // clean times.
            m_EvapTime.MethodControllerParameter = m_EvapPhase.MethodParameter as OnOffParam;
        }

        private void CreateEvapPressureProperty()
        {
            InletMethod_PTV_EvapPressure pMethodParam = new InletMethod_PTV_EvapPressure(InletConfig.Location, InletConfig.EvapPressureConfig.UserDefinedUnit);
            m_EvapPressure = CreateDoubleProperty("EvapPressure", pMethodParam, InletConfig.EvapPressureConfig.LowerLimit, InletConfig.EvapPressureConfig, true, AuditLevel.SampleSet);
            // Evaporation pressure takes its limits from EvapPressureConfig, separate from the
            // injection and transfer pressure configs.
            m_EvapPressure.MethodControllerParameter = m_EvapPhase.MethodParameter as OnOffParam;
        }

        private void CreateEvapFlowProperty()
        {
            InletMethod_PTV_EvapFlow pMethodParam = new InletMethod_PTV_EvapFlow(InletConfig.Location, InletConfig.EvapFlowConfig.UserDefinedUnit);
            m_EvapFlow = CreateDoubleProperty("EvapFlow", pMethodParam, InletConfig.EvapFlowConfig.LowerLimit, InletConfig.EvapFlowConfig, true, AuditLevel.SampleSet);
            // Last of the five evaporation values. Each gets the same controller link and also a
            // DependentPropertiesController in AddConstraintControllers.
            m_EvapFlow.MethodControllerParameter = m_EvapPhase.MethodParameter as OnOffParam;
        }

        private void CreateTransferRampProperty()
        {
            InletMethod_PTV_TransferRate pMethodParam = new InletMethod_PTV_TransferRate(InletConfig.Location, InletConfig.TransferRampConfig.UserDefinedUnit);
            // Transfer properties are created and then left unreferenced. Unlike evaporation and
            // clean, they have no phase switch and no MethodControllerParameter.
            CreateDoubleProperty("TransferRamp", pMethodParam, InletConfig.TransferRampConfig.LowerLimit, InletConfig.TransferRampConfig, true, AuditLevel.SampleSet);            
        }

        private void CreateTransferTemperatureProperty()
        {
            InletMethod_PTV_TransferTemperature pMethodParam = new InletMethod_PTV_TransferTemperature(InletConfig.Location, InletConfig.TransferTemperatureConfig.UserDefinedUnit);
            CreateDoubleProperty("TransferTemperature", pMethodParam, InletConfig.TransferTemperatureConfig.LowerLimit, InletConfig.TransferTemperatureConfig, true, AuditLevel.SampleSet);
        }

        private void CreateTransferTimeProperty()
        {
            InletMethod_PTV_TransferTime pMethodParam = new InletMethod_PTV_TransferTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
            CreateDoubleProperty("TransferTime", pMethodParam, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, AuditLevel.SampleSet);
        }

        private void CreateTransferDelayTimeProperty()
        {
            InletMethod_PTV_TransferTemperatureDelay pMethodParam = new InletMethod_PTV_TransferTemperatureDelay(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
            // TransferDelayTime is backed by the transfer temperature delay parameter and shares
            // TimeConfig limits with the other times.
            CreateDoubleProperty("TransferDelayTime", pMethodParam, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, AuditLevel.SampleSet);
        }

        private void CreateTransferPressureProperty()
        {
            InletMethod_PTV_TransferPressure pMethodParam = new InletMethod_PTV_TransferPressure(InletConfig.Location, InletConfig.TransferPressureConfig.UserDefinedUnit);
            CreateDoubleProperty("TransferPressure", pMethodParam, InletConfig.TransferPressureConfig.LowerLimit, InletConfig.TransferPressureConfig, true, AuditLevel.SampleSet);
        }
        private void CreateCleanPhaseProperty()
        {
            InletMethod_PTV_CleanOn pMethodParam = new InletMethod_PTV_CleanOn(InletConfig.Location);
            // Like the evaporation switch, the same parameter object serves as both read and
            // write. The clean values below depend on its MethodParameter.
            m_CleanPhase = CreateCtrlProperty("CleanPhaseCtrl", pMethodParam, pMethodParam);
        }

        private void CreateCleanRampProperty()
        {
            InletMethod_PTV_CleanRate pMethodParam = new InletMethod_PTV_CleanRate(InletConfig.Location, InletConfig.CleanRampConfig.UserDefinedUnit);
            m_CleanRamp = CreateDoubleProperty("CleanRamp", pMethodParam, InletConfig.CleanRampConfig.LowerLimit, InletConfig.CleanRampConfig, true, AuditLevel.SampleSet);
            // Each clean value is tied to the clean on/off parameter in the same way the
            // evaporation values are tied to theirs.
            m_CleanRamp.MethodControllerParameter = m_CleanPhase.MethodParameter as OnOffParam;
        }

        private void CreateCleanTemperatureProperty()
        {
            InletMethod_PTV_CleanTemperature pMethodParam = new InletMethod_PTV_CleanTemperature(InletConfig.Location, InletConfig.CleanTemperatureConfig.UserDefinedUnit);
            m_CleanTemperature = CreateDoubleProperty("CleanTemperature", pMethodParam, InletConfig.CleanTemperatureConfig.LowerLimit, InletConfig.CleanTemperatureConfig, true, AuditLevel.SampleSet);
            m_CleanTemperature.MethodControllerParameter = m_CleanPhase.MethodParameter as OnOffParam;
        }

        private void CreateCleanTime()
        {
            InletMethod_PTV_CleanTime pMethodParam = new InletMethod_PTV_CleanTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
            // Clean time uses the shared TimeConfig limits and unit.
            m_CleanTime = CreateDoubleProperty("CleanTime", pMethodParam, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, AuditLevel.SampleSet);
            m_CleanTime.MethodControllerParameter = m_CleanPhase.MethodParameter as OnOffParam;
        }

        private void CreateCleanFlow()
        {
            InletMethod_PTV_CleanFlow pMethodParam = new InletMethod_PTV_CleanFlow(InletConfig.Location, InletConfig.CleanFlowConfig.UserDefinedUnit);
            // Clean flow has its own config, CleanFlowConfig, separate from the evaporation and
            // injection flow configs.
            m_CleanFlow = CreateDoubleProperty("CleanFlow", pMethodParam, InletConfig.CleanFlowConfig.LowerLimit, InletConfig.CleanFlowConfig, true, AuditLevel.SampleSet);            
            m_CleanFlow.MethodControllerParameter = m_CleanPhase.MethodParameter as OnOffParam;
        }

        private void CreatePostCycleTemperatureProperty()
        {
            InletMethod_PTV_PostCycleTemperatureMode pMethodParam = new InletMethod_PTV_PostCycleTemperatureMode(InletConfig.Location);
            // The post-cycle temperature mode is an enum property whose value set comes from
            // PostCycleTemperatureMode, with Standby passed as the default.
            CreateEnumProperty<PostCycleTemperatureMode>("PostCycleTempMode", pMethodParam, PostCycleTemperatureMode.Standby, true, AuditLevel.SampleSet);
        }

        private void CreateInjEvapBackflushCtrl()
        {
            InletMethod_PTV_InjEvapBackflushEnable pMethodParam = new InletMethod_PTV_InjEvapBackflushEnable(InletConfig.Location);
            // Injection/evaporation backflush defaults to Off. It is stored in a field but is not
            // used by any constraint in AddConstraintControllers; only the clean backflush switch
            // is gated there.
            m_InjEvapBackflushCtrl = CreateEnumProperty<OnOff>("InjEvapBackflushCtrl", pMethodParam, OnOff.Off, true, AuditLevel.SampleSet);
        }

        private void CreateCleanBackflushCtrl()
        {
            InletMethod_PTV_CleanBackflushEnable pMethodParam = new InletMethod_PTV_CleanBackflushEnable(InletConfig.Location);
            // Clean backflush defaults to Off and becomes a dependent of the clean phase switch in
            // AddConstraintControllers.
            m_CleanBackflushCtrl = CreateEnumProperty<OnOff>("CleanBackflushCtrl", pMethodParam, OnOff.Off, true, AuditLevel.SampleSet);
        }

        private void CreateRampedPressureCtrl()
        {
            InletMethod_PTV_PressureRampsOn pMethodParam = new InletMethod_PTV_PressureRampsOn(InletConfig.Location);
            // Ramped pressure control is always created, defaults to Off, and is not kept in a
            // field.
            CreateEnumProperty<OnOff>("RampedPressureCtrl", pMethodParam, OnOff.Off, true, AuditLevel.SampleSet);
        }

        private void CreateCryoCtrl()
        {
            // The cryogenics properties use Config_ parameter classes instead of the InletMethod_
            // classes used elsewhere in this inlet.
            Config_PTVCryogenicsEnable methodParam = new Config_PTVCryogenicsEnable(InletConfig.Location);
            m_CryoCtrl = CreateEnumProperty<OnOff>("CryogenicsCtrl", methodParam, OnOff.Off, true, AuditLevel.SampleSet);
        }

        private void CreateCryoCoolProperty()
        {
            Config_PTVCryogenicsCoolStage methodParam = new Config_PTVCryogenicsCoolStage(InletConfig.Location);
            // The cool stage defaults to CryoCoolStage.Normal. It is the first cryo dependent in
            // AddConstraintControllers, and that block also adds the cryo switch to the download
            // list.
            m_CryoCoolStage = CreateEnumProperty<CryoCoolStage>("CryogenicsCoolStage", methodParam, CryoCoolStage.Normal, true, AuditLevel.SampleSet);
        }

        private void CreateCryoThreshold()
        {
            Config_PTVCryogenicsThreshold pMethodParam = new Config_PTVCryogenicsThreshold(InletConfig.Location, InletConfig.TemperatureConfig.UserDefinedUnit);
            // Unlike the config-driven doubles above, this call passes the literal numbers 40, 40
            // and 200 in place of a config's LowerLimit and config object. The parameter itself
            // still carries TemperatureConfig's user-defined unit.
            m_CryoThreshold = CreateDoubleProperty("CryogenicsThreshold", pMethodParam, 40, 40, 200, true, AuditLevel.SampleSet);
            m_CryoThreshold.MethodControllerParameter = m_CryoCtrl.MethodParameter as OnOffParam;
        }

        private void CreateCryoTimeout()
        {
            Config_PTVCryogenicsTimeout pMethodParam = new Config_PTVCryogenicsTimeout(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
            // Also uses literal numbers, 0, 0 and 30, in place of a config. The parameter's unit
            // comes from TimeConfig.
            m_CryoTimeout = CreateDoubleProperty("CryogenicsTimeout", pMethodParam, 0, 0, 30, true, AuditLevel.SampleSet);
            m_CryoTimeout.MethodControllerParameter = m_CryoCtrl.MethodParameter as OnOffParam;
        }        
        
        /// <summary>
        /// Each block pairs one dependent property with one primary property and the primary values
        /// that enable it. The dependent is wrapped in a DependentPropertiesController that fails
        /// on semantic check and sample execution but not on manual execution, and is audited at
        /// Sample level. Each block runs only when both properties are non-null, so properties
        /// missing for this configuration are skipped. The cryo, evaporation and clean blocks also
        /// gather their properties for the final download-readiness controller.
        /// </summary>
        private void AddConstraintControllers()
        {
            // The 15 is only an initial capacity; the list grows as needed. With cryo and
            // backflush present, it collects 4 cryo, 6 evaporation and 6 clean properties, which
            // is 16. With neither present, it collects 6 evaporation and 5 clean, which is 11.
            List<IProperty> stepsReadyForDownloadProps = new List<IProperty>(15);

            if ((SplitMode != null) && (SplitFlowCtrl != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // Split flow control is enabled for the six listed modes: split, splitless, large
                // volume and the three CT_ variants.
                primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.Split, TracePtvMode.Splitless, TracePtvMode.LargeVolume, TracePtvMode.CT_Split, TracePtvMode.CT_Splitless, TracePtvMode.CT_SplitlessWithSurge });

                // The second argument is null here and in every block except the backflush one,
                // which passes OnOff.On instead.
                DependentPropertiesController ctrl = new DependentPropertiesController(SplitFlowCtrl.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
            }

            if ((SplitMode != null) && (SplitRatio != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // Split ratio applies only in Split and CT_Split, the two split modes.
                primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.Split, TracePtvMode.CT_Split });

                DependentPropertiesController ctrl = new DependentPropertiesController(SplitRatio.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
            }
            if ((SplitMode != null) && (SplitlessTime != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // Splitless time applies in the four splitless-type modes, including LargeVolume,
                // but not in either split mode.
                primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.Splitless, TracePtvMode.LargeVolume, TracePtvMode.CT_Splitless, TracePtvMode.CT_SplitlessWithSurge });

                DependentPropertiesController ctrl = new DependentPropertiesController(SplitlessTime.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
            }
            if ((SplitMode != null) && (SurgePressure != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // Surge pressure, and surge time in the next block, are enabled only by
                // CT_SplitlessWithSurge.
                primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.CT_SplitlessWithSurge  });

                DependentPropertiesController ctrl = new DependentPropertiesController(SurgePressure.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
            }
            if ((SplitMode != null) && (SurgeTime != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.CT_SplitlessWithSurge });

                DependentPropertiesController ctrl = new DependentPropertiesController(SurgeTime.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
            }
            if ((SplitMode != null) && (ConstantSeptumPurge != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // Constant septum purge, and stop purge time in the next block, use three
                // splitless modes. LargeVolume is excluded here, although it is included for
                // splitless time.
                primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.Splitless, TracePtvMode.CT_Splitless, TracePtvMode.CT_SplitlessWithSurge });

                DependentPropertiesController ctrl = new DependentPropertiesController(ConstantSeptumPurge.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
            }
            if ((SplitMode != null) && (StopPurgeTime != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.Splitless, TracePtvMode.CT_Splitless, TracePtvMode.CT_SplitlessWithSurge });

                DependentPropertiesController ctrl = new DependentPropertiesController(StopPurgeTime.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
            }
            if ((SplitMode != null) && (GasSaverCtrl != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // The gas saver uses the same six-mode list as split flow control.
                primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.Split, TracePtvMode.Splitless, TracePtvMode.LargeVolume, TracePtvMode.CT_Split, TracePtvMode.CT_Splitless, TracePtvMode.CT_SplitlessWithSurge });

                DependentPropertiesController ctrl = new DependentPropertiesController(GasSaverCtrl.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
            }
            if ((SplitMode != null) && (BackflushCtrl != null))
            {
               Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
               primDependencies.Add(SplitMode.CmProperty, new object[] { TracePtvMode.CT_Split, TracePtvMode.CT_Splitless, TracePtvMode.CT_SplitlessWithSurge });

               // Backflush is enabled only in the three CT_ modes. This is the only block that
               // passes OnOff.On instead of null as the second argument.
               DependentPropertiesController ctrl = new DependentPropertiesController(BackflushCtrl.CmProperty, OnOff.On, primDependencies);
               ctrl.FailOnManualExecution = false;
               ctrl.FailOnSampleExecution = true;
               ctrl.FailOnSemanticCheck = true;
               ctrl.AuditLevel = AuditLevel.Sample;
               ConstraintControllers.Add(ctrl);
            }

            if ((m_CryoCtrl != null) && (m_CryoCoolStage != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // Cryo dependents are enabled only while the cryogenics switch is On. These
                // properties exist only when HasCryogenics was true in Init.
                primDependencies.Add(m_CryoCtrl.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_CryoCoolStage.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // The cryo switch is added to the download list only in this first cryo block, so
                // it appears once. The threshold and timeout blocks add only their own dependent.
                stepsReadyForDownloadProps.Add(m_CryoCtrl.CmProperty);
                stepsReadyForDownloadProps.Add(m_CryoCoolStage.CmProperty);
            }
            if ((m_CryoCtrl != null) && (m_CryoThreshold != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_CryoCtrl.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_CryoThreshold.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Cryo threshold depends on the cryo switch and is also added to the
                // download-readiness list.
                stepsReadyForDownloadProps.Add(m_CryoThreshold.CmProperty);
            }
            if ((m_CryoCtrl != null) && (m_CryoTimeout != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_CryoCtrl.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_CryoTimeout.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Cryo timeout follows the same pattern as the threshold: one controller plus one
                // download-list entry.
                stepsReadyForDownloadProps.Add(m_CryoTimeout.CmProperty);
            }
            if ((m_EvapPhase != null) && (m_EvapRamp != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // Every evaporation value depends on the evaporation switch being On, matching the
                // MethodControllerParameter links set when the values were created.
                primDependencies.Add(m_EvapPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_EvapRamp.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // As with cryo, the evaporation switch is added once, in its first block with the
                // ramp. The later evaporation blocks add only their dependent property.
                stepsReadyForDownloadProps.Add(m_EvapPhase.CmProperty);
                stepsReadyForDownloadProps.Add(m_EvapRamp.CmProperty);
            }
            if ((m_EvapPhase != null) && (m_EvapTemperature != null ))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_EvapPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_EvapTemperature.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Evaporation temperature depends on the evaporation switch and joins the download
                // list.
                stepsReadyForDownloadProps.Add(m_EvapTemperature.CmProperty);
            }
            if ((m_EvapPhase != null) && (m_EvapTime != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_EvapPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_EvapTime.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Evaporation time is handled the same way: one controller plus one download-list
                // entry.
                stepsReadyForDownloadProps.Add(m_EvapTime.CmProperty);
            }
            if ((m_EvapPhase != null) && (m_EvapPressure != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_EvapPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_EvapPressure.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Evaporation pressure depends on the evaporation switch being On.
                stepsReadyForDownloadProps.Add(m_EvapPressure.CmProperty);
            }
            if ((m_EvapPhase != null) && (m_EvapFlow != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_EvapPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_EvapFlow.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Evaporation flow is the last evaporation dependent, which brings the evaporation
                // entries in the download list to six.
                stepsReadyForDownloadProps.Add(m_EvapFlow.CmProperty);
            }
            if ((m_CleanPhase != null) && (m_CleanRamp != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                // Every clean value depends on the clean switch being On.
                primDependencies.Add(m_CleanPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_CleanRamp.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // The clean switch is added to the download list only here, together with the
                // ramp.
                stepsReadyForDownloadProps.Add(m_CleanPhase.CmProperty);
                stepsReadyForDownloadProps.Add(m_CleanRamp.CmProperty);
            }

            if ((m_CleanPhase != null) && (m_CleanTemperature != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_CleanPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_CleanTemperature.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Clean temperature depends on the clean switch and joins the download list.
                stepsReadyForDownloadProps.Add(m_CleanTemperature.CmProperty);
            }

            if ((m_CleanPhase != null) && (m_CleanTime != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_CleanPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_CleanTime.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Clean time is gated by the clean switch and added to the download list.
                stepsReadyForDownloadProps.Add(m_CleanTime.CmProperty);
            }

            if ((m_CleanPhase != null) && (m_CleanFlow != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_CleanPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_CleanFlow.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                // Clean flow is gated by the clean switch and added to the download list.
                stepsReadyForDownloadProps.Add(m_CleanFlow.CmProperty);
            }

            // The clean backflush switch exists only when backflush is supported. When it exists,
            // it is gated by the clean phase switch and joins the download list, giving six clean
            // entries instead of five.
            if ((m_CleanPhase != null) && (m_CleanBackflushCtrl != null))
            {
                Dictionary<IProperty, object[]> primDependencies = new Dictionary<IProperty, object[]>();
                primDependencies.Add(m_CleanPhase.CmProperty, new object[] { OnOff.On });

                DependentPropertiesController ctrl = new DependentPropertiesController(m_CleanBackflushCtrl.CmProperty, null, primDependencies);
                ctrl.FailOnManualExecution = false;
                ctrl.FailOnSampleExecution = true;
                ctrl.FailOnSemanticCheck = true;
                ctrl.AuditLevel = AuditLevel.Sample;
                ConstraintControllers.Add(ctrl);
                stepsReadyForDownloadProps.Add(m_CleanBackflushCtrl.CmProperty);
            }

            // Added after all dependency controllers, with every property gathered above.
            // AllowSingleFormulaAssignment is set on it through the object initializer.
            ConstraintControllers.Add(new PropertyStepsReadyForDownloadController(stepsReadyForDownloadProps.ToArray()) { AllowSingleFormulaAssignment = true });
        }
    }
}
