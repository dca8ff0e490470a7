/*
 * Five update origins, implicitly numbered 0 to 4, with Constructor as the default.
 */
namespace Trace1300.Driver.Utils
{
    public enum UpdateSource
    {
        Constructor,
        GetDynamicProperties,
        GetDynamicPropertiesDuringRun,
        Connect,
        SendParameter
    }
}
