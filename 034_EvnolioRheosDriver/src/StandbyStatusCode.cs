/*
 * Standby states 0 to 3, including the two transitions between them.
 */
namespace Evnolio.Rheos.Driver
{
	public enum StandbyStatusCode : byte
	{
		NoStandby = 0,
		Standby = 1,
		WakingUp = 2,
		EnteringStandby = 3,
	}
}
