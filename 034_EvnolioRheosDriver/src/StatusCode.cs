/*
 * Pump status bit flags; Idle is zero, so test it by equality, because HasFlag(Idle) is always
 * true.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Flags]
	public enum StatusCode : byte
	{
		Idle = 0x00,
		Gradient = 0x01,
		Isocratic = 0x02,
		Homing = 0x04,
		Paused = 0x08,
		Homed = 0x10,
		GradientHoming = 0x20,
		Warning = 0x40,
		Error = 0x80,
	}
}
