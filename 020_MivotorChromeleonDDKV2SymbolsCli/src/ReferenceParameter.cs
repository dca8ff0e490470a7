namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides an object containing information about a specific parameter of type references.
    /// </summary>
    internal class ReferenceParameter : Parameter, IReferenceParameter
    {
        /// <summary>
        /// Same object the base Parameter receives, kept with its reference type.
        /// </summary>
        private Common.Symbols.Interfaces.IReferenceParameter m_Adaptee;
        private TypeString m_Type;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceParameter"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="adaptee">The symbol providing the specific information about the string parameter.</param>
        internal ReferenceParameter(SymbolFactory factory, Common.Symbols.Interfaces.IReferenceParameter adaptee)
            : base(factory, adaptee)
        {
            m_Adaptee = adaptee;
            // The source data type is wrapped in a TypeString. DataType returns it cast to
            // ITypeSymbolReference, so TypeString has to implement that interface for the getter
            // to succeed.
            m_Type = new TypeString(adaptee.DataType);
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public ITypeSymbolReference DataType
        {
            get { return (ITypeSymbolReference)m_Type; }
        }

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
            Common.Symbols.Interfaces.ISymbolValue stringValue =
                ((Common.Symbols.Interfaces.IParameter) m_Adaptee).CreateSymbolValue(allowNullValue);
            // Reference values are created as string values and recorded so that disposing the
            // parameter also disposes them.
            StringSymbolValue ddkStringValue = new StringSymbolValue(stringValue as Common.Symbols.Interfaces.IStringSymbolValue, this);
            SymbolValues.Add(ddkStringValue);

            return ddkStringValue;
        }

        #endregion
    }
}
