/*
 * Runs the hardware monitoring. StartUp checks the DDK license to choose an enumeration mode,
 * loads autoconfiguration plugins from the XML returned by the DDK enumerator, starts them on a
 * background task and opens a named-pipe WCF host. It then connects a dispatcher, a real-time
 * kernel communication thread and a reconfiguration manager, and hands the manager to the
 * notification handler. New-hardware events travel from each plugin proxy through the repository
 * to that handler. Configured-device updates travel from the dispatcher back to the manager and to
 * every plugin. The static flags IsRunningAsService and IsTerminating are process-wide state read
 * by other code.
 */
using System;
using System.ServiceModel;
using log4net;
using System.Xml;
using Mivotor.Chromeleon.DDK;
using System.Net;
using System.Threading;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Exceptions;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.WCF;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;
using Mivotor.Chromeleon.Common.Report;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.DecisionEngine;
using System.Diagnostics;
using Mivotor.Chromeleon.Common;
using Brimerel.Chromeleon.Common.LicenseManagement;
using Brimerel.Chromeleon.Instruments.Common;

using System.Collections.Concurrent;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.RTK_Communication;
using Mivotor.Common;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    public class HardwareMonitoringServiceWorker : IDisposable
    {
        /// <summary>
        /// StopService uses this as its plugin-stop wait, and GetStopTimeout adds one second of
        /// margin on top.
        /// </summary>
        private const int ServerStopTimeoutMs = 20000; // server waits max 20 seconds for all plugins to stop

        private static readonly ILog sm_Log =
            LogManager.GetLogger ("Brimerel.Chromeleon.Instruments.AutoConfiguration");

        /// <summary>
        /// Third argument to every DDK enumeration call: 1 when the DDKDeveloper license flag is
        /// granted, otherwise 0. StartService sets it anew on each start, before any enumeration is
        /// read.
        /// </summary>
        private int _mode;
        private const string UserId = "{E10F4AAE-51BF-4cac-8198-F3259824A0B4}";

        //hosting WCF Service
        private ServiceHost _serviceHost;
        private WcfHardwareMonitoring _wcfService;

        //plugins
        private IPluginRepository _plugInRepository;
        private IHardwareNotificationHandler _hardwareNotificationHandler;

        /// <summary>
        /// Source of the enumeration XML read in GetXmlDocumentFromType. Dispose casts it to
        /// IDisposable to release it.
        /// </summary>
        private ICmDDKEnum _cmDDKEnum;
        private IPluginCreator _objLoader;

        private RealTimeKernelCommunicationThread _realTimeKernelCommunicationThread;

        private HardwareMonitoringDispatcher _hardwareMonitoringDispatcher;
        private ReconfigurationManager _reconfigurationManager;

        /// <summary>
        /// Set by StartUp and reset to false at the end of every StopService.
        /// </summary>
        internal static bool IsRunningAsService { get; private set; }
        /// <summary>
        /// False while StartService runs normally. True once StopService begins, or after
        /// StartService fails.
        /// </summary>
        internal static bool IsTerminating { get; private set; }

        /// <summary>
        /// Default wiring: an enumerator built with an empty string and "V1", plus a creator,
        /// handler and repository that all share the class logger.
        /// </summary>
        public HardwareMonitoringServiceWorker()
            : this(new CmDdkEnum(string.Empty, "V1"), new PluginCreator(sm_Log), new HardwareNotificationHandler(sm_Log), new PluginRepository(sm_Log))
        {
        }

        /// <summary>
        /// When a handler is supplied, it is subscribed to the repository's new-hardware event
        /// here, so the repository must be non-null in that case. Dispose removes this
        /// subscription.
        /// </summary>
        internal HardwareMonitoringServiceWorker(ICmDDKEnum cmDDKEnum, IPluginCreator objectLoader, IHardwareNotificationHandler eventHandler, IPluginRepository internalCollection)
        {
            _cmDDKEnum = cmDDKEnum;
            _plugInRepository = internalCollection;
            _hardwareNotificationHandler = eventHandler;

            if (_hardwareNotificationHandler != null)
            {
                _plugInRepository.OnNewHardwareConnected += _hardwareNotificationHandler.NewHardwareNotification;
            }

            _objLoader = objectLoader;
        }

        /// <summary>
        /// Order matters. Plugins are loaded and started before the pipe opens, so a failed start
        /// throws HardwareMonitoringException without opening the WCF host. The WCF service must
        /// exist before the reconfiguration manager is built from it. Assigning the manager to the
        /// default handler starts that handler's polling task, so it happens only after the manager
        /// is constructed.
        /// </summary>
        public void StartUp(bool asService)
        {
            IsRunningAsService = asService;
            StartService();
            StartWcfHost();

            // init rtk communication
            _hardwareMonitoringDispatcher = new HardwareMonitoringDispatcher(_plugInRepository, sm_Log);
            _realTimeKernelCommunicationThread = new RealTimeKernelCommunicationThread(_hardwareMonitoringDispatcher);

            _reconfigurationManager = new ReconfigurationManager(_hardwareMonitoringDispatcher, _wcfService, sm_Log);

            _hardwareNotificationHandler.AssignReconfigurationManager(_reconfigurationManager);

            // Subscribed last, so every configured-device update it forwards finds the
            // reconfiguration manager already created.
            _hardwareMonitoringDispatcher.UpdatedConfiguredDevices += _hardwareMonitoringDispatcher_UpdatedConfiguredDevices;
        }


        /// <summary>
        /// Sends each configured-device list first to the reconfiguration manager, then to each
        /// plugin through the repository.
        /// </summary>
        private void _hardwareMonitoringDispatcher_UpdatedConfiguredDevices(object sender, UpdatedConfiguredDevicesEventArgs e)
        {
            _reconfigurationManager.UpdateListOfConfiguredDevices(e.ConfiguredDevices);

            _plugInRepository.UpdateListOfConfiguredDevices(e.ConfiguredDevices);
        }

        private void StartWcfHost()
        {
            _wcfService = new WcfHardwareMonitoring(sm_Log);

            // A ready-made service object is passed in rather than a type, which matches the
            // InstanceContextMode.Single behavior declared on WcfHardwareMonitoring. The endpoint
            // name below is appended to this base address.
            _serviceHost = new ServiceHost(_wcfService, new Uri("net.pipe://localhost/Chromeleon/AutoConfiguration/"));
            _serviceHost.AddServiceEndpoint(typeof(IWcfHardwareMonitoring), new NetNamedPipeBinding(), "HardwareMonitoringServicePipe");
            _serviceHost.Open();
            sm_Log.Info("WCF service host opened");
        }

        /// <summary>
        /// The host is closed before plugins stop, so no client calls are served during the stop.
        /// The kernel read thread is only asked to stop; this method does not wait for it.
        /// </summary>
        public void Stop()
        {
            _serviceHost.Close();
            sm_Log.Info("WCF service host closed");

            StopService();
            // kill also the RTK read thread
            if (_realTimeKernelCommunicationThread != null)
            {
                _realTimeKernelCommunicationThread.RequestStop();
            }
        }

        /// <summary>
        /// Compiled out of non-DEBUG builds. In DEBUG builds it acts only when the
        /// DEBUG_HARDWARE_MONITORING_SERVICE environment variable exists, whatever its value.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        [DebuggerStepperBoundary]
        public static void BreakHere()
        {
            if (Environment.GetEnvironmentVariable("DEBUG_HARDWARE_MONITORING_SERVICE") != null)
            {
                if (!Debugger.IsAttached)
                {
                    // This will prompt the debugger users if not already running in debugger.
                    Debugger.Launch();
                }
                else
                {
                    // This will cause a breakpoint, but not prompt the debugger users.
                    Debugger.Break();
                }
            }
        }

        /// <summary>
        /// 20000 ms plus 1000 ms gives 21 seconds, slightly longer than StopService's own plugin
        /// wait.
        /// </summary>
        public TimeSpan GetStopTimeout()
        {
            return TimeSpan.FromMilliseconds(ServerStopTimeoutMs + 1000);
        }

        #region Start/Stop

        /// <summary>
        /// Resets IsTerminating, picks the mode from the license, disposes any earlier plugins,
        /// loads new ones and starts them. Any exception is logged as fatal, sets IsTerminating and
        /// is rethrown as HardwareMonitoringException whose message combines every nested error
        /// message.
        /// </summary>
        public void StartService()
        {
            using var cts = new CancellationTokenSource();

            IsTerminating = false;
            try
            {
                _mode = IsDDKLicenseAvailable() ? 1 : 0;

                sm_Log.Info($"Starting the hardware monitoring {ProductInfo.VersionString ?? String.Empty} (process ID: {System.Diagnostics.Process.GetCurrentProcess().Id})");
                _plugInRepository.Clear();

                ParseAutoconfigurationDrivers();

                // Wait returns false after 10000 ms. Cancelling then makes the repository's start
                // loop throw before its next plugin, while plugins already started stay running,
                // and startup continues.
                if (!_plugInRepository.StartAsync(cts.Token).Wait(10000))
                {
                    // A token that comes from a CancellationTokenSource always reports
                    // CanBeCanceled as true, so the cancel always happens here.
                    if (cts.Token.CanBeCanceled)
                    {
                        cts.Cancel();
                    }
                }
            }
            catch (Exception ex)
            {
                if (cts.Token.CanBeCanceled)
                {
                    cts.Cancel();
                }

                String errorMessages = HardwareMonitoringException.AllErrorMessages(ex);

                String message = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                    Properties.Resources.ErrorHardwareMonitoringStartFailedFormat,
                    errorMessages);

                sm_Log.Fatal(message, ex);

                IsTerminating = true;

                // Only the formatted message goes with the thrown exception; the original
                // exception is recorded in the fatal log entry above.
                throw new HardwareMonitoringException(message);
            }
        }

        /// <summary>
        /// Stops all plugins within 20 seconds, then disposes them through Clear. On timeout it
        /// cancels the token and blocks until the stop task ends. The repository catches that
        /// cancellation, so the wait returns once the plugin currently stopping returns. Errors are
        /// logged and rethrown, and the finally block runs in every case.
        /// </summary>
        public void StopService()
        {
            IsTerminating = true;
            using var cts = new CancellationTokenSource();
            try
            {
                var stopTask = _plugInRepository.StopAsync(cts.Token);

                if (!stopTask.Wait(ServerStopTimeoutMs))
                {
                    if (cts.Token.CanBeCanceled)
                    {
                        sm_Log.Info("Plugins stop timed out");
                        cts.Cancel();
                        // Wait indefinitely for the task to finish.
                        stopTask.Wait();
                    }
                }

                // Clear unsubscribes and disposes every proxy, so plugins are always stopped
                // before they are disposed.
                _plugInRepository.Clear();

                sm_Log.Info("The hardware monitoring is terminating.");
            }
            catch (Exception ex)
            {
                sm_Log.Error(ex.Message, ex);
                throw;
            }
            finally
            {
                if (cts.Token.CanBeCanceled)
                {
                    cts.Cancel();
                }

                // Checked before the flag is reset below, so it reflects the value StartUp
                // received.
                if (!IsRunningAsService)
                {
                    sm_Log.Info(Properties.Resources.StopService_StoppedHardwareMonitoring);
                }
                IsRunningAsService = false;
            }
        }

        #endregion

        /// <summary>
        /// Requests the DDKDeveloper feature for this machine, identified by its DNS host name. The
        /// result is true only when the granted count for that flag is above zero.
        /// </summary>
        private bool IsDDKLicenseAvailable()
        {
            bool ddkLicenseIsAvailable = false;

            // The default services, the license client and the license administration are
            // registered only for the lifetime of this scope.
            using (new ServiceLocatorScope(new ServiceSetup(reg =>
            {
                reg.RegisterDefaultServices();
                reg.RegisterSingleton<ILicenseClient>(new LicenseClient(false));
                reg.RegisterSingleton<ILicenseAdministration>(new LicenseAdministration());
            })))
            {
                var licenseClient = ServiceLocator.GetService<ILicenseClient>();

                var flags = new LicenseFlagAssignments();
                flags["DDKDeveloper"] = 1;
                var user = new LicenseUserIdentification(LicenseUserIdentificationType.Machine, Guid.Empty, Dns.GetHostName(), DiscoveryUpdaterHelper.InstrumentServerOrgUnitId);
                ddkLicenseIsAvailable = licenseClient.GetLicense(user, new FeatureSet(flags)).GrantedLicense["DDKDeveloper"] > 0;

                sm_Log.Info("IsDDKLicenseAvailable: " + ddkLicenseIsAvailable);
            }

            return ddkLicenseIsAvailable;
        }

        /// <summary>
        /// For each child of the AutoConfigurationItem enumeration, asks the creator for a proxy
        /// and skips nodes that yield null. Each proxy receives its driver binary name from the
        /// DriverItem enumeration, matched by DriverID, and is then added to the repository.
        /// </summary>
        private void ParseAutoconfigurationDrivers()
        {
            XmlDocument autoConfigurationEnumDoc = GetXmlDocumentFromType("AutoConfigurationItem");
            // If the enumeration string is empty, the document is null and this line throws;
            // StartService catches that exception and reports a failed start.
            XmlNodeList xmlNodes = autoConfigurationEnumDoc.FirstChild.ChildNodes;

            foreach (XmlNode autoConfigurationNode in xmlNodes)
            {
                IPluginProxy proxy = _objLoader.CreateInstance(autoConfigurationNode);
                if (proxy != null)
                {
                    // The DriverItem enumeration is fetched again for every created proxy. A null
                    // result leaves DriverBinaryName unset.
                    XmlDocument driverItemXmlDoc = GetXmlDocumentFromType("DriverItem");

                    if (driverItemXmlDoc != null)
                    {
                        proxy.DriverBinaryName = GetDriverBinaryName(driverItemXmlDoc, proxy.DriverID);
                    }

                    _plugInRepository.Add(proxy);
                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty enumeration string, while malformed XML makes LoadXml
        /// throw XmlException. It reads the current _mode, so StartService must set the mode first.
        /// </summary>
        private XmlDocument GetXmlDocumentFromType(string type)
        {
            XmlDocument XmlDoc = null;

            string EnumeratorXml = _cmDDKEnum.GetEnumeration(type, CmVersion.DDK1AssemblyVersion, _mode);
            if (!string.IsNullOrEmpty(EnumeratorXml))
            {
                XmlDoc = new XmlDocument();
                XmlDoc.LoadXml(EnumeratorXml);
            }

            return XmlDoc;
        }

        /// <summary>
        /// Returns the first child whose DriverID node text equals driverID in an ordinal,
        /// case-sensitive comparison, rewrapped in a DriverItem element, or an empty string when
        /// nothing matches. Example: for driverID X and a child with inner XML
        /// &lt;DriverID&gt;X&lt;/DriverID&gt;&lt;B/&gt;, the result is
        /// &lt;DriverItem&gt;&lt;DriverID&gt;X&lt;/DriverID&gt;&lt;B/&gt;&lt;/DriverItem&gt;.
        /// </summary>
        private string GetDriverBinaryName(XmlDocument driverItemXmlDoc, string driverID)
        {
            string driverItem = String.Empty;
            XmlNodeList xmlNodesDdk = driverItemXmlDoc.FirstChild.ChildNodes;

            foreach (XmlNode currNode in xmlNodesDdk)
            {
                if (String.Equals(driverID, ReportHelper.FindNode(currNode, "DriverID").InnerText))
                {
                    driverItem = "<DriverItem>" + currNode.InnerXml + "</DriverItem>";
                    break;
                }
            }
            return driverItem;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Both event subscriptions are removed before any collaborator is disposed. Disposing the
        /// repository disposes every plugin proxy, and disposing the default handler cancels its
        /// polling task and waits up to two seconds for it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_hardwareNotificationHandler != null)
                    {
                        _plugInRepository.OnNewHardwareConnected -= _hardwareNotificationHandler.NewHardwareNotification;
                    }

                    if (_hardwareMonitoringDispatcher != null)
                    {
                        _hardwareMonitoringDispatcher.UpdatedConfiguredDevices -= _hardwareMonitoringDispatcher_UpdatedConfiguredDevices;
                    }

                    _realTimeKernelCommunicationThread?.Dispose();
                    _hardwareMonitoringDispatcher?.Dispose();
                    _plugInRepository?.Dispose();
                    _hardwareNotificationHandler?.Dispose();
                    ((IDisposable)_cmDDKEnum)?.Dispose();
                    _reconfigurationManager?.Dispose();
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

    namespace WCF
    {
        /// <summary>
        /// Immutable record of one tray notification, carrying title, text, icon and click action.
        /// WcfHardwareMonitoring queues these and forwards their fields to the subscribed client's
        /// callback.
        /// </summary>
        public class DriverConfiguredEventArgs : EventArgs
        {
            public DriverConfiguredEventArgs(string title, string message, System.Windows.Forms.ToolTipIcon icon, NotifyIconClickAction action)
            {
                Title = title;
                Message = message;
                Icon = icon;
                Action = action;
            }

            public string Title { get; }
            public string Message { get; }
            public System.Windows.Forms.ToolTipIcon Icon { get; }
            public NotifyIconClickAction Action { get; }
        }
    }
}
