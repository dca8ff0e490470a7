/*
 * Represents one digital output by its index. It forwards reads and writes of its active state,
 * program and duration to the shared low-level wrapper, so every access goes through that wrapper
 * and nothing is cached.
 */
namespace Evnolio.Rheos.Driver
{
	public class DigOut
	{
		private int _index;
		private LowLevelCommWrapper _lowLevelCommWrapper;

		/// <summary>
		/// Only code inside the driver can create an instance; the index is not checked here and is
		/// passed unchanged on every call.
		/// </summary>
		internal DigOut(LowLevelCommWrapper lowLevelCommWrapper, int index)
		{
			_index = index;
			_lowLevelCommWrapper = lowLevelCommWrapper;
		}

		public bool Active
		{
			get
			{
				return _lowLevelCommWrapper.GetDigOutState(_index);
			}
			set
			{
				_lowLevelCommWrapper.SetDigOutState(_index, value);
			}
		}

		public DigOutProgram Program
		{
			get
			{
				return _lowLevelCommWrapper.GetDigOutProgram(_index);
			}
			set
			{
				_lowLevelCommWrapper.SetDigOutProgram(_index, value);
			}
		}

		public double Duration
		{
			get
			{
				return _lowLevelCommWrapper.GetDigOutDuration(_index);
			}
			set
			{
				_lowLevelCommWrapper.SetDigOutDuration(_index, value);
			}
		}
	}
}
