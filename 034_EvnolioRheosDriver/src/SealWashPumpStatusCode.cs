/*
 * Seal wash pump state as a byte: Idle 0, Active 1.
 */
namespace Evnolio.Rheos.Driver
{
	public enum SealWashPumpStatusCode : byte
	{
		Idle,
		Active,
	}
}
