/*
 * Runs the HardwareMonitoring end of a message pipe to the real-time kernel. It creates the pipe,
 * sends exclusive-access and AddDriver requests, and turns incoming replies into state flags and
 * events. A polling thread calls DispatchMessages again and again; each call flushes waiting
 * outgoing messages, reads until Receive returns null, and hands each message to Dispatch, which
 * routes it by type. Driver instance info arrives as a run of NextDriverInstanceInfo messages
 * ended by LastDriverInstanceInfo. The entries are gathered in a collector list that lives across
 * calls until the last message raises UpdatedConfiguredDevices. A failure inside one message is
 * logged and dropped, so it does not stop the read loop.
 */
#region usings
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;

using log4net;
using Mivotor.Chromeleon.Instruments.Server.Bridge;

using Brimerel.Chromeleon.Instruments.Common;
using Brimerel.Chromeleon.Instruments.Common.Exceptions;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Properties;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;
using Brimerel.Chromeleon.Instruments.AutoConfiguration;
#endregion

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration.RTK_Communication
{
    #region Event Arguments

    /// <summary>
    /// Result of an AddDriver request; HandleAddDriverResponse sets RequeueNeeded to true only for
    /// a failure with error code 1 or 2.
    /// </summary>
    internal class ReconfigurationResultEventArgs
    {
        /// <summary>
        /// Shorthand for a result that asks for no requeue.
        /// </summary>
        public ReconfigurationResultEventArgs(bool isSucceed) : this(isSucceed, false)
        {
        }

        public ReconfigurationResultEventArgs(bool isSucceed, bool requeueNeeded)
        {
            RequeueNeeded = requeueNeeded;
            IsSucceed = isSucceed;
        }

        public bool IsSucceed { get; }

        public bool RequeueNeeded { get; }
    }

    /// <summary>
    /// Carries the outcome of an exclusive-access exchange: true after a granted request, false
    /// after a granted release.
    /// </summary>
    internal class RTKAccessChangedEventArgs : EventArgs
    {
        public RTKAccessChangedEventArgs(bool isAccessGranted)
        {
            IsAccessGranted = isAccessGranted;
        }

        public bool IsAccessGranted { get; }
    }

    /// <summary>
    /// Event arguments containing a list of configured devices.
    /// </summary>
    public class UpdatedConfiguredDevicesEventArgs : EventArgs
    {
        /// <summary> Create an event argument object with the given list of
        /// configured devices. </summary>
        public UpdatedConfiguredDevicesEventArgs(IList<DriverInstanceInfo> configuredDevices)
        {
            // Stores the given list reference as is; when raised from HandleDriverInstanceInfoList
            // this is the collector list itself, which the dispatcher stops referring to right
            // after the event.
            ConfiguredDevices = configuredDevices;
        }
               
        /// <summary>
        /// Gets and sets the list of configured devices.
        /// </summary>
        public IList<DriverInstanceInfo> ConfiguredDevices { get; set; }
    }

    #endregion

    internal class HardwareMonitoringDispatcher : PipeMessageDispatcher
    {
        #region fields
        private readonly ILog _log;
        private readonly IPluginRepository _pluginRepository;
        /// <summary>
        /// Set after the first CreatePipe failure so repeated failures on later polling passes log
        /// only once; a successful create clears it.
        /// </summary>
        private bool _isCreatePipeExceptionOccured = false;

        /// <summary>
        /// Counter stamped on each AddDriver message as ReconfigurationID, starting at 0 and
        /// growing by one per send.
        /// </summary>
        private int _reconfigID;

        /// <summary>
        /// Gathers DriverInstanceInfo entries across a Next...Last message run; null between runs
        /// and created on the first entry of a run.
        /// </summary>
        private List<DriverInstanceInfo> _configuredDevicesCollector;
        /// <summary>
        /// Both flags keep these defaults until an RTKStatus message supplies the matching
        /// parameter.
        /// </summary>
        private bool _rtkIsActive = true;
        private bool _ICMHasExclusiveConfigurationAccess = true;
        #endregion

        #region events
        public event EventHandler<UpdatedConfiguredDevicesEventArgs> UpdatedConfiguredDevices;      
        public event EventHandler<RTKAccessChangedEventArgs> RTKAccessChanged;
        public event EventHandler<ReconfigurationResultEventArgs> ReconfigurationResultRaised;
        #endregion

        #region members
        public HardwareMonitoringDispatcher(IPluginRepository pluginRepository, ILog log)
          : base("HardwareMonitoring", false)
        {  
            // Stays false until a message is actually received in DispatchMessages.
            IsRTKConnected = false;
            _pluginRepository = pluginRepository;
            _log = log;
        }

        /// <summary>
        /// Creates the named pipe used for incoming messages.
        /// </summary>
        public bool CreatePipe()
        {         
            //As we are a master pipe, we must create a big enough buffer.
            int bufferSize = 65536; //64K=65536, 30K=30720

            // On failure the method returns false instead of throwing, so DispatchMessages can
            // simply try again on a later pass while the pipe is not open.
            try
            {
                Pipe.Create(Mivotor.Chromeleon.Instruments.Server.Bridge.PipeDirection.InOut,
                            Mivotor.Chromeleon.Instruments.Server.Bridge.PipeMode.ByMessage,
                            bufferSize);

                _isCreatePipeExceptionOccured = false;
            }
            catch (Exception ex)
            {
                // Only the first failure of a streak is logged; e.g. three failed passes give one
                // error entry, and a success followed by a failure logs again.
                if (!_isCreatePipeExceptionOccured)
                {
                    Trace.TraceError("Exception in HardwareMonitoringDispatcher.CreatePipe:\r\n" + InstrumentServerException.AllErrorMessages(ex));
                    _log.Error(ex.Message, ex);
                    _isCreatePipeExceptionOccured = true;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Intercepts incoming messages directed to HardwareMonitoring, and expected to be
        /// used only during auto-configuration.
        /// </summary>
        public override void DispatchMessages()
        {
            // Cleared when Receive returns null, which ends reading for this pass.
            bool loop = true;

            try
            {
                bool pipeIsOpen = Pipe.IsOpen;
                if (Pipe.IsOpen)
                {
                    // Waiting outgoing messages are flushed both before and after the read loop,
                    // so requests go out on every pass, even one where nothing arrives.
                    SendWaitingMessages();

                    while (loop && Pipe.IsOpen)
                    {
                        // A null message ends this pass's reading; any non-null message also marks
                        // the kernel as connected.
                        InstrumentServerMessage message = Pipe.Receive();
                        if (message != null)
                        {
                            IsRTKConnected = true;
                            Dispatch(message);
                        }
                        else
                        {
                            loop = false;
                        }
                    }

                    SendWaitingMessages();
                }
                else
                {                   
                    // A closed pipe is recreated here, and reading resumes on the next call.
                    CreatePipe();
                }
            }
            catch (System.IO.PipeException ioEx)
            {
                // A broken pipe is rebuilt in place; any other pipe error is rethrown past the
                // general handler below to the caller, where the communication thread logs it and
                // keeps polling.
                if (ioEx.ErrorCode == ERROR_BROKEN_PIPE)
                {
                    ReconnectPipe(ioEx.ErrorCode);
                }
                else
                    throw;
            }
            catch (Exception e) //Ignoring error.
            {
                // Every other failure is logged and the pass ends, leaving the pipe as it is.
                LogSimpleError(string.Empty, e);
            }
        }

        public override void ReconnectPipe(int errorCode)
        {
            // Only these two error codes clear IsRTKConnected; the pipe is closed and recreated
            // for any code.
            if (errorCode == ERROR_BROKEN_PIPE || errorCode == 232)
            {
                IsRTKConnected = false;
            }
            ClosePipe();
            CreatePipe();
        }

        /// <summary>
        /// Suspends Xcalibur operation.
        /// </summary>
        /// <remarks>
        /// A <c>RTKAccessChanged</c> event is raised when granted.
        /// </remarks>
        public void RequestExclusiveAccess()
        {
            // The reply comes back later as RequestExclusiveAccessResponse and is handled in
            // HandleRequestExclusiveAccessResponse.
            InstrumentServerMessage reconfigureMessage = new InstrumentServerMessage("RequestExclusiveAccess");
            Send(reconfigureMessage);
        }

        /// <summary>
        /// Resume Xcalibur operation.
        /// </summary>  
        /// <remarks>
        /// A <c>RTKAccessChanged</c> event is raised when granted.
        /// </remarks>
        public void ReleaseExclusiveAccess()
        {
            InstrumentServerMessage reconfigureMessage = new InstrumentServerMessage("ReleaseExclusiveAccess");
            Send(reconfigureMessage);
        }      

        /// <summary>
        /// Builds and sends an AddDriver message; its outcome arrives as AddDriverResponse and
        /// surfaces through ReconfigurationResultRaised.
        /// </summary>
        internal void SendReconfigurationMessage(string driverBinaryName, string driverID, DriverConfiguration configuration, string instrumentName)
        {
            InstrumentServerMessage reconfigureMessage = new InstrumentServerMessage("AddDriver");
            reconfigureMessage.SetParameter("DriverID", driverID); //will re-use the entry in the configuration databases
            // Post-increment: the first message carries 0, the next 1, and so on for the life of
            // this dispatcher.
            reconfigureMessage.SetParameter("ReconfigurationID", _reconfigID++);
            reconfigureMessage.SetParameter("DriverInstanceName", configuration.DriverInstanceName);            
            if (configuration.IsDDKConfig)
            {
                reconfigureMessage.SetParameter("DriverBinaryName", driverBinaryName);

                var ddkConfiguration = configuration.DDKConfiguration;
                // The binary name is spliced in as text right after the first <Configuration> tag;
                // e.g. '<Configuration><Driver/>' with name 'X' becomes
                // '<Configuration>X<Driver/>'. Without that tag the XML is used unchanged.
                int configNode = ddkConfiguration.IndexOf("<Configuration>");
                var finalConfig = configNode != -1 ? ddkConfiguration.Insert(configNode + "<Configuration>".Length, driverBinaryName)
                                                   : ddkConfiguration;

                // With no resolver, loading does not fetch external resources; LoadXml throws on
                // malformed XML, and that exception reaches the caller of this method.
                XmlDocument doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml(finalConfig);
                // Only a Driver element directly under a root Configuration element gets the two
                // attributes; otherwise the XML is sent without them.
                XmlElement node = doc.SelectSingleNode("/Configuration/Driver") as XmlElement;
                if (node != null)
                {
                    node.SetAttribute("configured", "1");
                    node.SetAttribute("timebase", "0");
                }

                reconfigureMessage.SetParameter("Configuration", doc.OuterXml);
            }
            else
            {
                // Non-DDK configurations send the configuration's own DLL name, not
                // driverBinaryName, and carry the native configuration as payload instead of a
                // Configuration parameter.
                reconfigureMessage.SetParameter("DriverBinaryName", configuration.DLLName);
                reconfigureMessage.SetPayload(configuration.NativeConfiguration);
            }

            reconfigureMessage.Instrument = instrumentName;

            Send(reconfigureMessage);
        }

        internal void SendReconfigurationMessage(string driverBinaryName, string driverID, DriverConfiguration dDKConfiguration)
        {
            // Sends with an empty instrument name.
            SendReconfigurationMessage(driverBinaryName, driverID, dDKConfiguration, string.Empty);
        }
       
        /// <summary>
        /// Every handler runs inside this try, so a throwing handler, an unknown type or an Error
        /// message is logged with the message's instrument and reading continues with the next
        /// message.
        /// </summary>
        private void Dispatch(InstrumentServerMessage message)
        {
            try
            {
                switch (message.Type)
                {
                    case "RTKStatus":
                        HandleUpdateRTKStatus(message);
                        break;
                    case "RequestExclusiveAccessResponse":
                        HandleRequestExclusiveAccessResponse(message);
                        break;
                    case "ReleaseExclusiveAccessResponse":
                        HandleReleaseExclusiveAccessResponse(message);
                        break;
                    case "NextDriverInstanceInfo":
                        HandleDriverInstanceInfoList(message, false);
                        break;
                    case "LastDriverInstanceInfo":
                        HandleDriverInstanceInfoList(message, true);
                        break;
                    case "NoDriverInstanceInfo":
                        // An empty list still raises UpdatedConfiguredDevices, so listeners also
                        // learn when no instances exist.
                        UpdateListOfConfiguredDevices(new List<DriverInstanceInfo>());
                        break;
                    case "Error":
                        HandleErrors(message);
                        break;
                    case "AddDriverResponse":
                        HandleAddDriverResponse(message);
                        break;
                    default:
                        throw new InstrumentServerException(string.Format(Resources.ErrorUnknownMessageFormat, message.Type, Pipe.Id, message));
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Exception in HardwareMonitoringDispatcher.Dispatch:\r\n" + InstrumentServerException.AllErrorMessages(e));
                LogSimpleError(message.Instrument, e);
            }
        }
             

        private void HandleErrors(InstrumentServerMessage message)
        {
            // Turns an Error message into an exception that Dispatch catches and logs.
            throw new InstrumentServerException(string.Format(Resources.ErrorAutoConfiguration, message.ParameterValue("Error")));
        }

        /// <summary>
        /// Handles response to the RequestExclusiveAccess Request.
        /// </summary>
        /// <param name="message">The received reponse from ICM</param>
        /// <remarks>
        /// Outcome is communicated upward, through the RTKAccessChanged event.
        /// </remarks>
        private void  HandleRequestExclusiveAccessResponse(InstrumentServerMessage message)
        {
            // A missing ExclusiveAccessIsGranted parameter makes .Value throw, which Dispatch
            // logs; a refusal is only traced and raises no event.
            bool success = message.ParameterValueAsBool("ExclusiveAccessIsGranted").Value;
            if (!success)
            {
                Trace.TraceError("Error in HandleRequestExclusiveAccessResponse:\r\n" + message.ParameterValue("ErrorMessage"));
                return;
            }
            RTKAccessChanged?.Invoke(this, new RTKAccessChangedEventArgs(true));            
        }

        /// <summary>
        /// Handles response to the ReleaseExclusiveAccess Request.
        /// </summary>
        /// <param name="message">The received reponse from ICM</param>
        /// <remarks>
        /// Outcome is communicated upward, through the RTKAccessChanged event.
        /// </remarks>
        private void HandleReleaseExclusiveAccessResponse(InstrumentServerMessage message)
        {
            // Same handling as the request response: a missing parameter throws into Dispatch, and
            // a refusal is traced with no event.
            bool success = message.ParameterValueAsBool("ExclusiveAccessIsReleased").Value;

            if (!success)
            {
                Trace.TraceError("Exception in HandleReleaseExclusiveAccessResponse.Dispatch:\r\n" + message.ParameterValue("ErrorMessage"));
                return;
            }

            RTKAccessChanged?.Invoke(this, new RTKAccessChangedEventArgs(false));
        }

        /// <summary>
        /// Update this RTK Host state with this <paramref name="message"/>.
        /// </summary>
        private void HandleUpdateRTKStatus(InstrumentServerMessage message)
        {
            // Each flag changes only when its parameter is present, so one status message may
            // update one flag and leave the other at its last value.
            var rtkIsActive = message.ParameterValueAsBool("RTKIsActive");
            if (rtkIsActive.HasValue)
            {
                bool isRTKActive = rtkIsActive.Value;
                _rtkIsActive = isRTKActive;
            }

            if (message.ParameterValueAsBool("ICMHasExclusiveConfigurationAccess").HasValue)
            {
                _ICMHasExclusiveConfigurationAccess = message.ParameterValueAsBool("ICMHasExclusiveConfigurationAccess").Value;
            }
        }

        private void HandleDriverInstanceInfoList(InstrumentServerMessage message, bool isLastDriverInfo)
        { 
            var driverID = message.ParameterValue("DriverID");
            var instrumentIDs = message.ParameterValue("ModuleID");
            var autoconfigIDs = message.ParameterValue("AutoconfigIDs");
            var instrumentNames = message.ParameterValue("InstrumentNames");
            // FullyInitialized must be present; without it .Value throws and Dispatch drops the
            // whole message.
            var initialized = message.ParameterValueAsBool("FullyInitialized").Value;

            // AutoconfigIDs and InstrumentNames are parallel newline-separated lists, paired by
            // position.
            var separatedAutoconfigIDs = SplitAndUnescapeString(autoconfigIDs);
            var separatedInstrumentNames = SplitAndUnescapeString(instrumentNames);
            var instrumentNamesAndAutoconfigIds = new Dictionary<string, string>(); //key: instrumentName, value: autoconfigId

            if (_configuredDevicesCollector == null)
            {
                _configuredDevicesCollector = new List<DriverInstanceInfo>();
            }

            // Equal counts pair by index; e.g. names 'A\nB' with ids '1\n2' give A→1 and B→2. A
            // duplicate name makes Add throw, so that message adds nothing to the collector. Other
            // count mismatches leave the map empty.
            if (separatedAutoconfigIDs.Count == separatedInstrumentNames.Count)
            {
                for (var i = 0; i < separatedAutoconfigIDs.Count; i++)
                {
                    instrumentNamesAndAutoconfigIds.Add(separatedInstrumentNames[i], separatedAutoconfigIDs[i]);
                }
            }
            else if (separatedAutoconfigIDs.Count == 0 && separatedInstrumentNames.Count > 0)
            {
                // the generic driver must be the only one in this
                // (otherwise we couldn't distinguish events for one instance)
                for (var i = 0; i < separatedInstrumentNames.Count; i++)
                {
                    // Names that come with no ids are mapped to an empty id.
                    instrumentNamesAndAutoconfigIds.Add(separatedInstrumentNames[i], string.Empty);
                }
            }

            var driverInstanceInfo = new DriverInstanceInfo(driverID, instrumentIDs, instrumentNamesAndAutoconfigIds, initialized);
            _configuredDevicesCollector.Add(driverInstanceInfo);

            // Only the Last message publishes, and the collector is then dropped so the next run
            // starts empty; entries from a run with no Last message stay and join the next run.
            if (isLastDriverInfo)
            {
                UpdateListOfConfiguredDevices(_configuredDevicesCollector);
                _configuredDevicesCollector = null;
            }
        }
        
        private void UpdateListOfConfiguredDevices(IList<DriverInstanceInfo> configuredDevices)
        { 
            if (configuredDevices.Count() == 0)
            {
                _log.Info($"HardwareMonitoringDispatcher.UpdateListOfConfiguredDevices: no driver instance with autoconfiguration detected.");            
            }
            else
            {
                foreach (var driverInstanceInfo in configuredDevices)
                {
                    _log.Info($"HardwareMonitoringDispatcher.UpdateListOfConfiguredDevices: driverID: {driverInstanceInfo.DriverID}, moduleID: {driverInstanceInfo.ModuleID}, autoconfigIDs: {string.Join(",", driverInstanceInfo.AutoconfigIDs)}, instrumentNames: {string.Join(",", driverInstanceInfo.InstrumentNames)}, initialized: {driverInstanceInfo.IsInitialized}");
                }
            }

            //send list of detected driver details as an eventArg
            UpdatedConfiguredDevices?.Invoke(this, new UpdatedConfiguredDevicesEventArgs(configuredDevices));

            _log.Info($"HardwareMonitoringDispatcher.UpdateListOfConfiguredDevices: Plugins updated.");
        }

        private static IList<string> SplitAndUnescapeString(string escapedString)
        {
            // Splits on newline only and drops empty pieces; e.g. 'A\n\nB\n' yields A and B, and
            // an empty string yields an empty list.
            List<string> inputStrings = new List<string>(escapedString.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries));

            return inputStrings;
        }
      
        private void HandleAddDriverResponse(InstrumentServerMessage message)
        {
            // A missing AddDriverResult makes .Value throw into Dispatch. A failure with error
            // code 1 or 2 is reported with RequeueNeeded true; any other failure, a failure
            // without a code, and every success use false.
            bool wasSuccessfull = message.ParameterValueAsBool("AddDriverResult").Value;
            if (!wasSuccessfull)
            {
                int? errorCode = message.ParameterValueAsInt("Error");
                if (errorCode.HasValue)
                {
                    if (errorCode.Value == 2 || errorCode.Value == 1)
                    {
                        ReconfigurationResultRaised?.Invoke(this,
                                       new ReconfigurationResultEventArgs(wasSuccessfull, true));
                        return;
                    }
                }
            }
            ReconfigurationResultRaised?.Invoke(this,
                                                new ReconfigurationResultEventArgs(wasSuccessfull));
        }
        
        public override string LogAuditTrailMessageCommand { get { return "LogMessage"; } }
        /// <summary>
        /// Read-only views of the last RTKStatus values; both read true before any status arrives.
        /// </summary>
        public bool IsRTKActive { get { return _rtkIsActive; } }
        public bool IsRTKConnected { get;  private set; }
        public bool ICMHasExclusiveConfigurationAccess { get { return _ICMHasExclusiveConfigurationAccess; } }
        #endregion
    }
}
