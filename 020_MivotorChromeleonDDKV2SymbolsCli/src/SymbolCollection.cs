using System;
using System.Collections;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides a collection of symbol objects
    /// </summary>
    internal class SymbolCollection : ISymbolCollection
    {
        /// <summary>
        /// Filled once in the constructor and never changed afterwards.
        /// </summary>
        private List<ISymbol> m_Symbols;

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolCollection"/> class.
        /// </summary>
        /// <param name="parent">The symbol containing the children to be added to the collection.</param>
        /// <param name="symbolFactory">The symbol factory.</param>
        internal SymbolCollection(ISymbol parent, SymbolFactory symbolFactory)
        {
            // parent must be a Symbol from this assembly, because its CoSymbol is read. Select is
            // lazy, but the List constructor below runs it at once, so the factory is called for
            // every child during construction.
            IEnumerable<ISymbol> coChildren = System.Linq.Enumerable.Select<Common.Symbols.Interfaces.ISymbol, ISymbol>( (parent as Symbol).CoSymbol.Children,
                delegate(Mivotor.Chromeleon.Common.Symbols.Interfaces.ISymbol coChild) { return symbolFactory.GetSymbol(coChild); });
            m_Symbols = new List<ISymbol>(coChildren);
        }

        #region ISymbolCollection Members

        /// <summary>
        /// Gets the <see cref="ISymbol"/> with the specified name.
        /// </summary>
        /// <value></value>
        public ISymbol this[string index]
        {
            get
            {
                foreach (ISymbol symbol in m_Symbols)
                {
                    // The first symbol with a matching name wins. The comparison is case-sensitive
                    // under invariant-culture rules, and a null name matches nothing, so the
                    // indexer returns null.
                    if (symbol.Name.Equals(index,StringComparison.InvariantCulture))
                        return symbol;
                }
                return null;
            }
        }

        #endregion

        #region IEnumerable<ISymbol> Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.</returns>
        public IEnumerator<ISymbol> GetEnumerator()
        {
            return m_Symbols.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_Symbols.GetEnumerator();
        }

        #endregion
    }
}
