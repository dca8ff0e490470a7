using System;

namespace Brimerel.Automation.Motion.Devices.DalveRo
{
	/// <summary>
	/// A bootloader command ended with a non-zero status; ModuleErrorCode holds the raw status byte.
	/// </summary>
	[Serializable]
	public class ThermotorLoaderException : Exception
	{
		public ThermotorLoaderException(string message) : base(message)
		{
		}

		public byte ModuleErrorCode { get; set; }
	}
}
