/*
 * Byte codes 0 to 2 naming programmed, instant and average flow rate.
 */
namespace Evnolio.Rheos.Driver
{
	public enum FlowRateType : byte
	{
		Programmed = 0,
		Instant = 1,
		Average = 2,
	}
}
