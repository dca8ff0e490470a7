using log4net;

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Common
{
    /// <summary>
    /// Constants related to the logger.
    /// </summary>
    internal static class LoggerConstants
    {
        /// <summary>
        /// Name of the logger.
        /// </summary>
        internal const string Name = "Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector";
    }
}
