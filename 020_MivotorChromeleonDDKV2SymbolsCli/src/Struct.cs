namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Structure symbol that adds only default get and set property lookup to Symbol.
    /// </summary>
    internal class Struct : Symbol, IStruct
    {
        private Mivotor.Chromeleon.Common.Symbols.Interfaces.IStruct m_CoStruct;

        internal Struct(SymbolFactory factory, Mivotor.Chromeleon.Common.Symbols.Interfaces.IStruct coStruct)
            : base(factory, coStruct)
        {
            m_CoStruct = coStruct;
        }

        #region IStruct Members

        /// <summary>
        /// Gets the default get property of the struct.
        /// </summary>
        /// <value>The default get property if defined, otherwise null.</value>
        public IProperty DefaultGetProperty
        {
            get
            {
                // The factory result is cast with as, so anything that is not a property comes
                // back as null.
                return Factory.GetSymbol(m_CoStruct.DefaultGetProperty) as IProperty;
            }
        }

        /// <summary>
        /// Gets the default set property.
        /// </summary>
        /// <value>The default set property if defined, otherwise null.</value>
        public IProperty DefaultSetProperty
        {
            get
            {
                return Factory.GetSymbol(m_CoStruct.DefaultSetProperty) as IProperty;
            }
        }

        #endregion
    }
}
