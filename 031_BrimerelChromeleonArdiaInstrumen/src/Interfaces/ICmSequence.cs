#region Usings

using System;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Interface which represents a sequence object.
    /// </summary>
    public interface ICmSequence
    {
        /// <summary>
        /// The unique id of the sequence.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The chromeleon name of the sequence.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The url of the sequence.
        /// </summary>
        Uri Url { get; }
    }
}
