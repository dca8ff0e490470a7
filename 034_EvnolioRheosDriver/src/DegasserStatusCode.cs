/*
 * Degasser status byte as bit flags; bit 0x08 has no named value, so combinations may include it.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Flags]
	public enum DegasserStatusCode : byte
	{
		ErrorShutdown = 0x01,
		BadSensor = 0x02,
		HostShutdown = 0x04,
		VacuumOk = 0x10,
		UpdateDacOutputs = 0x20,
		MotorOn = 0x40,
		Run = 0x80,
	}
}
