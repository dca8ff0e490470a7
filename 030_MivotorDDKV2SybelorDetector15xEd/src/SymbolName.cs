namespace Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn
{
    /// <summary>
    /// The names of symbols demanded by the driver used in editor. 
    /// </summary>
    static class SymbolName
    {
        /// <summary>
        /// Child symbol names looked up on the detector and channel symbols; they must match the
        /// driver's names exactly.
        /// </summary>
        public const string Wavelength = "Wavelength";
        public const string Response = "Response";
        public const string Range = "Range";
        public const string Data_Collection_Rate = "Data_Collection_Rate";
        public const string Autozero = "Autozero";
        public const string Mode = "Mode";
    }
}
