using System;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Online Value changed
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class OnlineValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineValueChangedEventArgs" /> class.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        /// <param name="onlineValue">The online value.</param>
        public OnlineValueChangedEventArgs(ICmSymbol symbol, string onlineValue)
        {
            // Both values are stored as given, without null checks. The online value is already a
            // string, so any numeric reading is left to the handler.
            Symbol = symbol;
            OnlineValue = onlineValue;
        }

        /// <summary>
        /// Gets the symbol.
        /// </summary>
        /// <value>The symbol.</value>
        public ICmSymbol Symbol { get; }

        /// <summary>
        /// Gets the online value.
        /// </summary>
        /// <value>The online value.</value>
        public string OnlineValue { get; }
    }
}
