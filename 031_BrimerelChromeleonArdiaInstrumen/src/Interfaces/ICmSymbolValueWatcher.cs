#region Usings

using System;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Watches the online chromeleon symbol values.
    /// </summary>
    public interface ICmSymbolValueWatcher
    {
        /// <summary>
        /// Updates the values of the symbols according to each IUpdatable implementation instruction.
        /// </summary>
        /// <param name="valueRetriever">
        /// A method to retrieve the value of a symbol for which an online value was remembered.
        /// The result of this method will be passed to the UpdateValue method of the IUpdatable implementation.
        /// </param>
        void UpdateValues(Func<string, string> valueRetriever);
    }
}
