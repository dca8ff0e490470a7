namespace Mivotor.DDK.V2.TCC100.EditorPlugIn
{
    /// <summary>
    /// Provides the model no strings for the driver.
    /// </summary>
    static class ModelNo
    {
        /// <summary>
        /// DriverID on PlugIn uses this to bind the editor to this model.
        /// </summary>
        public const string TCC_100 = "TCC-100";
    }
}
