/*
 * Turns timed changes of detector, auxiliary carrier, external-event and valve symbols in an
 * instrument program into numbered timed-event parameters for the GC. The Set... methods fill a
 * map from each symbol to its event type, action code and value kind. Valve and external-event
 * symbols that share an index also share one mutable on/off state. During runtime and semantic
 * checks, matching program steps become value, run-time, type and action parameters on the
 * TraceRunContext, and their count is checked against a 63-event limit. GetMethodParameters then
 * merges the dual partner's events and the instrument's unknown-type events, sorts them by time
 * and renumbers them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CmHelpers;
using static CmHelpers.UnitConversion;
using GcUtils;
using GcUtils.Defines;
using GcUtils.Modules;
using GcRampHelper = GcUtils.GcRampHelper;
using Mivotor.Chromeleon.Symbols;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.Modules
{
	internal class TimedEventsMethodModule : TraceModule
	{
		#region private members

		/// <summary>
		/// Upper bound on timed events, checked for one context, for both dual contexts together,
		/// and with the unsupported events added; MakeEventsList also scans exactly this many
		/// slots.
		/// </summary>
		private const int MaxNumberOfEvents = 63;
		/// <summary>
		/// Aux carrier action codes are the base plus index times eventCarrierPropertyValueOffset,
		/// so channel index 1 gives 50 for control, 51 for pressure setpoint and 59 for flow
		/// setpoint.
		/// </summary>
		private const int eventCarrierPressureCtrlOffsetBase = 48;
		private const int eventCarrierPressureSetOffsetBase = 49;
		private const int eventCarrierFlowSetOffsetBase = 57;
		private const int eventCarrierPropertyValueOffset = 2;
		private const int eventCarrierCounterOffsetBase = 32;
		private const int eventCarrierSwitchValveOffsetBase = 64;
		private const int eventCarrierSampleValveOffsetBase = 72;
		/// <summary>
		/// Used as the Factor of a sampling-valve toggle, so that the later division by 60 in the
		/// SamplingTime case cancels out and the toggle value passes through unchanged.
		/// </summary>
		private const double eventSamplingClearingTimeUnitsConversion = 60.0;

		/// <summary>
		/// Mutable on/off state and start time shared by reference among every symbol registered
		/// for one relay or valve index, so a toggle flips whatever state the last on, off or
		/// property event left.
		/// </summary>
		private class EventMethodArgState
		{
			public bool EventState;
			public double EventTime;
		};

		/// <summary>
		/// Chooses how AddTimedEventToMethod turns a step's value into an event value and whether
		/// it schedules a follow-up event.
		/// </summary>
		private enum EventMethodValueType
		{
			PropertyOnOff,
			ToggleOnOff,
			CommandOn,
			CommandOff,
			Current,
			FlowPressure,
			SamplingTime,
			SamplingStartEnd,
			PostInjectionOnly,
		};

		/// <summary>
		/// A struct, so each pass to AddTimedEventToMethod copies it; changing ValType on that copy
		/// does not touch the map entry, while State remains a shared reference.
		/// </summary>
		private struct EventMethodArgs
		{
			public readonly EventMethodEventType Type;
			public readonly EventMethodEventParam Action;
			public readonly IParameter Duration;
			public readonly IDevice Device;
			/// <summary>
			/// Shared reference; see EventMethodArgState.
			/// </summary>
			public readonly EventMethodArgState State;
			/// <summary>
			/// Not readonly, because the CommandOn and CommandOff cases switch it on their copy
			/// before scheduling the opposite event.
			/// </summary>
			public EventMethodValueType ValType;
			/// <summary>
			/// Multiplier applied to the step value; null means the value is used unscaled, except
			/// for FlowPressure, where a null factor yields 0.
			/// </summary>
			public readonly double? Factor;

			/// <summary>
			/// Each registration through this overload gets its own fresh state, unlike the relay
			/// and valve setters, which pass one state to all of their symbols.
			/// </summary>
			public EventMethodArgs(IDevice device, EventMethodEventType type, EventMethodEventParam action,
				EventMethodValueType valType) : this(device, type, action, valType, null, new EventMethodArgState())
			{
			}

			public EventMethodArgs(IDevice device, EventMethodEventType type, EventMethodEventParam action,
				EventMethodValueType valType, double factor)
				: this(device, type, action, valType, null, new EventMethodArgState(), factor)
			{
			}

			public EventMethodArgs(IDevice device, EventMethodEventType type, EventMethodEventParam action,
				EventMethodValueType valType, IParameter duration, EventMethodArgState state)
			{
				Device = device;
				Type = type;
				Action = action;
				ValType = valType;
				Duration = duration;
				State = state;
				Factor = null;
			}

			public EventMethodArgs(IDevice device, EventMethodEventType type, EventMethodEventParam action,
				EventMethodValueType valType, IParameter duration, EventMethodArgState state, double factor)
				: this(device, type, action, valType, duration, state)
			{
				Factor = factor;
			}
		}

		/// <summary>
		/// Symbol to event description; the first registration of a symbol wins, because
		/// SetEventSymbol ignores later ones.
		/// </summary>
		private readonly Dictionary<ISymbol, EventMethodArgs> m_eventMap = new Dictionary<ISymbol, EventMethodArgs>();

		/// <summary>
		/// Relays whose current hardware value seeds the shared state before a pre-execution check;
		/// filled only when both relay and toggle are registered, and Dictionary.Add throws if the
		/// same relay is added twice.
		/// </summary>
		private readonly Dictionary<IIntProperty, EventMethodArgState> m_relayStateMap =
			new Dictionary<IIntProperty, EventMethodArgState>();

		private IDevice m_ownerDevice;
		/// <summary>
		/// Number of unsupported events; m_UnsupportedEventsList holds four parameters for each of
		/// them.
		/// </summary>
		private int m_NumberOfUnsupportedEvents;
		private readonly List<IEventsMethodParam> m_UnsupportedEventsList = new List<IEventsMethodParam>();

		/// <summary>
		/// Groups the run-time, type, action and optional value parameters of one event so that
		/// GetMethodParameters can sort and renumber them together.
		/// </summary>
		private class EventEntry
		{
			public EventsMethod_RunTime EventRunTime;
			public EventsMethod_EventType EventType;
			public EventsMethod_EventAction EventAction;
			public EventsMethod_EventValue EventValue;
		}

		/// <summary>
		/// States of the scan in ErrorIfSimultaneousPressureFlow, which walks each event's
		/// parameters in value, run time, type, action order.
		/// </summary>
		private enum ParamParseState
		{
			FindingValue,
			FindingRuntime,
			FindingType,
			FindingAction
		}

		#endregion

		#region internal members

		/// <summary>
		/// Passes no device to the base; m_ownerDevice is set only in Init, and the checks and
		/// parameter methods need it for audit messages and as their dictionary key.
		/// </summary>
		internal TimedEventsMethodModule(GcMain gcMain) : base(null, gcMain.GcConfig, String.Empty)
		{
		}

		/// <summary>
		/// Autozero is PostInjectionOnly, so BuildEventMethod reports an error if it is programmed
		/// before time zero but still adds the event.
		/// </summary>
		internal void SetAutozeroCommand(Location location, ICommand command)
		{
			SetDetectorEventSymbol(command.Device, location, command, EventMethodEventParam.DetectorAutozero,
				EventMethodValueType.PostInjectionOnly);
		}

		internal void SetTcdNegativePolarityProperty(Location location, IIntProperty property)
		{
			SetDetectorEventSymbol(property.Device, location, property, EventMethodEventParam.TcdNegativePolarity, EventMethodValueType.PropertyOnOff);
		}

		internal void SetNpdSourceCurrentProperty(Location location, IDoubleProperty property)
		{
			SetDetectorEventSymbol(property.Device, location, property, EventMethodEventParam.NpdSourceCurrent, EventMethodValueType.Current);
		}

		internal void SetFidFpdFlameProperty(Location location, IIntProperty property)
		{
			SetDetectorEventSymbol(property.Device, location, property, EventMethodEventParam.FidFpdFlame, EventMethodValueType.PropertyOnOff);
		}

		internal void SetPddPulseGeneratorProperty(Location location, IIntProperty property)
		{
			SetDetectorEventSymbol(property.Device, location, property, EventMethodEventParam.PddPulseGenerator, EventMethodValueType.PropertyOnOff);
		}

		/// <summary>
		/// Registers up to three aux carrier symbols for one channel; flow values are scaled by
		/// 1.0, while pressure values are converted to PSI through GetPressureConversionFactor.
		/// </summary>
		internal void SetAuxFlowPressureSymbols(bool primary, int index, IIntProperty ctrlProp, IDoubleProperty flowSetpointProp, IDoubleProperty pressureSetpointProp)
		{
			if (ctrlProp != null)
				SetEventSymbol(ctrlProp, new EventMethodArgs(ctrlProp.Device, primary ? EventMethodEventType.AuxCarrierPrimary : EventMethodEventType.AuxCarrierSecondary, (EventMethodEventParam)(eventCarrierPressureCtrlOffsetBase + (index * eventCarrierPropertyValueOffset)), EventMethodValueType.PropertyOnOff));
			if (flowSetpointProp != null)
				SetEventSymbol(flowSetpointProp, new EventMethodArgs(flowSetpointProp.Device, primary ? EventMethodEventType.AuxCarrierPrimary : EventMethodEventType.AuxCarrierSecondary, (EventMethodEventParam)(eventCarrierFlowSetOffsetBase + (index * eventCarrierPropertyValueOffset)), EventMethodValueType.FlowPressure, 1.0));
			if (pressureSetpointProp != null)
				SetEventSymbol(pressureSetpointProp, new EventMethodArgs(pressureSetpointProp.Device, primary ? EventMethodEventType.AuxCarrierPrimary : EventMethodEventType.AuxCarrierSecondary, (EventMethodEventParam)(eventCarrierPressureSetOffsetBase + (index*eventCarrierPropertyValueOffset)), EventMethodValueType.FlowPressure, GetPressureConversionFactor(pressureSetpointProp)));
		}

		/// <summary>
		/// Returns the multiplier that turns one unit of the property's unit into PSI, or 1.0 when
		/// the property is null or its unit is not recognised, in which case values pass through
		/// unconverted.
		/// </summary>
		private double GetPressureConversionFactor(IDoubleProperty property)
		{
			if (property == null)
				return 1.0;

			PhysUnitEnum fromUnit = UnitConversionEx.PhysUnitFindLatin(property.DataType.Unit);
			if (fromUnit == PhysUnitEnum.Unknown)
				return 1.0;

			return UnitConversionEx.PhysUnitConvert(fromUnit, PhysUnitEnum.PSI, 1.0);
		}

		/// <summary>
		/// Registers the relay property, toggle, on and off commands of one external event under
		/// the same action code (32 plus index) and the same shared state, so on, off and toggle
		/// steps stay consistent with each other.
		/// </summary>
		internal void SetExternalEventSymbols(int index, IIntProperty relay, IDoubleProperty toggle, ICommand relayOn,
			IDoubleParameter durationOn, ICommand relayOff, IDoubleParameter durationOff)
		{
			var state = new EventMethodArgState();
			if (relay != null)
				SetEventSymbol(relay, new EventMethodArgs(relay.Device, EventMethodEventType.ExternalEvent, (EventMethodEventParam)(eventCarrierCounterOffsetBase + index), EventMethodValueType.PropertyOnOff, null, state));
			if (toggle != null)
			{
				SetEventSymbol(toggle,
					new EventMethodArgs(toggle.Device, EventMethodEventType.ExternalEvent, (EventMethodEventParam)(eventCarrierCounterOffsetBase + index),
						EventMethodValueType.ToggleOnOff, null, state));
				// Only a relay that has a toggle gets its state seeded from hardware, because only
				// a toggle depends on the previous state.
				if (relay != null)
					m_relayStateMap.Add(relay, state);
			}
			if (relayOn != null)
				SetEventSymbol(relayOn,
					new EventMethodArgs(relayOn.Device, EventMethodEventType.ExternalEvent, (EventMethodEventParam)(eventCarrierCounterOffsetBase + index),
						EventMethodValueType.CommandOn, durationOn, state));
			if (relayOff != null)
				SetEventSymbol(relayOff,
					new EventMethodArgs(relayOff.Device, EventMethodEventType.ExternalEvent, (EventMethodEventParam)(eventCarrierCounterOffsetBase + index),
						EventMethodValueType.CommandOff, durationOff, state));
		}

		/// <summary>
		/// Same scheme as SetExternalEventSymbols, using valve-oven events with action code 64 plus
		/// index.
		/// </summary>
		internal void SetSwitchingValveEventSymbols(int index, IIntProperty relay, IDoubleProperty toggle,
			ICommand relayOn, IDoubleParameter durationOn, ICommand relayOff, IDoubleParameter durationOff)
		{
			var state = new EventMethodArgState();
			if (relay != null)
				SetEventSymbol(relay,
					new EventMethodArgs(relay.Device, EventMethodEventType.ValveOvenEvent, (EventMethodEventParam)(int)(eventCarrierSwitchValveOffsetBase + index),
						EventMethodValueType.PropertyOnOff, null, state));
			if (toggle != null)
			{
				SetEventSymbol(toggle,
					new EventMethodArgs(toggle.Device, EventMethodEventType.ValveOvenEvent, (EventMethodEventParam)(int)(eventCarrierSwitchValveOffsetBase + index),
						EventMethodValueType.ToggleOnOff, null, state));
				if (relay != null)
					m_relayStateMap.Add(relay, state);
			}
			if (relayOn != null)
				SetEventSymbol(relayOn,
					new EventMethodArgs(relayOn.Device, EventMethodEventType.ValveOvenEvent, (EventMethodEventParam)(eventCarrierSwitchValveOffsetBase + index),
						EventMethodValueType.CommandOn, durationOn, state));
			if (relayOff != null)
				SetEventSymbol(relayOff,
					new EventMethodArgs(relayOff.Device, EventMethodEventType.ValveOvenEvent, (EventMethodEventParam)(eventCarrierSwitchValveOffsetBase + index),
						EventMethodValueType.CommandOff, durationOff, state));
		}

		/// <summary>
		/// For sampling valves, the relay property marks the start and end of a sampling window,
		/// while the toggle and on or off commands give a duration directly.
		/// </summary>
		internal void SetSamplingValveEventSymbols(int index, IIntProperty relay, IDoubleProperty toggle,
			ICommand relayOn, IDoubleParameter durationOn, ICommand relayOff, IDoubleParameter durationOff)
		{
			var state = new EventMethodArgState();
			if (relay != null)
				SetEventSymbol(relay,
					new EventMethodArgs(relay.Device, EventMethodEventType.ValveOvenEvent, (EventMethodEventParam)(eventCarrierSampleValveOffsetBase + index),
						EventMethodValueType.SamplingStartEnd, null, state));
			if (toggle != null)
			{
				// Factor 60 cancels the division by 60 in AddTimedEventToMethod, so a toggle value
				// is sent unchanged, whereas on and off command durations are divided by 60.
				SetEventSymbol(toggle,
					new EventMethodArgs(toggle.Device, EventMethodEventType.ValveOvenEvent, (EventMethodEventParam)(eventCarrierSampleValveOffsetBase + index),
						EventMethodValueType.SamplingTime, null, state, eventSamplingClearingTimeUnitsConversion));
				if (relay != null)
					m_relayStateMap.Add(relay, state);
			}
			if (relayOn != null)
				SetEventSymbol(relayOn,
					new EventMethodArgs(relayOn.Device, EventMethodEventType.ValveOvenEvent, (EventMethodEventParam)(eventCarrierSampleValveOffsetBase + index),
						EventMethodValueType.SamplingTime, durationOn, state));
			if (relayOff != null)
				SetEventSymbol(relayOff,
					new EventMethodArgs(relayOff.Device, EventMethodEventType.ValveOvenEvent, (EventMethodEventParam)(eventCarrierSampleValveOffsetBase + index),
						EventMethodValueType.SamplingTime, durationOff, state));
		}

		/// <summary>
		/// Reads every timed event currently on the instrument and keeps those whose type is not a
		/// defined EventMethodEventType, so that GetMethodParameters can carry them along. Both
		/// collections are cleared first, so a failed read leaves no unsupported events.
		/// </summary>
		internal void RefreshUnsupportedEvents()
		{
			m_UnsupportedEventsList.Clear();
			m_NumberOfUnsupportedEvents = 0;

			var numberEvents = new EventsMethod_NumberEvents();
			// The count is read first because it sizes the per-event parameter arrays of the
			// second query.
			if (Driver.GetParameters(new List<IParam> {numberEvents}))
			{
				var rtimeParams = new EventsMethod_RunTime[numberEvents.Value];
				var typeParams = new EventsMethod_EventType[numberEvents.Value];
				var actParams = new EventsMethod_EventAction[numberEvents.Value];
				var valueParams = new EventsMethod_EventValue[numberEvents.Value];
				for (int i = 0; i < numberEvents.Value; i++)
				{
					rtimeParams[i] = new EventsMethod_RunTime(i);
					typeParams[i] = new EventsMethod_EventType(i);
					actParams[i] = new EventsMethod_EventAction(i);
					valueParams[i] = new EventsMethod_EventValue(i);
				}
				List<IParam> queryParams = new List<IParam>();
				queryParams.AddRange(rtimeParams);
				queryParams.AddRange(typeParams);
				queryParams.AddRange(actParams);
				queryParams.AddRange(valueParams);
				// All four parameters of every event are read in one call.
				if (Driver.GetParameters(queryParams))
				{
					for (int i = 0; i < numberEvents.Value; i++)
					{
						// Kept events are renumbered from 0, so the list is compact, e.g. unknown
						// events at positions 2 and 5 become 0 and 1.
						if (!Enum.IsDefined(typeof(EventMethodEventType), typeParams[i].Value))
						{
							typeParams[i].Index = actParams[i].Index = valueParams[i].Index = rtimeParams[i].Index = m_NumberOfUnsupportedEvents;
							m_UnsupportedEventsList.Add(rtimeParams[i]);
							m_UnsupportedEventsList.Add(typeParams[i]);
							m_UnsupportedEventsList.Add(actParams[i]);
							m_UnsupportedEventsList.Add(valueParams[i]);
							m_NumberOfUnsupportedEvents++;
						}
					}
				}
			}
		}

		#endregion

		#region private and protected members

		private void SetDetectorEventSymbol(IDevice device, Location location, ISymbol symbol,
			EventMethodEventParam action, EventMethodValueType valType)
		{
			SetEventSymbol(symbol, new EventMethodArgs(device, DetectorEventTypeFromLocation(location), action, valType));
		}

		/// <summary>
		/// Maps a detector location to its event type; any other location throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private EventMethodEventType DetectorEventTypeFromLocation(Location location)
		{
			switch (location)
			{
				case Location.Front:
					return EventMethodEventType.DetectorFront;
				case Location.Back:
					return EventMethodEventType.DetectorBack;
				case Location.AuxRight:
					return EventMethodEventType.AuxDetectorRight;
				case Location.AuxLeft:
					return EventMethodEventType.AuxDetectorLeft;
				default:
					throw new ArgumentOutOfRangeException("location");
			}
		}

		/// <summary>
		/// Null symbols are ignored, and an already mapped symbol keeps its first description.
		/// </summary>
		void SetEventSymbol(ISymbol symbol, EventMethodArgs args)
		{
			if (symbol != null && !m_eventMap.ContainsKey(symbol))
				m_eventMap.Add(symbol, args);
		}

		/// <summary>
		/// Extends the base comparison: when both contexts carry Trace data, their event counts
		/// together must stay within the limit, first on their own and then with the unsupported
		/// events added. For example, 40 and 20 events pass the first test, but with 5 unsupported
		/// the total is 65, so the comparison fails with a warning.
		/// </summary>
		public override bool OnComparePrograms(CompareProgramEventHandlerArgs args)
		{
			bool result = base.OnComparePrograms(args);

			if (result)
			{
				IRunContext first = args.RunContext(RunContextType.First);
				IRunContext second = args.RunContext(RunContextType.Second);

				TraceRunContext firstTraceCtx = first != null ? first.CustomData as TraceRunContext : null;
				TraceRunContext secondTraceCtx = second != null ? second.CustomData as TraceRunContext : null;
				if (firstTraceCtx != null && secondTraceCtx != null)
				{
					EventsMethod_NumberEvents firstNumOfEvents = firstTraceCtx.NumberOfEventsParameter as EventsMethod_NumberEvents;
					EventsMethod_NumberEvents secondNumOfEvents = secondTraceCtx.NumberOfEventsParameter as EventsMethod_NumberEvents;
					// A missing count parameter contributes 0.
					int total = 0;
					if (firstNumOfEvents != null)
						total += firstNumOfEvents.Value;
					if (secondNumOfEvents != null)
						total += secondNumOfEvents.Value;

					if (total > MaxNumberOfEvents)
					{
						result = false;
						m_ownerDevice.AuditMessage(AuditLevel.Warning,
							ErrorMessages.CombinedMaxNumberOfTimeEventsExceeded);
					}
					else
					{
						total += m_NumberOfUnsupportedEvents;
						if (total > MaxNumberOfEvents)
						{
							result = false;
							m_ownerDevice.AuditMessage(AuditLevel.Warning,
								ErrorMessages.MaxNumberOfTimeEventsExceededWithUnsupported);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the timed events from the program for semantic checks and for non-emergency
		/// sample runs, and reports an error when the limit is exceeded. The count including
		/// unsupported events is checked only for pre-exec and ready checks.
		/// </summary>
		public override void ExecuteRunTimeChecks(IRunContext runContext)
		{
			var traceCtx = runContext.CustomData as TraceRunContext;
			if (traceCtx != null)
			{
				if (runContext.IsSemanticCheck || (runContext.IsSample && !runContext.IsEmergency))
				{
					// Relay states are read from hardware only for the pre-exec check; other
					// checks keep whatever state the previous build left.
					ResetEventMethod(traceCtx, runContext.IsPreExecCheck);
					BuildEventMethod(traceCtx);

					// The direct cast holds because ResetEventMethod has just set this parameter
					// to a new EventsMethod_NumberEvents.
					if (((EventsMethod_NumberEvents) traceCtx.NumberOfEventsParameter).Value >
					    MaxNumberOfEvents)
					{
						m_ownerDevice.AuditMessage(AuditLevel.Error,
							ErrorMessages.MaxNumberOfTimeEventsExceeded);
					}
					else if (runContext.IsPreExecCheck || runContext.IsReadyCheck)
					{
						if (((EventsMethod_NumberEvents)traceCtx.NumberOfEventsParameter).Value + m_NumberOfUnsupportedEvents > MaxNumberOfEvents)
						{
							m_ownerDevice.AuditMessage(AuditLevel.Error, ErrorMessages.MaxNumberOfTimeEventsExceededWithUnsupported);
						}
					}
				}
			}
		}

		public override void ExecuteSemanticCheck(IRunContext runContext)
		{
			ExecuteRunTimeChecks(runContext);
		}

		/// <summary>
		/// Clears the events collected for this context so that BuildEventMethod starts from event
		/// 0.
		/// </summary>
		void ResetEventMethod(TraceRunContext traceCtx, bool resetRelayStates)
		{
			if (resetRelayStates)
			{
				foreach (IIntProperty iip in m_relayStateMap.Keys)
				{
					EventMethodArgState ems = m_relayStateMap[iip];
					int? ip = iip.Value;
					if (ems != null && ip.HasValue)
						ems.EventState = (ip.Value != 0);
				}
			}
			traceCtx.TimedEventParameters = new Dictionary<ISymbol, List<IParam>>();
			traceCtx.NumberOfEventsParameter = new EventsMethod_NumberEvents();
		}

		/// <summary>
		/// Walks the program steps for the mapped symbols in program order and adds a timed event
		/// for each step whose symbol is in the map. Order matters because TimeZeroCrossed and the
		/// shared relay states carry over from step to step.
		/// </summary>
		void BuildEventMethod(TraceRunContext traceCtx)
		{
			foreach (IProgramStep pstep in PreflightHelper.GetProgramSteps(traceCtx.RunContext, m_eventMap.Keys, true))
			{
				ISymbol property = null;
				double? value = null;
				RetentionTime time = pstep.Retention;
				IPropertyAssignmentStep propStep = pstep as IPropertyAssignmentStep;
				ICommandStep comStep = pstep as ICommandStep;
				IBroadcastStep broadcastStep = pstep as IBroadcastStep;
				// Any step after minute 0, or any post-equilibration or post-injection broadcast,
				// marks the rest of the program as after time zero; once set, the flag is not
				// cleared here.
				if (time != null && time.Minutes > 0.0)
					traceCtx.TimeZeroCrossed = true;
				if (propStep != null) // symbol is a hardware property
				{
					property = propStep.Property;
					value = PreflightHelper.GetDoubleValueFromPropertyStep(propStep);
				}
				else if (comStep != null) // symbol is a hardware command
				{
					// A command step leaves value null unless a duration parameter is found below,
					// so an on or off command without a duration adds no follow-up event.
					property = comStep.Command;
				}
				else if (broadcastStep != null)
				{
					if (broadcastStep.Broadcast == Broadcast.PostEquilibration ||
					    broadcastStep.Broadcast == Broadcast.PostInjection ||
						broadcastStep.Broadcast == Broadcast.PostInjectionBeforeAutozero)
						traceCtx.TimeZeroCrossed = true;
				}

				EventMethodArgs eventArgs;
				if (property != null && m_eventMap.TryGetValue(property, out eventArgs))
				{
					// The error is reported, but the event is still added.
					if (eventArgs.ValType == EventMethodValueType.PostInjectionOnly && !traceCtx.TimeZeroCrossed)
						eventArgs.Device.AuditMessage(AuditLevel.Error, String.Format(ErrorMessages.TimedEventNotBeforeInjection, PreflightHelper.BuildQualifiedSymbolName(property, eventArgs.Device)));
					if(comStep != null && eventArgs.Duration != null)
					{
						// get the duration from the command step rather than from the symbol
						IDoubleParameterValue dblParamVal = comStep.ParameterValue(eventArgs.Duration) as IDoubleParameterValue;
						if (dblParamVal != null)
							value = dblParamVal.Value;
					}
					AddTimedEventToMethod(traceCtx, time, eventArgs, value);
				}
			}
		}

		/// <summary>
		/// Appends one event to the context: its value parameter first, then run time, type and
		/// action under the same index. Toggle and command events with a duration call this method
		/// again with a null value to add the opposite switch. ErrorIfSimultaneousPressureFlow
		/// depends on this parameter order.
		/// </summary>
		void AddTimedEventToMethod(TraceRunContext traceCtx, RetentionTime time, EventMethodArgs eventArgs, double? value)
		{
			double retentionMinutes = (time != null ? time.Minutes : 0);
			EventsMethod_NumberEvents nEvents = traceCtx.NumberOfEventsParameter as EventsMethod_NumberEvents;
			if (nEvents != null)
			{
				bool res = false;
				// The index is reserved before the switch, so a recursive follow-up event takes
				// the next index while this event's run time, type and action still use currEvent.
				int currEvent = nEvents.Value;
				nEvents.Value = currEvent + 1;
				switch (eventArgs.ValType)
				{
					case EventMethodValueType.PropertyOnOff:
						// A null value counts as 0, i.e. off.
						eventArgs.State.EventState = (Convert.ToInt32(value.GetValueOrDefault()) != 0);
						traceCtx.AddToTimeEventParameter(m_ownerDevice,
							new EventsMethod_OnOffEventValue(currEvent, eventArgs.State.EventState));
						WarnIfOverridingRamps(traceCtx, eventArgs);
						break;
					case EventMethodValueType.ToggleOnOff:
						// The follow-up event adds no value of its own; e.g. toggling at 2.0 min
						// with value 30 gives events at 2.0 and 2.5 min with opposite states.
						eventArgs.State.EventState = !eventArgs.State.EventState;
						traceCtx.AddToTimeEventParameter(m_ownerDevice,
							new EventsMethod_OnOffEventValue(currEvent, eventArgs.State.EventState));
						if (value != null)
						{
							if (eventArgs.Factor.HasValue)
								value *= eventArgs.Factor.Value;
							RetentionTime time2 = new RetentionTime(retentionMinutes + (value.Value / 60.0));
							AddTimedEventToMethod(traceCtx, time2, eventArgs, null);
						}
						break;
					case EventMethodValueType.SamplingStartEnd:
						// Opening a sampling window only records its start time; closing it emits
						// one event at the start time whose value is the length in minutes, e.g.
						// on at 1.0 and off at 1.5 gives an event at 1.0 with 0.5.
						bool currState = (Convert.ToInt32(value.GetValueOrDefault()) != 0);
						if (currState == eventArgs.State.EventState)
							eventArgs.Device.AuditMessage(AuditLevel.Error, ErrorMessages.SamplingValveAlreadySwitched);
						eventArgs.State.EventState = currState;
						// res set to true rolls the count back and skips the run-time, type and
						// action parameters, because nothing is emitted until the window closes.
						if (eventArgs.State.EventState)
						{
							eventArgs.State.EventTime = retentionMinutes;
							res = true;
						}
						else
						{
							traceCtx.AddToTimeEventParameter(m_ownerDevice,
								new EventsMethod_InjectTimeEventValue(currEvent,
									(float) (retentionMinutes - eventArgs.State.EventTime)));
							// The event is placed at the window start, not at the closing step's
							// time.
							retentionMinutes = eventArgs.State.EventTime;
						}
						break;
					case EventMethodValueType.SamplingTime:
						// With the factor 60 of a toggle the value is sent unchanged; an on or off
						// command duration of 30 is sent as 0.5.
						if (value != null && eventArgs.Factor.HasValue)
							value *= eventArgs.Factor.Value;
						traceCtx.AddToTimeEventParameter(m_ownerDevice,
							new EventsMethod_InjectTimeEventValue(currEvent,
								(float) (value.GetValueOrDefault()/60.0)));
						break;
					case EventMethodValueType.Current:
						traceCtx.AddToTimeEventParameter(m_ownerDevice,
							new EventsMethod_NPDSourceCurrentEventValue(currEvent, value.GetValueOrDefault()));
						break;
					case EventMethodValueType.FlowPressure:
						ErrorIfSimultaneousPressureFlow(traceCtx, eventArgs, retentionMinutes);
						// Only the three flow setpoint actions become flow values; every other aux
						// carrier action, including pressure control, is sent as a pressure value.
						if (eventArgs.Action == EventMethodEventParam.Chan1FlowSetPoint ||
						    eventArgs.Action == EventMethodEventParam.Chan2FlowSetPoint ||
						    eventArgs.Action == EventMethodEventParam.Chan3FlowSetPoint)
							traceCtx.AddToTimeEventParameter(m_ownerDevice,
								new EventsMethod_AuxFlowEventValue(currEvent,
									(value != null && eventArgs.Factor != null) ? value.Value*eventArgs.Factor.Value : 0));
						else
							traceCtx.AddToTimeEventParameter(m_ownerDevice,
								new EventsMethod_AuxPressureEventValue(currEvent,
									(value != null && eventArgs.Factor != null) ? value.Value*eventArgs.Factor.Value : 0));
						WarnIfOverridingRamps(traceCtx, eventArgs);
						break;
					case EventMethodValueType.CommandOn:
						eventArgs.State.EventState = true;
						traceCtx.AddToTimeEventParameter(m_ownerDevice,
							new EventsMethod_OnOffEventValue(currEvent, true));
						if (value != null)
						{
							if (eventArgs.Factor.HasValue)
								value *= eventArgs.Factor.Value;
							RetentionTime time2 = new RetentionTime(retentionMinutes + (value.Value/60.0));
							// The copy switches to CommandOff, so the recursive call adds an off
							// event at time plus value/60 and then stops, because it gets a null
							// value; CommandOff does the reverse.
							eventArgs.ValType = EventMethodValueType.CommandOff;
							AddTimedEventToMethod(traceCtx, time2, eventArgs, null);
						}
						break;
					case EventMethodValueType.CommandOff:
						eventArgs.State.EventState = false;
						traceCtx.AddToTimeEventParameter(m_ownerDevice,
							new EventsMethod_OnOffEventValue(currEvent, false));
						if (value != null)
						{
							if (eventArgs.Factor.HasValue)
								value *= eventArgs.Factor.Value;
							RetentionTime time2 = new RetentionTime(retentionMinutes + (value.Value/60.0));
							eventArgs.ValType = EventMethodValueType.CommandOn;
							AddTimedEventToMethod(traceCtx, time2, eventArgs, null);
						}
						break;
				}
				if (res)
				{
					nEvents.Value = currEvent;
				}
				else
				{
					// IsPrepRun is set for events before time zero; GetMethodParameters sorts
					// these ahead of all others.
					traceCtx.AddToTimeEventParameter(m_ownerDevice,
						new EventsMethod_RunTime(currEvent, retentionMinutes, !traceCtx.TimeZeroCrossed));
					traceCtx.AddToTimeEventParameter(m_ownerDevice, new EventsMethod_EventType(currEvent, eventArgs.Type));
					traceCtx.AddToTimeEventParameter(m_ownerDevice,
						new EventsMethod_EventAction(currEvent, eventArgs.Action));
				}
			}
		}


		/// <summary>
		/// Reports an error when an earlier aux flow or pressure event of the same carrier type and
		/// channel sits at the same run time (within 1e-4 min) and on the same side of time zero.
		/// It runs before the current event's own parameters are added, so it only compares with
		/// earlier events.
		/// </summary>
		void ErrorIfSimultaneousPressureFlow(TraceRunContext traceCtx, EventMethodArgs args, double retentionMinutes)
		{
			bool isPrimary;
			int channelIndex;
			if (IsAuxCarrierEvent(args, out isPrimary, out channelIndex) && traceCtx.TimedEventParameters.ContainsKey(m_ownerDevice))
			{
				List<IParam> pm = traceCtx.TimedEventParameters[m_ownerDevice];
				if (pm != null)
				{
					// The scan expects each event's parameters as value, run time, type, action,
					// and any mismatch restarts it at FindingValue.
					ParamParseState state = ParamParseState.FindingValue;
					for (int i = 0; i < pm.Count; i++)
					{
						IParam tempParam = pm[i];
						switch (state)
						{
							case ParamParseState.FindingValue:
								if (tempParam is EventsMethod_AuxPressureEventValue || tempParam is EventsMethod_AuxFlowEventValue)
									state = ParamParseState.FindingRuntime;
								continue;
							case ParamParseState.FindingRuntime:
								EventsMethod_RunTime eventRunTime = tempParam as EventsMethod_RunTime;
								// This reads as (IsPrepRun == TimeZeroCrossed) == false; since
								// IsPrepRun was stored as !TimeZeroCrossed, the test matches
								// events on the same side of time zero.
								state = (eventRunTime != null && eventRunTime.IsPrepRun == (traceCtx.TimeZeroCrossed) == false && Math.Abs(eventRunTime.Value - retentionMinutes) < 1e-4)
											? ParamParseState.FindingType
											: ParamParseState.FindingValue;
								continue;
							case ParamParseState.FindingType:
								EventsMethod_EventType eventType = tempParam as EventsMethod_EventType;
								state = (eventType != null && eventType.Value == args.Type)
											? ParamParseState.FindingAction
											: ParamParseState.FindingValue;
								continue;
							case ParamParseState.FindingAction:
							default:
								break;
						}

						// Reached only in the FindingAction state; flow and pressure actions of
						// one channel map to the same number, so a flow change and a pressure
						// change at the same time also conflict.
						EventsMethod_EventAction eventAction = tempParam as EventsMethod_EventAction;
						if (eventAction != null && AuxCarrierEventChannel(eventAction.Value) == AuxCarrierEventChannel(args.Action))
						{
							args.Device.AuditMessage(AuditLevel.Error, ErrorMessages.SimultaneousTimedEvent);
						}
						state = ParamParseState.FindingValue;
					}
				}
			}
		}

		/// <summary>
		/// Warns at most once per aux channel and context when a timed flow or pressure event is
		/// used while that channel's flow or pressure ramp is not constant; a missing ramp counts
		/// as constant.
		/// </summary>
		void WarnIfOverridingRamps(TraceRunContext traceCtx, EventMethodArgs args)
		{
			bool isPrimary;
			int channelIndex;
			if (IsAuxCarrierEvent(args, out isPrimary, out channelIndex) && !traceCtx.IsAuxRampEventWarned(isPrimary, channelIndex))
			{
				GcRampHelper.Ramp flowRamp = traceCtx.GetOrCreateAuxFlowRampInfo(isPrimary, channelIndex).Ramp;
				bool flowIsConst = flowRamp == null || flowRamp.IsRampConstant();
				GcRampHelper.Ramp presRamp = traceCtx.GetOrCreateAuxPressureRampInfo(isPrimary, channelIndex).Ramp;
				bool presIsConst = presRamp == null || presRamp.IsRampConstant();
				if (!flowIsConst || !presIsConst)
				{
					args.Device.AuditMessage(AuditLevel.Warning, ErrorMessages.WarnTimedEventAffectingRamps);
					traceCtx.SetAuxRampEventWarned(isPrimary, channelIndex);
				}
			}
		}

		/// <summary>
		/// For any event that is not an aux carrier event, the out values stay true and 0 and the
		/// method returns false.
		/// </summary>
		bool IsAuxCarrierEvent(EventMethodArgs args, out bool isPrimary, out int channelIndex)
		{
			isPrimary = true;
			channelIndex = 0;
			if (args.Type == EventMethodEventType.AuxCarrierPrimary || args.Type == EventMethodEventType.AuxCarrierSecondary)
			{
				isPrimary = (args.Type == EventMethodEventType.AuxCarrierPrimary);
				channelIndex = AuxCarrierEventChannel(args.Action);
				return true;
			}
			return false;
		}

		int AuxCarrierEventChannel(EventMethodEventParam action)
		{
			switch (action)
			{
				case EventMethodEventParam.Chan1PressureCtrl:
				case EventMethodEventParam.Chan1PressureSetPoint:
				case EventMethodEventParam.Chan1FlowSetPoint:
					return 0;
				case EventMethodEventParam.Chan2PressureCtrl:
				case EventMethodEventParam.Chan2PressureSetPoint:
				case EventMethodEventParam.Chan2FlowSetPoint:
					return 1;
				case EventMethodEventParam.Chan3PressureCtrl:
				case EventMethodEventParam.Chan3PressureSetPoint:
				case EventMethodEventParam.Chan3FlowSetPoint:
					return 2;
				default:
					return 0; // reasonable default
			}
		}

		/// <summary>
		/// Emits the count and all timed-event parameters, ordered and numbered by time. In a dual
		/// run, the context that runs while neither it nor its partner has been transferred also
		/// takes the partner's events; once either is transferred, nothing is emitted. It always
		/// returns true.
		/// </summary>
		public override bool GetMethodParameters(List<IParam> methodParameters, TraceRunContext traceCtx)
		{
			if (traceCtx.Dual != true || (!traceCtx.TransferedToRun && (traceCtx.Other != null && !traceCtx.Other.TransferedToRun)))
			{
				var parameter = ParameterCopyHelper.Clone(traceCtx.NumberOfEventsParameter) as EventsMethod_NumberEvents;
				if (parameter != null && traceCtx.TimedEventParameters != null)
				{
					if (traceCtx.Dual == true && traceCtx.Other != null &&
					    traceCtx.Other.TimedEventParameters.ContainsKey(m_ownerDevice))
					{
						// The partner's parameters are renumbered in place and added to this
						// context's list, so they follow this context's events, e.g. 5 own events
						// make the partner's index 0 become 5.
						foreach (IEventsMethodParam item in traceCtx.Other.TimedEventParameters[m_ownerDevice])
							item.Index += parameter.Value; // update the index according to append #
						if (!traceCtx.TimedEventParameters.ContainsKey(m_ownerDevice))
							traceCtx.TimedEventParameters[m_ownerDevice] = new List<IParam>();
						traceCtx.TimedEventParameters[m_ownerDevice].AddRange(traceCtx.Other.TimedEventParameters[m_ownerDevice]);
						var otherParam = traceCtx.Other.NumberOfEventsParameter as EventsMethod_NumberEvents;
						if (otherParam != null)
							parameter.Value += otherParam.Value;
					}

					// Unsupported events are cloned, so each call starts from their stored indices
					// of 0 upward.
					foreach (IEventsMethodParam item in m_UnsupportedEventsList)
					{
						var newItem = ParameterCopyHelper.Clone(item);
						newItem.Index += parameter.Value; // update the index according to append #
						methodParameters.Add((IParam)newItem);
					}
					parameter.Value += m_NumberOfUnsupportedEvents;
					methodParameters.Add(parameter);
					if (traceCtx.TimedEventParameters.ContainsKey(m_ownerDevice))
						methodParameters.AddRange(traceCtx.TimedEventParameters[m_ownerDevice]);
					// Renumbering below works on the same parameter objects that are in
					// methodParameters, so the sorted indices reach the output.
					var eventList = MakeEventsList(methodParameters);

					if (eventList != null)
					{
						// Sorts events before time zero first, then by run time, treating times
						// within 1e-4 min as equal and ordering those by their previous index.
						eventList.Sort((p1, p2) =>
						{
							if (p1.EventRunTime.IsPrepRun != p2.EventRunTime.IsPrepRun)
							{
								return p1.EventRunTime.IsPrepRun ? -1 : 1;
							}
							else if (Math.Abs(p1.EventRunTime.Value - p2.EventRunTime.Value) >= 1e-4)
							{
								return p1.EventRunTime.Value.CompareTo(p2.EventRunTime.Value);
							}
							else
							{
								return p1.EventRunTime.Index.CompareTo(p2.EventRunTime.Index);
							}
						});
						// re-index the events according to their occurence order
						for (int i = 0; i < eventList.Count; i++)
						{
							eventList[i].EventRunTime.Index = i;
							eventList[i].EventType.Index = i;
							eventList[i].EventAction.Index = i;
							if (eventList[i].EventValue != null)
								eventList[i].EventValue.Index = i;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Groups the events-method parameters by ParamID slots i*4 to i*4+3 for i from 1 to 63. A
		/// slot without run time, type or action is skipped, while a missing value leaves
		/// EventValue null.
		/// </summary>
		List<EventEntry> MakeEventsList(List<IParam> paramList)
		{
			var retVal = new List<EventEntry>();
			for (int i = 1; i <= MaxNumberOfEvents; i++)
			{
				var ee = new EventEntry();
				ee.EventRunTime =
					paramList.Find(p => p.GroupID == GroupID.EventsMethod && (int) p.ParamID == i*4) as
					EventsMethod_RunTime;
				if (ee.EventRunTime != null)
				{
					ee.EventType =
						paramList.Find(p => p.GroupID == GroupID.EventsMethod && (int) p.ParamID == i*4 + 1) as
						EventsMethod_EventType;
					if (ee.EventType != null)
					{
						ee.EventAction =
							paramList.Find(p => p.GroupID == GroupID.EventsMethod && (int) p.ParamID == i*4 + 2) as
							EventsMethod_EventAction;
						if (ee.EventAction != null)
						{
							ee.EventValue =
								paramList.Find(p => p.GroupID == GroupID.EventsMethod && (int) p.ParamID == i*4 + 3) as
								EventsMethod_EventValue;
							retVal.Add(ee);
						}
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// m_ownerDevice is stored here, and the checks and GetMethodParameters use it as the key
		/// for this module's timed events.
		/// </summary>
		public override void Init(IDriverInfo driver, IDevice owner)
		{
			base.Init(driver, owner);
			m_ownerDevice = owner;
		}

		#endregion

		public override void OnNewGcStatus(GcStatus update)
		{
		}

		/// <summary>
		/// Timed-event properties are updated after the general ones, from the same parameters.
		/// </summary>
		public override void UpdateProperties(IList<IParam> parameters, UpdateSource source)
		{
			base.UpdateProperties(parameters, source);
			base.UpdateTimedEventProperties(parameters, source);
		}

		/// <summary>
		/// Fills the demo cache with the maximum 63 events, one per minute, alternating between two
		/// fixed type, action and value patterns on even and odd indices.
		/// </summary>
		public override void PopulateParameterCacheforDemoMode(ParameterCache parameters)
		{
			base.PopulateParameterCacheforDemoMode(parameters);

			int maxEvents = MaxNumberOfEvents;
			parameters.AddParameter(new EventsMethod_NumberEvents(), maxEvents); // num of timed events
			for (int i = 0; i < maxEvents; i++)
			{ // set all the possible time event times/type/actions/values
				parameters.AddParameter(new EventsMethod_RunTime(i), (double) i);
				if (i%2 == 0)
				{
					parameters.AddParameter(new EventsMethod_EventType(i), 24);
					parameters.AddParameter(new EventsMethod_EventAction(i), 80);
					parameters.AddParameter(new EventsMethod_EventValue(i), 1); // turned on
				}
				else
				{
					parameters.AddParameter(new EventsMethod_EventType(i), 1);
					parameters.AddParameter(new EventsMethod_EventAction(i), 16);
					parameters.AddParameter(new EventsMethod_EventValue(i), 0); // turned off
				}
			}
		}
	}
}
