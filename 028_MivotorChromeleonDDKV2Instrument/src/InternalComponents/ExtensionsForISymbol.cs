namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    using Mivotor.Chromeleon.DDK.V2.Symbols.Client;



    // we could use a type as a fast filtract as a generic column type only contains limited number of children
    // which will be much faster
    internal static class ExtensionsForISymbol
    {
        /// <summary>
        /// A device counts as a column only if it has all three children Length, Diameter and
        /// InjectionCounter. A device missing any one of them is left out of ColumnPropertyView.
        /// </summary>
        public static bool IsColumn(this ISymbol device)
        {
            // Due to api constraints of the current client extensions description, we must use a different method rather then
            // using device.Symbol.ISupported(Column-Extension-Preset)
            return device.Child(GenericColumnPropertyNames.Length) != null
                        && device.Child(GenericColumnPropertyNames.Diameter) != null
                        && device.Child(GenericColumnPropertyNames.InjectionCounter) != null;
        }

        private static class GenericColumnPropertyNames
        {
            public const string InjectionCounter = "InjectionCounter";
            public const string Length = "Length";
            public const string Diameter = "Diameter";
        }
    }
}
