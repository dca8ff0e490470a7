/*
 * Drives an autosampler through the DDK. Create builds the device, its settings and an inject
 * handler, and connects every property change, command, preflight and broadcast event to the
 * handlers below. Each setting handler range-checks a value, sends it through the driver's Comm
 * object and passes the reply to EvaluateCmd, which logs failures and disconnects after repeated
 * Naks. OnConnect brings the device online, reads every setting back and starts a one-second timer
 * that refreshes Status, Tray and Ready. OnInject sends Start and hands off to a polling thread,
 * which reports completion, abort or a missing vial through the shared m_InjectRunning and
 * m_AbortRequest flags.
 */
using System;
using System.Globalization;
using System.Timers;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using GalleVan.LC200Series.CYNERIA.Properties;

namespace GalleVan.LC200Series.CYNERIA
{
    /// <summary>
    /// LC200 Autosampler device driver
    /// </summary>
    class CYNERIADevice
    {
        // device properties
        private IDevice m_MyDevice; //define a device
        /// <summary>
        /// Supplies Comm, the demo-mode flag and the configured loop and syringe sizes. Comm is
        /// checked for null only in the inject polling thread and the timer handler, because the
        /// link can be torn down while those run.
        /// </summary>
        private readonly CYNERIADriver m_MyDriver; //pointer to our driver
        /// <summary>
        /// Created disabled in Create, enabled by OnConnect after InitProperties has run, and
        /// disabled again by OnDisconnect and for the whole life of each inject polling thread.
        /// </summary>
        private Timer m_PollTimer; //timer to poll device properties
        /// <summary>
        /// True from the start of OnInject until the polling thread finishes, the demo path ends,
        /// or an early exit clears it. While it is true, OnWashCommand refuses to wash,
        /// OnPfDisconnect logs an error, and OnBroadcast records abort requests.
        /// </summary>
        private bool m_InjectRunning; //flag indicates a run is in progress
        /// <summary>
        /// Set only by OnBroadcast, and only while an injection is running. The polling loop and
        /// the demo inject path read it, and their abort branches clear it again once the abort has
        /// been reported.
        /// </summary>
        private bool m_AbortRequest; //flag indicates user has aborted flush or run

        /// <summary>
        /// Debug string property. Whatever is written to it is sent raw by OnSetManualCommand, and
        /// the device's reply goes to the audit trail.
        /// </summary>
        private IStringProperty m_ManualCommand;

        // properties (each type must be declared)
        private IIntProperty m_Syringe,
                             m_Loop,
                             m_Status,
                             m_ActualTray,
                             m_Ready;

        /// <summary>
        /// Provides the Position and Volume properties and the Inject command. Calling
        /// NotifyInjectResponse on it tells the host that the injection has happened.
        /// </summary>
        private IInjectHandler m_InjectHandler;      // see Software/DDK/DDKSpec/HTML/iaminjecthandlerclassref.htm

        /// <summary>
        /// Last injection volume the device acknowledged, or the one demo mode simulated. It
        /// appears in the injecting audit message and is mirrored into the inject handler's Volume
        /// property.
        /// </summary>
        private double m_Volume;
        /// <summary>
        /// Last vial position the device acknowledged, or 0 after an out-of-range OnSetPosition.
        /// OnInject checks it against the tray, and the missing-vial abort message quotes it.
        /// </summary>
        private int m_Position;

        /// <summary>
        /// Nak replies counted since the last Ack. EvaluateCmd disconnects once the count passes 3
        /// and then resets it; OnConnect and the constructor also start it at zero.
        /// </summary>
        private int m_NakCounter;

        private ICommand m_WashCommand;

        private enum EVol
        {
            Sample,
            Air,
            Excess
        }


        /// <summary>
        /// Command codes sent as integers through Comm. A member without an explicit value takes
        /// the previous value plus one, so Position is 30, ActualTray is 12 and R1_Vial through
        /// R6_Time run from 51 to 74. Inserting or reordering a member changes the code of every
        /// member after it up to the next explicit value.
        /// </summary>
        private enum ECmd
        {
            Stop = 0,
            Start,
            Online,
            Offline,
            Flush,
            InstID = 10,
            InstOptions = 11,
            ActualTray,
            Status,
            /// <summary>
            /// Read as a double by the inject polling thread. A change from 0 to a positive value
            /// is what that thread treats as completion.
            /// </summary>
            ActualRuntime = 16,
            LastNoVial,
            ExcessVolume = 20,
            AirGap,
            FlushVolume,
            SampleSpeed,
            FlushSpeed,
            FlushCycles,
            NeedleLevel,
            FixedLoopMode,
            InjectDelayTime,
            VialVenting,
            Position,
            /// <summary>
            /// Restarts the numbering at 33, so LoadsPerInject is 34 and AnalysisTime is 35.
            /// InitProperties and OnInject only ever set these two, never read them.
            /// </summary>
            Volume = 33,
            LoadsPerInject,
            AnalysisTime,
            ReagentVials = 50,
            R1_Vial,
            R1_Volume,
            R1_Cycles,
            R1_Time,
            R2_Vial,
            R2_Volume,
            R2_Cycles,
            R2_Time,
            R3_Vial,
            R3_Volume,
            R3_Cycles,
            R3_Time,
            R4_Vial,
            R4_Volume,
            R4_Cycles,
            R4_Time,
            R5_Vial,
            R5_Volume,
            R5_Cycles,
            R5_Time,
            R6_Vial,
            R6_Volume,
            R6_Cycles,
            R6_Time,
            Derivatisation = 80,
            DerivMixMode,
            PreInjectFlushes = 90,
            PostInjectFlushes,
            EndRunFlushes,
            MixSpeedIn,
            MixSpeedOut,
            SamplePumpPause
        }

        /// <summary>
        /// Writable device settings. Each has an OnSet handler that range-checks the value and
        /// forwards it under the ECmd code of the same meaning (InjectMode uses FixedLoopMode), and
        /// InitProperties reads every one back on connect.
        /// </summary>
        private IIntProperty m_ExcessVolume,
                             m_AirGap,
                             m_SampleSpeed,
                             m_FlushVolume,
                             m_FlushSpeed,
                             m_FlushCycles,
                             m_PreInjFlushes,
                             m_PostInjFlushes,
                             m_EndRunFlushes,
                             m_NeedleLevel,
                             m_InjectMode,
                             m_VialVenting;

        private IDoubleProperty m_InjectDelayTime;

        private IIntProperty m_SamplePumpPause,
                             m_MixSpeedIn,
                             m_MixSpeedOut,
                             m_Derivatisation,
                             m_DerivMixMode,
                             m_DerivReagentVials;

        /// <summary>
        /// Five reagent slots, each with a vial, volume, mix-cycle count and reaction time. Create
        /// wires each one to its own set handler, and InitProperties reads all of them back.
        /// </summary>
        private IIntProperty m_R1_Vial;
        private IDoubleProperty m_R1_Volume;
        private IIntProperty m_R1_Cycles;
        private IDoubleProperty m_R1_Time;
        private IIntProperty m_R2_Vial;
        private IDoubleProperty m_R2_Volume;
        private IIntProperty m_R2_Cycles;
        private IDoubleProperty m_R2_Time;
        private IIntProperty m_R3_Vial;
        private IDoubleProperty m_R3_Volume;
        private IIntProperty m_R3_Cycles;
        private IDoubleProperty m_R3_Time;
        private IIntProperty m_R4_Vial;
        private IDoubleProperty m_R4_Volume;
        private IIntProperty m_R4_Cycles;
        private IDoubleProperty m_R4_Time;
        private IIntProperty m_R5_Vial;
        private IDoubleProperty m_R5_Volume;
        private IIntProperty m_R5_Cycles;
        private IDoubleProperty m_R5_Time;

        /////////////////////////////////////////////////////////////////////////////
        // device driver creation and initialization
        /////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="driver"></param>
        public CYNERIADevice(CYNERIADriver driver)
        {
            // Only stores the driver. All DDK objects and the timer are made later in Create,
            // which must run before OnConnect or any handler can work.
            m_MyDriver = driver;
            m_NakCounter = 0;
        }


        #region Inject thread

        /// <summary>
        /// Runs on its own thread, started by OnInject after the device acknowledged Start. It
        /// polls until the injection completes, an abort arrives or Status leaves Running, then
        /// reports which of these happened.
        /// </summary>
        public void PollInjectResponseThread()
        {
            // Starts below zero, so the positive-runtime test stays false until a read changes the
            // value.
            var injectResponse = -1.0;
            // Toggles on each pass, so Status is read on passes 1, 3, 5 and so on, while the
            // runtime is read on every pass; this halves the Status traffic.
            var onlyRunTime = true;
            // Completion needs a runtime of exactly 0 first and a positive one later. For example,
            // replies 0.0, 0.0 and 0.4 set this flag on the first pass and leave the loop on the
            // third.
            var vialDetected = false;
            // Stops the one-second poll so its Status and Tray queries do not interleave with this
            // loop's queries on the same Comm link. It is re-enabled at the end of the method
            // whichever branch ran.
            m_PollTimer.Enabled = false;

            // The body runs once before the condition is tested, so at least one runtime read
            // happens even if m_Status does not yet read Running.
            do
            {
                if (m_MyDriver.Comm == null) //communication has been terminated, stop thread
                    break;

                // The runtime is read by reference into a local double rather than into a
                // property, so only this thread sees it.
                EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.ActualRuntime, ref injectResponse));
                // A 25 ms pause after each query. One runtime-plus-status pass therefore takes
                // about 50 ms plus the link time.
                System.Threading.Thread.Sleep(25);

                if (injectResponse == 0.0)
                    vialDetected = true;


                if (onlyRunTime)
                {
                    if (m_MyDriver.Comm == null) //communication has been terminated, thread stop
                        break;

                    // Status is read straight into m_Status, which both the loop condition and the
                    // outcome checks after the loop read.
                    EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.Status, m_Status));
                    System.Threading.Thread.Sleep(25);
                }

                onlyRunTime = !onlyRunTime;

                // Leaves as soon as a positive runtime follows a seen 0. Otherwise the loop goes
                // on only while Status reads Running and no abort was requested, so any other
                // Status value also ends it.
                if (injectResponse > 0.0 && vialDetected)
                    break;
            } while (m_Status.Value == (int) EStatus.Running && !m_AbortRequest);

            // Success needs a positive runtime, no abort, and a final Status that is neither
            // NoVialDetected nor Error. Because the branches are tested in this order, an abort
            // that arrives together with a positive runtime still takes the abort branch.
            if (injectResponse > 0 && !(m_AbortRequest) &&
                m_Status.Value != (int) EStatus.NoVialDetected && m_Status.Value != (int) EStatus.Error)
            {
                m_InjectHandler.NotifyInjectResponse(); // notify Chromeleon INJECT COMMAND has been completed

                m_MyDevice.AuditMessage(AuditLevel.Message, Resources.MSG_INJECT_DONE);
            }
            else if (m_AbortRequest)
            {
                // Stop is sent only while a Comm object still exists; the audit message and flag
                // reset below run either way.
                if (m_MyDriver.Comm != null)
                    EvaluateCmd(m_MyDriver.Comm.SendCtrl((int) ECmd.Stop));

                // Logged at Abort level. The host gets no inject response on this path.
                m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.MSG_INJECT_ABORTED);

                // Cleared here so that the next injection's loop does not end on this old abort.
                m_AbortRequest = false;
            }
            else  // no vial
            {
                // Reached when the loop ended without success or abort: Status left Running for
                // NoVialDetected, Error or another state, or the runtime never became positive
                // after a 0.
                if (m_Status.Value == (int) EStatus.NoVialDetected)
                {
                    // Waits 5 s before aborting the sample. Only this polling thread is blocked.
                    System.Threading.Thread.Sleep(5000);
                    m_MyDevice.AbortSample(Resources.ERR_MISSING_VIAL + m_Position.ToString(CultureInfo.InvariantCulture));
                }
                else
                    m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.MSG_INJECT_DISMISSED);
            }

            // Clearing the flag lets Wash commands through again, and the timer resumes status
            // polling. Both steps run whichever branch was taken.
            m_InjectRunning = false;
            m_PollTimer.Enabled = true;
        }

        #endregion


        /// <summary>
        /// create a device and all its properties, called by driver initializer
        /// </summary>
        /// <param name="cmDDK">device factory</param>
        /// <param name="name">device name</param>
        internal IDevice Create(IDDK cmDDK, string name)
        {
            // Must run once before OnConnect. It creates the timer and every property the handlers
            // use, and its event wiring is what sends host actions to this class.
            m_MyDevice = cmDDK.CreateDevice(name, Resources.HID_PEAS_IDENTIFIER); //create the device & name it

            // 1000 ms period. The timer stays disabled until OnConnect, because OnPollProperties
            // queries the device through Comm.
            m_PollTimer = new Timer(1000);
            m_PollTimer.Elapsed += OnPollProperties;
            m_PollTimer.Enabled = false;

            m_ManualCommand = m_MyDevice.CreateProperty("ManualCommand", "", cmDDK.CreateString(80)); // create a command for debugging - not visible in Studio
            m_ManualCommand.Writeable = true;
            // and note we don't want to log this property in the audit trail
            m_ManualCommand.AuditLevel = AuditLevel.Service;
            // Initialize the string
            m_ManualCommand.Update("");
            m_ManualCommand.OnSetProperty += OnSetManualCommand;               // OnSetProperty event handler also must be added

            // Ready is a 0/1 property. It starts as Ready only in demo mode; otherwise
            // InitProperties and OnPollProperties set it from Status and Tray.
            var booleanEnum = cmDDK.CreateInt(0, 1);
            booleanEnum.AddNamedValue("NotReady", 0);
            booleanEnum.AddNamedValue("Ready", 1);
            m_Ready = m_MyDevice.CreateStandardProperty(StandardPropertyID.Ready, booleanEnum); //'Ready'
            if (m_MyDriver.m_DemoMode)
                m_Ready.Update((int) EState.Ready);
            else
                m_Ready.Update((int) EState.NotReady);


            // Status labels cover codes 0 to 7. The polling thread, InitProperties and
            // OnPollProperties compare m_Status against EStatus members.
            var enumstatus = cmDDK.CreateInt(0, 7);
            enumstatus.AddNamedValue("Ready", 0);
            enumstatus.AddNamedValue("NotReady", 1);
            enumstatus.AddNamedValue("Error", 2);
            enumstatus.AddNamedValue("Running", 3);
            enumstatus.AddNamedValue("FlushingNeedle", 4);
            enumstatus.AddNamedValue("AdjustingNeedle", 5);
            enumstatus.AddNamedValue("DecodingTray", 6);
            enumstatus.AddNamedValue("NoVialDetected", 7);
            m_Status = m_MyDevice.CreateProperty("Status", Resources.HID_DEVICE_STATUS, enumstatus);
            if (m_MyDriver.m_DemoMode)
                m_Status.Update((int) EStatus.Ready);
            else
                m_Status.Update((int) EStatus.NotReady);


            // Tray range is -1 to 14, with -1 as NoTray. CheckPosition uses this value to bound
            // vial positions, and OnPollProperties reports NotReady while it reads NoTray.
            var enumTray = cmDDK.CreateInt(-1, 14);
            enumTray.AddNamedValue("NoTray", -1);
            enumTray.AddNamedValue("25_Vials", (int) ETray.Vials_25);
            enumTray.AddNamedValue("100_Vials", (int) ETray.Vials_100);
            enumTray.AddNamedValue("225_Vials", (int) ETray.Vials_225);
            enumTray.AddNamedValue("85_Vials", (int) ETray.Vials_85);
            enumTray.AddNamedValue("205_Vials", (int) ETray.Vials_205);
            enumTray.AddNamedValue("MicroPlate", (int) ETray.MicroPlate);
            enumTray.AddNamedValue("96_Vials", (int) ETray.Vials_96);
            enumTray.AddNamedValue("Diluant", (int) ETray.Diluant);
            enumTray.AddNamedValue("Dissolution", (int) ETray.Dissolution);
            enumTray.AddNamedValue("Microtiter", (int) ETray.Microtiter);
            enumTray.AddNamedValue("Peltier", (int) ETray.Peltier);
            enumTray.AddNamedValue("DoubleMT", (int) ETray.DoubleMT);
            enumTray.AddNamedValue("DoubleDeepMT", (int) ETray.DoubleDeepMT);
            enumTray.AddNamedValue("DoubleMTPeltier", (int) ETray.DoubleMTPeltier);
            enumTray.AddNamedValue("Twister", (int) ETray.Twister);
            m_ActualTray = m_MyDevice.CreateProperty("Tray", Resources.HID_ACTUAL_TRAY, enumTray);
            if (m_MyDriver.m_DemoMode)
                m_ActualTray.Update((int) ETray.Vials_100);
            else
                m_ActualTray.Update((int) ETray.NoTray);

            var enumVolume = cmDDK.CreateInt(50, 2500);
            enumVolume.Unit = Resources.MSG_UNIT_UL;
            // Shows the driver's syringe size, the same value that caps each reagent volume in
            // IsRangeOK.
            m_Syringe = m_MyDevice.CreateProperty("SyringeVolume", Resources.HID_SYRINGE_VOLUME, enumVolume);
            m_Syringe.Update(m_MyDriver.m_SyringeSize);

            var enumVolume2 = cmDDK.CreateInt(2, 5000);
            enumVolume2.Unit = Resources.MSG_UNIT_UL;
            // Shows the driver's loop size, the same value used for injection volume limits and
            // for the preflight loop checks.
            m_Loop = m_MyDevice.CreateProperty("LoopVolume", Resources.HID_LOOP_VOLUME, enumVolume2);
            m_Loop.Update(m_MyDriver.m_LoopSize);

            // Handled by OnWashCommand, which sends Flush unless an injection is running.
            m_WashCommand = m_MyDevice.CreateCommand("Wash", Resources.HID_WASH_COMMAND);
            m_WashCommand.OnCommand += OnWashCommand;

            // The host accepts injection volumes from 1 up to the driver's loop size. OnSetVolume
            // and OnInject check their own lower bound of 0.1.
            var injectVolume = cmDDK.CreateDouble(1, m_MyDriver.m_LoopSize, 0);
            injectVolume.Unit = Resources.MSG_UNIT_UL;

            // Positions 1 to 384 at host level. The range is shared by the inject handler and all
            // five reagent vial properties, and CheckPosition narrows it by tray type.
            var positionRange = cmDDK.CreateInt(1, 384);

            // Each injection setting gets a preflight handler that only validates and a set
            // handler that talks to the device. The Inject command's preflight handler records the
            // method's volume and Blank settings.
            m_InjectHandler = m_MyDevice.CreateInjectHandler(injectVolume, positionRange); // allow device to be used as an inject device
            // Unlike the other set handlers, the position and volume handlers store the
            // acknowledged value in m_Position or m_Volume and update the property themselves.
            m_InjectHandler.PositionProperty.OnSetProperty += OnSetPosition;
            m_InjectHandler.PositionProperty.OnPreflightSetProperty += OnPfSetPosition;
            m_InjectHandler.VolumeProperty.OnSetProperty += OnSetVolume;
            m_InjectHandler.VolumeProperty.OnPreflightSetProperty += OnPfSetVolume;
            // OnInject starts the injection. Its result reaches the host later, through
            // NotifyInjectResponse called by the polling thread or the demo path.
            m_InjectHandler.InjectCommand.OnCommand += OnInject;
            m_InjectHandler.InjectCommand.OnPreflightCommand += InjectCommandOnOnPreflightCommand;

            // Excess volume and air gap also get preflight range checks, because CheckVolumes adds
            // both to the injection volume in partial-loop mode.
            var enumExVolume = cmDDK.CreateInt(0, 100);
            enumExVolume.Unit = Resources.MSG_UNIT_UL;
            m_ExcessVolume = m_MyDevice.CreateProperty("ExcessVolume", Resources.HID_EXCESS_VOLUME, enumExVolume);
            m_ExcessVolume.Writeable = true;
            m_ExcessVolume.Update(0);
            m_ExcessVolume.OnSetProperty += OnSetExcessVolume;
            m_ExcessVolume.OnPreflightSetProperty += OnPfSetExcessVolume;

            var enumAirGap = cmDDK.CreateInt(1, 99);
            enumAirGap.Unit = Resources.MSG_UNIT_UL;
            m_AirGap = m_MyDevice.CreateProperty("AirGap", Resources.HID_AIR_GAP, enumAirGap);
            m_AirGap.Writeable = true;
            m_AirGap.Update(1);
            m_AirGap.OnSetProperty += OnSetAirGap;
            m_AirGap.OnPreflightSetProperty += OnPfSetAirGap;

            // Sample speed codes run from -1 to 3 and flush speed codes from 1 to 5; IsRangeOK
            // enforces the same code sets again before sending.
            var enumSpeed = cmDDK.CreateInt(-1, 3);
            enumSpeed.AddNamedValue("VerySlow", -1);
            enumSpeed.AddNamedValue("Slow", 0);
            enumSpeed.AddNamedValue("Medium", 1);
            enumSpeed.AddNamedValue("Fast", 2);
            enumSpeed.AddNamedValue("VeryFast", 3);
            m_SampleSpeed = m_MyDevice.CreateProperty("SampleSpeed", Resources.HID_SAMPLE_SPEED, enumSpeed);
            m_SampleSpeed.Writeable = true;
            m_SampleSpeed.Update(2);
            m_SampleSpeed.OnSetProperty += OnSetSampleSpeed;

            var enumWashVol = cmDDK.CreateInt(100, 2500);
            enumWashVol.Unit = Resources.MSG_UNIT_UL;
            m_FlushVolume = m_MyDevice.CreateProperty("WashVolume", Resources.HID_FLUSH_VOLUME, enumWashVol);
            m_FlushVolume.Writeable = true;
            m_FlushVolume.Update(100);
            m_FlushVolume.OnSetProperty += OnSetFlushVolume;

            var enumFlushSpeed = cmDDK.CreateInt(1, 5);
            enumFlushSpeed.AddNamedValue("VerySlow", 1);
            enumFlushSpeed.AddNamedValue("Slow", 2);
            enumFlushSpeed.AddNamedValue("Medium", 3);
            enumFlushSpeed.AddNamedValue("Fast", 4);
            enumFlushSpeed.AddNamedValue("VeryFast", 5);
            m_FlushSpeed = m_MyDevice.CreateProperty("WashSpeed", Resources.HID_FLUSH_SPEED, enumFlushSpeed);
            m_FlushSpeed.Writeable = true;
            m_FlushSpeed.Update(3);
            m_FlushSpeed.OnSetProperty += OnSetFlushSpeed;

            // One 0-9 range object is shared by the wash cycles, the pre-injection, post-injection
            // and end-run wash counts, and every reagent mix-cycle property.
            var enumFlushCycles = cmDDK.CreateInt(0, 9);
            m_FlushCycles = m_MyDevice.CreateProperty("WashCycles", Resources.HID_FLUSH_CYCLES, enumFlushCycles);
            m_FlushCycles.Writeable = true;
            m_FlushCycles.Update(0);
            m_FlushCycles.OnSetProperty += OnSetFlushCycles;

            m_PreInjFlushes = m_MyDevice.CreateProperty("PreInjWashCycles", Resources.HID_PRE_INJ_FLUSH, enumFlushCycles);
            m_PreInjFlushes.Writeable = true;
            m_PreInjFlushes.Update(0);
            m_PreInjFlushes.OnSetProperty += OnSetPreInjFlushes;

            m_PostInjFlushes = m_MyDevice.CreateProperty("PostInjWashCycles", Resources.HID_POST_INJ_FLUSH, enumFlushCycles);
            m_PostInjFlushes.Writeable = true;
            m_PostInjFlushes.Update(0);
            m_PostInjFlushes.OnSetProperty += OnSetPostInjFlushes;

            m_EndRunFlushes = m_MyDevice.CreateProperty("EndRunWashCycles", Resources.HID_END_FLUSH, enumFlushCycles);
            m_EndRunFlushes.Writeable = true;
            m_EndRunFlushes.Update(0);
            m_EndRunFlushes.OnSetProperty += OnSetEndRunFlushes;

            // Shown as a positive percent from 1 to 99. The device uses the negated value; see
            // OnSetNeedleLevel and InitProperties.
            var enumNeedleLevel = cmDDK.CreateInt(1, 99);
            enumNeedleLevel.Unit = Resources.MSG_UNIT_PERCENT;
            m_NeedleLevel = m_MyDevice.CreateProperty("SampleHeight", Resources.HID_NEEDLE_LEVEL, enumNeedleLevel);
            m_NeedleLevel.Writeable = true;
            m_NeedleLevel.Update(99);
            m_NeedleLevel.OnSetProperty += OnSetNeedleLevel;

            // Create the int property 'InjectMode' with min max values and a help string
            var enumInjMode = cmDDK.CreateInt(0, 1);
            // 0 and 1 are also the cases CheckVolumes switches on. Mode 0 checks air gap plus
            // excess plus volume against the loop, and mode 1 requires the volume to equal the
            // loop size.
            enumInjMode.AddNamedValue("PartialLoop", 0);
            enumInjMode.AddNamedValue("FullLoop", 1);
            m_InjectMode = m_MyDevice.CreateProperty("InjectMode", Resources.HID_FIXED_LOOP_MODE, enumInjMode);
            m_InjectMode.Writeable = true;
            m_InjectMode.Update(0);
            m_InjectMode.OnSetProperty += OnSetInjectMode;

            // This Off/On 0-1 range object is reused for Derivatization.
            var enumVentMode = cmDDK.CreateInt(0, 1);
            enumVentMode.AddNamedValue("Off", 0);
            enumVentMode.AddNamedValue("On", 1);
            m_VialVenting = m_MyDevice.CreateProperty("VialVenting", Resources.HID_VIAL_VENTING, enumVentMode);
            m_VialVenting.Writeable = true;
            m_VialVenting.Update(0);
            m_VialVenting.OnSetProperty += OnSetVialVenting;

            // Inject delay runs from 0 to 999.9, the same bound IsRangeOK applies to
            // InjectDelayTime.
            var doubleDelayRange = cmDDK.CreateDouble(0, 999.9, 2);
            doubleDelayRange.Unit = Resources.MSG_UNIT_MIN;
            m_InjectDelayTime = m_MyDevice.CreateProperty("InjectDelay", Resources.HID_INJECT_DELAY_TIME,
                                                          doubleDelayRange);
            m_InjectDelayTime.Writeable = true;
            m_InjectDelayTime.Update(0.0);
            m_InjectDelayTime.OnSetProperty += OnSetInjectDelayTime;

            var enumTimeRange = cmDDK.CreateInt(0, 10);
            enumTimeRange.Unit = Resources.MSG_UNIT_SEC;
            m_SamplePumpPause = m_MyDevice.CreateProperty("SamplePumpPause", Resources.HID_SAMPLE_PMP_PAUSE, enumTimeRange);
            m_SamplePumpPause.Writeable = true;
            m_SamplePumpPause.Update(0);
            m_SamplePumpPause.OnSetProperty += OnSetSamplePumpPause;

            // Both mix speeds reuse the five-level flush speed labels and range, so IsRangeOK
            // accepts 1 to 5 for them.
            m_MixSpeedIn = m_MyDevice.CreateProperty("MixSpeedIn", Resources.HID_MIX_SPEED_IN, enumFlushSpeed);
            m_MixSpeedIn.Writeable = true;
            m_MixSpeedIn.Update(2);
            m_MixSpeedIn.OnSetProperty += OnSetMixSpeedIn;

            m_MixSpeedOut = m_MyDevice.CreateProperty("MixSpeedOut", Resources.HID_MIX_SPEED_OUT, enumFlushSpeed);
            m_MixSpeedOut.Writeable = true;
            m_MixSpeedOut.Update(2);
            m_MixSpeedOut.OnSetProperty += OnSetMixSpeedOut;

            // Derivatization and the reagent-vial count together choose the analysis time OnInject
            // sends: 1.0 when both are non-zero, otherwise 0.1.
            m_Derivatisation = m_MyDevice.CreateProperty("Derivatization", Resources.HID_DERIVATISATION, enumVentMode);
            m_Derivatisation.Writeable = true;
            m_Derivatisation.Update(0);
            m_Derivatisation.OnSetProperty += OnSetDerivatisation;
            m_Derivatisation.AuditLevel = AuditLevel.Advanced;

            // Add the max nr of Reagent Vials
            var enumDRV = cmDDK.CreateInt(0, 5);
            m_DerivReagentVials = m_MyDevice.CreateProperty("DerivReagentVials", Resources.HID_DERIV_REAGENTS, enumDRV);
            m_DerivReagentVials.Writeable = true;
            m_DerivReagentVials.Update(0);
            m_DerivReagentVials.OnSetProperty += OnSetDerivReagentVials;
            m_DerivReagentVials.AuditLevel = AuditLevel.Advanced;

            var enumDMM = cmDDK.CreateInt(0, 1);
            enumDMM.AddNamedValue("Standard", 0);
            enumDMM.AddNamedValue("Intensive", 1);
            m_DerivMixMode = m_MyDevice.CreateProperty("DerivMixMode", Resources.HID_DERIV_MIXMODE, enumDMM);
            m_DerivMixMode.Writeable = true;
            m_DerivMixMode.Update(0);
            m_DerivMixMode.OnSetProperty += OnSetDerivMixMode;
            m_DerivMixMode.AuditLevel = AuditLevel.Advanced;


            // Create 5 derivitization reagents properties.
            var volDRV = cmDDK.CreateDouble(1, 250, 0);
            // Reagent volume is 1-250 at host level, but IsRangeOK bounds it by the driver's
            // syringe size instead.
            volDRV.Unit = Resources.MSG_UNIT_UL;
            var timeDRV = cmDDK.CreateDouble(0, 999.9, 2);
            timeDRV.Unit = Resources.MSG_UNIT_MIN;

            // Every reagent slot follows the same pattern. Vial, volume, mix cycles and reaction
            // time are created and wired to their own set handlers, then given defaults of vial 1
            // and zeros and the Advanced audit level. Only the vial gets a preflight handler.
            m_R1_Vial = m_MyDevice.CreateProperty("R1_Position", Resources.HID_DERIV_POS, positionRange);
            m_R1_Vial.Writeable = true;
            m_R1_Vial.OnSetProperty += OnSetR1Vial;
            m_R1_Vial.OnPreflightSetProperty += OnPfSetDerivReagentVial;

            m_R1_Volume = m_MyDevice.CreateProperty("R1_Volume", Resources.HID_DERIV_VOL, volDRV);
            m_R1_Volume.Writeable = true;
            m_R1_Volume.OnSetProperty += OnSetR1Volume;

            m_R1_Cycles = m_MyDevice.CreateProperty("R1_MixCycles", Resources.HID_DERIV_MIX, enumFlushCycles);
            m_R1_Cycles.Writeable = true;
            m_R1_Cycles.OnSetProperty += OnSetR1Cycles;

            m_R1_Time = m_MyDevice.CreateProperty("R1_ReactionTime", Resources.HID_DERIV_TIME, timeDRV);
            m_R1_Time.Writeable = true;
            m_R1_Time.OnSetProperty += OnSetR1Time;

            m_R1_Vial.Update(1);
            m_R1_Vial.AuditLevel = AuditLevel.Advanced;

            m_R1_Volume.Update(0.0);
            m_R1_Volume.AuditLevel = AuditLevel.Advanced;

            m_R1_Cycles.Update(0);
            m_R1_Cycles.AuditLevel = AuditLevel.Advanced;

            m_R1_Time.Update(0.0);
            m_R1_Time.AuditLevel = AuditLevel.Advanced;


            m_R2_Vial = m_MyDevice.CreateProperty("R2_Position", Resources.HID_DERIV_POS, positionRange);
            m_R2_Vial.Writeable = true;
            m_R2_Vial.OnSetProperty += OnSetR2Vial;
            m_R2_Vial.OnPreflightSetProperty += OnPfSetDerivReagentVial;

            m_R2_Volume = m_MyDevice.CreateProperty("R2_Volume", Resources.HID_DERIV_VOL, volDRV);
            m_R2_Volume.Writeable = true;
            m_R2_Volume.OnSetProperty += OnSetR2Volume;

            m_R2_Cycles = m_MyDevice.CreateProperty("R2_MixCycles", Resources.HID_DERIV_MIX, enumFlushCycles);
            m_R2_Cycles.Writeable = true;
            m_R2_Cycles.OnSetProperty += OnSetR2Cycles;

            m_R2_Time = m_MyDevice.CreateProperty("R2_ReactionTime", Resources.HID_DERIV_TIME, timeDRV);
            m_R2_Time.Writeable = true;
            m_R2_Time.OnSetProperty += OnSetR2Time;

            m_R2_Vial.Update(1);
            m_R2_Vial.AuditLevel = AuditLevel.Advanced;

            m_R2_Volume.Update(0.0);
            m_R2_Volume.AuditLevel = AuditLevel.Advanced;

            m_R2_Cycles.Update(0);
            m_R2_Cycles.AuditLevel = AuditLevel.Advanced;

            m_R2_Time.Update(0.0);
            m_R2_Time.AuditLevel = AuditLevel.Advanced;


            m_R3_Vial = m_MyDevice.CreateProperty("R3_Position", Resources.HID_DERIV_POS, positionRange);
            m_R3_Vial.Writeable = true;
            m_R3_Vial.OnSetProperty += OnSetR3Vial;
            m_R3_Vial.OnPreflightSetProperty += OnPfSetDerivReagentVial;

            m_R3_Volume = m_MyDevice.CreateProperty("R3_Volume", Resources.HID_DERIV_VOL, volDRV);
            m_R3_Volume.Writeable = true;
            m_R3_Volume.OnSetProperty += OnSetR3Volume;

            m_R3_Cycles = m_MyDevice.CreateProperty("R3_MixCycles", Resources.HID_DERIV_MIX, enumFlushCycles);
            m_R3_Cycles.Writeable = true;
            m_R3_Cycles.OnSetProperty += OnSetR3Cycles;

            m_R3_Time = m_MyDevice.CreateProperty("R3_ReactionTime", Resources.HID_DERIV_TIME, timeDRV);
            m_R3_Time.Writeable = true;
            m_R3_Time.OnSetProperty += OnSetR3Time;

            m_R3_Vial.Update(1);
            m_R3_Vial.AuditLevel = AuditLevel.Advanced;

            m_R3_Volume.Update(0.0);
            m_R3_Volume.AuditLevel = AuditLevel.Advanced;

            m_R3_Cycles.Update(0);
            m_R3_Cycles.AuditLevel = AuditLevel.Advanced;

            m_R3_Time.Update(0.0);
            m_R3_Time.AuditLevel = AuditLevel.Advanced;


            m_R4_Vial = m_MyDevice.CreateProperty("R4_Position", Resources.HID_DERIV_POS, positionRange);
            m_R4_Vial.Writeable = true;
            m_R4_Vial.OnSetProperty += OnSetR4Vial;
            m_R4_Vial.OnPreflightSetProperty += OnPfSetDerivReagentVial;

            m_R4_Volume = m_MyDevice.CreateProperty("R4_Volume", Resources.HID_DERIV_VOL, volDRV);
            m_R4_Volume.Writeable = true;
            m_R4_Volume.OnSetProperty += OnSetR4Volume;

            m_R4_Cycles = m_MyDevice.CreateProperty("R4_MixCycles", Resources.HID_DERIV_MIX, enumFlushCycles);
            m_R4_Cycles.Writeable = true;
            m_R4_Cycles.OnSetProperty += OnSetR4Cycles;

            m_R4_Time = m_MyDevice.CreateProperty("R4_ReactionTime", Resources.HID_DERIV_TIME, timeDRV);
            m_R4_Time.Writeable = true;
            m_R4_Time.OnSetProperty += OnSetR4Time;

            m_R4_Vial.Update(1);
            m_R4_Vial.AuditLevel = AuditLevel.Advanced;

            m_R4_Volume.Update(0.0);
            m_R4_Volume.AuditLevel = AuditLevel.Advanced;

            m_R4_Cycles.Update(0);
            m_R4_Cycles.AuditLevel = AuditLevel.Advanced;

            m_R4_Time.Update(0.0);
            m_R4_Time.AuditLevel = AuditLevel.Advanced;


            m_R5_Vial = m_MyDevice.CreateProperty("R5_Position", Resources.HID_DERIV_POS, positionRange);
            m_R5_Vial.Writeable = true;
            m_R5_Vial.OnSetProperty += OnSetR5Vial;
            m_R5_Vial.OnPreflightSetProperty += OnPfSetDerivReagentVial;

            m_R5_Volume = m_MyDevice.CreateProperty("R5_Volume", Resources.HID_DERIV_VOL, volDRV);
            m_R5_Volume.Writeable = true;
            m_R5_Volume.OnSetProperty += OnSetR5Volume;

            m_R5_Cycles = m_MyDevice.CreateProperty("R5_MixCycles", Resources.HID_DERIV_MIX, enumFlushCycles);
            m_R5_Cycles.Writeable = true;
            m_R5_Cycles.OnSetProperty += OnSetR5Cycles;

            m_R5_Time = m_MyDevice.CreateProperty("R5_ReactionTime", Resources.HID_DERIV_TIME, timeDRV);
            m_R5_Time.Writeable = true;
            m_R5_Time.OnSetProperty += OnSetR5Time;
            m_R5_Vial.Update(1);
            m_R5_Vial.AuditLevel = AuditLevel.Advanced;

            m_R5_Volume.Update(0.0);
            m_R5_Volume.AuditLevel = AuditLevel.Advanced;

            m_R5_Cycles.Update(0);
            m_R5_Cycles.AuditLevel = AuditLevel.Advanced;

            m_R5_Time.Update(0.0);
            m_R5_Time.AuditLevel = AuditLevel.Advanced;

            // The preflight begin, end and per-sample events share one CYNERIAPreflightData object
            // through the run context's CustomData, created in OnPfBegin.
            m_MyDevice.OnPreflightBegin += OnPfBegin;
            m_MyDevice.OnPreflightEnd += OnPfEnd;
            m_MyDevice.OnBroadcast += OnBroadcast;

            // Registered on the DDK object rather than on the device, so it runs when a disconnect
            // is preflighted.
            cmDDK.OnPreflightDisconnect += OnPfDisconnect;

            m_MyDevice.OnBatchPreflightSample += OnBatchPfSample;
            return m_MyDevice;
        }

        /// <summary>
        /// Handles the preflight of an Inject step. It copies a Volume parameter into both
        /// preflight volume fields and records that the method injects. If the Blank parameter is
        /// missing or set to 0, blank samples are marked as not injected, and OnBatchPfSample then
        /// skips them.
        /// </summary>
        private void InjectCommandOnOnPreflightCommand(CommandEventArgs args)
        {
            // Relies on OnPfBegin having stored this object earlier in the same preflight.
            var pfData = args.RunContext.CustomData as CYNERIAPreflightData;

            var paramVol =
                args.ParameterValue(m_InjectHandler.InjectCommand.FindParameter("Volume")) as IDoubleParameterValue;
            if (paramVol != null)
            {
                // Both fields take the parameter value. One is the method volume that
                // OnBatchPfSample prefers over sample volumes, and the other is the value
                // CheckVolumes tests.
                pfData.m_PfInjectVolumeFromMethod = paramVol.Value;
                pfData.m_PfVolForChecking = paramVol.Value;
            }

            // Without this flag, OnBatchPfSample would skip every sample of the method.
            pfData.HasInjectCommand = true;

            // A Blank value that is present but null leaves WontInjectBlankRunSamples unchanged.
            var paramBlank = args.ParameterValue(m_InjectHandler.InjectCommand.FindParameter("Blank")) as IIntParameterValue;
            if (paramBlank == null)
            {
                pfData.WontInjectBlankRunSamples = true;
            }
            else if (paramBlank.Value != null)
            {
                if (paramBlank.Value.Value == 0)
                    pfData.WontInjectBlankRunSamples = true;
            }
        }


        /// <summary>
        /// Allows a manual wash to be performed on its own, independently of injections, can be invoked via ECC.
        /// LC200 commands don't allow it to be done while a sample run is going
        /// </summary>
        /// <param name="args"></param>
        private void OnWashCommand(CommandEventArgs args)
        {
            // Refused during an injection, because m_InjectRunning stays set until the polling
            // thread finishes. A failed Flush reply is logged by EvaluateCmd and once more here as
            // a wash error.
            if (m_InjectRunning == false)
            {
                if (!EvaluateCmd(m_MyDriver.Comm.SendCtrl((int) ECmd.Flush)))
                {
                    m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_WASH_COMMAND);
                }
            }
            else
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_NO_WASH);
            }
        }


        /// <summary>
        /// Check if a run is in progress and disallow disconnect if so
        /// </summary>
        /// <param name="args"></param>
        private void OnPfDisconnect(CommandEventArgs args)
        {
            // Only writes an Error-level audit message; this handler does nothing else to stop the
            // disconnect.
            if (m_InjectRunning)
            {
                m_MyDevice.AuditMessage(AuditLevel.Error, Resources.ERR_NO_DISCONNECT);
            }
        }


        /// <summary>
        /// Store PL's various parameter values from command setpoints. 
        /// These are used at the end of the method to calculate the correct timings because 
        /// processing continues as soon as last inject command is detected.
        /// </summary>

        private void OnPfBegin(PreflightEventArgs args)
        {
            // A fresh object for each preflight, so values from an earlier run are not carried
            // into this one.
            var pfData = new CYNERIAPreflightData();

            // Live values are captured only for ready and pre-execution checks. Otherwise the
            // fields keep the new object's defaults, and CheckVolumes returns at once whenever the
            // inject mode field is null.
            if (args.RunContext.IsReadyCheck || args.RunContext.IsPreExecCheck)
            {
                // Get them once here rather than end up hitting the hardware every time we need to get one.
                pfData.m_PfInjectMode = m_InjectMode.Value;
                pfData.m_PfAirGap = m_AirGap.Value;
                pfData.m_PfExcessVol = m_ExcessVolume.Value;
            }

            args.RunContext.CustomData = pfData;
        }


        /// <summary>
        /// The preflight setting handlers only log out-of-range values through PfIsRangeOK and send
        /// nothing to the device.
        /// </summary>
        private void OnPfSetAirGap(SetPropertyEventArgs args)
        {
            var eArgs = args as SetIntPropertyEventArgs;
            if (eArgs.NewValue != null)
            {
                var proposedValue = eArgs.NewValue.Value;
                PfIsRangeOK(args.RunContext, ECmd.AirGap, proposedValue);
            }
        }

        private void OnPfSetExcessVolume(SetPropertyEventArgs args)
        {
            var eArgs = args as SetIntPropertyEventArgs;
            if (eArgs.NewValue != null)
            {
                var proposedValue = eArgs.NewValue.Value;
                PfIsRangeOK(args.RunContext, ECmd.ExcessVolume, proposedValue);
            }
        }

        /// <summary>
        /// Checks a reagent vial position against the current tray through CheckPosition and logs
        /// an Error message if it falls outside.
        /// </summary>
        private void OnPfSetDerivReagentVial(SetPropertyEventArgs args)
        {
            var eArgs = args as SetIntPropertyEventArgs;
            if (eArgs.NewValue != null)
            {
                var proposedValue = eArgs.NewValue.Value;

                if (!CheckPosition(proposedValue))
                    m_MyDevice.AuditMessage(AuditLevel.Error,
                                            Resources.MSG_PARAMETER + " DerivReagentPosition " +
                                            Resources.MSG_OUTRANGE);
            }
        }


        /// <summary>
        /// After the range check, the proposed volume replaces both preflight volume fields, so a
        /// later Inject step is checked against it.
        /// </summary>
        private void OnPfSetVolume(SetPropertyEventArgs args)
        {
            var eArgs = args as SetDoublePropertyEventArgs;
            if (eArgs.NewValue != null)
            {
                var proposedValue = eArgs.NewValue.Value;
                PfIsRangeOK(args.RunContext, ECmd.Volume, proposedValue);

                var pfData = args.RunContext.CustomData as CYNERIAPreflightData;
                pfData.m_PfInjectVolumeFromMethod = proposedValue;
                pfData.m_PfVolForChecking = proposedValue;
            }
        }


        private void OnPfSetPosition(SetPropertyEventArgs args)
        {
            var eArgs = args as SetIntPropertyEventArgs;
            if (eArgs.NewValue != null)
            {
                var proposedValue = eArgs.NewValue.Value;
                PfIsRangeOK(args.RunContext, ECmd.Position, proposedValue);
            }
        }

        /// <summary>
        /// Walks the program steps in order. Property assignments that come before an Inject step
        /// feed that step's CheckVolumes call; assignments after it only affect later Inject steps.
        /// </summary>
        private void OnPfEnd(PreflightEventArgs args)
        {
            var pfData = args.RunContext.CustomData as CYNERIAPreflightData;

            foreach (var step in args.RunContext.ProgramSteps)
            {
                // Command check
                var stepIsCmd = step as ICommandStep;
                // Compares against this device's own Inject command object, so Inject steps for
                // other devices are ignored.
                if (stepIsCmd != null && stepIsCmd.Command == m_InjectHandler.InjectCommand)
                {
                    // An Inject step must sit at retention time 0; otherwise an Abort-level
                    // message is logged.
                    if (step.Retention != new RetentionTime(0))
                    {
                        m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.MSG_INJECT_NOT_AT_0);
                    }

                    // Uses the volume for checking recorded so far, together with the air gap,
                    // excess volume and mode as accumulated up to this step.
                    CheckVolumes(pfData);

                }
                // Each step is also tested as a property assignment, independently of the command
                // test above.
                var stepIsPropMod = step as IPropertyAssignmentStep;
                if (stepIsPropMod != null)
                {
                    // A Volume assignment updates the method volume, which OnBatchPfSample prefers
                    // over each sample's own volume.
                    if (stepIsPropMod.Property == m_InjectHandler.VolumeProperty)
                    {
                        var volVal = stepIsPropMod.Value as IDoublePropertyValue;
                        pfData.m_PfInjectVolumeFromMethod = volVal.Value;
                    }
                    if (stepIsPropMod.Property == m_AirGap)
                    {
                        var airVal = stepIsPropMod.Value as IIntPropertyValue;
                        pfData.m_PfAirGap = airVal.Value;
                    }
                    if (stepIsPropMod.Property == m_ExcessVolume)
                    {
                        var exVal = stepIsPropMod.Value as IIntPropertyValue;
                        pfData.m_PfExcessVol = exVal.Value;
                    }
                    if (stepIsPropMod.Property == m_InjectMode)
                    {
                        var injModeVal = stepIsPropMod.Value as IIntPropertyValue;
                        pfData.m_PfInjectMode = injModeVal.Value;
                    }
                }
            }
        }


        /// <summary>
        /// Per-sample check. It skips every sample of a method that has no Inject step, and blank
        /// samples when blanks are not injected.
        /// </summary>
        private void OnBatchPfSample(SamplePreflightEventArgs args)
        {
            // This event is supposed to be the place where batch-specific preflight occurs rather than the other around sequences / methods.

            var pfData = (args.SamplePreflight.RunContext.CustomData as CYNERIAPreflightData);

            var hasInjectCommand = pfData.HasInjectCommand;

            if (pfData.WontInjectBlankRunSamples && (args.SamplePreflight.SampleType == SampleType.Blank))
            {
                hasInjectCommand = false;
            }

            if (!hasInjectCommand)
                return;

            var sampleNumber = args.SamplePreflight.Number;
            // The sample's own injection volume is the default, and a volume fixed by the method
            // overrides it. For example, a sample volume of 10 with a method volume of 20 is
            // checked as 20.
            pfData.m_PfVolForChecking = args.SamplePreflight.InjectVolume;
            if (pfData.m_PfInjectVolumeFromMethod != null)
            {
                pfData.m_PfVolForChecking = pfData.m_PfInjectVolumeFromMethod.Value;
            }


            // Passing the sample number selects the message form that names the sample.
            CheckVolumes(pfData, sampleNumber);
        }


        /// <summary>
        /// Checks an injection volume against the loop for the recorded inject mode and only logs
        /// errors; nothing is blocked here. With no mode recorded it returns at once, and in
        /// partial-loop mode a missing air gap, excess or volume skips the check.
        /// </summary>
        private void CheckVolumes(CYNERIAPreflightData pfData, int? no = null)
        {
            if (pfData.m_PfInjectMode == null)
                return;

            switch (pfData.m_PfInjectMode)
            {
                case 0:  // Partial Loop
                    if ((pfData.m_PfAirGap != null) && (pfData.m_PfExcessVol != null) && (pfData.m_PfVolForChecking != null))
                    {
                        // Partial loop: air gap plus excess plus volume may not exceed the loop
                        // limit. For example, with loop 100, air gap 5 and excess 10, volume 90
                        // gives 105 and an error, while volume 85 gives exactly 100 and passes.
                        if ((pfData.m_PfAirGap.Value + pfData.m_PfExcessVol.Value + pfData.m_PfVolForChecking.Value) > GetLoopLimit())
                        {
                            if (no.HasValue)
                            {
                                // Both message forms take the loop limit written with one decimal
                                // in invariant culture; this one also takes the sample number.
                                m_MyDevice.AuditMessage(AuditLevel.Error, string.Format(Resources.ERR_LOOP_LIMIT_SMPNO, no.Value.ToString(CultureInfo.InvariantCulture), GetLoopLimit().ToString("0.0", CultureInfo.InvariantCulture)));
                            }
                            else
                            {
                                m_MyDevice.AuditMessage(AuditLevel.Error, string.Format(Resources.ERR_LOOP_LIMIT, GetLoopLimit().ToString("0.0", CultureInfo.InvariantCulture)));
                            }

                        }
                    }

                    break;

                case 1:   // Full Loop
                    // Full loop: the volume must match the loop size. With loop 20, a volume of
                    // 20.04 rounds to 20.0 and passes, while 19.8 is 0.2 away and is reported.
                    if (pfData.m_PfVolForChecking != null)
                    {
                        // Round to only 1 d.p. to avoid problems with floating point precision on the user's behalf
                        if (Math.Abs(Math.Round(pfData.m_PfVolForChecking.Value, 1) - Math.Round(GetLoopLimit(), 1)) > 0.1)
                        {
                            if (no != null)
                            {

                                m_MyDevice.AuditMessage(AuditLevel.Error, string.Format(Resources.ERR_VOLUME_MISMATCH_SMPNO, no.Value.ToString(CultureInfo.InvariantCulture), GetLoopLimit().ToString("0.0", CultureInfo.InvariantCulture)));
                            }
                            else
                            {
                                m_MyDevice.AuditMessage(AuditLevel.Error, string.Format(Resources.ERR_VOLUME_MISMATCH, GetLoopLimit().ToString("0.0", CultureInfo.InvariantCulture)));
                            }
                        }
                    }

                    break;

            }
        }


        /// <summary>
        /// OnBroadcast, checks abort messages from other instruments and aborts a running injection.
        /// </summary>
        /// <param name="args"></param>
        private void OnBroadcast(BroadcastEventArgs args)
        {
            // The four broadcasts are handled alike. An abort is recorded only while an injection
            // runs, so one that arrives while idle cannot end the next injection's polling loop
            // early. Each broadcast is logged at Service level.
            switch (args.Broadcast)
            {
                case Broadcast.AbortError:
                    if (m_InjectRunning)
                        m_AbortRequest = true;
                    m_MyDevice.AuditMessage(AuditLevel.Service, "CYNERIA received AbortError");
                    break;

                case Broadcast.AbortRequested:
                    if (m_InjectRunning)
                        m_AbortRequest = true;
                    m_MyDevice.AuditMessage(AuditLevel.Service, "CYNERIA received AbortRequested");
                    break;

                case Broadcast.BatchStoppedImmediately:
                    if (m_InjectRunning)
                        m_AbortRequest = true;
                    m_MyDevice.AuditMessage(AuditLevel.Service, "CYNERIA received BatchStoppedImmediately");
                    break;

                case Broadcast.InjectCancelled:
                    if (m_InjectRunning)
                        m_AbortRequest = true;
                    m_MyDevice.AuditMessage(AuditLevel.Service, "CYNERIA received InjectCancelled");
                    break;

            }
        }


        /// <summary>
        /// derivitization sub-property set events
        /// </summary>
        /// <param name="args"></param>

        private void OnSetR5Time(SetPropertyEventArgs args)
        {
            // The reagent and setting handlers share one pattern. Each reads the new value and
            // checks it with IsRangeOK, which writes an Error message and stops the send if it is
            // out of range. Otherwise the value goes to SetCmd together with the property, and
            // EvaluateCmd logs any reply other than Ack.
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R5_Time, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R5_Time, at, m_R5_Time));
        }

        private void OnSetR5Cycles(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R5_Cycles, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R5_Cycles, at, m_R5_Cycles));
        }

        /// <summary>
        /// Reagent volume must lie between 1.0 and the driver's syringe size, not just within the
        /// property's 1-250.
        /// </summary>
        private void OnSetR5Volume(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R5_Volume, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R5_Volume, at, m_R5_Volume));
        }

        /// <summary>
        /// The reagent vial must fit the current tray through CheckPosition, so the accepted values
        /// change with the tray in place.
        /// </summary>
        private void OnSetR5Vial(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R5_Vial, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R5_Vial, at, m_R5_Vial));
        }

        private void OnSetR4Time(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R4_Time, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R4_Time, at, m_R4_Time));
        }

        private void OnSetR4Cycles(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R4_Cycles, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R4_Cycles, at, m_R4_Cycles));
        }

        private void OnSetR4Volume(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R4_Volume, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R4_Volume, at, m_R4_Volume));
        }

        private void OnSetR4Vial(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R4_Vial, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R4_Vial, at, m_R4_Vial));
        }

        private void OnSetR3Time(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R3_Time, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R3_Time, at, m_R3_Time));
        }

        private void OnSetR3Cycles(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R3_Cycles, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R3_Cycles, at, m_R3_Cycles));
        }

        private void OnSetR3Volume(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R3_Volume, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R3_Volume, at, m_R3_Volume));
        }

        private void OnSetR3Vial(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R3_Vial, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R3_Vial, at, m_R3_Vial));
        }

        private void OnSetR2Time(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R2_Time, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R2_Time, at, m_R2_Time));
        }

        private void OnSetR2Cycles(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R2_Cycles, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R2_Cycles, at, m_R2_Cycles));
        }

        private void OnSetR2Volume(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R2_Volume, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R2_Volume, at, m_R2_Volume));
        }

        private void OnSetR2Vial(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R2_Vial, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R2_Vial, at, m_R2_Vial));
        }

        private void OnSetR1Time(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R1_Time, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R1_Time, at, m_R1_Time));
        }

        private void OnSetR1Cycles(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R1_Cycles, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R1_Cycles, at, m_R1_Cycles));
        }

        private void OnSetR1Volume(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R1_Volume, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R1_Volume, at, m_R1_Volume));
        }

        private void OnSetR1Vial(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.R1_Vial, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.R1_Vial, at, m_R1_Vial));
        }

        private void OnSetDerivReagentVials(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            // The reagent-vial count is bounded 0-5 by IsRangeOK, matching the five reagent slots.
            if (IsRangeOK(ECmd.ReagentVials, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.ReagentVials, at, m_DerivReagentVials));
        }

        private void OnSetDerivMixMode(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.DerivMixMode, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int)ECmd.DerivMixMode, at, m_DerivMixMode));
        }

        private void OnSetDerivatisation(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            // The Derivatisation value set here is read again by OnInject to choose the analysis
            // time.
            if (IsRangeOK(ECmd.Derivatisation, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.Derivatisation, at, m_Derivatisation));
        }

        //setup syringe sub-property set events

        private void OnSetMixSpeedIn(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.MixSpeedIn, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.MixSpeedIn, at, m_MixSpeedIn));
        }

        private void OnSetMixSpeedOut(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.MixSpeedOut, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.MixSpeedOut, at, m_MixSpeedOut));
        }

        private void OnSetSamplePumpPause(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            // The sample pump pause accepts 0 to 10, matching its property range.
            if (IsRangeOK(ECmd.SamplePumpPause, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.SamplePumpPause, at, m_SamplePumpPause));
        }

        private void OnSetPreInjFlushes(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            // The pre-injection, post-injection and end-run wash counts all accept 0 to 9 under
            // separate ECmd codes.
            if (IsRangeOK(ECmd.PreInjectFlushes, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.PreInjectFlushes, at, m_PreInjFlushes));
        }

        private void OnSetPostInjFlushes(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.PostInjectFlushes, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.PostInjectFlushes, at, m_PostInjFlushes));
        }

        private void OnSetEndRunFlushes(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.EndRunFlushes, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.EndRunFlushes, at, m_EndRunFlushes));
        }

        private void OnSetInjectDelayTime(SetPropertyEventArgs args)
        {
            var at = (args as SetDoublePropertyEventArgs).NewValue.Value;
            // The delay is checked by the double overload of IsRangeOK against 0 to 999.9.
            if (IsRangeOK(ECmd.InjectDelayTime, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.InjectDelayTime, at, m_InjectDelayTime));
        }

        private void OnSetVialVenting(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.VialVenting, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.VialVenting, at, m_VialVenting));
        }

        private void OnSetInjectMode(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            // InjectMode is sent under the FixedLoopMode code; only 0 and 1 are accepted.
            if (IsRangeOK(ECmd.FixedLoopMode, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.FixedLoopMode, at, m_InjectMode));
        }

        private void OnSetNeedleLevel(SetPropertyEventArgs args)
        {
            var eArgs = args as SetIntPropertyEventArgs;
            // Negates the shown percent for the device; for example, 40 becomes -40. This is why
            // IsRangeOK accepts -99 to -1 for NeedleLevel.
            var at = eArgs.NewValue.Value * -1;

            if (IsRangeOK(ECmd.NeedleLevel, at))
            {
                // Demo mode skips the device and shows the positive value directly.
                if (m_MyDriver.m_DemoMode)
                {
                    // demo does not accept this value so go ahead simualate
                    m_NeedleLevel.Update(eArgs.NewValue.Value);
                    return;
                }
                // Sent without the property, so the shown value is updated here, and only on Ack.
                // Any other reply goes to EvaluateCmd and the old value stays.
                var res = m_MyDriver.Comm.SetCmd((int) ECmd.NeedleLevel, at);
                if (res == CYNERIAComm.EResponse.Ack)
                    m_NeedleLevel.Update(eArgs.NewValue.Value);
                else
                    EvaluateCmd(res);
            }
        }

        private void OnSetFlushCycles(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.FlushCycles, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.FlushCycles, at, m_FlushCycles));
        }

        private void OnSetFlushSpeed(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.FlushSpeed, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.FlushSpeed, at, m_FlushSpeed));
        }

        private void OnSetFlushVolume(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.FlushVolume, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.FlushVolume, at, m_FlushVolume));
        }

        private void OnSetSampleSpeed(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.SampleSpeed, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.SampleSpeed, at, m_SampleSpeed));
        }

        private void OnSetAirGap(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.AirGap, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.AirGap, at, m_AirGap));
        }

        private void OnSetExcessVolume(SetPropertyEventArgs args)
        {
            var at = (args as SetIntPropertyEventArgs).NewValue.Value;
            if (IsRangeOK(ECmd.ExcessVolume, at))
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.ExcessVolume, at, m_ExcessVolume));
        }

        /// <summary>
        /// go online all necessary setup is achieved in the driver, just turn it on
        /// </summary>
        internal void OnConnect()
        {
            // Demo mode only resets the position to 1 and the volume to 1.0, then returns. Nothing
            // goes online, no properties are read and the poll timer stays off.
            if (m_MyDriver.m_DemoMode)
            {
                m_InjectHandler.PositionProperty.Update(1); //always reset the position & volume on connect
                m_InjectHandler.VolumeProperty.Update(1.0);
                return;
            }

            // A fresh connection starts with no Naks counted, so failures from before it cannot
            // push it towards the disconnect threshold.
            m_NakCounter = 0;
            if (!EvaluateCmd(m_MyDriver.Comm.SendCtrl((int) ECmd.Online)))
            {
                // On failure the driver is disconnected before the exception is thrown, so the
                // connect attempt ends with the link closed.
                m_MyDriver.ErrorDisconnect(false);
                throw new Exception(Resources.ERR_CONNECT_FAILED);
            }

            // Settings are read before the timer starts, so the timer's queries do not run
            // alongside the initial reads.
            InitProperties();
            m_PollTimer.Enabled = true;
        }

        /// <summary>
        /// go offline, a call to rescan, is rejected by the driver if the pump is left online
        /// this makes for a smoother transition between hardware setups
        /// </summary>
        internal void OnDisconnect()
        {
            // The timer is stopped first so that no poll is sent after Offline. The reply to
            // Offline is not evaluated.
            m_PollTimer.Enabled = false;
            m_MyDriver.Comm.SendCtrl((int) ECmd.Offline);
        }


        /// <summary>
        /// allow the user to write commands directly to the device, results are not evaluated!
        /// </summary>
        /// <param name="args"></param>
        private void OnSetManualCommand(SetPropertyEventArgs args)
        {
            var value = (args as SetStringPropertyEventArgs).NewValue;

            // The reply text is logged at Normal level. It is not parsed or passed to EvaluateCmd,
            // so Naks here do not count towards a disconnect.
            var resp = m_MyDriver.Comm.SendCmd(value);
            m_MyDevice.AuditMessage(AuditLevel.Normal, resp);
        }


        /// <summary>
        /// set vial position
        /// </summary>
        /// <param name="args"></param>
        private void OnSetPosition(SetPropertyEventArgs args)
        {
            var eArgs = args as SetIntPropertyEventArgs;
            var at = eArgs.NewValue.Value;
            // A position within the current tray's range is taken directly in demo mode, and
            // otherwise stored only after the device acknowledges it. An out-of-range value sets
            // m_Position to 0, which CheckPosition rejects on the listed tray types, so a later
            // OnInject without its own position aborts.
            if (IsRangeOK(ECmd.Position, at))
            {
                if (m_MyDriver.m_DemoMode)
                {
                    // demo does not accept this value so go ahead simualate
                    m_Position = eArgs.NewValue.Value;
                    m_InjectHandler.PositionProperty.Update(m_Position);
                    return;
                }
                var res = m_MyDriver.Comm.SetCmd((int) ECmd.Position, at);
                if (res == CYNERIAComm.EResponse.Ack)
                {
                    m_Position = eArgs.NewValue.Value;
                    m_InjectHandler.PositionProperty.Update(m_Position);
                }
                else
                    EvaluateCmd(res);
            }
            else
                m_Position = 0;
        }


        /// <summary>
        /// set injection volume
        /// </summary>
        /// <param name="args"></param>
        private void OnSetVolume(SetPropertyEventArgs args)
        {
            var eArgs = args as SetDoublePropertyEventArgs;
            var at = eArgs.NewValue.Value;
            // The volume range is 0.1 to the loop size. As with position, the value is stored and
            // shown only after an Ack, except in demo mode.
            if (IsRangeOK(ECmd.Volume, at))
            {
                if (m_MyDriver.m_DemoMode)
                {
                    // demo does not accept this value so go ahead simualate
                    m_Volume = eArgs.NewValue.Value;
                    m_InjectHandler.VolumeProperty.Update(m_Volume);
                    return;
                }
                var res = m_MyDriver.Comm.SetCmd((int) ECmd.Volume, at);
                if (res == CYNERIAComm.EResponse.Ack)
                {
                    m_Volume = eArgs.NewValue.Value;
                    m_InjectHandler.VolumeProperty.Update(m_Volume);
                }
                else
                    EvaluateCmd(res);
            }
        }


        /// <summary>
        /// inject
        /// </summary>
        /// <param name="args"></param>
        private void OnInject(CommandEventArgs args)
        {
            // Set first, so broadcasts arriving during parameter setup can already request an
            // abort, and Wash is refused from this point.
            m_InjectRunning = true;

            // Sends an analysis time of 1.0 when derivatization is on and at least one reagent
            // vial is set, otherwise 0.1. The reply is logged but does not stop the injection.
            if (m_Derivatisation.Value != null && m_Derivatisation.Value.Value != 0 &&
                m_DerivReagentVials.Value != null && m_DerivReagentVials.Value.Value != 0)
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.AnalysisTime, 1.0));
            else
                EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.AnalysisTime, 0.1));

            // The Volume and Position parameters of the Inject command are each applied only if
            // present, non-null, in range and acknowledged; otherwise the last acknowledged value
            // is used.
            var paramVol =
                args.ParameterValue(m_InjectHandler.InjectCommand.FindParameter("Volume")) as IDoubleParameterValue;
            if (paramVol != null)
            {
                if (paramVol.Value != null)
                    if (IsRangeOK(ECmd.Volume, paramVol.Value.Value))
                        if (EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.Volume, paramVol.Value.Value)))
                        {
                            // This path has no demo-mode branch; the value is stored only when
                            // EvaluateCmd sees an Ack.
                            m_Volume = paramVol.Value.Value;
                            m_InjectHandler.VolumeProperty.Update(m_Volume);
                        }
            }

            var paramPos =
                args.ParameterValue(m_InjectHandler.InjectCommand.FindParameter("Position")) as IIntParameterValue;
            if (paramPos != null)
            {
                if (paramPos.Value != null)
                    if (IsRangeOK(ECmd.Position, paramPos.Value.Value))
                        if (EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.Position, paramPos.Value.Value)))
                        {
                            m_Position = paramPos.Value.Value;
                            m_InjectHandler.PositionProperty.Update(m_Position);
                        }
            }

            // Rechecks the position that will be used against the current tray. An invalid one
            // aborts before Start and clears the running flag.
            if (!CheckPosition(m_Position))
            {
                m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.MSG_INJECT_INVALID);
                m_InjectRunning = false;
                return;
            }

            // The message shows the volume and position in effect after the parameters were
            // applied, formatted in invariant culture.
            m_MyDevice.AuditMessage(AuditLevel.Message,
                                    Resources.MSG_INJECTING + " " + m_Volume.ToString(CultureInfo.InvariantCulture) +
                                    " " + Resources.MSG_UNIT_UL + " " + Resources.MSG_FROM_POS + " " +
                                    m_Position.ToString(CultureInfo.InvariantCulture));

            // Demo mode simulates an 8 s injection on the calling thread, then reports either
            // completion or a pending abort.
            if (m_MyDriver.m_DemoMode)
            {
                System.Threading.Thread.Sleep(8000);

                // An abort broadcast during the 8 s sleep is seen here, because m_InjectRunning
                // was already true when it arrived.
                if (!m_AbortRequest)
                {
                    m_MyDevice.AuditMessage(AuditLevel.Message, Resources.MSG_INJECT_DONE);
                    m_InjectHandler.NotifyInjectResponse();
                }
                else
                {
                    m_AbortRequest = false;
                    m_MyDevice.AuditMessage(AuditLevel.Message, Resources.MSG_INJECT_ABORTED);
                }

                m_InjectRunning = false;
                return;
            }

            // When Start is acknowledged, the polling thread takes over the result and clears
            // m_InjectRunning itself, and this handler returns at once. If Start fails, the flag
            // is cleared here and the host is not notified.
            if (EvaluateCmd(m_MyDriver.Comm.SendCtrl((int) ECmd.Start)))
            {
                var pollThread = new System.Threading.Thread(PollInjectResponseThread)
                                 {
                                     Name = "PollInjectResponseThread"
                                 };
                pollThread.Start();

                System.Threading.Thread.Sleep(0);
            }
            else
                m_InjectRunning = false;
        }


        /// <summary>
        /// use the generic error checking logic to provide audit messages in dAcq and to follow the LC200 inject sequence
        /// </summary>
        /// <param name="res"></param>
        /// <returns>true if response is expected</returns>
        private bool EvaluateCmd(CYNERIAComm.EResponse res)
        {
            // Returns true only for Ack. Every other reply gets a message, and replies not listed
            // below fall back to the unknown-error text.
            var statusMsg = Resources.ERR_UNKNOWN;
            switch (res)
            {
                case CYNERIAComm.EResponse.Ack:
                    // An Ack clears the Nak count, so only Naks since the last Ack count towards a
                    // disconnect.
                    m_NakCounter = 0;
                    return true;

                case CYNERIAComm.EResponse.Busy:
                    statusMsg = Resources.ERR_DEVICE_BUSY;
                    break;

                case CYNERIAComm.EResponse.OutRange:
                    statusMsg = Resources.ERR_OUTRANGE;
                    break;

                case CYNERIAComm.EResponse.Offline:
                    statusMsg = Resources.ERR_DEVICE_OFFLINE;
                    break;

                case CYNERIAComm.EResponse.Rejected:
                    statusMsg = Resources.ERR_CMD_REJECTED;
                    break;

                case CYNERIAComm.EResponse.Nak:
                    // The first three Naks are logged, and the fourth aborts, disconnects the
                    // driver and resets the count. Other replies neither raise nor reset the
                    // count, so Nak, Busy, Nak leaves it at 2.
                    m_NakCounter++;
                    statusMsg = Resources.ERR_NO_ACK;
                    if (m_NakCounter > 3)
                    {
                        // The disconnect path skips the two Service messages below and returns
                        // false straight away.
                        m_MyDevice.AuditMessage(AuditLevel.Abort, Resources.ERR_COM_DISCONNECT);
                        m_MyDriver.ErrorDisconnect(true);
                        m_NakCounter = 0;
                        return false;
                    }
                    break;
            }

            // Two Service-level entries are written: the reason, and the raw last command sent
            // over Comm.
            m_MyDevice.AuditMessage(AuditLevel.Service, Resources.ERR_COMMAND + " " + statusMsg);
            m_MyDevice.AuditMessage(AuditLevel.Service, "command: " + m_MyDriver.Comm.LastCommand);
            return false;
        }

        /// <summary>
        /// check that the incoming value is within range
        /// </summary>
        /// <param name="cmd">command enum</param>
        /// <param name="value">value contained in command</param>
        /// <returns></returns>
        private bool IsRangeOK(ECmd cmd, int value)
        {
            // The bounds mirror the ranges set up in Create, with two exceptions: NeedleLevel is
            // checked in its negated device form, and positions are checked per tray through
            // CheckPosition.
            var ok = false;
            var nam = "unknown";

            switch (cmd)
            {
                case ECmd.ExcessVolume:
                    nam = " ExcessVolume ";
                    if (value <= 100 && value >= 0)
                        ok = true;
                    break;

                case ECmd.AirGap:
                    nam = " AirGap ";
                    if (value <= 99 && value >= 1)
                        ok = true;
                    break;

                case ECmd.FlushVolume:
                    nam = " FlushVolume ";
                    if (value <= 2500 && value >= 100)
                        ok = true;
                    break;

                case ECmd.SampleSpeed:
                    nam = " SampleSpeed ";
                    if (value <= +3 && value >= -1)
                        ok = true;
                    break;

                case ECmd.FlushSpeed:
                    nam = " FlushSpeed ";
                    if (value <= 5 && value >= 1)
                        ok = true;
                    break;

                case ECmd.MixSpeedIn:
                    nam = " MixSpeedIn ";
                    if (value <= +5 && value >= 1)
                        ok = true;
                    break;

                case ECmd.MixSpeedOut:
                    nam = " MixSpeedOut ";
                    if (value <= +5 && value >= 1)
                        ok = true;
                    break;

                case ECmd.SamplePumpPause:
                    nam = " SamplePumpPause ";
                    if (value <= 10 && value >= 0)
                        ok = true;
                    break;

                case ECmd.FlushCycles:
                    nam = " FlushCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;

                case ECmd.PreInjectFlushes:
                    nam = " PreInjWashCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;

                case ECmd.PostInjectFlushes:
                    nam = " PostInjWashCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;

                case ECmd.EndRunFlushes:
                    nam = " EndRunWashCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;

                case ECmd.NeedleLevel:
                    nam = " NeedleLevel ";
                    if (value <= -1 && value >= -99)
                        ok = true;
                    break;

                case ECmd.FixedLoopMode:
                    nam = " FixedLoopMode ";
                    if (value <= 1 && value >= 0)
                        ok = true;
                    break;

                case ECmd.VialVenting:
                    nam = " VialVenting ";
                    if (value <= 1 && value >= 0)
                        ok = true;
                    break;

                case ECmd.Position:
                    nam = " Position ";
                    // Position validity depends on the tray currently reported, so the same value
                    // can pass on one tray and fail on another.
                    ok = CheckPosition(value);
                    break;

                case ECmd.Derivatisation:
                    nam = " Derivatisation ";
                    if (value <= 1 && value >= 0)
                        ok = true;
                    break;

                case ECmd.DerivMixMode:
                    nam = " DerivMixMode ";
                    if (value <= 1 && value >= 0)
                        ok = true;
                    break;

                case ECmd.ReagentVials:
                    nam = " ReagentVials ";
                    if (value <= 5 && value >= 0)
                        ok = true;
                    break;

                case ECmd.R1_Vial:
                case ECmd.R2_Vial:
                case ECmd.R3_Vial:
                case ECmd.R4_Vial:
                case ECmd.R5_Vial:
                    nam = " DerivReagentPosition ";
                    ok = CheckPosition(value);
                    break;

                case ECmd.R1_Cycles:
                case ECmd.R2_Cycles:
                case ECmd.R3_Cycles:
                case ECmd.R4_Cycles:
                case ECmd.R5_Cycles:
                    nam = " DerivMixCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;
            }

            // A command with no case keeps ok false and is reported under the name unknown.
            if (ok)
                return true;

            m_MyDevice.AuditMessage(AuditLevel.Error,
                                    Resources.MSG_PARAMETER + nam + Resources.MSG_OUTRANGE);
            return false;
        }

        /// <summary>
        /// check that the incoming value for double range parameters is within range
        /// </summary>
        /// <param name="cmd">command enum</param>
        /// <param name="value">value contained in command</param>
        /// <returns></returns>
        private bool IsRangeOK(ECmd cmd, double value)
        {
            // Bounds for double values: injection volume from 0.1 to the loop size, reagent
            // volumes from 1.0 to the syringe size, and delay and reaction times from 0 to 999.9.
            // Any command not bounded here is reported with an empty name and rejected.
            var ok = false;
            var nam = "";

            switch (cmd)
            {
                case ECmd.InjectDelayTime:
                    nam = " InjectDelay ";
                    if (value <= 999.9 && value >= 0.0)
                        ok = true;
                    break;

                case ECmd.Volume:
                    nam = " Volume ";
                    // With a loop size of 20, values of 0.1 and 20 pass, while 0.05 and 20.5 are
                    // rejected.
                    if (value >= 0.1 && value <= m_MyDriver.m_LoopSize)
                        ok = true;
                    break;

                case ECmd.R1_Volume:
                case ECmd.R2_Volume:
                case ECmd.R3_Volume:
                case ECmd.R4_Volume:
                case ECmd.R5_Volume:
                    nam = " DerivReagentVolume ";
                    // The reagent volume is bounded by the syringe size; for example, a size of
                    // 250 accepts 1.0 to 250.
                    if (value >= 1.0 && value <= m_MyDriver.m_SyringeSize)
                        ok = true;
                    break;

                case ECmd.R1_Time:
                case ECmd.R2_Time:
                case ECmd.R3_Time:
                case ECmd.R4_Time:
                case ECmd.R5_Time:
                    nam = " DerivReactionTime ";
                    if (value <= 999.9 && value >= 0.0)
                        ok = true;
                    break;

                case ECmd.R1_Cycles:
                    break;

                case ECmd.R2_Vial:
                    break;

                case ECmd.R2_Cycles:
                    break;

                case ECmd.R3_Vial:
                    break;

                case ECmd.R3_Cycles:
                    break;

                case ECmd.R4_Vial:
                    break;

                case ECmd.R4_Cycles:
                    break;

                case ECmd.R5_Vial:
                    break;

                case ECmd.R5_Cycles:
                    break;
            }

            if (ok)
                return true;

            m_MyDevice.AuditMessage(AuditLevel.Error,
                                    Resources.MSG_PARAMETER + nam + Resources.MSG_OUTRANGE);
            return false;
        }


        /// <summary>
        /// Preflight counterpart of the integer IsRangeOK with the same bounds. It returns nothing:
        /// an out-of-range value only produces an Error audit message during preflight.
        /// </summary>
        private void PfIsRangeOK(IRunContext runContext, ECmd cmd, int value)
        {
            var ok = false;
            var nam = "unknown";

            switch (cmd)
            {
                case ECmd.ExcessVolume:
                    nam = " ExcessVolume ";
                    if (value <= 100 && value >= 0)
                        ok = true;
                    break;

                case ECmd.AirGap:
                    nam = " AirGap ";
                    if (value <= 99 && value >= 1)
                        ok = true;
                    break;

                case ECmd.FlushVolume:
                    nam = " FlushVolume ";
                    if (value <= 2500 && value >= 100)
                        ok = true;
                    break;

                case ECmd.SampleSpeed:
                    nam = " SampleSpeed ";
                    if (value <= +3 && value >= -1)
                        ok = true;
                    break;

                case ECmd.FlushSpeed:
                    nam = " FlushSpeed ";
                    if (value <= 5 && value >= 1)
                        ok = true;
                    break;

                case ECmd.MixSpeedIn:
                    nam = " MixSpeedIn ";
                    if (value <= +5 && value >= 1)
                        ok = true;
                    break;

                case ECmd.MixSpeedOut:
                    nam = " MixSpeedOut ";
                    if (value <= +5 && value >= 1)
                        ok = true;
                    break;

                case ECmd.SamplePumpPause:
                    nam = " SamplePumpPause ";
                    if (value <= 10 && value >= 0)
                        ok = true;
                    break;

                case ECmd.FlushCycles:
                    nam = " FlushCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;

                case ECmd.PreInjectFlushes:
                    nam = " PreInjWashCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;

                case ECmd.PostInjectFlushes:
                    nam = " PostInjWashCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;

                case ECmd.EndRunFlushes:
                    nam = " EndRunWashCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;

                case ECmd.NeedleLevel:
                    nam = " NeedleLevel ";
                    if (value <= -1 && value >= -99)
                        ok = true;
                    break;

                case ECmd.FixedLoopMode:
                    nam = " FixedLoopMode ";
                    if (value <= 1 && value >= 0)
                        ok = true;
                    break;

                case ECmd.VialVenting:
                    nam = " VialVenting ";
                    if (value <= 1 && value >= 0)
                        ok = true;
                    break;

                case ECmd.Position:
                    nam = " Position ";
                    ok = CheckPosition(value);
                    break;

                case ECmd.Derivatisation:
                    nam = " Derivatisation ";
                    if (value <= 1 && value >= 0)
                        ok = true;
                    break;

                case ECmd.DerivMixMode:
                    nam = " DerivMixMode ";
                    if (value <= 1 && value >= 0)
                        ok = true;
                    break;

                case ECmd.ReagentVials:
                    nam = " ReagentVials ";
                    if (value <= 5 && value >= 0)
                        ok = true;
                    break;

                case ECmd.R1_Vial:
                case ECmd.R2_Vial:
                case ECmd.R3_Vial:
                case ECmd.R4_Vial:
                case ECmd.R5_Vial:
                    nam = " DerivReagentPosition ";
                    ok = CheckPosition(value);
                    break;

                case ECmd.R1_Cycles:
                case ECmd.R2_Cycles:
                case ECmd.R3_Cycles:
                case ECmd.R4_Cycles:
                case ECmd.R5_Cycles:
                    nam = " DerivMixCycles ";
                    if (value <= 9 && value >= 0)
                        ok = true;
                    break;
            }

            if (!ok)
                m_MyDevice.AuditMessage(AuditLevel.Error,
                                        Resources.MSG_PARAMETER + nam + Resources.MSG_OUTRANGE);
        }

        /// <summary>
        /// check that the incoming value for double range parameters is within range
        /// </summary>
        /// <param name="cmd">command enum</param>
        /// <param name="value">value contained in command</param>
        /// <returns></returns>
        private void PfIsRangeOK(IRunContext runContext, ECmd cmd, double value)
        {
            // Preflight counterpart of the double IsRangeOK with the same bounds; an out-of-range
            // value is only logged.
            var ok = false;
            var nam = "";

            switch (cmd)
            {
                case ECmd.InjectDelayTime:
                    nam = " InjectDelay ";
                    if (value <= 999.9 && value >= 0.0)
                        ok = true;
                    break;

                case ECmd.Volume:
                    nam = " Volume ";
                    if (value >= 0.1 && value <= m_MyDriver.m_LoopSize)
                        ok = true;
                    break;

                case ECmd.R1_Volume:
                case ECmd.R2_Volume:
                case ECmd.R3_Volume:
                case ECmd.R4_Volume:
                case ECmd.R5_Volume:
                    nam = " DerivReagentVolume ";
                    if (value >= 1.0 && value <= m_MyDriver.m_SyringeSize)
                        ok = true;
                    break;

                case ECmd.R1_Time:
                case ECmd.R2_Time:
                case ECmd.R3_Time:
                case ECmd.R4_Time:
                case ECmd.R5_Time:
                    nam = " DerivReactionTime ";
                    if (value <= 999.9 && value >= 0.0)
                        ok = true;
                    break;

                case ECmd.R1_Cycles:
                    break;

                case ECmd.R2_Vial:
                    break;

                case ECmd.R2_Cycles:
                    break;

                case ECmd.R3_Vial:
                    break;

                case ECmd.R3_Cycles:
                    break;

                case ECmd.R4_Vial:
                    break;

                case ECmd.R4_Cycles:
                    break;

                case ECmd.R5_Vial:
                    break;

                case ECmd.R5_Cycles:
                    break;
            }

            if (!ok)
                m_MyDevice.AuditMessage(AuditLevel.Error,
                                        Resources.MSG_PARAMETER + nam + Resources.MSG_OUTRANGE);
        }

        /// <summary>
        /// sample trays are structured differently, see inject command handler mod
        /// </summary>
        /// <param name="value">position</param>
        /// <returns>true if OK</returns>
        private bool CheckPosition(int value)
        {
            // In demo mode ok starts true, and no case sets it back to false, so every position
            // passes.
            var ok = false;
            if (m_MyDriver.m_DemoMode)
                ok = true;

            // Each listed tray bounds positions from 1 to its count; for example, position 90
            // passes on the 100-vial tray but fails on the 85-vial tray. Tray codes with no case,
            // including NoTray, DoubleMT, Twister and a null value, accept any position.
            switch (m_ActualTray.Value)
            {
                case (int) ETray.Vials_25:
                    if (value >= 1 && value <= 25)
                        ok = true;
                    break;

                case (int) ETray.Vials_100:
                    if (value >= 1 && value <= 100)
                        ok = true;
                    break;

                case (int) ETray.Vials_225:
                    if (value >= 1 && value <= 225)
                        ok = true;
                    break;

                case (int) ETray.Vials_85:
                    if (value >= 1 && value <= 85)
                        ok = true;
                    break;

                case (int) ETray.Vials_205:
                    if (value >= 1 && value <= 205)
                        ok = true;
                    break;

                case (int) ETray.MicroPlate:
                case (int) ETray.Vials_96:
                    if (value >= 1 && value <= 96)
                        ok = true;
                    break;

                case (int) ETray.Diluant:
                    if (value >= 1 && value <= 81)
                        ok = true;
                    break;

                case (int) ETray.Microtiter:
                    if (value >= 1 && value <= 120)
                        ok = true;
                    break;

                case (int) ETray.Peltier:
                    if (value >= 1 && value <= 100)
                        ok = true;
                    break;

                default:
                    ok = true;
                    break;
            }

            return ok;
        }


        /// <summary>
        /// Loop limit used for partial loop mode, but does not apply to fixed loop mode.
        /// </summary>
        private double GetLoopLimit()
        {
            // CheckVolumes uses this value in both modes: as the ceiling in partial-loop mode and
            // as the required volume in full-loop mode.
            return m_MyDriver.m_LoopSize;
        }

        /// <summary>
        /// initialize the instrument and all of its properties
        /// </summary>
        private void InitProperties()
        {
            // Each read is evaluated on its own, so a failing reply is logged and the sequence
            // carries on. Four Naks with no Ack between them make EvaluateCmd disconnect partway
            // through.
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.ExcessVolume, m_ExcessVolume));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.AirGap, m_AirGap));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.SampleSpeed, m_SampleSpeed));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.FlushVolume, m_FlushVolume));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.FlushSpeed, m_FlushSpeed));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.FlushCycles, m_FlushCycles));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.PreInjectFlushes, m_PreInjFlushes));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.PostInjectFlushes, m_PostInjFlushes));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.EndRunFlushes, m_EndRunFlushes));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.NeedleLevel, m_NeedleLevel));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.FixedLoopMode, m_InjectMode));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.VialVenting, m_VialVenting));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.InjectDelayTime, m_InjectDelayTime));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.SamplePumpPause, m_SamplePumpPause));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.MixSpeedIn, m_MixSpeedIn));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.MixSpeedOut, m_MixSpeedOut));

            // Status and tray are read before position and volume, so m_ActualTray is current
            // before any later position check.
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.Status, m_Status));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.ActualTray, m_ActualTray));

            // Position and volume are read into plain fields and then pushed into the inject
            // handler properties by hand.
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.Position, ref m_Position));
            m_InjectHandler.PositionProperty.Update(m_Position);

            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.Volume, ref m_Volume));
            m_InjectHandler.VolumeProperty.Update(m_Volume);

            // Here Ready depends only on Status; the timer's later polls also require a tray.
            if (m_Status.Value == (int) EStatus.Ready)
                m_Ready.Update((int) EState.Ready);
            else
                m_Ready.Update((int) EState.NotReady);


            // Loads per inject is set to 1 on every connect.
            EvaluateCmd(m_MyDriver.Comm.SetCmd((int) ECmd.LoadsPerInject, 1));
            // Flips the sign of the needle level held after the read above, matching the negation
            // in OnSetNeedleLevel; for example, -40 is shown as 40.
            m_NeedleLevel.Update(m_NeedleLevel.Value.Value * -1);


            // The derivatization settings are read last, after the needle level has been adjusted.
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.Derivatisation, m_Derivatisation));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int)ECmd.DerivMixMode, m_DerivMixMode));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.ReagentVials, m_DerivReagentVials));

            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R1_Vial, m_R1_Vial));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R1_Volume, m_R1_Volume));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R1_Cycles, m_R1_Cycles));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R1_Time, m_R1_Time));

            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R2_Vial, m_R2_Vial));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R2_Volume, m_R2_Volume));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R2_Cycles, m_R2_Cycles));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R2_Time, m_R2_Time));

            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R3_Vial, m_R3_Vial));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R3_Volume, m_R3_Volume));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R3_Cycles, m_R3_Cycles));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R3_Time, m_R3_Time));

            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R4_Vial, m_R4_Vial));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R4_Volume, m_R4_Volume));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R4_Cycles, m_R4_Cycles));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R4_Time, m_R4_Time));

            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R5_Vial, m_R5_Vial));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R5_Volume, m_R5_Volume));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R5_Cycles, m_R5_Cycles));
            EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.R5_Time, m_R5_Time));
        }

        /// <summary>
        /// query the status and tray type of the instrument
        /// </summary>
        private void OnPollProperties(Object source, ElapsedEventArgs e)
        {
            // Runs every second on a timer thread. Queries are skipped once Comm is gone, but
            // Ready is still worked out from the last known values.
            if (m_MyDriver.Comm != null)
            {
                // A failed query is only logged by EvaluateCmd; the next tick tries again.
                EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.Status, m_Status));
                EvaluateCmd(m_MyDriver.Comm.GetCmd((int) ECmd.ActualTray, m_ActualTray));
            }

            // Ready needs both Status Ready and a tray present. For example, Status Ready with
            // NoTray reports NotReady.
            if (m_Status.Value == (int) EStatus.Ready && m_ActualTray.Value != (int) ETray.NoTray)
                m_Ready.Update((int) EState.Ready);
            else
                m_Ready.Update((int) EState.NotReady);
        }
    }
}
