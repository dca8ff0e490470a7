namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides an object containing information about a specific property of type string.
    /// </summary>
    internal class StringProperty : Property, IStringProperty
    {
        /// <summary>
        /// Same object the base Property receives, kept with its string type for Value, OnlineValue
        /// and DefaultValue.
        /// </summary>
        private Common.Symbols.Interfaces.IStringProperty m_CoProperty;
        private TypeString m_Type;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringProperty"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coProperty">The symbol providing the specific information about the string property.</param>
        internal StringProperty(SymbolFactory factory, Common.Symbols.Interfaces.IStringProperty coProperty)
            : base(factory, coProperty)
        {
            m_CoProperty = coProperty;
            // Built once per property. ValueType and DataType both return boxed copies that share
            // the same source type.
            m_Type = new TypeString(coProperty.DataType);
        }

        #region IProperty Members

        /// <summary>
        /// Gets the value type.
        /// </summary>
        /// <value>The value type.</value>
        public override IType ValueType
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Creates a string value to store the values of this property.
        /// </summary>
        /// <param name="allowNullValue">Indicates if a null value should be allowed for the value.</param>
        /// <returns>The created value object.</returns>
        /// <exception cref="ReadOnlyException">The property is read-only.</exception>
        public override ISymbolValue CreateSymbolValue(bool allowNullValue)
        {
            // Called through IProperty to reach the source property's CreateSymbolValue.
            Common.Symbols.Interfaces.ISymbolValue stringValue =
                ((Common.Symbols.Interfaces.IProperty)m_CoProperty).CreateSymbolValue(allowNullValue);
            StringSymbolValue ddkStringValue
                = new StringSymbolValue(stringValue as Common.Symbols.Interfaces.IStringSymbolValue, this);
            // Recorded so that disposing the property also disposes this value.
            SymbolValues.Add(ddkStringValue);

            return ddkStringValue;
        }

        #endregion
        #region IStringProperty Members

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public ITypeString DataType
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Gets the value of the property.
        /// <note>
        /// The on-line value might be different from this value, use the OnlineValue property to get the current on-line value of the property.
        /// </note>
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get { return m_CoProperty.Value; }
        }

        /// <summary>
        /// Gets the on-line value of the property.
        /// If there is no value in the hardware, the <see cref="!:ISymbol.GetAttribute">default value</see> of the QuickReference property is returned.
        /// If the QuickReference property has no default value and there is no value in the hardware, <see langword="null"/> is returned.
        /// </summary>
        /// <value>The on-line value.</value>
        /// <exception cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.DeviceException">The device error that occurred while accessing the hardware.</exception>
        public string OnlineValue
        {
            get
            {
                // Order of precedence: the hardware value if there is one, otherwise the source
                // property's default value. The default may itself be null, in which case null is
                // returned.
                Common.DataTypes.IStringValue cmValue = (((Common.Symbols.Interfaces.IProperty) m_CoProperty).OnlineSymbolValue) as Common.DataTypes.IStringValue;
                if (cmValue.Value != null)
                    return cmValue.Value;
                return m_CoProperty.DefaultValue;
            }
        }

        #endregion
    }
}
