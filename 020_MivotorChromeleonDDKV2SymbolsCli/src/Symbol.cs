using System;
using System.Collections.Generic;
namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Base class to provide an object containing information about a specific symbol.
    /// </summary>
    public class Symbol : ISymbol, IDisposable
    {
        /// <summary>
        /// Gets or sets the custom data.
        /// </summary>
        /// <value>The custom data.</value>
        public object CustomData { get; set; }

        /// <summary>
        /// The source symbol that every member reads through. It is set once at construction.
        /// </summary>
        private readonly Mivotor.Chromeleon.Common.Symbols.Interfaces.ISymbol m_CoSymbol;
        /// <summary>
        /// Built on first access to Children and then kept for the lifetime of the symbol.
        /// </summary>
        private ISymbolCollection m_ChildSymbols;
        private readonly SymbolFactory m_SymbolFactory;
        private bool m_Disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="Symbol"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coSymbol">The co symbol.</param>
        internal Symbol(SymbolFactory factory, Mivotor.Chromeleon.Common.Symbols.Interfaces.ISymbol coSymbol)
        {
            m_SymbolFactory = factory;
            m_CoSymbol = coSymbol;
        }

        #region ISymbol Members

        /// <summary>
        /// Returns a symbol to a child with the specified name.
        /// </summary>
        /// <param name="name">The name of the child.</param>
        /// <returns>A symbol of the child, if exists, otherwise the method returns <c>null</c>.</returns>
        public ISymbol Child(string name)
        {
            // Goes to the source on every call, so unlike Children it sees the current children.
            return m_SymbolFactory.GetSymbol(m_CoSymbol.Child(name));
        }

        /// <summary>
        /// Gets a symbol collection for accessing the children of this symbol.
        /// </summary>
        /// <value>The children.</value>
        public ISymbolCollection Children
        {
            get
            {
                // The collection is a snapshot. Children added to or removed from the source after
                // the first access are not reflected here, while Child and SelectSymbols still
                // query the source.
                if (m_ChildSymbols == null)
                    m_ChildSymbols = new SymbolCollection(this, m_SymbolFactory);

                return m_ChildSymbols;
            }
        }

        /// <summary>
        /// Returns the children of the symbol which have a specified type.
        /// </summary>
        /// <param name="type">The type of the symbols to search for.</param>
        /// <returns>A collection of the children of the specified type.</returns>
        public IEnumerable<ISymbol> ChildrenOfType(SymbolType type)
        {
            // Filters the cached Children and copies the matches into a new list. The filter runs
            // at once, and the caller gets an independent list.
            return new List<ISymbol>(
                 System.Linq.Enumerable.Where<ISymbol>(Children,
                       delegate(ISymbol child) { return child.Type == type; }));
        }
        /// <summary>
        /// Returns a symbol by its complete qualified XPath 1.0 expression, can be called on the symbol root only.
        /// </summary>
        /// <param name="xPath">A symbol's QuickReference path.</param>
        /// <returns>A symbol of the corresponding object. If the path does not address a valid symbol the method returns null.</returns>
        public ISymbol SelectSingleSymbol(string xPath)
        {
            return m_SymbolFactory.GetSymbol(m_CoSymbol.SelectSingleSymbol(xPath));
        }

        /// <summary>
        /// Returns a symbol collection by a complete qualified XPath 1.0 expression, can be called on the symbol root only.
        /// </summary>
        /// <param name="xPath">A symbols's QuickReference path.</param>
        /// <returns>A collection of symbols matching the specified path. If the path does not address a valid symbol the list will be empty. If the symbol is a scope, all symbols required will be returned.</returns>
        public IList<ISymbol> SelectSymbols(string xPath)
        {
            // Each result is mapped through the factory in source order. The returned list is
            // always new, and is empty when nothing matches.
            IList<Mivotor.Chromeleon.Common.Symbols.Interfaces.ISymbol> cmSymbols = m_CoSymbol.SelectSymbols(xPath);
            List<ISymbol> symbols = new List<ISymbol>();
            foreach (Mivotor.Chromeleon.Common.Symbols.Interfaces.ISymbol cmSymbol in cmSymbols)
                symbols.Add(m_SymbolFactory.GetSymbol(cmSymbol));

            return symbols;
        }

        #endregion
        #region ISymbol Members

        /// <summary>
        /// Gets the path of the symbol.
        /// </summary>
        /// <value>The path.</value>
        public string Path
        {
            get { return m_CoSymbol.Path; }
        }


        /// <summary>
        /// Gets the attribute value of an attribute in attribute category \"User\" with the specified name.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        /// <returns>A string representing the value of the attribute.</returns>
        /// <exception cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.SymbolException">the specific attribute does not exist.</exception>
        public string GetAttribute(string name)
        {
            return m_CoSymbol.GetAttribute(name);
        }

        /// <summary>
        /// Gets the attribute value of an attribute in a specified attribute category, with the specified name.
        /// </summary>
        /// <param name="category">The category of the attribute.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <returns>A string representing the value of the attribute.</returns>
        /// <exception cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.SymbolException">The specific attribute does not exist.</exception>
        public string GetAttribute(AttributeCategory category, string name)
        {
            return m_CoSymbol.GetAttribute(category, name);
        }

        /// <summary>
        /// Gets additional symbol information like <see cref="ISymbol.HelpText">HelpText</see> or <see cref="ISymbol.AuditLevel">AuditLevel</see> if available.
        /// </summary>
        /// <returns>The additional information.</returns>
        /// <remarks>
        /// If there is no additional information for this symbol the method returns an empty string.
        /// </remarks>
        public string GetAdditionalInformation()
        {
            if (m_CoSymbol == null)
                return string.Empty;

            return m_CoSymbol.GetAdditionalInformation();
        }

        /// <summary>
        /// Gets the <see cref="AuditLevel">Audit Level</see> of this symbol.
        /// If the symbol is a scope symbol, the <see cref="AuditLevel">Audit Level</see> of the scope symbol is returned.
        /// </summary>
        /// <value>The audit level.</value>
        public AuditLevel AuditLevel
        {
            get 
            { return SymbolFactory.AuditLevelContractToDDK(m_CoSymbol.AuditLevel); }
        }

        /// <summary>
        /// Gets the help text of the symbol.
        /// </summary>
        /// <value>The help text.</value>
        public string HelpText
        {
            get { return m_CoSymbol.HelpText; }
        }

        /// <summary>
        ///  Gets a value indicating whether this symbol is a ramp symbol.
        /// </summary>
        /// <value><c>true</c> if this symbol is a ramp symbol, otherwise <c>false</c>.</value>
        public bool IsRampSyntax
        {
            get { return m_CoSymbol.IsRampSyntax; }
        }

        /// <summary>
        /// Gets the name of the symbol.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return m_CoSymbol.Name; }
        }

        /// <summary>
        /// Gets the parent symbol of this symbol.
        /// </summary>
        /// <value>The parent, <c>null</c> if there is no parent symbol.</value>
        public ISymbol Parent
        {
            // Looked up through the factory on every access; the parent wrapper is not stored.
            get { return m_SymbolFactory.GetSymbol(m_CoSymbol.Parent); }
        }

        /// <summary>
        /// Gets the kind of the symbol.
        /// </summary>
        /// <value>The type.</value>
        public SymbolType Type
        {
            get { return SymbolFactory.TypeContractToDDK(m_CoSymbol.Type); }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                // OnDispose runs at most once. m_Disposed is set only after OnDispose returns, so
                // if OnDispose throws, the symbol stays undisposed and a later Dispose runs it
                // again.
                if (!m_Disposed)
                {
                    OnDispose();
                    m_Disposed = true;
                    // Stops any finalizer a derived type declares from running after explicit
                    // disposal.
                    GC.SuppressFinalize(this);
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the corresponding CM symbol.
        /// </summary>
        /// <value>The co symbol.</value>
        /// <remarks>
        /// For internal use only.
        /// </remarks>
        public Mivotor.Chromeleon.Common.Symbols.Interfaces.ISymbol CoSymbol
        {
            get { return m_CoSymbol; }
        }

        /// <summary>
        /// Gets the symbol factory.
        /// </summary>
        /// <value>The factory.</value>
        protected SymbolFactory Factory
        {
            // Derived symbols use it to wrap related source symbols, such as default properties
            // and parameters.
            get { return m_SymbolFactory; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Symbol"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Symbol"/>.</returns>
        public override string ToString()
        {
            return m_CoSymbol.ToString();
        }

        /// <summary>
        /// Disposes the <see cref="Symbol"/> object.
        /// </summary>
        protected virtual void OnDispose()
        {
        }        
    }
}
