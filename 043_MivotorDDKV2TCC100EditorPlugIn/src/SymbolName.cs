namespace Mivotor.DDK.V2.TCC100.EditorPlugIn
{
    /// <summary>
    /// Provides the names of the symbols of all TCC100 devices
    /// </summary>
    static class SymbolName
    {
        /// <summary>
        /// Child lookups by these names decide which optional pages get created.
        /// </summary>
        public const string Temperature = "Temperature";
        public const string MsvPosition = "MsvPosition";
        public const string SystemPressure = "SystemPressure";
    }
}
