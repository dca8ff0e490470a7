namespace Trace1300.Driver
{
    using System;
    using System.Reflection;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Diagnostics;
    using System.Threading;
    using System.Net;
    using System.Text;
    using System.Net.NetworkInformation;
    using Communication;
    using GcUtils;
    using Utils;
    using MethodParameters;
    using Trace1300.Driver.Properties;
    using Trace1300Utils;
    using Mivotor.Chromeleon.DDK;
    using Mivotor.Chromeleon.Symbols;
    using CmHelpers;
    using static CmHelpers.UnitConversion;
    using CmHelpers.CommunicationUtils;
    using GcUtils.ConfigurationHelper;
    using GcUtils.Defines;
    using GcUtils.Modules;
    using Defines = GcUtils.Defines;

    /// <summary>
    /// GC driver class.
    /// </summary>
    [Mivotor.Chromeleon.DDK.DriverID(DriverId)]
    public sealed class Driver : IDriver, IDriverSendReceive, IDriverInfo, IPortProvidingDriver, IDisposable
    {
        #region subclass

        /// <summary>
        /// Holds everything needed to rebuild a timed request. StopRequestDispatcher returns these
        /// definitions, and TryToReconnect re-adds the same polling after a reconnect.
        /// </summary>
        private class TimedRequestDefinition
        {
            public DispatchRequest Request { get; set; }
            public ResponseReceived ResponseHandler { get; set; }
            public Object[] Parameters { get; set; }
            public TimeSpan Period { get; set; }
            public TimeSpan SafeDelay { get; set; }
            public TimeSpan AllowedExecutionDelay { get; set; }
            public bool StartImmediately { get; set; }
            public Action<TimedRequestDefinition> OnCreate { get; set; }
            /// <summary>
            /// Live request built from this definition; StopRequestDispatcher cancels it and sets
            /// it to null before handing the definition back.
            /// </summary>
            public TimedRequest TimedRequest { get; set; }
        }

        /// <summary>
        /// Request response
        /// </summary>
        internal class RequestResponse
        {
            /// <summary>
            /// error occured
            /// </summary>
            internal bool HasError = false;

            /// <summary>
            /// requested data
            /// </summary>
            internal object RequestedData = null;

        }

        #endregion

        #region constants

        /// <summary>
        /// Max num of bytes that can be used for querying. Right now the GC hangs if we don't use less than or equal to 255 bytes.
        /// This value is probably related to the used communication buffer in the GC.
        /// Unfortunately the protocol doc says we are allowed to send 256 params.
        /// </summary>
        private const int MaxQuerySize = 255;
        /// <summary>
        /// Input ports created in InitPorts; GetStatus updates both with whether the GC state is
        /// Run.
        /// </summary>
        private const string InjectPortName1 = "TRACE_1300.Run1";
        private const string InjectPortName2 = "TRACE_1300.Run2";

        internal const int AuxControlModule = 0;
        internal const int ValveOvenModule = 1;

        #endregion

        #region members
        #region driver registration
        /// <summary>
        /// The driver ID to use for driver registration.
        /// </summary>
        public const string DriverId = "TRACE1300Series";

        /// <summary>
        /// The model number.
        /// </summary>
        public const string ModelNo = "TRACE1300/1310";
        public const string ModelNoEntryLevel = "TRACE1300E";
 
            #endregion
        #region communication setup
        /// <summary>
        /// Main link used by Execute; Init creates it as the demo or the LAN layer.
        /// </summary>
        private ICommunicationLayer m_CommunicationLayer = null;
        /// <summary>
        /// Layer used by the *ForSendReceive helpers. It may point to the main layer or to a
        /// temporary one, and IsDeviceMatchingConfiguration resets it to null when done.
        /// </summary>
        private ICommunicationLayer m_CommunicationLayerForSendReceive;
        private Trace1300Config m_Configuration = null;
        private readonly ConfigHelper m_ConfigurationHelper;
        private GcMain m_GcMain;
        private string m_ConfigurationString = null;
        private string m_DefaultConfigurationString = null;

        private readonly SendReceiveHelper m_SendReceiveHelper;
        
        private int m_PowerLineFrequency;
        /// <summary>
        /// Auto-reset event used as a lock around one send/receive exchange, so request and reply
        /// from two threads never interleave on the link.
        /// </summary>
        private EventWaitHandle m_CommunicationWh;
        /// <summary>
        /// Outer lock held for a complete multi-batch parameter or data transfer. Every path that
        /// holds both takes this one first.
        /// </summary>
        private EventWaitHandle m_AvoidReentranceWh;
        private IRequestDispatcher m_RequestDispatcher = null;
        private bool m_IsConnected = false;
        /// <summary>
        /// Count of consecutive failed exchanges. Execute stops retrying at 5, and any nonzero
        /// value makes generic port calls report a lost connection.
        /// </summary>
        private int m_InstIoErrorCnt = 0;
        #endregion
        #region module communication setup
        private List<IParam> m_DetailedStatusUpdateList = null;
        private List<IParam> m_StatusUpdateList = null;
        private Main_AcqFlags m_MainAcqFlags = null;
        private Main_StatusBytes m_OldMainStatusByte = null;
        private Main_StatusBytesEnl m_NewMainStatusByte = null;
        private Main_RemainingTime m_RemainingTime = null;
        private Main_ElapsedTime m_ElapsedTime = null;
        private Main_GCState m_GcState = null;
        private Main_GCSubStatus m_GcSubState = null;
        private Main_RampPosition m_RampPosition = null;
        private Main_DetectorStatus m_DetectorStatus = null;
        private Column_LeakCheckRemainingTime m_FrontColumnLeakCheckRemainingTime = null;
        private Column_LeakCheckRemainingTime m_BackColumnLeakCheckRemainingTime = null;
        private Mivotor.Chromeleon.DDK.IInputPort_Provider m_InjectPortAs1 = null;
        private Mivotor.Chromeleon.DDK.IInputPort_Provider m_InjectPortAs2 = null;


        #endregion
        #region sim mode setup
        private DemoFile m_DemoFile = null;
        #endregion
        #region misc variables
        /// <summary>
        /// bool used to toogle between Get(FullState) commands and GetState commands, to reduce communication load
        /// </summary>
        private bool m_ToogleGetFullStatus = false;

        /// <summary>
        /// Version of firmware as retrieved from meas. device
        /// </summary>
        private Version m_FirmwareVersion = null;
        #endregion
        #region generic port section
        /// <summary>
        /// indicates that the driver is connected to the MainDDK.
        /// </summary>
        private bool m_IsGenericPortConnected = false;

        /// <summary>
        /// stores if the drivers communication to the instrument has no error
        /// </summary>
        private ConnectionStatus m_ConnectionStatusForGenericPort = ConnectionStatus.Unknown;

        /// <summary>
        /// stores if the driver is currently in executing the method, regardless of any certain module, just a run
        /// </summary>
        private bool m_RunStatusForGenericPort = false;

        /// <summary>
        /// available autosampler ports
        /// </summary>
        private readonly string[] AsGenericPortNames = { "SerialAsPort" };

        /// <summary>
        /// available autosampler ports, as of firmware version 7.5
        /// </summary>
        private readonly string[] AsNewGenericPortNames = { "SerialAsPort", "SerialAsPort2" };

        #endregion
        #region debug options
        /// <summary>
        /// The Stream where dump should be written to
        /// </summary>
        private StreamWriter m_DebugFile = null;

        #endregion

        #region version checks
        /// <summary>
        /// Minimum FW Version that supports the device 'extended info' as used in Eluent Organizer
        /// </summary>
        internal readonly Version ExtendedInfoSupportVersion = new Version(2, 0);

        /// <summary>
        /// Minimum FW Version that supports the valve oven
        /// </summary>
        private readonly Version m_ValveOvenSupportVersion = new Version(2, 0);

        /// <summary>
        /// Minimum FW Version that supports the enhanced aux carriers
        /// </summary>
        internal readonly Version EnhancedAuxCarriersVersion = new Version(2, 0);

        /// <summary>
        /// Minimum FW Version that uses the new valve definition format
        /// </summary>
        internal readonly Version ValveTypeSupportVersion = new Version(3, 0);

        /// <summary>
        /// Minimum FW Version that supports Ceramic FIDs (600Hz) FID
        /// </summary>
        internal readonly Version FID600HzSupportVersion = new Version(5, 6);

        #endregion
        #region sample rates

        /// <summary>
        /// Sample intervals for 60 Hz power (in ms)
        /// </summary>
        private readonly int[] m_SampleRatesFor60Hz = { 1, 2, 5, 10, 15, 30, 60, 120, 240, 300, 600 };

        /// <summary>
        /// Sample intervals for 50 Hz power (in ms)
        /// </summary>
        private readonly int[] m_SampleRatesFor50Hz = { 1, 2, 5, 10, 25, 50, 100, 200, 300, 600 };

        /// <summary>
        /// Expected data index, to detect missing data points pro channel, regardless of channel sample rates
        /// </summary>
        private int[] m_ExpectedDataIndex = new int[4];

        #endregion

        #region generic port
        /// <summary>
        /// Gets the As generic ports.
        /// </summary>
        private List<GenericPortWrapper> m_As1310GenericPorts = new List<GenericPortWrapper>();

        #endregion


        /// <summary>
        /// Synchronization object for reading and writing parameters
        /// </summary>
        private object m_MethodParameterSyncObject = new object();
        /// <summary>
        /// Request dispatcher timed requests which are currently in the queue.
        /// </summary>
        private readonly List<TimedRequestDefinition> m_ActiveTimedRequests = new List<TimedRequestDefinition>();
        #endregion

        #region construction/deconstruction

        /// <summary>
        /// Driver object constructor.
        /// </summary>
        /// <see cref="System.Object"/>
        public Driver()
        {
            this.m_ConfigurationHelper = new ConfigHelper();
            this.m_SendReceiveHelper = new SendReceiveHelper();

            // Both events start signalled so the first EnterCriticalSection passes at once.
            // AutoReset lets exactly one waiter through per Set.
            this.m_CommunicationWh = new EventWaitHandle(true, EventResetMode.AutoReset);
            this.m_AvoidReentranceWh = new EventWaitHandle(true, EventResetMode.AutoReset);
            m_RequestDispatcher = new TimedRequestDispatcher();
            m_RequestDispatcher.ExecuteRequestInParallel = false;    //Request must not be executed in parallel, otherwise we get problems with streaming data.


            m_IsConnected = false;
            m_IsGenericPortConnected = false;
            Type type = this.GetType();
            try
            {
                // The default configuration is loaded so the Configuration getter has a value
                // before the host sets one. A failure is rethrown because the driver cannot be
                // built without it.
                this.m_Configuration = this.m_ConfigurationHelper.GetDefaultConfiguration(type, out this.m_DefaultConfigurationString);
                this.m_ConfigurationString = this.m_DefaultConfigurationString;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Trace1300Driver: Unable to read XML - " + e.Message);
                throw;
            }
        }

        #endregion

        #region IGenericPortCall implementations

        /// <summary>
        /// Does a generic port call.
        /// </summary>
        /// <param name="portIndex">The generic port index in the m_As1310GenericPorts list</param>
        /// <param name="byteArray">The data to send.</param>
        /// <returns>output string.</returns>
        private Trace1300Utils.AsRoutingProtocol DoGenericPortCall(int portIndex, byte[] byteArray)
        {
            try
            {
                byte[] output;
                // The port index travels as the command's second byte: it is the position of the
                // port in m_As1310GenericPorts, so 0 or 1.
                ReceiveStatus executionResult = this.ExecuteGenericPortRequest(CommandID.SendAutosamplerCommand, (byte)portIndex, byteArray, out output);

                switch (executionResult)
                {
                    // Acknowledge and data both count as success, and the reply bytes are handed
                    // back as ASCII text.
                    case ReceiveStatus.Acknowledge:
                    case ReceiveStatus.Data:
                        return new Trace1300Utils.AsRoutingProtocol(true, Encoding.ASCII.GetString(output));
                    case ReceiveStatus.NotConnected:
                        return new Trace1300Utils.AsRoutingProtocol(Trace1300Utils.ErrorCode.NotConnected);
                    case ReceiveStatus.IOError:
                        return new Trace1300Utils.AsRoutingProtocol(Trace1300Utils.ErrorCode.LostConnection);
                    // Every other status, InstError included, is reported with the CoolDown error
                    // code.
                    default:
                        return new Trace1300Utils.AsRoutingProtocol(Trace1300Utils.ErrorCode.CoolDown);
                }
            }
            catch (Exception ex)
            {
                return new Trace1300Utils.AsRoutingProtocol(ex);
            }
        }

        #endregion

        #region IDevice implementations

        /// <summary>
        /// Current driver configuration.
        /// </summary>
        string IDriver.Configuration
        {
            get
            {
                return this.m_ConfigurationString;
            }
            set
            {
                try
                {
                    this.m_ConfigurationString = value;
                    this.m_Configuration = this.m_ConfigurationHelper.ExtractConfiguration(value);
                    // Runs after parsing because the range adjustment, the demo file path and the
                    // power line default all read the new m_Configuration.
                    AdjustTemperatureRange();
                    AdjustSupportedModules();
                    // Any earlier recording file is closed, and a new one is opened only in Record
                    // mode.
                    CreateDemoFile();
                    // set a default power line frequency even if the real value for it cannot be received (e.g. because in simulation mode or no communikation)
                    m_PowerLineFrequency = m_Configuration.PowerlineFrequency;
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(ErrorMessages.SetConfiguration, e.Message));
                }
            }
        }


        /// <summary>
        /// <see cref="IDriver.Connect"/>
        /// </summary>
        public void Connect()
        {
            // The error count is cleared even when already connected, so a repeated Connect starts
            // with a full retry budget.
            m_InstIoErrorCnt = 0;

            if (m_IsConnected)
            {
                return;
            }

            try
            {
                if (this.m_Configuration != null &&
                    this.m_Configuration.EnableLogging)
                {
                    CreateDumpFile();
                }

                // Timed requests left from an earlier session are cancelled before the link opens,
                // waiting up to 10 s for a running request to end.
                StopRequestDispatcher(true, 10000);

                if (this.m_CommunicationLayer != null && !this.m_CommunicationLayer.IsConnected)
                {
                    this.m_CommunicationLayer.Open();
                }

                // Set before the configuration check because Execute refuses to send while
                // m_IsConnected is false.
                m_IsConnected = true;

                // In simulation there is no instrument to compare with, so the check is skipped.
                if (!IsDemoModeActive && !IsDeviceMatchingConfiguration())
                {
                    throw new Exception(ErrorMessages.ExceptionTextConfigMismatch);
                }

                if (!IsDemoModeActive)
                {
                    // Firmware below ExtendedInfoSupportVersion (2.0) is refused only when the
                    // configuration enables the version check.
                    if (!SupportsExtendedInfo && this.m_Configuration != null && this.m_Configuration.ActivateFirmwareVersionCheck)
                    {
                        throw new Exception(ErrorMessages.FirmwareVersionTooOld);
                    }

                    OptionalKeypadLock();
                    GetPowerLineFrequency(out this.m_PowerLineFrequency);

                    //Set time and date to avoid that instrument may start up with invalid dates.
                    DateTime now = DateTime.Now;
                    var newDate = new Main_Date(now);
                    var newTime = new Main_Time(now);
                    // Both auto-start options go to the GC in the same download as the clock
                    // values.
                    var autostart = new Config_OvenAutoStartOvenEnable(OnOff.Off);
                    var autoPrepRun = new Config_OvenAutoPrepRunEnable(OnOff.Off);

                    this.SendParameters(new List<IParam> { newDate, newTime, autostart, autoPrepRun });
                }

                // In simulation this is the only place auto-start is switched off. A failure is
                // audited but does not abort the connect.
                if (this.m_GcMain != null)
                {
                    // And now turn the autostart setting to off in order to avoid the instrument will be started if in auto-start mode
                    Config_OvenAutoStartOvenEnable autostart = new Config_OvenAutoStartOvenEnable();
                    autostart.Value = OnOff.Off;
                    if (!SendParameters(new List<IParam> { autostart }))
                    {
                        m_GcMain.ReportAuditMessage(AuditLevel.Error, ErrorMessages.FailedToSetAutoStartToFalse);
                    }

                    m_GcMain.Connect();
                    // A new Guid in the thread name gives each connection a distinct worker name.
                    m_RequestDispatcher.Start("Trace1300WorkerThread" + Guid.NewGuid().ToString(), ThreadPriority.Normal);
                }
                // Set last so autosampler calls are refused until every step above has succeeded.
                m_IsGenericPortConnected = true;

                UpdateConnectionStatusForGenericPortListener();
            }
            catch
            {
                // On any failure both flags drop and an opened link is closed before rethrowing,
                // so the driver is left fully disconnected.
                m_IsConnected = false;
                m_IsGenericPortConnected = false;
                if ((this.m_CommunicationLayer != null) && (this.m_CommunicationLayer.IsConnected))
                {
                    this.m_CommunicationLayer.Close();
                }

                throw;
            }
        }

        /// <summary>
        /// <see cref="IDriver.Disconnect"/>
        /// </summary>
        public void Disconnect()
        {
            if (!m_IsConnected)
            {
                return;
            }
            else
            {
                if (this.m_GcMain != null)
                {
                    this.m_GcMain.Disconnect();
                }

                m_IsGenericPortConnected = false;

                UpdateConnectionStatusForGenericPortListener();

                // The keypad is unlocked only while the link is open and no error has been
                // counted, because a send on a dead link would start the reconnect loop in
                // Execute.
                if (!this.IsDemoModeActive && 
                    this.m_CommunicationLayer != null && 
                    this.m_CommunicationLayer.IsConnected &&
                    this.m_InstIoErrorCnt == 0)
                {
                    ForceKeypadLocked(false);
                }
            }

            this.m_InstIoErrorCnt = 0;
            // Polling stops before the link closes, so no timed request runs against a closed
            // layer.
            StopRequestDispatcher();
            if (m_RequestDispatcher != null)
            {
                m_RequestDispatcher.AbortAllRequest();
            }

            if ((this.m_CommunicationLayer != null))
            {
                this.m_CommunicationLayer.Close();
            }

            // At most one 1.5 s pause, and only when some autosampler client still holds a port;
            // the Disconnected status has already been fired to those listeners above.
            foreach (var port in this.m_As1310GenericPorts)
            {
                if (port.AllocatedBy != null && port.AllocatedBy.Count > 0)
                {
                    Thread.Sleep(1500);
                    break;
                }
            }

            CloseDumpFile();

            // Cleared last; until here Execute can still send.
            m_IsConnected = false;
        }

        /// <summary>
        /// Stops the request dispatcher. This will also lead to remoe of all currently registered timed requests (<see cref="m_ActiveTimedRequests"/>).
        /// </summary>
        /// <param name="waitForCompletion">true to wait till all currently active request ended, false otherwise</param>
        /// <param name="timeoutInMs">timeout in milliseconds</param>
        /// <returns>the list of all detector timed requests after the action (will be empty except for some cases)</returns>
        private List<TimedRequestDefinition> StopRequestDispatcher(bool waitForCompletion = true, int timeoutInMs = 2000)
        {
            // The list lock keeps AddTimedRequest from adding an entry while entries are cancelled
            // and copied.
            lock (m_ActiveTimedRequests)
            {
                // Definitions never started or already cancelled are dropped, so only live polling
                // is returned for re-adding.
                m_ActiveTimedRequests.RemoveAll(tr => (null == tr.TimedRequest) || (tr.TimedRequest.IsCancled));

                if (m_RequestDispatcher != null)
                {
                    m_RequestDispatcher.ClearAllRequest();
                    // Queued requests are cleared before Stop so none of them starts during
                    // shutdown.
                    m_RequestDispatcher.Stop(waitForCompletion, timeoutInMs);
                }

                m_ActiveTimedRequests.ForEach(tr =>
                {
                    if (tr.TimedRequest != null)
                    {
                        tr.TimedRequest.Cancel();
                    }
                    // TimedRequest is nulled so AddTimedRequest can later build a fresh request
                    // from the same definition.
                    tr.TimedRequest = null;
                });

                // A copy is returned because the shared list is cleared next; TryToReconnect
                // re-adds these after a successful reconnect.
                var retVal = new List<TimedRequestDefinition>(m_ActiveTimedRequests);
                m_ActiveTimedRequests.Clear();

                return retVal;
            }
        }

        /// <summary>
        /// <see cref="IDriver.Exit"/>
        /// </summary>
        public void Exit()
        {
            // Only the reference is dropped here; the layer itself is not closed.
            this.m_CommunicationLayer = null;
            if (this.m_CommunicationWh != null)
            {
                this.m_CommunicationWh.Close();
                this.m_CommunicationWh = null;
            }
            if (this.m_RequestDispatcher != null)
            {
                ((IDisposable)this.m_RequestDispatcher).Dispose();
                this.m_RequestDispatcher = null;
            }

            // unregister generic ports and delete instances.
            foreach (GenericPortWrapper port in this.m_As1310GenericPorts)
            {
                // Handlers are detached before the list is cleared, so a port still held by the
                // host can no longer call into this driver.
                port.PortCall -= new GenericPortWrapper.PortCallEventHandler(this.OnGenericPortCall);
            }

            this.m_As1310GenericPorts.Clear();

            if (this.m_GcMain != null)
            {
                this.m_GcMain.Dispose();
            }
        }

        /// <summary>
        /// <see cref="IDriver.Init"/>
        /// </summary>
        public void Init(IDDK ddk)
        {
            this.DDK = ddk;

            if (this.m_Configuration != null)
            {
                // The firmware version comes from the stored configuration, not from the
                // instrument. Every Supports* check depends on it, so it must be set before
                // CreateGc and FillStatusUpdateLists.
                m_FirmwareVersion = new Version(this.m_Configuration.MajorFirmwareVersion,
                                                this.m_Configuration.MinorFirmwareVersion);

                IsDemoModeActive = this.m_Configuration.OperationMode == OperationMode.Simulation;

                // On duplicate module names neither a communication layer nor the status lists are
                // created, because the method returns here.
                if (!CreateGc())
                {
                    return;
                }

                if (IsDemoModeActive)
                {
                    m_CommunicationLayer = new DemoCommunication(this);
                    // The timeout is whole seconds; e.g. TimeoutInSec 5 gives 00:00:05.
                    m_CommunicationLayer.ReceiveTimeout = new TimeSpan(0, 0, m_Configuration.TimeoutInSec);
                }
                else
                {
                    IPAddress address;
                    // Only a literal IP address is accepted; a host name fails TryParse and
                    // throws.
                    if (IPAddress.TryParse(this.m_Configuration.IpAddress, out address))
                    {
                        m_CommunicationLayer = new LanCommunication(address, m_Configuration.TCPPort, this);
                        m_CommunicationLayer.ReceiveTimeout = new TimeSpan(0, 0, m_Configuration.TimeoutInSec);
                    }
                    else
                    {
                        throw new Exception(string.Format(ErrorMessages.InvalidIpAddress, m_Configuration.IpAddress));
                    }
                }
            }
            // Also runs without a configuration; the firmware version is then null, so the older
            // status byte parameter is chosen.
            FillStatusUpdateLists();
        }

        /// <summary>
        /// <see cref="IDriverSendReceive.OnSendReceive"/>
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void OnSendReceive(IDDK cmDDK, string inputString, out string outputString)
        {
            // The output stays empty when deserializing yields null or throws, so the caller then
            // gets an empty string rather than a serialized error.
            outputString = string.Empty;
            try
            {
                Trace1300Utils.SendReceiveRequest request = this.m_SendReceiveHelper.Deserialize(inputString);
                if (request != null)
                {
                    switch (request.RequestType)
                    {
                        case Trace1300Utils.SendReceiveRequestType.GetDemoFiles:
                            outputString = GetDemoFilesForSendReceive(request);
                            break;
                        case Trace1300Utils.SendReceiveRequestType.GetConfigFromGc:
                            outputString = GetConfigurationFromGcForSendReceive(request);
                            break;
                        case Trace1300Utils.SendReceiveRequestType.LanTest:
                            outputString = LanTestForSendReceive(request);
                            break;
                        case Trace1300Utils.SendReceiveRequestType.SendConfigToGc:
                            outputString = SendConfigurationToGcForSendReceive(request);
                            break;
                        // For an unknown type the request is marked failed but not serialized, so
                        // outputString stays empty.
                        default:
                            request.ErrorId = "UnknownRequest";
                            request.Success = false;
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                this.HandleSendReceiveException(exp);
            }
        }

        /// <summary>
        /// Creates a request answer for a wrong request type
        /// </summary>
        /// <returns>a request answer with errorid, success and the request type</returns>
        private Trace1300Utils.SendReceiveRequest CreateWrongRequestTypeAnswer()
        {
            return new Trace1300Utils.SendReceiveRequest() { ErrorId = "WrongRequestType", Success = false };
        }

        /// <summary>
        /// Gets the demo files as string to be given back via sendreceive
        /// </summary>
        private string GetDemoFilesForSendReceive(Trace1300Utils.SendReceiveRequest request)
        {
            if (request != null)
            {
                bool success = false;
                request.DemoFileNames = DriverSendReceiveHelper.GetDemoFileNames(this, out success);
                request.Success = success;
                if (!success)
                {
                    request.ErrorId = "ExceptionInDriver";
                }
            }
            else
            {
                request = CreateWrongRequestTypeAnswer();
            }

            return this.m_SendReceiveHelper.Serialize(request);
        }

        /// <summary>
        /// Gets the configuration from a real GC for sendreceive
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private string GetConfigurationFromGcForSendReceive(Trace1300Utils.SendReceiveRequest request)
        {
            if (request != null)
            {
                if (request.Config == null)
                {
                    request.ErrorId = "EmptyInputConfiguration";
                    request.Success = false;
                }
                else if (request.Config.OperationMode == OperationMode.Simulation)
                {
                    // In simulation the default configuration is returned instead of a device
                    // query; this also overwrites m_DefaultConfigurationString.
                    request.Config = m_ConfigurationHelper.GetDefaultConfiguration(this.GetType(), out this.m_DefaultConfigurationString);
                    request.Success = true;
                }
                else
                {
                    bool comInstwasCreated = false;
                    if (!CreateRealTempComLayer(request, out comInstwasCreated))
                    {
                        return this.m_SendReceiveHelper.Serialize(request);
                    }

                    // try querying the device configuration from GC
                    try
                    {
                        // Starts from the defaults and copies only the connection settings from
                        // the request; every other value is filled by the GC query below.
                        Trace1300Config config = m_ConfigurationHelper.GetDefaultConfiguration(this.GetType(), out this.m_DefaultConfigurationString);
                        config.OperationMode = request.Config.OperationMode;
                        config.IpAddress = request.Config.IpAddress;
                        config.TCPPort = request.Config.TCPPort;
                        config.TimeoutInSec = request.Config.TimeoutInSec;
                        config.InitialConfiguration = false;
                        // Data is queried only on an open link that reports no instrument error.
                        if (this.m_CommunicationLayerForSendReceive.IsConnected &&
                            this.m_CommunicationLayerForSendReceive.InstError == ErrorID.None)
                        {
                            // get the data
                            if (DriverSendReceiveHelper.GetConfigurationFromGc(this, config))
                            {
                                request.Success = true;
                                request.Config = config;
                            }
                            else
                            {
                                request.Success = false;
                                request.ErrorId = "FailedQueryingConfig";
                            }
                        }
                        else
                        {
                            request.Success = false;
                            request.ErrorId = "FailedToConnect";
                        }

                        // Only a layer opened for this request is closed; a reused main layer
                        // stays open for the running session.
                        if (comInstwasCreated)
                        {
#pragma warning disable S3966 // Complains regarding ignored return value, Close() does not have return value
                            this.m_CommunicationLayerForSendReceive.Close();
#pragma warning restore S3966
                        }
                    }
                    catch (Exception exp)
                    {
                        request.ErrorId = "ExceptionInDriver";
                        request.Success = false;
                        HandleSendReceiveException(exp);
                    }
                }
            }
            else
            {
                request = CreateWrongRequestTypeAnswer();
            }

            return this.m_SendReceiveHelper.Serialize(request);
        }

        /// <summary>
        /// Executes the lan test (simulation or lan) for sendreceive
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private string LanTestForSendReceive(Trace1300Utils.SendReceiveRequest request)
        {
            if (request != null)
            {
                if (request.Config == null)
                {
                    request.ErrorId = "EmptyInputConfiguration";
                    request.Success = false;
                }
                else if (request.Config.OperationMode == OperationMode.Simulation)
                {
                    request.Success = true;
                }
                else
                {
                    bool comInstwasCreated = false;
                    if (!CreateRealTempComLayer(request, out comInstwasCreated))
                    {
                        return this.m_SendReceiveHelper.Serialize(request);
                    }

                    // try open GC and querying a param from GC
                    try
                    {
                        // Reading one small parameter tests both the TCP link and the protocol;
                        // success also needs the GC to return a value.
                        Config_ManufactureDate manufactureDateParam = new Config_ManufactureDate();
                        if ((GetParametersForSendReceive(new List<IParam> { manufactureDateParam })))
                        {
                            request.Success = manufactureDateParam.HasValue;
                        }
                        else
                        {
                            request.Success = false;
                            request.ErrorId = "FailedToGetParameters";
                        }
                        if (comInstwasCreated)
                        {
#pragma warning disable S3966 // Complains regarding ignored return value, Close() does not have return value
                            this.m_CommunicationLayerForSendReceive.Close();
#pragma warning restore S3966
                        }
                    }
                    catch (Exception exp)
                    {
                        request.ErrorId = "ExceptionInDriver";
                        request.Success = false;
                        HandleSendReceiveException(exp);
                    }
                }
            }
            else
            {
                request = CreateWrongRequestTypeAnswer();
            }

            return this.m_SendReceiveHelper.Serialize(request);
        }

        /// <summary>
        /// Sends the configuration to a GC for sendreceive
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private string SendConfigurationToGcForSendReceive(Trace1300Utils.SendReceiveRequest request)
        {
            if (request != null)
            {
                if (request.Config == null)
                {
                    request.ErrorId = "EmptyInputConfiguration";
                    request.Success = false;
                }
                else if (request.Config.OperationMode == OperationMode.Simulation)
                {
                    request.Success = true;
                    // Do nothing
                }
                else
                {
                    bool comInstwasCreated = false;
                    if (!CreateRealTempComLayer(request, out comInstwasCreated))
                    {
                        return this.m_SendReceiveHelper.Serialize(request);
                    }

                    try
                    {
                        if (DriverSendReceiveHelper.SendConfigurationToGc(request.Config, this))
                        {
                            request.Success = true;
                            int powerlineFrequency;
                            // The frequency is read back after the download and put into the
                            // returned configuration; it falls back to 60 if it cannot be read.
                            GetPowerLineFrequencyForSendReceive(out powerlineFrequency);
                            request.Config.PowerlineFrequency = powerlineFrequency;
                        }
                        else
                        {
                            request.Success = false;
                            request.ErrorId = "FailedToDownloadConfiguration";
                        }
                        if (comInstwasCreated)
                        {
#pragma warning disable S3966 // Complains regarding ignored return value, Close() does not have return value
                            this.m_CommunicationLayerForSendReceive.Close();
#pragma warning restore S3966
                        }
                    }
                    catch (Exception exp)
                    {
                        request.ErrorId = "ExceptionInDriver";
                        request.Success = false;
                        HandleSendReceiveException(exp);
                    }
                }
            }
            else
            {
                request = CreateWrongRequestTypeAnswer();
            }

            return this.m_SendReceiveHelper.Serialize(request);
        }

        /// <summary>
        /// Handles an exception during sendreceive
        /// </summary>
        /// <param name="exp">the exception</param>
        private void HandleSendReceiveException(Exception exp)
        {
            if (this.DDK != null)
            {
                this.DDK.AuditMessage(AuditLevel.Error, String.Format(ErrorMessages.SendReceiveException, exp.Message));
                this.DDK.AuditMessage(AuditLevel.Debug, exp.StackTrace);
            }

            this.DumpWithTime(string.Format(ErrorMessages.SendReceiveException, exp.Message, exp.StackTrace));
        }

        /// <summary>
        /// Creates <see cref="m_CommunicationLayerForSendReceive"/> Communication Layer which can be used to query configuration or to send config or to test the lan connection
        /// </summary>
        /// <param name="request">The sendreceive request</param>
        /// <param name="comInstwasCreated">indicates whether <see cref="m_CommunicationLayerForSendReceive"/> was created (and isconnected) or an exisiting connection can be used</param>
        /// <returns>true, if a communication layer is ready, otherwise false</returns>
        private bool CreateRealTempComLayer(Trace1300Utils.SendReceiveRequest request, out bool comInstwasCreated)
        {
            comInstwasCreated = false;

            if ((request == null) || (request.Config == null))
            {
                return false;
            }

            Trace1300Utils.Trace1300Config config = request.Config;
            // Reset on every call, so a layer from an earlier request is never reused unless it is
            // the main one.
            this.m_CommunicationLayerForSendReceive = null;

            if (config.OperationMode != OperationMode.Simulation)
            {
                // The main link is shared only when it is open and its address, port and timeout
                // all equal the request's values.
                LanCommunication lanCom = this.m_CommunicationLayer as LanCommunication;
                if ((lanCom != null) && (lanCom.IsConnected))
                {
                    IPAddress newAddr = IPAddress.Parse(config.IpAddress);
                    // Both addresses are compared in their parsed text form, so two spellings of
                    // the same address still match.
                    if (lanCom.IPAddress.ToString() == newAddr.ToString() &&
                        lanCom.Port == config.TCPPort &&
                        lanCom.ReceiveTimeout.Seconds == config.TimeoutInSec)
                    {
                        this.m_CommunicationLayerForSendReceive = this.m_CommunicationLayer;
                    }
                }

                if (this.m_CommunicationLayerForSendReceive == null)
                {
                    try
                    {
                        this.m_CommunicationLayerForSendReceive = new LanCommunication(IPAddress.Parse(config.IpAddress), config.TCPPort, this);
                        this.m_CommunicationLayerForSendReceive.ReceiveTimeout = new TimeSpan(0, 0, config.TimeoutInSec);
                        this.m_CommunicationLayerForSendReceive.Open();
                        // Marks the layer as owned by this call; the caller closes it when done.
                        comInstwasCreated = true;
                    }
                    catch (Exception)
                    {
                        request.Success = false;
                        request.ErrorId = "FailedToConnect";
                        if (this.DDK != null)
                        {
                            DDK.AuditMessage(AuditLevel.Error, ErrorMessages.FailedToConnectToGc);
                        }

                        return false;
                    }
                }
                return true;
            }
            // Simulation needs no layer, so the field stays null.
            return true;
        }


        #endregion
        #region internal instrument control

        /// <summary>
        /// Creates the dump file for comm channel debug dumps
        /// </summary>
        private void CreateDumpFile()
        {
            if (this.m_DebugFile != null)
            {
                return;
            }

            string dumpLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Short date and time text depends on the culture, so its separators ':', '.' and '/'
            // are replaced with '_' to form a valid file name.
            string dumpFileName = "Trace1300" + DateTime.Now.ToShortDateString() + "_" + DateTime.Now.ToShortTimeString();
            dumpFileName = dumpFileName.Replace(":", "_");
            dumpFileName = dumpFileName.Replace(".", "_");
            dumpFileName = dumpFileName.Replace("/", "_");
            dumpFileName += ".dmp";

            // GetDirectoryName returns null for a root path; then no dump file is written and
            // DumpWithTime stays silent.
            if (dumpLocation != null)
            {
                // FileMode.Create truncates an existing file, which happens when two connects fall
                // into the same minute.
                FileStream dmpFileStream = File.Open(Path.Combine(dumpLocation, dumpFileName), FileMode.Create);

                this.m_DebugFile = new StreamWriter(dmpFileStream);
            }

            if (this.m_DebugFile != null)
            {
                this.m_DebugFile.WriteLine("======================================================================");
                this.m_DebugFile.WriteLine("Driver created at " + DateTime.Now.ToString() + " " + DateTime.Now.Millisecond.ToString());
                this.m_DebugFile.WriteLine("");
            }
        }

        /// <summary>
        /// Close the dump file (if opened)
        /// </summary>
        private void CloseDumpFile()
        {
            if (this.m_DebugFile != null)
            {
                this.m_DebugFile.Flush();
                this.m_DebugFile.Close();
                this.m_DebugFile = null;
            }
        }

        /// <summary>
        /// Lock to sync conccurent dumping to file calls
        /// </summary>
        private readonly object m_DumpFileLock = new object();

        /// <summary>
        /// Dumps with time.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="args">The args.</param>
        internal void DumpWithTime(string line, params object[] args)
        {
            // Returns early so callers can log freely while logging is off.
            if (this.m_DebugFile == null)
            {
                return;
            }

            try
            {
                // Dispatcher, generic port and host threads log concurrently; the lock keeps their
                // lines whole on the shared StreamWriter.
                lock (this.m_DumpFileLock)
                {
                    StringBuilder sb = new StringBuilder();
                    DateTime now = DateTime.Now;

                    // Add date and time to log
                    sb.Append(now.ToString(CultureInfo.InvariantCulture));
                    sb.Append(" ");
                    sb.Append(now.Millisecond.ToString(CultureInfo.InvariantCulture));
                    sb.Append("\t");

                    // Format the log line
                    if (args.Length > 0)
                    {
                        // Formatting happens only when arguments are passed, so a plain line
                        // containing braces, such as an exception message, does not throw
                        // FormatException.
                        sb.AppendFormat(CultureInfo.InvariantCulture, line, args);
                    }
                    else
                    {
                        sb.Append(line);
                    }

                    this.m_DebugFile.WriteLine(sb.ToString());
                }
            }
            catch (Exception ex)
            {
                // A logging failure never reaches the caller.
                Trace.WriteLine("Exp message: " + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Gets the DDK.
        /// </summary>
        public IDDK DDK { get; private set; }

        /// <summary>
        /// Gets the DDK main device.
        /// </summary>
        /// <value>The DDK main device.</value>
        public IDevice DDKMainDevice { get; internal set; }

        /// <summary>
        /// <see cref="IDriverInfo.DumpWithTime"/>
        /// </summary>
        void IDriverInfo.DumpWithTime(string line, params object[] args)
        {
            this.DumpWithTime(line, args);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is demo mode active.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is demo mode active; otherwise, <c>false</c>.
        /// </value>
        public bool IsDemoModeActive { get; private set; }

        #endregion

        /// <summary>
        /// <see cref="IPortProvidingDriver.InitPorts"/>
        /// </summary>
        public void InitPorts(IDDK ddk)
        {
            // Both inject ports are created in every mode, simulation included.
            m_InjectPortAs1 = ddk.CreateInputPort(this, InjectPortName1);
            m_InjectPortAs2 = ddk.CreateInputPort(this, InjectPortName2);

            if (this.m_Configuration != null &&
                this.m_Configuration.OperationMode != OperationMode.Simulation)
            {
                // create generic port, may throw an exception
                try
                {
                    // Add autosampler ports
                    foreach (string name in (this.Config.MajorFirmwareVersion >= 8
                                             || (this.Config.MajorFirmwareVersion == 7
                                                 && this.Config.MinorFirmwareVersion >= 5))
                                            ? AsNewGenericPortNames
                                            : AsGenericPortNames)
                    {
                        // Firmware 7.5 or later, and any major version of 8 or more, gets a second
                        // autosampler port; e.g. 7.4 gets only "SerialAsPort". The order of this
                        // list is the port index sent to the GC.
                        GenericPortWrapper port = new GenericPortWrapper(ddk.CreateGenericPort(this, name));
                        port.PortCall += this.OnGenericPortCall;
                        this.m_As1310GenericPorts.Add(port);
                    }
                }
                catch (Exception exp)
                {
                    // The error is audited and rethrown, so the host sees the failed port
                    // creation.
                    this.DDK.AuditMessage(AuditLevel.Debug, exp.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates the gc.
        /// </summary>
        /// <returns>true if successfull</returns>
        private bool CreateGc()
        {
            var inUseModules = this.m_ConfigurationHelper.GetModulesFromConfiguration(this.m_Configuration, true);
            foreach (ModuleConfig mod in inUseModules)
            {
                // One clash is enough to refuse building the GC; Init then returns without a
                // communication layer.
                if (!CheckModuleNameUnique(inUseModules, mod))
                {
                    this.DDK.AuditMessage(AuditLevel.Error, ErrorMessages.DuplicateModuleNames);
                    return false;
                }
            }

            this.m_GcMain = new GcMain(this.m_Configuration, this);

            return true;
        }

        /// <summary>
        /// Checks that the module name is unique for an instrument which has multiple locations. Also checks
        /// that if the instrument uses the same device model for back and front, the module device name is unique
        /// for the current location.
        /// </summary>
        /// <param name="module">the module that should be checked with all other modules</param>
        /// <returns>true if the module name is unique, false otherwise</returns>
        private bool CheckModuleNameUnique(List<ModuleConfig> inUseModules, ModuleConfig module)
        {
            // Names are compared case-insensitively. With equal front and back timebase vectors,
            // any same-named module at a location clashes; otherwise only one whose location bits
            // overlap. A same-named module at Location.None never counts.
            return inUseModules.Find(mod =>
                   mod != module &&
                   string.Compare(mod.ModuleName, module.ModuleName, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                   mod.Location != Defines.Location.None &&
                   ((this.m_Configuration.BackTimebaseVector == this.m_Configuration.FrontTimebaseVector &&
                     (mod.Location & module.Location) == Defines.Location.None) ||
                    (mod.Location & module.Location) != Defines.Location.None)) == null;
        }

        #region internal instrument commands
        /// <summary>
        /// Writes the param into the stream.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="responseSize"></param>
        /// <param name="includeParamValue">
        /// False: Write Param with ProtLen only.Used for Param Get
        /// True: Write Param with ProtLen and Parameter Value. Used for Param SET
        /// </param>
        /// <returns>True: Success. False: Unable to write to the stream</returns>
        private bool WriteParam(IParam param, Stream stream, ref int responseSize, bool includeParamValue)
        {
            bool returnValue = false;            
            // A get request carries no value, but room for the largest reply (MaxLength) is
            // reserved, because the GC's answer to this batch must fit too.
            byte actualParamLength = includeParamValue ? param.Length : param.MaxLength;

            // num of expected bytes for command: groupId, paramid, paramlength + paramdata
            int expectedNumOfBytes = 1 + 1 + 1 + actualParamLength;

            // The 1380-byte budget is cumulative for the batch; e.g. with 1370 used, a 4-byte
            // param (7 bytes) fits at 1377, while an 8-byte one (11 bytes) would reach 1381 and is
            // left for the next batch.
            if (param != null && stream != null && 
                responseSize + expectedNumOfBytes <= 1380)
            {
                returnValue = true;
                stream.WriteByte((byte)param.GroupID);
                stream.WriteByte((byte)param.ParamID);

                // For a get only the group and param ids are written; the length byte and value
                // follow only for a set.
                if (includeParamValue)
                {
                    stream.WriteByte(param.Length);
                    param.Write(stream);
                }
                // The full header plus value is counted even for a get, matching the size of the
                // reply.
                responseSize = responseSize + expectedNumOfBytes;

                DumpWithTime("ParamTrace: Trace1300 write parameter data with groupId: {0}[{1}], paramId: {2}[{3}])", (byte)param.GroupID, param.GroupID.ToString(), (byte)param.ParamID, param.ParamID.ToString());
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the param from the stream.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="stream">The stream.</param>
        /// <returns>True: Operation succesful. False: Failure</returns>
        private bool ReadParam(IParam param, Stream stream)
        {
            if (param == null || stream == null)
            {
                return false;
            }

            // Cleared first so a rejected or misread param is left without a value.
            param.Clear();

            // ReadByte returns -1 at the end of the stream; the byte cast turns it into 0xFF,
            // which then fails the id check below.
            GroupID groupId = (GroupID)(byte)stream.ReadByte();
            ParamID paramId = (ParamID)(byte)stream.ReadByte();

            // On an id mismatch the stream position is not corrected, so later params in the same
            // reply are read from the same offset.
            if (groupId != param.GroupID || paramId != param.ParamID)
            {
                DumpWithTime("ParamTrace: Trace1300: Incorrect group or param ID. Expected group Id: {0}[{1}] but was {2}[{3}], Expected param Id: {4}[{5}] but was {6}[{7}]", (byte)param.GroupID, param.GroupID.ToString(), (byte)groupId, groupId.ToString(), (byte)param.ParamID, param.ParamID.ToString(), (byte)paramId, paramId.ToString());
                return false;
            }

            //check the parameter length
            int paramLen = stream.ReadByte();
            // Zero length means the GC refused this param and the next byte holds a reason. True
            // is still returned, so the batch counts as read with this param left empty.
            if (paramLen == 0)
            {
                // failure reason encoded in next 
                int reason = stream.ReadByte();
                DumpWithTime("ParamTrace: Trace1300: Error reading param {0}:{1:X2} - {2:X2}.", param.GroupID, (byte)param.ParamID, reason);
                return true;
            }

            //mark current position
            long position = stream.Position + paramLen; 

            // The end of this entry was computed before Read, so it can be restored no matter how
            // many bytes Read consumed.
            bool res = param.Read(stream, paramLen, this);
            if (!res)
            {
                DumpWithTime("ParamTrace: Trace1300: Unable to read param.");
            }

            // seek to the beginning of the next param
            // Note: By design the length of the parameter was given as prefix to the value.
            // This is used to skip the value in case that the command was not known yet.
            if (stream.Position != position)
            {
                stream.Seek(position, SeekOrigin.Begin);
            }

            return res;
        }

        /// <summary>
        /// Checks that the download of parameters was successfull.
        /// </summary>
        /// <param name="result">The result of the download (one byte param)</param>
        /// <param name="bytesToSend">The number of bytes to send.</param>
        /// <param name="paramList">The param list.</param>
        /// <param name="paramListOffset">The param list offset.</param>
        /// <returns>True: Download succesful. False: Failure</returns>
        private bool CheckDownloadSuccessful(byte[] result, byte bytesToSend, List<IParam> paramList, int paramListOffset, List<IParam> successfullyUpdatedParams)
        {
            // The GC answers with one status byte per param sent. A count mismatch fails the whole
            // batch, and every param is dumped with "!!MISSING!!" where the reply is short.
            if (result.Length != bytesToSend)
            {
                DumpWithTime("ParamTrace: Trace1300: Sent {0} params but received confirmation of {1} params", bytesToSend, result.Length);

                for (int i = 0; i < bytesToSend; i++)
                {
                    IParam invalidParam = paramList[i + paramListOffset];
                    string invalidResult = i < result.Length ? result[i].ToString("X2") : "!!MISSING!!";
                    DumpWithTime("ParamTrace: CheckDownloadSuccessful: groupId: {0}[{1}], paramId: {2}[{3}] - {4}", (byte)invalidParam.GroupID, invalidParam.GroupID.ToString(), (byte)invalidParam.ParamID, invalidParam.ParamID.ToString(), invalidResult);
                }
                return false;
            }

            for (int i = 0; i < bytesToSend; i++)
            {
                IParam param = paramList[i + paramListOffset];
                // Any byte other than 0x2A is a per-parameter error code.
                if (result[i] != 0x2A)
                {
                    DumpWithTime("ParamTrace: Trace1300: Param {0}:{1:X2} error - {2:X2}", param.GroupID, (byte)param.ParamID, result[i]);

                    //Error code 1 is not treated as a failure, the param is just not counted as updated
                    if (result[i] == 1)
                    {   
                        continue;
                    }

                    // Any other code stops checking this batch: params after it are not added to
                    // successfullyUpdatedParams even when the GC accepted them.
                    WriteDetailedErrorMessage(result[i], param);
                    return false;
                }
                // A null list is allowed for the send/receive path; nothing is collected then.
                if ((null != param) && (null != successfullyUpdatedParams))
                {
                    successfullyUpdatedParams.Add(param);
                }
            }

            return true;
        }
#endregion

        #region internal init
        /// <summary>
        /// Adjusts the temperature range.
        /// </summary>
        private void AdjustTemperatureRange()
        {
            if (m_Configuration != null && m_Configuration.OvenConfig != null && m_Configuration.OvenConfig.TemperatureConfig != null)
            {
                // Without cryogenics the floor is 0; CO2 allows -50 and liquid -100.
                double newLowerLimit = 0d;
                if (m_Configuration.OvenConfig.HasCryogenics)
                {
                    newLowerLimit = m_Configuration.UsedCryoType == CryoGasType.CryoGasType_CO2 ? -50d :
                                    m_Configuration.UsedCryoType == CryoGasType.CryoGasType_LN2 ? -100d :
                                    0d;
                }
                // The limit is only raised, never lowered: a configured -80 becomes -50 with CO2,
                // while 20 stays 20.
                if (m_Configuration.OvenConfig.TemperatureConfig.LowerLimit < newLowerLimit)
                    m_Configuration.OvenConfig.TemperatureConfig.LowerLimit = newLowerLimit;
            }
        }

        private void AdjustSupportedModules()
        {
            if (this.m_Configuration != null && this.m_Configuration.SupportedDetectorConfigs != null)
            {
                var supportedDetectors = this.m_Configuration.SupportedDetectorTypes;
            }
        }

        private void CreateDemoFile()
        {
            // Closed first so a configuration change never leaves the previous recording open.
            CloseDemoFile();
            // the file is only opened if the instrument is in record mode -> write data from instrument into file
            if (OperationMode == OperationMode.Record)
            {
                // DemoFilePath is empty when no simulation file name is configured.
                m_DemoFile = new DemoFile(DemoFilePath);
            }
        }

        private void CloseDemoFile()
        {
            // only in record mode the file instance may have been created
            if (OperationMode == OperationMode.Record && m_DemoFile != null)
            {
                // Outside Record mode nothing is closed, even if an instance exists.
                m_DemoFile.Close();
            }
        }

        private void WriteDataToDemoFile(int channel, byte[] data)
        {
            if (OperationMode == OperationMode.Record)
            {
                // Relies on CreateDemoFile having created m_DemoFile for Record mode; the raw
                // reply, index header included, is written unchanged.
                m_DemoFile.WriteData((byte)channel, data);
            }
        }
        #endregion

        #region internal instrument commands

        /// <summary>
        /// Enters the critical section.
        /// </summary>
        /// <param name="timeOut">The time out.</param>
        /// <param name="wh">The wh.</param>
        private static bool EnterCriticalSection(int timeout, EventWaitHandle wh)
        {
            try
            {
                if (wh != null)
                {
                    // False on timeout, on a null handle after Dispose or Exit, and on any
                    // exception. Callers may call ExitCriticalSection only after a true result.
                    return wh.WaitOne(timeout);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return false;
        }

        /// <summary>
        /// Exits the critical section.
        /// </summary>
        /// <param name="wh">The wh.</param>
        private static void ExitCriticalSection(EventWaitHandle wh)
        {
            try
            {
                if (wh != null)
                {
                    // Set releases one waiter; a Set without a matching successful wait lets two
                    // threads in at once.
                    wh.Set();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Gets the parameter depending on location.
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <returns></returns>
        private byte GetParameterDependingOnLocation(Defines.Location loc)
        {
            // Detectors map to group 0 and aux channels to group 1; any other location also yields
            // 0.
            byte moduleGroup = 0;
            switch (loc)
            {
                case Defines.Location.Front:
                case Defines.Location.Back:
                    moduleGroup = (byte)0;
                    break;
                case Defines.Location.AuxLeft:
                case Defines.Location.AuxRight:
                    moduleGroup = (byte)1;
                    break;
                default:
                    break;
            }

            return moduleGroup;
        }

        /// <summary>
        /// Fills the status, detailed status and onloadvalues() parameter lists.
        /// </summary>
        private void FillStatusUpdateLists()
        {
            // The same param objects are reused on every poll, and GetStatus reads their values
            // after GetParameters has filled them.
            this.m_StatusUpdateList = new List<IParam>();
            this.m_DetailedStatusUpdateList = new List<IParam>();

            // Cache this instance in order not always to query new GUI objects
            // in particular in the status update method
            this.m_GcState = new Main_GCState();
            this.m_StatusUpdateList.Add(this.m_GcState);

            this.m_MainAcqFlags = new Main_AcqFlags();
            this.m_StatusUpdateList.Add(this.m_MainAcqFlags);

            this.m_RemainingTime = new Main_RemainingTime(PhysUnitEnum.Seconds);
            this.m_StatusUpdateList.Add(this.m_RemainingTime);

            this.m_ElapsedTime = new Main_ElapsedTime(PhysUnitEnum.Seconds);
            this.m_StatusUpdateList.Add(this.m_ElapsedTime);

            this.m_FrontColumnLeakCheckRemainingTime = new Column_LeakCheckRemainingTime(ColumnType.Front, PhysUnitEnum.Seconds);
            this.m_StatusUpdateList.Add(this.m_FrontColumnLeakCheckRemainingTime);

            this.m_BackColumnLeakCheckRemainingTime = new Column_LeakCheckRemainingTime(ColumnType.Back, PhysUnitEnum.Seconds);
            this.m_StatusUpdateList.Add(this.m_BackColumnLeakCheckRemainingTime);

            //there is more than one type of device status parameter available. For the new device type (devices with 
            //valid or invalid dynmic configuration but supporting the extended info, the parameter should be different
            if (this.SupportsExtendedInfo)
            {
                // Which status byte param exists is fixed here from SupportsExtendedInfo; only one
                // of the two fields is set, and GetStatus checks both for null.
                this.m_NewMainStatusByte = new Main_StatusBytesEnl();
                this.m_DetailedStatusUpdateList.Add(this.m_NewMainStatusByte);

                this.m_DetectorStatus = new Main_DetectorStatus();
                this.m_DetailedStatusUpdateList.Add(this.m_DetectorStatus);
            }
            else
            {
                this.m_OldMainStatusByte = new Main_StatusBytes();
                this.m_DetailedStatusUpdateList.Add(this.m_OldMainStatusByte);
            }

            this.m_GcSubState = new Main_GCSubStatus();
            this.m_DetailedStatusUpdateList.Add(this.m_GcSubState);

            this.m_RampPosition = new Main_RampPosition();
            this.m_DetailedStatusUpdateList.Add(this.m_RampPosition);
        }

        /// <summary>
        /// The spec defines only the failing of a send parameter to be reported detailed in the eventlog, all other cases
        /// are handled via exception in the driver.
        /// </summary>
        /// <param name="value">errorid returned from gc</param>
        /// <param name="param">failing parameter</param>
        private void WriteDetailedErrorMessage(Byte value, IParam param)
        {
            // Without a main device nothing is reported, not even the debug line.
            if (this.DDKMainDevice == null)
            {
                return;
            }

            switch (value)
            {
                case (byte)Trace1300DeviceError.InvalidConfigurationSetting:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.InvalidConfigurationSetting);
                    break;

                case (byte)Trace1300DeviceError.InvalidMethodNumber:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.InvalidMethodNumber);
                    break;

                case (byte)Trace1300DeviceError.InletTypesDoNotMatch:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.InletTypesDoNotMatch);
                    break;

                case (byte)Trace1300DeviceError.ParameterCannotBeChangedDuringRun:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.ParameterCannotBeChangedDuringRun);
                    break;

                case (byte)Trace1300DeviceError.UnknownCommand:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.UnknownCommand);
                    break;

                case (byte)Trace1300DeviceError.MethodFormatMismatch:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.MethodFormatMismatch);
                    break;

                case (byte)Trace1300DeviceError.MaxNumberOfTimeEventsExceeded:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.MaxNumberOfTimeEventsExceeded);
                    break;

                case (byte)Trace1300DeviceError.UnknownRunTimeEventType:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.UnknownRunTimeEventType);
                    break;

                case (byte)Trace1300DeviceError.MaxNumberOfValvesExceeded:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.MaxNumberOfValvesExceeded);
                    break;

                case (byte)Trace1300DeviceError.MaxNumberOfExternalEventsExceeded:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.MaxNumberOfExternalEventsExceeded);
                    break;

                case (byte)Trace1300DeviceError.UnknownParameterId:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.UnknownParameterId);
                    break;

                case (byte)Trace1300DeviceError.GroupIdError:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.GroupIdError);
                    break;

                case (byte)Trace1300DeviceError.ParameterValueOutOfRange:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.ParameterValueOutOfRange);
                    break;

                case (byte)Trace1300DeviceError.DataBufferLengthExceeded:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, ErrorMessages.DataBufferLengthExceeded);
                    break;

                default:
                    this.DDKMainDevice.AuditMessage(AuditLevel.Error, String.Format(ErrorMessages.UnknownErrorId, value));
                    break;
            }

            this.DDKMainDevice.AuditMessage(AuditLevel.Debug, string.Format("Param {0}:{1:X2} error - {2:X2}", param.GroupID, (byte)param.ParamID, value));
        }

        /// <summary>
        /// Tries to reconnect if the connection is lost.
        /// </summary>
        /// <returns>true if reconnecting successful</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Intended reconnect behavior.")]
        private bool TryToReconnect(ICommunicationLayer comms)
        {
            // Each attempt waits 30 s, 15 s or 10 s in turn, 55 s per three tries, so 15 tries add
            // up to about 275 s of waiting alone.
            int retryCount = 15; //retry for a maximum of 15 times
            if (m_GcMain != null && m_GcMain.MainDevice != null)
            {
                m_GcMain.MainDevice.AuditMessage(AuditLevel.Warning, ErrorMessages.ConnectionLostTryingReconenct);
                // Polling is stopped and its definitions kept; they are re-added only after a
                // successful reconnect.
                var previousTimedRequests = StopRequestDispatcher();
                // Both events are waited on for up to 5 s each and only released if obtained. When
                // entered from Execute, the calling thread already holds m_CommunicationWh, so
                // that wait runs out and the loop proceeds anyway.
                bool avoidReentranceWhLocked = EnterCriticalSection(5000, m_AvoidReentranceWh);
                bool communicationWhLocked = EnterCriticalSection(5000, m_CommunicationWh);

                // The loop also ends when another thread disconnects the driver.
                for (int n = 0; n < retryCount && comms != null && this.IsConnected; n++)
                {
                    try
                    {
                        if (n == 0 && m_RequestDispatcher != null)
                        {
                            // on the first retry, cancel any running request in order to speed up the
                            // next operations.
                            m_RequestDispatcher.AbortAllRequest();
                        }
                        LanCommunication lanComms = comms as LanCommunication;
                        if (lanComms != null)
                        {
                            using (Ping ping = new System.Net.NetworkInformation.Ping())
                            {
                                // The ping has a 1 s timeout. The first three tries go ahead even
                                // without a reply; from the fourth on a failed ping ends retrying.
                                PingReply reply = ping.Send(lanComms.IPAddress, 1000);
                                m_GcMain.MainDevice.AuditMessage(AuditLevel.Debug, string.Format(ErrorMessages.PingGC, reply.Status));
                                // No reason to wait if we have no Ping reply.
                                if (n >= 3 && reply.Status != IPStatus.Success)
                                    break;
                            }
                        }
                        // sleep some while before next try.
                        int sleeptimes = (n % 3) + 1;
                        comms.Close();
                        // 30000 / ((n % 3) + 1): n = 0 waits 30 s, n = 1 15 s, n = 2 10 s, n = 3
                        // 30 s again.
                        Thread.Sleep(30000 / sleeptimes);
                        try
                        {
                            comms.Open();
                        }
                        catch (Exception connEx)
                        {
                            // An Open failure is not fatal: the probe below is still tried, and
                            // only the last attempt logs a warning.
                            if (n + 1 < retryCount)
                            {
                                m_GcMain.MainDevice.AuditMessage(AuditLevel.Debug, string.Format(ErrorMessages.ReconnectFailedRetry, connEx.Message));
                            }
                            else
                            {
                                m_GcMain.MainDevice.AuditMessage(AuditLevel.Warning, string.Format(ErrorMessages.ReconnectFailed, connEx.Message));
                            }
                        }
                        byte[] result;
                        // The link counts as restored only when the power line frequency query
                        // returns data. The layer is used directly, bypassing Execute and its
                        // locks.
                        if (comms.Send(CommandID.GetPowerLineFrequency, 0, null) && ReceiveStatus.Data == comms.Receive(CommandID.GetPowerLineFrequency, 0, out result))
                        {
                            //succesfull, no rethrow
                            if (communicationWhLocked)
                            {
                                // Locks are released before the dispatcher restarts so the
                                // re-added requests can run.
                                ExitCriticalSection(m_CommunicationWh);
                                communicationWhLocked = false;
                            }
                            if (avoidReentranceWhLocked)
                            {
                                ExitCriticalSection(m_AvoidReentranceWh);
                                avoidReentranceWhLocked = false;
                            }
                            m_GcMain.MainDevice.AuditMessage(AuditLevel.Message, ErrorMessages.ConnectionReestablished);
                            m_RequestDispatcher.Start("Trace1300WorkerThread" + Guid.NewGuid().ToString(), ThreadPriority.Normal);
                            //Add all old timed requests
                            foreach (var timedRequest in previousTimedRequests)
                            {
                                AddTimedRequest(timedRequest);
                            }
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }
                // After all retries fail, the obtained locks are released and the driver
                // disconnects itself and the host.
                if (communicationWhLocked) ExitCriticalSection(m_CommunicationWh);
                if (avoidReentranceWhLocked) ExitCriticalSection(m_AvoidReentranceWh);
                this.ErrorDisconnect();
            }
            return false;
        }

        /// <summary>
        /// Tries to reconnect
        /// </summary>
        private void WaitForGcRebootFinished()
        {
            // Runs on its own thread started by RebootGc and uses the reconnect loop to wait until
            // the GC answers again.
            bool success = TryToReconnect(m_CommunicationLayer);
            if (m_GcMain != null)
            {
                m_GcMain.OnGcRebootFinished(success);
            }
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns>True: Successful. False: Failure</returns>
        private bool Execute(CommandID cmd)
        {
            // Sends an empty payload, not null.
            return Execute(cmd, 0, new byte[0]);
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="cmd1">The command ID.</param>
        /// <param name="cmd2">The command param.</param>
        /// <returns>True: Successful. False: Failure</returns>
        private bool Execute(CommandID cmd1, byte cmd2, params byte[] data)
        {
            byte[] result;
            return Execute(cmd1, cmd2, data, out result);
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="cmd1">The command ID.</param>
        /// <param name="cmd2">The command param.</param>
        /// <param name="data">The data.</param>
        /// <param name="result">The result.</param>
        /// <returns>True: Successful. False: Failure</returns>
        private bool Execute(CommandID cmd1, byte cmd2, byte[] data, out byte[] result)
        {
            result = null;

            if (!this.m_IsConnected)
            {
                return false;
            }
            return this.Execute(this.m_CommunicationLayer, cmd1, cmd2, data, out result);
        }

        /// <summary>
        /// Executes the specified command for sendreceive
        /// </summary>
        /// <param name="cmd1">The command ID.</param>
        /// <param name="cmd2">The command param.</param>
        /// <param name="data">The data.</param>
        /// <param name="result">The result.</param>
        /// <returns>True: Successful. False: Failure</returns>
        private bool ExecuteForSendReceive(CommandID cmd1, byte cmd2, byte[] data, out byte[] result)
        {
            result = null;

            if ((this.m_CommunicationLayerForSendReceive != null) && !(this.m_CommunicationLayerForSendReceive.IsConnected))
            {
                return false;
            }
            return this.Execute(this.m_CommunicationLayerForSendReceive, cmd1, cmd2, data, out result);
        }
        
        /// <summary>
        /// Executes the specified command vis the specified comm layer
        /// </summary>
        /// <param name="commsLayer">the communication layer to use for sending</param>
        /// <param name="cmd1">The command ID.</param>
        /// <param name="cmd2">The command param.</param>
        /// <param name="data">The data.</param>
        /// <param name="result">The result.</param>
        /// <returns>True: Successful. False: Failure</returns>
        private bool Execute(ICommunicationLayer commsLayer, CommandID cmd1, byte cmd2, byte[] data, out byte[] result)
        {
            result = null;
            // True once an exchange succeeded; this is also the return value.
            bool locked = false;
            // Reqeusts from the request dispatcher or user want to wait for only a very short time because they are time critical
            if (EnterCriticalSection(
                cmd1 == CommandID.GetData
                || cmd1 == CommandID.GetStatus
                || cmd1 == CommandID.GetParamGroups ? //cmd1 == CommandID.GetParamGroups required for the implementation of a module SM GC.
                1250 : 20000, m_CommunicationWh))
            {
                // GetData, GetStatus and GetParamGroups wait at most 1.25 s for the lock, all
                // others up to 20 s. On timeout nothing is sent and false is returned.
                try
                {
                    //make the inner loop condition as "m_IsConnected OR commsLayer IS NOT m_CommunicationLayer"
                    //So that when the main communication layer is disconnected we can still send with other communication layer
                    while (!locked && (this.m_IsConnected || commsLayer != m_CommunicationLayer) && this.m_InstIoErrorCnt < 5)
                    {
                        // A success resets the error count to 0 and each failure adds 1; at 5 the
                        // loop stops, so a count left from earlier calls leaves fewer attempts
                        // here.
                        if (commsLayer.Send(cmd1, cmd2, data))
                        {
                            ReceiveStatus receiveStatus = commsLayer.Receive_MissingHeaderWorkaround(cmd1, cmd2, out result); // As of FW 5.8 the header is again sometimes missing

                            if (WasCommandSuccessful(receiveStatus))
                            {
                                // InstError ends the loop at once with false, and because of the
                                // break the error count is not updated.
                                if (receiveStatus == ReceiveStatus.InstError)
                                {
                                    break;
                                }
                                locked = true;
                            }
                            else if (cmd1 == CommandID.GetData)
                            {
                                // A retried GetData is sent with MaxQuerySize (255) as its second
                                // byte in place of the caller's value.
                                cmd2 = MaxQuerySize;
                            }
                            if (!locked && m_GcMain != null)
                            {
                                m_GcMain.MainDevice.AuditMessage(AuditLevel.Debug, string.Format("Receive Error: {0} ({1})", receiveStatus.ToString(), m_InstIoErrorCnt < 5 ? "Retrying" : "Aborting"));
                            }

                        }
                        else if (m_GcMain != null)
                        {
                            // A send failure on a closed link starts the full reconnect; if that
                            // fails the count is forced to 5 so the loop ends.
                            if (!commsLayer.IsConnected)
                            {
                                // #7101: inform generic port listener about failing send
                                UpdateConnectionStatusForGenericPortListener();

                                if (!TryToReconnect(commsLayer))
                                {
                                    m_InstIoErrorCnt = 5;
                                }
                            }
                            else
                            {
                                m_GcMain.MainDevice.AuditMessage(AuditLevel.Debug, string.Format("Send Error: {0})", m_InstIoErrorCnt < 5 ? "Retrying" : "Aborting"));
                            }
                        }

                        m_InstIoErrorCnt = locked ? 0 : (m_InstIoErrorCnt + 1);

                        UpdateConnectionStatusForGenericPortListener();
                    }
                }
                catch (Exception exp)
                {
                    this.DumpWithTime("Exception in Execute(). Details: {0}{1}{2}", exp.Message, Environment.NewLine, exp.StackTrace);
                    if (m_GcMain != null && m_GcMain.MainDevice != null)
                    {
                        m_GcMain.ReportAuditMessage(AuditLevel.Error, exp.Message);
                    }
                }
                finally
                {
                    // Released in finally, so an exception from the layer never leaves the link
                    // locked.
                    ExitCriticalSection(m_CommunicationWh);
                }
            }
            else
            {
                DumpWithTime("LockTrace: Failed to get lock for executing command. StackTrace: {0}", Environment.StackTrace);
            }

            return locked;
        }
        /// <summary>
        /// Determines whether an acknowledge, data or InstError was received from the instrument.
        /// </summary>
        /// <param name="receiveStatus">The status of the Received Command</param>
        /// <returns>True - if the receiveStatus was Acknowledge, Data or InstError, otherwise False</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool WasCommandSuccessful(ReceiveStatus receiveStatus)
        {
            // InstError is treated as an answer so callers stop retrying; Execute then returns
            // false for it, while ExecuteGenericPortRequest passes it on.
            switch (receiveStatus)
            {
                case ReceiveStatus.Acknowledge:
                case ReceiveStatus.Data:
                case ReceiveStatus.InstError:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="cmd1"></param>
        /// <param name="portIndex"></param>
        /// <param name="data"></param>
        /// <param name="result"></param>
        /// <returns>see <see cref="ReceiveStatus"/></returns>
        private ReceiveStatus ExecuteGenericPortRequest(CommandID cmd1, byte portIndex, byte[] data, out byte[] result)
        {
            result = null;
            // Checked once without the lock to answer quickly, and again inside, because the state
            // may change during the wait of up to 7.5 s.
            if (!m_IsConnected || !m_IsGenericPortConnected)
            {
                return ReceiveStatus.NotConnected;
            }

            // Any counted error refuses the call, so autosampler traffic never starts a reconnect.
            if ((null == m_CommunicationLayer) || !(m_CommunicationLayer.IsConnected) || (m_InstIoErrorCnt > 0))
            {
                return ReceiveStatus.IOError;
            }

            ReceiveStatus returnValue;

            // Takes only the communication lock, so an autosampler command can run between two
            // batches of a parameter transfer.
            if (EnterCriticalSection(7500, m_CommunicationWh))
            {
                try
                {
                    if (!m_IsConnected || !m_IsGenericPortConnected)
                    {
                        // Returning inside try still runs finally, so the lock is released.
                        return ReceiveStatus.NotConnected;
                    }

                    if ((null == m_CommunicationLayer) || !(m_CommunicationLayer.IsConnected) || (m_InstIoErrorCnt > 0))
                    {
                        return ReceiveStatus.IOError;
                    }

                    bool isSuccessful = false;

                    if (m_CommunicationLayer.Send(cmd1, portIndex, data))
                    {
                        returnValue = m_CommunicationLayer.Receive_MissingHeaderWorkaround(cmd1, portIndex, out result); // As of FW 5.8 the header is again sometimes missing
                        isSuccessful = WasCommandSuccessful(returnValue);
                        if (!isSuccessful && (null != m_GcMain))
                        {
                            m_GcMain.MainDevice.AuditMessage(AuditLevel.Debug, string.Format("Receive Error during GenericPortRequest: {0}", returnValue.ToString()));
                        }
                    }
                    else
                    {
                        returnValue = ReceiveStatus.IOError;
                        if (null != m_GcMain)
                        {
                            m_GcMain.MainDevice.AuditMessage(AuditLevel.Debug, string.Format("Send Error during GenericPortRequest"));
                        }
                    }

                    // A success here also clears errors counted by Execute.
                    m_InstIoErrorCnt = (isSuccessful) ? 0 : (m_InstIoErrorCnt + 1);

                    UpdateConnectionStatusForGenericPortListener();
                }
                catch (Exception x)
                {
                    this.DumpWithTime("Exception in ExecuteGenericPortRequest(). Details: {0}{1}{2}", x.Message, Environment.NewLine, x.StackTrace);
                    if (m_GcMain != null && m_GcMain.MainDevice != null)
                    {
                        m_GcMain.ReportAuditMessage(AuditLevel.Error, x.Message);
                    }
                    returnValue = ReceiveStatus.IOError;
                }
                finally
                {
                    ExitCriticalSection(m_CommunicationWh);
                }
            }
            else
            {
                DumpWithTime("Failed to get lock for executing generic port command. StackTrace: {0}", Environment.StackTrace);
                returnValue = ReceiveStatus.IOError;
            }

            return returnValue;

        }

        /// <summary>
        /// Gets the power line freq.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        private void GetPowerLineFrequency(out int frequency)
        {
            frequency = 60; // Default most safe value

            byte[] result;
            if (Execute((CommandID)0x6B, 0, null, out result))
            {
                // Only a one-byte reply is used, e.g. 50; anything else keeps 60.
                if ((result != null) && (result.Length == 1))
                {
                    frequency = result[0];
                }
            }
        }

        /// <summary>
        /// Gets the power line freq for sendreceive
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        private void GetPowerLineFrequencyForSendReceive(out int frequency)
        {
            frequency = 60; // Default most safe value

            byte[] result;
            if (ExecuteForSendReceive(CommandID.GetPowerLineFrequency, 0, null, out result))
            {
                if ((result != null) && (result.Length == 1))
                {
                    frequency = result[0];
                }
            }
        }

        /// <summary>
        /// Sets the keypad lock.
        /// </summary>
        /// <param name="on">if set to <c>true</c> [on].</param>
        private void SetKeypadLock(bool on)
        {
            // 1 locks and 0 unlocks; the result is ignored.
            Execute((CommandID)0x69, (byte)(on ? 1 : 0));
        }

        /// <summary>
        /// Forces the keypad locked.
        /// </summary>
        /// <param name="locked">if set to <c>true</c> [locked].</param>
        internal void ForceKeypadLocked(bool locked)
        {
            SetKeypadLock(locked);
        }

        /// <summary>
        /// Optionals the keypad lock.
        /// </summary>
        internal void OptionalKeypadLock()
        {
            SetKeypadLock(m_Configuration.LockPanel);
        }

        internal void OptionalKeypadUnlock()
        {
            // Unlocks only when the configuration does not ask for a locked panel; otherwise the
            // panel is left as it is.
            if (!m_Configuration.LockPanel)
            {
                SetKeypadLock(false);
            }
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <param name="status">The status.</param>
        private bool GetStatus(out GcStatus status)
        {
            status = new GcStatus();

            var list = new List<IParam>();
            list.AddRange(this.m_StatusUpdateList);
            // The detailed list is added on every second call only; with the 750 ms status period
            // the detailed params refresh about every 1.5 s.
            if (this.m_ToogleGetFullStatus)
            {
                list.AddRange(this.m_DetailedStatusUpdateList);
            }
            this.m_ToogleGetFullStatus = !this.m_ToogleGetFullStatus;

            if (this.GetParameters(list))
            {
                if (this.m_MainAcqFlags != null)
                {
                    status.UpdateAcquisitionFlags(this.m_MainAcqFlags);
                }
                if (this.m_GcState != null)
                {
                    status.IsGcStateValid = this.m_GcState.HasValue;
                    status.GcState = this.m_GcState.Value;
                    // Both inject ports and the generic port listeners follow whether the GC state
                    // is Run.
                    m_InjectPortAs1.Update(status.GcState == GCState.Run);
                    m_InjectPortAs2.Update(status.GcState == GCState.Run);
                    SetRunStatusForGenericPortListener(status.GcState == GCState.Run);
                }
                if (this.m_GcSubState != null)
                {
                    status.IsGcDetailedStateValid = this.m_GcSubState.HasValue;
                    status.GcDetailedState = this.m_GcSubState.Value;
                }
                // Remaining and elapsed time are copied only while running; otherwise the GcStatus
                // defaults stay.
                if ((this.m_RemainingTime != null) && (this.m_RemainingTime.HasValue) && (status.IsGcStateValid) && (status.GcState == GCState.Run))
                {
                    status.RemainingTime = this.m_RemainingTime.Value;
                }
                if ((this.m_ElapsedTime != null) && (this.m_ElapsedTime.HasValue) && (status.IsGcStateValid) && (status.GcState == GCState.Run))
                {
                    status.ElapsedTime = this.m_ElapsedTime.Value;
                }
                if ((this.m_FrontColumnLeakCheckRemainingTime != null) && (this.m_FrontColumnLeakCheckRemainingTime.HasValue))
                {
                    status.FrontColumnLeakCheckRemainingTime = this.m_FrontColumnLeakCheckRemainingTime.Value;
                }
                if ((this.m_BackColumnLeakCheckRemainingTime != null) && (this.m_BackColumnLeakCheckRemainingTime.HasValue))
                {
                    status.BackColumnLeakCheckRemainingTime = this.m_BackColumnLeakCheckRemainingTime.Value;
                }
                if ((this.m_OldMainStatusByte != null) && (this.m_OldMainStatusByte.HasValue))
                {
                    status.Update(m_OldMainStatusByte);
                }
                if ((this.m_NewMainStatusByte != null) && (this.m_NewMainStatusByte.HasValue))
                {
                    status.Update(m_NewMainStatusByte);
                }
                // Set first so a missing or idle ramp position shows the initial temperature text.
                status.OvenRampPosition = GcSubStateMessages.InitialTemperature;
                if ((this.m_RampPosition != null) && (this.m_RampPosition.HasValue))
                {
                    if (this.m_RampPosition.IsIsoThermRunning)
                    {
                        status.OvenRampPosition = GcSubStateMessages.IsoThermRunning;
                    }
                    else if (this.m_RampPosition.IsRampRunning)
                    {
                        // RampNumber is zero-based and shown one-based; e.g. 0 is shown as ramp 1.
                        status.OvenRampPosition = string.Format(CultureInfo.CurrentCulture, GcSubStateMessages.RunningRamp, this.m_RampPosition.RampNumber + 1);
                    }
                }

                // Applied even when the param has no value; the field is null only for firmware
                // without extended info.
                if (this.m_DetectorStatus != null)
                {
                    status.UpdateDetectorStatus(this.m_DetectorStatus);
                }

                return true;
            }
            // On failure the new GcStatus with default values is still handed out.
            return false;
        }

        /// <summary>
        /// Sets the sample rates.
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <param name="frontRightSampleRate">The front right sample rate.</param>
        /// <param name="backLeftSampleRate">The back left sample rate.</param>
        /// <param name="otherChannelSampleRate">The other channel sample rate.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool SetSampleRates(Defines.Location loc, int frontRightSampleRate, int backLeftSampleRate, int otherChannelSampleRate)
        {
            // Three big-endian 16-bit intervals in fixed order front/right, back/left, other; e.g.
            // 10, 25, 600 give 00 0A 00 19 02 58.
            byte[] sampleRates = new byte[6];
            BigEndianBitConverter.PutInt16((short)frontRightSampleRate, sampleRates, 0);
            BigEndianBitConverter.PutInt16((short)backLeftSampleRate, sampleRates, 2);
            BigEndianBitConverter.PutInt16((short)otherChannelSampleRate, sampleRates, 4);

            DumpWithTime("AcqTrace: SetSampleRates for location {0}, frontAuxRight: {1}, backAuxLeft: {2}", loc, frontRightSampleRate, backLeftSampleRate);
            // The second byte selects the module group from the location: 0 for detectors, 1 for
            // aux.
            return Execute((CommandID)0x66, GetParameterDependingOnLocation(loc), sampleRates);
        }

        /// <summary>
        /// Sends the key press.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool SendKeyPress(KeyPress key)
        {
            return Execute((CommandID)0x67, (byte)key);
        }

        /// <summary>
        /// Sets the data channel definitions.
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <param name="frontRightChannelDefinition">The front right channel definition.</param>
        /// <param name="backLeftChannelDefinition">The back left channel definition.</param>
        /// <param name="chan3">The back left channel definition.</param>
        /// <returns>True - on success, otherwise false</returns>
        internal bool SetDataChannelDefinitions(Defines.Location loc, DataChannelDefinition frontRightChannelDefinition, DataChannelDefinition backLeftChannelDefinition, DataChannelDefinition chan3)
        {
            DumpWithTime("AcqTrace: SetDataChannelDefinition for location {0}, frontAuxRight: {1}, backAuxLeft: {2}", loc, frontRightChannelDefinition, backLeftChannelDefinition);
            // Each definition is sent as one byte, in the same order GetDataChannelDefinitions
            // reads them back.
            return Execute((CommandID)0x68, GetParameterDependingOnLocation(loc), 
                           new byte[]{(byte)frontRightChannelDefinition, 
                                      (byte)backLeftChannelDefinition,
                                      (byte)chan3});
        }

        /// <summary>
        /// Resets the data pointers.
        /// </summary>
        /// <returns>True: Successful. False Otherwise</returns>
        internal bool ResetDataPointers()
        {
            DumpWithTime("AcqTrace: Calling reset data pointers.");
            return Execute((CommandID)0x6A);
        }

        /// <summary>
        /// Starts the run.
        /// </summary>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool StartRun()
        {
            return Execute((CommandID)0x70);
        }

        /// <summary>
        /// Stops the run.
        /// </summary>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool StopRun()
        {
            // Recording ends before the stop command is sent.
            this.CloseDemoFile();
            return Execute((CommandID)0x71);
        }

        /// <summary>
        /// Starts the run.
        /// </summary>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool StartAcquisition()
        {
            DumpWithTime("AcqTrace: Calling Start data acquisition");
            return Execute((CommandID)0x72);
        }

        /// <summary>
        /// Stops the run.
        /// </summary>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool StopAcquisition()
        {
            // Recording ends before acquisition is stopped.
            this.CloseDemoFile();
            DumpWithTime("AcqTrace: Calling Stop data acquisition");
            return Execute((CommandID)0x73);
        }

        /// <summary>
        /// Gets the sample rates.
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <param name="frontRightSampleInterval_in_ms">The front right sample rate.</param>
        /// <param name="backLeftSampleInterval_in_ms">The back left sample rate.</param>
        /// <param name="otherChannelSampleInterval_in_ms">The other channel sample rate.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool GetSampleRates(Defines.Location loc, out int frontRightSampleInterval_in_ms, out int backLeftSampleInterval_in_ms, out int otherChannelSampleInterval_in_ms)
        {
            frontRightSampleInterval_in_ms = 0;
            backLeftSampleInterval_in_ms = 0;
            otherChannelSampleInterval_in_ms = 0;
            byte[] sampleRates;
            // Only a reply of exactly 6 bytes is accepted; otherwise all three outputs stay 0 and
            // false is returned.
            if (Execute((CommandID)0x80, GetParameterDependingOnLocation(loc), null, out sampleRates) && sampleRates != null && sampleRates.Length == 6)
            {
                frontRightSampleInterval_in_ms = BigEndianBitConverter.ToInt16(sampleRates, 0);
                backLeftSampleInterval_in_ms = BigEndianBitConverter.ToInt16(sampleRates, 2);
                otherChannelSampleInterval_in_ms = BigEndianBitConverter.ToInt16(sampleRates, 4);

                //Making sure with a minimum interval of 1 ms. By design the 0 means we are in "flash" mode.
                if (frontRightSampleInterval_in_ms == 0)
                {
                    frontRightSampleInterval_in_ms = 1;
                }
                if (backLeftSampleInterval_in_ms == 0)
                {
                    backLeftSampleInterval_in_ms = 1;
                }
                if (otherChannelSampleInterval_in_ms == 0)
                {
                    otherChannelSampleInterval_in_ms = 1;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the data channel definitions.
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <param name="frontRightDetctor">The front right detctor.</param>
        /// <param name="backLeftDetector">The back left detector.</param>
        /// <returns>True - on success, otherwise false</returns>
        internal bool GetDataChannelDefinitions(Defines.Location loc, out DataChannelDefinition frontRightDetctor, out DataChannelDefinition backLeftDetector, out DataChannelDefinition chan3)
        {
            frontRightDetctor = DataChannelDefinition.None;
            backLeftDetector = DataChannelDefinition.None;
            chan3 = DataChannelDefinition.None;
            byte[] data;
            // Needs exactly 3 bytes; otherwise all three stay None.
            if (Execute((CommandID)0x81, GetParameterDependingOnLocation(loc), null, out data) && data != null && data.Length == 3)
            {
                frontRightDetctor = (DataChannelDefinition)data[0];
                backLeftDetector = (DataChannelDefinition)data[1];
                chan3 = (DataChannelDefinition)data[2];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the parameters.
        /// </summary>
        /// <param name="paramList">The param list.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool SendParameters(List<IParam> paramList)
        {
            if (paramList == null || paramList.Count == 0)
            {
                //nothing to do. Should not be possible.
                return true;
            }
            else
            {
                bool returnValue = false;

                List<IParam> successfullyUpdatedParams = new List<IParam>(paramList.Count);
                // The reentrance lock is held across all batches (up to 20 s to obtain it), so a
                // status poll cannot fall between them. If it is not obtained, nothing is sent and
                // false is returned.
                if (EnterCriticalSection(20000, m_AvoidReentranceWh))
                {
                    int numParams = paramList.Count;
                    int i = 0;
                    try
                    {
                        returnValue = true; //We consider no params to be send as success
                        while (i < numParams)
                        {
                            int paramstart = i;
                            // The byte array will always contain data until we have reached max prot len
                            byte[] cmdMessage = WriteParamRequests(paramList, ref i, true);

                            // Allows at max MaxQuerySize bytes, so i - paramstart should fit into a byte
                            byte[] result;
                            // The second byte is the number of params in this batch;
                            // WriteParamRequests caps it at 255, so Convert.ToByte does not
                            // overflow.
                            if (Execute(CommandID.SendParamGroups, Convert.ToByte(i - paramstart), cmdMessage, out result))
                            {
                                // A failed batch sets the result to false, but later batches are
                                // still sent.
                                if (!CheckDownloadSuccessful(result, Convert.ToByte(i - paramstart), paramList, paramstart, successfullyUpdatedParams))
                                {
                                    returnValue = false;
                                    //Don't break. Some params may have been successfully updated
                                }
                            }
                            if (i < numParams)
                            {
                                // 250 ms between batches, none after the last; e.g. 600 small
                                // params sent as 255, 255 and 90 add two pauses, 0.5 s in total.
                                Thread.Sleep(250);
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        this.DumpWithTime("Exception in SendParameters. Details: {0}{1}{2}", exp.Message, Environment.NewLine, exp.StackTrace);
                        returnValue = false;
                    }
                    finally
                    {
                        ExitCriticalSection(m_AvoidReentranceWh);
                    }
                }

                // Properties are updated for the params the GC accepted, also when the overall
                // result is false.
                if ((null != m_GcMain) && (successfullyUpdatedParams.Count > 0))
                {
                    m_GcMain.OnUpdateProperties(successfullyUpdatedParams, true, Utils.UpdateSource.SendParameter);
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Sends the parameters for sendreceive
        /// </summary>
        /// <param name="paramList">The param list.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool SendParametersForSendReceive(List<IParam> paramList)
        {
            // Without a temporary layer nothing is sent and true is returned.
            if (paramList == null || paramList.Count == 0 ||
                m_CommunicationLayerForSendReceive == null)
            {
                //nothing to do. Should not be possible.
                return true;
            }
            else
            {
                bool returnValue = false;
                int numParams = paramList.Count;
                int i = 0;
                try
                {
                    while (i < numParams)
                    {
                        int paramstart = i;
                        // The byte array will always contain data until we have reached max prot len
                        byte[] cmdMessage = WriteParamRequests(paramList, ref i, true);

                        // Allows at max MaxQuerySize bytes, so i - paramstart should fit into a byte
                        byte[] result;
                        // Uses SendParamGroups rather than DownloadParamGroups, with no reentrance
                        // lock and no pause between batches.
                        if (this.ExecuteForSendReceive(CommandID.SendParamGroups, Convert.ToByte(i - paramstart), cmdMessage, out result))
                        {
                            returnValue = this.CheckDownloadSuccessful(result, Convert.ToByte(i - paramstart), paramList, paramstart, null);
                        }
                    }
                }
                catch (Exception exp)
                {
                    this.DumpWithTime("Exception in SendParametersForSendReceive. Details: {0}{1}{2}", exp.Message, Environment.NewLine, exp.StackTrace);
                    returnValue = false;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Sends all parameters for an module.
        /// </summary>
        /// <param name="modules">The list of modules.</param>
        /// <remarks>
        /// This method is intended to be called by the client side to send module specific information to the MFT. 
        /// This method will make sure that no parameter data will be send during a run and that the response of 
        /// the MFT is interpreted correct. If an error occurs during this method a dialog will be opened to inform 
        /// the user.
        /// </remarks>
        internal bool SendParametersForModules(List<ITrace1300Module> modules, TraceRunContext myRunContext)
        {
            // Held for the whole download. ExecuteRequest tries this lock for 500 ms before
            // reading writeable properties, so polling does not read them back mid-download.
            lock (this.m_MethodParameterSyncObject)
            {
                // Retrieve all modules param groups
                List<IParam> parameters = new List<IParam>();
                foreach (ITrace1300Module mod in modules)
                {
                    if (mod != null)
                    {
                        // Modules append to one shared list; the first failure aborts before
                        // anything is sent.
                        if (!mod.GetMethodParameters(parameters, myRunContext))
                        {
                            m_GcMain.ReportAuditMessage(AuditLevel.Abort, string.Format(ErrorMessages.FailedToCollectMethodParameters));
                            return false;
                        }
                    }
                }

                if (parameters.Count > 0)
                {
                    // #7158 : take out config param groups and send them separately because the method params
                    // were overwritten in the GC if the former were part of the method block.
                    List<IParam> configParams = parameters.FindAll(delegate(IParam elem)
                            { return (elem.GroupID == GroupID.Config_MainFront || elem.GroupID == GroupID.Config_Back); });
                    if (configParams != null && configParams.Count > 0)
                    {
                        if (!this.SendParameters(configParams))
                        {
                            m_GcMain.ReportAuditMessage(AuditLevel.Abort, string.Format(ErrorMessages.FailedToDownloadConfiguration, string.Empty));
                            return false;
                        }
                    }
                    // Every param not in the config set goes into the second download, so
                    // configuration always reaches the GC before the method.
                    List<IParam> methodParams = parameters.FindAll(elem => !configParams.Contains(elem));
                    if (methodParams != null && methodParams.Count > 0)
                    {
                        if (!this.SendParameters(methodParams))
                        {
                            m_GcMain.ReportAuditMessage(AuditLevel.Abort, string.Format(ErrorMessages.FailedToDownloadMethod, string.Empty));
                            return false;
                        }
                    }
                }

                // Reached only when both downloads succeeded or there was nothing to send.
                DumpWithTime(LogDownloadedMethod(parameters));
            }

            return true;
        }

        private string LogDownloadedMethod(IList<IParam> paramList)
        {
            
            StringBuilder methodString = new StringBuilder(512);

            if (paramList == null || paramList.Count == 0)
            {
                methodString.AppendLine("Empty method was downloaded");
            }

            foreach (IParam param in paramList)
            {
                methodString.Append(string.Format("Trace1300 Method Log: GroupId: {0}, location: {1}, paramId: {2}, paramName:{3}, length: {4}", param.GroupID, param.Location, Convert.ToInt32(param.ParamID), param.ToString(), param.Length));

                if (param is NumericParam<int>)
                {
                    NumericParam<int> ip = param as NumericParam<int>;
                    methodString.AppendLine(string.Format(", value: {0}, CM unit: {1}, device unit: {2}", ip.Value, ip.ChromeleonUnit, ip.DeviceUnit));
                }
                if (param is FloatParam)
                {
                    FloatParam fp = param as FloatParam;
                    methodString.AppendLine(string.Format(", value: {0}, CM unit: {1}, device unit: {2}", fp.Value, fp.ChromeleonUnit, fp.DeviceUnit));
                }
                if (param is FixedParam)
                {
                    FixedParam cp = param as FixedParam;
                    methodString.AppendLine(string.Format(", value: {0}, CM unit: {1}, device unit: {2}", cp.Value, cp.ChromeleonUnit, cp.DeviceUnit));
                }
                if (param is TextParam)
                {
                    TextParam tp = param as TextParam;
                    methodString.AppendLine(string.Format(", value: {0}", tp.Value));
                }
                if (param is ByteArrayParam)
                {
                    ByteArrayParam bap = param as ByteArrayParam;
                    methodString.AppendLine(string.Format(", value: {0}", BitConverter.ToString(bap.Value).Replace("-", " ")));
                }
            }

            return methodString.ToString();
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <param name="paramList">The param list.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool GetParameters(List<IParam> paramList)
        {
            if (paramList == null || paramList.Count == 0)
            {
                //nothing to do. Should not be possible.
                return true;
            }
            else
            {
                bool returnValue = false;
                // Waits only 4 s because this serves the status polls; on timeout false is
                // returned and the params keep their cleared or previous values.
                if (EnterCriticalSection(4000, m_AvoidReentranceWh))
                {
                    int numParams = paramList.Count;
                    int i = 0;
                    try
                    {
                        while (i < numParams)
                        {
                            int paramstart = i;
                            // The byte array will always contain data until we have reached max prot len
                            byte[] cmdMessage = WriteParamRequests(paramList, ref i, false);

                            // Allows at max MaxQuerySize bytes, so i - paramstart should fit into a byte
                            byte[] result;
                            if (Execute(CommandID.GetParamGroups, Convert.ToByte(i - paramstart), cmdMessage, out result))
                            {
                                returnValue = ReadParamResponses(paramList, paramstart, i, result);
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        this.DumpWithTime("Exception in GetParameters. Details: {0}{1}{2}", exp.Message, Environment.NewLine, exp.StackTrace);
                        returnValue = false;
                    }
                    finally
                    {
                        ExitCriticalSection(m_AvoidReentranceWh);
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the parameters for sendreceive
        /// </summary>
        /// <param name="paramList">The param list.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool GetParametersForSendReceive(List<IParam> paramList)
        {
            // Without a temporary layer nothing is queried and true is returned.
            if (paramList == null || paramList.Count == 0 || 
                m_CommunicationLayerForSendReceive == null)
            {
                //nothing to do. Should not be possible.
                return true;
            }
            else
            {
                bool returnValue = false;
                int numParams = paramList.Count;
                int i = 0;
                try
                {
                    while (i < numParams)
                    {
                        int paramstart = i;
                        // The byte array will always contain data until we have reached max prot len
                        byte[] cmdMessage = WriteParamRequests(paramList, ref i, false);

                        // Allows at max MaxQuerySize bytes, so i - paramstart should fit into a byte
                        byte[] result;
                        if (this.ExecuteForSendReceive(CommandID.GetParamGroups, Convert.ToByte(i - paramstart), cmdMessage, out result))
                        {
                            returnValue = this.ReadParamResponses(paramList, paramstart, i, result);
                        }
                    }
                }
                catch (Exception exp)
                {
                    this.DumpWithTime("Exception in GetParametersForSendReceive. Details: {0}{1}{2}", exp.Message, Environment.NewLine, exp.StackTrace);
                    returnValue = false;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Writes the params as requests into a byte array for reading or writing. The paramList idx is increased with every parameter processed.
        /// </summary>
        /// <param name="paramList"></param>
        /// <param name="idxParam">index of the param in paramList that needs to be processed</param>
        /// <param name="includeParamData">indicates whether to send the complete data (true) or just an indicator to read it (false)</param>
        /// <returns>Byte Array containing the query string</returns>
        private byte[] WriteParamRequests(List<IParam> paramList, ref int idxParam, bool includeParamData)
        {
            int numParams = paramList.Count;
            int paramstart = idxParam;
            int responseSize = 0;
            bool returnValue = true;

            using (MemoryStream msCommand = new MemoryStream())
            {
                // Stops at the end of the list, at 255 params, or when the next param would exceed
                // the 1380-byte budget; idxParam then points at the first param not written.
                while ((idxParam < numParams) & returnValue && (idxParam - paramstart) < MaxQuerySize)
                {
                    returnValue = this.WriteParam(paramList[idxParam], msCommand, ref responseSize, includeParamData);
                    if (returnValue)
                    {
                        ++idxParam;
                    }
                }

                return msCommand.ToArray();
            }
        }

        /// <summary>
        /// Reads the param response from the instrument (used for get receive)
        /// </summary>
        /// <param name="paramList">the list of params to be updated with the new responses</param>
        /// <param name="idxStart">start index in the paramList</param>
        /// <param name="idxEnd">end index in the paramList</param>
        /// <param name="result">the buffer containing the full response</param>
        /// <returns></returns>
        private bool ReadParamResponses(List<IParam> paramList, int idxStart, int idxEnd, byte[] result)
        {
            bool returnValue = true;
            // Replies come back in request order, so params are read from idxStart up to but not
            // including idxEnd.
            using (MemoryStream msResult = new MemoryStream(result, false))
            {
                while (idxStart < idxEnd)
                {
                    IParam param = paramList[idxStart++];
                    if (!this.ReadParam(param, msResult))
                    {
                        returnValue = false;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <param name="data">The data.</param>
        /// <returns>
        /// True: Successful. False: Failure
        /// data is null if there is no data, but a successful operation
        /// </returns>
        private bool GetData(Defines.Location loc, out float[] data)
        {
            data = null;

            // Channels are 1 to 4 and index m_ExpectedDataIndex at chanIdx - 1; any other location
            // throws before the lock is taken.
            int chanIdx = GetChannelIndexForDetectorLocation(loc);
            bool retVal = false;

            // Use short wait time. Request dispatcher requests are out of time otherwise
            if (EnterCriticalSection(4000, this.m_AvoidReentranceWh))
            {
                try
                {
                    // 0x40 is OR'ed into the channel index; e.g. channel 3 is sent as 0x43.
                    byte chanIdxAsByte = (byte)(chanIdx | 0x40);

                    byte[] result;
                    // A reply may be present even when Execute returned false (InstError), and it
                    // is still processed below.
                    if (this.Execute(CommandID.GetData, chanIdxAsByte, null, out result))
                    {
                        retVal = true;
                    }

                    if ((result != null) && (result.Length > 0))
                    {
                        WriteDataToDemoFile(chanIdx, result);

                        // Reply layout: a 4-byte big-endian index of the first point, then 4-byte
                        // big-endian floats; e.g. 12 bytes hold the index and 2 points.
                        int index = BigEndianBitConverter.ToInt32(result, 0);

                        // Handle possible problematic cases, but leave values and channel unchanged                        
                        if (0 == index)
                        {
                            // This flags some sort of re-initialization
                            m_ExpectedDataIndex[chanIdx - 1] = 0;
                        }

                        // An index below the expected one means these points were delivered
                        // before, so the whole reply is dropped. Index 0 resets the expectation
                        // first, so a restart is never counted as duplicates.
                        if (index < m_ExpectedDataIndex[chanIdx - 1])
                        {
                            m_GcMain.ReportAuditMessage(AuditLevel.Debug, string.Format("{0} duplicate data points ignored.", m_ExpectedDataIndex[chanIdx - 1] - index));
                        }
                        else
                        {
                            if (index > m_ExpectedDataIndex[chanIdx - 1])
                            {
                                m_GcMain.ReportAuditMessage(AuditLevel.Error, string.Format("{0} missing data points detected.", index - m_ExpectedDataIndex[chanIdx - 1]));
                            }

                            // Trailing bytes beyond a multiple of 4 are ignored; e.g. 14 bytes
                            // give (14 - 4) / 4 = 2 points.
                            int numPoints = (result.Length - 4) / 4;
                            data = new float[numPoints];
                            for (int i = 0; i < numPoints; i++)
                            {
                                data[i] = BigEndianBitConverter.ToSingle(result, i * 4 + 4);
                            }
                            // Next expected index; e.g. index 100 with 5 points gives 105.
                            m_ExpectedDataIndex[chanIdx - 1] = index + numPoints;
                        }
                    }
                }
                catch (Exception exp)
                {
                    this.DumpWithTime("Exception in GetParameters. Details: {0}{1}{2}", exp.Message, Environment.NewLine, exp.StackTrace);
                    retVal = false;
                }
                finally
                {
                    ExitCriticalSection(this.m_AvoidReentranceWh);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <param name="rawData">The data.</param>
        /// <returns>
        /// True: Successful. False: Failure
        /// data is null if there is no data, but a successful operation
        /// </returns>
        private bool GetDataEx(Defines.Location loc, out RawData rawData)
        {
            rawData = null;

            int chanIdx = GetChannelIndexForDetectorLocation(loc);
            bool retVal = false;

            // Use short wait time. Request dispatcher requests are out of time otherwise
            if (EnterCriticalSection(1000, this.m_AvoidReentranceWh))
            {
                try
                {
                    byte chanIdxAsByte = (byte)(chanIdx | 0x40);

                    byte[] result;
                    if (this.Execute(CommandID.GetData, chanIdxAsByte, null, out result))
                    {
                        retVal = true;
                    }

                    if ((result != null) && (result.Length > 0))
                    {
                        WriteDataToDemoFile(chanIdx, result);

                        int index = BigEndianBitConverter.ToInt32(result, 0);

                        // Handle possible problematic cases, but leave values and channel unchanged                        
                        if (0 == index)
                        {
                            // This flags some sort of re-initialization
                            m_ExpectedDataIndex[chanIdx - 1] = 0;
                        }

                        if (index < m_ExpectedDataIndex[chanIdx - 1])
                        {
                            m_GcMain.ReportAuditMessage(AuditLevel.Debug, string.Format("{0} duplicate data points ignored.", m_ExpectedDataIndex[chanIdx - 1] - index));
                        }
                        else
                        {
                            if (index > m_ExpectedDataIndex[chanIdx - 1])
                            {
                                m_GcMain.ReportAuditMessage(AuditLevel.Error, string.Format("{0} missing data points detected.", index - m_ExpectedDataIndex[chanIdx - 1]));
                            }

                            int numPoints = (result.Length - 4) / 4;
                            float [] data = new float[numPoints];
                            for (int i = 0; i < numPoints; i++)
                            {
                                data[i] = BigEndianBitConverter.ToSingle(result, i * 4 + 4);
                            }
                            m_ExpectedDataIndex[chanIdx - 1] = index + numPoints;
                            rawData = new RawData(data, index);
                        }
                    }
                }
                catch (Exception exp)
                {
                    this.DumpWithTime("Exception in GetParameters. Details: {0}{1}{2}", exp.Message, Environment.NewLine, exp.StackTrace);
                    retVal = false;
                }
                finally
                {
                    ExitCriticalSection(this.m_AvoidReentranceWh);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the run log.
        /// </summary>
        /// <returns>
        /// True: Successful, False: failure
        /// </returns>
        internal bool GetRunLog()
        {
            bool retVal = false;

            if (EnterCriticalSection(4000, this.m_AvoidReentranceWh))
            {
                try
                {
                    byte[] result;
                    // Each log entry becomes a warning; an empty log is reported as a plain
                    // message.
                    retVal = this.Execute(CommandID.GetRunLog, 0, null, out result);

                    if (retVal && (result != null))
                    {
                        var runlog = RunLogCodes.FromByteArray(result);

                        if (runlog.Count > 0)
                        {
                            foreach (var entry in runlog)
                            {
                                var msg = RunLogCodes.Message(entry);
                                this.m_GcMain.ReportAuditMessage(AuditLevel.Warning, msg);
                            }
                        }
                        else
                        {
                            this.m_GcMain.ReportAuditMessage(AuditLevel.Message, Properties.Resources.AuditMessageRunLogEmpty);
                        }
                    }
                    else
                    {
                        this.m_GcMain.ReportAuditMessage(AuditLevel.Error, ErrorMessages.FailedToGetRunLog);
                    }
                }
                catch (Exception exp)
                {
                    this.DumpWithTime("Exception in GetRunLog. Details: {0}{1}{2}", exp.Message, Environment.NewLine, exp.StackTrace);
                    retVal = false;
                }
                finally
                {
                    ExitCriticalSection(this.m_AvoidReentranceWh);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Sets the cooling zones for maintenance.
        /// </summary>
        /// <param name="list">The zones to cool down.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool SetCoolingZonesForMaintenance(MaintenanceCoolDownList list)
        {
            // The extended variant adds the aux detector and valve oven transfer line zones.
            if (this.SupportsExtendedInfo)
            {
                var cds = new Main_CoolDownZonesEnl();
                cds.CoolInletBack = list.CoolInletBack;
                cds.CoolInletFront = list.CoolInletFront;
                cds.CoolAuxControlXferLine1 = list.CoolAuxControlXferLine1;
                cds.CoolAuxControlXferLine2 = list.CoolAuxControlXferLine2;
                cds.CoolAuxDetectorLeft = list.CoolAuxDetectorLeft;
                cds.CoolAuxDetectorRight = list.CoolAuxDetectorRight;
                cds.CoolDetectorBack = list.CoolDetectorBack;
                cds.CoolDetectorFront = list.CoolDetectorFront;
                cds.CoolMassSpec = list.CoolMassSpec;
                cds.CoolValveOvenXLineA = list.CoolValveOvenXLineA;
                cds.CoolValveOvenXLineB = list.CoolValveOvenXLineB;
                // Start false only stores the zone selection; CoolDownForMaintenance sends the
                // same set with Start true.
                cds.Start = false;
                return this.SendParameters(new List<IParam> { cds });
            }

            var cd = new Main_CoolDownZones();
            cd.CoolInletBack = list.CoolInletBack;
            cd.CoolInletFront = list.CoolInletFront;
            cd.CoolAuxControlXferLine1 = list.CoolAuxControlXferLine1;
            cd.CoolAuxControlXferLine2 = list.CoolAuxControlXferLine2;
            cd.CoolDetectorBack = list.CoolDetectorBack;
            cd.CoolDetectorFront = list.CoolDetectorFront;
            cd.CoolMassSpec = list.CoolMassSpec;
            cd.Start = false;
            return this.SendParameters(new List<IParam> { cd });
        }

        /// <summary>
        /// Starts the cooling.
        /// </summary>
        /// <param name="list">The zones to cool down.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool CoolDownForMaintenance(MaintenanceCoolDownList list)
        {
            if (this.SupportsExtendedInfo)
            {
                var cds = new Main_CoolDownZonesEnl();
                cds.CoolInletBack = list.CoolInletBack;
                cds.CoolInletFront = list.CoolInletFront;
                cds.CoolAuxControlXferLine1 = list.CoolAuxControlXferLine1;
                cds.CoolAuxControlXferLine2 = list.CoolAuxControlXferLine2;
                cds.CoolAuxDetectorLeft = list.CoolAuxDetectorLeft;
                cds.CoolAuxDetectorRight = list.CoolAuxDetectorRight;
                cds.CoolDetectorBack = list.CoolDetectorBack;
                cds.CoolDetectorFront = list.CoolDetectorFront;
                cds.CoolMassSpec = list.CoolMassSpec;
                cds.CoolValveOvenXLineA = list.CoolValveOvenXLineA;
                cds.CoolValveOvenXLineB = list.CoolValveOvenXLineB;
                cds.Start = true;
                return this.SendParameters(new List<IParam> { cds });
            }
            var cd = new Main_CoolDownZones();
            cd.CoolInletBack = list.CoolInletBack;
            cd.CoolInletFront = list.CoolInletFront;
            cd.CoolAuxControlXferLine1 = list.CoolAuxControlXferLine1;
            cd.CoolAuxControlXferLine2 = list.CoolAuxControlXferLine2;
            cd.CoolDetectorBack = list.CoolDetectorBack;
            cd.CoolDetectorFront = list.CoolDetectorFront;
            cd.CoolMassSpec = list.CoolMassSpec;
            cd.Start = true;
            return this.SendParameters(new List<IParam> { cd });
        }


        /// <summary>
        /// Stops the cool down and restore the temperature to the method temperature if called from a halt state, SO to return back to its previously strode values to state.
        /// </summary>
        /// <returns>True on success, otherwise false</returns>
        internal bool StopCoolDownAndRestoreTemperature()
        {
            // Do not use method cache because the method may have changed
            if (this.SupportsExtendedInfo)
            {
                var current = new Main_CoolDownZonesEnl();
                // The zone flags currently on the GC are read and sent back with Start false, so
                // the selection is kept and only cooling stops.
                if (!this.GetParameters(new List<IParam> { current }) || current.HasValue == false)
                {
                    return false;
                }
                var cdsStop = new Main_CoolDownZonesEnl();
                cdsStop.Start = false;
                cdsStop.CoolInletBack = current.CoolInletBack;
                cdsStop.CoolInletFront = current.CoolInletFront;
                cdsStop.CoolAuxControlXferLine1 = current.CoolAuxControlXferLine1;
                cdsStop.CoolAuxControlXferLine2 = current.CoolAuxControlXferLine2;
                cdsStop.CoolAuxDetectorLeft = current.CoolAuxDetectorLeft;
                cdsStop.CoolAuxDetectorRight = current.CoolAuxDetectorRight;
                cdsStop.CoolDetectorBack = current.CoolDetectorBack;
                cdsStop.CoolDetectorFront = current.CoolDetectorFront;
                cdsStop.CoolMassSpec = current.CoolMassSpec;
                cdsStop.CoolValveOvenXLineA = current.CoolValveOvenXLineA;
                cdsStop.CoolValveOvenXLineB = current.CoolValveOvenXLineB;
                return this.SendParameters(new List<IParam> { cdsStop });
            }

            var cd = new Main_CoolDownZones();
            if (!this.GetParameters(new List<IParam> { cd }) || cd.HasValue == false)
            {
                return false;
            }
            var cdstop = new Main_CoolDownZones();
            cdstop.CoolInletBack = cd.CoolInletBack;
            cdstop.CoolInletFront = cd.CoolInletFront;
            cdstop.CoolAuxControlXferLine1 = cd.CoolAuxControlXferLine1;
            cdstop.CoolAuxControlXferLine2 = cd.CoolAuxControlXferLine2;
            cdstop.CoolDetectorBack = cd.CoolDetectorBack;
            cdstop.CoolDetectorFront = cd.CoolDetectorFront;
            cdstop.CoolMassSpec = cd.CoolMassSpec;
            cdstop.Start = false;
            return this.SendParameters(new List<IParam> { cdstop });
        }

        /// <summary>
        /// Reboots the gc.
        /// </summary>
        internal void RebootGc()
        {
            // Polling stops first so nothing is sent to the GC while it restarts.
            StopRequestDispatcher();

            var rebootGc = new Main_RebootGc();
            int paramstart = 0;

            // Sent directly on the layer, bypassing Execute with its locks and retries, and no
            // reply is read. The count 1 matches the single param.
            this.m_CommunicationLayer.Send(CommandID.SendParamGroups, 1, this.WriteParamRequests(new List<IParam> { rebootGc }, ref paramstart, true));

            // The reconnect wait runs on a new thread so the caller returns at once.
            new Thread(this.WaitForGcRebootFinished).Start();
        }

        #endregion

        #region request dispatcher

        /// <summary>
        /// Gets the supported sample data rates.
        /// </summary>
        /// <value>The supported sample data rates.</value>
        internal int[] SupportedSampleDataRates
        {
            get
            {
                // Any frequency other than 60, including an unexpected reply, selects the 50 Hz
                // table.
                return m_PowerLineFrequency != 60 ? this.m_SampleRatesFor50Hz : this.m_SampleRatesFor60Hz;
            }
        }

        /// <summary>
        /// Indicates the instrument supports 'extended info' mode. This mode that the dynamic configuration parameters are not valid. however additional dynamic info informationen are send with several parameters.
        /// </summary>
        internal bool SupportsExtendedInfo
        {
            // On connect the FW version must have been set. otherwise it will fail, so we tread the answer as false
            get { return this.m_FirmwareVersion != null && this.m_FirmwareVersion >= this.ExtendedInfoSupportVersion; }
        }

        /// <summary>
        /// Indicates the instrument supports 'valve oven'
        /// </summary>
        internal bool SupportsValveOven
        {
            // On connect the FW version must have been set. otherwise it will fail, so we tread the answer as false
            get { return this.m_FirmwareVersion != null && this.m_FirmwareVersion >= this.m_ValveOvenSupportVersion; }
        }

        /// <summary>
        /// Indicates the instrument supports 'Enhanced Aux carriers'.
        /// </summary>
        internal bool SupportsEnhancedAuxCarriers
        {
            // On connect the FW version must have been set. otherwise it will fail, so we tread the answer as false
            get { return this.m_FirmwareVersion != null && this.m_FirmwareVersion >= this.EnhancedAuxCarriersVersion; }
        }

        /// <summary>
        /// Indicates the instrument supports 'Ceramic FIDs (600Hz)
        /// </summary>
        internal bool Supports600HzFID
        {
            // On connect the FW version must have been set. otherwise it will fail, so we tread the answer as false
            get { return this.m_FirmwareVersion != null && this.m_FirmwareVersion >= this.FID600HzSupportVersion; }
        }

        /// <summary>
        /// Indicates whether valve x xplant configuration is supported and may be send as extra param 
        /// </summary>
        /// <param name="cfg">the configuration</param>
        /// <returns>true, if write and read config is supported, false if only read config is supported</returns>
        internal bool IsValveConfigSupported(Trace1300Config cfg)
        {
            // Config version 2 and above.
            return cfg != null && cfg.ConfigVersion > 1;
            
        }

        /// <summary>
        /// Gets the path where the current chosen demo file is.
        /// </summary>
        internal string DemoFilePath
        {
            get
            {
                string fullname = string.Empty;

                if (m_Configuration != null && !string.IsNullOrEmpty(m_Configuration.SelectedSimulationFileName))
                {
                    // E.g. a simulation file name "Run1" gives "<assembly folder>\Run1.demo".
                    string path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                    fullname = string.Format("{0}{2}{1}.demo", path, m_Configuration.SelectedSimulationFileName, Path.DirectorySeparatorChar);
                }

                return fullname;
            }
        }

        /// <summary>
        /// Gets the operation mode.
        /// </summary>
        internal OperationMode OperationMode
        {
            get
            {
                // Without a configuration the driver counts as being in simulation.
                return m_Configuration == null ? OperationMode.Simulation : m_Configuration.OperationMode;
            }
        }

        /// <summary>
        /// Gets the GC build by this driver.
        /// </summary>
        internal GcMain GcMain
        {
            get
            {
                return m_GcMain;
            }
        }

        /// <summary>
        /// Gets the Config
        /// </summary>
        internal Trace1300Config Config
        {
            get
            {
                return m_Configuration;
            }
        }

        /// <summary>
        /// Gets the channel index for detector location.
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <returns>Corresponding channel index</returns>
        internal int GetChannelIndexForDetectorLocation(Defines.Location loc)
        {
            switch (loc)
            {
                case Defines.Location.Front:
                    return 1;
                case Defines.Location.Back:
                    return 2;
                case Defines.Location.AuxRight:
                    return 3;
                case Defines.Location.AuxLeft:
                    return 4;
                default:
                    throw new ArgumentException(string.Format(ErrorMessages.InvalidChannelLocation, loc));
            }
        }

        /// <summary>
        /// Creates the requested demo file for writing one or more data channels.
        /// The number of channels should be the same as channel that will be acquired when it records the sim file.
        /// </summary>
        /// <param name="acqInfo">acquisition info per channel</param>
        internal void PrepareToWriteDemoFile(TraceRunContext.AcqInfo[] acqInfo)
        {
            if (this.OperationMode != OperationMode.Record)
            {
                throw new InvalidOperationException("Not is Write mode");
            }

#pragma warning disable S3217 // IDE Explicit conversion
            // Only enabled channels are written. Channel numbers are 1-based positions in acqInfo;
            // e.g. entries 0 and 2 enabled give channels {1, 3} with their rates.
            int numChannelsToWrite = Array.FindAll<TraceRunContext.AcqInfo>(acqInfo, info => info.AcqOn).Length;
#pragma warning restore S3217
            byte[] channels = new byte[numChannelsToWrite];
            Int16[] sampleRates = new Int16[numChannelsToWrite];

            for (byte i = 0, currChannel = 0; i < acqInfo.Length; i++)
            {
                if (acqInfo[i].AcqOn)
                {
                    channels[currChannel] = (byte)(i + 1);
                    sampleRates[currChannel] = acqInfo[i].AcqRate;
                    currChannel++;
                }
            }

            // Create file, writing headers
            m_DemoFile.InitWriter(channels, sampleRates);

            this.DDKMainDevice.AuditMessage(AuditLevel.Normal, string.Format("Preparing to write {0} channels of data to simulation file \"{1}\".", numChannelsToWrite, DemoFilePath));
        }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        internal bool IsConnected
        {
            get
            {
                return m_IsConnected;
            }
        }

        /// <summary>
        /// Prepares the demo run.
        /// </summary>
        /// <param name="runtimePgmInMin"></param>
        internal void PrepareDemoRun(double runtimePgmInMin)
        {
            if (!IsDemoModeActive)
            {
                return;
            }

            // The demo layer only exists in simulation; any other layer is left alone.
            DemoCommunication dc = this.m_CommunicationLayer as DemoCommunication;
            if (dc != null)
            {
                dc.PrepareDemoRun(runtimePgmInMin);
            }
        }

        /// <summary>
        /// There was an error which aborts the connection completely.
        /// </summary>
        internal void ErrorDisconnect()
        {
            // The driver disconnects itself first and then asks the host to disconnect.
            this.Disconnect();
            if (this.DDK != null)
            {
                this.DDK.Disconnect();
            }
        }

        /// <summary>
        /// Gets the maintenance log.
        /// </summary>
        /// <param name="maintenanceLog">The maintenance log.</param>
        /// <returns>
        /// True: Successful. False: Failure
        /// </returns>
        internal bool GetMaintenanceLog(out MaintenanceLogEntry[] maintenanceLog)
        {
            if (!m_IsConnected)
            {
                maintenanceLog = null;
                return false;
            }

            byte[] data;
            // MaxQuerySize is sent as the second byte.
            if (!Execute(CommandID.GetStandardMaintenanceItem, MaxQuerySize, null, out data))
            {
                maintenanceLog = null;
                return false;
            }
            var list = new List<MaintenanceLogEntry>();
            int pos = 0;
            // A standard entry takes 7 bytes: type, 16-bit big-endian year, month, day, hour,
            // minute.
            while (pos < data.Length)
            {
                try
                {
                    MaintenanceItem type = (MaintenanceItem)data[pos++];
                    int year = BigEndianBitConverter.ToInt16(data, pos);
                    pos += 2;
                    int month = data[pos++];
                    int day = data[pos++];
                    int hour = data[pos++];
                    int minute = data[pos++];
                    // Entries with a zero year, month or day are skipped as empty. A date DateTime
                    // rejects throws, and the catch drops only that entry because pos has already
                    // moved past it.
                    if (year != 0 && month != 0 && day != 0)
                    {
                        MaintenanceLogEntry entry = new MaintenanceLogEntry(new DateTime(year, month, day, hour, minute, 0), type);
                        list.Add(entry);
                    }
                }
                catch
                {
                }
            }
            // Custom entries add a length byte after the minute, followed by that many UTF-8 name
            // bytes.
            if (!Execute(CommandID.GetCustomMaintenanceLog, MaxQuerySize, null, out data))
            {
                maintenanceLog = null;
                return false;
            }
            pos = 0;
            while (pos < data.Length)
            {
                try
                {
                    byte type = data[pos++];
                    int year = BigEndianBitConverter.ToInt16(data, pos);
                    pos += 2;
                    int month = data[pos++];
                    int day = data[pos++];
                    int hour = data[pos++];
                    int minute = data[pos++];
                    int length = data[pos++];
                    string name = Encoding.UTF8.GetString(data, pos, length);
                    pos += length;
                    if (year != 0 && month != 0 && day != 0)
                    {
                        MaintenanceLogEntry entry = new MaintenanceLogEntry(new DateTime(year, month, day, hour, minute, 0), type, name);
                        list.Add(entry);
                    }
                }
                catch
                {
                }
            }

            // Standard and custom entries end up in one list, ordered by
            // MaintenanceLogEntry.Sorter.
            list.Sort(MaintenanceLogEntry.Sorter);

            maintenanceLog = list.ToArray();
            return true;
        }

        /// <summary>
        /// Sets the maintenance item as done.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool SetMaintenanceItem(MaintenanceItem item)
        {
            return Execute(CommandID.SetStandardMaintenanceItem, (byte)item);
        }

        /// <summary>
        /// Appends the custom maintenance item.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="errMsg">The err MSG.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool AppendCustomMaintenanceItem(string text, out string errMsg)
        {
            try
            {
                errMsg = string.Empty;
                List<byte> list = new List<byte>();
                list.Add((byte)text.Length);
                list.AddRange(Encoding.UTF8.GetBytes(text));
                // Payload is a length byte followed by the UTF-8 text, sent with 0 as the second
                // byte.
                return Execute(CommandID.AppendCustomMaintenanceLog, 0, list.ToArray());
            }
            catch (EncoderFallbackException ex)
            {
                errMsg = string.Format(ErrorMessages.InvalidCharactersInCustomLogEntry, ex.CharUnknown);
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }

            return false;
        }


        /// <summary>
        /// Clears the custom maintenance log. 
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool ClearCustomMaintenanceLog(int index)
        {
            // Convert.ToByte throws OverflowException for an index outside 0 to 255 instead of
            // truncating it.
            return Execute(CommandID.ClearCustomMaintenanceLog, Convert.ToByte(index));
        }

        /// <summary>
        /// Clears the standard maintenance log.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>True: Successful. False: Failure</returns>
        internal bool ClearStandardMaintenanceLog(int index)
        {
            return Execute(CommandID.ClearStandardMaintItem, Convert.ToByte(index));
        }

        #endregion

        #region General Port
        /// <summary>
        /// Gets the status of the connection to the MainDDK.
        /// </summary>
        /// <value></value>
        private void UpdateConnectionStatusForGenericPortListener()
        {
            ConnectionStatus status;
            if (m_IsConnected && m_IsGenericPortConnected)
            {
                // Ok only with no counted errors and an open link; otherwise IoError while
                // connected.
                status = (m_InstIoErrorCnt == 0 && this.m_CommunicationLayer.IsConnected) ? ConnectionStatus.Ok : ConnectionStatus.IoError;
            }
            else
            {
                status = ConnectionStatus.Disconnected;
            }

            SetConnectionStatusForGenericPortListener(status);
        }

        /// <summary>
        /// Sets the status of the connection to the MainDDK.
        /// </summary>
        /// <value></value>
        private void SetConnectionStatusForGenericPortListener(ConnectionStatus connectionStatus)
        {
            // Listeners are notified only on a change and only on ports some client holds; each
            // message also carries the current run flag.
            if (m_ConnectionStatusForGenericPort != connectionStatus)
            {
                m_ConnectionStatusForGenericPort = connectionStatus;
                foreach (GenericPortWrapper port in m_As1310GenericPorts)
                {
                    if ((port.AllocatedBy != null) && port.AllocatedBy.Count > 0)
                    {
                        Trace1300Utils.AsRoutingProtocol protocol = new Trace1300Utils.AsRoutingProtocol(connectionStatus);
                        protocol.GcIsRunning = m_RunStatusForGenericPort;
                        port.FireAsyncEvent(protocol.Serialize());
                    }
                }
            }
        }

        /// <summary>
        /// Sets the status of the connection to the MainDDK.
        /// </summary>
        /// <value></value>
        private void SetRunStatusForGenericPortListener(bool isRunning)
        {
            // Same rule as for the connection status: only changes are fired, and each carries the
            // current connection status.
            if (m_RunStatusForGenericPort != isRunning)
            {
                m_RunStatusForGenericPort = isRunning;
                foreach (GenericPortWrapper port in m_As1310GenericPorts)
                {
                    if ((port.AllocatedBy != null) && port.AllocatedBy.Count > 0)
                    {
                        Trace1300Utils.AsRoutingProtocol protocol = new Trace1300Utils.AsRoutingProtocol(m_ConnectionStatusForGenericPort);
                        protocol.GcIsRunning = m_RunStatusForGenericPort;
                        port.FireAsyncEvent(protocol.Serialize());
                    }
                }
            }
        }

        /// <summary>
        /// Handles a generic port call by forwarding the autosampler command to the GC.
        /// </summary>
        /// <param name="sender">The object sender.</param>
        /// <param name="input">The serialized request.</param>
        /// <returns>The serialized response.</returns>
        private string OnGenericPortCall(object sender, string input)
        {
            GenericPortWrapper genericPort = (GenericPortWrapper)sender;
            // The position in the list is the port index sent to the GC.
            int portIndex = this.m_As1310GenericPorts.IndexOf(genericPort);

            //Return value explicitly checked here, if not connected, no ExceptionProcessing
            if (!this.m_IsGenericPortConnected)
            {
                return new Trace1300Utils.AsRoutingProtocol(Trace1300Utils.ErrorCode.NotConnected).Serialize();
            }

            if (this.m_InstIoErrorCnt > 0)
            {
                return new Trace1300Utils.AsRoutingProtocol(Trace1300Utils.ErrorCode.LostConnection).Serialize();
            }

            try
            {
                if (string.IsNullOrEmpty(input)) // Check (check device)
                {
                    return new Trace1300Utils.AsRoutingProtocol(true, string.Empty).Serialize();
                }

                var request = Trace1300Utils.AsRoutingProtocol.Deserialize(input);
                if (null == request)
                {
                    return new Trace1300Utils.AsRoutingProtocol(Trace1300Utils.ErrorCode.InvalidRequest).Serialize();
                }

                var byteArray = Encoding.ASCII.GetBytes(request.Data);
                // Requests over 6 ASCII bytes are refused before reaching the GC.
                if (byteArray.Length > 6)
                {
                    return new Trace1300Utils.AsRoutingProtocol(Trace1300Utils.ErrorCode.RequestTooLong).Serialize();
                }

                // With a request id the call runs on the thread pool and its answer arrives as an
                // async event tagged with that id; the immediate reply only reports Scheduled.
                if (request.RequestId != null)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(o =>
                    {
                        var response = this.DoGenericPortCall(portIndex, byteArray);
                        response.RequestId = request.RequestId;
                        genericPort.FireAsyncEvent(response.Serialize());
                    });

                    return new Trace1300Utils.AsRoutingProtocol(Trace1300Utils.ErrorCode.Scheduled).Serialize();
                }

                // Without an id the caller blocks until the GC answers or the 7.5 s lock wait runs
                // out.
                return this.DoGenericPortCall(portIndex, byteArray).Serialize();
            }
            catch (Exception ex)
            {
                return new Trace1300Utils.AsRoutingProtocol(ex).Serialize();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// <see cref="System.IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            // Once both events are disposed and nulled, EnterCriticalSection returns false, so
            // later calls fail without sending.
            if (this.m_CommunicationWh != null)
            {
                this.m_CommunicationWh.Dispose();
                this.m_CommunicationWh = null;
            }
            if (this.m_AvoidReentranceWh != null)
            {
                this.m_AvoidReentranceWh.Dispose();
                this.m_AvoidReentranceWh = null;
            }
            if (this.m_RequestDispatcher != null)
            {
                ((IDisposable)this.m_RequestDispatcher).Dispose();
                this.m_RequestDispatcher = null;
            }
            if (this.m_GcMain != null)
            {
                this.m_GcMain.Dispose();
                this.m_GcMain = null;
            }
            if (this.m_DemoFile != null)
            {
                this.m_DemoFile.Dispose();
                this.m_DemoFile = null;
            }
            if (this.m_DebugFile != null)
            {
                this.m_DebugFile.Dispose();
                this.m_DebugFile = null;
            }
        }

        /// <summary>
        /// Adds a timed request to the request dispatcher
        /// </summary>
        /// <param name="timedRequest"></param>
        internal void AddTimedRequest(ITimedRequest timedRequest)
        {
            if (m_RequestDispatcher != null && timedRequest != null)
            {
                m_RequestDispatcher.AddPackageToStorage(timedRequest);
            }
        }

        /// <summary>
        /// Adds a timed request to the request dispatcher
        /// </summary>
        /// <param name="definition"></param>
        private TimedRequest AddTimedRequest(TimedRequestDefinition definition)
        {
            if (m_RequestDispatcher != null)
            {
                var request = new TimedRequest(
                    definition.Request,
                    definition.ResponseHandler,
                    definition.Parameters,
                    definition.Period,
                    definition.SafeDelay,
                    definition.AllowedExecutionDelay,
                    definition.StartImmediately);
                // Every request gets the Delayed handler, which declines execution whenever a run
                // is delayed.
                request.Delayed += OnTimedRequestIsDelayed;
                
                m_RequestDispatcher.AddPackageToStorage(request);
                definition.TimedRequest = request;

                // A definition is listed only once, even when re-added after a reconnect.
                lock (m_ActiveTimedRequests)
                {
                    if (!m_ActiveTimedRequests.Contains(definition))
                    {
                        m_ActiveTimedRequests.Add(definition);
                    }
                }

                // OnCreate runs on every creation, including after a reconnect; for status polling
                // it forces the next poll to include the detailed list.
                if (definition.OnCreate != null)
                {
                    definition.OnCreate(definition);
                }

                return request;
            }
            return null;
        }

        /// <summary>
        /// Adds a timed request for getting status
        /// </summary>
        /// <returns></returns>
        internal void AddGetStatusRequest()
        {
            var definition = new TimedRequestDefinition();
            definition.Request = ExecuteRequest;
            definition.ResponseHandler = ReceiveRequestResponse;
            definition.Parameters = new object[] { Trace1300Request.GetStatus };
            // Polls every 750 ms and starts at once; it may run up to 5 s late.
            definition.Period = new TimeSpan(0, 0, 0, 0, 750);
            definition.SafeDelay = new TimeSpan(0);
            definition.AllowedExecutionDelay = new TimeSpan(0, 0, 5);
            definition.StartImmediately = true;
            definition.OnCreate = (d => { m_ToogleGetFullStatus = true; });
            AddTimedRequest(definition);
        }

        /// <summary>
        /// Gets a value indicating whetehr request execution shoudl be absed because of many delays or not
        /// </summary>
        /// <param name="sender">the caller</param>
        /// <param name="e"></param>
        private void OnTimedRequestIsDelayed(object sender, TimedRequestDelayedEventArgs e)
        {
            // A delayed run is skipped, never executed late.
            e.Execute = false;
        }

        /// <summary>
        /// Adds a timed request for getting detector data
        /// </summary>
        /// <param name="detectorLocation">Detector location</param>
        ///   <param name="onGetDataDelegate">Delegate that handles the response</param>
        ///     <param name="timeSpan">Time span in milliseconds</param>
        /// <returns></returns>
        internal IRequest CreateAndAddGetDataRequest(Defines.Location detectorLocation, ResponseReceived onGetDataDelegate, int timeSpan)
        {
            var definition = new TimedRequestDefinition();
            definition.Request = ExecuteRequest;
            definition.ResponseHandler = onGetDataDelegate;
            definition.Parameters = new object[] { Trace1300Request.GetData, detectorLocation };
            definition.Period = new TimeSpan(0, 0, 0, 0, timeSpan);
            definition.SafeDelay = new TimeSpan(0);
            definition.AllowedExecutionDelay = new TimeSpan(0, 0, 5);
            definition.StartImmediately = true;
            var req = AddTimedRequest(definition);
            return req;
        }

        /// <summary>
        /// Adds a timed request for getting detector data
        /// </summary>
        /// <param name="detectorLocation">Detector location</param>
        ///   <param name="onGetDataDelegate">Delegate that handles the response</param>
        ///     <param name="timeSpan">Time span in milliseconds</param>
        /// <returns></returns>
        internal IRequest CreateAndAddGetDataExRequest(Defines.Location detectorLocation, ResponseReceived onGetDataDelegate, int timeSpan)
        {
            var definition = new TimedRequestDefinition();
            definition.Request = ExecuteRequest;
            definition.ResponseHandler = onGetDataDelegate;
            definition.Parameters = new object[] { Trace1300Request.GetDataEx, detectorLocation };
            definition.Period = new TimeSpan(0, 0, 0, 0, timeSpan);
            definition.SafeDelay = new TimeSpan(0);
            definition.AllowedExecutionDelay = new TimeSpan(0, 0, 5);
            definition.StartImmediately = true;
            var req = AddTimedRequest(definition);
            return req;
        }

        /// <summary>
        /// Adds a timed request for getting device dynamic properties
        /// </summary>
        /// <returns></returns>
        internal void AddGetDynamicPropertyUpdatesRequest(List<IParam> dynamicPropertyList, List<IParam> writeablePropertyList)
        {
            var definition = new TimedRequestDefinition();
            definition.Request = ExecuteRequest;
            definition.ResponseHandler = ReceiveRequestResponse;
            definition.Parameters = new object[] { Trace1300Request.GetDynamicProperties, dynamicPropertyList, writeablePropertyList };
            // Polls every 1.25 s, with a 500 ms SafeDelay where status and data polls use 0.
            definition.Period = new TimeSpan(0, 0, 0, 0, 1250);
            definition.SafeDelay = new TimeSpan(0, 0, 0, 0, 500);
            definition.AllowedExecutionDelay = new TimeSpan(0, 0, 5);
            definition.StartImmediately = true;
            AddTimedRequest(definition);
        }

        #endregion

        #region DispatchRequest for related TimedRequest methods

        /// <summary>
        /// List of Trace1300 requests, for internal use only
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
        private enum Trace1300Request : int
        {
            /// <summary>
            /// Values are matched through Enum.IsDefined; 1 is not defined.
            /// </summary>
            Undefined = -1,
            GetStatus = 0,
            GetData = 2,
            GetDynamicProperties = 3,
            GetDataEx = 4,
        }

        /// <summary>
        /// Main function which handles timed requests. Based on the passed request this
        /// method dispatches the right request, executes it and sets the result in the request structure.
        /// </summary>
        /// <param name="request">Request to dispatch and execute.</param>
        private void ExecuteRequest(IRequest request)
        {
            // A request without parameters is ignored and gets no Result.
            if (request == null || request.Parameters == null || ((object[])request.Parameters).Length == 0)
            {
                return;
            }
            var typeOfRequest = GetRequestEnumFromObject(((object[])request.Parameters)[0]);
            switch (typeOfRequest)
            {
                case Trace1300Request.GetStatus:
                    {
                        var answer = new RequestResponse();
                        GcStatus status;
                        answer.HasError = !this.GetStatus(out status);
                        answer.RequestedData = status;
                        request.Result = answer;
                        break;
                    }
                case Trace1300Request.GetDynamicProperties:
                    {
                        var answer = new RequestResponse();
                        // Index 1 holds properties read on every poll; index 2 holds writeable
                        // ones that are read only under the conditions below.
                        var readProperties = request.Parameters.Length > 1 && request.Parameters[1] != null ? request.Parameters[1] as List<IParam> : null;
                        var writeableProperties = request.Parameters.Length > 2 && request.Parameters[2] != null ? request.Parameters[2] as List<IParam> : null;

                        var list = new List<IParam>();
                        list.AddRange(readProperties);

                        var parameterLockEntered = false;
                        try
                        {
                            // add values of onLoadValues, that are read dynamically when device is in state stop
                            // and no ONE wants to write and change some of the currently dynamic properties
                            if (writeableProperties != null
                                && !this.GcMain.GcConfig.LockPanel
                                && !this.GcMain.GCStateMachine.IsRunning)
                            {
                                // Failed to aquire the lock, no writeable props but only read props
                                parameterLockEntered = System.Threading.Monitor.TryEnter(this.m_MethodParameterSyncObject, 500);
                                // Writeable properties are read back only when the panel is
                                // unlocked, no run is active and the method lock was obtained
                                // within 500 ms; otherwise only the read list is queried.
                                if (parameterLockEntered)
                                {
                                    list.AddRange(writeableProperties);
                                }
                            }
                            answer.HasError = !this.GetParameters(list);
                            answer.RequestedData = list;
                            request.Result = answer;
                        }
                        finally
                        {
                            // Exit only after a successful TryEnter; Monitor.Exit without
                            // ownership throws SynchronizationLockException.
                            if (parameterLockEntered)
                            {
                                System.Threading.Monitor.Exit(this.m_MethodParameterSyncObject);
                            }

                        }

                        break;
                    }
                case Trace1300Request.GetData:
                    {
                        // get the detector location
                        Defines.Location detLoc = (request.Parameters.Length > 1 && request.Parameters[1] != null) ? (Defines.Location)request.Parameters[1] : Defines.Location.None;
                        var answer = new RequestResponse();
                        float[] data;
                        answer.HasError = !this.GetData(detLoc, out data);
                        answer.RequestedData = data;
                        request.Result = answer;
                        break;
                    }
                case Trace1300Request.GetDataEx:
                    {
                        // get the detector location
                        Defines.Location detLoc = (request.Parameters.Length > 1 && request.Parameters[1] != null) ? (Defines.Location)request.Parameters[1] : Defines.Location.None;
                        var answer = new RequestResponse();
                        RawData rawData;
                        answer.HasError = !this.GetDataEx(detLoc, out rawData);
                        answer.RequestedData = rawData;
                        request.Result = answer;
                        break;
                    }

            }
        }

        /// <summary>
        /// Processes the "Request Response" data and forwards the data to the correct event handler.
        /// </summary>
        /// <param name="request">The request.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void ReceiveRequestResponse(IRequest request)
        {
            if (request != null && request.Result != null)
            {
                var resp = request.Result as RequestResponse;
                if (resp != null)
                {
                    var typeOfRequest = GetRequestEnumFromObject(request.Parameters != null && ((object[])request.Parameters).Length > 0 ? ((object[])request.Parameters)[0] : null);
                    // Only status and property polls are handled here; data polls pass their own
                    // handler delegates.
                    switch (typeOfRequest)
                    {
                        case Trace1300Request.GetStatus:
                            {
                                if (m_GcMain != null && resp.RequestedData is GcStatus)
                                {
                                    var status = resp.RequestedData as GcStatus;
                                    m_GcMain.OnUpdateStatus(status, !resp.HasError);
                                }
                                break;
                            }
                        case Trace1300Request.GetDynamicProperties:
                            {
                                if (m_GcMain != null && resp.RequestedData != null)
                                {
                                    var props = resp.RequestedData as IList<IParam>;
                                    // Updates are tagged OnStateCheckRun while the GC runs,
                                    // otherwise OnStateCheck.
                                    m_GcMain.OnUpdateProperties(props, !resp.HasError,
                                                                m_GcMain.GCStateMachine.CurrentState == GCState.Run ? Utils.UpdateSource.GetDynamicPropertiesDuringRun : Utils.UpdateSource.GetDynamicProperties);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="Trace1300Request"/> from an object, used to read the first param from a timed request during ExecuteRequest method
        /// </summary>
        /// <param name="o">the object to convert into the request enum</param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static Trace1300Request GetRequestEnumFromObject(object o)
        {
            // Only defined values are mapped; anything else gives Undefined, which ExecuteRequest
            // and ReceiveRequestResponse ignore.
            if (Enum.IsDefined(typeof(Trace1300Request), o))
            {
                try
                {
                    return (Trace1300Request)Convert.ToInt32(o);
                }
                catch (Exception)
                {
                }
            }
            return Trace1300Request.Undefined;
        }

        #endregion

        /// <summary>
        /// Indicates if the values set in the configuration property page are matching the configuration currently downloaded to the instrument or vice versa.
        /// This shall be verified before the instrument is set online. In method mode (no simulation mode) only, because the instrument may be set 
        /// into simulation mode during setup.In this case only the data range check in 'InitProperties' is relevant.
        /// </summary>
        private bool IsDeviceMatchingConfiguration()
        {
            if (this.m_Configuration == null)
            {
                return true;
            }

            try
            {
                // Compared against a clone so reading the device does not overwrite the user's
                // configuration.
                Trace1300Config copyOfConfiguration = (this.m_Configuration.Clone()) as Trace1300Config;
                if (copyOfConfiguration != null)
                {
                    // GetConfigurationFromGc goes through the send/receive path, so the main layer
                    // is lent to it here and taken back in finally.
                    this.m_CommunicationLayerForSendReceive = this.m_CommunicationLayer;
                    if (!DriverSendReceiveHelper.GetConfigurationFromGc(this, copyOfConfiguration))
                    {
                        throw new Exception(ErrorMessages.FailedToUploadConfiguration);
                    }

                    List<KeyValuePair<AuditLevel, string>> auditMessages;
                    // Any audit entry at Error level counts as a mismatch, even when IsMatch
                    // reported a match.
                    bool hasMisMatch = !this.m_Configuration.IsMatch(copyOfConfiguration, out auditMessages);
                    if (null != auditMessages && auditMessages.Count > 0)
                    {
                        this.DDK.AuditMessage(AuditLevel.Normal, ErrorMessages.ConfigurationNotMatching);
                        foreach(KeyValuePair<AuditLevel, string> auditEntries in auditMessages)
                        {
                            this.DDK.AuditMessage(auditEntries.Key, auditEntries.Value);
                            if (!hasMisMatch && auditEntries.Key == AuditLevel.Error)
                            {
                                hasMisMatch = true;
                            }
                        }
                    }
                    return !hasMisMatch;
                }
            }
            finally
            {
                this.m_CommunicationLayerForSendReceive = null;
            }
            // When Clone does not yield a Trace1300Config, the check passes.
            return true;
        }
    }
}
