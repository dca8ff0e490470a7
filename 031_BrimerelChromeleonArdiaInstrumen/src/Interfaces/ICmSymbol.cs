#region Usings

using System;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Interface for a CM symbol, a wrapper for the chromeleon  <see cref="ISymbol"/>
    /// </summary>
    public interface ICmSymbol
    {
        /// <summary>
        /// Name of the symbol
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Xml path to the symbol
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Current cached value of the symbol
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Current online value of the symbol
        /// </summary>
        string OnlineValue { get; }

        /// <summary>
        /// Will register for value change events for the symbol.
        /// </summary>
        event EventHandler<OnlineValueChangedEventArgs> OnlineValueChanged;
    }
}
