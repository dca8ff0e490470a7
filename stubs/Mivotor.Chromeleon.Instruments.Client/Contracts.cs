// Stand-in for the data system's instrument client contracts (Mivotor.Chromeleon.Instruments.Client and
// Mivotor.Chromeleon.Instruments): what a client sees of an instrument of the instrument server, its
// connection, symbols, event log, queue, signals and injections. Members are those part 031 calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.RawData;

namespace Mivotor.Chromeleon.Instruments
{
    /// <summary>What the instrument is doing.</summary>
    public enum RunState { Idle = 1, Running = 2 }
}

namespace Mivotor.Chromeleon.Instruments.Client
{
    using Mivotor.Chromeleon.Instruments;

    public enum Progress { NotConnected, Connecting, Connected, ConnectionError }

    /// <summary>What a connection has to deliver before the client can rely on it.</summary>
    [Flags]
    public enum ConnectionDemands { None = 0, Symbols = 1, Values = 2, EventLog = 4, Queue = 8, All = Symbols | Values | EventLog | Queue }

    public interface IConnectionDemandsProvider
    {
        ConnectionDemands ConnectionDemands { get; }
    }

    /// <summary>The token a client connects and disconnects with.</summary>
    public class ConnectionDemandsProvider : IConnectionDemandsProvider
    {
        public ConnectionDemandsProvider(ConnectionDemands demands)
        {
            ConnectionDemands = demands;
        }

        public ConnectionDemands ConnectionDemands { get; }
    }

    /// <summary>Is handed the current online values (path to text) whenever the instrument publishes them.</summary>
    public interface ISymbolValueWatcher
    {
        void UpdateValues(Func<string, string> valueRetriever);
    }

    public class InjectionChangedEventArgs : EventArgs
    {
        public InjectionChangedEventArgs(Uri injectionUri)
        {
            InjectionUri = injectionUri;
        }

        public Uri InjectionUri { get; }
    }

    public enum LogItemType { Information, Warning, Error, Abort }

    public interface IInstrumentLogItem
    {
        /// <summary>Running number of the entry in the instrument's log.</summary>
        long Index { get; }
        string Id { get; }
        string ResourceId { get; }
        DateTimeOffset Time { get; }
        double? RetentionTime { get; }
        string User { get; }
        string Instrument { get; }
        string Device { get; }
        Uri InjectionUri { get; }
        LogItemType ItemType { get; }
        string Message { get; }
        string TriggerName { get; }
    }

    public interface ISignal : INotifyPropertyChanged
    {
        string Name { get; }
        /// <summary>The points acquired so far (time X, value Y), in the order they came.</summary>
        IList<DataPoint> Data { get; }
    }

    public interface IQueueItem
    {
        /// <summary>The sequence the queue item runs.</summary>
        Uri DownloadUri { get; }
    }

    public interface IOnlineExtract
    {
        string Name { get; }
    }

    public interface IInstrument : INotifyPropertyChanged
    {
        string Name { get; }
        Uri ApplicationUri { get; }
        RunState RunState { get; }
        Progress Connection { get; }
        ConnectionDemands DemandsFulfilled { get; }
        void ConnectAsync(IConnectionDemandsProvider token);
        void DisconnectAsync(IConnectionDemandsProvider token);
        ISymbolTable SymbolTable { get; }
        ICollection<ISymbolValueWatcher> SymbolValueWatchers { get; }
        /// <summary>The instrument's log, newest entry first.</summary>
        BindingList<IInstrumentLogItem> EventLog { get; }
        IEnumerable<IQueueItem> QueueItems { get; }
        IEnumerable<ISignal> Signals { get; }
        OnlineExtractCollection OnlineExtracts { get; }
        event EventHandler<InjectionChangedEventArgs> InjectionStarted;
        event EventHandler<InjectionChangedEventArgs> InjectionEnded;
    }

    /// <summary>The extracts (such as TIC) an instrument computes while it runs.</summary>
    public class OnlineExtractCollection : List<IOnlineExtract>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void AddExtract(IOnlineExtract extract)
        {
            Add(extract);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
        }
    }

    public interface IInstrumentAccess : IDisposable
    {
        BindingList<IInstrument> Instruments { get; }
        event EventHandler InitializationComplete;
    }
}
