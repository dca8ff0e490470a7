/*
 * Tracks the instrument's run cycle by mapping each GCState passed to Update onto an internal
 * InternalGcState, using a transition table picked by SetContext. Broadcasts from the main device
 * reset the state and the sample-start counter between samples and sequences. Two
 * System.Timers.Timer instances act on thread-pool threads: one raises an audit error if a run
 * stays interrupted for five seconds, the other moves an idle instrument into WaitingForPrepRun
 * after two seconds. Shared fields are guarded by m_Lock, and enter actions run while that lock is
 * held. Update advances nothing until SetContext has chosen a context other than Unkown.
 */
namespace Trace1300.Driver
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Timers;
    using Mivotor.Chromeleon.DDK;
    using Mivotor.Chromeleon.Symbols;
    using Trace1300.Driver.Utils;
    using Trace1300.Driver.Properties;

    /// <summary>
    /// Owns both timers and the broadcast subscription made in the constructor; Dispose releases
    /// the timers.
    /// </summary>
    internal class StateMachine : IDisposable
    {
        /// <summary>
        /// Enter action run once when its transition is chosen; takes no arguments and works only
        /// on this instance's fields.
        /// </summary>
        private delegate void MyAction();
        /// <summary>
        /// Guard that must return true, at the moment a GCState update is matched, for its
        /// transition to be eligible.
        /// </summary>
        private delegate bool MyGuardCondition();

        /// <summary>
        /// Internal run phase kept by this class, separate from the GCState the instrument reports;
        /// Running and Finishing are what IsRunning treats as an active run.
        /// </summary>
        internal enum InternalGcState : int 
        { 
            Standby = 0,
            Equilibration = 1,
            WaitingForPrepRun = 2,
            PrepRun = 3,
            Running = 4,
            Finishing = 5
        }

        /// <summary>
        /// Selects the transition table; Sample and Standalone share one table, and Unkown makes
        /// Update ignore state changes.
        /// </summary>
        internal enum Context : int
        {
            Unkown = 0,
            Sample = 1,
            Emergency = 2,
            Standalone = 3,
            ParametersOnly = 4
        }

        /// <summary>
        /// Current internal phase; written by MoveNext, the broadcast handlers, Reset and the wait
        /// timer, always under m_Lock.
        /// </summary>
        private InternalGcState m_CurrentInternalGcState;
        /// <summary>
        /// Transition tables map a StateTransition instance to the next phase; the key is matched
        /// by reference, so a lookup works only with the same instance taken from the key set.
        /// </summary>
        private readonly Dictionary<StateTransition, InternalGcState> m_SampleTransitions;
        private readonly Dictionary<StateTransition, InternalGcState> m_EmergnencyTransitions;
        private readonly Dictionary<StateTransition, InternalGcState> m_SendParametersOnlyTransitions;
        private readonly Dictionary<StateTransition, InternalGcState> m_EmptyTransitions;
        /// <summary>
        /// Table used by GetNext; null until SetContext first switches to a context other than
        /// Unkown, which is harmless because Update returns before using it while the context is
        /// Unkown.
        /// </summary>
        private Dictionary<StateTransition, InternalGcState> m_CurrentContextTransitions;
        private Context m_Context;
        /// <summary>
        /// While true, MoveNext leaves the internal phase unchanged; set from outside through
        /// IsInAbortState and cleared by AcquisitionStart, AcquisitionAbortStart and Reset.
        /// </summary>
        private bool m_IsInAbortState;
        /// <summary>
        /// Last isAnyDetectorAcquiring value from Update; read by the IsAcquisitionRunning and
        /// AcquisitionHasFinsihed guards.
        /// </summary>
        private bool m_IsAcquisitionRunning;
        private readonly object m_Lock = new object();
        private bool m_IsUsedDuringRun;
        /// <summary>
        /// Two-second timer that, on elapse, may move the phase to WaitingForPrepRun without an
        /// update.
        /// </summary>
        private readonly Timer m_StopWaitingForNotReadyStateTimer;
        /// <summary>
        /// One-shot timer; if it elapses, the run was left interrupted for its whole interval and
        /// an audit error is raised.
        /// </summary>
        private readonly Timer m_AbortDelayTimer;
        /// <summary>
        /// Picks which error message the abort timer reports; set by whichever start method armed
        /// the timer.
        /// </summary>
        private bool m_AbortOccuredInPrepRun;
        /// <summary>
        /// Last GCState passed to Update, kept even while the context is Unkown.
        /// </summary>
        private GCState m_CurrentState;
        private readonly GcMain m_GcMain;
        /// <summary>
        /// Number of AcquisitionStart broadcasts since the last sequence end, shutdown or Reset;
        /// compared with m_StartSamplesRequired (1, or 2 in dual mode) by IsPrepRunAllowed.
        /// </summary>
        private int m_StartSamplesOccurred;
        private int m_StartSamplesRequired;

        /// <summary>
        /// mainDevice may be null; then no broadcasts are received and demo-mode checks, audit
        /// messages and logging are skipped.
        /// </summary>
        internal StateMachine(GcMain mainDevice)
        {            
            // AutoReset false makes the abort timer fire at most once per Start.
            m_AbortDelayTimer = new Timer() { Enabled = false, AutoReset = false };
            m_IsInAbortState = false;
            m_IsUsedDuringRun = false;
            m_AbortDelayTimer.Elapsed += AbortDelayTimerElapsed;

            // Broadcasts arrive only when both the wrapper and its MainDevice exist at
            // construction time.
            if (mainDevice != null && mainDevice.MainDevice != null)
            {
                mainDevice.MainDevice.OnBroadcast += this.OnBroadcast;
            }
            this.m_GcMain = mainDevice;
            this.m_CurrentInternalGcState = InternalGcState.Standby;
            this.m_StartSamplesRequired = 1;
            // AutoReset stays at its default of true here, so the elapse handler stops the timer
            // itself to make it fire once.
            this.m_StopWaitingForNotReadyStateTimer = new Timer(2000);
            this.m_StopWaitingForNotReadyStateTimer.Enabled = false;
            this.m_StopWaitingForNotReadyStateTimer.Elapsed += this.OnWaitForNotReadyStateTimerElapsed;
            this.m_Context = Context.Unkown;
            m_CurrentContextTransitions = null;
            // Rows with the same phase and update differ only by mutually exclusive guards, such
            // as IsAcquisitionRunning and AcquisitionHasFinsihed, so at most one of each pair
            // matches. Example: in Running, a ReadyForMaintenance update with no detector
            // acquiring goes to Standby, clears delay termination and starts the abort timer; with
            // a detector still acquiring it goes to Finishing instead.
            this.m_SampleTransitions = new Dictionary<StateTransition, InternalGcState>()
            {                
                { new StateTransition(InternalGcState.Standby, GCState.Run, StopWaitForNotReadyAndAbortDelayTimer), InternalGcState.Running },
                { new StateTransition(InternalGcState.Standby, GCState.PostRun, StopWaitForNotReadyAndAbortDelayTimer), InternalGcState.Running },
                { new StateTransition(InternalGcState.Standby, GCState.Ready, StopAbortDelayTimer), InternalGcState.PrepRun },
                { new StateTransition(InternalGcState.Standby, GCState.PrepRun,StopAbortDelayTimer), InternalGcState.PrepRun },
                { new StateTransition(InternalGcState.Standby, GCState.ReadyForMaintenance, StartWaitForNotReadyTimer), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.NotReady), InternalGcState.Equilibration },
                { new StateTransition(InternalGcState.Standby, GCState.Cool, StopAbortDelayTimer), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Equilibration, GCState.Run, StopAbortDelayTimer), InternalGcState.Running },
                { new StateTransition(InternalGcState.Equilibration, GCState.NotReady), InternalGcState.Equilibration },
                { new StateTransition(InternalGcState.Equilibration, GCState.Ready, StopAbortDelayTimer), InternalGcState.PrepRun },
                { new StateTransition(InternalGcState.Equilibration, GCState.StandBy, null,IsPrepRunAllowed), InternalGcState.WaitingForPrepRun },
                { new StateTransition(InternalGcState.Equilibration, GCState.Error, ReportError), InternalGcState.Standby },
                { new StateTransition(InternalGcState.WaitingForPrepRun, GCState.ReadyForMaintenance, StopWaitForNotReadyTimer), InternalGcState.WaitingForPrepRun },
                { new StateTransition(InternalGcState.WaitingForPrepRun, GCState.NotReady), InternalGcState.Equilibration },
                { new StateTransition(InternalGcState.WaitingForPrepRun, GCState.Ready, StopWaitForNotReadyAndAbortDelayTimer), InternalGcState.PrepRun },
                { new StateTransition(InternalGcState.WaitingForPrepRun, GCState.Run, StopWaitForNotReadyAndAbortDelayTimer), InternalGcState.Running },
                { new StateTransition(InternalGcState.WaitingForPrepRun, GCState.Error, ReportError), InternalGcState.Standby },
                { new StateTransition(InternalGcState.PrepRun, GCState.ReadyForMaintenance, StartAbortDelayTimerPrepRun), InternalGcState.PrepRun },
                { new StateTransition(InternalGcState.PrepRun, GCState.NotReady,StartAbortDelayTimerPrepRun), InternalGcState.PrepRun },
                { new StateTransition(InternalGcState.PrepRun, GCState.Ready,StopAbortDelayTimer), InternalGcState.PrepRun },
                { new StateTransition(InternalGcState.PrepRun, GCState.Error, ReportError), InternalGcState.Standby },
                { new StateTransition(InternalGcState.PrepRun, GCState.Run,StopAbortDelayTimer), InternalGcState.Running },
                { new StateTransition(InternalGcState.PrepRun, GCState.PrepRun), InternalGcState.PrepRun },
                { new StateTransition(InternalGcState.Running, GCState.ReadyForMaintenance, ResetDelayTerminationFlagAndStartAbortTimer, AcquisitionHasFinsihed), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Running, GCState.ReadyForMaintenance, null, IsAcquisitionRunning), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Running, GCState.Cool, ResetDelayTerminationFlag, AcquisitionHasFinsihed), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Running, GCState.Cool,StopAbortDelayTimer, IsAcquisitionRunning), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Running, GCState.Error, ReportError), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Running, GCState.NotReady, StartAbortDelayTimer), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Running, GCState.Run, StopAbortDelayTimer), InternalGcState.Running },
                { new StateTransition(InternalGcState.Finishing, GCState.ReadyForMaintenance, ResetDelayTerminationFlag, AcquisitionHasFinsihed), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Finishing, GCState.ReadyForMaintenance, null, IsAcquisitionRunning), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Finishing, GCState.Cool, ResetDelayTerminationFlag, AcquisitionHasFinsihed), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Finishing, GCState.Cool, null, IsAcquisitionRunning), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Finishing, GCState.Error, ReportError), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Finishing, GCState.NotReady, null, IsAcquisitionRunning), InternalGcState.Finishing },
                { new StateTransition(InternalGcState.Finishing, GCState.NotReady, ResetDelayTerminationFlag, AcquisitionHasFinsihed), InternalGcState.Finishing },
            };

            // Only Standby rows exist and all of them stay in Standby while clearing the
            // delay-termination flag, so in this context the phase never leaves Standby through
            // updates.
            this.m_EmergnencyTransitions = new Dictionary<StateTransition, InternalGcState>()
            {
                { new StateTransition(InternalGcState.Standby, GCState.Run, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.PostRun, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.Ready, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.PrepRun, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.ReadyForMaintenance, ResetDelayTerminationFlag),InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.NotReady, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.Cool, ResetDelayTerminationFlag), InternalGcState.Standby },
            };

            // A NotReady update moves to Equilibration, and Run, Ready or ReadyForMaintenance from
            // there returns to Standby with delay termination cleared; no row leads to PrepRun or
            // Running.
            this.m_SendParametersOnlyTransitions = new Dictionary<StateTransition, InternalGcState>()
            {
                { new StateTransition(InternalGcState.Standby, GCState.Run, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.PostRun, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.Ready, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.PrepRun, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.ReadyForMaintenance, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.NotReady), InternalGcState.Equilibration },
                { new StateTransition(InternalGcState.Standby, GCState.Cool, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Standby, GCState.Error, ReportError), InternalGcState.Standby },

                { new StateTransition(InternalGcState.Equilibration, GCState.Run, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Equilibration, GCState.NotReady), InternalGcState.Equilibration },
                { new StateTransition(InternalGcState.Equilibration, GCState.Ready, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Equilibration, GCState.ReadyForMaintenance, ResetDelayTerminationFlag), InternalGcState.Standby },
                { new StateTransition(InternalGcState.Equilibration, GCState.Error, ReportError), InternalGcState.Standby },                
            };

            // Shared empty table for the Unkown context, so GetNext finds no match and keeps the
            // current phase.
            this.m_EmptyTransitions = new Dictionary<StateTransition, InternalGcState>();            
        }

        /// <summary>
        /// Returns the next phase for a reported GCState and runs the chosen transition's enter
        /// action; the caller stores the result. Must run under m_Lock, as Update does.
        /// </summary>
        private InternalGcState GetNext(GCState stateUpdate)
        {
            StateTransition transition = null;
            InternalGcState next = this.m_CurrentInternalGcState;

            // Every key is scanned and each later match overwrites an earlier one, so when several
            // rows match, the last one enumerated wins; guards are called for every row that
            // matches on phase and update.
            foreach (StateTransition transitionCandidate in m_CurrentContextTransitions.Keys)
            {
                // The update is tested with a bitwise AND, so a row matches any reported value
                // that shares a bit with its StateUpdate.
                if (transitionCandidate.CurrentState == this.m_CurrentInternalGcState && (transitionCandidate.StateUpdate & stateUpdate) != 0)
                {
                    if (transitionCandidate.GuardCondition == null || transitionCandidate.GuardCondition())
                    {
                        transition = transitionCandidate;
                    }
                }
            }
            // With no matching row, the phase stays as it is and no action runs; the update is
            // still logged.
            if (transition != null)
            {
                next = m_CurrentContextTransitions[transition];
                // The action runs before MoveNext stores the new phase, so an action that reads
                // m_CurrentInternalGcState sees the old one.
                if (transition.StateEnterAction != null)
                {
                    transition.StateEnterAction();
                }
            }
            Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "Trace1300 StateMachine new: context: {0}, currentState: {1}, updateFirmware: {2}, acqRunning: {3}, nextState: {4}",
                m_Context, this.m_CurrentInternalGcState, stateUpdate, this.m_IsAcquisitionRunning, next));
            Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "Trace1300 StateMachine new: prepRun required: {0}, wait for sample start counter: {1} of {2}",
                next == InternalGcState.WaitingForPrepRun, this.m_StartSamplesOccurred, this.m_StartSamplesRequired));
            this.LogStatus(String.Format(CultureInfo.InvariantCulture, "Trace1300 StateMachine new: current state: {0}, update from firmware: {1}, acquisitionRunning: {2}, new State: {3},prepRun required: {4}, wait for sample start counter: {5} of {6}, context: {7}",
                this.m_CurrentInternalGcState, stateUpdate, this.m_IsAcquisitionRunning, next, next == InternalGcState.WaitingForPrepRun, this.m_StartSamplesOccurred, this.m_StartSamplesRequired, m_Context));

            return next;
        }

        /// <summary>
        /// Updates are dropped while the abort flag is set; GetNext is not even called, so no enter
        /// action or log entry happens.
        /// </summary>
        private void MoveNext(GCState stateUpdate)
        {
            if (!this.m_IsInAbortState)
            {
                this.m_CurrentInternalGcState = this.GetNext(stateUpdate);
            }
        }

        /// <summary>
        /// Arms the five-second abort timer unless running in demo mode or without a main device.
        /// An already running timer is left alone, so its original deadline and its PrepRun flag
        /// are kept across repeated updates.
        /// </summary>
        private void StartAbortDelayTimer()
        {
            if (m_GcMain != null && !m_GcMain.IsRunningInDemoMode)
            {
                if (!this.m_AbortDelayTimer.Enabled)
                {
                    this.m_AbortOccuredInPrepRun = false;
                    this.m_AbortDelayTimer.Interval = 5000.0;
                    this.m_AbortDelayTimer.Start();
                    Trace.WriteLine("Trace1300 StateMachine new: started abort delay timer");
                    this.LogStatus("Trace1300 StateMachine: start abort timer");
                }
            }
        }

        /// <summary>
        /// Same as StartAbortDelayTimer but marks the interruption as happening in PrepRun, which
        /// selects the PrepRun error message if the timer elapses.
        /// </summary>
        private void StartAbortDelayTimerPrepRun()
        {
            if (m_GcMain != null && !m_GcMain.IsRunningInDemoMode)
            {
                if (!this.m_AbortDelayTimer.Enabled)
                {
                    this.m_AbortOccuredInPrepRun = true;
                    this.m_AbortDelayTimer.Interval = 5000.0;
                    this.m_AbortDelayTimer.Start();
                    Trace.WriteLine("Trace1300 StateMachine new: started abort delay timer (from PrepRun)");
                    this.LogStatus("Trace1300 StateMachine: start abort timer (from PrepRun)");
                }
            }
        }

        /// <summary>
        /// Cancels a pending abort report; used on updates that show the run or readiness has
        /// resumed, such as Run or Ready.
        /// </summary>
        private void StopAbortDelayTimer()
        {            
            if (this.m_AbortDelayTimer.Enabled)
            {
                this.m_AbortDelayTimer.Stop();
                Trace.WriteLine("Trace1300 StateMachine new: stopped abort delay timer");
                this.LogStatus("Trace1300 StateMachine: stopped abort timer");
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread after five seconds without a stopping update and reports
        /// one audit error; the internal phase is not changed here.
        /// </summary>
        private void AbortDelayTimerElapsed(object sender, ElapsedEventArgs e)
        {            
            this.m_AbortDelayTimer.Stop();
            if (m_GcMain != null && m_GcMain.MainDevice != null)
            {
                m_GcMain.ReportAuditMessage(
                    AuditLevel.Error,
                    m_AbortOccuredInPrepRun ? ErrorMessages.GcStoppedRunDuringPrepRun : ErrorMessages.GcStoppedRunUnexpected);
            }
        }

        /// <summary>
        /// Fires after the instrument stayed in ReadyForMaintenance from Standby for two seconds.
        /// The phase is set directly, bypassing the table and the abort flag, and only if
        /// IsPrepRunAllowed still holds when the timer fires.
        /// </summary>
        private void OnWaitForNotReadyStateTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (this.m_StopWaitingForNotReadyStateTimer != null)
            {
                this.m_StopWaitingForNotReadyStateTimer.Stop();
            }
            lock (this.m_Lock)
            {
                if (IsPrepRunAllowed())
                {
                    this.m_CurrentInternalGcState = InternalGcState.WaitingForPrepRun;
                    this.LogStatus("Trace1300 StateMachine: timer changed state to WaitingForPrepRun");
                    Trace.WriteLine("Trace1300 StateMachine new: timer changed state to WaitingForPrepRun");
                }
            }
        }

        /// <summary>
        /// Started only when a prep run is allowed and no abort report is pending, so an
        /// interrupted run does not lead to WaitingForPrepRun.
        /// </summary>
        private void StartWaitForNotReadyTimer()
        {
            if (IsPrepRunAllowed() && !m_AbortDelayTimer.Enabled)
            {
                this.m_StopWaitingForNotReadyStateTimer.Start();
            }
        }

        /// <summary>
        /// Stopping a timer that is not running has no effect, so this is called freely from
        /// transitions.
        /// </summary>
        private void StopWaitForNotReadyTimer()
        {
            this.m_StopWaitingForNotReadyStateTimer.Stop();
        }

        private void StopWaitForNotReadyAndAbortDelayTimer()
        {
            this.StopAbortDelayTimer();
            this.StopWaitForNotReadyTimer();
        }

        /// <summary>
        /// Applies a main-device broadcast to the counters and phase; runs on whatever thread
        /// raises OnBroadcast.
        /// </summary>
        private void DoTransition(Broadcast broadcast, InstrumentID instrumentId)
        {
            switch (broadcast)
            {
                // Each sample start counts toward m_StartSamplesRequired and clears the
                // used-for-run flag, so SetUsedForRun(true) must follow this broadcast before a
                // prep run can be allowed.
                case Broadcast.AcquisitionStart:                    
                    lock (m_Lock)
                    {
                        ++this.m_StartSamplesOccurred;
                        this.m_IsInAbortState = false;
                        this.m_IsUsedDuringRun = false;
                        this.m_CurrentInternalGcState = InternalGcState.Standby;
                    }
                    break;
                // Ends the sequence: the context goes back to Unkown, so further updates are
                // ignored until SetContext is called again, and the start counter returns to zero.
                case Broadcast.SequenceEnd:
                    // Called outside the lock; SetContext takes m_Lock itself.
                    this.SetContext(Context.Unkown);                        
                    lock (m_Lock)
                    {
                        this.m_AbortDelayTimer.Stop();
                        this.m_CurrentInternalGcState = InternalGcState.Standby;
                        this.m_StopWaitingForNotReadyStateTimer.Stop();
                        m_StartSamplesOccurred = 0;
                        this.m_IsUsedDuringRun = false;
                    }
                    break;
                // Only a status change of the instrument currently running triggers the shutdown
                // reset; changes for other instruments are ignored.
                case Broadcast.CurrentInstrumentStatusChanged:
                    if (m_GcMain.RunningInstrument != instrumentId)
                    {
                        break;
                    }
                    goto case Broadcast.InstrumentShutdown;
                // Full reset of phase, timers, counter and used flag, and also clears delay
                // termination; the context is left as it is.
                case Broadcast.InstrumentShutdown:
                    lock (this.m_Lock)
                    {
                        this.m_CurrentInternalGcState = InternalGcState.Standby;
                        this.m_StopWaitingForNotReadyStateTimer.Stop();
                        this.m_AbortDelayTimer.Stop();
                        // Clears delay termination on the main device, as done on the shutdown
                        // path.
                        this.ResetDelayTerminationFlag();                                               
                        this.m_StartSamplesOccurred = 0;
                        this.m_IsUsedDuringRun = false;
                    }
                    break;
                // Clears the abort flag, which lets MoveNext process updates again.
                case Broadcast.AcquisitionAbortStart:                
                    lock (m_Lock)
                    {
                        this.m_IsInAbortState = false;
                    }
                    break;
                case Broadcast.AcquisitionAbortEnd:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the main device's DelayTermination flag if it is set; logs only when it actually
        /// changed.
        /// </summary>
        private void ResetDelayTerminationFlag()
        {
            if (m_GcMain != null && m_GcMain.MainDevice != null)
            {
                if (m_GcMain.MainDevice.DelayTermination)
                {
                    m_GcMain.MainDevice.DelayTermination = false;
                    this.LogStatus("Trace1300 StateMachine new: reset delay termination");
                }
            }
        }

        /// <summary>
        /// Order matters only for logging: the flag is cleared first, then the abort timer is armed
        /// unless it is already running.
        /// </summary>
        private void ResetDelayTerminationFlagAndStartAbortTimer()
        {
            ResetDelayTerminationFlag();
            StartAbortDelayTimer();
        }

        /// <summary>
        /// Sends a timestamped message through the driver when one is present and drops it
        /// otherwise.
        /// </summary>
        private void LogStatus(string format, params object[] args)
        {
            if (m_GcMain != null && m_GcMain.Driver != null)
            {
                m_GcMain.Driver.DumpWithTime(format, args);
            }
        }

        /// <summary>
        /// Broadcast handler; null event arguments are ignored.
        /// </summary>
        private void OnBroadcast(BroadcastEventArgs args)
        {
            if (args != null)
            {
                this.DoTransition(args.Broadcast, args.InstrumentID);
            }
        }

        /// <summary>
        /// True only if the instrument is marked as used for the run and either the context is
        /// Standalone, Emergency or ParametersOnly, or it is Sample and the start count equals the
        /// required count exactly. Example: in dual mode the first AcquisitionStart gives 1 of 2,
        /// so false; the second gives 2 of 2, so true; a third would give 3 of 2 and false again.
        /// </summary>
        private bool IsPrepRunAllowed()
        {
            return IsGcUsedDuringRun &&
                (m_Context != Context.Sample && m_Context != Context.Unkown ||
                 m_Context == Context.Sample && m_StartSamplesOccurred == m_StartSamplesRequired);
        }

        /// <summary>
        /// Guard for rows that apply while a detector is still acquiring, as last reported to
        /// Update.
        /// </summary>
        private bool IsAcquisitionRunning()
        {
            return m_IsAcquisitionRunning;
        }

        /// <summary>
        /// Opposite guard of IsAcquisitionRunning, so paired rows never match together.
        /// </summary>
        private bool AcquisitionHasFinsihed()
        {
            return !m_IsAcquisitionRunning;
        }

        /// <summary>
        /// Enter action for Error updates: clears delay termination, then raises an audit error;
        /// the row moves the phase to Standby.
        /// </summary>
        private void ReportError()
        {
            ResetDelayTerminationFlag();
            if (m_GcMain != null)
            {
                m_GcMain.ReportAuditMessage(AuditLevel.Error, ErrorMessages.GcInErrorState);
            }
        }

        /// <summary>
        /// True when the last reported GCState is StandBy, NotReady, ReadyForMaintenance, Cool or
        /// Ready; CurrentState takes the lock, so the value is a single snapshot.
        /// </summary>
        internal bool IsGcReadyForDownload
        {
            get
            {
                GCState state = CurrentState;
                return state == GCState.StandBy ||
                       state == GCState.NotReady ||
                       state == GCState.ReadyForMaintenance ||
                       state == GCState.Cool ||
                       state == GCState.Ready;
            }
        }

        /// <summary>
        /// False while the reported GCState is PostRun, Run or PrepRun. CurrentState takes m_Lock
        /// again inside this lock, which works because C# locks are re-entrant on the same thread.
        /// </summary>
        internal bool IsGcReadyForManualCommand 
        {
            get
            {
                lock (m_Lock)
                {
                    GCState state = CurrentState;
                    return state != GCState.PostRun &&
                           state != GCState.Run &&
                           state != GCState.PrepRun;
                }
            }
        }
        
        /// <summary>
        /// Needs both an internal phase outside Running and Finishing and a reported GCState of
        /// StandBy, Ready or ReadyForMaintenance; the two values are read under separate locks.
        /// </summary>
        internal bool IsBroadCastAllowed
        {
            get
            {
                GCState state = CurrentState;
                return !IsRunning && (state == GCState.StandBy || state == GCState.Ready || state == GCState.ReadyForMaintenance);
            }
        }

        /// <summary>
        /// True for Running and Finishing; Finishing counts because a run can still be acquiring
        /// after the instrument leaves Run.
        /// </summary>
        internal bool IsRunning
        { 
            get
            {
                InternalGcState state;
                lock (m_Lock)
                {
                    state = m_CurrentInternalGcState;
                }
                return state == InternalGcState.Running || state == InternalGcState.Finishing;
            }
        }

        /// <summary>
        /// Written only by Update and read under m_Lock; Reset sets the backing field to NotReady
        /// directly.
        /// </summary>
        internal GCState CurrentState
        {
            get
            {
                GCState state;
                lock (m_Lock)
                {
                    state = this.m_CurrentState;
                }
                return state;
            }
            private set
            {
                lock (m_Lock)
                {
                    this.m_CurrentState = value;
                }
            }
        }

        /// <summary>
        /// Setting true freezes the internal phase against updates until AcquisitionStart,
        /// AcquisitionAbortStart or Reset clears it.
        /// </summary>
        internal bool IsInAbortState
        {
            get
            {
                bool ret;
                lock (m_Lock)
                {
                    ret = this.m_IsInAbortState;
                }
                return ret;
            }
            set
            {
                lock (this.m_Lock)
                {
                    this.m_IsInAbortState = value;
                }                
            }
        }

        /// <summary>
        /// Written only through SetUsedForRun; cleared by AcquisitionStart, SequenceEnd, shutdown
        /// and Reset.
        /// </summary>
        internal bool IsGcUsedDuringRun
        {
            get 
            {
                bool ret;
                lock (m_Lock)
                {
                    ret = this.m_IsUsedDuringRun;
                }
                return ret;               
            }
            private set 
            { 
                lock (m_Lock)
                {
                    this.m_IsUsedDuringRun = value;
                }
            }
        }

        /// <summary>
        /// True only when the instrument is used for the run and the phase is WaitingForPrepRun,
        /// reached either through the Equilibration StandBy row or through the two-second wait
        /// timer.
        /// </summary>
        internal bool NeedToSendPrepRun()
        {
            bool isPrpRunNeeded;
            lock (m_Lock)
            {
                isPrpRunNeeded = m_IsUsedDuringRun && (m_CurrentInternalGcState == InternalGcState.WaitingForPrepRun);
            }
            return isPrpRunNeeded;
        }

        /// <summary>
        /// Returns phase, flags, timers and start counter to their starting values; the context,
        /// the selected table and m_StartSamplesRequired are kept.
        /// </summary>
        internal void Reset()
        {
            lock (this.m_Lock)
            {                
                this.m_IsAcquisitionRunning = false;
                this.m_IsUsedDuringRun = false;
                this.m_AbortDelayTimer.Stop();
                this.m_StopWaitingForNotReadyStateTimer.Stop();
                this.m_CurrentState = GCState.NotReady;
                this.m_IsInAbortState = false;
                this.m_CurrentInternalGcState = InternalGcState.Standby;
                this.m_StartSamplesOccurred = 0;
            }
        }                

        /// <summary>
        /// Entry point for each reported GCState. The acquisition flag is stored before MoveNext,
        /// so the guards evaluated during the transition see the current value.
        /// </summary>
        internal void Update(GCState state, bool isAnyDetectorAcquiring)
        {
            // Logged before the lock is taken, so log order across threads may differ from
            // processing order.
            this.LogStatus("State machine new status: {0}", state);
            lock (this.m_Lock)
            {
                this.CurrentState = state;
                // Without a context no table applies: the acquisition flag is cleared and any
                // pending abort report is cancelled, but the reported state is still stored.
                if (this.m_Context == Context.Unkown)
                {
                    this.m_IsAcquisitionRunning = false;
                    m_AbortDelayTimer.Stop();
                    return;
                }
                this.m_IsAcquisitionRunning = isAnyDetectorAcquiring;
                this.MoveNext(state);
            } 
        }

        /// <summary>
        /// Dual mode needs two AcquisitionStart broadcasts before IsPrepRunAllowed can pass in the
        /// Sample context; otherwise one.
        /// </summary>
        internal void RunningDualMode(bool isDualMode)
        {
            lock (this.m_Lock)
            {
                this.m_StartSamplesRequired = isDualMode ? 2 : 1;                    
                this.LogStatus("Trace1300 StateMachine new: Update m_StartSamplesRequired: {0}", this.m_StartSamplesRequired);
            }
        }

        /// <summary>
        /// Switches the active table; repeating the current context does nothing, and the internal
        /// phase is not reset by a switch.
        /// </summary>
        internal void SetContext(Context context)
        {
            lock (this.m_Lock)
            {
                if (this.m_Context != context)
                {
                    switch (context)
                    {
                        case Context.Sample:                                
                            this.m_Context = Context.Sample;                            
                            this.m_CurrentContextTransitions = this.m_SampleTransitions;
                            return;
                        case Context.Emergency:                                
                            this.m_Context = Context.Emergency;
                            this.m_CurrentContextTransitions = this.m_EmergnencyTransitions;
                            return;
                        // Standalone uses the Sample table, but IsPrepRunAllowed does not check
                        // the start counter for it.
                        case Context.Standalone:                                
                            this.m_Context = Context.Standalone;                            
                            this.m_CurrentContextTransitions = this.m_SampleTransitions;                            
                            return;
                        case Context.ParametersOnly:                               
                            this.m_Context = Context.ParametersOnly;
                            this.m_CurrentContextTransitions = this.m_SendParametersOnlyTransitions;
                            return;
                        // Unkown and any undefined value map to Unkown with the empty table.
                        default:
                            this.m_Context = Context.Unkown;
                            this.m_CurrentContextTransitions = this.m_EmptyTransitions;
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Marks whether the instrument takes part in the current run; required for
        /// IsPrepRunAllowed and NeedToSendPrepRun.
        /// </summary>
        internal void SetUsedForRun(bool isUsed)
        {
            this.IsGcUsedDuringRun = isUsed;
        }

        /// <summary>
        /// One table row: the phase it starts from, the GCState bits it reacts to, an optional
        /// enter action and an optional guard. Equality is by reference, so two rows with the same
        /// values are still distinct dictionary keys.
        /// </summary>
        private class StateTransition
        {
            internal InternalGcState CurrentState 
            { 
                get;
                private set; 
            }

            internal MyAction StateEnterAction
            { 
                get; 
                private set; 
            }

            internal GCState StateUpdate
            { 
                get;
                private set; 
            }

            /// <summary>
            /// Null means the row is always eligible when phase and update match.
            /// </summary>
            internal MyGuardCondition GuardCondition 
            {
                get;
                private set; 
            }

            /// <summary>
            /// Constructors chain so that action and guard stay null unless passed.
            /// </summary>
            public StateTransition(InternalGcState currentState, GCState update)
            {
                this.CurrentState = currentState;
                this.StateEnterAction = null;
                this.StateUpdate = update;
            }

            public StateTransition(InternalGcState currentState, GCState update, MyAction stateEnterAction)
                : this(currentState, update)
            {
                this.StateEnterAction = stateEnterAction;
            }

            public StateTransition(InternalGcState currentState, GCState update, MyAction stateEnterAction, MyGuardCondition guardCondition)
                : this(currentState, update, stateEnterAction)
            {
                this.GuardCondition = guardCondition;
            }        
        }
        #region IDisposable members
        
        /// <summary>
        /// Standard dispose pattern; no finalizer is declared, so suppressing finalization has no
        /// effect beyond the pattern.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The abort handler is detached before disposal so it does not run against a disposed
        /// instance; both timers are then disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(m_AbortDelayTimer != null)
                {
                    m_AbortDelayTimer.Elapsed -= this.AbortDelayTimerElapsed;
                }                                
                if (m_StopWaitingForNotReadyStateTimer != null)
                {
                    this.m_StopWaitingForNotReadyStateTimer.Dispose();
                }
                if (m_AbortDelayTimer != null)
                {
                    m_AbortDelayTimer.Dispose();
                }              
            }
        }
        #endregion
    }
}
