/*
 * Public face of the purge valve that forwards every read and write to the shared
 * LowLevelCommWrapper and holds no state of its own, so each get reflects whatever the wrapper
 * reports at that moment.
 */
namespace Evnolio.Rheos.Driver
{
	public class PurgeValve
	{
		private LowLevelCommWrapper _lowLevelCommWrapper;

		internal PurgeValve(LowLevelCommWrapper lowLevelCommWrapper)
		{
			_lowLevelCommWrapper = lowLevelCommWrapper;
		}

		public bool Active
		{
			get
			{
				// True only when the state equals exactly the Active or the Pulsed mask; writing
				// true sets Active and false writes zero, so this setter never requests pulsed
				// mode.
				return (_lowLevelCommWrapper.PurgeValveState.Code == (PurgeValveStateCode)PurgeValveStateMask.Active) ||
				   (_lowLevelCommWrapper.PurgeValveState.Code == (PurgeValveStateCode)PurgeValveStateMask.Pulsed);
			}
			set
			{
				_lowLevelCommWrapper.PurgeValveState = new PurgeValveState((byte)(value ? PurgeValveStateMask.Active : 0));
			}
		}

		public PurgeValveType PurgeValveType
		{
			get
			{
				return _lowLevelCommWrapper.PurgeValveType;
			}
		}

		public double ActivePhaseDuration
		{
			get
			{
				return _lowLevelCommWrapper.PurgeValveActivePhaseDuration;
			}
			set
			{
				_lowLevelCommWrapper.PurgeValveActivePhaseDuration = value;
			}
		}

		public double InactivePhaseDuration
		{
			get
			{
				return _lowLevelCommWrapper.PurgeValveInactivePhaseDuration;
			}
			set
			{
				_lowLevelCommWrapper.PurgeValveInactivePhaseDuration = value;
			}
		}
	}
}
