using System.Collections.Generic;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Base class to provide an object containing information about a specific parameter.
    /// </summary>
    internal abstract class Parameter : Symbol, IParameter
    {
        /// <summary>
        /// Kept with its parameter type so ByName and Required can read from it directly.
        /// </summary>
        private Common.Symbols.Interfaces.IParameter m_CoParameter;
        /// <summary>
        /// Values handed out by CreateSymbolValue. They are owned by this parameter and disposed
        /// with it.
        /// </summary>
        private List<SymbolValue> m_SymbolValues;

        #region IParameter Members

        /// <summary>
        /// Gets the value type.
        /// </summary>
        /// <value>The value type.</value>
        public abstract IType ValueType { get; }

        /// <summary>
        /// Creates a value to store the values of this parameter.
        /// </summary>
        /// <param name="allowNullValue">Indicates if a null value should be allowed for the value.</param>
        /// <returns>The created value object.</returns>
        /// <exception cref="ReadOnlyException">The parameter is read-only.</exception>
        public abstract ISymbolValue CreateSymbolValue(bool allowNullValue);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coParameter">The symbol providing the specific information about the parameter.</param>
        internal Parameter(SymbolFactory factory, Common.Symbols.Interfaces.IParameter coParameter)
            : base(factory, coParameter)
        {
            m_CoParameter = coParameter;
        }
        protected IList<SymbolValue> SymbolValues
        {
            get
            {
                // Created on first use, so a parameter that never made a value allocates no list,
                // and OnDispose then skips it.
                if (m_SymbolValues == null)
                    m_SymbolValues = new List<SymbolValue>();

                return m_SymbolValues;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the values of the parameter are passed by name.
        /// </summary>
        /// <value><c>true</c> if the values are stored as name/value pairs, otherwise <c>false</c>.</value>
        /// <exception cref="ObjectDisposedException">The symbol has already been disposed</exception>
        public bool ByName
        {
            get { return m_CoParameter.ByName; }
        }

        /// <summary>
        /// Gets a value indicating whether a value must be specified for the parameter.
        /// </summary>
        /// <value><c>true</c> if a value is required, otherwise <c>false</c>.</value>
        /// <exception cref="ObjectDisposedException">The symbol has already been disposed</exception>
        public bool Required
        {
            get { return m_CoParameter.Required; }
        }

        /// <summary>
        /// Disposes the <see cref="Symbol"/> object.
        /// </summary>
        protected override void OnDispose()
        {
            // Created values are disposed before the base cleanup runs. Only values made through
            // CreateSymbolValue are tracked; values created elsewhere are not disposed here.
            if (m_SymbolValues != null)
                foreach (SymbolValue symbolValue in m_SymbolValues)
                    symbolValue.Dispose();
            
            base.OnDispose();
        }
    }
}
