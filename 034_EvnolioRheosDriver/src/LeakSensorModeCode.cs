/*
 * Leak sensor mode byte: 0 disables, 1 enables.
 */
namespace Evnolio.Rheos.Driver
{
	public enum LeakSensorModeCode : byte
	{
		Disabled = 0,
		Enabled = 1,
	}
}
