namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Common
{
    /// <summary>
    /// XPath formatted symbols path.
    /// </summary>
    internal static class CmSymbolPath
    {
        /// <summary>
        /// All the detectors channels
        /// </summary>
        internal const string AllChannels = "//Device[@Type=\"ad-channel\"]";
    }
}
