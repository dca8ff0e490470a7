/*
 * Three implicit values 0-2; Event, declared first, is the default.
 */
namespace Trace1300.Driver.Modules
{
    internal enum EventModuleType
    {
        Event,
        SwitchingValve,
        SamplingValve
    }
}
