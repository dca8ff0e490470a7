/*
 * Snapshot of an inlet valve's presence and fault flags, set once in the constructor and exposed
 * only through getters, so an instance cannot change after creation. The class is marked
 * serializable, so the runtime's serializers can persist its fields. Failed sums up the fault
 * flags as one value.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	[Serializable]
	public class InletValve
	{
		private bool _presents;
		private bool _overCurrent;
		private bool _jammed;
		private bool _openingTimeOutOfTolerance;
		private bool _firmwareCorrupted;
		private bool _firmwareMissing;
		private bool _initializationFailed;
		private bool _communicationFailed;

		public bool Presents
		{
			get
			{
				return _presents;
			}
		}

		public bool OverCurrent
		{
			get
			{
				return _overCurrent;
			}
		}

		public bool Jammed
		{
			get
			{
				return _jammed;
			}
		}

		public bool OpeningTimeOutOfTolerance
		{
			get
			{
				return _openingTimeOutOfTolerance;
			}
		}

		public bool FirmwareCorrupted
		{
			get
			{
				return _firmwareCorrupted;
			}
		}

		public bool FirmwareMissing
		{
			get
			{
				return _firmwareMissing;
			}
		}

		public bool InitializationFailed
		{
			get
			{
				return _initializationFailed;
			}
		}

		public bool CommunicationFailed
		{
			get
			{
				return _communicationFailed;
			}
		}

		/// <summary>
		/// True if any fault flag is set; Presents is not part of the check, so an absent valve
		/// with no faults reports false.
		/// </summary>
		public bool Failed
		{
			get
			{
				return _overCurrent ||
				   _jammed ||
				   _openingTimeOutOfTolerance ||
				   _firmwareCorrupted ||
				   _firmwareMissing ||
				   _initializationFailed ||
				   _communicationFailed;
			}
		}

		/// <summary>
		/// Parameters take communicationFailed before firmwareMissing and initializationFailed, an
		/// order unlike the properties, so positional callers must follow this signature.
		/// </summary>
		public InletValve(bool presents,
			 bool overCurrent,
			 bool jammed,
			 bool openingTimeOutOfTolerance,
			 bool firmwareCorrupted,
			 bool communicationFailed,
			 bool firmwareMissing,
			 bool initializationFailed)
		{
			_presents = presents;
			_overCurrent = overCurrent;
			_jammed = jammed;
			_openingTimeOutOfTolerance = openingTimeOutOfTolerance;
			_firmwareCorrupted = firmwareCorrupted;
			_communicationFailed = communicationFailed;
			_firmwareMissing = firmwareMissing;
			_initializationFailed = initializationFailed;
		}
	}
}
