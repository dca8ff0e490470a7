using System;
using Evnolio.Rheos.Driver.Resources;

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
			// The switch matches single codes only. Combined flags or unlisted values fall back to
			// the default CodeWrapper format.
			switch (Code)
			{
				case DegasserLedStatusCode.Startup:
					return Resources.Resources.DegasserLedStatus_Startup;

				case DegasserLedStatusCode.VacuumSensorFailed:
					return Resources.Resources.DegasserLedStatus_VacuumSensorFailed;

				case DegasserLedStatusCode.PumpOnBadVacuum:
					return Resources.Resources.DegasserLedStatus_PumpOnBadVacuum;

				case DegasserLedStatusCode.PumpOffBadVacuum:
					return Resources.Resources.DegasserLedStatus_PumpOffBadVacuum;

				case DegasserLedStatusCode.PumpOnVacuumOk:
					return Resources.Resources.DegasserLedStatus_PumpOnVacuumOk;

				default:
					return base.ToString();
			}
		}
	}
}
