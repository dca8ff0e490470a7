/*
 * Holds fixed byte frames and code enums for degasser communication, plus a DegasserStatus class
 * with read-only properties. Nothing in this class builds, checks or sends the frames; they are
 * exposed as static fields for other driver code. The enums give names to single status, error,
 * error-detection and LED codes, and only StatusFlags is meant to be combined.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	internal class SystecDegasser
	{
		/// <summary>
		/// Each frame is a fixed byte sequence used exactly as written.
		/// </summary>
		public static readonly byte[] ENQ = { 0x4E, 0x21, 0x05 };
		public static readonly byte[] ControlHeader = { 0x01, 0x30, 0x31, 0x38, 0x31, 0x30, 0x30, 0x39, 0x34, 0x30, 0x30, 0x30, 0x31, 0x30, 0x30, 0x17, 0x04 };
		public static readonly byte[] StatusHeader = { 0x01, 0x30, 0x31, 0x30, 0x31, 0x30, 0x30, 0x34, 0x30, 0x30, 0x30, 0x30, 0x43, 0x30, 0x30, 0x17, 0x77 };
		public static readonly byte[] TurnPumpOn = { 0x02, 0x80, 0x03, 0x80 };
		public static readonly byte[] TurnPumpOff = { 0x02, 0x40, 0x03, 0x40 };

		/// <summary>
		/// The error codes run consecutively from 0x00 to 0x04.
		/// </summary>
		public enum ErrorCode : byte
		{
			NoError = 0x00,
			PumpDown = 0x01,
			HighSpeed = 0x02,
			LowSpeed = 0x03,
			SensorFailure = 0x04
		}

		/// <summary>
		/// There is no member for 0x02, so that value prints as a number.
		/// </summary>
		public enum ErrorDetectionStatus : byte
		{
			Startup = 0x00,
			PostPumpDowndelay = 0x01,
			Running = 0x03
		}

		/// <summary>
		/// Each member is one bit, so states are combined with | and tested with &amp;; for
		/// example, 0x50 is VacuumOK together with MotorOn.
		/// </summary>
		[Flags]
		public enum StatusFlags : byte
		{
			Error = 0x01,
			BadSensor = 0x02,
			HostShutdown = 0x04,
			Reserved1 = 0x08,
			VacuumOK = 0x10,
			DacOutputUpdate = 0x20,
			MotorOn = 0x40,
			Run = 0x80
		}

		/// <summary>
		/// This is a plain enum, not flags: the values 1 to 5 are exclusive, and 0 has no name.
		/// </summary>
		public enum LEDStatus : byte
		{
			Startup = 0x01,
			VacuumSensorFailure = 0x02,
			PumpRunning = 0x03,
			PumpOff = 0x04,
			PumpOn = 0x05
		}

		/// <summary>
		/// Every property returns a private field that nothing outside the class can set.
		/// </summary>
		public class DegasserStatus
		{
			/// <summary>
			/// A new instance has only MotorOn set, so a test for Run is false; LEDStatus starts at
			/// Startup and the remaining fields start at zero.
			/// </summary>
			private StatusFlags _status = StatusFlags.MotorOn;
			private LEDStatus _ledStatus = LEDStatus.Startup;
			private ErrorCode _error;
			private ErrorDetectionStatus _errorDetectionStatus;
			private short _rawVacuum;
			private double vacuum;
			private double motorSpeedSetPoint;
			private double motorSpeed;
	
			public DegasserStatus(ref byte[] buffer)
			{
			}

			public StatusFlags Status
			{
				get
				{
					return _status;
				}
			}

			public LEDStatus LEDStatus
			{
				get
				{
					return _ledStatus;
				}
			}

			public ErrorCode Error
			{
				get
				{
					return _error;
				}
			}

			public ErrorDetectionStatus ErrorDetectionStatus
			{
				get
				{
					return _errorDetectionStatus;
				}
			}

			public short RawVacuum
			{
				get
				{
					return _rawVacuum;
				}
			}

			public double Vacuum
			{
				get
				{
					return vacuum;
				}
			}

			public double MotorSpeedSetPoint
			{
				get
				{
					return motorSpeedSetPoint;
				}
			}

			public double MotorSpeed
			{
				get
				{
					return motorSpeed;
				}
			}
		}
	}
}
