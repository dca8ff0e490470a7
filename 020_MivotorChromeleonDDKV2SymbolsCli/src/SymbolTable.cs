using Mivotor.Chromeleon.Common.Symbols.Interfaces;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Implements the V2 DDK ISymbolTable interface. It internally holds a CDS ISymbolTable object.
    /// </summary>
    internal class SymbolTable : Symbol, ISymbolTable
    {
        /// <summary>
        /// A typed reference is kept so InstrumentName needs no cast. The base class receives the
        /// same object as a generic symbol.
        /// </summary>
        private Common.Symbols.Interfaces.ISymbolTable m_CoSymbolTable;

        internal SymbolTable(SymbolFactory factory, Common.Symbols.Interfaces.ISymbolTable coSymbolTable)
            : base(factory, coSymbolTable)
        {
            this.m_CoSymbolTable = coSymbolTable;
        }

        #region ISymbolTable Members

        /// <summary>
        /// This property maps the symbol path to the InstrumentName property in CDS ISymbolTable.
        /// </summary>
        public string InstrumentName
        {
            get
            {
                // Passes the CDS value through unchanged.
                return this.m_CoSymbolTable.InstrumentName;
            }
        }

        #endregion
    }
}
