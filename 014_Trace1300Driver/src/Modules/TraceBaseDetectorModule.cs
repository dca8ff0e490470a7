/*
 * Implements the shared behaviour of a gas chromatograph detector channel. At Init it builds the
 * channel's control properties (temperature, gas flows, gas types, signal level, data collection
 * rate, autozero) from overridable hooks, then registers the constraint controllers that check a
 * method against them. During preflight and method download it writes the acquisition rate and
 * acquisition-on flag into this channel's slot of the run context, programs the device's sample
 * rates and data channel definitions, and works out how many data points to expect and to skip.
 * Once acquisition starts, a periodic request polls the device and hands each float or raw block
 * to the data system. GC status updates arrive in OnNewGcStatus, which, under a shared lock,
 * refreshes state and ends or aborts acquisition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CmHelpers;
using CmHelpers.CommunicationUtils;
using CmHelpers.ConstraintController;
using Mivotor.Chromeleon.Symbols;
using GcUtils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using GcUtils.Modules;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using Location = GcUtils.Defines.Location;

namespace Trace1300.Driver.Modules
{
    /// <summary>
    /// Subclasses give the firmware and serial-number parameters and override the Get...Param hooks
    /// below, whose defaults hand back null; Init then builds properties from whatever the hooks
    /// return.
    /// </summary>
    internal abstract class TraceBaseDetectorModule : BaseDetectorModule
    {
        #region Private const fields

        /// <summary>
        /// Number of GC status updates OnNewGcStatus tolerates while the channel is acquiring but
        /// the device does not yet flag this detector as acquiring; StartGettingData,
        /// StopGettingData and GetMethodParameters all restore it.
        /// </summary>
        private const int MaxRetriesForDetectorRunning = 20;

        #endregion

        /// <summary>
        /// Guards status handling in OnNewGcStatus and UpdateDetectorStatus; UpdateDetectorStatus
        /// locks it again while already inside it, which works because a C# lock can be re-entered
        /// by the thread that holds it.
        /// </summary>
        private readonly object m_SyncObject = new object();

        #region Private fields

        private readonly GcMain m_GcMain;
        private readonly TimedEventsMethodModule m_TimedEventsMethodModule;
        /// <summary>
        /// Ascending rates, in Hz, that the data collection rate may take; filled by
        /// CreateDcrProperty and later used as the allowed values of the DCR enum controller.
        /// </summary>
        private List<int> m_SupportedDcrRates;
        /// <summary>
        /// The polling request currently in use; StartGettingData and RestartAcquiringData replace
        /// it and StopGettingData cancels it.
        /// </summary>
        private ITimedRequest m_PeriodicDataRequest;
        /// <summary>
        /// Set by OnAcquisitionOn to whether the run is a sample run; while true, the first status
        /// update that finds the GC not running skips NoMoreData and only clears this flag, so the
        /// data end is signalled one update later.
        /// </summary>
        private bool m_WaitForData;
        /// <summary>
        /// Countdown of remaining tolerated status updates, starting at
        /// MaxRetriesForDetectorRunning; at zero OnNewGcStatus aborts the sample.
        /// </summary>
        private int m_WaitForDetectorIsRunning;
        /// <summary>
        /// Set in GetMethodParameters for sample runs to whether the method uses AcquisitionOn;
        /// OnRetentionZeroCrossed only starts polling when it is true.
        /// </summary>
        private bool m_ChannelWillAcquire;
        /// <summary>
        /// Each Struct/Ctrl pair below is a setpoint structure and its on/off controller; Init
        /// creates the controller first so the structure can link to the controller's method
        /// parameter.
        /// </summary>
        private StructEx m_TemperatureStruct;
        private IntegerPropertyEx m_TempCtrl;
        private StructEx m_AirFlowStruct;
        private IntegerPropertyEx m_AirFlowCtrl;
        /// <summary>
        /// Holds either the makeup flow or, when the makeup hooks give nothing, the reference flow,
        /// so both are handled as one pair by AddConstraintControllers.
        /// </summary>
        private StructEx m_MakeFlowStruct;
        private IntegerPropertyEx m_MakeFlowCtrl;
        private StructEx m_HydrogenStruct;
        private IntegerPropertyEx m_HydrogenCtrl;
        /// <summary>
        /// The "PeakWidth" digital filter selection; its preflight handler and UpdateProperties
        /// only accept the values 0 and 1.
        /// </summary>
        private IntegerPropertyEx m_DigitalFilterProperty;
        /// <summary>
        /// Data collection rate in Hz, attached to the channel; null when the driver reports no
        /// sample rates.
        /// </summary>
        private IIntProperty m_DcrProperty;
        /// <summary>
        /// Detector "State" property, created only when the driver supports extended info.
        /// </summary>
        private IIntProperty m_DetectorStatus;
        private ICommand m_AutozeroCmd;
        /// <summary>
        /// Re-armed by Connect; UpdateProperties clears it the first time a parameter set that
        /// contains the PeakWidth parameter arrives with a known value.
        /// </summary>
        private bool m_PerformInitialUpdateChecks;
        private IntegerPropertyEx m_FlameOnProperty;
        private IntegerPropertyEx m_FlameStatusProperty;
        private DoublePropertyEx m_IgnitionThresholdProperty;
        /// <summary>
        /// Previous status, used only to log changes of this detector's acquiring flag; Connect
        /// sets it to null so the first update after connecting is always logged.
        /// </summary>
        private GcStatus m_LastGcStatus;
        private IntegerPropertyEx m_PulseGeneratorOnProperty;
        private IntegerPropertyEx m_PulseGeneratorStatusProperty;

        #endregion

        #region Abstract Methods

        /// <summary>
        /// A null return makes CreateFirmwareVersionProperty skip the property.
        /// </summary>
        protected abstract TextParam GetFirmwareParam();

        /// <summary>
        /// A null return makes CreateSerialNumberProperty skip the property.
        /// </summary>
        protected abstract TextParam GetSerialNumberParam();

        #endregion

        #region Constructor

        /// <summary>
        /// A null gcMain is tolerated: the base gets no GC configuration and Driver stays null.
        /// eventsModule is stored as given and is later dereferenced when the autozero, flame and
        /// pulse-generator properties are created.
        /// </summary>
        protected TraceBaseDetectorModule(DetectorConfig cfg, GcMain gcMain, TimedEventsMethodModule eventsModule,
            string helpText)
            : base(cfg, gcMain != null ? gcMain.GcConfig : null, helpText)
        {
            m_GcMain = gcMain;
            Driver = gcMain != null ? gcMain.Driver : null;
            m_TimedEventsMethodModule = eventsModule;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns the DCR property value widened to double, or null when the property was never
        /// created or holds no value; the polling interval is chosen from this.
        /// </summary>
        protected override double? GetDataCollectionRate()
        {
            var dcr = m_DcrProperty == null ? (int?)null : m_DcrProperty.Value;
            return dcr == null ? (double?)null : dcr.Value;
        }

        /// <summary>
        /// Manual acquisition runs at 10 Hz, or in demo mode at the demo file's rate for this
        /// detector. The chosen rate goes to the DCR property, the time step/divisor and the
        /// channel step. Example: demo file at 20 Hz with the property at 10 gives an update to 20,
        /// a logged value, an audit message and a step of 1/20 = 0.05.
        /// </summary>
        internal override void SetDcrForManualAcquisition()
        {
            int defaultDcr = 10;

            var isDemo = Driver != null && Driver.IsDemoModeActive;
            if (isDemo)
            {
                var sampleRate = GetSampleRate();
                if (sampleRate != null)
                {
                    defaultDcr = sampleRate.Value;
                }
            }

            if (m_DcrProperty != null)
            {
                var previousValue = m_DcrProperty.Value;
                m_DcrProperty.Update(defaultDcr);

                if (isDemo)
                {
                    // The message is only written when the demo rate actually changed the value,
                    // so repeated manual starts at the same rate stay quiet.
                    if (previousValue == null || previousValue.Value != defaultDcr)
                    {
                        m_DcrProperty.LogValue();
                        DDKDevice.AuditMessage(AuditLevel.Message, ErrorMessages.MsgDCRUpdatedToDemoFile);
                    }
                }
            }

            SetTimeStepAndDivisor(defaultDcr);
            if (Channel != null)
            {
                // The step is the reciprocal of the rate, e.g. 10 Hz gives 0.1.
                Channel.StepProperty.Update(1.0 / defaultDcr);
            }
        }

        /// <summary>
        /// For automated runs polling starts here, at retention zero, and only when the method
        /// switches acquisition on; manual runs start polling in OnAcquisitionOn instead.
        /// </summary>
        protected override void OnRetentionZeroCrossed(BroadcastEventArgs args)
        {
            base.OnRetentionZeroCrossed(args);

            if (!IsManualAcquisition(args.RunContext) && m_ChannelWillAcquire)
            {
                StartGettingData(false);
            }
        }

        protected override void OnAcquisitionOn(CommandEventArgs args)
        {
            base.OnAcquisitionOn(args);

            // A manual acquisition has no method timing, so no points are expected or skipped and
            // the retention offset is zero before polling starts at once.
            if (IsManualAcquisition(args.RunContext))
            {
                ExpectedNumberOfDataPoints = 0;
                NumberOfDataPointsToIgnore = 0;
                AcqOnRetentionTimeNs = 0;
                StartGettingData(true);
            }

            // Recorded for every run, manual or not; OnNewGcStatus reads it only outside manual
            // acquisition.
            m_WaitForData = args.RunContext.IsSample;
        }

        /// <summary>
        /// Re-arms the not-acquiring countdown, registers the channel with the GC module and
        /// schedules polling. Rates of 300 Hz and above poll every 250 ms, lower or unknown rates
        /// every 1000 ms; e.g. 600 Hz gives 250 ms, 100 Hz gives 1000 ms.
        /// </summary>
        protected override void StartGettingData(bool isManual)
        {
            m_WaitForDetectorIsRunning = MaxRetriesForDetectorRunning;
            if (m_GcMain != null)
            {
                m_GcMain.RegisterChannelForDataAcquisition(Channel, true, isManual);                
            }

            int interval;
            double? dcr = GetDataCollectionRate();
            const double dcrThreshold = 300;
            interval = dcr.HasValue && dcr.Value >= dcrThreshold ? 250 : 1000; // milliseconds
            m_PeriodicDataRequest = CreatePeriodicDataRequest(interval);
        }

        /// <summary>
        /// The periodic data request asks for 64-bit data when the detector uses that interface.
        /// </summary>
        private ITimedRequest CreatePeriodicDataRequest(int interval)
        {
            return UseInt64Interface
                ? Driver.CreateAndAddGetDataExRequest(Location, OnGetData, interval) as ITimedRequest
                : Driver.CreateAndAddGetDataRequest(Location, OnGetData, interval) as ITimedRequest;
        }

        /// <summary>
        /// Re-arms the countdown, cancels the polling request if one exists and unregisters the
        /// channel, passing whether a manual acquisition is running.
        /// </summary>
        protected override void StopGettingData()
        {
            m_WaitForDetectorIsRunning = MaxRetriesForDetectorRunning;
            if (m_PeriodicDataRequest != null)
            {
                m_PeriodicDataRequest.Cancel();
            }
            if (m_GcMain != null)
            {
                m_GcMain.RegisterChannelForDataAcquisition(Channel, false, IsRunningManualAcquisition);
            }
        }

        /// <summary>
        /// Order matters: each controller property is created before its structure so the structure
        /// can link to it, makeup flow is tried before the reference-flow fallback, and
        /// AddConstraintControllers runs last because it reads the fields these calls fill.
        /// Firmware and serial number are created even without a DetectorConfig.
        /// </summary>
        public override void Init(IDriverInfo driver, IDevice owner)
        {
            base.Init(driver, owner);

            CreateFirmwareVersionProperty();
            CreateSerialNumberProperty();

            if (DetectorConfig != null)
            {
                if (DetectorConfig.TemperatureConfig != null)
                {
                    CreateTemperatureCtrlProperty();
                    CreateTemperatureStruct();
                }

                if (DetectorConfig.UtilFlowConfig != null)
                {
                    CreateAirFlowCtrlProperty();
                    CreateAirFlowStruct();
                }

                if (DetectorConfig.FuelFlowConfig != null)
                {
                    CreateHydrogenFlowCtrlProperty();
                    CreateHydrogenFlowStruct();
                }

                if (DetectorConfig.MakeUpFlowConfig != null)
                {
                    CreateMakeupFlowCtrlProperty();
                    CreateMakeupFlowStruct();
                    CreateMakeupGasTypeProperty();

                    // some ECD have a Reference flow instead of a Makeup flow
                    if ((m_MakeFlowCtrl == null) || (m_MakeFlowStruct == null))
                    {
                        // The reference flow fills the same two fields under the names
                        // "RefFlowCtrl"/"RefFlow" and reuses the makeup flow configuration; the
                        // makeup gas type property has already been created at this point.
                        CreateReferenceFlowCtrlProperty();
                        CreateReferenceFlowStruct();
                        CreateReferenceGasTypeProperty();
                    }
                }
                
                CreateNotReadyCauseProperty();
                CreateDigitalFilterProperty();
                if (Driver != null && Driver.SupportsExtendedInfo)
                {
                    CreateDetectorStatusProperty();
                }
                // Needs the channel and the driver's sample-rate list; without the list no DCR
                // property exists and the DCR-related controllers are not added.
                CreateDcrProperty();
                CreateSignalLevelProperty();
                CreateManifoldTemperatureProperty();
                CreateAutozeroCommand();
            }

            // Runs even without a DetectorConfig; then only the channel-level controllers are
            // added.
            AddConstraintControllers();
        }

        protected override void PreflightExecutionOfCoolDownCmd(CommandEventArgs args)
        {
            base.PreflightExecutionOfCoolDownCmd(args);

            // A manually issued cool down is refused with an error audit while the GC module
            // reports it cannot cool down.
            if (m_GcMain != null && args.RunContext.IsManual && !m_GcMain.CanExecuteCoolDown())
            {
                DDKDevice.AuditMessage(AuditLevel.Error, ErrorMessages.NoActionWhileRunning);
            }
        }

        internal override void FillCoolDownList(MaintenanceCoolDownList list)
        {
            if (DetectorConfig != null)
            {
                // Cooling is requested by detector location; with no configuration nothing is
                // added.
                list.CoolDetector(DetectorConfig.Location);
            }
        }

        public override bool Connect()
        {
            // Clearing the last status makes the next status update log this detector's
            // acquisition state, and re-arming the check lets the first method download after this
            // connection correct PeakWidth.
            m_LastGcStatus = null;
            m_PerformInitialUpdateChecks = true;
            return base.Connect();
        }

        /// <summary>
        /// After the base applies the parameters, the first set after Connect that contains the
        /// PeakWidth parameter with a known value is corrected: any value other than 0 or 1 becomes
        /// 0 (e.g. 2 becomes 0, 1 stays 1). The flag is cleared even when nothing needed changing,
        /// so later downloads are left as they are.
        /// </summary>
        public override void UpdateProperties(IList<IParam> parameters, UpdateSource source)
        {
            base.UpdateProperties(parameters, source);

            //If PeakWidth is sent to the Driver with a value greater than 1, set it to 0 ONCE. After the first 
            //method download, reset the m_PerformInitialUpdateChecks flag to false.
            if (m_PerformInitialUpdateChecks && m_DigitalFilterProperty != null)
            {
                var curVal = m_DigitalFilterProperty.CmProperty.Value;

                if (curVal != null && parameters.Contains(m_DigitalFilterProperty.MethodParameter))
                {
                    curVal = m_DigitalFilterProperty.CmProperty.Value;
                    if (curVal != 0)
                    {
                        curVal = m_DigitalFilterProperty.CmProperty.Value;
                        if (curVal != 1)
                        {
                            m_DigitalFilterProperty.CmProperty.Update(0);                            
                        }
                    }
                    m_PerformInitialUpdateChecks = false;
                }                
            }
        }

        /// <summary>
        /// Every detector built on this base accepts cool down requests.
        /// </summary>
        public override bool SupportsCoolDown
        {
            get { return true; }
        }
        #endregion

        #region Event Handling Methods

        /// <summary>
        /// Only a manual acquisition stops polling here; for method runs OnNewGcStatus signals the
        /// end of data once the GC leaves the Run state.
        /// </summary>
        protected override void OnAcquisitionOff(CommandEventArgs args)
        {
            if (IsRunningManualAcquisition)
            {
                StopGettingData();
            }
            base.OnAcquisitionOff(args);
        }

        /// <summary>
        /// Reply handler of the periodic request. A float array goes to SendDataToDdk and RawData
        /// to SendDataToDdkEx; any other payload type is dropped silently. A reply that is not a
        /// RequestResponse, or one flagged with an error, is only logged with a timestamp and
        /// discarded; a request with no result at all is ignored.
        /// </summary>
        protected virtual void OnGetData(IRequest dataRequest)
        {
            if (dataRequest != null && dataRequest.Result != null)
            {
                var result = dataRequest.Result as Trace1300.Driver.Driver.RequestResponse;
                if (result != null && !result.HasError)
                {
                    if (result.RequestedData != null)
                    {
                        var newData = result.RequestedData as float[];
                        if (newData != null)
                        {
                            SendDataToDdk(newData);
                        }
                        else
                        {
                            var rawData = result.RequestedData as RawData;
                            if (rawData != null)
                            {
                                SendDataToDdkEx(rawData);
                            }
                        }
                    }
                }
                else if (Driver != null)
                {
                    Driver.DumpWithTime(
                        "AcqTrace: Channel {0}: OnGetData has negative response. Throwing away package",
                        Channel.Name);
                }                
            }
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Null until Init creates it, and stays null when DetectorConfig has no temperature
        /// configuration.
        /// </summary>
        protected IntegerPropertyEx TemperatureCtrl
        {
            get { return m_TempCtrl; }
        }

        protected IntegerPropertyEx HydrogenFlowCtrl
        {
            get { return m_HydrogenCtrl; }
        }

        protected IntegerPropertyEx AirFlowCtrl
        {
            get { return m_AirFlowCtrl; }
        }

        private StructEx AirFlowStruct
        {
            get { return m_AirFlowStruct; }
        }

        protected IntegerPropertyEx MakeupFlowCtrl
        {
            get { return m_MakeFlowCtrl; }
        }

        /// <summary>
        /// These flame and pulse-generator members are filled only when a subclass calls
        /// CreateFlameOnProperty or CreatePulseGeneratorOnProperty; the base Init calls neither.
        /// </summary>
        protected IntegerPropertyEx FlameOn
        {
            get { return m_FlameOnProperty; }
        }

        protected IntegerPropertyEx FlameOnStatus
        {
            get { return m_FlameStatusProperty; }
        }

        protected IntegerPropertyEx PulseGeneratorOn
        {
            get { return m_PulseGeneratorOnProperty; }
        }

        protected IntegerPropertyEx PulseGeneratorStatus
        {
            get { return m_PulseGeneratorStatusProperty; }
        }

        /// <summary>
        /// Filled only by CreateIgnitionThresholdProperty, and only when its hook gives both a
        /// parameter and a configuration.
        /// </summary>
        protected DoublePropertyEx IgnitionThreshold
        {
            get { return m_IgnitionThresholdProperty; }
        }

        private StructEx HydrogenStruct
        {
            get { return m_HydrogenStruct; }
        }

        

        protected StructEx TemperatureStruct
        {
            get { return m_TemperatureStruct; }
        }

        /// <summary>
        /// Receives the timed autozero, flame and pulse-generator properties for this detector's
        /// location.
        /// </summary>
        protected TimedEventsMethodModule TimedEventsMethodModule
        {
            get { return m_TimedEventsMethodModule; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The property name comes from an overridable property, so subclasses can rename the
        /// utility flow controller.
        /// </summary>
        private void CreateAirFlowCtrlProperty()
        {
            NumericParam<int> readParam, writeParam;
            GetUtilFlowControllerParam(out readParam, out writeParam);
            m_AirFlowCtrl = CreateCtrlProperty(UtilFlowControllerPropertyName, readParam, writeParam);
        }

        /// <summary>
        /// Builds the utility flow setpoint structure with the configured limits and, when both
        /// exist, ties its extended set property to the controller's method parameter; a parameter
        /// that is not an OnOffParam ends up as null through the as-cast.
        /// </summary>
        private void CreateAirFlowStruct()
        {
            FlowParam nominalReadParam, nominalWriteParam, valueReadParam;
            GetUtilFlowStructParams(out nominalReadParam, out nominalWriteParam, out valueReadParam);

            m_AirFlowStruct = CreateStructProperty(UtilFlowStructPropertyName, nominalReadParam, nominalWriteParam,
                valueReadParam, DetectorConfig.UtilFlowConfig);

            if (m_AirFlowStruct != null && m_AirFlowCtrl != null && m_AirFlowStruct.ExtendedSetProperty != null)
            {
                m_AirFlowStruct.ExtendedSetProperty.MethodControllerParameter = m_AirFlowCtrl.MethodParameter as OnOffParam;
            }
        }

        /// <summary>
        /// Fuel flow controller, named through FuelFlowControllerPropertyName.
        /// </summary>
        private void CreateHydrogenFlowCtrlProperty()
        {
            NumericParam<int> readParam, writeParam;
            GetFuelFlowControllerParam(out readParam, out writeParam);
            m_HydrogenCtrl = CreateCtrlProperty(FuelFlowControllerPropertyName, readParam, writeParam);
        }

        /// <summary>
        /// Fuel flow structure, linked to the fuel controller the same way as the utility flow;
        /// relies on CreateHydrogenFlowCtrlProperty having run first.
        /// </summary>
        private void CreateHydrogenFlowStruct()
        {
            FlowParam nominalReadParam, nominalWriteParam, valueReadParam;
            GetFuelFlowStructParams(out nominalReadParam, out nominalWriteParam, out valueReadParam);

            m_HydrogenStruct = CreateStructProperty(FuelFlowStructPropertyName, nominalReadParam, nominalWriteParam,
                valueReadParam, DetectorConfig.FuelFlowConfig);

            if (m_HydrogenStruct != null && m_HydrogenCtrl != null && m_HydrogenStruct.ExtendedSetProperty != null)
            {
                m_HydrogenStruct.ExtendedSetProperty.MethodControllerParameter = m_HydrogenCtrl.MethodParameter as OnOffParam;
            }
        }

        /// <summary>
        /// Makeup flow controller; if this leaves the field null, Init falls back to the reference
        /// flow.
        /// </summary>
        private void CreateMakeupFlowCtrlProperty()
        {
            NumericParam<int> readParam, writeParam;
            GetMakeupFlowControllerParam(out readParam, out writeParam);
            m_MakeFlowCtrl = CreateCtrlProperty(MakeupFlowControllerPropertyName, readParam, writeParam);
        }

        /// <summary>
        /// Makeup flow structure; if this field or the controller field ends up null, Init replaces
        /// both with the reference flow.
        /// </summary>
        private void CreateMakeupFlowStruct()
        {
            FlowParam nominalReadParam, nominalWriteParam, valueReadParam;
            GetMakeupFlowStructParams(out nominalReadParam, out nominalWriteParam, out valueReadParam);

            m_MakeFlowStruct = CreateStructProperty(MakeupFlowStructPropertyName, nominalReadParam,
                nominalWriteParam, valueReadParam, DetectorConfig.MakeUpFlowConfig);

            if (m_MakeFlowStruct != null && m_MakeFlowCtrl != null && m_MakeFlowStruct.ExtendedSetProperty != null)
            {
                m_MakeFlowStruct.ExtendedSetProperty.MethodControllerParameter = m_MakeFlowCtrl.MethodParameter as OnOffParam;
            }
        }

        /// <summary>
        /// Overwrites the makeup controller field, so MakeupFlowCtrl and the constraint controllers
        /// treat the reference flow as the makeup pair; its name is fixed rather than overridable.
        /// </summary>
        private void CreateReferenceFlowCtrlProperty()
        {
            NumericParam<int> readParam, writeParam;
            GetReferenceFlowControllerParam(out readParam, out writeParam);
            m_MakeFlowCtrl = CreateCtrlProperty("RefFlowCtrl", readParam, writeParam);
        }

        /// <summary>
        /// Uses the makeup flow configuration for the reference flow limits because the
        /// configuration has no separate reference flow entry here.
        /// </summary>
        private void CreateReferenceFlowStruct()
        {
            FlowParam nominalReadParam, nominalWriteParam, valueReadParam;
            GetReferenceFlowStructParams(out nominalReadParam, out nominalWriteParam, out valueReadParam);

            m_MakeFlowStruct = CreateStructProperty("RefFlow", nominalReadParam, nominalWriteParam, valueReadParam,
                DetectorConfig.MakeUpFlowConfig);

            if (m_MakeFlowStruct != null && m_MakeFlowCtrl != null && m_MakeFlowStruct.ExtendedSetProperty != null)
            {
                m_MakeFlowStruct.ExtendedSetProperty.MethodControllerParameter = m_MakeFlowCtrl.MethodParameter as OnOffParam;
            }
        }

        /// <summary>
        /// Temperature controller under the fixed name "TempCtrl".
        /// </summary>
        private void CreateTemperatureCtrlProperty()
        {
            NumericParam<int> readParam, writeParam;
            GetTemperatureControllerParam(out readParam, out writeParam);
            m_TempCtrl = CreateCtrlProperty("TempCtrl", readParam, writeParam);
        }

        /// <summary>
        /// Temperature structure, linked to the temperature controller when both exist.
        /// </summary>
        private void CreateTemperatureStruct()
        {
            TemperatureParam nominalReadParam, nominalWriteParam, valueReadParam;
            GetTemperatureStructParams(out nominalReadParam, out nominalWriteParam, out valueReadParam);

            m_TemperatureStruct = CreateStructProperty("Temperature", nominalReadParam,
                nominalWriteParam, valueReadParam, DetectorConfig.TemperatureConfig);

            if (m_TemperatureStruct != null && m_TempCtrl != null && m_TemperatureStruct.ExtendedSetProperty != null)
            {
                m_TemperatureStruct.ExtendedSetProperty.MethodControllerParameter = m_TempCtrl.MethodParameter as OnOffParam;
            }
        }

        /// <summary>
        /// Starts at the configured selected gas type and is limited to the configured supported
        /// types.
        /// </summary>
        private void CreateMakeupGasTypeProperty()
        {
            MakeupGasTypeParam param;
            GetMakeupGasTypeParam(out param);

            CreateEnumProperty("MakeupGasType", param,
                DetectorConfig.SelectedMakeUpFlowGasType, false,
                AuditLevel.Normal, DetectorConfig.SupportedMakeUpFlowGasTypes);
        }

        /// <summary>
        /// Starts at GasType_NOT_USED and passes no list of supported types.
        /// </summary>
        private void CreateReferenceGasTypeProperty()
        {
            MakeupGasTypeParam param;
            GetReferenceGasTypeParam(out param);

            CreateEnumProperty("RefGasType", param,
                GasType.GasType_NOT_USED, false,
                AuditLevel.Normal);
        }

        /// <summary>
        /// SignalLevel exists only when a signal configuration is present; its limits, digits and
        /// units are copied from it and it starts at 0.
        /// </summary>
        private void CreateSignalLevelProperty()
        {
            PropertyConfig cfg = new PropertyConfig();
            if (DetectorConfig != null && DetectorConfig.SignalConfig != null)
            {
                cfg.LowerLimit = DetectorConfig.SignalConfig.LowerLimit;
                cfg.UpperLimit = DetectorConfig.SignalConfig.UpperLimit;
                cfg.Digits = DetectorConfig.SignalConfig.Digits;
                cfg.UserDefinedUnit = DetectorConfig.SignalConfig.UserDefinedUnit;
                cfg.DeviceUnit = DetectorConfig.SignalConfig.DeviceUnit;

                FloatParam param;
                GetSignalLevelParam(out param);

                CreateFloatProperty("SignalLevel", param, 0.0f, cfg, false,
                    AuditLevel.Normal);
            }
        }

        /// <summary>
        /// Starts at the configured lower limit, or 0 without a configuration, and audits only at
        /// verbose level.
        /// </summary>
        private void CreateManifoldTemperatureProperty()
        {
            TemperatureParam param;
            GetManifoldTemperatureParam(out param);

            CreateDoubleProperty("ManifoldTemp", param, DetectorConfig.ManifoldTemperatureConfig != null
                ? DetectorConfig.ManifoldTemperatureConfig.LowerLimit
                : 0, DetectorConfig.ManifoldTemperatureConfig, false,
                AuditLevel.Verbose);
        }

        /// <summary>
        /// Sorts the driver's rates ascending so the first and last entries are the property's
        /// minimum and maximum. Front and back detectors keep rates up to 300 Hz, or all rates for
        /// an FID whose driver supports 600 Hz; other locations keep rates up to 10 Hz. Example:
        /// rates {1, 5, 10, 20, 50, 100, 200, 300, 600} give 1..300 for a front TCD and {1, 5, 10}
        /// for an aux detector.
        /// </summary>
        private void CreateDcrProperty()
        {
            if (m_GcMain != null && m_GcMain.Driver != null)
            {
                int[] supportedSampleRates = m_GcMain.Driver.SupportedSampleDataRates;
                if (supportedSampleRates != null)
                {
                    Array.Sort(supportedSampleRates);
                    if (DetectorConfig.Location == Location.Front || DetectorConfig.Location == Location.Back)
                    {
                        bool supports600HzFid = DetectorConfig.Type == DetectorType.FID && Driver != null &&
                                                Driver.Supports600HzFID;

                        m_SupportedDcrRates = new List<int>(supportedSampleRates);

                        if (!supports600HzFid)
                        {
                            m_SupportedDcrRates.RemoveAll(elem => elem > 300);
                        }
                    }
                    else
                    {
                        // for AUX detector limit allowed DCR to 10 Hz
                        m_SupportedDcrRates = new List<int>(supportedSampleRates);
                        m_SupportedDcrRates.RemoveAll(elem => elem > 10);
                    }

                    m_DcrProperty = CmHelpers.PropertyHelpers.CreateIntProperty(Driver.DDK, Channel,
                        "Data_Collection_Rate",
                        CmHelpers.PropertyHelpers.GetHelpTextForSymbol("DataCollectionRate",
                            PropertyHelpText.ResourceManager),
                        AuditLevel.Normal,
                        m_SupportedDcrRates[0],
                        m_SupportedDcrRates[m_SupportedDcrRates.Count - 1],
                        CmHelpers.UnitConversionEx.PhysUnitLatin(UnitConversion.PhysUnitEnum.Hz),
                        m_SupportedDcrRates.ToArray(), true);
                    // The rate starts at 10 Hz; the preflight handler writes requested rates into
                    // the run context and the set handler applies the demo-file override.
                    if (m_DcrProperty != null)
                    {
                        m_DcrProperty.Update(10);
                        m_DcrProperty.OnPreflightSetProperty += OnPreflightDataCollectionRate;
                        m_DcrProperty.OnSetProperty += OnSetDataCollectionRate;
                    }
                }
            }
        }

        /// <summary>
        /// PeakWidth defaults to Standard and spans 0 to 1; its preflight handler reports larger
        /// values as an error.
        /// </summary>
        private void CreateDigitalFilterProperty()
        {
            var param = new DetMethod_DigitalFilterSelect(DetectorConfig.Location);

            m_DigitalFilterProperty = CreateEnumProperty("PeakWidth", param,
                DigitalFilter.Standard, 0, 1, true,
                AuditLevel.Normal);
            m_DigitalFilterProperty.CmProperty.OnPreflightSetProperty += OnPreflightDigitalFilter;
        }

        /// <summary>
        /// Created only with a driver and a parameter from the subclass; "Demo" is the initial
        /// text.
        /// </summary>
        private void CreateFirmwareVersionProperty()
        {
            if (Driver != null)
            {
                TextParam param = GetFirmwareParam();
                if (param != null)
                {
                    CreateStringProperty("FirmwareVersion", param, "Demo", 8, false,
                        AuditLevel.Normal, false);
                }
            }
        }

        /// <summary>
        /// Same rule as the firmware version, with "Demo123" as the initial text.
        /// </summary>
        private void CreateSerialNumberProperty()
        {
            if (Driver != null)
            {
                TextParam param = GetSerialNumberParam();
                if (param != null)
                {
                    CreateStringProperty("SerialNo", param, "Demo123", 12, false,
                        AuditLevel.Normal, false);
                }
            }
        }

        /// <summary>
        /// State is an integer property whose values follow the DetectorState enum.
        /// </summary>
        private void CreateDetectorStatusProperty()
        {
            if (Channel != null && Driver != null)
            {
                m_DetectorStatus = PropertyHelpers.CreateIntProperty(Driver.DDK, Channel, "State",
                    PropertyHelpText.HID_DetectorState,
                    AuditLevel.Normal,
                    typeof(DetectorState), false);
            }
        }

        /// <summary>
        /// Two commands are made: "Autozero" on the channel, which constraint controllers and the
        /// method checks refer to, and "TimedAutozero", handed to the timed events module for this
        /// location.
        /// </summary>
        private void CreateAutozeroCommand()
        {
            if (Channel != null && DetectorConfig != null)
            {
                m_AutozeroCmd = Channel.CreateCommand("Autozero", PropertyHelpText.HID_Autozero);

                var autozeroMethodCmd = Channel.CreateCommand("TimedAutozero",
                    PropertyHelpText.HID_Autozero);
                m_TimedEventsMethodModule.SetAutozeroCommand(DetectorConfig.Location, autozeroMethodCmd);
            }
        }

        /// <summary>
        /// Creates the flame on/off controller, the FlameStatus enum starting at Off, and a
        /// device-level "TimedFlame" on/off property that starts at 0 and is registered with the
        /// timed events module for this location.
        /// </summary>
        protected void CreateFlameOnProperty()
        {
            NumericParam<int> readParam, writeParam;
            GetFlameOnParam(out readParam, out writeParam);
            m_FlameOnProperty = CreateCtrlProperty("Flame", readParam, writeParam);

            EnumerationParam<FlameStatus> parameter;
            GetFlameStatusParam(out parameter);

            m_FlameStatusProperty = CreateEnumProperty("FlameStatus", parameter,
                FlameStatus.Off, false, AuditLevel.Normal);

            var timedFlameSetProperty = PropertyHelpers.CreateIntProperty(Ddk, DDKDevice, "TimedFlame",
                PropertyHelpers.GetHelpTextForSymbol("TimedFlame", PropertyHelpText.ResourceManager),
                AuditLevel.Normal, typeof (OnOff), true);
            if (timedFlameSetProperty != null)
            {
                timedFlameSetProperty.Update(0);
                m_TimedEventsMethodModule.SetFidFpdFlameProperty(DetectorConfig.Location, timedFlameSetProperty);
            }
        }

        /// <summary>
        /// LitOffset starts at the configured lower limit; nothing is created unless the hook gives
        /// both values.
        /// </summary>
        protected void CreateIgnitionThresholdProperty()
        {
            FixedParam param;
            PropertyConfig props;
            GetIgnitionThresholdParam(out param, out props);
            if (props != null && param != null)
            {
                m_IgnitionThresholdProperty = CreateDoubleProperty("LitOffset", param, props.LowerLimit,
                    props, true, AuditLevel.Normal);
            }
        }

        /// <summary>
        /// Same pattern as the flame: on/off controller, PulseGenStatus enum starting at Off, and a
        /// device-level "TimedPulseGen" property at 0, registered with the timed events module.
        /// </summary>
        protected void CreatePulseGeneratorOnProperty()
        {
            NumericParam<int> readParam, writeParam;
            GetPulseGeneratorOnParam(out readParam, out writeParam);
            m_PulseGeneratorOnProperty = CreateCtrlProperty("PulseGen", readParam, writeParam);

            EnumerationParam<PulseGenStatus> parameter;
            GetPulseGeneratorStatusParam(out parameter);

            m_PulseGeneratorStatusProperty = CreateEnumProperty("PulseGenStatus", parameter,
                PulseGenStatus.Off, false, AuditLevel.Normal);

            var timedPulseGenSetProperty = PropertyHelpers.CreateIntProperty(Ddk, DDKDevice, "TimedPulseGen",
                PropertyHelpers.GetHelpTextForSymbol("TimedPulseGen", PropertyHelpText.ResourceManager),
                AuditLevel.Normal, typeof(OnOff), true);
            if (timedPulseGenSetProperty != null)
            {
                timedPulseGenSetProperty.Update(0);
                m_TimedEventsMethodModule.SetPddPulseGeneratorProperty(DetectorConfig.Location, timedPulseGenSetProperty);
            }
        }

        /// <summary>
        /// The hooks below return null for every parameter; a subclass overrides those its detector
        /// has.
        /// </summary>
        protected virtual void GetTemperatureControllerParam(out NumericParam<int> readParam,
            out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetTemperatureStructParams(out TemperatureParam readParamNominal,
            out TemperatureParam writeParamNominal,
            out TemperatureParam readParamValue)
        {
            writeParamNominal = readParamNominal = null;
            readParamValue = null;
        }

        protected virtual void GetMakeupFlowControllerParam(out NumericParam<int> readParam,
            out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetMakeupFlowStructParams(out FlowParam readParamNominal,
            out FlowParam writeParamNominal,
            out FlowParam readParamValue)
        {
            writeParamNominal = readParamNominal = null;
            readParamValue = null;
        }

        protected virtual void GetReferenceFlowControllerParam(out NumericParam<int> readParam,
            out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetReferenceFlowStructParams(out FlowParam readParamNominal,
            out FlowParam writeParamNominal,
            out FlowParam readParamValue)
        {
            writeParamNominal = readParamNominal = null;
            readParamValue = null;
        }

        protected virtual void GetFuelFlowControllerParam(out NumericParam<int> readParam,
            out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetFuelFlowStructParams(out FlowParam readParamNominal,
            out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            writeParamNominal = readParamNominal = null;
            readParamValue = null;
        }

        protected virtual void GetUtilFlowControllerParam(out NumericParam<int> readParam,
            out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetUtilFlowStructParams(out FlowParam readParamNominal,
            out FlowParam writeParamNominal, out FlowParam readParamValue)
        {
            writeParamNominal = readParamNominal = null;
            readParamValue = null;
        }

        /// <summary>
        /// Property names for the flow pairs; subclasses may override them to rename the symbols.
        /// </summary>
        protected virtual string UtilFlowControllerPropertyName
        {
            get { return "AirFlowCtrl"; }
        }

        protected virtual string UtilFlowStructPropertyName
        {
            get {return "AirFlow";}
        }

        protected virtual string FuelFlowControllerPropertyName
        {
            get
            {
               return "H2FlowCtrl";
            }
        }

        protected virtual string FuelFlowStructPropertyName
        {
            get
            {
                return "H2Flow";
            }
        }

        protected virtual string MakeupFlowControllerPropertyName
        {
            get { return "MakeupFlowCtrl"; }
        }

        protected virtual string MakeupFlowStructPropertyName
        {
            get {return "MakeupFlow";}
        }

        protected virtual void GetMakeupGasTypeParam(out MakeupGasTypeParam param)
        {
            param = null;
        }

        protected virtual void GetReferenceGasTypeParam(out MakeupGasTypeParam param)
        {
            param = null;
        }

        protected virtual void GetSignalLevelParam(out FloatParam param)
        {
            param = null;
        }

        protected virtual void GetManifoldTemperatureParam(out TemperatureParam param)
        {
            param = null;
        }

        protected virtual void GetFlameOnParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetFlameStatusParam(out EnumerationParam<FlameStatus> readParam)
        {
            readParam = null;
        }

        protected virtual void GetIgnitionThresholdParam(out FixedParam param, out PropertyConfig propCfg)
        {
            param = null;
            propCfg = null;
        }

        protected virtual void GetPulseGeneratorOnParam(out NumericParam<int> readParam, out NumericParam<int> writeParam)
        {
            readParam = writeParam = null;
        }

        protected virtual void GetPulseGeneratorStatusParam(out EnumerationParam<PulseGenStatus> readParam)
        {
            readParam = null;
        }

        #endregion

        /// <summary>
        /// Builds the method checks for this channel and collects every property whose steps must
        /// be ready for download into timeStepReadyItems, which feeds the last controller.
        /// Controllers that need both halves of a pair are added only when both exist.
        /// </summary>
        private void AddConstraintControllers()
        {
            var timeStepReadyItems = new List<IProperty>(15);

            if (Channel != null)
            {
                // Allows AcquisitionOn/AcquisitionOff only once each per channel.
                var acqOnAcqOffController = new AcqOnAcqOffCountController(Channel)
                                            {AcqOnAcqOffOnlyOncePerChannel = true};
                ConstraintControllers.Add(acqOnAcqOffController);

                // Requires AcquisitionOn in the method; a missing command is reported as a warning
                // and is not checked for emergency, power-failure or manually executed runs.
                var requiredSymbolController =
                    new RequiredSymbolController(Channel.AcquisitionOnCommand)
                    {
                        FailOnEmergency = false, FailOnPowerFailure = false, FailOnManualExecution = false,
                        AuditLevel = AuditLevel.Warning
                    };
                ConstraintControllers.Add(requiredSymbolController);
            }

            if (m_TempCtrl != null && m_TemperatureStruct != null)
            {
                // Each controller/setpoint pair gets a warning-level check that ties the setpoint
                // to its controller, and both properties join the step-ready list.
                var setPointController = new ControllerSetPointConstraintController(m_TempCtrl.CmProperty,
                    m_TemperatureStruct.CmDefaultSetProperty)
                {
                    FailOnManualExecution = false,
                    AuditLevel = AuditLevel.Warning
                };
                ConstraintControllers.Add(setPointController);

                timeStepReadyItems.Add(m_TempCtrl.CmProperty);
                timeStepReadyItems.Add(m_TemperatureStruct.CmDefaultSetProperty);
            }

            if ((AirFlowCtrl != null) && (AirFlowStruct != null))
            {
                var setPointController = new ControllerSetPointConstraintController(AirFlowCtrl.CmProperty,
                    AirFlowStruct.CmDefaultSetProperty)
                {
                    FailOnManualExecution = false,
                    AuditLevel = AuditLevel.Warning
                };
                ConstraintControllers.Add(setPointController);

                timeStepReadyItems.Add(AirFlowCtrl.CmProperty);
                timeStepReadyItems.Add(AirFlowStruct.CmDefaultSetProperty);
            }

            if (HydrogenFlowCtrl != null && HydrogenStruct != null)
            {
                var setPointController = new ControllerSetPointConstraintController(HydrogenFlowCtrl.CmProperty,
                    HydrogenStruct.CmDefaultSetProperty)
                {
                    FailOnManualExecution = false,
                    AuditLevel = AuditLevel.Warning
                };
                ConstraintControllers.Add(setPointController);

                timeStepReadyItems.Add(HydrogenFlowCtrl.CmProperty);
                timeStepReadyItems.Add(HydrogenStruct.CmDefaultSetProperty);
            }

            if ((m_MakeFlowCtrl != null) && (m_MakeFlowStruct != null))
            {
                var setPointController = new ControllerSetPointConstraintController(m_MakeFlowCtrl.CmProperty,
                    m_MakeFlowStruct.CmDefaultSetProperty)
                {
                    FailOnManualExecution = false,
                    AuditLevel = AuditLevel.Warning
                };
                ConstraintControllers.Add(setPointController);

                timeStepReadyItems.Add(m_MakeFlowCtrl.CmProperty);
                timeStepReadyItems.Add(m_MakeFlowStruct.CmDefaultSetProperty);
            }

            // The digital filter joins the step-ready list without a setpoint check.
            if (m_DigitalFilterProperty != null)
            {
                timeStepReadyItems.Add(m_DigitalFilterProperty.CmProperty);
            }

            if (m_DcrProperty != null)
            {
                timeStepReadyItems.Add(m_DcrProperty);
                // The method may only use the rates kept in m_SupportedDcrRates.
                var validDcrController = new ValidEnumValueController<int>(m_DcrProperty)
                {
                    AllowedEnumValues = m_SupportedDcrRates
                };
                ConstraintControllers.Add(validDcrController);
            }

            if (m_AutozeroCmd != null)
            {
                // Manual autozero is forbidden for every detector type except TCD, and baseline
                // monitoring does not allow it either.
                if (DetectorConfig == null || DetectorConfig.Type != DetectorType.TCD)
                {
                    var autoZeroController = new ManualExecutionForbiddenController(m_AutozeroCmd)
                                             {AllowMonitorBaseline = false};
                    ConstraintControllers.Add(autoZeroController);
                }
            }

            // Added only when DCR, channel and autozero all exist: the rate may not change during
            // acquisition, and both DCR and autozero steps depend on AcquisitionOn, with autozero
            // using its own warning text.
            if (m_DcrProperty != null && Channel != null && m_AutozeroCmd != null)
            {
                ConstraintControllers.Add(new ConstantPropertyDuringAcquisitionController(Channel, m_DcrProperty));

                var dcrNotAllowedInTempProgramController =
                    new DependentSymbolController(Channel.AcquisitionOnCommand, m_DcrProperty)
                    {
                        FailOnEmergency = false, FailOnPowerFailure = false, FailOnManualExecution = false,
                        AuditLevel = AuditLevel.Warning
                    };
                ConstraintControllers.Add(dcrNotAllowedInTempProgramController);

                var autozeroNotAllowedInTempProgramController =
                    new DependentSymbolController(Channel.AcquisitionOnCommand, m_AutozeroCmd)
                    {
                        FailOnEmergency = false,
                        FailOnPowerFailure = false,
                        FailOnManualExecution = false,
                        AuditLevel = AuditLevel.Warning,
                        CustomErrorMessage = ErrorMessages.WarnNoAutozero
                    };
                ConstraintControllers.Add(autozeroNotAllowedInTempProgramController);
            }

            //This enables all units that were initialized in the timeStepReadyItems list to have their steps transfered via the DDK without manual intervention.
            //Under normal circumstances we would want to enforce that all properties on the Advanced Toolbar have their steps accounted for via the timeReadyItems
            //list, however certain properties are EnumerationProperties and should not be subject to that rule because they currently do not support steps in the DDK.
            ConstraintControllers.Add(
                new PropertyStepsReadyForDownloadController(timeStepReadyItems.ToArray())
                {AllowSingleFormulaAssignment = true});
        }

        /// <summary>
        /// Returns true without work for non-sample runs or without a DCR property. It takes the
        /// rate from the method (else the current value), writes it into this detector's slot of
        /// the device's three sample rates, and reports an abort and returns false when the device
        /// rejects them. It then fills the expected and skipped point counts from the
        /// AcquisitionOn/Off retention times.
        /// </summary>
        private bool SetDataCollectionRate(TraceRunContext rc)
        {
            if (rc == null || rc.RunContext == null || !rc.RunContext.IsSample || m_DcrProperty == null)
            {
                return true;
            }

            var dataCollectionRate = PreflightHelper.GetPropertyValueAsInt(rc.RunContext,
                m_DcrProperty);
            // A method without a rate step falls back to the property's current value.
            if (dataCollectionRate == null)
            {
                dataCollectionRate = m_DcrProperty.Value;
            }

            // Fallback rates; in demo mode they stay at 10 unless the demo file rate differs from
            // the requested one.
            int detectorDataRateWhenRunningFront = 10;
            int detectorDataRateWhenRunningBack = 10;
            int detectorDataRateWhenRunningAux = 10;

            // Cleared first so a run with no usable rate does not keep counts from an earlier run.
            ExpectedNumberOfDataPoints = 0;
            NumberOfDataPointsToIgnore = 0;
            AcqOnRetentionTimeNs = 0;

            if (dataCollectionRate != null)
            {
                if (Driver != null && !Driver.IsDemoModeActive)
                {
                    // Reading all three rates first keeps the other detectors' rates as they are
                    // on the device; only this detector's slot is then replaced.
                    Driver.GetSampleRates(DetectorConfig.Location, out detectorDataRateWhenRunningFront,
                        out detectorDataRateWhenRunningBack, out detectorDataRateWhenRunningAux);

                    if (DetectorConfig.Location == Location.Front || DetectorConfig.Location == Location.AuxRight)
                    {
                        // set the Sample Data Rate only for the Detector being set to File
                        // this is important to be able to set both Front and Back Detectors to File
                        detectorDataRateWhenRunningFront = dataCollectionRate.Value;
                    }
                    else if (DetectorConfig.Location == Location.Back || DetectorConfig.Location == Location.AuxLeft)
                    {
                        // set the Sample Data Rate only for the Detector being set to File
                        // this is important to be able to set both Front and Back Detectors to File
                        detectorDataRateWhenRunningBack = dataCollectionRate.Value;
                    }
                }
                else if (Driver != null && Driver.IsDemoModeActive)
                {
                    // In demo mode the demo file's rate wins when it differs, e.g. requested 50 Hz
                    // with a 20 Hz file gives 20 Hz for all three slots and for the counts below.
                    var sampleRateFromTheDemoFile = GetSampleRate();
                    if (sampleRateFromTheDemoFile != null)
                    {
                        if (sampleRateFromTheDemoFile != dataCollectionRate.Value)
                        {
                            // In Demo Mode the DCR of the demo sample file overrides the user's DCR
                            detectorDataRateWhenRunningFront = detectorDataRateWhenRunningBack
                                        = detectorDataRateWhenRunningAux = sampleRateFromTheDemoFile.Value;
                            dataCollectionRate = sampleRateFromTheDemoFile.Value;
                        }
                    }
                }

                SetTimeStepAndDivisor(dataCollectionRate.Value);
                
                // Channel indices start at 1, hence the -1 into the Acquisition array; the rate is
                // stored as a short.
                var channelIndex = Driver.GetChannelIndexForDetectorLocation(Location);
                rc.Acquisition[channelIndex - 1].AcqRate = (short)dataCollectionRate.Value;

                if (Driver != null && !Driver.SetSampleRates(DetectorConfig.Location, detectorDataRateWhenRunningFront,
                    detectorDataRateWhenRunningBack, detectorDataRateWhenRunningAux))
                {
                    if (m_GcMain != null)
                    {
                        m_GcMain.ReportAuditMessage(AuditLevel.Abort, ErrorMessages.FailedToSetDataRate, Channel);
                    }
                    else
                    {
                        Channel.AbortSample(ErrorMessages.FailedToSetDataRate);
                    }
                    return false;
                }

                // A step set by the method is kept; otherwise the step becomes the reciprocal of
                // the rate and is logged.
                var step = PreflightHelper.GetPropertyValueAsDouble(rc.RunContext,
                    Channel.StepProperty);
                if (step == null)
                {
                    Channel.StepProperty.Update(1.0 / dataCollectionRate.Value);
                    Channel.StepProperty.LogValue();
                }

                var stepList = PreflightHelper.GetCommandSteps(rc.RunContext, new List<ICommand>
                                                                              {
                                                                                  Channel.AcquisitionOnCommand,
                                                                                  Channel.AcquisitionOffCommand
                                                                              });
                // Without retention steps the counts stay at the zero set above.
                if (stepList != null)
                {
                    double acqOnRetentionMinutes = 0.0;
                    double acqOffRetentionMinutes = 0.0;
                    // If a command appears more than once, the last occurrence sets the retention.
                    foreach (var item in stepList)
                    {
                        if (item != null && item.Command == Channel.AcquisitionOnCommand)
                        {
                            acqOnRetentionMinutes = item.Retention.Minutes;
                        }

                        if (item != null && item.Command == Channel.AcquisitionOffCommand)
                        {
                            acqOffRetentionMinutes = item.Retention.Minutes;
                        }
                    }

                    // Example: AcquisitionOn at 0.5 min, AcquisitionOff at 10 min, 20 Hz gives
                    // ceil(9.5*60*20) = 11400 expected points, floor(0.5*60*20) = 600 points to
                    // skip and an offset of 30,000,000,000 ns. A negative span, e.g. no
                    // AcquisitionOff step after a later AcquisitionOn, leaves the expected count
                    // at 0.
                    double acqDeltaMinutes = acqOffRetentionMinutes - acqOnRetentionMinutes;

                    if (acqDeltaMinutes >= 0)
                    {
                        ExpectedNumberOfDataPoints = (int) Math.Ceiling(acqDeltaMinutes*60.0*dataCollectionRate.Value);
                    }

                    NumberOfDataPointsToIgnore = (int) Math.Floor(acqOnRetentionMinutes*60.0*dataCollectionRate.Value);

                    AcqOnRetentionTimeNs = Convert.ToInt64((acqOnRetentionMinutes*60.0*1.0E+9));
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the device's front, back and aux channel definitions, replaces only the slot of
        /// this detector's location with its own definition (or None when disabled) and writes all
        /// three back. Front and AuxRight share the front slot, Back and AuxLeft the back slot, and
        /// the aux slot is passed through unchanged. Returns false without a driver or when either
        /// device call fails.
        /// </summary>
        private bool SetChannelDataDefinition(bool enable)
        {
            if (Driver == null)
            {
                return false;
            }

            DataChannelDefinition frontDefinition;
            DataChannelDefinition backDefinition;
            DataChannelDefinition auxDefinition;

            if (!Driver.GetDataChannelDefinitions(Location, out frontDefinition, out backDefinition, out auxDefinition))
            {
                return false;
            }

            if (Location == Location.Front)
            {
                frontDefinition = enable ? DataChannelDefinition.DetectorA : DataChannelDefinition.None;
            }
            else if (Location == Location.AuxRight)
            {
                frontDefinition = enable ? DataChannelDefinition.AuxDetectorRight : DataChannelDefinition.None;
            }

            if (Location == Location.Back)
            {
                backDefinition = enable ? DataChannelDefinition.DetectorB : DataChannelDefinition.None;
            }
            else if (Location == Location.AuxLeft)
            {
                backDefinition = enable ? DataChannelDefinition.AuxDetectorLeft : DataChannelDefinition.None;
            }

            if (!Driver.SetDataChannelDefinitions(Location, frontDefinition, backDefinition, auxDefinition))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing unless acquiring; otherwise it cancels the old poll and schedules a new one
        /// at the same 250/1000 ms rule, so a changed rate takes effect.
        /// </summary>
        internal void RestartAcquiringData()
        {
            if (IsAcquiring)
            {
                int interval;
                double? dcr = GetDataCollectionRate();
                const double dcrThreshold = 300;
                interval = dcr.HasValue && dcr.Value >= dcrThreshold ? 250 : 1000; // in milliseconds
                if (m_PeriodicDataRequest != null)
                {
                    m_PeriodicDataRequest.Cancel();
                }
                m_PeriodicDataRequest = CreatePeriodicDataRequest(interval);
            }
        }

        /// <summary>
        /// For this detector's location it forwards the not-ready cause, reads the acquiring flag
        /// and updates the State property, logging whenever the acquiring flag differs from the
        /// previous status. Other locations get a new WaitCondition as their not-ready cause. When
        /// the causes are marked invalid nothing is updated and the result is false.
        /// </summary>
        private bool UpdateDetectorStatus(GcStatus update)
        {
            bool isChannelAcquiring = false;

            // this accesses the status from parallel threads and contact with the GC
            // so this must be put into a critical section
            lock (m_SyncObject)
            {
                if (update.IsNotReadyCausesValid)
                {
                    switch (DetectorConfig.Location)
                    {
                        case Location.AuxLeft:
                            UpdateNotReadyCause(update.AuxLeftDetectorNotReadyCause);
                            isChannelAcquiring = update.IsAuxLeftDetectorAcquiring;
                            if (m_LastGcStatus == null ||
                                m_LastGcStatus.IsAuxLeftDetectorAcquiring != update.IsAuxLeftDetectorAcquiring)
                            {
                                Driver.DumpWithTime("AcqTrace: Channel {0}: acquisition state -> {1}", Channel.Name,
                                    isChannelAcquiring);
                            }
                            if (m_DetectorStatus != null)
                            {
                                m_DetectorStatus.Update(Convert.ToInt32(update.AuxLeftDetectorState));
                            }
                            break;

                        case Location.AuxRight:
                            UpdateNotReadyCause(update.AuxRightDetectorNotReadyCause);
                            isChannelAcquiring = update.IsAuxRightDetectorAcquiring;
                            if (m_LastGcStatus == null ||
                                m_LastGcStatus.IsAuxRightDetectorAcquiring != update.IsAuxRightDetectorAcquiring)
                            {
                                Driver.DumpWithTime("AcqTrace: Channel {0}: acquisition state -> {1}", Channel.Name,
                                    isChannelAcquiring);
                            }

                            if (m_DetectorStatus != null)
                            {
                                m_DetectorStatus.Update(Convert.ToInt32(update.AuxRightDetectorState));
                            }
                            break;

                        case Location.Back:
                            UpdateNotReadyCause(update.BackDetectorNotReadyCause);
                            isChannelAcquiring = update.IsBackDetectorAcquiring;
                            if (m_LastGcStatus == null ||
                                m_LastGcStatus.IsBackDetectorAcquiring != update.IsBackDetectorAcquiring)
                            {
                                Driver.DumpWithTime("AcqTrace: Channel {0}: acquisition state -> {1}", Channel.Name,
                                    isChannelAcquiring);
                            }
                            if (m_DetectorStatus != null)
                            {
                                m_DetectorStatus.Update(Convert.ToInt32(update.BackDetectorState));
                            }
                            break;

                        case Location.Front:
                            UpdateNotReadyCause(update.FrontDetectorNotReadyCause);
                            isChannelAcquiring = update.IsFrontDetectorAcquiring;
                            if (m_LastGcStatus == null ||
                                m_LastGcStatus.IsFrontDetectorAcquiring != update.IsFrontDetectorAcquiring)
                            {
                                Driver.DumpWithTime("AcqTrace: Channel {0}: acquisition state -> {1}", Channel.Name,
                                    isChannelAcquiring);
                            }
                            if (m_DetectorStatus != null)
                            {
                                m_DetectorStatus.Update(Convert.ToInt32(update.FrontDetectorState));
                            }
                            break;

                        default:
                            UpdateNotReadyCause(new WaitCondition());
                            break;
                    }
                }

            }

            // Stored even when the causes were invalid, so the next comparison is made against
            // this update.
            m_LastGcStatus = update;
            return isChannelAcquiring;
        }

        /// <summary>
        /// Maps the location to the front or back rate with the same slot rule as
        /// SetDataCollectionRate and returns null for any other location. Every caller in this
        /// class reaches it only in demo mode, after checking that Driver is not null.
        /// </summary>
        private int? GetSampleRate()
        {
            int frontSampleRate, backSampleRate, auxSampleRate;
            Driver.GetSampleRates(DetectorConfig.Location, out frontSampleRate,
                    out backSampleRate, out auxSampleRate);

            if (DetectorConfig.Location == Location.Front || DetectorConfig.Location == Location.AuxRight)
            {
                return frontSampleRate;
            }

            if (DetectorConfig.Location == Location.Back || DetectorConfig.Location == Location.AuxLeft)
            {
                return backSampleRate;
            }

            return null;
        }

        #region Event Handling Methods
        /// <summary>
        /// Seeds this channel's AcqRate in the run context with the current rate;
        /// OnPreflightDataCollectionRate writes the same slot when a method step sets the rate.
        /// </summary>
        protected override void OnPreflightBegin(PreflightEventArgs args)
        {
            base.OnPreflightBegin(args);

            if (m_DcrProperty != null && m_DcrProperty.Value != null)
            {
                var runContext = args.RunContext.CustomData as TraceRunContext;
                if (runContext != null)
                {

                    var channelIndex = Driver.GetChannelIndexForDetectorLocation(Location);
                    runContext.Acquisition[channelIndex - 1].AcqRate = (short)m_DcrProperty.Value.Value;
                }
            }
        }

        /// <summary>
        /// Preflight of a rate step: writes the requested rate into the run context. In demo mode a
        /// rate that differs from the demo file's is replaced there by the file's rate with a
        /// warning, e.g. 50 Hz requested against a 20 Hz file stores 20.
        /// </summary>
        private void OnPreflightDataCollectionRate(SetPropertyEventArgs args)
        {
            if (args != null)
            {
                var intArgs = args as SetIntPropertyEventArgs;
                var runContext = args.RunContext.CustomData as TraceRunContext;
                if (intArgs != null && runContext != null)
                {
                    var newDcr = intArgs.NewValue;
                    if (newDcr != null)
                    {
                        var channelIndex = Driver.GetChannelIndexForDetectorLocation(Location);
                        runContext.Acquisition[channelIndex - 1].AcqRate = (short)intArgs.NewValue.Value;

                        if (Driver != null && Driver.IsDemoModeActive)
                        {
                            var sampleRateFromTheDemoFile = GetSampleRate();
                            if (sampleRateFromTheDemoFile != null)
                            {
                                if (intArgs.NewValue.Value != sampleRateFromTheDemoFile)
                                {
                                    // WARNING DCR different
                                    runContext.Acquisition[channelIndex - 1].AcqRate =
                                        (short)sampleRateFromTheDemoFile.Value;
                                    DDKDevice.AuditMessage(AuditLevel.Warning,
                                        ErrorMessages.WarningDCRDifferentFromDemoFile);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a new rate. In demo mode a value that differs from the demo file rate is
        /// replaced by the file's rate, logged and announced, and the requested value is not
        /// applied; otherwise the requested value is stored.
        /// </summary>
        private void OnSetDataCollectionRate(SetPropertyEventArgs args)
        {
            if (args != null)
            {
                var intArgs = args as SetIntPropertyEventArgs;
                if (intArgs != null)
                {
                    var newDcr = intArgs.NewValue;
                    if (newDcr != null)
                    {
                        if (Driver != null && Driver.IsDemoModeActive)
                        {
                            var sampleRateFromTheDemoFile = GetSampleRate();
                            if (sampleRateFromTheDemoFile != null)
                            {
                                //only update if demo file includes different rate - user entered value needs to slave
                                if (intArgs.NewValue.Value != sampleRateFromTheDemoFile)
                                {
                                    m_DcrProperty.Update(sampleRateFromTheDemoFile);
                                    m_DcrProperty.LogValue();
                                    DDKDevice.AuditMessage(AuditLevel.Message,
                                        ErrorMessages.MsgDCRUpdatedToDemoFile);
                                    return;
                                }
                            }
                            
                            m_DcrProperty.Update(intArgs.NewValue);
                        }
                        else
                        {
                            m_DcrProperty.Update(intArgs.NewValue);
                        }
                    }
                }
            }
        }

        protected override void OnPreflightAcquisitionOn(CommandEventArgs args)
        {
            base.OnPreflightAcquisitionOn(args);
            // A manual acquisition is refused with an error while the GC is already acquiring;
            // otherwise this channel's AcqOn flag is set in the run context.
            if (IsManualAcquisition(args.RunContext) && m_GcMain != null && m_GcMain.IsGcAlreadyAcquiring)
            {
                Channel.AuditMessage(AuditLevel.Error, ErrorMessages.ManualAcqusitionAlreadyStarted);
            }
            else
            {
                var runContext = args.RunContext.CustomData as TraceRunContext;
                if (runContext != null)
                {
                    var channelIndex = Driver.GetChannelIndexForDetectorLocation(Location);
                    runContext.Acquisition[channelIndex - 1].AcqOn = true;
                }
            }
        }

        /// <summary>
        /// Only PeakWidth values 0 and 1 pass preflight; anything larger is reported as an error on
        /// the channel.
        /// </summary>
        private void OnPreflightDigitalFilter(SetPropertyEventArgs args)
        {
            if (args != null)
            {
                var intArgs = args as SetIntPropertyEventArgs;
                if (intArgs != null)
                {
                    if (intArgs.NewValue != null)
                    {
                        if (intArgs.NewValue.Value > 1)
                        {
                            Channel.AuditMessage(AuditLevel.Error, ErrorMessages.DigitalFilterOutOfRange);
                        }
                    }
                }
            }
        }
        #endregion

        #region Interface Methods

        /// <summary>
        /// Resets the per-run wait state, then for sample runs records whether the method acquires,
        /// enables or disables this detector's data channel to match, programs the rate and adds
        /// the AutoZeroOn parameter. Returns false when the channel definition or rate cannot be
        /// set; non-sample runs leave m_ChannelWillAcquire as it was and return true.
        /// </summary>
        public override bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext rc)
        {
            m_WaitForData = false;
            ExpectedNumberOfDataPoints = 0;
            m_WaitForDetectorIsRunning = MaxRetriesForDetectorRunning;

            base.GetMethodParameters(methodParameters, rc);

            if (rc != null && rc.RunContext != null && rc.RunContext.IsSample)
            {
                var channelIndex = Driver.GetChannelIndexForDetectorLocation(Location);
                m_ChannelWillAcquire = rc.Acquisition[channelIndex - 1].AcqOn =
                    PreflightHelper.IsUsed(rc.RunContext, Channel.AcquisitionOnCommand);

                if (!SetChannelDataDefinition(rc.Acquisition[channelIndex - 1].AcqOn))
                {
                    return false;
                }

                if (!SetDataCollectionRate(rc))
                {
                    return false;
                }

                // AutoZeroOn is On when any program step runs the Autozero command, Off otherwise.
                var autoZeroParam = new DetMethod_AutoZeroOn(DetectorConfig.Location) {Value = OnOff.Off};
                foreach (var item in rc.RunContext.ProgramSteps)
                {
                    var step = item as ICommandStep;
                    if (step != null && step.Command == m_AutozeroCmd)
                    {
                        autoZeroParam.Value = OnOff.On;
                        break;
                    }
                }
                methodParameters.Add(autoZeroParam);
            }

            return true;
        }

        /// <summary>
        /// Reads the run state and this detector's acquiring flag under the lock. Outside manual
        /// acquisition it ends data when the GC leaves Run and, while the channel is acquiring,
        /// aborts if the device never flags this detector as acquiring. During manual acquisition
        /// it clears the channel's acquiring flag once the detector stops acquiring.
        /// </summary>
        public override void OnNewGcStatus(GcStatus update)
        {
            bool gcIsRunning;
            bool isChannelAcquiring;

            // this accesses the status from parallel threads and contact with the GC
            // so this must be put into a critical section
            lock (m_SyncObject)
            {
                gcIsRunning = update.GcState == GCState.Run;
                isChannelAcquiring = UpdateDetectorStatus(update);
            }

            if (!IsRunningManualAcquisition)
            {
                // Both checks below run on the same update; ending data here does not skip the
                // acquiring check.
                if ((ChannelAcquisitionState == AcquisitionState.Acquiring) ||
                    (ChannelAcquisitionState == AcquisitionState.Idle))
                {
                    if (!gcIsRunning)
                    {
                        if (!m_WaitForData)
                        {
                            Channel.NoMoreData();

                            Channel.AuditMessage(AuditLevel.Verbose, "NoMoreDataCalled");
                        }

                        m_WaitForData = false;
                    }
                }

                if (ChannelAcquisitionState == AcquisitionState.Acquiring)
                {
                    // Example with the budget of 20: twenty updates without the acquiring flag
                    // count down to 0, and the twenty-first reports DetectorNotAcquiring as an
                    // abort.
                    if (update.AreAcquisitionFlagsValid && !isChannelAcquiring)
                    {
                        // wait for the detector module to go into acquiring
                        if (m_WaitForDetectorIsRunning > 0)
                        {
                            m_WaitForDetectorIsRunning--;
                            return;
                        }

                        // the module is still not acquiring after the maximum wait time
                        if (m_WaitForDetectorIsRunning == 0)
                        {
                            if (m_GcMain != null)
                            {
                                m_GcMain.ReportAuditMessage(AuditLevel.Abort, ErrorMessages.DetectorNotAcquiring,
                                    Channel);
                            }
                            else
                            {
                                Channel.AbortSample(ErrorMessages.DetectorNotAcquiring);
                            }
                            return;
                        }                        
                    }
                }
            }
            else
            {
                if (!isChannelAcquiring)
                {
                    SetChannelAcquiringFlag(false);
                }
            }
        }
        #endregion

        #region Method Checks

        /// <summary>
        /// Run-time and semantic checks apply the same autozero ordering rule.
        /// </summary>
        public override void ExecuteRunTimeChecks(IRunContext runContext)
        {
            CheckAutozeroBeforeInjectAndAcqOn(runContext);
        }

        public override void ExecuteSemanticCheck(IRunContext runContext)
        {
            CheckAutozeroBeforeInjectAndAcqOn(runContext);
        }

        /// <summary>
        /// Walks the program steps in order. An autozero after AcquisitionOn is a warning; an
        /// autozero after an injection broadcast (AnalysisStart or StartVIS8) is an error and ends
        /// the scan. Example: Inject, AcquisitionOn, Autozero gives the warning and then the error.
        /// </summary>
        private void CheckAutozeroBeforeInjectAndAcqOn(IRunContext rc)
        {
            if (rc != null)
            {
                bool injectCmdInMethod = false;
                bool acqOnCmdInMethod = false;
                foreach (var item in rc.ProgramSteps)
                {
                    var bcStep = item as IBroadcastStep;
                    if (bcStep != null)
                    {
                        if (bcStep.Broadcast == Broadcast.AnalysisStart ||
                            bcStep.Broadcast == Broadcast.StartVIS8)
                        {
                            injectCmdInMethod = true;
                            // A broadcast step is never a command step, so the command checks are
                            // skipped for it.
                            continue;
                        }
                    }

                    var cmdStep = item as ICommandStep;
                    if (cmdStep != null)
                    {
                        if (cmdStep.Command == m_AutozeroCmd)
                        {
                            if (acqOnCmdInMethod)
                            {
                                Channel.AuditMessage(AuditLevel.Warning,
                                    ErrorMessages.AutozeroAfterAcqOn);
                            }
                            if (injectCmdInMethod)
                            {
                                Channel.AuditMessage(AuditLevel.Error, ErrorMessages.AutozeroAfterInject);
                                break;
                            }
                        }
                        else if (cmdStep.Command == Channel.AcquisitionOnCommand)
                        {
                            acqOnCmdInMethod = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
