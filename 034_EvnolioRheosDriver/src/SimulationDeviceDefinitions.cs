/*
 * Holds the fixed output buffer length of 64 used for the simulated device.
 */
namespace Evnolio.Rheos.Driver
{
    internal struct SimulationDeviceDefinitions
    {
        public static int OutBufferLength
        {
            get { return 64; }
        }
    }
}
