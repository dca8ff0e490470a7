/*
 * Sends sampler commands over a serial port, one at a time, from a timer thread. Callers add
 * commands to a synchronized queue. A one-shot 10 ms timer runs OnCheckQueue, which drains that
 * queue: for each command it writes the command with a '#' prefix, reads one CR-terminated reply,
 * classifies the reply, and calls the command's callback, then re-arms the timer. Disconnect only
 * sets a pending flag and waits, and the timer thread itself closes the port and signals the
 * waiting caller. Runs of successive errors produce audit messages, a reconnect on the first
 * timeout, and a forced-disconnect callback at the 100th error, and commands inside a failed block
 * are skipped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Collections;
using System.Timers;

using Brimerel.BrimerelUtils;



namespace Brimerel.SamplerCommunication
{
    public class BrimerelSamplerSerialCommunication : IBrimerelSamplerCommunication
    {
        public BrimerelSamplerSerialCommunication(ConfigurationParser config,
                                                BrimerelSamplerDumpCallback dumpCb,
                                                BrimerelSamplerForceDisconnectCallback disconnectCb,
                                                BrimerelSamplerSendAuditMessage auditCb)
        {
            configParser = config;
            dumpCallback = dumpCb;
            disconnectCallback = disconnectCb;
            auditMsgCallback = auditCb;

            serialPort = null;
            // Initial capacity 32, growth factor 2. The Synchronized wrapper makes each single
            // Enqueue or Dequeue thread-safe between callers and the timer thread.
            Queue nonSyncedQueue = new Queue(32, 2);
            commandQueue = Queue.Synchronized(nonSyncedQueue);
            commandQueue.Clear();
            queueTimer = new System.Timers.Timer(10);
            queueTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnCheckQueue);
            // Because the timer fires only once, passes of OnCheckQueue never overlap; each pass
            // re-enables the timer at its end, so the next pass starts 10 ms after the previous
            // one finished.
            queueTimer.AutoReset = false;
            queueTimer.Enabled = true;
            successiveCommErrors = 0;
            isInBlockOfCommands = false;
            errorInBlockOfCommands = false;

            _disconnectPending = false;
            // Manual-reset and initially unsignaled; only TaskDisconnect sets it.
            _disconnectWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        } // BrimerelSamplerSerialCommunication


        public bool Connect()
        {
            // Clears the counter so errors from an earlier connection do not count toward the
            // limit of 100.
            successiveCommErrors = 0;

            bool connected = false;
            try
            {
                if (serialPort != null)
                {
                    // The existing port is closed by the timer thread; this call blocks for up to
                    // 10 s until that happens.
                    Disconnect();
                }

                // Cleared before opening so the queue loop and IsConnected treat the new
                // connection as usable.
                _disconnectPending = false;

                connected = TaskConnect();
            }
            catch (Exception)
            {
            }

            // An exception from Disconnect or TaskConnect leaves the result false.
            _connected = connected;
            return connected;
        } // Connect


        public bool IsConnected()
        {
            // Turns false as soon as a disconnect is requested, even before the port is closed, so
            // SendCommandToDevice stops writing right away.
            return !_disconnectPending && _connected;
        } // IsConnected


        public bool Disconnect()
        {
            dump("Disconnect is pending");
            // Reset so that a signal left over from an earlier disconnect does not satisfy this
            // wait; before the flag, so the timer thread's signal for this one is not reset.
            _disconnectWaitHandle.Reset();
            _disconnectPending = true;
            // Returns false if the timer thread has not finished TaskDisconnect within 10 s; that
            // thread only runs TaskDisconnect from inside an OnCheckQueue pass.
            return _disconnectWaitHandle.WaitOne(10000/*ms*/, false);
        } // Disconnect


        public void SendCommand(BrimerelSamplerCommand command)
        {
            Queue<BrimerelSamplerCommand> queueItems = new Queue<BrimerelSamplerCommand>();
            queueItems.Enqueue(command);
            SendCommandQueue(queueItems);
        } // SendCommand


        public void SendCommandQueue(Queue<BrimerelSamplerCommand> commandList)
        {
            // The mutex is held across the whole transfer so one caller's batch stays contiguous
            // in commandQueue. The synchronized queue alone guards only single operations, so
            // batches from two callers could otherwise interleave.
            queueMutex.WaitOne();
            try
            {
                while (commandList.Count > 0)
                {
                    // Dequeuing here leaves the caller's list empty after the call.
                    commandQueue.Enqueue(commandList.Dequeue());
                } // while
            }
            catch (Exception)
            {
            }
            // Reached even after a swallowed exception, so the mutex is always released.
            queueMutex.ReleaseMutex();
        } // SendCommandQueue

        #region Class properties

       
        public ConfigurationParser ConfigurationParser
        {
            set { configParser = value; }
        } // ConfigurationParser

        public BrimerelSamplerDumpCallback DumpCallback
        {
            set { dumpCallback = value; }
        } // DumpCallback


        #endregion

        #region Private functions

        private bool TaskConnect()
        {
            bool connected = false;

            try
            {
                string serialPortParameter = configParser.CommunicationParameter("Port", "None"); // COM1
                int serialBaudParameter = configParser.NumericCommunicationParameter("Bauds", 9600); // 9600

                // With the port name "None" no port is created, and because serialPort is null at
                // this point when called from Connect or TaskReconnect, the result stays false.
                if (serialPortParameter.CompareTo("None") != 0)
                {
                    // 8 data bits, no parity, one stop bit.
                    serialPort = new SerialPort(serialPortParameter, serialBaudParameter, Parity.None, 8, StopBits.One);
                } // if

                if (serialPort != null)
                {
                    serialPort.Handshake = Handshake.None;
                    serialPort.RtsEnable = false;
                    serialPort.DtrEnable = true;
                    // "\r" makes WriteLine end each command with CR and makes ReadLine stop at CR.
                    serialPort.NewLine = "\r";
                    // ReadLine throws TimeoutException after 2 s, which SendCommandToDevice maps
                    // to Timeout.
                    serialPort.ReadTimeout = 2000;
                    serialPort.Open();
                    connected = true;
                } // if
            }
            catch
            {
                dump("Failed to open COM port");
            }

            return connected;
        } // TaskConnect


        /// <summary>
        /// Runs only on the timer thread, at the end of an OnCheckQueue pass that saw a pending
        /// disconnect.
        /// </summary>
        private void TaskDisconnect()
        {
            dump("Enter TaskDisconnect");
            try
            {
                if (serialPort != null)
                {
                    serialPort.Close();
                    serialPort = null;
                } // if
            } // try
            catch (Exception)
            {
            } // catch

            _connected = false;
            // Both flags are cleared before the handle is set, so IsConnected already reports
            // false when the waiting Disconnect returns.
            _disconnectPending = false;

            _disconnectWaitHandle.Set();
            dump("Disconnect procedure finished");
        } // TaskDisconnect


        /// <summary>
        /// Closes and reopens the port with the current configuration, flushing both buffers around
        /// the reopen. It leaves _connected unchanged, and its caller ignores the result.
        /// </summary>
        private bool TaskReconnect()
        {
            bool connected = false;

            dump("Enter TaskReconnect");
            try
            {
                if (serialPort != null)
                {
                    try
                    {
                        serialPort.DiscardInBuffer();
                        serialPort.DiscardOutBuffer();
                    }
                    catch
                    {
                        dump("Failed to flush port buffers before disconnect");
                    }
                    serialPort.Close();
                    serialPort = null;
                } // if
            } // try
            catch (Exception)
            {
                dump("Failed to disconnect COM port");
            } // catch

            // If Close threw, serialPort is still set and no reopen is attempted.
            if (serialPort == null)
            {
                connected = TaskConnect();
                if (connected == true)
                {
                    try
                    {
                        serialPort.DiscardInBuffer();
                        serialPort.DiscardOutBuffer();
                    }
                    catch
                    {
                        dump("Failed to flush port buffers after reconnect");
                    }
                } // if
            } // if

            return connected;
        } // TaskReconnect

        #endregion


        private void OnCheckQueue(Object source, ElapsedEventArgs e)
        {
            // If the mutex cannot be taken within 100 ms, this pass is abandoned.
            if (!queueTimerMutex.WaitOne(100, true))
            {
                dump("Could not enter queue timer event");
                return;
            } // if

            try
            {
                // Drains every queued command in one pass, but stops between commands once a
                // disconnect is requested.
                while (!_disconnectPending && (commandQueue.Count > 0))
                {
                    bool isCurrentCommandSend = true;
                    BrimerelSamplerCommand cmd = commandQueue.Dequeue() as BrimerelSamplerCommand;

                    // Checked before the marker toggles, so the closing marker of a failed block
                    // is also discarded. Trace with S, A, B, E where S and E are markers and A is
                    // rejected: S opens the block and is sent; A is sent and marks the error; B is
                    // skipped; E is skipped but closes the block and clears the error. Skipped
                    // commands never get their callback.
                    if (errorInBlockOfCommands == true && isInBlockOfCommands == true)
                    {
                        isCurrentCommandSend = false;
                        if (cmd != null)
                        {
                            dump("Discard command '#{0:s}' because of previous error", cmd.Command);
                        } // if
                    } // if

                    if (cmd != null)
                    {
                        if (cmd.IsStartOrEndOfBlock)
                        {
                            isInBlockOfCommands = !isInBlockOfCommands;
                            // An opening marker also clears any leftover error, so each block
                            // starts clean.
                            errorInBlockOfCommands = false;

                            dump("Toggle Block: -> {0:s}", isInBlockOfCommands ? "true" : "false");
                        } // if
                    } // if

                    if (isCurrentCommandSend)
                    {
                        ECommunicationResult commResult = SendCommandToDevice(cmd);

                        // Only these three results count as errors; Rejected and NotConnected end
                        // an error run instead.
                        if ((commResult == ECommunicationResult.CommunicationError) ||
                            (commResult == ECommunicationResult.CorruptResponse) ||
                            (commResult == ECommunicationResult.Timeout))
                        {
                            successiveCommErrors++;

                            // Audit messages and the reconnect happen only on the first error of a
                            // run. For example, three timeouts and then a success give one timeout
                            // audit message, one reconnect, then the re-established message with
                            // "Lost 3" in the dump.
                            if (successiveCommErrors == 1)
                            {
                                switch (commResult)
                                {
                                    case ECommunicationResult.CorruptResponse:
                                        auditMsgCallback(Properties.Resources.MSG_THERMOSAMPLER_CORRUPT_ANSWER);
                                        break;

                                    case ECommunicationResult.Timeout:
                                        auditMsgCallback(Properties.Resources.MSG_THERMOSAMPLER_TIMEOUT);
                                        try
                                        {
                                            string logString = serialPort.ReadExisting();
                                            dump("Ex: >>{0:s}<<", logString);
                                        } // try
                                        catch
                                        {
                                        } // catch
                                        TaskReconnect();
                                        break;

                                    case ECommunicationResult.CommunicationError:
                                        auditMsgCallback(Properties.Resources.MSG_THERMOSAMPLER_COMM_ERROR);
                                        break;
                                } // switch
                            } // if

                            // The equality check makes this fire once per run; later errors keep
                            // counting without calling it again.
                            if ((successiveCommErrors == 100) && (disconnectCallback != null)) disconnectCallback(Properties.Resources.MSG_THERMOSAMPLER_TO_MANY_ERR_DISCONNECT);
                        } // if
                        else
                        {
                            if (successiveCommErrors > 0)
                            {
                                auditMsgCallback(Properties.Resources.MSG_THERMOSAMPLER_REESTABLISHED_CONNECT);
                                dump("Lost {0:d} status or command packages!", successiveCommErrors);
                            }
                            successiveCommErrors = 0;
                        } // else

                        // Inside a block, any non-Acknowledged result marks the block as failed,
                        // including Rejected and NotConnected.
                        if (commResult != ECommunicationResult.Acknowledged)
                        {
                            if (isInBlockOfCommands)
                            {
                                errorInBlockOfCommands = true;
                            } // if
                        } // if

                        // Runs on the timer thread while queueTimerMutex is held. If the callback
                        // throws, the outer catch ends this pass, and the remaining commands wait
                        // for the next timer tick.
                        cmd.CallbackFunction(commResult, cmd);
                    } // if
                } // while
            } // try
            catch
            {
            } // catch

            // When a disconnect is pending, commands still queued are dropped without callbacks,
            // the block state is reset, and the port is closed.
            if (_disconnectPending)
            {
                if (commandQueue.Count > 0)
                {
                    dump("Discard pending commands due to disconnect");
                    commandQueue.Clear();
                } // if

                isInBlockOfCommands = false;
                errorInBlockOfCommands = false;

                TaskDisconnect();
            } // if

            queueTimerMutex.ReleaseMutex();
            // Re-arming only after all work is done is what keeps passes from overlapping.
            queueTimer.Enabled = true;
        } // OnCheckQueue


        /// <summary>
        /// Sends the command to the device and evaluates the response.
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns>The result of the communication</returns>
        private ECommunicationResult SendCommandToDevice(BrimerelSamplerCommand cmd)
        {
            // Reset on each attempt so a result from an earlier send of the same object does not
            // carry over.
            cmd.Result = ECommunicationResult.Acknowledged;

            if (IsConnected() && (serialPort != null))
            {
                try
                {
                    // Ignore junk before sending command.
                    serialPort.DiscardInBuffer();

                    // For example, Command "XY" goes out on the wire as "#XY" followed by CR.
                    string sendString = String.Format("#{0:s}", cmd.Command);

                    serialPort.WriteLine(sendString);
                    dump("W<#{0:s}>", cmd.Command);
                }
                catch (TimeoutException)
                {
                    cmd.Result = ECommunicationResult.CommunicationError;
                }
                catch (InvalidOperationException)
                {
                    cmd.Result = ECommunicationResult.CommunicationError;
                }
                catch (Exception)
                {
                    cmd.Result = ECommunicationResult.CommunicationError;
                }

                // A failed write returns here without attempting to read a reply.
                if (cmd.Result == ECommunicationResult.CommunicationError)
                {
                    return cmd.Result;
                }

                try
                {
                    string receivedString = serialPort.ReadLine();

                    // Hack for G2 Mark in compliance with the SPEC
                    cmd.Response = receivedString.TrimStart(new char[] { '\0' });
                    // This comparison only chooses the dump format; "R<0...>" shows that leading
                    // NUL characters were stripped.
                    if (String.Compare(receivedString, cmd.Response, true) == 0)
                    {
                        dump(string.Format("R<{0:s}>", cmd.Response));
                    } // if
                    else
                    {
                        dump(string.Format("R<0{0:s}>", cmd.Response));
                    } // else

                    // A valid reply is exactly 7 characters starting with '#', leaving 6
                    // characters to compare against the patterns. An empty line makes the index
                    // throw, and the general catch below turns that into CommunicationError.
                    if (cmd.Response[0] != '#' || cmd.Response.Length != 7)
                    {
                        cmd.Result = ECommunicationResult.CorruptResponse;
                    } // if
                    else
                    {
                        // TrimStart removes every leading '#', not just the first.
                        cmd.Response = cmd.Response.TrimStart(new char[] { '#' });

                        // A reject pattern turns a match into Rejected; an acknowledge pattern
                        // turns any mismatch into Rejected. With neither pattern set, every
                        // well-formed reply is Acknowledged.
                        if ((cmd.RejectPattern != null) && (String.Compare(cmd.RejectPattern, cmd.Response, true) == 0))
                        {
                            cmd.Result = ECommunicationResult.Rejected;
                            dump("Rejected: Command {0:s} Reject Pattern {1:s}", cmd.Command, cmd.RejectPattern);
                        }
                        else if ((cmd.AknowledgePattern != null) && (String.Compare(cmd.AknowledgePattern, cmd.Response, true) != 0))
                        {
                            cmd.Result = ECommunicationResult.Rejected;
                            dump("Rejected: Command {0:s} Akn. Pattern {1:s}", cmd.Command, cmd.AknowledgePattern);
                        }
                        else
                        {
                            cmd.Result = ECommunicationResult.Acknowledged;
                        }
                    } // else
                } // try
                catch (TimeoutException)
                {
                    cmd.Result = ECommunicationResult.Timeout;
                    dump("Timeout: {0:s}\n", cmd.Command);
                } // catch
                catch (InvalidOperationException)
                {
                    cmd.Result = ECommunicationResult.CommunicationError;
                    dump("InvalidOperationException: {0:s}\n", cmd.Command);
                } // catch
                catch (Exception)
                {
                    cmd.Result = ECommunicationResult.CommunicationError;
                    dump("Unknown Exception: {0:s}\n", cmd.Command);
                } // catch
            } // if
            else
            {
                // The port is not touched; the callback still runs, and since NotConnected is not
                // counted as an error, the error counter resets.
                cmd.Result = ECommunicationResult.NotConnected;
                cmd.Response = "";
            } // else

            return cmd.Result;
        } // SendCommandToDevice

        /// <summary>
        /// Checks for null and swallows exceptions so that logging can never break the timer
        /// thread's loop.
        /// </summary>
        private void dump(string line, params Object[] args)
        {
            try
            {
                if ((line != null) && (dumpCallback != null))
                {
                    dumpCallback(line, args);
                }
            }
            catch
            {
            } // catch
        } // dump


        #region Class attributes

        // Configuration
        private ConfigurationParser configParser;

        // Connection state
        private bool _connected;

        /// <summary>
        /// Set by Disconnect on the caller's thread; read and cleared by the timer thread.
        /// </summary>
        private bool _disconnectPending;

        /// <summary>
        /// These two block flags are read and written only on the timer thread.
        /// </summary>
        private bool isInBlockOfCommands;

        private bool errorInBlockOfCommands;

        /// <summary>
        /// Lets Disconnect wait until TaskDisconnect has closed the port.
        /// </summary>
        private EventWaitHandle _disconnectWaitHandle;


        // Callback functions
        private BrimerelSamplerDumpCallback dumpCallback;

        /// <summary>
        /// May be null; it is called only after a null check.
        /// </summary>
        private BrimerelSamplerForceDisconnectCallback disconnectCallback;

        private BrimerelSamplerSendAuditMessage auditMsgCallback;


        /// <summary>
        /// Used for I/O only on the timer thread; Connect and TaskConnect also assign it.
        /// </summary>
        private SerialPort serialPort;

        private Queue commandQueue;

        /// <summary>
        /// Serializes whole batches in SendCommandQueue.
        /// </summary>
        private Mutex queueMutex = new Mutex();

        /// <summary>
        /// Counts consecutive CommunicationError, CorruptResponse and Timeout results; any other
        /// result resets it to 0.
        /// </summary>
        private int successiveCommErrors;

        private System.Timers.Timer queueTimer;

        /// <summary>
        /// Held for the whole of each OnCheckQueue pass.
        /// </summary>
        private Mutex queueTimerMutex = new Mutex();

        #endregion
    } // class BrimerelSamplerSerialCommunication
} // namespace Brimerel.SamplerCommunication
