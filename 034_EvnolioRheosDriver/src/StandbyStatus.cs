/*
 * Wraps a StandbyStatusCode and maps its four named states to resource text for display; any other
 * value uses the generic CodeWrapper format.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class StandbyStatus : EnumWrapper<StandbyStatusCode>
	{
		public StandbyStatus(StandbyStatusCode code) : base(code)
		{
		}

		public override string ToString()
		{
			switch (Code)
			{
				case StandbyStatusCode.NoStandby:
					return Resources.StandbyStatus_NoStandby;

				case StandbyStatusCode.Standby:
					return Resources.StandbyStatus_Standby;

				case StandbyStatusCode.WakingUp:
					return Resources.StandbyStatus_WakingUp;

				case StandbyStatusCode.EnteringStandby:
					return Resources.StandbyStatus_EnteringStandby;

				default:
					return base.ToString();
			}
		}
	}
}
