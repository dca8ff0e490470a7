using System;
using System.Collections.Generic;
using System.Linq;
using CmHelpers;
using Mivotor.Chromeleon.Symbols;
using GcUtils;
using GcUtils.Modules;
using Trace1300.Driver.ExtendedProperties;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;
using ValueConstantBeforeBroadCastController = CmHelpers.ConstraintController.ValueConstantBeforeBroadCastController;
using NoPropertyAssignmentsWithNegativeTimeController = CmHelpers.ConstraintController.NoPropertyAssignmentsWithNegativeTimeController;
using NoPropertyAssignmentsAfterBroadCastController = CmHelpers.ConstraintController.NoPropertyAssignmentsAfterBroadCastController;

using Trace1300Utils;
using GcUtils.ConfigurationHelper;
using GcUtils.Defines;
using CommunicationUtils = CmHelpers.CommunicationUtils;

namespace Trace1300.Driver.Modules
{
    // On Trace1300 time events could only be performed on AuxTemps

    class TimedEventModule : TraceModule
    {
        #region private members

        private readonly TimedEventsMethodModule m_TimedEventsMethodModule;
        private List<ISymbol> m_Symbols;
        private readonly RelayConfig m_Config;
        private readonly EventModuleType m_Type;
        private IIntProperty m_StateProp;
        private IIntProperty m_StatusProp;
        private IIntProperty m_InitialStateProp;
        private IDoubleProperty m_DurationProp;
        private IDoubleProperty m_InjectForProp;
        private ICommand m_OnCmd;
        private ICommand m_OffCmd;
        private IDoubleParameter m_OnParam;
        private IDoubleParameter m_OffParam;
        /// <summary>
        /// Created on first use by DeferParameter. Adds and removes are done under a lock on the
        /// list itself, because the timer callback reads it.
        /// </summary>
        private List<DeferredEntry> m_DeferredParamList;
        private readonly Trace1300ValveConfig m_ValveConfig;

        /// <summary>
        /// A pending parameter and the local time at which it becomes due. It is a struct, so
        /// List.Remove finds an entry by field equality, meaning the same parameter reference and
        /// time, not by identity.
        /// </summary>
        private struct DeferredEntry
        {
            internal IParam m_Param;
            internal DateTime m_TimeToSend;

            internal DeferredEntry(IParam param, DateTime time)
            {
                m_Param = param;
                m_TimeToSend = time;
            }
        }

        #endregion private members

        #region constructors and destructors

        /// <summary>
        /// constructor used by switching or sampling valves
        /// </summary>
        /// <param name="config">configuration info</param>
        /// <param name="driverInfo">driver passthrough</param>
        /// <param name="gcCfg">GC configuration (full fixed sized arrays)</param>
        /// <param name="type">fixed enumeration for this type of event</param>
        /// <param name="eventsModule">manager interface</param>
        internal TimedEventModule(RelayConfig config, Driver driverInfo, Trace1300Config gcCfg, EventModuleType type, TimedEventsMethodModule eventsModule)
            : base(config, gcCfg, HelpText(type), DeviceName(config, type))
        {
            m_Config = config;
            m_Type = type;
            m_TimedEventsMethodModule = eventsModule;
        }

        /// <summary>
        /// constructor used by external or valve events
        /// </summary>
        /// <param name="config">parsed configuration info</param>
        /// <param name="driverInfo">driver passthrough</param>
        /// <param name="gcCfg">overall configuration for fixed arrays</param>
        /// <param name="type">fixed enumeration of this type of valve</param>
        /// <param name="eventsModule">manger interface</param>
        internal TimedEventModule(Trace1300ValveConfig config, Driver driverInfo, Trace1300Config gcCfg, EventModuleType type, TimedEventsMethodModule eventsModule)
            : base(config, gcCfg, HelpText(type), config.ModuleName)
        {
            m_Config = config;
            m_Type = type;
            m_TimedEventsMethodModule = eventsModule;
            m_ValveConfig = config;
        }

        #endregion constructors and destructors

        #region private methods

        /// <summary>
        /// establishes the hover text for this device
        /// </summary>
        /// <param name="type">type of event module</param>
        /// <returns>hovertext for device</returns>
        private static string HelpText(EventModuleType type)
        {
            // Any type not listed gets an empty help text.
            switch (type)
            {
                case EventModuleType.Event:
                    return PropertyHelpText.HID_TimedEvent;
                case EventModuleType.SamplingValve:
                    return PropertyHelpText.HID_SamplingValve;
                case EventModuleType.SwitchingValve:
                    return PropertyHelpText.HID_SwitchingValve;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// returns specialized device name for
        /// non-external events
        /// </summary>
        /// <param name="config">parsed configuration info</param>
        /// <param name="type">fixed enumeration for this type of event</param>
        /// <returns>device name</returns>
        private static string DeviceName(ModuleConfig config, EventModuleType type)
        {
            // External events keep the module name. Valves get a suffix, so a module named "V1"
            // becomes "V1_Sample" or "V1_Switch". Unknown types get an empty name.
            switch (type)
            {
                case EventModuleType.Event:
                    return config.ModuleName;
                case EventModuleType.SamplingValve:
                    return String.Format("{0}_Sample", config.ModuleName);
                case EventModuleType.SwitchingValve:
                    return String.Format("{0}_Switch", config.ModuleName);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Argument types other than double are ignored. The value is stored unchanged in minutes
        /// and converted to seconds only when scheduled.
        /// </summary>
        private void OnSetInjectForProperty(SetPropertyEventArgs args)
        {
            if (m_InjectForProp != null)
            {
                var ev = args as SetDoublePropertyEventArgs;
                if (ev != null)
                {
                    m_InjectForProp.Update(ev.NewValue);
                }
            }
        }

        private void OnSetDurationProperty(SetPropertyEventArgs args)
        {
            if (m_DurationProp != null)
            {
                var ev = args as SetDoublePropertyEventArgs;
                if (ev != null)
                {
                    m_DurationProp.Update(ev.NewValue);
                }
            }
        }

        /// <summary>
        /// Create a duration property.  Used only for
        /// external events and switching valve events
        /// </summary>
        /// <param name="prop">null object upon return</param>
        private void CreateDurationProperty(out IDoubleProperty prop)
        {
            // Duration is in seconds, from 0 to 59999.9 with 2 decimals, and starts at 0. A null
            // result from the helper leaves prop null with no handler attached.
            prop = PropertyHelpers.CreateDoubleProperty(
                Ddk, 
                DDKDevice, 
                "Duration", 
                PropertyHelpText.HID_TimedEventDurationProperty, 
                AuditLevel.Critical, 
                0.0, 
                59999.9, 
                2,
                "s",
                true);
            if (prop != null)
            {
                prop.Update(0.0);
                prop.OnSetProperty += OnSetDurationProperty;
            }
        }

        /// <summary>
        /// create the inject for property.  Used only
        /// by free switching valves.
        /// </summary>
        /// <param name="prop">null object if failure in calling CM symbol api</param>
        private void CreateInjectForProperty(out IDoubleProperty prop)
        {
            // InjectFor is in minutes, from 0 to 999.99, and starts at 0. ExecuteRunTimeChecks
            // multiplies it by 60 before deferring.
            prop = PropertyHelpers.CreateDoubleProperty(
                Ddk, 
                DDKDevice, 
                "InjectFor", 
                PropertyHelpText.HID_TimedEventInjectForProperty, 
                AuditLevel.Critical, 
                0.0, 
                999.99, 
                2,
                "min",
                true);
            if (prop != null)
            {
                prop.Update(0.0);
                prop.OnSetProperty += OnSetInjectForProperty;
            }
        }

        /// <summary>
        /// creates an off command with the appropriate duration parameter
        /// </summary>
        /// <param name="cmd">obtained command object</param>
        /// <param name="param">obtained duration parameter</param>
        private void CreateOffCommand(out ICommand cmd, out IDoubleParameter param)
        {
            // Each command gets its own double type instance, so On and Off keep separate Duration
            // parameters.
            var durType = Ddk.CreateDouble(
                0.0,
                59999.901,
                2);
            durType.Unit = UnitConversionEx.PhysUnitName(CmHelpers.UnitConversion.PhysUnitEnum.Seconds);
            cmd = DDKDevice.CreateCommand("Off", PropertyHelpText.HID_TimedEventOff);
            param = cmd.AddParameter("Duration", PropertyHelpText.HID_TimedEventDurationParameter, durType);
        }

        /// <summary>
        /// creates an on command with the appropriate duration parameter
        /// </summary>
        /// <param name="cmd">obtained command object</param>
        /// <param name="param">obtained duration parameter</param>
        private void CreateOnCommand(out ICommand cmd, out IDoubleParameter param)
        {
            var durType = Ddk.CreateDouble(
                0.0,
                59999.901,
                2);
            durType.Unit = UnitConversionEx.PhysUnitName(CmHelpers.UnitConversion.PhysUnitEnum.Seconds);
            cmd = DDKDevice.CreateCommand("On", PropertyHelpText.HID_TimedEventOn);
            param = cmd.AddParameter("Duration", PropertyHelpText.HID_TimedEventDurationParameter, durType);
        }

        /// <summary>
        /// assists the OnOff boolean for commands
        /// </summary>
        /// <param name="b">true : On, false : Off</param>
        /// <returns>corresponding enumerator</returns>
        private OnOff ToOnOff(bool b)
        {
            return b ? global::GcUtils.Defines.OnOff.On : global::GcUtils.Defines.OnOff.Off;
        }

        /// <summary>
        /// gets the current internal status value of the symbol
        /// </summary>
        private bool CurrentState
        {
            // Reads Off when the status property was not created or has no value. Any nonzero
            // value counts as On.
            get
            {
                // { true, On } { false, Off }
                return m_StatusProp != null && m_StatusProp.Value != null && m_StatusProp.Value != 0;
            }
        }


        /// <summary>
        /// for external events module, provides a method parameter for state
        /// for non-external events, maps the valve index to aux temp index
        /// then uses that for the state instead.
        /// </summary>
        private int ModuleIndex
        {
            get
            {
                // The first index for every AuxTemp parameter here: 0 for external events and 1
                // for valves. m_Config.Index is the second index.
                return m_Type == EventModuleType.Event ? 0 : 1;
            }
        }

        #endregion private methods

        #region TraceModule abstract definitions

        /// <summary>
        /// GC status updates do not change anything in this module.
        /// </summary>
        public override void OnNewGcStatus(GcStatus update)
        {
        }

        // Update the properties when parameters have been updated
        public override void UpdateProperties(IList<IParam> parameters, UpdateSource source)
        {
            base.UpdateProperties(parameters, source);
            base.UpdateTimedEventProperties(parameters, source);
        }

        public override void Init(IDriverInfo driver, IDevice owner)
        {
            // perform base class action first
            base.Init(driver, owner);
            // always create the status property
            CreateStatusProperty();

            // Only symbols in this list are scanned for manual program steps. The status property
            // is left out, so status steps never schedule anything. Entries can be null when
            // creating a symbol failed.
            m_Symbols = new List<ISymbol>();
            // A null valve config (relay constructor) or a free valve gets initial state, state,
            // duration and On/Off commands. A switch valve gets initial state, a hidden state and
            // InjectFor only. Any other valve type gets the status property alone.
            if (m_ValveConfig == null || m_ValveConfig.ValveType == Trace1300Utils.ValveType.Free)
            {
                CreateInitialStateProperty(out m_InitialStateProp);
                m_Symbols.Add(m_InitialStateProp);
                CreateStateProperty(out m_StateProp);
                m_Symbols.Add(m_StateProp);
                CreateDurationProperty(out m_DurationProp);
                m_Symbols.Add(m_DurationProp);
                CreateOnCommand(out m_OnCmd, out m_OnParam);
                m_Symbols.Add(m_OnCmd);
                CreateOffCommand(out m_OffCmd, out m_OffParam);
                m_Symbols.Add(m_OffCmd);
            }
            else if (m_ValveConfig != null && m_ValveConfig.ValveType == Trace1300Utils.ValveType.SwitchingValve)
            {
                CreateInitialStateProperty(out m_InitialStateProp);
                m_Symbols.Add(m_InitialStateProp);
                CreateStateProperty(out m_StateProp);
                if (m_StateProp != null)
                {
                    // hide switching valve state from the user
                    m_StateProp.ExcludeFromSymbolTable = true;
                }
                m_Symbols.Add(m_StateProp);
                CreateInjectForProperty(out m_InjectForProp);
                m_Symbols.Add(m_InjectForProp);
            }

            // common to all event types
            // reporting to the Timed Events symbol used for Timed Event methods
            switch (m_Type)
            {
                case EventModuleType.Event:
                    // Symbols not created in the branch above are still null here and are passed
                    // on as null.
                    m_TimedEventsMethodModule.SetExternalEventSymbols(m_Config.Index, m_StateProp, m_DurationProp, m_OnCmd, m_OnParam, m_OffCmd, m_OffParam);
                    break;
                case EventModuleType.SwitchingValve:
                    m_TimedEventsMethodModule.SetSwitchingValveEventSymbols(m_Config.Index, m_StateProp, m_DurationProp, m_OnCmd, m_OnParam, m_OffCmd, m_OffParam);
                    break;
                case EventModuleType.SamplingValve:
                    // Sampling valves report InjectFor in the duration slot and have no On/Off
                    // commands.
                    m_TimedEventsMethodModule.SetSamplingValveEventSymbols(m_Config.Index, m_StateProp, m_InjectForProp, null, null, null, null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Manual runs only. Each step on this module's symbols becomes an immediate state
        /// parameter, plus an optional deferred opposite state, stored under this device in
        /// ManualEventParameters.
        /// </summary>
        public override void ExecuteRunTimeChecks(IRunContext runContext)
        {
            var traceCtx = runContext.CustomData as TraceRunContext;
            if (traceCtx != null
                && m_Symbols != null
                && runContext.IsManual)
            {
                var progSteps = PreflightHelper.GetProgramSteps(runContext, m_Symbols);
                foreach (var progStep in progSteps)
                {
                    // The dictionary is created only once a step exists, because ScheduleEvents
                    // requires it to be non-null.
                    if (traceCtx.ManualEventParameters == null)
                    {
                        traceCtx.ManualEventParameters = new Dictionary<ISymbol, List<IParam>>();
                    }

                    var propStep = progStep as IPropertyAssignmentStep;
                    var cmdStep = progStep as ICommandStep;
                    if (propStep != null)
                    {
                        if (m_InitialStateProp == propStep.Property)
                        {
                            var initialOnOff = PreflightHelper.GetDoubleValueFromPropertyStep(propStep);
                            // There is no duration, so nothing is deferred. A missing value
                            // compares unequal to 0 and therefore schedules On.
                            ScheduleEvents(traceCtx, initialOnOff != 0, null);
                        }
                        else if (m_StateProp == propStep.Property)
                        {
                            // cannot set state directly.  Must come from Initial State entry.
                            DDKDevice.AuditMessage(AuditLevel.Error, ErrorMessages.StateCannotBeSetManually);
                        }
                        else if (m_DurationProp == propStep.Property)
                        {
                            var stepDur = PreflightHelper.GetDoubleValueFromPropertyStep(propStep);
                            // Flips the current status now and flips back after stepDur seconds.
                            // For example, status Off with Duration 5 gives On now and Off 5 s
                            // later. A null duration gives only the flip.
                            ScheduleEvents(traceCtx, !CurrentState, stepDur);
                        }
                        else if (m_InjectForProp == propStep.Property)
                        {
                            var stepDur = PreflightHelper.GetDoubleValueFromPropertyStep(propStep);
                            if (stepDur != null)
                            {
                                // Minutes to seconds, so 1.5 min becomes a 90 s deferral.
                                stepDur = stepDur * 60.0;
                                ScheduleEvents(traceCtx, !CurrentState, stepDur);
                            }
                        }
                    }
                    else if (cmdStep != null)
                    {
                        if (m_OffCmd == cmdStep.Command)
                        {
                            var cmdParam = cmdStep.ParameterValue(m_OffParam) as IDoubleParameterValue;
                            // Off now, and On again after the parameter value if one is given.
                            // Without a value, only Off is sent.
                            ScheduleEvents(traceCtx, false, cmdParam == null ? (double?)null : cmdParam.Value);
                        }
                        else if (m_OnCmd == cmdStep.Command)
                        {
                            var cmdParam = cmdStep.ParameterValue(m_OnParam) as IDoubleParameterValue;
                            ScheduleEvents(traceCtx, true, cmdParam == null ? (double?)null : cmdParam.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameters collected during manual preflight go first, then the programmed initial
        /// state. Always returns true.
        /// </summary>
        public override bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext traceCtx)
        {
            if (traceCtx.RunContext != null)
            {
                // The manual parameters live in the context attached to the run context, which is
                // not necessarily traceCtx.
                var runCtx = traceCtx.RunContext.CustomData as TraceRunContext;
                if (runCtx != null
                    && runCtx.ManualEventParameters != null
                    && runCtx.ManualEventParameters.ContainsKey(DDKDevice))
                {
                    methodParameters.AddRange(runCtx.ManualEventParameters[DDKDevice]);
                }

                var progSteps = PreflightHelper.GetProgramSteps(traceCtx.RunContext, m_InitialStateProp);
                int? initialOnOff = null;
                foreach (var progStep in progSteps)
                {
                    // Each step overwrites the previous value, so the last InitialState step in
                    // the program wins.
                    initialOnOff = PreflightHelper.GetIntValueFromPropertyStep(progStep);
                }
                // if initial state was specified, add that
                if (initialOnOff != null)
                {
                    // 0 maps to Off and any other value maps to On.
                    methodParameters.Add(
                        new AuxTempMethod_ValveInitialOn(
                            ModuleIndex, 
                            m_Config.Index, 
                            initialOnOff.Value == 0 ? OnOff.Off : OnOff.On));
                }
            }

            return true;
        }

        /// <summary>
        /// common property for all events -
        /// external, switching, free valves
        /// created by a call to timed event method module
        /// similar to a parameter being added to the set module
        /// or aux method module.
        /// </summary>
        /// <param name="prop">dependent property object created by CM's api call.</param>
        private void CreateStateProperty(out IIntProperty prop)
        {
            // to satisfy compiler need two parameters that match enumerators
            var auxOff = new AuxTempMethod_ValveInitialOn(ModuleIndex, m_Config.Index, OnOff.Off);
            var currOnOff = new AuxTemperature_ValveOnOff(ModuleIndex, m_Config.Index);
            var extProp = CreateCtrlProperty("State", currOnOff, auxOff);
            prop = extProp == null ? null : extProp.CmProperty;
        }

        /// <summary>
        /// independent property created by the driver
        /// used only by free and switching valves
        /// </summary>
        /// <param name="prop">CM's object upon a successful call.</param>
        private void CreateInitialStateProperty(out IIntProperty prop)
        {
            // to satisfy compiler need two parameters that match enumerators
            var initOff = new AuxTempMethod_ValveInitialOn(ModuleIndex, m_Config.Index, OnOff.Off);
            var initParam = new AuxTempMethod_ValveInitialOn(ModuleIndex, m_Config.Index);
            var extProp = CreateCtrlProperty("InitialState", initParam, initOff);
            prop = extProp == null ? null : extProp.CmProperty;
            if (prop != null)
            {
                // These controllers limit where InitialState may be assigned in a program,
                // relative to the calibration-table sub-method broadcast and to negative times.
                ConstraintControllers.Add(
                    new CmHelpers.ConstraintController.NoPropertyAssignmentsAfterBroadCastController(
                        Broadcast.CalibrationTableSubMethodEntry, prop));
                ConstraintControllers.Add(
                    new CmHelpers.ConstraintController.NoPropertyAssignmentsWithNegativeTimeController(
                        prop));
                ConstraintControllers.Add(
                    new CmHelpers.ConstraintController.ValueConstantBeforeBroadCastController(
                        Broadcast.CalibrationTableSubMethodEntry, prop));
            }
        }

        /// <summary>
        /// create the status read-only property
        /// </summary>
        private void CreateStatusProperty()
        {
            // dependent params
            var currOnOff = new AuxTemperature_ValveOnOff(ModuleIndex, m_Config.Index);
            var extProp = CreateEnumProperty("Status", currOnOff, OnOff.Off, false, AuditLevel.Critical);
            if (extProp != null)
            {
                extProp.CmProperty.HelpText = PropertyHelpText.HID_Status;
                m_StatusProp = extProp.CmProperty;
                // Starts at 0, which CurrentState reads as Off.
                m_StatusProp.Update(0);
            }
        }

        /// <summary>
        /// ManualEventParameters must be non-null. The immediate state is appended to this device's
        /// list. With a duration, the opposite state is sent by timer after that many seconds, and
        /// a duration of 0 makes it due at once.
        /// </summary>
        private void ScheduleEvents(TraceRunContext traceCtx, bool initialState, double? duration)
        {
            // due to delay in receiving commands we need to hand off the complete time off.
            // state to on/off dependent on sender.
            if (!traceCtx.ManualEventParameters.ContainsKey(DDKDevice))
            {
                traceCtx.ManualEventParameters.Add(DDKDevice, new List<IParam>());
            }
            traceCtx.ManualEventParameters[DDKDevice].Add(new AuxTempMethod_ValveInitialOn(ModuleIndex, m_Config.Index, ToOnOff(initialState)));
            if (duration != null)
            {
                DeferParameter(new AuxTempMethod_ValveInitialOn(ModuleIndex, m_Config.Index, ToOnOff(!initialState)), duration.Value);
            }
        }

        /// <summary>
        /// establishes a timeout event to process a parameter after a delay.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="deferral"></param>
        private void DeferParameter(IParam param, double deferral)
        {
            // The lazy creation happens outside the lock. The lock covers only the add.
            if (m_DeferredParamList == null)
            {
                m_DeferredParamList = new List<DeferredEntry>();
            }
            lock (m_DeferredParamList)
            {
                // The due time uses the local clock plus the deferral in seconds. A separate timed
                // request is registered for each entry.
                var easternTime = DateTime.Now.AddSeconds(deferral);
                var entry = new DeferredEntry(param, easternTime);
                m_DeferredParamList.Add(entry);
                var parameterTimerRequest = new CommunicationUtils.TimedRequest(SendDeferredParameters, null, null, easternTime);
                Driver.AddTimedRequest(parameterTimerRequest);
            }
        }

        /// <summary>
        /// sends the specified aux index off parameter after the desired delay
        /// </summary>
        /// <param name="request">timed event request</param>
        private void SendDeferredParameters(CommunicationUtils.IRequest request)
        {
            // Requests that are not timed requests are ignored.
            var timedRequest = request as CommunicationUtils.ITimedRequest;
            if (timedRequest != null)
            {
                timedRequest.Cancel();
                if (m_DeferredParamList == null)
                {
                    return;
                }
                var paramsToSend = new List<IParam>();
                var entriesToRemove = new List<DeferredEntry>();
                lock (m_DeferredParamList)
                {
                    // send all parameters that are due
                    for (var dataIdx = 0; dataIdx < m_DeferredParamList.Count; dataIdx++)
                    {
                        // Every entry that is due is sent, not only the one this request was made
                        // for. A request that fires later then finds nothing and sends nothing.
                        if (m_DeferredParamList[dataIdx].m_TimeToSend <= DateTime.Now)
                        {
                            paramsToSend.Add(m_DeferredParamList[dataIdx].m_Param);
                            entriesToRemove.Add(m_DeferredParamList[dataIdx]);
                        }
                    }
                    if (paramsToSend.Count > 0)
                    {
                        // Entries are removed only after SendParameters returns. If it throws,
                        // they stay in the list and are sent again on the next firing.
                        Driver.SendParameters(paramsToSend);
                        entriesToRemove.ForEach(x => m_DeferredParamList.Remove(x));
                    }
                }
            }
        }

        #endregion // TraceModule abstract definitions

    }

}
