/*
 * Wraps a degasser motor code; Off and On get resource text, and any other value uses the generic
 * CodeWrapper format.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class DegasserMotorStatus : EnumWrapper<DegasserMotorStatusCode>
	{
		public DegasserMotorStatus(DegasserMotorStatusCode code) : base(code)
		{
		}

		public override string ToString()
		{
			switch (Code)
			{
				case DegasserMotorStatusCode.Off:
					return Resources.DegasserMotorStatus_Off;

				case DegasserMotorStatusCode.On:
					return Resources.DegasserMotorStatus_On;

				default:
					return base.ToString();
			}
		}
	}
}
