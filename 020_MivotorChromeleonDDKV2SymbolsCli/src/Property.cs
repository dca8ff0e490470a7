using System.Collections.Generic;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Base class to provide an object containing information about a specific property.
    /// </summary>
    internal abstract class Property : Symbol, IProperty
    {
        /// <summary>
        /// Kept with its property type so DefaultGet, DefaultSet and Writeable can read from it
        /// directly.
        /// </summary>
        private Common.Symbols.Interfaces.IProperty m_CoProperty;
        /// <summary>
        /// Values handed out by CreateSymbolValue. They are owned by this property and disposed
        /// with it.
        /// </summary>
        private List<SymbolValue> m_SymbolValues;

        #region IProperty Members

        /// <summary>
        /// Gets the value type.
        /// </summary>
        /// <value>The value type.</value>
        public abstract IType ValueType { get; }

        /// <summary>
        /// Creates a value to store the values of this property.
        /// </summary>
        /// <param name="allowNullValue">Indicates if a null value should be allowed for the value.</param>
        /// <returns>The created value object.</returns>
        /// <exception cref="ReadOnlyException">The property is read-only.</exception>
        public abstract ISymbolValue CreateSymbolValue(bool allowNullValue);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Property"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coProperty">The symbol providing the specific information about the property.</param>
        internal Property(SymbolFactory factory, Common.Symbols.Interfaces.IProperty coProperty)
            : base(factory, coProperty)
        {
            m_CoProperty = coProperty;
        }

        protected IList<SymbolValue> SymbolValues
        {
            get
            {
                // Created on first use, so a property that never made a value allocates no list,
                // and OnDispose then skips it.
                if (m_SymbolValues == null)
                    m_SymbolValues = new List<SymbolValue>();

                return m_SymbolValues;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property has a default get handler.
        /// </summary>
        /// <value><c>true</c> if the property has a default get handler, otherwise <c>false</c>.</value>
        /// <exception cref="ObjectDisposedException">The symbol has already been disposed</exception>
        public bool DefaultGet
        {
            get { return m_CoProperty.DefaultGet; }
        }

        /// <summary>
        /// Gets a value indicating whether the property has a default set handler.
        /// </summary>
        /// <value><c>true</c> if the property has a default set handler, otherwise <c>false</c>.</value>
        /// <exception cref="ObjectDisposedException">The symbol has already been disposed</exception>
        public bool DefaultSet
        {
            get { return m_CoProperty.DefaultSet; }
        }

        /// <summary>
        /// Gets a value indicating whether the property is writeable.
        /// </summary>
        /// <value><c>true</c> if the property is writeable, otherwise <c>false</c>.</value>
        /// <exception cref="ObjectDisposedException">The symbol has already been disposed</exception>
        public bool Writeable
        {
            get { return m_CoProperty.Writeable; }
        }

        /// <summary>
        /// Disposes the <see cref="Symbol"/> object.
        /// </summary>
        protected override void OnDispose()
        {
            // Created values are disposed before the base cleanup runs. Only values made through
            // CreateSymbolValue are tracked; any other value wrapping the same source is not
            // disposed here.
            if (m_SymbolValues != null)
                foreach (SymbolValue symbolValue in m_SymbolValues)
                    symbolValue.Dispose();

            base.OnDispose();
        }
    }
}
