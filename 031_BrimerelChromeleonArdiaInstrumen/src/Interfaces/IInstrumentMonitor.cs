#region Usings

using System;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Holds the chromeleon instrument, a wrapper to chromeleon <see cref="IInstrument"/>.
    /// </summary>
    public interface IInstrumentMonitor : IDisposable
    {
        /// <summary>
        /// Gets the new data points of the monitored signal.
        /// </summary>
        event EventHandler<SignalDataEventArgs> NewDataPoints;

        /// <summary>
        /// Gets the sequence status changed event.
        /// </summary>
        event EventHandler<SequenceStatusChangedEventArgs> SequenceStatusChanged;

        /// <summary>
        /// Starts the monitoring of the instrument.
        /// </summary>
        void StartMonitoring();

        /// <summary>
        /// Stops the monitoring of the instrument.
        /// </summary>
        void StopMonitoring();
    }
}
