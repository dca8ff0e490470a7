/*
 * Wraps a leak sensor code and turns it into localized text from the resource strings.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class LeakSensorStatus : CodeWrapper<LeakSensorStatusCode>
	{
		public LeakSensorStatus(LeakSensorStatusCode code) : base(code)
		{
		}

		public override string ToString()
		{
			switch (Code)
			{
				case LeakSensorStatusCode.NoLeak: return Resources.LeakSensorStatus_NoLeak;
				case LeakSensorStatusCode.Leak: return Resources.LeakSensorStatus_Leak;
			}

			// Codes other than NoLeak and Leak fall back to the base class text.
			return base.ToString();
		}
	}
}
