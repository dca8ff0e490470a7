/*
 * Eight receive results, implicitly numbered 0 to 7, so Acknowledge is the default value.
 */
namespace Trace1300.Driver.Utils
{
    public enum ReceiveStatus
    {
        Acknowledge,
        Data,
        NotConnected,
        InstError,
        IOError,
        CommandError,
        ChecksumError,
        ReplyIgnored
    }
}
