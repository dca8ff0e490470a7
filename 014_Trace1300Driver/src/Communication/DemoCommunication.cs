/*
 * Stands in for the GC link in demo mode by answering driver commands from memory instead of
 * hardware. Send dispatches each command to a handler, and most handlers queue a reply byte array
 * that the following Receive dequeues in FIFO order. Parameter reads and writes go through a
 * ParameterCache. Some parameter IDs are hooked to handlers that compute status, elapsed or
 * remaining time, GC state and acquisition flags from the run clock. A one-shot timer drives a
 * state machine (StandBy, PrepRun, Ready, Run, Cool, NotReady) together with key-press, start and
 * stop commands. Acquisition samples are read from a DemoFile paced against the run start time,
 * and the file and timer are released by Dispose.
 */
using System;
using System.Collections.Generic;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.Communication
{
    /// <summary>
    /// This class provides the interface to communicate with the installed modules of a GC.
    /// </summary>
    internal class DemoCommunication : ICommunicationLayer, IDisposable
    {
        #region Private enums

        private enum EventType
        {
            Timer,
            PrepRun,
            Start,
            Stop
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Extra time added to the program runtime for the Run timer, so Run lasts the program
        /// length plus 2 s before switching to Cool.
        /// </summary>
        private const int m_PgmRunTimeOffsetInMs = 2000;
        private readonly Driver m_Driver;
        /// <summary>
        /// Replies are queued by Send handlers and consumed in order by Receive, so each Send that
        /// queues a reply must be followed by one Receive.
        /// </summary>
        private readonly Queue<byte[]> m_ReceiveQueue = new Queue<byte[]>();
        private readonly ParameterCache m_Parameters = new ParameterCache();
        private System.Timers.Timer m_Timer;
        private DemoFile m_DemoFile;
        private int m_PgmRunTimeInMs;
        /// <summary>
        /// DateTime.MaxValue marks "no run clock": elapsed time then comes out negative and
        /// HandleGetAcqFlags reports 0.
        /// </summary>
        private DateTime m_TimeStartRun = DateTime.MaxValue;
        private GCState m_CurrentState = GCState.StandBy;

        #endregion

        #region Constructor

        internal DemoCommunication(Driver driver)
        {
            // Opens the demo file, then lets every installed module seed the parameter cache. It
            // then registers handlers for parameter IDs whose values are computed at read time.
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }

            m_Driver = driver;
            m_DemoFile = new DemoFile(m_Driver.DemoFilePath);
            m_DemoFile.InitDemoAcquisition();

            foreach (ITrace1300Module module in m_Driver.GcMain.Modules)
            {
                module.PopulateParameterCacheforDemoMode(m_Parameters);
            }

            m_Parameters.AddGetParameterHander(GroupID.Main, ParamID.FID_SerialNumber, HandleGetMainStatusBytes);
            m_Parameters.AddGetParameterHander(GroupID.Main, ParamID.FID_Gas2_FlowOn, HandleGetMainStatusBytes);
            m_Parameters.AddGetParameterHander(GroupID.Main, ParamID.FID_Gas1_FlowSet, HandleGetElapsedTime);
            m_Parameters.AddGetParameterHander(GroupID.Main, ParamID.FID_Gas1_FL_SETP_LIM, HandleGetRemainingTime);
            m_Parameters.AddGetParameterHander(GroupID.Main, ParamID.Main_GCState, HandleGetGcState);
            m_Parameters.AddGetParameterHander(GroupID.Main, ParamID.FPD_ACT_CELL_TEMP_OFS_LIM, HandleGetAcqFlags);

            m_Timer = new System.Timers.Timer();
            // The timer is one-shot and starts disabled, so it fires only after SetCurrentState
            // arms it, and at most once per arming.
            m_Timer.Enabled = false;
            m_Timer.AutoReset = false;
            m_Timer.Elapsed += OnTimerElapsed;
        }

        #endregion

        #region ICommunicationLayer Members

        public bool IsConnected { get { return true; } }

        public TimeSpan ReceiveTimeout { get; set; }

        public void Open()
        {
        }

        public void Close()
        {
        }

        public ErrorID InstError
        {
            get { return ErrorID.None; }
        }

        public ReceiveStatus Receive(CommandID cmd1, byte cmd2, out byte[] data)
        {
            // With nothing queued, the caller gets ten zero bytes instead of blocking or failing.
            data = m_ReceiveQueue.Count > 0 ? m_ReceiveQueue.Dequeue() : new byte[10];
            return ReceiveStatus.Acknowledge;
        }

        public ReceiveStatus Receive_MissingHeaderWorkaround(CommandID cmd1, byte cmd2, out byte[] data)
        {
            return Receive(cmd1, cmd2, out data);
        }

        /// <summary>
        /// Commands not listed in the switch return true without queuing a reply.
        /// </summary>
        public bool Send(CommandID cmd1, byte cmd2, params byte[] data)
        {
            bool ok = true;

            switch (cmd1)
            {
                case CommandID.StartAcquisition:
                    HandleStartAcquisitionCommand();
                    break;

                case CommandID.StartRun:
                    HandleStartRunCommand();
                    break;

                case CommandID.StopAcquisition:
                    HandleStopAcquisitioncommand();
                    break;

                case CommandID.StopRun:
                    HandleStopRunCommand();
                    break;

                case CommandID.SendKeyPress:
                    {
                        // Only key code 95 starts preparation. Other key presses are accepted and
                        // ignored.
                        if (cmd2 == 95)
                        {
                            HandlePrepRunCommand();
                        }

                        break;
                    }

                case CommandID.GetData:
                    HandleGetDataCommand(cmd2);
                    break;

                case CommandID.GetDataChannelDefinitions:
                    HandleGetDataChannelDefinitionsCommand();
                    break;

                case CommandID.GetMethodGroups:
                case CommandID.GetParamGroups:
                    ok = HandleGetGroupsCommand(cmd2, data);
                    break;

                case CommandID.SendMethodGroups:
                case CommandID.SendParamGroups:
                    ok = HandleSendGroupsCommand(cmd2, data);
                    break;

                case CommandID.GetSampleRates:
                    ok = HandleGetSampleRatesCommand(cmd2);
                    break;
            }

            return ok;
        }

        #endregion

        #region Command handling

        private bool HandleGetSampleRatesCommand(byte cmd2)
        {
            // cmd2 selects a channel pair: 0 gives channels 1 and 2, and 1 gives channels 3 and 4.
            // Each rate is written big-endian at offset 0 or 2. A channel absent from the demo
            // file leaves its slot zero, and the last two bytes stay zero. Any other cmd2 queues
            // nothing and returns false.
            if (cmd2 == 0 || cmd2 == 1)
            {
                byte[] buffer = new byte[6];
                byte ch1 = (byte)(cmd2 * 2 + 1);

                if (m_DemoFile.Channels.Contains(ch1))
                {
                    BigEndianBitConverter.PutInt16(m_DemoFile.GetAcqRate(ch1), buffer, 0);
                }

                byte ch2 = (byte)(ch1 + 1);

                if (m_DemoFile.Channels.Contains(ch2))
                {
                    BigEndianBitConverter.PutInt16(m_DemoFile.GetAcqRate(ch2), buffer, 2);
                }
                m_ReceiveQueue.Enqueue(buffer);
                return true;
            }
            return false;
        }


        private bool HandleGetGroupsCommand(byte cmd2, byte[] data)
        {
            byte[] resultData;
            // The cache builds the reply for the requested groups, and only a successful lookup
            // queues it.
            bool ok = m_Parameters.OnGetGroups(cmd2, data, out resultData);

            if (ok)
            {
                m_ReceiveQueue.Enqueue(resultData);
            }
            return ok;
        }

        private bool HandleSendGroupsCommand(byte cmd2, byte[] data)
        {
            byte[] resultData;
            bool ok = m_Parameters.OnSendGroups(cmd2, data, out resultData);

            if (ok)
            {
                m_ReceiveQueue.Enqueue(resultData);
            }

            // Any group write, successful or not, makes the GC NotReady for 10 s. The timer then
            // returns it to StandBy and clears the run clock.
            SetCurrentState(GCState.NotReady, 10000);
            return ok;
        }

        private void HandleGetDataChannelDefinitionsCommand()
        {
            // CH1STOD, CH2STOD and CH3STOD are together in this byte array...
            m_ReceiveQueue.Enqueue(new byte[3]);
        }

        private void HandleGetDataCommand(byte cmd2)
        {
            // The low two bits of cmd2 pick the channel, e.g. cmd2 = 6 gives channel 2.
            byte ch = (byte)(cmd2 & 3);
            TimeSpan elapsedTime = DateTime.Now - m_TimeStartRun;
            byte[] data = new byte[0];

            TimeSpan nextPacketDue = m_DemoFile.NextPacketDue(ch);
            // A packet is released once its due time has passed since run start. When a program
            // runtime is set, packets due at or after its end are released immediately, e.g. with
            // 60000 ms a packet due at 61 s is returned on the next request. Otherwise an empty
            // array is queued so the request still gets a reply.
            if (nextPacketDue <= elapsedTime || (m_PgmRunTimeInMs != 0 && nextPacketDue >= TimeSpan.FromMilliseconds(m_PgmRunTimeInMs)))
            {
                data = m_DemoFile.ReadData(ch);
            }

            m_ReceiveQueue.Enqueue(data);
        }

        private void HandleStartAcquisitionCommand()
        {
            // Restarts the clock and rewinds the demo data regardless of the state machine's
            // current state.
            m_TimeStartRun = DateTime.Now;
            m_DemoFile.InitDemoAcquisition();
        }

        private void HandleStartRunCommand()
        {
            EventOccurred(EventType.Start);
        }

        private void HandleStopAcquisitioncommand()
        {
            m_TimeStartRun = DateTime.MaxValue;
        }

        private void HandleStopRunCommand()
        {
            EventOccurred(EventType.Stop);
        }

        private void HandlePrepRunCommand()
        {
            EventOccurred(EventType.PrepRun);
        }

        #endregion

        #region Parameter handling

        private void HandleGetMainStatusBytes(ParameterCache.GetParameterValueEventArgs e)
        {
            byte[] bytes;

            // Only these two IDs get all-0xFF answers. Any other ID returns without setting a
            // result.
            switch (e.ParamId)
            {
                case ParamID.FID_SerialNumber:
                    bytes = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                    break;

                case ParamID.FID_Gas2_FlowOn:
                    bytes = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                    break;

                default:
                    return;
            }

            e.SetResult(bytes);
        }

        private void HandleGetElapsedTime(ParameterCache.GetParameterValueEventArgs e)
        {
            TimeSpan elapsedTime = DateTime.Now - m_TimeStartRun;
            // Hundredths of a minute: 90 s elapsed gives 1.5 min, which gives 150.
            int elapsedTimeInTicks = (int)(elapsedTime.TotalMinutes * 100);
            e.SetResult(elapsedTimeInTicks, 3);
        }

        private void HandleGetRemainingTime(ParameterCache.GetParameterValueEventArgs e)
        {
            TimeSpan elapsedTime = DateTime.Now - m_TimeStartRun;
            // Program runtime minus elapsed time, in hundredths of a minute. For example, a 120000
            // ms program with 30 s elapsed gives 90 s, which is 1.5 min, which gives 150.
            TimeSpan remainingTime = new TimeSpan(0, 0, 0, 0, m_PgmRunTimeInMs) - elapsedTime;
            int remainingTimeInTicks = (int)(remainingTime.TotalMinutes * 100);
            e.SetResult(remainingTimeInTicks, 3);
        }

        private void HandleGetGcState(ParameterCache.GetParameterValueEventArgs e)
        {
            e.SetResult((byte)m_CurrentState);
        }

        private void HandleGetAcqFlags(ParameterCache.GetParameterValueEventArgs e)
        {
            // Returns 30 from the moment the run clock starts, and 0 when it is unset (MaxValue).
            if (m_TimeStartRun <= DateTime.Now)
            {
                e.SetResult((byte)30);
            }
            else
            {
                e.SetResult((byte)0);
            }
        }
        #endregion

        #region Demo run state machine

        internal void PrepareDemoRun(double runtimePgmInMin)
        {
            m_DemoFile.Close();
            // Rounds up to whole milliseconds: 1.25 min gives 75000 ms, and 0.00001 min (0.6 ms)
            // gives 1.
            m_PgmRunTimeInMs = (int)Math.Ceiling(runtimePgmInMin * 60 * 1000);
            m_DemoFile.InitDemoAcquisition();
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            EventOccurred(EventType.Timer);
        }

        private void SetCurrentState(GCState state, double timerInterval)
        {
            // Stops the previous state's countdown before changing state. An interval of 0 or less
            // leaves the timer stopped, so the new state lasts until a command event arrives.
            m_Timer.Enabled = false;
            m_CurrentState = state;

            if (timerInterval > 0)
            {
                m_Timer.Interval = timerInterval;
                m_Timer.Start();
            }
        }

        private void EventOccurred(EventType e)
        {
            // Events that a state does not handle are ignored, e.g. Start in StandBy does nothing
            // until preparation has finished and Ready is reached.
            switch (m_CurrentState)
            {
                case GCState.NotReady:
                    {
                        if (e == EventType.Timer)
                        {
                            m_TimeStartRun = DateTime.MaxValue;
                            SetCurrentState(GCState.StandBy, 0);
                        }

                        break;
                    }

                case GCState.StandBy:
                    {
                        if (e == EventType.PrepRun)
                        {
                            // Preparation lasts 3 s, after which the timer moves the state to
                            // Ready.
                            SetCurrentState(GCState.PrepRun, 3000);
                        }

                        break;
                    }

                case GCState.PrepRun:
                    {
                        if (e == EventType.Timer)
                        {
                            SetCurrentState(GCState.Ready, 0);
                        }
                        else if (e == EventType.Stop)
                        {
                            // User pressed Hold Run while preparing run, but did not answer "Discard Run Data?" with No!
                            m_TimeStartRun = DateTime.MaxValue;
                            // Aborting leaves the GC NotReady for 6 s, after which it returns to
                            // StandBy.
                            SetCurrentState(GCState.NotReady, 6000);
                        }

                        break;
                    }

                case GCState.Ready:
                    {
                        if (e == EventType.Start)
                        {
                            // The run clock and demo data restart here, and Run lasts runtime plus
                            // the offset, e.g. 60000 ms gives a 62000 ms timer. With no runtime
                            // set, it lasts 2000 ms.
                            m_TimeStartRun = DateTime.Now;
                            m_DemoFile.InitDemoAcquisition();
                            SetCurrentState(GCState.Run, m_PgmRunTimeInMs + m_PgmRunTimeOffsetInMs);
                        }
                        else if (e == EventType.Stop)
                        {
                            m_TimeStartRun = DateTime.MaxValue;
                            SetCurrentState(GCState.NotReady, 6000);
                        }

                        break;
                    }

                case GCState.Run:
                    {
                        if (e == EventType.Timer)
                        {
                            // When the run ends by timer, the run clock keeps running through Cool
                            // and NotReady and is only cleared when NotReady times out. A Stop
                            // clears it at once.
                            SetCurrentState(GCState.Cool, 6000);
                        }
                        else if (e == EventType.Stop)
                        {
                            m_TimeStartRun = DateTime.MaxValue;
                            SetCurrentState(GCState.Cool, 6000);
                        }

                        break;
                    }

                case GCState.Cool:
                    {
                        if (e == EventType.Timer)
                        {
                            // Cooling takes 6 s, followed by 6 s NotReady, and then the GC is back
                            // in StandBy.
                            SetCurrentState(GCState.NotReady, 6000);
                        }

                        break;
                    }
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Fields are nulled after disposal, so a second Dispose call does nothing.
            if (m_DemoFile != null)
            {
                m_DemoFile.Dispose();
                m_DemoFile = null;
            }

            if (m_Timer != null)
            {
                m_Timer.Dispose();
                m_Timer = null;
            }
        }

        #endregion
    }
}
