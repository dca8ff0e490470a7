/*
 * Carries out the decision engine's actions by turning each one into a blocking exchange with the
 * dispatcher. A request is sent, then the calling thread waits on one shared ManualResetEventSlim
 * until a dispatcher event handler stores the answer in a field and sets the event. Callers must
 * gain access through GetRTKAccess before the engine runs, because SendConfiguration sends nothing
 * without granted access, and must call ReleaseRTKAccess afterwards so the next GetRTKAccess
 * requests again. The configured device list is guarded by a lock and handed out as copies, while
 * a volatile flag marks it outdated from a send until a fresh list arrives or the send fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using log4net;

using Brimerel.Chromeleon.Instruments.AutoConfiguration.DecisionEngine;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Properties;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.RTK_Communication;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.WCF;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration
{
    /// <summary>
    ///  Implements Decision Engine's needs.
    ///  Also provides methods needed to manage RTK communication and WCF communication with Chromeleon.exe
    ///  
    ///  In details
    ///  It maintains the 'Configured Device' list (list of device configured inside Chromeleon)
    ///  
    ///  It exchanges with RTK and let the Decision Engine working
    ///  - Are We connected ? Is RTK still active ?
    ///  - Get exclusive access
    ///  - Remove exclusive access
    ///  - Send configuration
    ///  
    ///  It exchanges with WCF and notifies users
    ///  - Success
    ///  - User manual configuration required
    ///  - A device could not be added
    /// </summary>
    internal class ReconfigurationManager : IReconfigurationActions, IDisposable
    {
        HardwareMonitoringDispatcher _hardwareMonitoringDispatcher;
        WcfHardwareMonitoring _wcfService;
        ILog _log;

        public ReconfigurationManager( HardwareMonitoringDispatcher hardwareMonitoringDispatcher, 
                                       WcfHardwareMonitoring wcfService,
                                       ILog log )
        {
            _log = log;

            _hardwareMonitoringDispatcher = hardwareMonitoringDispatcher;
            _wcfService = wcfService;

            // Both handlers set the shared event, so they must be attached before any synchronous
            // request is made; otherwise every wait would run to its timeout.
            _hardwareMonitoringDispatcher.RTKAccessChanged += HardwareMonitoringDispatcher_RTKAccessChanged;
            _hardwareMonitoringDispatcher.ReconfigurationResultRaised += HardwareMonitoringDispatcher_ReconfigurationResultRaised;
        }

        #region IDecisionEngine implementation

        /// <summary>
        /// Adds new driver instance in an existing instrument and configure RTK accordingly
        /// </summary>
        /// <param name="newHardware">Device that will be converted to new driver instance.</param>
        /// <param name="instrumentName">The instrument name to which should the driver instance be added.</param>
        public void AddNewDriverToInstrument( NewHardware newHardware, string instrumentName )
        {
            // SendConfiguration blocks until the response arrives or the wait ends, and
            // HandleReconfigurationResult then reads the result flags it left.
            SendConfiguration( newHardware, instrumentName );
            var successMessage = string.Format(CultureInfo.CurrentCulture, Resources.DeviceSuccessulyAddedToInstrument, newHardware.DriverID, instrumentName );
            var errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.FailedToAddDeviceToInstrument, newHardware.DriverID, instrumentName );
            HandleReconfigurationResult( newHardware, successMessage, errorMessage );
        }

        /// <summary>
        /// Adds new driver instance in a new instrument and configure RTK accordingly
        /// </summary>
        /// <param name="newHardware">Device that will be converted to new driver instance.</param>
        public void AddNewInstrumentAndDriver(NewHardware newHardware)
        {
            SendConfiguration(newHardware, string.Empty);
            var successMessage = string.Format(CultureInfo.CurrentCulture, Resources.DeviceSuccessulyAddedToNewInstrument, newHardware.DriverID );
            var errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.FailedToAddDeviceToNewInstrument, newHardware.DriverID );
            HandleReconfigurationResult( newHardware, successMessage, errorMessage );
        }

        /// <summary>
        /// Only notifies the user; nothing is sent, and clicking the notification launches
        /// configuration.
        /// </summary>
        public void ManualConfigurationRequired( string hardwareName )
        {
            var successMessage = string.Format( CultureInfo.CurrentCulture, Resources.ManualConfigurationRequired, hardwareName );
            _wcfService.NewdriverInstanceConfigured( Resources.NewDeviceDetected, successMessage, ToolTipIcon.Info, NotifyIconClickAction.LaunchConfiguration );
        }

        /// <summary>
        /// Replaces the list contents under the lock, then clears the outdated flag that a
        /// successful send left set.
        /// </summary>
        internal void UpdateListOfConfiguredDevices(IList<DriverInstanceInfo> configuredDevices)
        {
            lock (_configuredDevicesLocker)
            {
                _configuredDevices.Clear();
                _configuredDevices.AddRange(configuredDevices);
            }

            _isConfiguredDeviceListOutdated = false;
        }
        readonly List<DriverInstanceInfo> _configuredDevices = new List<DriverInstanceInfo>();

        public void ReleaseRTKAccess()
        {
            SynchronousReleaseExclusiveAccess();
        }

        public IList<DriverInstanceInfo> ConfiguredDevices
        {
            get
            {
                lock (_configuredDevicesLocker)
                {
                    // The copy is made under the lock so callers can iterate it while the stored
                    // list is replaced. The copy holds the same items as the stored list.
                    return new List<DriverInstanceInfo>(_configuredDevices);
                }
            }
        }

        /// <summary>
        /// Every wait uses this token, and it is also checked to skip sending. If it is never set,
        /// the default token is never cancelled. Cancelling it during a wait makes the wait throw
        /// OperationCanceledException.
        /// </summary>
        public CancellationToken CancellationToken { get; internal set; }


        public bool IsConfiguredDeviceListOutdated
        {
            get
            {
                return _isConfiguredDeviceListOutdated;
            }
        }


        public bool AreDevicesFullyInitialized
        {
            get
            {
                IList<DriverInstanceInfo> configuredDevices = ConfiguredDevices;
                // An empty list counts as fully initialized; otherwise the result is true only
                // when every device reports IsInitialized.
                if (configuredDevices.Any())
                {
                    return !configuredDevices.Any( x => !x.IsInitialized );
                }
                else
                {
                    return true;
                }
            }
        }

        public void CheckWCFMessageQueueAndSendIt()
        {
            _wcfService.CheckMessageToBeSend();
        }
        #endregion

        #region RTK access
        /// <summary>
        /// Refuses while the RTK is disconnected or active. The first call after a release sends a
        /// blocking request and warns the user if access was not granted. Later calls only refresh
        /// the flag from ICMHasExclusiveConfigurationAccess, so the warning appears once per
        /// request cycle.
        /// </summary>
        public bool GetRTKAccess()
        {
            if (!_hardwareMonitoringDispatcher.IsRTKConnected
                || _hardwareMonitoringDispatcher.IsRTKActive)
            {
                return false;
            }
            if (!_RTKAccessRequested)
            {
                // Set before sending, so later calls take the refresh branch until
                // ReleaseRTKAccess clears it.
                _RTKAccessRequested = true;
                SynchronousRequestExclusiveAccess();
                // _isRTKAccessGranted is written by HardwareMonitoringDispatcher_RTKAccessChanged;
                // after a timeout it keeps its previous value.
                if (!_isRTKAccessGranted)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, Resources.AutoConfigurationIsDelayed);
                    _log.Info(message);
                    _wcfService.NewdriverInstanceConfigured(Resources.NewDeviceDetected, message, ToolTipIcon.Warning,
                                                            NotifyIconClickAction.Close);
                }
            }
            else
            {
                _isRTKAccessGranted = !_hardwareMonitoringDispatcher.ICMHasExclusiveConfigurationAccess;
            }

            return _isRTKAccessGranted;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sends new driver configuration according to DecisionEngine Action.
        /// </summary>
        /// <param name="newHardware">Device whose configuration is sent to RTK.</param>
        /// <param name="instrumentName">Target instrument name, empty for a new instrument.</param>
        private void SendConfiguration( NewHardware newHardware, string instrumentName )
        {
            // Cleared first, so when access is missing, cancellation was already requested or the
            // wait times out, HandleReconfigurationResult reports an error without raising a
            // retry.
            _reconfigurationResult = false;
            _newTryNeeded = false;

            if (_isRTKAccessGranted)
            {
                if (CancellationToken.IsCancellationRequested == false)
                {
                    string driverBinaryName = newHardware.PluginProxy.DriverBinaryName;
                    string driverID = newHardware.DriverID;
                    var configuration  = newHardware.PluginProxy.SendFullConfiguration( newHardware.ModuleID, newHardware.AutoConfigurationID);

                    if (!SynchronousSendReconfigurationMessage( driverBinaryName, driverID, configuration, instrumentName ))
                    {
                        // A timed-out send clears the outdated flag that
                        // SynchronousSendReconfigurationMessage set, and the result flags stay
                        // false.
                        _isConfiguredDeviceListOutdated = false;
                        return;
                    }
                }
            }
        }

        private void SynchronousRequestExclusiveAccess()
        {
            // Resetting before sending means an earlier Set cannot end this wait, while a quick
            // response that arrives after the send is still caught.
            _messageEventResponse.Reset();
            _hardwareMonitoringDispatcher.RequestExclusiveAccess();
            // Waits up to 4 s. A timeout is only logged, and the caller reads the access flag
            // anyway.
            if (!_messageEventResponse.Wait(_defaultRequestTimout, CancellationToken))
            {
                _log.Error("RequestExclusiveAccess() timed out.");
            }
        }
        private void SynchronousReleaseExclusiveAccess()
        {
            // Cleared first so the next GetRTKAccess sends a fresh request; the outcome of the
            // wait is ignored.
            _RTKAccessRequested = false;
            _messageEventResponse.Reset();
            _hardwareMonitoringDispatcher.ReleaseExclusiveAccess();
            _messageEventResponse.Wait(_defaultRequestTimout, CancellationToken);
        }

        private bool SynchronousSendReconfigurationMessage( string driverBinaryName, string driverID, DriverConfiguration configuration, string instrumentName )
        {
            // Marked outdated before sending, so readers never see the list as current while a
            // change may be under way. This wait allows 120 s.
            _isConfiguredDeviceListOutdated = true;
            _messageEventResponse.Reset();
            _hardwareMonitoringDispatcher.SendReconfigurationMessage( driverBinaryName, driverID, configuration, instrumentName );
            return _messageEventResponse.Wait( _reconfigurationTimout, CancellationToken );
        }

        void HardwareMonitoringDispatcher_RTKAccessChanged( object sender, RTKAccessChangedEventArgs e )
        {
            // The flag is written before Set, so the thread released from the wait reads the new
            // value.
            _isRTKAccessGranted = e.IsAccessGranted;
            _messageEventResponse.Set();
        }

        void HardwareMonitoringDispatcher_ReconfigurationResultRaised( object sender, ReconfigurationResultEventArgs e )
        {
            // RequeueNeeded decides whether a failure raises a retry event instead of showing an
            // error notification.
            _reconfigurationResult = e.IsSucceed;
            _newTryNeeded = e.RequeueNeeded;
            _messageEventResponse.Set();
        }

        private void HandleReconfigurationResult( NewHardware newHardware, string successMessage, string errorMessage )
        {
            // On success the outdated flag stays set until UpdateListOfConfiguredDevices supplies
            // the new list.
            if( _reconfigurationResult )
            { 
                _log.Info(successMessage);
                _wcfService.NewdriverInstanceConfigured( Resources.NewDeviceDetected, successMessage, ToolTipIcon.Info, NotifyIconClickAction.LaunchConfiguration );
            }
            else
            {
                _isConfiguredDeviceListOutdated = false;
                _log.Info( errorMessage );
                if( _newTryNeeded )
                {
                    // Raised with the plugin proxy as sender and event args of the type
                    // OnNewHardwareConnected uses, rebuilt from the hardware. With no subscriber,
                    // the failure is only logged.
                    ReconfigurationTryNeeded?.Invoke( newHardware.PluginProxy, new NewHardwareEventArgs( newHardware.DriverID, newHardware.ModuleID, newHardware.AutoConfigurationID, newHardware.IsDDKDriver, newHardware.HardwareName ) );
                }
                else
                {
                    _wcfService.NewdriverInstanceConfigured( Resources.NewDeviceDetected, errorMessage, ToolTipIcon.Error, NotifyIconClickAction.Close );
                }
            }
        }

        #endregion

        #region Private fields
        /// <summary>
        /// The reconfiguration wait is 120000 ms (2 minutes); access request and release waits use
        /// 4000 ms.
        /// </summary>
        int _reconfigurationTimout = 120000;
        int _defaultRequestTimout = 4000;

        bool _isRTKAccessGranted;
        bool _reconfigurationResult;

        /// <summary>
        /// One event is shared by all request and response pairs, so only one synchronous exchange
        /// can be in flight at a time.
        /// </summary>
        ManualResetEventSlim _messageEventResponse = new ManualResetEventSlim();
        #endregion

        #region Events definition


        public event EventHandler<NewHardwareEventArgs> ReconfigurationTryNeeded;
        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls
        bool _newTryNeeded;

        /// <summary>
        /// Detaches the dispatcher handlers before disposing the event, so a later response cannot
        /// Set a disposed object. A second call does nothing.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( !disposedValue )
            {
                if( disposing )
                {
                    // Dispose managed state (managed objects)
                    _hardwareMonitoringDispatcher.RTKAccessChanged -= HardwareMonitoringDispatcher_RTKAccessChanged;
                    _hardwareMonitoringDispatcher.ReconfigurationResultRaised -= HardwareMonitoringDispatcher_ReconfigurationResultRaised;
                    _messageEventResponse.Dispose();
                }
                disposedValue = true;
            }
        }


        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose( true );
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guards _configuredDevices in UpdateListOfConfiguredDevices and ConfiguredDevices.
        /// </summary>
        object _configuredDevicesLocker = new object();
        /// <summary>
        /// Volatile because IsConfiguredDeviceListOutdated reads it without the lock.
        /// </summary>
        volatile bool _isConfiguredDeviceListOutdated;
        /// <summary>
        /// Set by GetRTKAccess and cleared only by SynchronousReleaseExclusiveAccess.
        /// </summary>
        private bool _RTKAccessRequested;
        #endregion
    }
}
