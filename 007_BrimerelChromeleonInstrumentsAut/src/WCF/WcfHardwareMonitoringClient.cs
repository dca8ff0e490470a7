#region usings
using log4net;
using System;
using System.ServiceModel;
#endregion

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.WCF
{
    /// <summary>
    /// Class <c>WcfHardwareMonitoringClient</c> implements WCF duplex communication,
    /// with internal and external connection events
    /// </summary>
    public class WcfHardwareMonitoringClient : IWcfHardwareMonitoringEvents, IDisposable
    {
        /// <summary>
        /// The logger is looked up by a fixed name rather than by this type, so its entries appear
        /// under that name.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger("Brimerel.Chromeleon.Instruments.AutoConfiguration");

        private DuplexChannelFactory<IWcfHardwareMonitoring> _channelFactory;
        private IWcfHardwareMonitoring _proxy;

        /// <summary>
        /// Initializes new instance of the <c>WcfHardwareMonitoringClient</c>
        /// </summary>        
        public WcfHardwareMonitoringClient()
        {
            IsConnected = false;
        }

        /// <summary>
        /// Gets status connection to service HardwareMonitoring
        /// </summary>
        public bool IsConnected
        {
            get;
            private set;
        }

        /// <summary>
        /// Performs connection to service HardwareMonitoring through IPC
        /// <see cref="NetNamedPipeBinding"/>
        /// </summary>
        /// <remarks>
        /// Once it's connected expects proxy called for call driver instance configuration event,
        /// which is processed inside <see cref="HardwareMonitorService.OnDriverRegisteredCallback"/>
        /// </remarks>
        /// <returns>none</returns>
        public void Connect()
        {
            try
            {
                // Under buffered transfer WCF requires MaxBufferSize to equal
                // MaxReceivedMessageSize, so change the two together. An infinite ReceiveTimeout
                // keeps the duplex channel open while no calls arrive.
                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport)
                {
                    //we have to increase message size since 8191 bytes (default value) might not be enough to transmit all device configuration info
                    MaxBufferSize = 204800,
                    MaxReceivedMessageSize = 204800,
                    MaxBufferPoolSize = 1048576,
                    ReceiveTimeout = TimeSpan.MaxValue
                };

                // Passing this as the callback instance makes the service call
                // OnDriverInstanceConfigured on this object.
                _channelFactory = new DuplexChannelFactory<IWcfHardwareMonitoring>(this, binding, new EndpointAddress(@"net.pipe://localhost/Chromeleon/AutoConfiguration/HardwareMonitoringServicePipe"));
                _proxy = _channelFactory.CreateChannel();

                // Faulted, Closed and Closing of the factory, and Faulted and Closed of the channel,
                // all clear IsConnected, so the flag drops as soon as a close begins, not only when
                // it ends, and also when the service side goes away.
                _channelFactory.Faulted += OnChannelFactory_Closed;
                _channelFactory.Closed += OnChannelFactory_Closed;
                _channelFactory.Closing += OnChannelFactory_Closed;
                ((ICommunicationObject)_proxy).Faulted += OnChannelFactory_Closed;
                ((ICommunicationObject)_proxy).Closed += OnChannelFactory_Closed;
                // The subscription is the last step of the try block. IsConnected becomes true
                // only after it returns, and any earlier failure is logged and leaves the flag
                // false.
                _proxy.SuscribeNewDriverInstanceEvent();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                IsConnected = false;
                return;
            }
            _logger.Info("WCF HardwareMonitoring client is connected to server.");
            IsConnected = true;
        }

        private void OnChannelFactory_Closed(object sender, EventArgs e)
        {
            _logger.Info("WCF HardwareMonitoring client connection is terminated.");
            IsConnected = false;
        }

        /// <summary>
        /// Event raised when hardware monitoring service is set 
        /// after cm instrument manager connection is completed 
        /// </summary>
        public event EventHandler<DriverConfiguredEventArgs> DriverConfiguredEvent;

        /// <summary>
        /// Event raised by server to inform client
        /// that new driver instance was created
        /// </summary>
        /// <param name="title">Event message title</param>
        /// <param name="message">Event message</param>
        /// <param name="icon"><see cref="System.Windows.Forms.ToolTipIcon"/></param>
        /// <param name="action"><see cref="NotifyIconClickAction"/></param>
        public void OnDriverInstanceConfigured(string title, string message, System.Windows.Forms.ToolTipIcon icon, NotifyIconClickAction action)
        {
            // With no subscribers the callback is dropped.
            DriverConfiguredEvent?.Invoke(this, new DriverConfiguredEventArgs(title, message, icon, action));
        }

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// if true, it releases the unmanaged as well as managed resources
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The proxy is closed before the factory. If either close throws, the factory is
            // aborted so the channel is released anyway.
            if (disposing) //release managed resources
            {
                try
                {
                    ((ICommunicationObject)_proxy)?.Close();
                    _channelFactory?.Close(); //closing channelfactory should also close the channel
                }
                catch (Exception ex)
                {
                    _channelFactory.Abort();
                    _logger.Error("Error closing channel factory. Channel should have been closed from ServiceManager side.", ex);
                }
            }
        }

        /// <summary>
        /// Method for destructing the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared here; suppressing it covers derived types that add one.
            GC.SuppressFinalize(this);
        }
    }
}
