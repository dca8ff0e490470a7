#region Usings

using System.Collections.Concurrent;
using log4net;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments
{
    /// <summary>
    /// Holds information regarding a check run to a sequence.
    /// </summary>
    public class InjectionsCountChangedEventArgs
    {
        /// <summary>
        /// Gets the name of the sequence.
        /// </summary>
        /// <value>
        /// The name of the sequence.
        /// </value>
        public string SequenceName { get; internal set; }

        /// <summary>
        /// The injection count of the sequence.
        /// </summary>
        public int NewCount { get; internal set; }
    }
}
