/*
 * Degasser indicator states, numbered from zero in declaration order as bytes.
 */
namespace Evnolio.Rheos.Driver
{
	public enum DegasserLedStatusCode : byte
	{
		Startup,
		VacuumSensorFailed,
		PumpOnBadVacuum,
		PumpOffBadVacuum,
		PumpOnVacuumOk,
	}
}
