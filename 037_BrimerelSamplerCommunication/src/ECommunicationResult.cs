namespace Brimerel.SamplerCommunication
{
    /// <summary>
    /// Only CommunicationError, CorruptResponse and Timeout count toward the successive error
    /// limit. Inside a block, any value other than Acknowledged fails the block.
    /// </summary>
    public enum ECommunicationResult
    {
        /// <summary>Command has been accepted from the device and returns the 'valid' response from device </summary>
        Acknowledged = 0,

        /// <summary>Command has been rejected from the device and returns the 'reject' response from device </summary>
        Rejected,

        /// <summary>Receipt of invalid data from the device</summary>
        CorruptResponse,

        /// <summary>During the communication an not classified error occured</summary>
        CommunicationError,

        /// <summary>No response from device</summary>
        Timeout,

        /// <summary>Actions performed with out connection to device</summary>
        NotConnected
    } // ECommunicationResult
} // namespace Brimerel.SamplerCommunication
