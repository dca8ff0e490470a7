#region Usings

using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Instruments.Client;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Access point of the Chromeleon connector assembly.
    /// </summary>
    public interface IChromeleonAccessImplementation : IDisposable
    {
        /// <summary>
        /// Get the list of local instruments.
        /// </summary>
        IList<ICmInstrument> LocalInstruments { get; }

        /// <summary>
        /// Get a instrument by name
        /// </summary>
        ICmInstrument GetLocalInstrument(string instrumentName);

        /// <summary>
        /// Event to occur on Changed to Instrument List
        /// </summary>
        event EventHandler<InstrumentListChangedEventArgs> InstrumentListChanged;
    }
}
