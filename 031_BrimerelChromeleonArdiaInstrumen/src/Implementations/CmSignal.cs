#region Usings

using System.Collections.Generic;
using System.ComponentModel;
using Mivotor.Chromeleon.Instruments.Client;
using log4net;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Common;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Implementation of <see cref="ICmSignal"/>.
    /// </summary>
    /// <seealso cref="ICmSignal" />
    internal class CmSignal : ICmSignal
    {
        private static readonly ILog s_Log = LogManager.GetLogger(LoggerConstants.Name);

        private readonly ISignal _signal;
        public string Channel { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmSignal" /> class.
        /// </summary>
        /// <param name="signal">The chromeleon client signal object.</param>
        /// <param name="channel">The channel signal name.</param>
        public CmSignal(ISignal signal, string channel)
        {
            // The signal must not be null, because the subscription on the next line dereferences
            // it.
            _signal = signal;
            Channel = channel;
            // Dispose removes this subscription. Every CmSignal should be disposed so the client
            // signal drops its reference to this wrapper.
            _signal.PropertyChanged += OnSignalChange;
        }

        /// <summary>
        /// Gets the current collected data points.
        /// </summary>
        /// <returns></returns>
        public IList<DataPoint> GetData()
        {
            var points = new List<DataPoint>();
            if (_signal?.Data == null)
            {
                return points;
            }

            // Starting at double.MinValue lets the first point through. After that, a point is
            // kept only if its X is above the last kept X. Repeated and backward X values are
            // dropped, so 0.5, 0.5, 0.4, 0.6 yields 0.5 and 0.6.
            var lastX = double.MinValue;
            for (var i = 0; i < _signal.Data.Count; i++)
            {
                // Adding double.Epsilon to any ordinary value leaves that value unchanged, so this
                // is in effect a strict greater-than test.
                if (_signal.Data[i].X > lastX + double.Epsilon)
                {
                    var point = new DataPoint(_signal.Data[i].X, _signal.Data[i].Y);
                    points.Add(point);
                    lastX = _signal.Data[i].X;
                }
            }

            return points;
        }

        /// <summary>
        /// Gets the data from a specific timestamp onwards.
        /// </summary>
        /// <param name="fromTimeStamp">From timestamp.</param>
        /// <returns></returns>
        public IList<DataPoint> GetData(double fromTimeStamp)
        {
            var points = new List<DataPoint>();
            if (_signal?.Data == null)
            {
                return points;
            }

            // Only points after the given timestamp are kept. The result is strictly increasing,
            // so from 2.0 the data 1.0, 2.0, 2.5, 2.4, 3.0 yields 2.5 and 3.0.
            for (var i = 0; i < _signal.Data.Count; i++)
            {
                if (_signal.Data[i].X > fromTimeStamp + double.Epsilon)
                {
                    var point = new DataPoint(_signal.Data[i].X, _signal.Data[i].Y);
                    points.Add(point);
                    // The parameter is reused as the last kept X, which is what drops backward
                    // steps within the buffer.
                    fromTimeStamp = _signal.Data[i].X;
                }
            }

            return points;
        }

        private void OnSignalChange(object sender, PropertyChangedEventArgs e)
        {
        }

        #region IDispose members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            _signal.PropertyChanged -= OnSignalChange;
        }

        #endregion IDispose members
    }
}
