/*
 * Typed string view of a symbol value. Both constructors hand the underlying value to the
 * SymbolValue base, which stores it and wires its events, and Value reads and writes the
 * underlying string directly.
 */
using Mivotor.Chromeleon.Common.Symbols.Interfaces;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    public class StringSymbolValue : SymbolValue, IStringSymbolValue
    {
        public StringSymbolValue(Common.Symbols.Interfaces.IStringSymbolValue coSymbolValue, ISymbol symbol) : base(coSymbolValue, symbol)
        {
        }

        public StringSymbolValue(Common.Symbols.Interfaces.IStringSymbolValue coSymbolValue) : base(coSymbolValue)
        {
        }


        #region IStringSymbolValue Members


        public string Value
        {
            get
            {
                // The as-cast is non-null here because both constructors accept only string
                // values.
                return (this.CoSymbolValue as Common.Symbols.Interfaces.IStringSymbolValue).Value;
            }
            set
            {
                (this.CoSymbolValue as Common.Symbols.Interfaces.IStringSymbolValue).Value = value;
            }
        }

        #endregion
    }    
}
