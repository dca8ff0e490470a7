/*
 * Handles new-hardware notifications one at a time on a single background task. Events raised by
 * plugins, and retries requested by the reconfiguration manager, are queued and drained by that
 * task. The task starts only when AssignReconfigurationManager is called. In each cycle it flushes
 * pending WCF messages and waits for an outdated configured-device list to refresh. Then, holding
 * RTK access, it passes queued events one by one to the decision engine while devices are fully
 * initialized. Dispose cancels the shared token and waits briefly for the task.
 */
using System;

using log4net;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;

using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.DecisionEngine;
using System.Diagnostics;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    internal class HardwareNotificationHandler : IHardwareNotificationHandler, IDisposable
    {
        private const int WaitTimeUntilNextPoll = 250;
        private const int DriverInstanceListRefreshWaitTimeMs = 6000;

        /// <summary>
        /// Filled from plugin event threads and emptied by the polling task; a ConcurrentQueue lets
        /// both sides use it without a lock.
        /// </summary>
        private readonly ConcurrentQueue<NewHardware> _hardwareEventCollection = new ConcurrentQueue<NewHardware>();
        private readonly ILog _log;
        private Task _monitoringTask;
        private ReconfigurationManager _reconfigurationManager;
        /// <summary>
        /// Set when the manager asks for a retry. It makes the drain loop stop after the current
        /// event, so the next cycle first waits for the device list again.
        /// </summary>
        private bool _retryNeeded;

        /// <summary>
        /// Its token is shared with the reconfiguration manager and ends the polling loop on
        /// Dispose.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        public HardwareNotificationHandler(ILog log)
        {
            _log = log;
        }

        /// <summary>
        /// The proxy argument is null when the sender is not an IPluginProxy.
        /// </summary>
        public void NewHardwareNotification(object sender, NewHardwareEventArgs eventArgs)
        {
            NewHardware hardwareEvent = new NewHardware(eventArgs, sender as IPluginProxy);
            _hardwareEventCollection.Enqueue(hardwareEvent);
        }

        /// <summary>
        /// Each cycle ends with a 250 ms sleep. Events that cannot be handled in a cycle stay
        /// queued for a later cycle rather than being dropped.
        /// </summary>
        private void QueuePolling()
        {
            while (!_tokenSource.Token.IsCancellationRequested)
            {
                _reconfigurationManager.CheckWCFMessageQueueAndSendIt();

                // wait for driver instance list to be refreshed
                WaitForDeviceListTobeSynchronized();

                // RTK access is requested only when events are waiting. Once granted, it is
                // released after the drain loop, whichever branch ends that loop.
                if (_hardwareEventCollection.Count > 0 && _reconfigurationManager.GetRTKAccess())
                {
                    do
                    {
                        // Both checks leave the event in the queue, so it is retried in a later
                        // cycle.
                        if (_reconfigurationManager.IsConfiguredDeviceListOutdated)
                        {
                            // reconfiguration will not succeed, let's go back to wait for driver instance list to be refreshed
                            break;
                        }
                        else if (!_reconfigurationManager.AreDevicesFullyInitialized)
                        {
                            break;
                        }
                        else if (_hardwareEventCollection.TryDequeue(out var hwEvent))
                        {
                            // Errors are logged per event, so one failing device does not stop the
                            // queue. The failed event is not queued again here.
                            try
                            {
                                _log.Info(
                                    $"New device to be configured: {hwEvent.ModuleID} {hwEvent.DriverID} {hwEvent.HardwareName}");
                                HardwareMonitoringDecisionEngine.HandleNewDriverInstance(hwEvent,
                                    _reconfigurationManager);
                                _log.Info(
                                    $"New device configured: {hwEvent.ModuleID} {hwEvent.DriverID} {hwEvent.HardwareName}");
                            }
                            catch (Exception ex)
                            {
                                _log.Error(
                                    $"Exception for hardware Event : {hwEvent.ModuleID} {hwEvent.DriverID} {hwEvent.HardwareName}");
                                _log.Error("Exception", ex);
                            }

                            // If ReconfigurationTryNeeded fired during handling, the event is
                            // already back in the queue. Leaving the loop here releases RTK
                            // access, and the next cycle waits for the list refresh before trying
                            // again.
                            if (_retryNeeded)
                            {
                                _retryNeeded = false;
                                // start to list again the PluginRepository contents in case a retry is needed because of the need for an additional DriverSetup
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    } while (_reconfigurationManager.AreDevicesFullyInitialized);

                    _reconfigurationManager.ReleaseRTKAccess();
                }


                if (!_tokenSource.Token.IsCancellationRequested)
                {
                    // Skipped once cancellation is requested, so the loop exits without a final
                    // delay.
                    Thread.Sleep(WaitTimeUntilNextPoll);
                }
            }

        }

        /// <summary>
        /// Wait for driver instance list to be refreshed (when instrument has been reconfigured)
        /// </summary>
        private void WaitForDeviceListTobeSynchronized()
        {
            // Polls every 250 ms. After more than 6000 ms it logs an error and returns, and the
            // caller continues with the list still outdated, so that cycle drains nothing.
            var timer = Stopwatch.StartNew();
            if (_reconfigurationManager.IsConfiguredDeviceListOutdated)
            {
                _log.Info("Need to wait until configured devices list update.");
            }

            while (_reconfigurationManager.IsConfiguredDeviceListOutdated &&
                   !_tokenSource.Token.IsCancellationRequested)
            {
                if (timer.ElapsedMilliseconds > DriverInstanceListRefreshWaitTimeMs)
                {
                    _log.Error(
                        $"Configured device list has not been updated within {DriverInstanceListRefreshWaitTimeMs}ms after instrument reconfiguration.");
                    return;
                }

                Thread.Sleep(WaitTimeUntilNextPoll);
            }
        }

        /// <summary>
        /// Shares the cancellation token with the manager, subscribes to its retry requests and
        /// starts the polling task. Until this call, queued events just accumulate.
        /// </summary>
        public void AssignReconfigurationManager(ReconfigurationManager reconfigurationManager)
        {
            _reconfigurationManager = reconfigurationManager;
            _reconfigurationManager.CancellationToken = _tokenSource.Token;
            _reconfigurationManager.ReconfigurationTryNeeded +=
                this.ReconfigurationManager_ReconfigurationTryNeeded;
            _monitoringTask = Task.Run(QueuePolling, _tokenSource.Token);
        }

        /// <summary>
        /// Flags a retry and requeues the event through the same path that plugin notifications
        /// use.
        /// </summary>
        private void ReconfigurationManager_ReconfigurationTryNeeded(object sender, NewHardwareEventArgs e)
        {
            _retryNeeded = true;
            NewHardwareNotification(sender, e);
        }

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Unsubscribes from the manager, cancels, waits up to 2000 ms for the polling task, then
        /// disposes the token source. The wait is skipped when no manager was ever assigned,
        /// because the task is then null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_reconfigurationManager != null)
                    {
                        _reconfigurationManager.ReconfigurationTryNeeded -=
                            this.ReconfigurationManager_ReconfigurationTryNeeded;
                    }
                    _tokenSource.Cancel();
                    ((IAsyncResult)_monitoringTask)?.AsyncWaitHandle.WaitOne(2000);
                    _tokenSource.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
