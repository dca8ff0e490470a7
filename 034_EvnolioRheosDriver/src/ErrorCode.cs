/*
 * Firmware error codes as explicit byte values; 17 and 18 are skipped, so casting a raw byte can
 * give a value with no name, which ToString shows as a number.
 */
namespace Evnolio.Rheos.Driver
{
	public enum ErrorCode : byte
	{
		NoError = 0,
		LowPressureError = 1,
		HighPressureError = 2,
		NoCamIndex = 3,
		CurrentTooLarge = 4,
		PositionFailure = 5,
		PressureSensorFailure = 6,
		InletValveFailure = 7,
		PurgeValveFailure = 8,
		MotorPowerFailure = 9,
		CamIdentiticationFailure = 10,
		LowPressureWarning = 11,
		HighPressureWarning = 12,
		LeakDetected = 13,
		DegasserError = 14,
		EmergencyStop = 15,
		ParamInit = 16,
		TrajectoryError = 19,
		PowerFailure = 20,
		InvalidBoardType = 21,
		InvalidBoardModification = 22,
	}
}
