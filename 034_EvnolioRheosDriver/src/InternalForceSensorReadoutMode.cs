/*
 * Adds readout value 3, beyond the public modes 0 to 2, for internal use.
 */
namespace Evnolio.Rheos.Driver
{
	internal enum InternalForceSensorReadoutMode : byte
	{
		SealFriction = 3
	}
}
