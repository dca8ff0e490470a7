/*
 * Builds and runs the host-facing properties of one gas-chromatograph inlet of SSL or PTV type.
 * Init creates each property from the inlet configuration through protected virtual getters that
 * derived inlet classes override. It then wires constraint controllers and merges in the
 * parameters of the pressure and flow ramp modules owned by a carrier-mode child. Later calls for
 * connecting, status updates, method-parameter collection and run checks are passed on to those
 * ramp modules. The FlowMode property and the carrier-mode dynamic parameter mirror each other in
 * both directions, and every other member assumes Init has already run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CmHelpers.ConstraintController;
using Mivotor.Chromeleon.Symbols;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using CmDevice = Mivotor.Chromeleon.Symbols.IDevice;
using CmInt = Mivotor.Chromeleon.Symbols.IIntProperty;
using ExtInt = Trace1300.Driver.ExtendedProperties.IntegerPropertyEx;
using ExtDouble = Trace1300.Driver.ExtendedProperties.DoublePropertyEx;
using ExtStruct = Trace1300.Driver.ExtendedProperties.StructEx;
using CmSetPropEvent = Mivotor.Chromeleon.Symbols.SetPropertyEventHandler;
using CmSetPropArgs = Mivotor.Chromeleon.Symbols.SetPropertyEventArgs;

namespace Trace1300.Driver.Modules
{
    using GcUtils = global::GcUtils;


    /// <summary>
    /// Base for concrete inlet modules. Subclasses supply the instrument parameters by overriding
    /// the Get… methods, and this class turns them into host properties and linked constraints.
    /// </summary>
    internal abstract class TraceBaseInletModule : BaseInletModule
    {
        /// <summary>
        /// Used for its Driver and for the cool-down permission check in
        /// PreflightExecutionOfCoolDownCmd.
        /// </summary>
        readonly GcMain m_GcMain;
        /// <summary>
        /// Created in Init. It owns the optional pressure and flow ramp modules, and many members
        /// below forward to those modules.
        /// </summary>
        CarrierModeModule m_InletMode;
        /// <summary>
        /// Stays null when the inlet type is neither SSL nor PTV. It is then left out of the
        /// validation order.
        /// </summary>
        protected ExtInt SplitMode;
        /// <summary>
        /// Host integer property whose value 0 means PressureCtrl and 1 means FlowCtrl. It is set
        /// by the user through FlowModeOnSetProperty and by the instrument through
        /// UpdateProperties.
        /// </summary>
        CmInt m_FlowMode;
        ExtInt m_TemperatureCtrl;
        ExtStruct m_TemperatureStruct;
        protected ExtInt SplitFlowCtrl;
        ExtStruct m_SplitFlowStruct;
        protected ExtDouble SplitRatio;
        protected ExtDouble SplitlessTime;
        protected ExtInt ConstantSeptumPurge;
        ExtInt m_PurgeFlowCtrl;
        ExtStruct m_PurgeFlowStruct;
        protected ExtDouble StopPurgeTime;
        protected ExtDouble SurgePressure;
        protected ExtDouble SurgeTime;
        protected ExtInt GasSaverCtrl;
        ExtDouble m_GasSaverFlow;
        ExtDouble m_GasSaverTime;
        protected ExtInt BackflushCtrl;
        /// <summary>
        /// Created only for SSL and PTV inlets. Init appends it to DynamicParameters after the
        /// child parameters are merged.
        /// </summary>
        OnOffParam m_PressureModeActiveParameter;
        ExtDouble m_BackFlushStartTime;
        ExtDouble m_BackflushCustomDuration;
        ExtInt m_BackflushCustomDurationControl;
        /// <summary>
        /// Dynamic carrier-mode parameter. When an update list contains it, UpdateProperties
        /// translates its value into FlowMode.
        /// </summary>
        InletMethod_CarrierMode m_CurrentCarrierMode;
        /// <summary>
        /// Serializes not-ready-cause updates coming in from status notifications.
        /// </summary>
        readonly object m_SyncObject = new object();
 
        #region Public Methods

        /// <summary>
        /// Only stores its arguments. All properties are built later in Init, because they need the
        /// driver info and the owning device.
        /// </summary>
        protected TraceBaseInletModule(GcUtils.ConfigurationHelper.InletConfig cfg, GcMain gcMain, string helpText) :
            base(cfg,gcMain.GcConfig, helpText)
        {
            m_GcMain = gcMain;
            // Driver is set here so that the Create… methods run in Init can call into it.
            Driver = gcMain != null ? gcMain.Driver : null;
        }

        /// <summary>
        /// Creates the properties in a fixed order. Each control property is created before the
        /// set-point property that links to it. Constraint controllers are added only after every
        /// field that could exist has been created.
        /// </summary>
        public override void Init(GcUtils.Modules.IDriverInfo driver, CmDevice owner)
        {
            // Runs the base first so that members such as DDKDevice and DynamicParameters are
            // ready for the Create… calls below.
            base.Init(driver, owner);
            // With no inlet configuration, no property is created. AddConstraintControllers still
            // runs and registers a download-order controller with an empty list.
            if (InletConfig != null)
            {
                CreateModeProperty();
                CreateFlowModeProperty();
                // The carrier-mode child builds the ramp modules. Each ramp module that exists is
                // also registered as a child module.
                m_InletMode = new CarrierModeModule(InletConfig, DDKDevice, m_GcMain);
                if(m_InletMode.PressureRampModule != null)
                    ChildModuleCollection.Add(m_InletMode.PressureRampModule);
                if (m_InletMode.FlowRampModule != null)
                    ChildModuleCollection.Add(m_InletMode.FlowRampModule);
                CreateVacuumCorrectionProperty();

                if(InletConfig.TemperatureConfig != null)
                {
                    // The control is created first because CreateTemperatureStruct links its set
                    // property to the control's method parameter.
                    CreateTemperatureControl();
                    CreateTemperatureStruct();
                }
                // Split-flow control comes before its structure for the same linking reason.
                CreateSplitFlowControl();
                CreateSplitFlowStruct();
                CreateSplitRatio();
                CreateSplitlessTime();
                CreateConstantSeptumPurge();
                // Purge-flow control comes before its structure so the structure can link to it.
                CreatePurgeFlowControl();
                CreatePurgeFlowStruct();
                CreateStopPurgeTime();
                CreateSurgePressure();
                CreateSurgeTime();
                // GasSaverCtrl must exist before CreateGasSaverFlow and CreateGasSaverTime, which
                // both link to it.
                CreateGasSaverControl();
                CreateGasSaverFlow();
                CreateGasSaverTime();
                if(InletConfig.SupportsBackFlush)
                {
                    // Backflush properties are created only when the configuration supports
                    // backflush. The custom-duration control is made before the duration so the
                    // duration can link to it.
                    CreateBackflushEnableControl();
                    CreateBackflushStartTime();
                    CreateBackflushCustomDurationControl();
                    CreateBackflushCustomDuration();
                }
                CreateGasTypeProperty();
                CreateNotReadyCauseProperty();
                CreateFirmwareVersionProperty();
                CreateSerialNumberProperty();
            }
            // Runs after all creation because each controller is added only when the fields it
            // pairs are non-null.
            AddConstraintControllers();
            GetDynamicParametersFromChildModules();
            GetStaticParametersFromChildModules();
            GetWriteableParametersFromChildModules();
            // The pressure-mode flag goes into the dynamic set last, after the children's dynamic
            // parameters.
            if (DynamicParameters != null && m_PressureModeActiveParameter!=null)
                DynamicParameters.Add(m_PressureModeActiveParameter);
        }

        public override bool SupportsCoolDown
        {
            get { return true; }
        }

        /// <summary>
        /// Does nothing unless the status marks its not-ready causes as valid. It then selects the
        /// cause for this inlet's location, and an inlet at any other location gets an empty
        /// WaitCondition.
        /// </summary>
        public override void OnNewGcStatus(GcStatus update)
        {
            if (update.IsNotReadyCausesValid)
            {
                lock(m_SyncObject)
                {
                    switch (InletConfig.Location)
                    {
                            case GcUtils.Defines.Location.Front: UpdateNotReadyCause(update.FrontInletNotReadyCause); break;
                            case GcUtils.Defines.Location.Back: UpdateNotReadyCause(update.BackInletNotReadyCause); break;
                            default: UpdateNotReadyCause(new WaitCondition()); break;
                    }
                }
            }
        }

        /// <summary>
        /// Only the ramp modules are checked. This override adds no inlet-level check and does not
        /// call the base.
        /// </summary>
        public override void ExecuteRunTimeChecks(IRunContext runContext)
        {
            if (m_InletMode != null)
            {
                if (m_InletMode.PressureRampModule != null)
                    m_InletMode.PressureRampModule.ExecuteRunTimeChecks(runContext);
                if (m_InletMode.FlowRampModule != null)
                    m_InletMode.FlowRampModule.ExecuteRunTimeChecks(runContext);
            }
        }

        /// <summary>
        /// Like ExecuteRunTimeChecks, semantic checks go only to whichever ramp modules exist.
        /// </summary>
        public override void ExecuteSemanticCheck(IRunContext runContext)
        {
            if (m_InletMode != null)
            {
                if (m_InletMode.PressureRampModule != null)
                    m_InletMode.PressureRampModule.ExecuteSemanticCheck(runContext);
                if (m_InletMode.FlowRampModule != null)
                    m_InletMode.FlowRampModule.ExecuteSemanticCheck(runContext);
            }
        }
        
        /// <summary>
        /// Requests cool-down of this inlet's location. Without configuration, the list is left
        /// unchanged.
        /// </summary>
        internal override void FillCoolDownList(MaintenanceCoolDownList list)
        {
            if (InletConfig != null)
                list.CoolInlet(InletConfig.Location);
        }

        /// <summary>
        /// After the base preflight, a manual run that GcMain says cannot cool down now gets an
        /// Error-level audit message.
        /// </summary>
        protected override void PreflightExecutionOfCoolDownCmd(CommandEventArgs args)
        { 
            base.PreflightExecutionOfCoolDownCmd(args); 

            if (m_GcMain != null && true == args.RunContext.IsManual && false == m_GcMain.CanExecuteCoolDown())
            {
                const AuditLevel auditLevel = AuditLevel.Error;
                DDKDevice.AuditMessage(auditLevel, ErrorMessages.NoActionWhileRunning);
            }
        }
        
        /// <summary>
        /// Returns false at once if the base fails. Otherwise it adds the ramp-module parameters
        /// and a carrier-mode parameter derived from FlowMode, and reports whether the ramp modules
        /// succeeded. It relies on Init having created m_InletMode.
        /// </summary>
        public override bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext rc)
        {
            if (!base.GetMethodParameters(methodParameters, rc))
                return false;
            bool success = true;
            // The pressure ramp result is assigned to success. Because of the && below, the flow
            // ramp is asked only when that result was true. For example, if the pressure ramp
            // returns false, the flow ramp is skipped and the method returns false.
            if(m_InletMode.PressureRampModule != null)
                success = m_InletMode.PressureRampModule.GetMethodParameters(methodParameters, rc);
            if (m_InletMode.FlowRampModule != null)
                success = success && m_InletMode.FlowRampModule.GetMethodParameters(methodParameters, rc);
            // Null when the run context has no FlowMode assignment step. In that case no
            // carrier-mode parameter is added.
            IParam flowModeUpdate = CreateFlowModeParam(rc.RunContext);
            // A parameter already in the list with the same group, ID and location is kept, and
            // the generated one is dropped. The list therefore never holds two carrier-mode
            // entries for this inlet.
            if (flowModeUpdate != null && !methodParameters.Exists(
                (IParam elem) => elem.GroupID == flowModeUpdate.GroupID && elem.ParamID == flowModeUpdate.ParamID && elem.Location == flowModeUpdate.Location))
            {
               methodParameters.Add(flowModeUpdate);
            }
            return success;
        }

        /// <summary>
        /// The base always connects first. Because of &amp;&amp;, the carrier-mode child is
        /// connected only when the base succeeded.
        /// </summary>
        public override bool Connect()
        {
            bool success = base.Connect();
            if (m_InletMode != null)
                return success && m_InletMode.Connect();
            return success;
        }

        /// <summary>
        /// The same order as Connect: the base disconnects first, and the child is disconnected
        /// only when the base reported success.
        /// </summary>
        public override bool Disconnect()
        {
            bool success = base.Disconnect();
            if (m_InletMode != null)
                return success && m_InletMode.Disconnect();
            return success;
        }

        /// <summary>
        /// Passes the updates to the base and the ramp modules, then derives FlowMode from the
        /// carrier mode. The mapping runs only when the list contains the carrier-mode parameter
        /// and it has a value.
        /// </summary>
        public override void UpdateProperties(IList<IParam> parameters, UpdateSource source)
        {
            base.UpdateProperties(parameters, source);
            if (m_InletMode != null)
            {
                if(m_InletMode.PressureRampModule != null)
                    m_InletMode.PressureRampModule.UpdateProperties(parameters,source);
                if (m_InletMode.FlowRampModule != null)
                    m_InletMode.FlowRampModule.UpdateProperties(parameters, source);
            }
            if(m_FlowMode != null && parameters != null && parameters.Contains(m_CurrentCarrierMode) && m_CurrentCarrierMode.HasValue)
            {
                // Constant flow and flow ramp map to FlowCtrl (1). Constant pressure and pressure
                // ramp map to PressureCtrl (0). Any other carrier mode leaves FlowMode unchanged.
                switch(m_CurrentCarrierMode.Value)
                {
                    case GcUtils.Defines.CarrierMode.Constant_flow:
                    case GcUtils.Defines.CarrierMode.ConstantFlowRamp:
                        m_FlowMode.Update(Convert.ToInt32(InletFlowMode.FlowCtrl));
                        break;
                    case GcUtils.Defines.CarrierMode.Constant_pressure:
                    case GcUtils.Defines.CarrierMode.PressureRamp:
                        m_FlowMode.Update(Convert.ToInt32(InletFlowMode.PressureCtrl));
                        break;
                }
            }
        }
        /// <summary>
        /// Demo-mode values come from the base first, then the flow ramp, then the pressure ramp.
        /// </summary>
        public override void PopulateParameterCacheforDemoMode(ParameterCache parameters)
        {
            base.PopulateParameterCacheforDemoMode(parameters);
            if (m_InletMode != null)
            {
                if (m_InletMode.FlowRampModule != null)
                    m_InletMode.FlowRampModule.PopulateParameterCacheforDemoMode(parameters);
                if (m_InletMode.PressureRampModule != null)
                    m_InletMode.PressureRampModule.PopulateParameterCacheforDemoMode(parameters);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Pairs each control with its set point through ControllerSetPointConstraintController. It
        /// also collects, in a fixed order, the properties that must be ready for download
        /// together, and links the ramp and flow-mode properties through
        /// IncompatiblePropertiesController.
        /// </summary>
        void AddConstraintControllers()
        {
            // Order matters: properties enter this list in the order the blocks below run. The
            // capacity of 15 is only an initial size.
            IList<IProperty> validationOrderProperties = new List<IProperty>(15);
            if (SplitMode != null)
            {
                validationOrderProperties.Add(SplitMode.CmProperty);
            }
            if (m_TemperatureCtrl != null && m_TemperatureStruct!=null)
            {
                // Every set-point controller in this method uses the same settings. It does not
                // fail on manual execution, fails on sample execution and semantic check, and
                // audits at Warning level.
                ControllerSetPointConstraintController tempController = new ControllerSetPointConstraintController(m_TemperatureCtrl.CmProperty, m_TemperatureStruct.CmDefaultSetProperty);
                tempController.FailOnManualExecution = false;
                tempController.FailOnSampleExecution = true;
                tempController.FailOnSemanticCheck = true;
                tempController.AuditLevel = AuditLevel.Warning;
                ConstraintControllers.Add(tempController);
                validationOrderProperties.Add(m_TemperatureCtrl.CmProperty);
                validationOrderProperties.Add(m_TemperatureStruct.CmDefaultSetProperty);
            }
            if(SplitFlowCtrl!=null && m_SplitFlowStruct!=null)
            {
                ControllerSetPointConstraintController splitFlowController = new ControllerSetPointConstraintController(SplitFlowCtrl.CmProperty, m_SplitFlowStruct.CmDefaultSetProperty);
                splitFlowController.FailOnManualExecution = false;
                splitFlowController.FailOnSampleExecution = true;
                splitFlowController.FailOnSemanticCheck = true;
                splitFlowController.AuditLevel = AuditLevel.Warning;
                ConstraintControllers.Add(splitFlowController);
                validationOrderProperties.Add(SplitFlowCtrl.CmProperty);
                validationOrderProperties.Add(m_SplitFlowStruct.CmDefaultSetProperty);
            }
            if(SplitRatio !=null)
            {
                validationOrderProperties.Add(SplitRatio.CmProperty);
            }
            if (SplitlessTime != null)
            {
                validationOrderProperties.Add(SplitlessTime.CmProperty);
            }
            if (m_PurgeFlowCtrl != null && m_PurgeFlowStruct != null)
            {
                ControllerSetPointConstraintController purgeController = new ControllerSetPointConstraintController(m_PurgeFlowCtrl.CmProperty, m_PurgeFlowStruct.CmDefaultSetProperty);
                purgeController.FailOnManualExecution = false;
                purgeController.FailOnSampleExecution = true;
                purgeController.FailOnSemanticCheck = true;
                purgeController.AuditLevel = AuditLevel.Warning;
                ConstraintControllers.Add(purgeController);
                validationOrderProperties.Add(m_PurgeFlowCtrl.CmProperty);
                validationOrderProperties.Add(m_PurgeFlowStruct.CmDefaultSetProperty);
            }
            if(ConstantSeptumPurge != null && StopPurgeTime != null)
            {
                // Pairs the constant-septum-purge control with StopPurgeTime, passing an extra
                // argument of 0, with the same failure settings as the other pairs.
                ControllerSetPointConstraintController purgeOffController = new ControllerSetPointConstraintController(ConstantSeptumPurge.CmProperty, StopPurgeTime.CmProperty, 0);
                purgeOffController.FailOnManualExecution = false;
                purgeOffController.FailOnSampleExecution = true;
                purgeOffController.FailOnSemanticCheck = true;
                purgeOffController.AuditLevel = AuditLevel.Warning;
                ConstraintControllers.Add(purgeOffController);
                validationOrderProperties.Add(ConstantSeptumPurge.CmProperty);
                validationOrderProperties.Add(StopPurgeTime.CmProperty);
            }
            if(SurgePressure != null)
            {
                validationOrderProperties.Add(SurgePressure.CmProperty);
            }
            if(SurgeTime != null)
            {
                validationOrderProperties.Add(SurgeTime.CmProperty);
            }

            // Gas-saver flow and time each get their own controller against the same GasSaverCtrl.
            if(GasSaverCtrl != null && m_GasSaverFlow != null)
            {
                ControllerSetPointConstraintController flowController = new ControllerSetPointConstraintController(GasSaverCtrl.CmProperty, m_GasSaverFlow.CmProperty);
                flowController.FailOnManualExecution = false;
                flowController.FailOnSampleExecution = true;
                flowController.FailOnSemanticCheck = true;
                flowController.AuditLevel = AuditLevel.Warning;
                ConstraintControllers.Add(flowController);
                validationOrderProperties.Add(GasSaverCtrl.CmProperty);
                validationOrderProperties.Add(m_GasSaverFlow.CmProperty);
            }
            if(GasSaverCtrl != null && m_GasSaverTime != null)
            {
                // The controller property is appended only in the flow block above, so this block
                // appends just the time property.
                ControllerSetPointConstraintController timeController = new ControllerSetPointConstraintController(GasSaverCtrl.CmProperty, m_GasSaverTime.CmProperty);
                timeController.FailOnManualExecution = false;
                timeController.FailOnSampleExecution = true;
                timeController.FailOnSemanticCheck = true;
                timeController.AuditLevel = AuditLevel.Warning;
                ConstraintControllers.Add(timeController);
                validationOrderProperties.Add(m_GasSaverTime.CmProperty);
            }
            // Backflush properties join the ready-for-download order only when all four exist.
            // They get no set-point controller here.
            if(BackflushCtrl != null && m_BackFlushStartTime != null && m_BackflushCustomDuration != null && m_BackflushCustomDurationControl != null)
            {
                validationOrderProperties.Add(BackflushCtrl.CmProperty);
                validationOrderProperties.Add(m_BackFlushStartTime.CmProperty);
                validationOrderProperties.Add(m_BackflushCustomDuration.CmProperty);
                validationOrderProperties.Add(m_BackflushCustomDurationControl.CmProperty);
            }
            // These incompatibility rules are built only when both ramp modules exist. Each rule
            // names a property and value, followed by the property/value combinations the
            // controller checks against it.
            if (m_InletMode != null && m_InletMode.PressureRampModule != null && m_InletMode.FlowRampModule != null)
            {
            // The pressure ramp controller On is paired against the flow ramp controller On.
            var ploadFlowController = new IncompatiblePropertiesController(
                                       m_InletMode.PressureRampModule.Controller.CmProperty, GcUtils.Defines.OnOff.On,
                                       new KeyValuePair<IProperty, object>(m_InletMode.FlowRampModule.Controller.CmProperty, GcUtils.Defines.OnOff.On));
            // The flow ramp controller On is paired against FlowMode at PressureCtrl, and the next
            // rule pairs the pressure ramp controller On against FlowMode at FlowCtrl.
            var fLoadPressController = new IncompatiblePropertiesController(
                                       m_InletMode.FlowRampModule.Controller.CmProperty, GcUtils.Defines.OnOff.On,
                                       new KeyValuePair<IProperty, object>(m_FlowMode, InletFlowMode.PressureCtrl));
            var ploadFlowModeController = new IncompatiblePropertiesController(
                                       m_InletMode.PressureRampModule.Controller.CmProperty, GcUtils.Defines.OnOff.On,
                                       new KeyValuePair<IProperty, object>(m_FlowMode, InletFlowMode.FlowCtrl));
            // The flow ramp nominal property, given with a null value, is paired with the
            // combination pressure ramp On, flow ramp Off and FlowMode PressureCtrl. The next rule
            // mirrors this for the pressure ramp nominal property.
            var floadFlowController = new IncompatiblePropertiesController(
                                       m_InletMode.FlowRampModule.NominalProperty.CmProperty, null,
                                       new KeyValuePair<IProperty, object>(m_InletMode.PressureRampModule.Controller.CmProperty, GcUtils.Defines.OnOff.On),
                                       new KeyValuePair<IProperty, object>(m_InletMode.FlowRampModule.Controller.CmProperty, GcUtils.Defines.OnOff.Off),
                                       new KeyValuePair<IProperty, object>(m_FlowMode, InletFlowMode.PressureCtrl));
            var floadPressController = new IncompatiblePropertiesController(
                                       m_InletMode.PressureRampModule.NominalProperty.CmProperty, null,
                                       new KeyValuePair<IProperty, object>(m_InletMode.FlowRampModule.Controller.CmProperty, GcUtils.Defines.OnOff.On),
                                       new KeyValuePair<IProperty, object>(m_InletMode.PressureRampModule.Controller.CmProperty, GcUtils.Defines.OnOff.Off),
                                       new KeyValuePair<IProperty, object>(m_FlowMode, InletFlowMode.FlowCtrl));
            // Pairs the pressure ramp and flow ramp nominal properties against each other, with
            // its own error message.
            var floadPressCtrlController = new IncompatiblePropertiesController(
                                       m_InletMode.PressureRampModule.NominalProperty.CmProperty, null, ErrorMessages.ErrorAuxCarrierFlowAndPressurePresent,
                                       new KeyValuePair<IProperty, object>(m_InletMode.FlowRampModule.NominalProperty.CmProperty, null));

            ConstraintControllers.Add(ploadFlowController);
            ConstraintControllers.Add(fLoadPressController);
            ConstraintControllers.Add(ploadFlowModeController);
            ConstraintControllers.Add(floadFlowController);
            ConstraintControllers.Add(floadPressController);
            ConstraintControllers.Add(floadPressCtrlController);
            }
            // Always added, even when the list is empty, with single formula assignment allowed.
            ConstraintControllers.Add(new PropertyStepsReadyForDownloadController(validationOrderProperties.ToArray()) { AllowSingleFormulaAssignment = true });

        }

        /// <summary>
        /// Builds SplitMode with Split as the default, as an SSL mode or a PTV mode depending on
        /// the inlet type. Any other type leaves SplitMode null.
        /// </summary>
        void CreateModeProperty()
        {
            if(InletConfig.Type == GcUtils.Defines.InletType.SSL)
            {
                var sslModeParam = new InletMethod_SslSplitMode(InletConfig.Location);
                SplitMode = CreateEnumProperty<TraceSslMode>("SplitMode", sslModeParam, TraceSslMode.Split, true, unchecked((AuditLevel)(-16)));
            }else if(InletConfig.Type == GcUtils.Defines.InletType.PTV)
            {
                var ptvModeParam = new InletMethod_PtvSplitMode(InletConfig.Location);
                SplitMode = CreateEnumProperty<TracePtvMode>("SplitMode", ptvModeParam, TracePtvMode.Split, true, unchecked((AuditLevel)(-16)));
            }
        }

        /// <summary>
        /// Enum SSL or PTV flow mode
        /// </summary>
        enum InletFlowMode { PressureCtrl, FlowCtrl }

        /// <summary>
        /// The named values 0 and 1 must match the InletFlowMode order, because Convert.ToInt32 of
        /// the enum is what gets written. Reordering the enum would swap the meanings. The property
        /// starts at PressureCtrl.
        /// </summary>
        void CreateFlowModeProperty()
        {
            var flowModeType = Driver.DDK.CreateInt(0, 1);
            flowModeType.AddNamedValue("PressureCtrl", 0);
            flowModeType.AddNamedValue("FlowCtrl", 1);
            m_FlowMode = DDKDevice.CreateProperty("FlowMode", PropertyHelpText.HID_FlowMode, flowModeType);
            m_FlowMode.AuditLevel = unchecked((AuditLevel)(-16));
            m_FlowMode.Update(Convert.ToInt32(InletFlowMode.PressureCtrl));
            // A set request is applied straight to the property value by FlowModeOnSetProperty.
            m_FlowMode.OnSetProperty += new CmSetPropEvent(FlowModeOnSetProperty);
            m_CurrentCarrierMode = new InletMethod_CarrierMode(InletConfig.Location);
            // Registering the carrier-mode parameter as dynamic is what lets UpdateProperties
            // receive it and drive FlowMode.
            DynamicParameters.Add(m_CurrentCarrierMode);
            // SSL and PTV each get their own pressure-mode parameter type. For other types the
            // field stays null and Init does not add it.
            if(InletConfig != null && InletConfig.Type == GcUtils.Defines.InletType.SSL)
            {
                m_PressureModeActiveParameter = new SSL_IsPressureMode(InletConfig.Location);
            }
            if (InletConfig != null && InletConfig.Type == GcUtils.Defines.InletType.PTV)
            {
                m_PressureModeActiveParameter = new PTV_IsPressureMode(InletConfig.Location);
            }
        }

        /// <summary>
        /// Uses one parameter for both reading and writing.
        /// </summary>
        void CreateVacuumCorrectionProperty()
        {
            NumericParam<int> readParam;
            GetVacuumCompensationParam(out readParam);
            CreateCtrlProperty("VacuumCorrection", readParam, readParam);
        }

        void CreateTemperatureControl()
        {
            NumericParam<int> readParam, writeParam;
            GetTemperatureControllerParam(out readParam, out writeParam);
            m_TemperatureCtrl = CreateCtrlProperty("TempCtrl", readParam, writeParam);
        }

        void CreateTemperatureStruct()
        {
            TemperatureParam readNominalParam, writeNominalParam, readActualParam;
            GetTemperatureStructParams(out readNominalParam, out writeNominalParam, out readActualParam);
            m_TemperatureStruct = CreateStructProperty("Temperature", readNominalParam, writeNominalParam, readActualParam, InletConfig.TemperatureConfig);
            // The set property's method controller parameter is the control's parameter when that
            // parameter is an OnOffParam. Otherwise the `as` cast leaves it null.
            if (m_TemperatureCtrl != null && m_TemperatureStruct != null && m_TemperatureStruct.ExtendedSetProperty != null)
            {
                m_TemperatureStruct.ExtendedSetProperty.MethodControllerParameter = m_TemperatureCtrl.MethodParameter as OnOffParam;
            }
        }
        void CreateSplitFlowControl()
        {
            NumericParam<int> readParam, writeParam;
            GetSplitFlowControlParams(out readParam, out writeParam);
            SplitFlowCtrl = CreateCtrlProperty("SplitFlowCtrl", readParam, writeParam);
        }

        void CreateSplitFlowStruct()
        {
            FlowParam readNominalParam, writeNominalParam, readActualParam;
            GetSplitFlowStructParams(out readNominalParam, out writeNominalParam, out readActualParam);
            m_SplitFlowStruct = CreateStructProperty("SplitFlow", readNominalParam, writeNominalParam, readActualParam, InletConfig.SplitFlowConfig);
            // Links the split-flow set point to the split-flow control, in the same way as the
            // temperature structure.
            if(SplitFlowCtrl != null && m_SplitFlowStruct != null && m_SplitFlowStruct.ExtendedSetProperty != null)
            {
                m_SplitFlowStruct.ExtendedSetProperty.MethodControllerParameter = SplitFlowCtrl.MethodParameter as OnOffParam;
            }
        }

        void CreateSplitRatio()
        {
            FixedParam param;
            GetSplitRatioParam(out param);
            // Fixed default of 20 within a range of 1 to 5000, rather than limits taken from the
            // configuration.
            SplitRatio = CreateDoubleProperty("SplitRatio", param, 20.0, 1.0, 5000.0, false, unchecked((AuditLevel)(-16)));
        }

        void CreateSplitlessTime()
        {
            FixedParam param;
            GetSplitlessTimeParam(out param);
            // The default equals the lower limit of the shared time configuration. Most time
            // properties below follow the same pattern.
            SplitlessTime = CreateDoubleProperty("SplitlessTime", param, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, unchecked((AuditLevel)(-16)));
        }

        void CreateConstantSeptumPurge()
        {
            NumericParam<int> param;
            GetConstantSeptumPurge(out param);
            // Uses the same parameter for read and write, like the vacuum correction property.
            ConstantSeptumPurge = CreateCtrlProperty("ConstSeptumPurge", param, param);
        }

        void CreatePurgeFlowControl()
        {
            NumericParam<int> readParam, writeParam;
            GetPurgeFlowControlParams(out readParam, out writeParam);
            m_PurgeFlowCtrl = CreateCtrlProperty("PurgeFlowCtrl", readParam, writeParam);
        }

        void CreatePurgeFlowStruct()
        {
            FlowParam readNominalParam, writeNominalParam, readActualParam;
            GetPurgeFlowStructParams(out readNominalParam, out writeNominalParam, out readActualParam);
            m_PurgeFlowStruct = CreateStructProperty("PurgeFlow", readNominalParam, writeNominalParam, readActualParam, InletConfig.SeptumPurgeFlowConfig);
            // Links the purge-flow set point to the purge-flow control.
            if(m_PurgeFlowCtrl != null && m_PurgeFlowStruct != null && m_PurgeFlowStruct.ExtendedSetProperty != null)
            {
                m_PurgeFlowStruct.ExtendedSetProperty.MethodControllerParameter = m_PurgeFlowCtrl.MethodParameter as OnOffParam;
            }
        }

        void CreateStopPurgeTime()
        {
            FixedParam param;
            GetStopPurgeTimeParams(out param);
            StopPurgeTime = CreateDoubleProperty("StopPurgeFor", param, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, unchecked((AuditLevel)(-16)));
            if(StopPurgeTime != null)
            {
                // Setting StopPurgeFor also triggers StopPurgeTimeOnSetProperty, which turns
                // constant septum purge off in manual runs.
                StopPurgeTime.CmProperty.OnSetProperty += new CmSetPropEvent(StopPurgeTimeOnSetProperty);
            }
        }

        void CreateSurgePressure()
        {
            FixedParam param;
            GetSurgePressureParams(out param);
            // Default is the lower limit of the surge pressure configuration.
            SurgePressure = CreateDoubleProperty("PulsePressure", param, InletConfig.SurgePressureConfig.LowerLimit, InletConfig.SurgePressureConfig, true, unchecked((AuditLevel)(-16)));
        }

        void CreateSurgeTime()
        {
            FixedParam param;
            GetSurgeTimeParam(out param);
            SurgeTime = CreateDoubleProperty("PulseTime", param, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, unchecked((AuditLevel)(-16)));
        }

        void CreateGasSaverControl()
        {
            NumericParam<int> readParam, writeParam;
            GetGasSaverControlParams(out readParam, out writeParam);
            GasSaverCtrl = CreateCtrlProperty("GasSaverCtrl", readParam, writeParam);
        }

        void CreateGasSaverFlow()
        {
            FixedParam param;
            GetGasSaverFlowParam(out param);
            m_GasSaverFlow = CreateDoubleProperty("GasSaverFlow", param, InletConfig.GasSaverFlowConfig.LowerLimit, InletConfig.GasSaverFlowConfig, true, unchecked((AuditLevel)(-16)));
            // Needs GasSaverCtrl to exist already, which Init's call order guarantees. Without it,
            // the flow property is not linked to any controller.
            if(GasSaverCtrl != null && m_GasSaverFlow != null)
            {
                m_GasSaverFlow.MethodControllerParameter = GasSaverCtrl.MethodParameter as OnOffParam;
            }
        }

        void CreateGasSaverTime()
        {
            FixedParam param;
            GetGasSaverTimeParam(out param);
            m_GasSaverTime = CreateDoubleProperty("GasSaverTime", param, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, unchecked((AuditLevel)(-16)));
            if(GasSaverCtrl != null && m_GasSaverTime != null)
            {
                // Links the gas-saver time to the same GasSaverCtrl parameter as the flow.
                m_GasSaverTime.MethodControllerParameter = GasSaverCtrl.MethodParameter as OnOffParam;
            }
        }

        void CreateBackflushEnableControl()
        {
            NumericParam<int> readParam, writeParam;
            GetBackflushEnableControl(out readParam, out writeParam);
            BackflushCtrl = CreateCtrlProperty("BackflushCtrl", readParam, writeParam);
        }

        /// <summary>
        /// Protected, unlike the other creators, so derived classes can call it directly.
        /// </summary>
        protected void CreateBackflushStartTime()
        {
            FixedParam param;
            GetBackflushStartTime(out param);
            m_BackFlushStartTime = CreateDoubleProperty("BackflushStartTime", param, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, unchecked((AuditLevel)(-16)));
            if(BackflushCtrl != null && m_BackFlushStartTime != null)
            {
                m_BackFlushStartTime.MethodControllerParameter = BackflushCtrl.MethodParameter as OnOffParam;
            }
        }

        void CreateBackflushCustomDuration()
        {
            FixedParam param;
            GetBackflushCustomDuration(out param);
            m_BackflushCustomDuration = CreateDoubleProperty("BackflushCustomDuration", param, InletConfig.TimeConfig.LowerLimit, InletConfig.TimeConfig, true, unchecked((AuditLevel)(-16)));
            // Init creates the custom-duration control just before this call, so the link can be
            // made here.
            if(m_BackflushCustomDurationControl != null && m_BackflushCustomDuration != null)
            {
                m_BackflushCustomDuration.MethodControllerParameter = m_BackflushCustomDurationControl.MethodParameter as OnOffParam;
            }
        }

        void CreateBackflushCustomDurationControl()
        {
            NumericParam<int> readParam, writeParam;
            GetBackflushCustomDurationControl(out readParam, out writeParam);
            m_BackflushCustomDurationControl = CreateCtrlProperty("BackflushCustomDurationCtrl", readParam, writeParam);
        }

        void CreateFirmwareVersionProperty()
        {
            // Skipped when there is no driver. "Demo" and a length of 8 are passed as the default
            // value and size.
            if(Driver != null)
            {
                TextParam param = GetFirmwareParam();
                CreateStringProperty("FirmwareVersion", param, "Demo", 8, false, unchecked((AuditLevel)(-16)), false);
            }
        }

        void CreateSerialNumberProperty()
        {
            // Skipped when there is no driver, like the firmware property, with a default of
            // "Demo123" and a length of 12.
            if (Driver != null)
            {
                TextParam param = GetSerialNumberParam();
                CreateStringProperty("SerialNo", param, "Demo123", 12, false, unchecked((AuditLevel)(-16)), false);
            }
        }

        void CreateGasTypeProperty()
        {
            CarrierGasTypeParam param;
            GetGasTypeProperty(out param);
            // Helium is the default, and the choices are limited to the gas types the
            // configuration supports.
            CreateEnumProperty("GasType", param, GcUtils.Defines.GasType.GasType_HELIUM, false, unchecked((AuditLevel)(-16)), InletConfig.SupportedGasTypes);
        }

        /// <summary>
        /// Gets the pressure controller parameters; derived classes override this
        /// </summary>
        protected virtual void GetPressureControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }
        /// <summary>
        /// Gets the pressure structure parameters; derived classes override this
        /// </summary>
        protected virtual void GetPressureStructParams(out PressureParam readParamNominal, out PressureParam writeParamNominal, out PressureParam readParamValue)
        {
            readParamValue = null;
            readParamNominal = writeParamNominal = null;
        }
        /// <summary>
        /// Gets the flow controller parameters; derived classes override this
        /// </summary>
        protected virtual void GetFlowControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        /// <summary>
        /// Gets the flow structure parameters; derived classes override this
        /// </summary>
        protected virtual void GetFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamValue = null;
            readParamNominal = writeParamNominal = null;
        }

        /// <summary>
        /// Like the other virtual getters below, the base returns null parameters. Derived inlet
        /// types override only those for properties their hardware has.
        /// </summary>
        protected virtual void GetVacuumCompensationParam(out NumericParam<int> param)
        {
            param = null;
        }

        protected virtual void GetTemperatureControllerParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetTemperatureStructParams(out TemperatureParam readParamNominal, out TemperatureParam writeParamNominal, out TemperatureParam readParamValue)
        {
            readParamValue = null;
            readParamNominal = writeParamNominal = null;
        }

        protected virtual void GetSplitFlowControlParams(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetSplitFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamValue = null;
            readParamNominal = writeParamNominal = null;
        }

        protected virtual void GetSplitRatioParam(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetSplitlessTimeParam(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetConstantSeptumPurge(out NumericParam<int> param)
        {
            param = null;
        }

        protected virtual void GetPurgeFlowControlParams(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetPurgeFlowStructParams(out FlowParam readParamNominal, out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            readParamValue = null;
            readParamNominal = writeParamNominal = null;
        }

        protected virtual void GetStopPurgeTimeParams(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetSurgePressureParams(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetSurgeTimeParam(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetGasSaverControlParams(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetGasSaverFlowParam(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetGasSaverTimeParam(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetBackflushEnableControl(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetBackflushStartTime(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetBackflushCustomDuration(out FixedParam param)
        {
            param = null;
        }

        protected virtual void GetBackflushCustomDurationControl(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        /// <summary>
        /// Every concrete inlet must provide the firmware and serial-number parameters.
        /// </summary>
        protected abstract TextParam GetFirmwareParam();
        protected abstract TextParam GetSerialNumberParam();

        protected virtual void GetGasTypeProperty(out CarrierGasTypeParam param)
        {
            param = null;
        }

        /// <summary>
        /// Appends the pressure ramp's dynamic parameters and then the flow ramp's. AddRange does
        /// not remove duplicates.
        /// </summary>
        void GetDynamicParametersFromChildModules()
        {
            if (m_InletMode != null)
            {
                if (m_InletMode.PressureRampModule != null && m_InletMode.PressureRampModule.DynamicParameters != null)
                    DynamicParameters.AddRange(m_InletMode.PressureRampModule.DynamicParameters);
                if (m_InletMode.FlowRampModule != null && m_InletMode.FlowRampModule.DynamicParameters != null)
                    DynamicParameters.AddRange(m_InletMode.FlowRampModule.DynamicParameters);
            }
        }
        /// <summary>
        /// Merges the ramp modules' static parameters in the same pressure-then-flow order.
        /// </summary>
        void GetStaticParametersFromChildModules()
        {
            if (m_InletMode != null)
            {
                if (m_InletMode.PressureRampModule != null && m_InletMode.PressureRampModule.StaticParameters != null)
                    StaticParameters.AddRange(m_InletMode.PressureRampModule.StaticParameters);
                if (m_InletMode.FlowRampModule != null && m_InletMode.FlowRampModule.StaticParameters != null)
                    StaticParameters.AddRange(m_InletMode.FlowRampModule.StaticParameters);
            }
        }
        /// <summary>
        /// Merges the ramp modules' writeable parameters in the same pressure-then-flow order.
        /// </summary>
        void GetWriteableParametersFromChildModules()
        {
            if (m_InletMode != null)
            {
                if (m_InletMode.PressureRampModule != null && m_InletMode.PressureRampModule.WriteableParameters != null)
                    WriteableParameters.AddRange(m_InletMode.PressureRampModule.WriteableParameters);
                if (m_InletMode.FlowRampModule != null && m_InletMode.FlowRampModule.WriteableParameters != null)
                    WriteableParameters.AddRange(m_InletMode.FlowRampModule.WriteableParameters);
            }
        }
        /// <summary>
        /// Looks through the run's assignment steps for FlowMode and converts the first step with
        /// an integer value into a carrier-mode parameter for this location. Returns null if no
        /// such step exists.
        /// </summary>
        IParam CreateFlowModeParam(IRunContext runContext)
        {
            var propertyAssignSteps = CmHelpers.PreflightHelper.GetPropertyAssignmentSteps(runContext, new List<IProperty>(){m_FlowMode});
            if(propertyAssignSteps != null)
            {
                foreach (var step in propertyAssignSteps)
                {
                    if (step != null && step.Property == m_FlowMode)
                    {
                        IIntPropertyValue currentValue = step.Value as IIntPropertyValue;
                        if (currentValue != null)
                        {
                            GcUtils.Defines.Location location = this.Location;
                            // A value of 0 gives Constant_pressure. A value of 1 or a missing
                            // value gives Constant_flow. For example, FlowMode = 0 yields
                            // InletMethod_CarrierMode(location, Constant_pressure).
                            GcUtils.Defines.CarrierMode value = (currentValue.Value.HasValue && currentValue.Value.Value == 0) ? GcUtils.Defines.CarrierMode.Constant_pressure : GcUtils.Defines.CarrierMode.Constant_flow;
                            return new InletMethod_CarrierMode(location, value);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts the requested value right away, converting the event arguments to an int.
        /// </summary>
        void FlowModeOnSetProperty(CmSetPropArgs args)
        {
            if(m_FlowMode != null)
            {
                m_FlowMode.Update(CmHelpers.PropertyHelpers.GetIntFromSetPropertyEventArgs(args));
            }
        }
        /// <summary>
        /// Only in manual runs: switches constant septum purge off by sending its parameter with
        /// value 0. On success it logs the property value, and on failure it audits an error.
        /// Sample runs leave the purge setting unchanged here.
        /// </summary>
        void StopPurgeTimeOnSetProperty(CmSetPropArgs args)
        {
            if (args.RunContext.IsManual && ConstantSeptumPurge != null)
            {
                // The value is set on the shared method parameter before sending, so the parameter
                // keeps 0 even when the send fails.
                ConstantSeptumPurge.MethodParameter.Value = 0;
                if (Driver.SendParameters(new List<IParam>() { ConstantSeptumPurge.MethodParameter }))
                {
                    ConstantSeptumPurge.CmProperty.LogValue();
                }
                else
                {
                    const AuditLevel auditLevel = AuditLevel.Error;
                    DDKDevice.AuditMessage(auditLevel, ErrorMessages.FailedToSetConstSeptumPurgeOff);  
                }
            }
        }
        #endregion
    }
}
