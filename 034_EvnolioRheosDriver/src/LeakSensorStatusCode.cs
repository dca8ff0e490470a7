/*
 * Leak sensor state as a byte: NoLeak is 0, Leak is 1.
 */
namespace Evnolio.Rheos.Driver
{
	public enum LeakSensorStatusCode : byte
	{
		NoLeak,
		Leak,
	}
}
