/*
 * Public force sensor readout modes 0 to 2; value 3 is kept in a separate internal enum.
 */
namespace Evnolio.Rheos.Driver
{
	public enum ForceSensorReadoutMode : byte
	{
		Normal = 0,
		WithoutSealFriction = 1,
		SealFriction = 2,
	}
}
