/*
 * Supplies the split/splitless inlet's own method parameters to the TraceBaseInletModule base
 * class through protected factory overrides, each built for the inlet's configured location and,
 * where it has one, the unit from the matching section of the inlet configuration. Read parameters
 * come from SSL_ status types and write parameters from InletMethod_ types. Several factories
 * return null instead of a parameter when the gas sampling valve is installed or helium
 * conservation is supported. Init runs the base initialization, then may add helium-conservation
 * and GSV properties, and last ties split ratio, splitless, surge, purge, GSV and helium-delay
 * settings to the split mode value through constraint controllers.
 */
using System;
using System.Collections.Generic;


namespace Trace1300.Driver.Modules
{
    using CmSymbols = Mivotor.Chromeleon.Symbols;
    /// <summary>
    /// Derived class of class TraceBaseInletModule which implements functions for SSL
    /// </summary>
    internal class SSL : TraceBaseInletModule
    {
        #region private fields

        #endregion

        #region private helpers

        /// <summary>
        /// Helium conserve on/off property; created only when Init sees ConfigVersion above 1 and
        /// SupportsHeConservation, otherwise null. Its method parameter becomes the controlling
        /// parameter of m_HeliumDelay.
        /// </summary>
        private ExtendedProperties.IntegerPropertyEx m_HeConserveMode;
        /// <summary>
        /// Created under the same conditions as m_HeConserveMode, and only after it, so the link to
        /// the mode parameter can be set when both exist.
        /// </summary>
        private ExtendedProperties.DoublePropertyEx m_HeliumDelay; //He Conservation He Saver Delay Time
        /// <summary>
        /// GSV start time property; null unless ConfigVersion is above 1 and HasGasSamplingValve is
        /// set, in which case AddConstraintControllers ties it to split mode Split.
        /// </summary>
        private ExtendedProperties.DoublePropertyEx m_GsvStart;
        /// <summary>
        /// GSV duration property; created and constrained under exactly the same conditions as
        /// m_GsvStart.
        /// </summary>
        private ExtendedProperties.DoublePropertyEx m_GsvDuration;
        #endregion

        #region public members / overrides
        /// <summary>
        /// Constructor Method
        /// </summary>
        /// <param name="cfg">inlet configuration holding the inlet parameter and functionality.</param>
        /// <param name="gcMain">Main GC instance, holding all instances for events, information builders and printouts, ...</param>
        internal SSL(GcUtils.ConfigurationHelper.InletConfig cfg, GcMain gcMain)
            : base(cfg, gcMain, String.Format(Properties.PropertyHelpText.HID_InletDevice, Properties.PropertyHelpText.HID_SSL))
        {
        }

        /// <summary>
        /// Method gets called when the inlet gets initialized. It has to perform all initializations for the inlet.
        /// </summary>
        /// <param name="driver">Driver Instance</param>
        /// <param name="owner">Device Instance</param>
        public override void Init(GcUtils.Modules.IDriverInfo driver, CmSymbols.IDevice owner)
        {
            // Base initialization runs before anything SSL-specific, so the inherited state read
            // by the later steps, such as SplitMode and SplitRatio, is set up by then.
            base.Init(driver, owner);

            // for ssl we can have some additional properties
            if (GcCfg.ConfigVersion > 1)
            {
                // ConfigVersion 1 gets none of these extras. For example, version 2 with
                // SupportsHeConservation true and no GSV creates the mode and delay properties,
                // while m_GsvStart and m_GsvDuration stay null and their controllers are skipped.
                if (InletConfig.SupportsHeConservation)
                {
                    // The mode must be created before the delay, because CreateHeConserveDelay
                    // links the delay to m_HeConserveMode only when that field is already set.
                    CreateHeConserveModeCtrl();
                    CreateHeConserveDelay();
                }
                // Independent of the helium branch; a configuration can get both pairs of
                // properties, one pair or neither.
                if (InletConfig.HasGasSamplingValve)
                {
                    CreateGsvStartTime();
                    CreateGsvDuration();
                }
            }
            // Runs for every ConfigVersion; each controller inside is added only when its target
            // property exists, so absent features are skipped.
            AddConstraintControllers();
        }

        /// <summary>
        /// Method is called by the SSL for run time checks. Throws a exception when a problem is found.
        /// </summary>
        /// <param name="runContext">CmSymbols.IRunContext instance</param>
        public override void ExecuteRunTimeChecks(CmSymbols.IRunContext runContext)
        {
            // Adds no SSL-specific run-time check; all checking is done by the base class.
            base.ExecuteRunTimeChecks(runContext);
        }

        /// <summary>
        /// Also delegates entirely to the base semantic check.
        /// </summary>
        public override void ExecuteSemanticCheck(CmSymbols.IRunContext runContext)
        {
            base.ExecuteSemanticCheck(runContext);
        }
        #endregion

        #region private functions

        /// <summary>
        /// Firmware version text parameter for this inlet's location.
        /// </summary>
        protected override MethodParameters.TextParam GetFirmwareParam()
        {
            return new MethodParameters.SSL_FirmwareVersion(InletConfig.Location);
        }

        /// <summary>
        /// Serial number text parameter for this inlet's location.
        /// </summary>
        protected override MethodParameters.TextParam GetSerialNumberParam()
        {
            return new MethodParameters.SSL_SerialNumber(InletConfig.Location);
        }

        /// <summary>
        /// Pressure on/off is read through the SSL status parameter and written through the inlet
        /// method parameter, both addressed by the same location.
        /// </summary>
        protected override void GetPressureControllerParam(out MethodParameters.NumericParam<Int32> readParam,
                                                           out MethodParameters.NumericParam<Int32> writeParam)
        {
            readParam = new MethodParameters.SSL_PressureOn(InletConfig.Location);
            writeParam = new MethodParameters.InletMethod_PressureOn(InletConfig.Location);
        }

        /// <summary>
        /// The setpoint read, setpoint write and actual value all use the pressure unit chosen in
        /// PressureConfig, so the three are in one unit.
        /// </summary>
        protected override void GetPressureStructParams(out MethodParameters.PressureParam readParamNominal,
                                                        out MethodParameters.PressureParam writeParamNominal,
                                                        out MethodParameters.PressureParam readParamValue)
        {
            readParamNominal = new MethodParameters.SSL_PressureSet(InletConfig.Location, InletConfig.PressureConfig.UserDefinedUnit);
            writeParamNominal = new MethodParameters.InletMethod_PressureSet(InletConfig.Location, InletConfig.PressureConfig.UserDefinedUnit);
            readParamValue = new MethodParameters.SSL_PressureAct(InletConfig.Location, InletConfig.PressureConfig.UserDefinedUnit);
        }

        /// <summary>
        /// Column flow on/off follows the same read/write split as the pressure control.
        /// </summary>
        protected override void GetFlowControllerParam(out MethodParameters.NumericParam<Int32> readParam,
                                                       out MethodParameters.NumericParam<Int32> writeParam)
        {
            readParam = new MethodParameters.SSL_ColumnFlowOn(this.InletConfig.Location);
            writeParam = new MethodParameters.InletMethod_ColumnFlowOn(this.InletConfig.Location);
        }

        /// <summary>
        /// Column flow setpoint and actual value share the FlowConfig unit.
        /// </summary>
        protected override void GetFlowStructParams(out MethodParameters.FlowParam readParamNominal,
                                                    out MethodParameters.FlowParam writeParamNominal,
                                                    out MethodParameters.FlowParam readParamValue)
        {
            readParamNominal = new MethodParameters.SSL_ColumnFlowSet(InletConfig.Location, InletConfig.FlowConfig.UserDefinedUnit);
            writeParamNominal = new MethodParameters.InletMethod_ColumnFlowSet(InletConfig.Location, InletConfig.FlowConfig.UserDefinedUnit);
            readParamValue = new MethodParameters.SSL_ColumnFlowAct(InletConfig.Location, InletConfig.FlowConfig.UserDefinedUnit);
        }

        /// <summary>
        /// Only a method parameter is supplied here; there is no separate read parameter for vacuum
        /// compensation.
        /// </summary>
        protected override void GetVacuumCompensationParam(out MethodParameters.NumericParam<Int32> param)
        {
            param = new MethodParameters.InletMethod_VacuumCompensationOn(this.InletConfig.Location);
        }

        /// <summary>
        /// Temperature on/off, again with an SSL_ type for reading and an InletMethod_ type for
        /// writing.
        /// </summary>
        protected override void GetTemperatureControllerParam(out MethodParameters.NumericParam<Int32> readParam,
                                                              out MethodParameters.NumericParam<Int32> writeParam)
        {
            readParam = new MethodParameters.SSL_TemperatureOn(this.InletConfig.Location);
            writeParam = new MethodParameters.InletMethod_TemperatureOn(this.InletConfig.Location);
        }

        /// <summary>
        /// All three temperature parameters use the TemperatureConfig unit.
        /// </summary>
        protected override void GetTemperatureStructParams(out MethodParameters.TemperatureParam readParamNominal,
                                                           out MethodParameters.TemperatureParam writeParamNominal,
                                                           out MethodParameters.TemperatureParam readParamValue)
        {
            readParamNominal = new MethodParameters.SSL_TemperatureSet(InletConfig.Location, InletConfig.TemperatureConfig.UserDefinedUnit);
            writeParamNominal = new MethodParameters.InletMethod_TemperatureSet(InletConfig.Location, InletConfig.TemperatureConfig.UserDefinedUnit);
            readParamValue = new MethodParameters.SSL_TemperatureAct(InletConfig.Location, InletConfig.TemperatureConfig.UserDefinedUnit);
        }

        /// <summary>
        /// Split flow on/off control parameters for the inlet's location.
        /// </summary>
        protected override void GetSplitFlowControlParams(out MethodParameters.NumericParam<Int32> readParam,
                                                          out MethodParameters.NumericParam<Int32> writeParam)
        {
            readParam = new MethodParameters.SSL_SplitFlowOn(InletConfig.Location);
            writeParam = new MethodParameters.InletMethod_SplitFlowOn(InletConfig.Location);
        }

        /// <summary>
        /// Split flow setpoint and actual value use the SplitFlowConfig unit, separate from the
        /// column flow unit.
        /// </summary>
        protected override void GetSplitFlowStructParams(out MethodParameters.FlowParam readParamNominal,
                                                         out MethodParameters.FlowParam writeParamNominal,
                                                         out MethodParameters.FlowParam readParamValue)
        {
            readParamNominal = new MethodParameters.SSL_SplitFlowSet(InletConfig.Location, InletConfig.SplitFlowConfig.UserDefinedUnit);
            writeParamNominal = new MethodParameters.InletMethod_SplitFlowSet(InletConfig.Location, InletConfig.SplitFlowConfig.UserDefinedUnit);
            readParamValue = new MethodParameters.SSL_SplitFlowAct(InletConfig.Location, InletConfig.SplitFlowConfig.UserDefinedUnit);
        }

        /// <summary>
        /// Split ratio is built without a unit argument, unlike the flow and time parameters around
        /// it.
        /// </summary>
        protected override void GetSplitRatioParam(out MethodParameters.FixedParam param)
        {
            param = new MethodParameters.InletMethod_SplitRatio(this.InletConfig.Location);
        }

        protected override void GetSplitlessTimeParam(out MethodParameters.FixedParam param)
        {
            // This writes to the shared TimeConfig, not just to a local value. The surge time, gas
            // saver time, backflush and GSV time parameters read TimeConfig.UserDefinedUnit too,
            // so any of them built after this call get Minutes.
            InletConfig.TimeConfig.UserDefinedUnit = CmHelpers.UnitConversion.PhysUnitEnum.Minutes;
            param = new MethodParameters.InletMethod_SplitlessTime(this.InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }

        protected override void GetConstantSeptumPurge(out MethodParameters.NumericParam<Int32> param)
        {
            // Constant septum purge is not available when the gas sampling valve is installed.
            param = InletConfig.HasGasSamplingValve ? null : new MethodParameters.InletMethod_ConstantSeptumPurgeOn(this.InletConfig.Location);
        }

        protected override void GetPurgeFlowControlParams(out MethodParameters.NumericParam<Int32> readParam,
                                                          out MethodParameters.NumericParam<Int32> writeParam)
        {
            if (InletConfig.HasGasSamplingValve)
            {
                // septum purge is for SSL not available when the GSV is available, as the GSV overtakes this functionality
                readParam = writeParam = null;
                // Both out parameters are set to null before returning, as C# requires for out
                // parameters on every path.
                return;
            }
            readParam = new MethodParameters.SSL_PurgeFlowOn(InletConfig.Location);
            writeParam = new MethodParameters.InletMethod_PurgeFlowOn(InletConfig.Location);
        }

        protected override void GetPurgeFlowStructParams(out MethodParameters.FlowParam readParamNominal,
                                                         out MethodParameters.FlowParam writeParamNominal,
                                                         out MethodParameters.FlowParam readParamValue)
        {
            // Same GSV rule as the purge flow control: all three struct parameters are set to null
            // together.
            if (InletConfig.HasGasSamplingValve)
            {
                // septum purge is for SSL not available when the GSV is available, as the GSV overtakes this functionality
                readParamNominal = writeParamNominal = null;
                readParamValue = null;
                return;
            }
            // Setpoint read and write both use InletMethod_PurgeFlowSet here, while the actual
            // value comes from the SSL_ status type; all three use the SeptumPurgeFlowConfig unit.
            readParamNominal = new MethodParameters.InletMethod_PurgeFlowSet(InletConfig.Location, InletConfig.SeptumPurgeFlowConfig.UserDefinedUnit);
            writeParamNominal = new MethodParameters.InletMethod_PurgeFlowSet(InletConfig.Location, InletConfig.SeptumPurgeFlowConfig.UserDefinedUnit);
            readParamValue = new MethodParameters.SSL_PurgeFlowAct(InletConfig.Location, InletConfig.SeptumPurgeFlowConfig.UserDefinedUnit);
        }

        /// <summary>
        /// The unit is fixed to Minutes here instead of being taken from TimeConfig.
        /// </summary>
        protected override void GetStopPurgeTimeParams(out MethodParameters.FixedParam param)
        {
            // stop Purge time is not available when the GSV is installed.
            param = InletConfig.HasGasSamplingValve ? null : new MethodParameters.InletMethod_StopPurgeTime(this.InletConfig.Location, CmHelpers.UnitConversion.PhysUnitEnum.Minutes);
        }

        protected override void GetSurgePressureParams(out MethodParameters.FixedParam param)
        {
            // Surge pressure uses its own SurgePressureConfig unit, not the general PressureConfig
            // unit.
            param = new MethodParameters.InletMethod_SurgePressure(this.InletConfig.Location, InletConfig.SurgePressureConfig.UserDefinedUnit);
        }

        protected override void GetSurgeTimeParam(out MethodParameters.FixedParam param)
        {
            // The unit comes from TimeConfig, so it is Minutes whenever GetSplitlessTimeParam has
            // already run.
            param = new MethodParameters.InletMethod_SurgeTime(this.InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }

        protected override void GetGasSaverControlParams(out MethodParameters.NumericParam<Int32> readParam,
                                                         out MethodParameters.NumericParam<Int32> writeParam)
        {
            // Read and write are two separate instances of the same InletMethod_GasSaverOn type,
            // with no SSL_ status type for reading.
            readParam = new MethodParameters.InletMethod_GasSaverOn(InletConfig.Location);
            writeParam = new MethodParameters.InletMethod_GasSaverOn(InletConfig.Location);
        }

        protected override void GetGasSaverFlowParam(out MethodParameters.FixedParam param)
        {
            // Gas saver flow uses the GasSaverFlowConfig unit.
            param = new MethodParameters.InletMethod_GasSaverFlow(this.InletConfig.Location, InletConfig.GasSaverFlowConfig.UserDefinedUnit);
        }

        protected override void GetGasSaverTimeParam(out MethodParameters.FixedParam param)
        {
            // Gas saver time shares the TimeConfig unit with the other time parameters.
            param = new MethodParameters.InletMethod_GasSaverTime(this.InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }

        protected override void GetBackflushEnableControl(out MethodParameters.NumericParam<Int32> readParam,
                                                          out MethodParameters.NumericParam<Int32> writeParam)
        {
            // Backflush is dropped whenever SupportsHeConservation is true, whatever the
            // ConfigVersion. With ConfigVersion 1 and helium conservation supported, the inlet
            // therefore gets neither backflush nor helium-conservation properties.
            if (InletConfig.SupportsHeConservation)
            {
                readParam = writeParam = null;
                return;
            }
            // Read and write are separate instances of the same InletMethod_ type, as for the gas
            // saver.
            readParam = new MethodParameters.InletMethod_CTBackflushEnable(InletConfig.Location);
            writeParam = new MethodParameters.InletMethod_CTBackflushEnable(InletConfig.Location);
        }

        protected override void GetBackflushStartTime(out MethodParameters.FixedParam param)
        {
            // Same helium-conservation rule as the backflush enable control.
            param = InletConfig.SupportsHeConservation ? null : new MethodParameters.InletMethod_CTBackflushStartTime(this.InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }
        
        protected override void GetBackflushCustomDuration(out MethodParameters.FixedParam param)
        {
            // Null under the same rule; otherwise uses the TimeConfig unit.
            param = InletConfig.SupportsHeConservation ? null : new MethodParameters.InletMethod_CTBackflushCustomDuration(this.InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);
        }
        
        protected override void GetBackflushCustomDurationControl(out MethodParameters.NumericParam<Int32> readParam,
                                                                  out MethodParameters.NumericParam<Int32> writeParam)
        {
            // The enable switch for the custom duration follows the same rule, so the duration
            // value and its switch are either both present or both null.
            if (InletConfig.SupportsHeConservation)
            {
                readParam = writeParam = null;
                return;
            }
            readParam = new MethodParameters.InletMethod_CTBackflushCustomDurationEnable(InletConfig.Location);
            writeParam = new MethodParameters.InletMethod_CTBackflushCustomDurationEnable(InletConfig.Location);
        }

        protected override void GetGasTypeProperty(out MethodParameters.CarrierGasTypeParam param)
        {
            // Carrier gas type is read through the SSL-specific parameter for this location.
            param = new MethodParameters.SSL_CarrierGasType(InletConfig.Location);
        }

        /// <summary>
        /// Create ssl He conserve mode  property.
        /// </summary>
        private void CreateHeConserveModeCtrl()
        {
            // A single parameter instance is passed as both the read and the write parameter.
            MethodParameters.InletMethod_SSL_HeConserveModeEnable param =
                new MethodParameters.InletMethod_SSL_HeConserveModeEnable(InletConfig.Location);

            m_HeConserveMode = CreateCtrlProperty("HeSaverMode", param, param);
            // Only the mode's parameter is added to DynamicParameters here; the delay and GSV
            // creators add nothing to that list.
            this.DynamicParameters.Add(m_HeConserveMode.MethodParameter);
        }

        /// <summary>
        /// Create ssl He conserve Hesaver delay property.
        /// </summary>
        private void CreateHeConserveDelay()
        {
            MethodParameters.InletMethod_SSL_HeConserveHeDelay param =
                new MethodParameters.InletMethod_SSL_HeConserveHeDelay(InletConfig.Location, InletConfig.HeConservationConfig.UserDefinedUnit);
            // The value passed to CreateDoubleProperty sits 0.05 above the configured lower limit;
            // with a lower limit of 0.1 it is 0.15, in the HeConservationConfig unit. The delay is
            // then linked to the mode parameter cast to OnOffParam, but only if both properties
            // exist.
            m_HeliumDelay = CreateDoubleProperty("HeSaverDelay", param, InletConfig.HeConservationConfig.LowerLimit + 0.05, InletConfig.HeConservationConfig);

            // constraint controller dependent properties       
            if (m_HeliumDelay != null && m_HeConserveMode != null)
                m_HeliumDelay.MethodControllerParameter = m_HeConserveMode.MethodParameter as MethodParameters.OnOffParam;
        }

        /// <summary>
        /// Builds the GSV start property from a time parameter in the TimeConfig unit, passing
        /// TimeConfig.LowerLimit unchanged, with no offset as used for the helium delay.
        /// </summary>
        private void CreateGsvStartTime()
        {
            MethodParameters.InletMethod_SSL_GSVStartTime param =
                new MethodParameters.InletMethod_SSL_GSVStartTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);

            m_GsvStart = CreateDoubleProperty("GSVStartTime", param, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig);
        }

        /// <summary>
        /// Same construction as the GSV start time, with its own property name and parameter type.
        /// </summary>
        private void CreateGsvDuration()
        {
            MethodParameters.InletMethod_SSL_GSVDurationTime param =
                new MethodParameters.InletMethod_SSL_GSVDurationTime(InletConfig.Location, InletConfig.TimeConfig.UserDefinedUnit);

            m_GsvDuration = CreateDoubleProperty("GSVDuration", param, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig);
        }

        /// <summary>
        /// Add Ssl dependent/linked Constraint Controllers.
        /// </summary>
        private void AddConstraintControllers()
        {
            // Every controller depends on the split mode value, so without a SplitMode property no
            // controller is added at all.
            if (SplitMode != null)
            {
                if (SplitRatio != null)
                {
                    // Each block builds a one-entry map from the split mode property to the modes
                    // in which the target property applies, then wraps it in a
                    // DependentPropertiesController for that target. Here the split ratio applies
                    // only in Split mode.
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.Split });
                    var controller1 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        SplitRatio.CmProperty, null, dependingProperties);
                    // The same three flags are set in every block: a manual run does not fail,
                    // while sample execution and the semantic check do.
                    controller1.FailOnManualExecution = false;
                    controller1.FailOnSampleExecution = true;
                    controller1.FailOnSemanticCheck = true; //same as SampleExecution
                    // The audit level is a flag combination of Audit and SetOnAssignment, repeated
                    // unchanged in each block.
                    controller1.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller1);
                }

                // splitless time
                if (SplitlessTime != null)
                {
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    // Splitless time applies in both splitless modes, Splitless and
                    // SplitlessWithSurge.
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.Splitless, Utils.TraceSslMode.SplitlessWithSurge });
                    var controller2 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        SplitlessTime.CmProperty, null, dependingProperties);
                    controller2.FailOnManualExecution = false;
                    controller2.FailOnSampleExecution = true;
                    controller2.FailOnSemanticCheck = true;
                    controller2.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller2);
                }

                // surge pressure
                if (SurgePressure != null)
                {
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    // Surge pressure, and the surge time below, apply only in SplitlessWithSurge.
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.SplitlessWithSurge });
                    var controller3 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        SurgePressure.CmProperty, null, dependingProperties);
                    controller3.FailOnManualExecution = false;
                    controller3.FailOnSampleExecution = true;
                    controller3.FailOnSemanticCheck = true;
                    controller3.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller3);
                }

                // surge time
                if (SurgeTime != null)
                {
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.SplitlessWithSurge });
                    var controller4 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        SurgeTime.CmProperty, null, dependingProperties);
                    controller4.FailOnManualExecution = false;
                    controller4.FailOnSampleExecution = true;
                    controller4.FailOnSemanticCheck = true;
                    controller4.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller4);
                }

                // stop purge time
                if (StopPurgeTime != null)
                {
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    // Stop purge time uses the same two splitless modes as the splitless time.
                    // With a GSV installed its factory returns null, so this block does not run.
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.Splitless, Utils.TraceSslMode.SplitlessWithSurge });
                    var controller5 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        StopPurgeTime.CmProperty, null, dependingProperties);
                    controller5.FailOnManualExecution = false;
                    controller5.FailOnSampleExecution = true;
                    controller5.FailOnSemanticCheck = true;
                    controller5.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller5);
                }

                // constant septum purge on
                if (ConstantSeptumPurge != null)
                {
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    // Constant septum purge is tied to the two splitless modes as well, and is
                    // likewise absent when the GSV is installed.
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.Splitless, Utils.TraceSslMode.SplitlessWithSurge });
                    var controller6 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        ConstantSeptumPurge.CmProperty, null, dependingProperties);
                    controller6.FailOnManualExecution = false;
                    controller6.FailOnSampleExecution = true;
                    controller6.FailOnSemanticCheck = true;
                    controller6.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller6);
                }

                // gsv start
                if (m_GsvStart != null)
                {
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    // The GSV start time, and the duration below, apply only in Split mode; they
                    // are non-null only when Init created them.
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.Split });
                    var controller7 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        m_GsvStart.CmProperty, null, dependingProperties);
                    controller7.FailOnManualExecution = false;
                    controller7.FailOnSampleExecution = true;
                    controller7.FailOnSemanticCheck = true;
                    controller7.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller7);
                }

                // gsv duration
                if (m_GsvDuration != null)
                {
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.Split });
                    var controller8 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        m_GsvDuration.CmProperty, null, dependingProperties);
                    controller8.FailOnManualExecution = false;
                    controller8.FailOnSampleExecution = true;
                    controller8.FailOnSemanticCheck = true;
                    controller8.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller8);
                }

                // He conserve mode He saver delay
                if (m_HeliumDelay != null)
                {
                    var dependingProperties = new Dictionary<CmSymbols.IProperty, object[]>();
                    // The helium saver delay applies only in Split mode. It also carries the
                    // conserve mode as its controlling parameter, linked in CreateHeConserveDelay.
                    dependingProperties.Add(SplitMode.CmProperty, new object[] { Utils.TraceSslMode.Split });
                    var controller9 = new CmHelpers.ConstraintController.DependentPropertiesController(
                                                        m_HeliumDelay.CmProperty, null, dependingProperties);
                    controller9.FailOnManualExecution = false;
                    controller9.FailOnSampleExecution = true;
                    controller9.FailOnSemanticCheck = true;
                    controller9.AuditLevel = CmSymbols.AuditLevel.Audit | CmSymbols.AuditLevel.SetOnAssignment;
                    ConstraintControllers.Add(controller9);
                }
            }
        }
        #endregion
    }
}
