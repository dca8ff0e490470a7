namespace Brimerel.TriPlus300HS.Configuration.Utilities
{
    /// <summary>
    /// Strings Containing the Names of CrossProcessCommandBus Requests and Arguments for receiving and sending a configuration
    /// </summary>
    public static class SendReceiveRequestConstants
    {
        /// <summary>
        /// Both sides of a request match on these exact strings, so a value cannot change on one
        /// side only.
        /// </summary>
        public const string RequestConfiguration = "RequestConfiguration";
        public const string SendConfiguration = "SendConfiguration";
        public const string SendReceiveResult = "SendReceiveResult";
        public const string SendReceiveErrorMessage = "SendReceiveErrorMessage";
            public const string ConfigurationArgument = "ConfigurationArgument";
    }
}
