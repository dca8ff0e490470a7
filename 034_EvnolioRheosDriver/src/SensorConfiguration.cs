/*
 * Wraps a 16-bit sensor configuration code with three single-bit constants. ToString names a code
 * only when it equals exactly one of them, so 0x0003 (LowGain plus Filter) or 0 falls back to the
 * generic format.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class SensorConfiguration : CodeWrapper<UInt16>
	{
		public const UInt16 LowGain = 0x0001;
		public const UInt16 Filter = 0x0002;
		public const UInt16 Uhp = 0x0004;

		public SensorConfiguration(UInt16 code) : base(code)
		{
		}

		public override string ToString()
		{
			switch (Code)
			{
				case LowGain:
					return Resources.SensorConfiguration_LowGain;

				case Filter:
					return Resources.SensorConfiguration_Filtered;

				case Uhp:
					return Resources.SensorConfiguration_Uhp;

				default:
					return base.ToString();
			}
		}
	}
}
