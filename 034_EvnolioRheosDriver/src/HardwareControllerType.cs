/*
 * Wraps a byte controller-type code. It keeps the four known values as constants for comparisons
 * and switch cases, maps each one to resource text, and uses the generic format for any other
 * byte.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class HardwareControllerType : CodeWrapper<byte>
	{
		public const byte I = 0x0E;
		public const byte II = 0x29;
		public const byte Npg = 0x30;
		public const byte Xrs = 0x36;
		
		public HardwareControllerType(byte code) : base(code)
		{
		}


		public override string ToString()
		{
			switch (Code)
			{
				case I:
					return Resources.HardwareControllerType_I;

				case II:
					return Resources.HardwareControllerType_II;

				case Npg:
					return Resources.HardwareControllerType_Npg;

				case Xrs:
					return Resources.HardwareControllerType_Xrs;

				default:
					return base.ToString();
			}
		}
	}
}
