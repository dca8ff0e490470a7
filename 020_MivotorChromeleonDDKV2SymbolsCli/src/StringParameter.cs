namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides an object containing information about a specific parameter of type string.
    /// </summary>
    internal class StringParameter : Parameter, IStringParameter
    {
        /// <summary>
        /// Same object the base Parameter receives, kept with its string type.
        /// </summary>
        private Common.Symbols.Interfaces.IStringParameter m_CoParameter;
        private TypeString m_Type;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringParameter"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coParameter">The symbol providing the specific information about the string parameter.</param>
        internal StringParameter(SymbolFactory factory, Common.Symbols.Interfaces.IStringParameter coParameter)
            : base(factory, coParameter)
        {
            m_CoParameter = coParameter;
            // Built once per parameter. ValueType and DataType both return boxed copies that share
            // the same source type.
            m_Type = new TypeString(coParameter.DataType);
        }

        #region IStringParameter Members

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public ITypeString DataType
        {
            get { return m_Type; }
        }

        #endregion
        #region IParameter Members

        /// <summary>
        /// Gets the value type.
        /// </summary>
        /// <value>The value type.</value>
        public override IType ValueType
        {
            get { return m_Type; }
        }

        #endregion
        #region IReferenceParameter Members

        /// <summary>
        /// Creates a string value to store the values of this parameter.
        /// </summary>
        /// <param name="allowNullValue">Indicates if a null value should be allowed for the value.</param>
        /// <returns>The created value object.</returns>
        /// <exception cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.ReadOnlyException">The parameter is read-only.</exception>
        public override ISymbolValue CreateSymbolValue(bool allowNullValue)
        {
            // Called through IParameter to reach the source parameter's CreateSymbolValue.
            Common.Symbols.Interfaces.ISymbolValue stringValue =
                ((Common.Symbols.Interfaces.IParameter) m_CoParameter).CreateSymbolValue(allowNullValue);
            StringSymbolValue ddkStringValue
                = new StringSymbolValue(stringValue as Common.Symbols.Interfaces.IStringSymbolValue, this);
            // Recorded so that disposing the parameter also disposes this value. The list grows
            // with each call until then.
            SymbolValues.Add(ddkStringValue);

            return ddkStringValue;
        }

        #endregion
    }
}
