namespace Evnolio.Rheos.Driver
{
    using System;

    /// <summary>
    /// Defines all the constant for the Ethernet protocol on EVNOLIO device
    /// </summary>
    internal struct TcpDeviceDefinitions
    {
        /// <summary>   
        /// Delay between two reading operation (Millisecond)
        /// </summary>
        public const Int32 ReadDelay = 25;

        /// <summary>
        /// Delay before a device is "TimeOut" in the reading
        /// </summary>
        public const Int32 ReadTimeout = 500;

        /// <summary>
        /// Delay before a device is "TimeOut" in the writing
        /// </summary>
        public const Int32 WriteTimeout = 500;

        /// <summary>
        /// Delay before stop looking for a device
        /// </summary>
        public const Int32 SearchTimeout = 1000;

        /// <summary>
        /// Retry number before a device is "TimeOut"
        /// </summary>
        public const Int32 SearchRetryCount = 1;
    }
}
