using System;

namespace Evnolio.Rheos.Driver
{
	/// <summary>
	/// Bits of the purge valve state byte that mean the valve is working.
	/// </summary>
	[Flags]
	public enum PurgeValveStateMask : byte
	{
		Active = 0x01,
		Pulsed = 0x02,
	}

	/// <summary>
	/// The two purge valve states a caller may send. Compares with the state byte directly.
	/// </summary>
	public struct PurgeValveStateCode
	{
		public const byte Inactive = 0;
		public const byte Active = 1;

		private readonly byte _code;

		private PurgeValveStateCode(byte code)
		{
			_code = code;
		}

		public static implicit operator byte(PurgeValveStateCode code)
		{
			return code._code;
		}

		public static explicit operator PurgeValveStateCode(PurgeValveStateMask mask)
		{
			return new PurgeValveStateCode((byte)mask);
		}
	}

	/// <summary>
	/// Bits of the pump configuration word (system parameter Config).
	/// </summary>
	[Flags]
	public enum ConfigValues : ushort
	{
		BuzzerDisabled = 0x0001,
	}
}
