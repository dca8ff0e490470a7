namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// Provides an object containing information about a specific command.
    /// </summary>
    internal class Command : Symbol, ICommand
    {
        /// <summary>
        /// Same object the base Symbol receives, kept with its command type for parameter lookup.
        /// </summary>
        private Mivotor.Chromeleon.Common.Symbols.Interfaces.ICommand m_CoCommand;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Command"/> class.
        /// </summary>
        /// <param name="factory">The symbol factory.</param>
        /// <param name="coCommand">The symbol providing the specific information about the command.</param>
        internal Command(SymbolFactory factory, Mivotor.Chromeleon.Common.Symbols.Interfaces.ICommand coCommand)
            : base(factory, coCommand)
        {
            m_CoCommand = coCommand;
        }

        #region ICommand Members

        /// <summary>
        ///  Finds a parameter by name.
        ///  If no parameter with the specified name exists, this method returns null.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <returns>An object which represents the specified parameter, or null if no parameter with the specified name exists.</returns>
        public IParameter FindParameter(string name)
        {
            // A missing parameter returns null before the factory is asked. The factory result is
            // cast with as, so a symbol that is not a parameter also comes back as null.
            Common.Symbols.Interfaces.IParameter cmParameter =
                m_CoCommand.FindParameter(name);
            if (cmParameter == null)
                return null;

            return Factory.GetSymbol(cmParameter) as IParameter;
        }

        #endregion
    }
}
