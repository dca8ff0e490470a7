// Stand-in for an instrument of the data system's instrument server, as its client library shows it
// (Mivotor.Chromeleon.Instruments.Client): an in-memory instrument with a symbol table whose online
// values the instrument sets, a connection that takes its time (and can be made to fail or hang), an
// event log, a queue of sequences, signals that grow while an injection runs, online extracts and
// injection start / end events. The methods below the contract are how the simulated instrument is driven.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.Common.Symbols.Xml;
using Mivotor.Chromeleon.Instruments;
using Mivotor.Chromeleon.RawData;

namespace Mivotor.Chromeleon.Instruments.Client
{
    public class Instrument : IInstrument
    {
        readonly object m_Lock = new object();
        readonly List<ISymbolValueWatcher> m_Watchers = new List<ISymbolValueWatcher>();
        readonly List<IQueueItem> m_Queue = new List<IQueueItem>();
        readonly List<Signal> m_Signals = new List<Signal>();
        Timer m_ConnectTimer;
        long m_LogIndex;

        public Instrument(string name, Uri applicationUri, SymbolTable symbolTable)
        {
            Name = name;
            ApplicationUri = applicationUri;
            Symbols = symbolTable;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<InjectionChangedEventArgs> InjectionStarted;
        public event EventHandler<InjectionChangedEventArgs> InjectionEnded;

        public string Name { get; }
        public Uri ApplicationUri { get; }
        public RunState RunState { get; private set; } = RunState.Idle;
        public Progress Connection { get; private set; } = Progress.NotConnected;
        public ConnectionDemands DemandsFulfilled { get; private set; }
        public SymbolTable Symbols { get; }
        public ISymbolTable SymbolTable => Symbols;
        public ICollection<ISymbolValueWatcher> SymbolValueWatchers => m_Watchers;
        public BindingList<IInstrumentLogItem> EventLog { get; } = new BindingList<IInstrumentLogItem>();
        public IEnumerable<IQueueItem> QueueItems { get { lock (m_Lock) return m_Queue.ToArray(); } }
        public IEnumerable<ISignal> Signals { get { lock (m_Lock) return m_Signals.ToArray(); } }
        public OnlineExtractCollection OnlineExtracts { get; } = new OnlineExtractCollection();

        // ---- how the simulated instrument behaves ----

        /// <summary>Milliseconds from ConnectAsync until the connection stands.</summary>
        public int ConnectDelay { get; set; } = 200;
        /// <summary>When set, a connection attempt ends in ConnectionError (the instrument controller is stopped).</summary>
        public bool RefuseConnections { get; set; }
        /// <summary>What a connection can deliver; a demand left out keeps a connection half done.</summary>
        public ConnectionDemands Deliverable { get; set; } = ConnectionDemands.All;
        /// <summary>How many connection attempts were made.</summary>
        public int ConnectAttempts { get; private set; }

        public void ConnectAsync(IConnectionDemandsProvider token)
        {
            lock (m_Lock)
            {
                ConnectAttempts++;
                m_ConnectTimer?.Dispose();
                SetConnection(Progress.Connecting, ConnectionDemands.None);
                m_ConnectTimer = new Timer(_ =>
                {
                    lock (m_Lock)
                    {
                        if (Connection != Progress.Connecting)
                            return;
                        if (RefuseConnections)
                            SetConnection(Progress.ConnectionError, ConnectionDemands.None);
                        else
                            SetConnection(Progress.Connected, token.ConnectionDemands & Deliverable);
                    }
                }, null, ConnectDelay, Timeout.Infinite);
            }
        }

        public void DisconnectAsync(IConnectionDemandsProvider token)
        {
            lock (m_Lock)
            {
                m_ConnectTimer?.Dispose();
                SetConnection(Progress.NotConnected, ConnectionDemands.None);
            }
        }

        /// <summary>The connection breaks (the instrument controller stops).</summary>
        public void BreakConnection()
        {
            lock (m_Lock)
                SetConnection(Progress.ConnectionError, ConnectionDemands.None);
        }

        void SetConnection(Progress progress, ConnectionDemands demands)
        {
            Connection = progress;
            DemandsFulfilled = demands;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Connection)));
        }

        /// <summary>The instrument reports a symbol's value and hands the current values to every watcher.</summary>
        public void SetOnlineValue(string path, string value)
        {
            if (!Symbols.SetOnlineValue(path, value))
                throw new ArgumentException("The instrument has no property '" + path + "'.", nameof(path));
            ISymbolValueWatcher[] watchers;
            lock (m_Lock)
                watchers = m_Watchers.ToArray();
            foreach (var watcher in watchers)
                watcher.UpdateValues(OnlineText);
        }

        string OnlineText(string path) =>
            Symbols.TryGetOnlineSymbolValue(path, ResolvePathOptions.None, out var value) ? value.BindingValue : null;

        /// <summary>A new entry at the top of the event log.</summary>
        public IInstrumentLogItem Log(string message, string device = null, LogItemType type = LogItemType.Information, Uri injection = null)
        {
            var item = new InstrumentLogItem(Interlocked.Increment(ref m_LogIndex), Name, device, type, message, injection);
            lock (EventLog)
                EventLog.Insert(0, item);
            return item;
        }

        public void Enqueue(Uri sequenceUri)
        {
            lock (m_Lock)
                m_Queue.Add(new QueueItem(sequenceUri));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(QueueItems)));
        }

        public Signal AddSignal(string name)
        {
            var signal = new Signal(name);
            lock (m_Lock)
                m_Signals.Add(signal);
            return signal;
        }

        public void AddOnlineExtract(string name) => OnlineExtracts.AddExtract(new OnlineExtract(name));

        /// <summary>An injection starts: the instrument runs it and says so.</summary>
        public void StartInjection(Uri injectionUri)
        {
            RunState = RunState.Running;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RunState)));
            InjectionStarted?.Invoke(this, new InjectionChangedEventArgs(injectionUri));
        }

        public void EndInjection(Uri injectionUri)
        {
            RunState = RunState.Idle;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RunState)));
            InjectionEnded?.Invoke(this, new InjectionChangedEventArgs(injectionUri));
        }

        public override string ToString() => Name;

        class QueueItem : IQueueItem
        {
            public QueueItem(Uri downloadUri) { DownloadUri = downloadUri; }
            public Uri DownloadUri { get; }
        }

        class OnlineExtract : IOnlineExtract
        {
            public OnlineExtract(string name) { Name = name; }
            public string Name { get; }
        }
    }

    /// <summary>A signal that grows while its detector acquires.</summary>
    public class Signal : ISignal
    {
        readonly List<DataPoint> m_Points = new List<DataPoint>();

        public Signal(string name)
        {
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; }

        public IList<DataPoint> Data { get { lock (m_Points) return m_Points.ToArray(); } }

        public void Append(double x, double y)
        {
            lock (m_Points)
                m_Points.Add(new DataPoint(x, y));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Data)));
        }
    }

    public class InstrumentLogItem : IInstrumentLogItem
    {
        public InstrumentLogItem(long index, string instrument, string device, LogItemType type, string message, Uri injection)
        {
            Index = index;
            Id = Guid.NewGuid().ToString();
            ResourceId = "Log" + index;
            Time = DateTimeOffset.Now;
            Instrument = instrument;
            Device = device;
            ItemType = type;
            Message = message;
            InjectionUri = injection;
            User = Environment.UserName;
        }

        public long Index { get; }
        public string Id { get; }
        public string ResourceId { get; }
        public DateTimeOffset Time { get; }
        public double? RetentionTime { get; set; }
        public string User { get; }
        public string Instrument { get; }
        public string Device { get; }
        public Uri InjectionUri { get; }
        public LogItemType ItemType { get; }
        public string Message { get; }
        public string TriggerName { get; set; }
    }
}
