/*
 * A single-instance WCF service. It queues driver-configured notifications and delivers them to
 * the client that most recently subscribed through its callback channel. A message enqueued before
 * anyone subscribes stays queued until CheckMessageToBeSend runs with a subscriber present. If a
 * callback fails, the subscriber is dropped and the rest of the queue waits for a new
 * subscription; the message that failed is not put back.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using log4net;
using System.Windows.Forms;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    namespace WCF
    {
        /// <summary>
        /// One object handles every call, one call at a time, and calls are not marshalled onto a
        /// synchronization context.
        /// </summary>
        [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = false, ConcurrencyMode = ConcurrencyMode.Single)]
        internal class WcfHardwareMonitoring : IWcfHardwareMonitoring
        {
            private IWcfHardwareMonitoringEvents _subscriber;
            private readonly ILog _log;

            private ConcurrentQueue<DriverConfiguredEventArgs> _messageQueue = new ConcurrentQueue<DriverConfiguredEventArgs>();

            public WcfHardwareMonitoring(ILog log)
            {
                _log = log;
            }

            public void NewdriverInstanceConfigured(string title, string message, ToolTipIcon icon, NotifyIconClickAction action)
            {
                _messageQueue.Enqueue(new DriverConfiguredEventArgs(title, message, icon, action));
                CheckMessageToBeSend();
            }

            public void SuscribeNewDriverInstanceEvent()
            {
                // A later subscription replaces the earlier one, so only one client receives
                // messages.
                _subscriber = OperationContext.Current.GetCallbackChannel<IWcfHardwareMonitoringEvents>();
            }

            public void CheckMessageToBeSend()
            {
                // With no subscriber, messages simply stay queued.
                if (_subscriber != null && _messageQueue.Count > 0)
                {
                    while (_messageQueue.TryDequeue(out var eventArgs))
                    {
                        try
                        {
                            _subscriber.OnDriverInstanceConfigured(eventArgs.Title, eventArgs.Message, eventArgs.Icon, eventArgs.Action);
                        }
                        catch (Exception ex)
                        {
                            _log.Error($"Exception while sending WCF message to Service Manager: {eventArgs.Title}, {eventArgs.Message}");
                            _log.Error("Exception", ex);
                            // Clearing the channel stops further delivery attempts until a client
                            // subscribes again.
                            _subscriber = null;
                            break;
                        }
                    }
                }
            }
        }
    }
}
