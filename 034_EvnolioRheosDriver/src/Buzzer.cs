/*
 * Exposes the buzzer switch by passing every read and write of Enabled straight to the shared
 * low-level communication wrapper; nothing is cached here.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class Buzzer
	{
		private readonly LowLevelCommWrapper _lowLevelCommWrapper;

		public Buzzer(LowLevelCommWrapper lowLevelCommWrapper)
		{
			_lowLevelCommWrapper = lowLevelCommWrapper;
		}

		public bool Enabled
		{
			get
			{
				return _lowLevelCommWrapper.BuzzerEnabled;
			}
			set
			{
				_lowLevelCommWrapper.BuzzerEnabled = value;
			}
		}
	}
}
