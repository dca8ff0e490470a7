#region Usings

using System.ComponentModel;

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Interfaces
{
    /// <summary>
    /// Interface for a symboltable for a instrument device
    /// </summary>
    public interface ICmSymbolTable : INotifyPropertyChanged
    {
        /// <summary>
        /// Retrieves the online value of a symbol by specifying its <paramref name="symbolPath"/>.
        /// The value is converted to invariant current method's culture.
        /// </summary>
        /// <param name="symbolPath">The path (XMLPath) of the symbol, e.g "//Device[@Type='Variable.Detector']/Symbol[@Name='Wavelength']".</param>
        /// <param name="symbolValue">The out online symbol value</param>
        /// <returns>True if the symbol's online value could retrieved; false in any other case.</returns>
        bool TryGetOnlineSymbolValue(string symbolPath, string unit, out string symbolValue);

        /// <summary>
        /// Finds a symbol with the given symbol path.
        /// </summary>
        /// <param name="symbolPath">The symbol path.</param>
        ICmSymbol FindSymbol(string symbolPath);
    }
}
