/*
 * Bit flags for a configuration word, stored as ushort so values can be combined with OR.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Flags]
	internal enum Config : ushort
	{
		RunLedAlwaysOn = 0x0001,
		BuzzerOff = 0x0002,
	}
}
