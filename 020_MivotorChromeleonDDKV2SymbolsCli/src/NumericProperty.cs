using System;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides an object containing information about a specific property of type double.
    /// </summary>
    internal class NumericProperty : Property, INumericProperty
    {
        /// <summary>
        /// Same object the base Property receives, kept with its numeric type for Value,
        /// OnlineValue and DefaultValue.
        /// </summary>
        private Common.Symbols.Interfaces.INumericProperty m_CoProperty;
        private TypeNumeric m_Type;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericProperty"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coProperty">The symbol providing the specific information about the string property.</param>
        internal NumericProperty(SymbolFactory factory, Common.Symbols.Interfaces.INumericProperty coProperty)
            : base(factory, coProperty)
        {
            m_CoProperty = coProperty;
            // Built once per property. ValueType and DataType both return boxed copies that share
            // the same source type.
            m_Type = new TypeNumeric(coProperty.TypeNumeric);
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
        /// Creates a numeric value to store the values of this property.
        /// </summary>
        /// <param name="allowNullValue">Indicates if a null value should be allowed for the value.</param>
        /// <returns>The created value object.</returns>
        /// <exception cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.ReadOnlyException">The property is read-only.</exception>
        /// <remarks>
        /// The type of the value is a <see cref="!:INumericValue"></see>.
        /// </remarks>
        public override ISymbolValue CreateSymbolValue(bool allowNullValue)
        {
            // Called through IProperty to reach the source property's CreateSymbolValue.
            Common.Symbols.Interfaces.ISymbolValue cmNumericValue =
                ((Common.Symbols.Interfaces.IProperty)m_CoProperty).CreateSymbolValue(allowNullValue);
            NumericSymbolValue ddkNumericValue =
                new NumericSymbolValue(cmNumericValue as Common.Symbols.Interfaces.INumericSymbolValue, this);
            // Recorded so that disposing the property also disposes this value. The list grows
            // with each call until then.
            SymbolValues.Add(ddkNumericValue);

            return ddkNumericValue;
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public ITypeNumeric DataType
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
        public Nullable<double> Value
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
        public Nullable<double> OnlineValue
        {
            get
            {
                // Order of precedence: the hardware value if there is one, then the source
                // property's default value, otherwise null. Example: no hardware value and a
                // default of 5.0 gives 5.0.
                Common.DataTypes.INumericValue cmValue = (((Common.Symbols.Interfaces.IProperty) m_CoProperty).OnlineSymbolValue) as Common.DataTypes.INumericValue;
                if (cmValue.Value != null)
                    return cmValue.Value;
                // DefaultValue is nullable, so it is checked before its Value is read.
                if (m_CoProperty.DefaultValue != null)
                    return m_CoProperty.DefaultValue.Value;

                return null;
            }
        }

        #endregion
    }
}
