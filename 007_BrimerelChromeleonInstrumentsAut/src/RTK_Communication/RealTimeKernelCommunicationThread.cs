/*
 * Runs a background thread that logs on, then polls the hardware monitoring dispatcher about every
 * 12 ms until StopThread is set. Each pass calls DispatchMessages on every registered dispatcher;
 * an exception from a pass is logged and the loop goes on. When the loop ends or fails,
 * PerformCleanup disposes every dispatcher and empties the list.
 */
#region usings
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using log4net;

using Brimerel.Chromeleon.Instruments.Common;
using Brimerel.Chromeleon.Instruments.Common.Exceptions;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Properties;
using Brimerel.Chromeleon.Instruments.AutoConfiguration;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;
#endregion

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.RTK_Communication
{
    /// <summary>
    /// This is the server thread for communication with RTK
    /// </summary>
    internal class RealTimeKernelCommunicationThread : MainThread
    {
        #region private members
        private static readonly ILog sm_Log = LogManager.GetLogger(
                                      Mivotor.Chromeleon.Data.Common.LogNames.ShortName(MethodInfo.GetCurrentMethod().DeclaringType));

        private List<PipeMessageDispatcher> _dispatchers;
        private HardwareMonitoringDispatcher _hardwareMonitoringDispatcher;

        /// <summary>
        /// Pause in milliseconds between polling passes; it is skipped once a stop is requested, so
        /// the loop exits without a last wait.
        /// </summary>
        private const int ExecuteSleepDuration = 12;
        private const string ThreadName = "RTK communication Thread";
        #endregion

        #region internal members

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="hardwareMonitoringDispatcher">Named pipe dispatcher to receive messages directed to BrimerelCMInstrumentManager.</param>
        internal RealTimeKernelCommunicationThread( HardwareMonitoringDispatcher hardwareMonitoringDispatcher)
          : base(ThreadName)
        {
            _dispatchers = new List<PipeMessageDispatcher>();
            _hardwareMonitoringDispatcher = hardwareMonitoringDispatcher;

            // The thread starts inside the constructor, so the dispatcher passed in must be usable
            // before construction returns.
            Thread.Start();
        }

        #endregion

        /// <summary>
        /// Regular execution method of the MainThread. Derived classes must implemented,
        /// if they don't want to override the Run() method.
        /// </summary>
        protected override void Execute()
        {
            try
            {
                //We will infinitely dispatch message, unless we're asked to quit.
                Initialise();
                // The dispatcher is registered only after logon, so no message is read before
                // Initialise completes.
                _dispatchers.Add(_hardwareMonitoringDispatcher);

                while (!StopThread)
                {
                    try
                    {                     
                        // An exception from one dispatcher skips the rest for this pass; it is
                        // logged below and polling continues.
                        foreach (var dispatcher in _dispatchers)
                        {
                            dispatcher.DispatchMessages();
                        }
                    }
                    catch (Exception ex)
                    {
                        sm_Log.Error(ex.Message, ex);
                    }
                    if (!StopThread)
                    {
                        Thread.Sleep(ExecuteSleepDuration);
                    }
                }
            }
            catch (ThreadAbortException tae)
            {
                // An aborted thread is flagged as terminated, and the finally block still runs
                // cleanup.
                ThreadHasTerminated = true;
                sm_Log.Error(tae.Message, tae);
            }
            catch (Exception e)
            {
                new InstrumentServerException(Resources.ErrorAbortedRTKCommunicationThread, e);
                sm_Log.Error(e.Message, e);
                // A failure outside the inner loop is logged, then rethrown only while the thread
                // is still alive.
                if (IsAlive)
                {
                    throw;
                }
            }
            finally
            {
                PerformCleanup();
            }
        }
        
        protected override void PerformCleanup()
        {
            try
            {
                // The list is emptied after disposing, so a second cleanup finds nothing to
                // dispose.
                foreach (var dispatcher in _dispatchers)
                {
                    dispatcher.Dispose();
                }
                _dispatchers.Clear();         
            }
            catch (ThreadAbortException tae)
            {
                ThreadHasTerminated = true;
                sm_Log.Error(tae.Message, tae);
            }
            catch (Exception e)
            {
                sm_Log.Error(e.Message, e);
                throw;
            }
        }

        /// <summary>
        /// Method for initialising the communication thread.
        /// </summary>
        private void Initialise()
        {
            // Logon runs on this thread before any dispatching starts.
            TryLogonIfNotLoggedOn(true, true);
            IsInitialised = true;
        }
    }
}
