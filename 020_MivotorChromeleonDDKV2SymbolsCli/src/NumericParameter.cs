namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides an object containing information about a specific parameter of type double.
    /// </summary>
    internal class NumericParameter : Parameter, INumericParameter
    {
        /// <summary>
        /// Same object the base Parameter receives, kept with its numeric type.
        /// </summary>
        private Common.Symbols.Interfaces.INumericParameter m_CoParameter;
        private TypeNumeric m_type;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericParameter"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coParameter">The symbol providing the specific information about the string parameter.</param>
        internal NumericParameter(SymbolFactory factory, Common.Symbols.Interfaces.INumericParameter coParameter)
            : base(factory, coParameter)
        {
            m_CoParameter = coParameter;
            // Built once per parameter. ValueType and DataType both return boxed copies of it, and
            // those copies share the same source type.
            m_type = new TypeNumeric(m_CoParameter.TypeNumeric);
        }

        #region IParameter Members

        /// <summary>
        /// Gets the value type.
        /// </summary>
        /// <value>The value type.</value>
        public override IType ValueType
        {
            get { return m_type; }
        }

        #endregion
        #region IReferenceParameter Members

        /// <summary>
        /// Creates a numeric value to store the values of this parameter.
        /// </summary>
        /// <param name="allowNullValue">Indicates if a null value should be allowed for the value.</param>
        /// <returns>
        /// The created value object.
        /// </returns>
        /// <exception cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.ReadOnlyException">The parameter is read-only.</exception>
        public override ISymbolValue CreateSymbolValue(bool allowNullValue)
        {
            // Called through IParameter to reach the source parameter's CreateSymbolValue.
            Common.Symbols.Interfaces.ISymbolValue cmNumericValue =
                ((Common.Symbols.Interfaces.IParameter)m_CoParameter).CreateSymbolValue(allowNullValue);
            NumericSymbolValue ddkNumericValue =
                new NumericSymbolValue(cmNumericValue as Common.Symbols.Interfaces.INumericSymbolValue, this);
            // Every created value is recorded so that disposing the parameter also disposes it.
            // The list grows with each call until then.
            SymbolValues.Add(ddkNumericValue);

            return ddkNumericValue;
        }

        #endregion

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public ITypeNumeric DataType
        {
            get { return m_type; }
        }
    }
}
