using Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces;
using System;
using System.ComponentModel;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Arguments
{
    /// <summary>
    /// Immutable arguments. ListChangedType is the System.ComponentModel enum and tells how the
    /// named instrument changed in the list.
    /// </summary>
    public class InstrumentListChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The instrument list changed type
        /// </summary>
        public ListChangedType ListChangedType { get; }

        /// <summary>
        /// The Instrument Name
        /// </summary>
        public string InstrumentName { get; }

        /// <summary>
        /// Arguments
        /// </summary>
        /// <param name="listChangedType">The instrument list changed type</param>
        /// <param name="instrumentName">The Instrument Name</param>
        public InstrumentListChangedEventArgs(ListChangedType listChangedType, string instrumentName)
        {
            ListChangedType = listChangedType;
            InstrumentName = instrumentName;
        }
    }
}
