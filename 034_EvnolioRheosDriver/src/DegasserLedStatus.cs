/*
 * Wraps a degasser LED status code and turns the five named codes into resource text; any other
 * value falls back to the generic CodeWrapper format.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class DegasserLedStatus : FlagsEmumWrapper<DegasserLedStatusCode>
	{
		public DegasserLedStatus(DegasserLedStatusCode code) : base(code)
		{
		}

		public override string ToString()
		{
			// Only exact matches hit a case, so a code that combines several flags goes to the
			// default branch.
			switch (Code)
			{
				case DegasserLedStatusCode.Startup:
					return Resources.DegasserLedStatus_Startup;

				case DegasserLedStatusCode.VacuumSensorFailed:
					return Resources.DegasserLedStatus_VacuumSensorFailed;

				case DegasserLedStatusCode.PumpOnBadVacuum:
					return Resources.DegasserLedStatus_PumpOnBadVacuum;

				case DegasserLedStatusCode.PumpOffBadVacuum:
					return Resources.DegasserLedStatus_PumpOffBadVacuum;

				case DegasserLedStatusCode.PumpOnVacuumOk:
					return Resources.DegasserLedStatus_PumpOnVacuumOk;

				default:
					return base.ToString();
			}
		}
	}
}
