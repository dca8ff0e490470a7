namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Common
{
    /// <summary>
    /// Symbol known by Chromeleon CM.
    /// </summary>
    internal static class CmSymbolName
    {
        /// <summary>
        /// System symbol
        /// </summary>
        internal const string System = "System";
        /// <summary>
        /// System.HomeDirectory
        /// </summary>
        internal const string SystemHomeDirectory = "System.HomeDirectory";
        /// <summary>
        /// System.Injection.Sequence
        /// </summary>
        internal const string SystemInjectionSequence = "System.Injection.Sequence";
        /// <summary>
        /// System.Injection.Status
        /// </summary>
        internal const string SystemInjectionStatus = "System.Injection.Status";
    }
}
