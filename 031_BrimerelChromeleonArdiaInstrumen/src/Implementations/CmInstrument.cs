using System;
using System.ComponentModel;
using System.Linq;
using log4net;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments;
using Mivotor.Chromeleon.Instruments.Client;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.Common.Symbols.Helper;
using System.Collections.Generic;
using Mivotor.Chromeleon.Data;
using Mivotor.Chromeleon.Common.Symbols.Xml;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Common.Utilities;
using ICmInstrument = Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces.ICmInstrument;
using ICmInjection = Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces.ICmInjection;
using ICmSequence = Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces.ICmSequence;
using ICmDevice = Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces.ICmDevice;
using System.Threading;
using System.Collections;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Represent an instrument with several modules and pumps
    /// </summary>
    internal class CmInstrument : ICmInstrument, ISymbolValueWatcher
    {

        #region Fields

        private readonly static ILog m_Log = LogManager.GetLogger("Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector");

        /// <summary>
        /// Reference to the instrument in CDS that this wrapper is wrapping around
        /// </summary>
        internal IInstrument Instrument;

        /// <summary>
        /// Connection token used to connect to the instrument.
        /// Without this token an instrument may not be connected to since it may receive partial updates
        /// </summary>
        private readonly Mivotor.Chromeleon.Instruments.Client.IConnectionDemandsProvider m_ConnectionToken;

        /// <summary>
        /// Watchers updated by UpdateValues and cleared on Disconnect.
        /// </summary>
        private readonly List<ICmSymbolValueWatcher> m_SymbolValueWatchers = new List<ICmSymbolValueWatcher>();

        private ICmSymbolTable m_SymbolTable;

        /// <summary>
        /// Index of the newest event-log entry already forwarded to InstrumentLogChanged.
        /// </summary>
        private long m_LastEventLogItemIndex;

        /// <summary>
        /// Most recent monitor from GetInstrumentMonitor. The injection handlers start and stop it.
        /// </summary>
        private InstrumentMonitor m_InstrumentMonitor;

        #endregion /Fields

        #region Events

        /// <summary>
        /// An event that triggers whenever some change has happened on the instrument.
        /// </summary>
        public event EventHandler<InstrumentLogChangedEventArgs> InstrumentLogChanged;

        /// <summary>
        /// An event that triggers whenever any property of the instrument object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are attached to the wrapped instrument itself. This wrapper keeps no list
            // of them and Disconnect does not remove them.
            add { Instrument.PropertyChanged += value; }
            remove { Instrument.PropertyChanged -= value; }
        }

        /// <summary>
        /// An event that triggers whenever an injection starts on the device.
        /// </summary>
        public event EventHandler<InjectionStartedEventArgs> OnInjectionStarted;
        /// <summary>
        /// An event that triggers whenever an injection ends on the device.
        /// </summary>
        public event EventHandler<InjectionEndedEventArgs> OnInjectionEnded;

        #endregion /Events

        /// <summary>
        /// Constructor of the CmInstrument
        /// </summary>
        /// <param name="instrument"> The instrument object</param>
        public CmInstrument(IInstrument instrument)
        {
            // Logged before throwing so the failure also appears in the connector log.
            if (instrument == null)
            {
                m_Log.Error("No instance of IInstrument was provided to the CmInstrument constructor.");
                throw new ArgumentNullException(nameof(instrument));
            }

            Instrument = instrument;
            // The watcher registration and the injection handlers below are made here.
            // Disconnect removes them and Connect restores them.
            Instrument.SymbolValueWatchers.Add(this);

            // Connected needs every flag in these demands to be fulfilled. While connected with
            // only some of them fulfilled, Connecting reports true instead.
            m_ConnectionToken = new ConnectionDemandsProvider(ConnectionDemands.All);

            Instrument.InjectionStarted += InstrumentOnInjectionStarted;
            Instrument.InjectionEnded += InstrumentOnInjectionEnded;
        }

        /// <summary>
        /// A function that returns the symbol tree of the instrument.
        /// </summary>
        public ICmSymbolTable SymbolTable
        {
            // Created on first access and reused afterwards.
            get { return m_SymbolTable ?? (m_SymbolTable = new CmSymbolTable(Instrument)); }
        }

        /// <summary>
        /// A function that returns the name of the instrument.
        /// </summary>
        public string Name => Instrument.Name;

        /// <summary>
        /// A function that returns the uri of the instrument.
        /// </summary>
        public Uri ApplicationUri => Instrument.ApplicationUri;

        /// <summary>
        /// A function that returns the current run state of the instrument.
        /// </summary>
        public CmInstrumentRunState Status => (CmInstrumentRunState)Instrument.RunState;

        #region Connection

        /// <summary>
        /// Tries to connect to the instrument.
        /// </summary>
        public void Connect()
        {
            if (Instrument == null)
            {
                m_Log.Error("A connection to an instrument could not be started because a null value was received for the instrument.");
                return;
            }

            m_Log.Info("Connecting to instrument " + Instrument?.Name);

            // Connection progress is read afterwards through Connected, Connecting and
            // ConnectionFailed.
            Instrument.ConnectAsync(m_ConnectionToken);
            Instrument.EventLog.ListChanged += OnEventLogListChanged;
            if (!Instrument.SymbolValueWatchers.Contains(this))
            {
                Instrument.SymbolValueWatchers.Add(this);
                Instrument.InjectionStarted += InstrumentOnInjectionStarted;
                Instrument.InjectionEnded += InstrumentOnInjectionEnded;
            }
        }

        /// <summary>
        /// Tries to disconnect from the instrument.
        /// </summary>
        public void Disconnect()
        {
            // With no instrument there is nothing to detach.
            if (Instrument == null)
            {
                return;
            }

            m_Log.Info("Disconnecting from instrument " + Instrument?.Name);

            Instrument.SymbolValueWatchers.Remove(this);
            Instrument.EventLog.ListChanged -= OnEventLogListChanged;
            this.Instrument.InjectionStarted -= this.InstrumentOnInjectionStarted;
            this.Instrument.InjectionEnded -= this.InstrumentOnInjectionEnded;
            // Handlers are detached before the disconnect starts, so this wrapper forwards nothing
            // during teardown.
            Instrument.DisconnectAsync(m_ConnectionToken);

            // Registered watchers are dropped and must be added again after reconnecting.
            m_SymbolValueWatchers.Clear();
        }

        /// <summary>
        /// True when the instrument is connected.
        /// </summary>
        public bool Connected => Instrument.Connection == Progress.Connected &
                (Instrument.DemandsFulfilled & m_ConnectionToken.ConnectionDemands) == m_ConnectionToken.ConnectionDemands;

        /// <summary>
        /// True when the instrument is in the process of connecting or disconnecting.
        /// </summary>
        public bool Connecting => (Instrument.Connection == Progress.Connecting) ||
                                  (Instrument.Connection == Progress.Connected & (Instrument.DemandsFulfilled & m_ConnectionToken.ConnectionDemands) != m_ConnectionToken.ConnectionDemands);

        /// <summary>
        /// True when the instrument is disconnected.
        /// </summary>
        public bool Disconnected => Instrument.Connection == Progress.NotConnected;

        /// <summary>
        /// Returns true if the instrument failed to connect.
        /// </summary>
        public bool ConnectionFailed => Instrument.Connection == Progress.ConnectionError;

        #endregion /Connection

        #region Sequence

        /// <summary>
        /// Represents the current running sequence status.
        /// </summary>
        public string SequenceStatus
        {
            get
            {
                // Null when the symbol is not online. BindingValue may also be null.
                if (!Instrument.SymbolTable.TryGetOnlineSymbolValue("System.Injection.Status", ResolvePathOptions.None, out var sequenceStatus))
                {
                    return null;
                }

                return sequenceStatus?.BindingValue;
            }
        }

        /// <summary>
        /// Represents the currently runnning sequence name.
        /// </summary>
        public string SequenceName
        {
            get
            {
                // Null when no sequence symbol is online. GetInstrumentMonitor matches queued
                // sequences against this name.
                if (!Instrument.SymbolTable.TryGetOnlineSymbolValue("System.Injection.Sequence", ResolvePathOptions.None, out var sequenceName))
                {
                    return null;
                }

                return sequenceName?.BindingValue;
            }
        }

        /// <summary>
        /// Gets the all the queued sequences in the CDS.
        /// </summary>
        /// <returns>Returns a list of all queued sequences.</returns>
        public IList<ICmSequence> GetQueuedSequences()
        {
            var listToReturn = new List<ICmSequence>();

            try
            {
                var queueItems = ((IInstrument)Instrument).QueueItems.SafeToList();

                if (!queueItems.Any())
                {
                    return listToReturn;
                }

                using (new CacheScope(ItemCache.Current))
                {
                    foreach (var queueItem in queueItems)
                    {
                        // Queue items that do not resolve to a sequence are skipped, so the result
                        // can be shorter than the queue.
                        if (!ItemCache.TryGetItem(queueItem.DownloadUri, out ISequence sequence))
                        {
                            m_Log.Warn(
                                $"No sequence with the URL {queueItem.DownloadUri} was found.");
                            continue;
                        }

                        listToReturn.Add(new CmSequence { Id = sequence.Id, Name = sequence.Name, Url = sequence.Url });
                    }

                    return listToReturn;
                }
            }
            catch (Exception e)
            {
                // Logged here and rethrown, so callers still see the failure.
                m_Log.Error(e);
                throw;
            }
        }

        #endregion /Sequence

        #region Instrument settings

        /// <summary>
        /// Gets the CDS home directory path used by the instrument.
        /// </summary>
        /// <returns>Returns the CDS home directory path used by the instrument.</returns>
        public string GetHomeDirectoryPath()
        {
            // Null with a warning when the symbol is missing.
            if (!Instrument.SymbolTable.TryGetOnlineSymbolValue("System.HomeDirectory", ResolvePathOptions.None, out var result))
            {
                m_Log.Warn("No System.Home directory was found for instrument " + Instrument.Name + " in symbol table");
                return null;
            }

            return result?.BindingValue;
        }

        #endregion /Instrument setings

        #region Devices

        /// <summary>
        /// Gets all the devices that are part of the instrument
        /// </summary>
        /// <returns> an enumerable of devices </returns>
        public IEnumerable<ICmDevice> GetAllDevices()
        {
            // Deferred iterator: the symbol table is walked again on every enumeration, and null
            // entries are skipped.
            foreach (var subDevice in Instrument.SymbolTable.GetAllSubDevicesRecursive())
            {
                if (subDevice != null)
                {
                    yield return new CmDevice(subDevice);
                }
            }
        }

        /// <summary>
        /// Gets all the root modules that are part of the instrument
        /// </summary>
        /// <returns> an enumerable of devices </returns>
        public IEnumerable<ICmDevice> GetAllRootModules()
        {
            foreach (var subDevice in Instrument.SymbolTable.GetAllSubDevicesRecursive())
            {
                // A root module sits two levels down: its parent has no parent. Paths starting
                // with "System" are left out.
                if (subDevice != null && subDevice.Parent.Parent == null && !subDevice.Path.StartsWith("System"))
                {
                    yield return new CmDevice(subDevice);
                }
            }
        }

        /// <summary>
        /// Updates values of all the symbol value watchers
        /// </summary>
        public void UpdateValues(Func<string, string> valueRetriever)
        {
            // The list is enumerated directly. A watcher must not add or remove watchers from
            // inside UpdateValues, or the enumeration throws InvalidOperationException.
            foreach (var symbolValueWatcher in m_SymbolValueWatchers)
            {
                symbolValueWatcher.UpdateValues(valueRetriever);
            }
        }

        public void AddSymbolValueWatcher(ICmSymbolValueWatcher watcher)
        {
            // Duplicates are ignored, so each watcher is updated once per UpdateValues call.
            if (!m_SymbolValueWatchers.Contains(watcher))
            {
                m_SymbolValueWatchers.Add(watcher);
            }
        }

        public void RemoveSymbolValueWatcher(ICmSymbolValueWatcher watcher)
        {
            if (m_SymbolValueWatchers.Contains(watcher))
            {
                m_SymbolValueWatchers.Remove(watcher);
            }
        }

        /// <summary>
        /// Finds a device, that has the given XPath, in the instrument device tree.
        /// </summary>
        /// <param name="xpath"> The XPath for the device that needs to be searched </param>
        /// <returns> The device that matches the given XPath </returns>
        public ICmDevice FindDevice(string xpath)
        {
            // Null or blank paths return null without querying the symbol table.
            if (string.IsNullOrWhiteSpace(xpath))
            {
                return null;
            }

            // A symbol that is not a device also yields null.
            var subdevice = Instrument.SymbolTable?.SelectSingleSymbol(xpath) as IDevice;
            return subdevice != null ? new CmDevice(subdevice) : null;
        }

        #endregion Devices

        #region Comm symbols

        /// <summary>
        /// Gets the symbol path of the device pointed to by the symbol path.
        /// </summary>
        /// <param name="symbolPath">The symbol path of o device. This can be an XPath.</param>
        /// <param name="macros">Any CDS resolved macros that need to be passed.</param>
        /// <returns>Returns the resolved symbol path of the device.</returns>
        public string ResolveSymbolPath(string symbolPath, IDictionary<string, string> macros)
        {
            var symbolMacros =
                new SymbolMacros(macros);

            var result = Instrument.SymbolTable.ResolvePath(symbolPath, ResolvePathOptions.None, symbolMacros);

            // Null when the path does not resolve to a symbol.
            if (result?.ResolvedSymbol == null)
            {
                return null;
            }

            return result.ResolvedSymbol.Path;
        }

        #endregion /Device

        #region Instrument Monitor

        /// <summary>
        /// Gets an instance of the IInstrumentMonitor
        /// </summary>
        /// <returns> The instance of the IInstrumentMonitor </returns>
        public IInstrumentMonitor GetInstrumentMonitor(string signalName = null)
        {
            if (string.IsNullOrEmpty(signalName))
            {
                //Getting default signal from the running sequence
                // With no running sequence in the queue, the monitor gets a null signal name.
                var sequence = GetQueuedSequences().FirstOrDefault(s => s.Name == SequenceName);

                signalName = sequence == null ? null : GetDefaultChannel(sequence.Url);
            }

            // Replaces any earlier monitor without stopping it. The injection handlers only start
            // and stop the most recent one.
            m_InstrumentMonitor = new InstrumentMonitor(this, signalName);

            return m_InstrumentMonitor;
        }

        #endregion /Instrument Monitor

        #region Injection

        /// <summary>
        /// Gets all the injections of the given sequence
        /// </summary>
        /// <param name="sequenceUrl">The sequence to be searched on</param>
        /// <returns>A list of all the injections of the sequence url passed into the function</returns>
        public IList<ICmInjection> GetAllInjections(Uri sequenceUrl)
        {
            try
            {
                using (new CacheScope(ItemCache.Current))
                {
                    // An unknown sequence yields an empty list rather than null.
                    if (!ItemCache.TryGetItem(sequenceUrl, out IDataItem result))
                    {
                        m_Log.Warn(
                            $"No sequence with the URL {sequenceUrl} was found.");
                        return new List<ICmInjection>();
                    }

                    var injectionsObj = result.Sequence.Injections;

                    // A sequence without an injection collection also yields an empty list.
                    if (injectionsObj == null)
                    {
                        m_Log.Warn(
                            $"No injections for the sequence URL {sequenceUrl} was found.");
                        return new List<ICmInjection>();

                    }

                    var injectionsToReturn = new List<ICmInjection>();
                    foreach (var injection in injectionsObj)
                    {
                        // SingleOrDefault throws when an injection has more than one audit message
                        // of a category. The catch below then logs it and rethrows, so the whole
                        // list fails.
                        var result1 = new CmInjection(Instrument)
                        {
                            Id = injection.Id,
                            Name = injection.Name,
                            Url = injection.Url,
                            Position = injection.Position.Value,
                            InstrumentMethodName = (string)injection.InstrumentMethodName,
                            Status = injection.Status.BindingValue,
                            Type = injection.Type.BindingValue,
                            Volume = injection.InjectVolume.Value,
                            StartTime = injection.AuditTrail?.Messages.SingleOrDefault(m => m.Category == Mivotor.InstrumentServerInterfaces.AuditTrailMessageCategory.InjectionStarted)?.Time,
                            EndTime = injection.AuditTrail?.Messages.SingleOrDefault(m => m.Category == Mivotor.InstrumentServerInterfaces.AuditTrailMessageCategory.InjectionEnded)?.Time,
                            MethodRunTime = injection.InstrumentMethod?.Method.GetRunTimeInfo().TimeTableRange.GetSpan().TotalMinutes
                        };
                        injectionsToReturn.Add(result1);
                    }

                    return injectionsToReturn;
                }
            }
            catch (Exception e)
            {
                // Logged with the sequence URL and rethrown.
                m_Log.Error($"An error occurred at GetAllInjections event for sequence {sequenceUrl}", e);
                throw;
            }
        }

        public string GetDefaultChannel(Uri sequenceUrl)
        {

            using (new CacheScope(ItemCache.Current))
            {
                // Null when the sequence is not in the item cache. GetInstrumentMonitor then
                // builds its monitor with a null signal name.
                if (!ItemCache.TryGetItem(sequenceUrl, out ISequence sequence))
                {
                    return null;
                }

                return sequence.PreferredChannel;
            }

        }
        #endregion /Injection

        #region Instrument Connectivity

        public void EnsureInstrumentIsConnected()
        {
            // TickCount is a wrapping int of milliseconds. The unchecked subtraction still gives
            // the elapsed time across a wrap. The loop polls about once per second and blocks the
            // caller for roughly 30 s at most.
            int tickCountStart = Environment.TickCount;
            var instrumentsDisconnectingOrConnecting = new List<ICmInstrument>();
            while (Environment.TickCount - tickCountStart < 30000)
            {
                var allOk = true;
                // Each failure state triggers a Connect. The loop only ends early once none of
                // failed, disconnected or connecting holds.
                if (ConnectionFailed)
                {
                    allOk = false;
                    m_Log.Info("Connect to instrument " + Name +
                               " failed. Possible failure reason is that the instrument controller was stopped. Trying to restore connection.");
                    Connect();
                }

                if (Disconnected)
                {
                    allOk = false;
                    m_Log.Info("Attempting to reconnect instrument " + Name);
                    Connect();
                }

                if (Connecting)
                {
                    allOk = false;
                    // The list only ever holds this instance and serves as a flag. The forced
                    // Disconnect happens at most once per call, once Connecting has lasted more
                    // than 15000 ms. The next pass then sees Disconnected and calls Connect again.
                    if (!instrumentsDisconnectingOrConnecting.Contains(this) && Environment.TickCount - tickCountStart > 15000)
                    {
                        Disconnect();
                        m_Log.Info("Disconnecting instrument " + Name + " after failing to connect for 15s");
                        instrumentsDisconnectingOrConnecting.Add(this);
                    }
                }

                if (allOk)
                {
                    break;
                }

                Thread.Sleep(1000);
            }

            // After the 30000 ms budget, an instrument still half-connected is dropped rather than
            // left pending.
            if (Connecting)
            {
                m_Log.Info("Disconnecting instrument " + Name);
                Disconnect();
            }
        }

        #endregion /Instrument Connectivity

        #region Event Handlers

        private void OnEventLogListChanged(object sender, ListChangedEventArgs e)
        {
            // Returns without moving the stored index, so entries that arrived while nobody
            // listened are forwarded on the first change after someone subscribes, as long as the
            // stored entry is still in the log.
            if (InstrumentLogChanged == null)
            {
                return;
            }

            if (Instrument.EventLog == null)
            {
                m_Log.Error($"The EventLog of instrument {Instrument.Name} is null.");
                return;
            }

            // Select all log items from the current index to the last known index
            var eventLogItemsSinceLastTime = Instrument.EventLog.TakeWhile(log => log.Index != m_LastEventLogItemIndex).ToList();

            if (!eventLogItemsSinceLastTime.Any())
            {
                m_Log.Info($"The EventLog of instrument {Instrument.Name} is empty.");
                return;
            }

            // The subscriber runs before the stored index moves on. If it throws, the same entries
            // are sent again on the next change.
            var logs = eventLogItemsSinceLastTime
                .Select(log => new CmInstrumentLogItem(log)).ToList();

            // Pass the new log items to the handler
            InstrumentLogChanged(this, new InstrumentLogChangedEventArgs(logs));

            // Update the last known index
            m_LastEventLogItemIndex = eventLogItemsSinceLastTime.First().Index;
        }


        /// <summary>
        /// Handler for when an instrument starts its acquisition.
        /// </summary>
        /// <param name="sender">InstrumentOnInjectionStarted</param>
        /// <param name="e">Event arguments passed by the CDS.</param>
        private void InstrumentOnInjectionStarted(object sender, InjectionChangedEventArgs e)
        {
            // Monitoring starts even when nobody subscribes to OnInjectionStarted.
            m_InstrumentMonitor?.StartMonitoring();

            if (OnInjectionStarted == null)
            {
                return;
            }

            try
            {
                using (new CacheScope(ItemCache.Current))
                {

                    // A missing injection raises no event. A missing audit entry or an exception
                    // still raises one, stamped with the current UTC time.
                    if (!ItemCache.TryGetItem(e.InjectionUri, out IInjection injection))
                    {
                        m_Log.Error(
                            $"No injection with the following URL {e.InjectionUri} was found although an InjectionStarted event was triggered.");

                        return;

                    }

                    var startTime = injection.AuditTrail?.Messages
                        .SingleOrDefault(m =>
                            m.Category == Mivotor.InstrumentServerInterfaces.AuditTrailMessageCategory
                                .InjectionStarted);

                    // Falls back to the current UTC time so subscribers always get a start time.
                    if (startTime == null)
                    {
                        m_Log.Error($"An InjectionStarted event occurred on the instrument but no AuditTrail information was found about it.");
                        OnInjectionStarted(this,
                            new InjectionStartedEventArgs
                            {
                                InjectionUrl = e.InjectionUri,
                                StartTime = DateTimeOffset.UtcNow
                            });
                        return;
                    }

                    OnInjectionStarted(this,
                        new InjectionStartedEventArgs
                        {
                            InjectionUrl = e.InjectionUri,
                            StartTime = startTime.Time
                        });
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by a subscriber inside the try land here too, so that
                // subscriber is called a second time with the current time.
                m_Log.Error($"An error occurred at InjectionStarted event for injection {e.InjectionUri}", ex);
                OnInjectionStarted(this,
                    new InjectionStartedEventArgs
                    {
                        InjectionUrl = e.InjectionUri,
                        StartTime = DateTimeOffset.UtcNow
                    });
            }
        }

        /// <summary>
        /// Handler for when an instrument ends its acquisition.
        /// </summary>
        /// <param name="sender">InstrumentOnInjectionEnded</param>
        /// <param name="e">Event arguments passed by the CDS.</param>
        private void InstrumentOnInjectionEnded(object sender, InjectionChangedEventArgs e)
        {
            // Monitoring stops even when nobody subscribes to OnInjectionEnded.
            m_InstrumentMonitor?.StopMonitoring();
            if (OnInjectionEnded == null)
            {
                return;
            }

            try
            {
                using (new CacheScope(ItemCache.Current))
                {
                    if (!ItemCache.TryGetItem(e.InjectionUri, out IInjection injection))
                    {
                        m_Log.Error(
                            $"No injection with the following URL {e.InjectionUri} was found although an InjectionEnded event was triggered.");
                        return;
                    }
                    var endTime = injection.AuditTrail?.Messages
                        .SingleOrDefault(m =>
                            m.Category == Mivotor.InstrumentServerInterfaces.AuditTrailMessageCategory
                                .InjectionEnded);

                    // Falls back to the current UTC time so subscribers always get an end time.
                    if (endTime == null)
                    {
                        m_Log.Error("An InjectionEnded event occurred on the instrument but no AuditTrail information was found about it.");
                        OnInjectionEnded(this,
                            new InjectionEndedEventArgs
                            {
                                InjectionUrl = e.InjectionUri,
                                EndTime = DateTimeOffset.UtcNow
                            });
                        return;
                    }

                    OnInjectionEnded(this,
                        new InjectionEndedEventArgs
                        {
                            InjectionUrl = e.InjectionUri,
                            EndTime = endTime.Time
                        });
                }
            }
            catch (Exception ex)
            {
                m_Log.Error($"An error occurred at InjectionEnded event for injection {e.InjectionUri}", ex);
                OnInjectionEnded(this,
                    new InjectionEndedEventArgs
                    {
                        InjectionUrl = e.InjectionUri,
                        EndTime = DateTimeOffset.UtcNow
                    });
            }
        }

        #endregion
    }
}
