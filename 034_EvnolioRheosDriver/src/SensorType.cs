/*
 * Sensor identifiers numbered 0 to 2 as bytes.
 */
namespace Evnolio.Rheos.Driver
{
	public enum SensorType : byte
	{
		AuxPressure,
		BufferPiston,
		WorkPiston,
	}
}
