/*
 * Adds readout value 3, beyond the public modes 1 and 2, for internal use.
 */
namespace Evnolio.Rheos.Driver
{
	internal enum InternalSensorReadoutMode : byte
	{
		PressureSD = 3,
	}
}
