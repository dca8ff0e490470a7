#region Usings

using System;
using System.Collections.Generic;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments
{
    /// <summary>
    /// Holds signal information when live data is being streamed.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class SignalDataEventArgs : EventArgs
    {
        /// <summary>
        /// Only the connector creates these. The list is stored without copying, and
        /// InstrumentMonitor raises the event only with a non-empty list.
        /// </summary>
        internal SignalDataEventArgs(string channel, IList<DataPoint> points)
        {
            Channel = channel;
            DataPoints = points;
        }

        /// <summary>
        /// Gets the channel name.
        /// </summary>
        /// <value>
        /// The channel name.
        /// </value>
        public string Channel { get; }

        /// <summary>
        /// Gets the data points.
        /// </summary>
        /// <value>
        /// The data points.
        /// </value>
        public IList<DataPoint> DataPoints { get; }
    }
}
