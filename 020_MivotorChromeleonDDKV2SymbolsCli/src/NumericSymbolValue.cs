using System;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Represents a numeric value.
    /// </summary>
    public class NumericSymbolValue : SymbolValue, INumericSymbolValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NumericSymbolValue"/> class.
        /// </summary>
        public NumericSymbolValue(Common.Symbols.Interfaces.INumericSymbolValue coSymbolValue, ISymbol symbol)
            : base(coSymbolValue, symbol)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericSymbolValue"/> class, with an undefined parent symbol.
        /// </summary>
        /// <param name="coSymbolValue">The CM symbol value.</param>
        public NumericSymbolValue(Common.Symbols.Interfaces.INumericSymbolValue coSymbolValue)
            : base(coSymbolValue)
        {
        }

        #region INumericSymbolValue Members

        /// <summary>
        ///  Gets/Sets the value.
        ///  <note>
        /// The change will become effective only if this numeric symbol value is stored in a property and this property is then transmitted to the device it belongs to.
        /// The <see cref="Constraint">Constraint property</see> gives information about such constraint errors .
        /// </note>
        /// </summary>
        /// <value>The value.</value>
        /// <exception cref="T:Mivotor.Chromeleon.DDK.V2.Symbols.InvalidValueException">The value violates a constraint.</exception>
        public Nullable<double> Value
        {
            // Every get and set goes straight to the source value and nothing is cached here, so
            // two wrappers over the same source see each other's changes.
            get
            { return ((Common.Symbols.Interfaces.INumericSymbolValue) CoSymbolValue).Value; }
            // The value is passed on unchanged. Any constraint check, and the exception it raises,
            // comes from the source value.
            set
            { ((Common.Symbols.Interfaces.INumericSymbolValue) CoSymbolValue).Value = value; }
        }

        #endregion
    }
}
