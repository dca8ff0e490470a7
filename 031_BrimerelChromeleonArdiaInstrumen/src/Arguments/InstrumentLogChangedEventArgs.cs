using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Instruments.Client;
using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments
{
    /// <summary>
    /// Notification args holding the new instrument log items.
    /// </summary>
    public class InstrumentLogChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Instrument log items
        /// </summary>
        public IEnumerable<ICmInstrumentLogItem> InstrumentLogItems { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logItems"></param>
        public InstrumentLogChangedEventArgs(IEnumerable<ICmInstrumentLogItem> logItems)
        {
            // The sequence is stored as given, and null is accepted. A lazily evaluated sequence
            // runs again each time a handler enumerates it.
            InstrumentLogItems = logItems;
        }
    }
}
