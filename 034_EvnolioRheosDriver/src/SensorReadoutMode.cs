/*
 * Public sensor readout modes start at 1; value 3 is kept internal.
 */
namespace Evnolio.Rheos.Driver
{
	public enum SensorReadoutMode : byte
	{
		Normal = 1,
		Calibration = 2,
	}
}
