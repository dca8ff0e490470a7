using System.Collections.Concurrent;
using log4net;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments
{
    /// <summary>
    /// Holds information regarding a check run to a sequence.
    /// </summary>
    public class SequenceStatusChangedEventArgs
    {
        /// <summary>
        /// Gets the name of the sequence.
        /// </summary>
        /// <value>
        /// The name of the sequence.
        /// </value>
        public string SequenceName { get; internal set; }

        /// <summary>
        /// The current status of the chromeleon sequence.
        /// </summary>
        public string NewStatus { get; internal set; }
    }
}
