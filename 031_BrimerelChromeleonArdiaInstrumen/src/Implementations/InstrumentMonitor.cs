#region Usings

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Timers;
using Mivotor.Chromeleon.Instruments.Client;
using log4net;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Common;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Implementation of <see cref="IInstrumentMonitor"/>.
    /// </summary>
    /// <seealso cref="IInstrumentMonitor" />
    internal class InstrumentMonitor : IInstrumentMonitor
    {
        private static readonly ILog s_Log = LogManager.GetLogger(LoggerConstants.Name);

        /// <summary>
        /// This is the X of the last delivered point. Null means nothing has been delivered yet, so
        /// the next tick reads the whole buffer.
        /// </summary>
        private double? _lastTimeStamp;
        private readonly string _signalName;
        private readonly Timer _signalTimer;
        private readonly Timer _sequenceTimer;
        private readonly CmInstrument _instrument;
        /// <summary>
        /// Holds the last reported status per sequence name. An event fires only when a name is new
        /// or its status differs.
        /// </summary>
        private readonly ConcurrentDictionary<string,string> _sequenceStatusDic;

        /// <summary>
        /// Gets the new data points of the monitored signal.
        /// </summary>
        public event EventHandler<SignalDataEventArgs> NewDataPoints;

        /// <summary>
        /// Occurs when the sequence status of the instrument changes.
        /// </summary>
        public event EventHandler<SequenceStatusChangedEventArgs> SequenceStatusChanged;

        internal InstrumentMonitor(CmInstrument instrument, string signalName)
        {
            _instrument = instrument;
            _signalName = signalName;
            _sequenceStatusDic = new ConcurrentDictionary<string, string>();

            // Polls once a second and stays disabled until StartMonitoring.
            _signalTimer = new Timer
            {
                Enabled = false,
                AutoReset = true,
                Interval = 1000.0d
            };
            _signalTimer.Elapsed += SignalTimerOnElapsed;

            _sequenceTimer = new Timer
            {
                Enabled = false,
                AutoReset = true,
                Interval = 1000.0d
            };
            _sequenceTimer.Elapsed += OnSequenceTimerElapsed;

            _lastTimeStamp = null;
        }

        private void SignalTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // With no subscriber, the timer is left enabled, so it keeps ticking every second
            // without reading.
            if (NewDataPoints is null) { return; }

            // The timer is paused during the read so ticks do not overlap. Each return below
            // re-enables it.
            _signalTimer.Enabled = false;
            try
            {
                if (!_instrument.Connected) { _instrument.EnsureInstrumentIsConnected(); }

                // SingleOrDefault throws if more than one signal matches the name case-insensitively.
                var signalInfo = _instrument.Instrument.Signals
                    .SingleOrDefault(item => item.Name.Equals(_signalName, StringComparison.OrdinalIgnoreCase));

                if (signalInfo is null)
                {
                    _signalTimer.Enabled = true;
                    s_Log.Error($"No signal information was found for the channel {_signalName}");
                    return;
                }

                var signal = new CmSignal(signalInfo, _signalName);
                var dataPoints = _lastTimeStamp is null
                    ? signal.GetData()
                    : signal.GetData(_lastTimeStamp.Value);

                if (dataPoints is null || dataPoints.Count == 0)
                {
                    signal.Dispose();
                    _signalTimer.Enabled = true;
                    return;
                }

                // The last X is stored before raising. If delivery ended at 12.3, the next tick
                // returns only points with X above 12.3.
                _lastTimeStamp = dataPoints.Last().X;
                NewDataPoints?.Invoke(this, new SignalDataEventArgs(signal.Channel, dataPoints));
                // Disposing detaches the wrapper's handler from the client signal.
                signal.Dispose();
                _signalTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                s_Log.Error($"Reading the signal {_signalName} failed", ex);
                _signalTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Drives the timer elapsed event.
        /// </summary>
        private void SequenceTimerOnElapsed()
        {
            // The name is a dictionary key. A null name makes the ConcurrentDictionary calls throw
            // ArgumentNullException.
            var sequenceName = _instrument.SequenceName;
            var sequenceStatus = _instrument.SequenceStatus;

            //update the sequence status if we already have in the cache
            if (_sequenceStatusDic.ContainsKey(sequenceName) && _sequenceStatusDic[sequenceName] != sequenceStatus)
            {
                _sequenceStatusDic[sequenceName] = sequenceStatus;
                SequenceStatusChanged?.Invoke(this, new SequenceStatusChangedEventArgs() { SequenceName = sequenceName, NewStatus = sequenceStatus });
                // This return skips the re-enable below, but the caller enables the timer again
                // after this method.
                return;
            }
            //if the sequence status does not exist in cache then add the sequence name to the cache and fire the event
            else if (!_sequenceStatusDic.ContainsKey(sequenceName) && _sequenceStatusDic.TryAdd(sequenceName , sequenceStatus))
            {
                // The first sighting of a name also raises the event, so subscribers get the
                // current status on the first tick.
                SequenceStatusChanged?.Invoke(this, new SequenceStatusChangedEventArgs() { SequenceName = sequenceName, NewStatus = sequenceStatus });
            }

            _sequenceTimer.Enabled = true;
        }


        /// <summary>
        /// Checks on the current sequence status of the instrument.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void OnSequenceTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // While reconnecting, the timer is paused. If the connection still fails, the timer is
            // re-enabled and status is not read until a later tick.
            if (!_instrument.Connected)
            {
                _sequenceTimer.Enabled = false;
                try { _instrument.EnsureInstrumentIsConnected(); }
                catch (Exception ex) { s_Log.Error("Reconnecting the instrument failed", ex); }
            }

            if (!_instrument.Connected)
            {
                _sequenceTimer.Enabled = true;
                return;
            }

            //initially we want the sequence status obtained from the timer rather than waiting for first update
            if (SequenceStatusChanged != null)
            {
                SequenceTimerOnElapsed();
            }

            _sequenceTimer.Enabled = true;
        }

        /// <summary>
        /// Starts the monitoring.
        /// </summary>
        public void StartMonitoring()
        {
            // The timestamp is reset so a restart delivers the whole current buffer again. The
            // status cache is kept, so known statuses are reported only when they change.
            _lastTimeStamp = null;
            _signalTimer.Enabled = true;
            _sequenceTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the monitoring.
        /// </summary>
        public void StopMonitoring()
        {
            _signalTimer.Enabled = false;
            _sequenceTimer.Enabled = false;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (_signalTimer != null)
            {
                // The handler is unhooked before disposing, so the timer holds no reference back
                // to this monitor.
                _signalTimer.Elapsed -= SignalTimerOnElapsed;
                _signalTimer.Dispose();
            }

            if (_sequenceTimer != null)
            {
                _sequenceTimer.Elapsed -= OnSequenceTimerElapsed;
                _sequenceTimer.Dispose();
            }
        }
    }
}
