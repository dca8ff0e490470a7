/*
 * Seven status values, implicitly numbered 0 to 6, with Off as the default.
 */
namespace Trace1300.Driver.Utils
{
    public enum PulseGenStatus
    {
        Off,
        On,
        Starting,
        Out,
        TActWaiting,
        TSetLow,
        Unconnected
    }
}
