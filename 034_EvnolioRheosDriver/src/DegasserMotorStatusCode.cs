/*
 * Degasser motor state as a byte: Off is 0, On is 1.
 */
namespace Evnolio.Rheos.Driver
{
	public enum DegasserMotorStatusCode : byte
	{
		Off,
		On,
	}
}
