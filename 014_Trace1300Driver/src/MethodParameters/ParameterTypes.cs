/*
 * Converts instrument parameter values between wire bytes and typed values for the driver's method
 * parameters. Enumeration parameters turn one status or mode byte into an enum and back through
 * paired ToEnum/ToByte switches. Numeric parameters use one of three encodings: fixed-point (a
 * big-endian integer of up to four bytes scaled by a power of ten), IEEE single-precision, or
 * plain integers. Read fills the inner device-unit value from a stream that already holds the
 * reply, and Write sends that value out. The Value property converts between the device unit and
 * the outer unit given at construction. The concrete fixed-point kinds only choose byte width,
 * decimal places and device unit.
 */
using System;
using System.IO;
using CmHelpers;
using Trace1300.Driver.Communication;
using Trace1300.Driver.Utils;
using UnitConversion = CmHelpers.UnitConversion;

// Disable warning for CA1024: UsePropertiesWhereAppropriate
// as the param classes have their own API concepts
#pragma warning disable 1024

namespace Trace1300.Driver.MethodParameters
{
	[Serializable]
	internal abstract class PolarityParam : EnumerationParam<TCDPolarity>
	{
		#region Constructors

		// for SGM1C, SGM1Bio, SGM2C only
		protected PolarityParam(GroupID groupID, ParamID paramID)
			: base(groupID, paramID) { }

		// for aux 1 and 2
		protected PolarityParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
			: base(location, frontGroupID, backGroupID, paramID) { }

		#endregion

		#region EnumerationParam Overrides

		/// <summary>
		/// Unknown bytes fall back to Negative, so a reply of 0x02 reads as Negative, the same as
		/// 0x01.
		/// </summary>
		protected override TCDPolarity ToEnum(byte value)
		{
			switch (value)
			{
				// positive
				case 0x00:
					return TCDPolarity.Positive;

				// negative
				case 0x01:
					return TCDPolarity.Negative;

				default:
					return TCDPolarity.Negative;
			}
		}

		/// <summary>
		/// Any value other than Positive is sent as 0x01, which matches the fallback in ToEnum.
		/// </summary>
		protected override byte ToByte(TCDPolarity polarity)
		{
			switch (polarity)
			{
				// positive
				case TCDPolarity.Positive:
					return 0x00;

				// negative
				case TCDPolarity.Negative:
					return 0x01;

				default:
					return 0x01;
			}
		}

		#endregion
		
		#region Param Overrides

		/// <summary>
		/// A length mismatch is only logged, not rejected; exactly one byte is consumed whatever
		/// length says.
		/// </summary>
		public override bool Read(Stream stream, Int32 length, Driver driver)
		{
			ValidateLength(driver, length, "PolarityParam");

			var b = stream.ReadByte();
			// ReadByte returns -1 at end of stream; returning false here leaves the previous value
			// and HasValue as they were.
			if (b < 0)
				return false;
			// The raw byte is stored through InnerValue first, then Value is set from the same
			// byte mapped by ToEnum; for example 0x00 gives Positive.
			InnerValue = b;
			Value = ToEnum(Convert.ToByte(b));
			return true;
		}

		public override void Write(Stream stream)
		{
			// Sends a single byte, the wire code of the current Value.
			stream.WriteByte(ToByte(Value));
		}

		#endregion
	}

	/// <summary>
	/// Holds the device flame state. Read and Write are not overridden here, and only the
	/// location-based constructor exists, so front and back group IDs are always needed.
	/// </summary>
	[Serializable]
	internal abstract class FlameStatusParam : EnumerationParam<FlameStatus>
	{
		protected FlameStatusParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
			: base(location, frontGroupID, backGroupID, paramID) { }

		#region EnumerationParam Overrides

		/// <summary>
		/// Codes 0x00 to 0x05 are known; anything else, for example 0x07, reads as Out.
		/// </summary>
		protected override FlameStatus ToEnum(byte value)
		{
			switch (value)
			{
				// off
				case 0x00:
					return FlameStatus.Off;

				// on
				case 0x01:
					return FlameStatus.On;

				// flame out
				case 0x02:
					return FlameStatus.Out;

				// waiting for temperature to be attained
				case 0x03:
					return FlameStatus.WaitTemperature;

				// waiting for gas flow rates to be attained
				case 0x04:
					return FlameStatus.WaitGasReady;

				// waiting for signal to drift to threshold to ignite
				case 0x05:
					return FlameStatus.WaitSignalThreshold;

				default:
					return FlameStatus.Out;
			}
		}

		/// <summary>
		/// Round-trips with ToEnum for all six known states; an unlisted enum value is sent as
		/// 0x02, the Out code.
		/// </summary>
		protected override byte ToByte(FlameStatus flame)
		{
			switch (flame)
			{
				// off
				case FlameStatus.Off:
					return 0x00;

				// on
				case FlameStatus.On:
					return 0x01;

				// flame out
				case FlameStatus.Out:
					return 0x02;

				// waiting for temperature to be attained
				case FlameStatus.WaitTemperature:
					return 0x03;

				// waiting for gas flow rates to be attained
				case FlameStatus.WaitGasReady:
					return 0x04;

				// waiting for signal to drift to threshold to ignite
				case FlameStatus.WaitSignalThreshold:
					return 0x05;

				default:
					return 0x02;
			}
		}

		#endregion
	}

	/// <summary>
	/// Holds pulse generator states with codes 0x00 to 0x06; like FlameStatusParam, it does not
	/// override Read or Write here.
	/// </summary>
	[Serializable]
	internal abstract class PulseGenStatusParam : EnumerationParam<PulseGenStatus>
	{
		protected PulseGenStatusParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
			: base(location, frontGroupID, backGroupID, paramID) { }

		#region EnumerationParam Overrides

		/// <summary>
		/// Bytes above 0x06 read as Out, the same as code 0x03.
		/// </summary>
		protected override PulseGenStatus ToEnum(byte value)
		{
			switch (value)
			{
				// off
				case 0x00:
					return PulseGenStatus.Off;

				// on
				case 0x01:
					return PulseGenStatus.On;

				// starting
				case 0x02:
					return PulseGenStatus.Starting;

				// out
				case 0x03:
					return PulseGenStatus.Out;

				// TAct waiting
				case 0x04:
					return PulseGenStatus.TActWaiting;

				// T set low
				case 0x05:
					return PulseGenStatus.TSetLow;

				// Unconnected
				case 0x06:
					return PulseGenStatus.Unconnected;

				default:
					return PulseGenStatus.Out;
			}
		}

		/// <summary>
		/// Unlisted states go out as 0x03, so an unknown byte read and then written back ends up as
		/// 0x03.
		/// </summary>
		protected override byte ToByte(PulseGenStatus status)
		{
			switch (status)
			{
				// off
				case PulseGenStatus.Off:
					return 0x00;

				// on
				case PulseGenStatus.On:
					return 0x01;

				// starting
				case PulseGenStatus.Starting:
					return 0x02;

				// out
				case PulseGenStatus.Out:
					return 0x03;

				// TAct waiting
				case PulseGenStatus.TActWaiting:
					return 0x04;

				// T set low
				case PulseGenStatus.TSetLow:
					return 0x05;

				// Unconnected
				case PulseGenStatus.Unconnected:
					return 0x06;

				default:
					return 0x03;
			}
		}

		#endregion
	}


	/// <summary>
	/// Holds the carrier control mode as one byte on the wire, with its own one-byte Read and
	/// Write.
	/// </summary>
	[Serializable]
	internal abstract class CarrierModeParam : EnumerationParam<GcUtils.Defines.CarrierMode>
	{
		#region Constructors

		// for SGM1C, SGM1Bio, SGM2C only
		protected CarrierModeParam(GroupID groupID, ParamID paramID)
			: base(groupID, paramID) { }

		// for aux 1 and 2
		protected CarrierModeParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
			: base(location, frontGroupID, backGroupID, paramID) { }

		#endregion

		#region EnumerationParam Overrides

		/// <summary>
		/// Bytes above 0x03 fall back to Constant_flow, so 0x09 reads the same as 0x00.
		/// </summary>
		protected override GcUtils.Defines.CarrierMode ToEnum(byte value)
		{
			switch (value)
			{
				case 0x00:
					return GcUtils.Defines.CarrierMode.Constant_flow;

				case 0x01:
					return GcUtils.Defines.CarrierMode.Constant_velocity;
				
				case 0x02:
					return GcUtils.Defines.CarrierMode.Constant_pressure;
				
				case 0x03:
					return GcUtils.Defines.CarrierMode.Pressure_off;

				default:
					return GcUtils.Defines.CarrierMode.Constant_flow;
			}
		}

		/// <summary>
		/// The argument named filter is a carrier mode; unlisted modes are sent as 0x00,
		/// Constant_flow.
		/// </summary>
		protected override byte ToByte(GcUtils.Defines.CarrierMode filter)
		{
			switch (filter)
			{
				case GcUtils.Defines.CarrierMode.Constant_flow:
					return 0x00;

				case GcUtils.Defines.CarrierMode.Constant_velocity:
					return 0x01;

				case GcUtils.Defines.CarrierMode.Constant_pressure:
					return 0x02;
				
				case GcUtils.Defines.CarrierMode.Pressure_off:
					return 0x03;

				default:
					return 0x00;
			}
		}

		#endregion

		#region Param Overrides

		public override bool Read(Stream stream, Int32 length, Driver driver)
		{
			ValidateLength(driver, length, "CarrierModeParam");

			// End of stream gives -1, and the method then returns false without touching the
			// stored value.
			var b = stream.ReadByte();
			if (b < 0)
				return false;
			InnerValue = b;
			Value = ToEnum(Convert.ToByte(b));
			return true;
		}

		public override void Write(Stream stream)
		{
			stream.WriteByte(ToByte(Value));
		}

		#endregion
	}

	
	/// <summary>
	/// The wire holds a big-endian signed integer of Length bytes equal to the value times 10^m_Dp.
	/// InnerValue keeps the scaled-down result in DeviceUnit.
	/// </summary>
	[Serializable]
	internal abstract class FixedParam : NumericParam<Double>
	{
	    /// <summary>
	    /// Number of decimal places; both the read divisor and the write multiplier are 10 raised
	    /// to this.
	    /// </summary>
	    private readonly Int32 m_Dp;

		#region Construction

		// for SGM1C, SGM1Bio, and SGM2C only
		protected FixedParam(GroupID groupID, ParamID paramID, Byte length, Int32 dp, UnitConversion.PhysUnitEnum unit)
			: this(groupID, paramID, length, dp, unit, unit) { }

		/// <summary>
		/// This groupID path reaches the NumericParam constructor that does not check unit
		/// convertibility; the location path at the other constructor throws ArgumentException for
		/// units that cannot be converted.
		/// </summary>
		protected FixedParam(GroupID groupID, ParamID paramID, Byte length, Int32 dp, UnitConversion.PhysUnitEnum chromeleonUnit, UnitConversion.PhysUnitEnum deviceUnit)
			: base(groupID, paramID, length, chromeleonUnit, deviceUnit)
		{
			m_Dp = dp;
		}

		// for aux_1 and aux_2

		protected FixedParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, Byte length, Int32 dp, UnitConversion.PhysUnitEnum unit)
			: this(location, frontGroupID, backGroupID, paramID, length, dp, unit, unit) { }

		protected FixedParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, Byte length, Int32 dp, UnitConversion.PhysUnitEnum chromeleonUnit, UnitConversion.PhysUnitEnum deviceUnit)
			: base(location, frontGroupID, backGroupID, paramID, length, chromeleonUnit, deviceUnit)
		{
			m_Dp = dp;
		}

		#endregion

		#region Param Overrides

		public override Boolean Read(Stream stream, Int32 length, Driver driver)
		{
			ValidateLength(driver, length, "FixedParam");

			// Clamping keeps the read inside the four-byte buffer.
			if (length > 4)
				length = 4;

			// Bytes are read into the right end of the buffer so the leading bytes stay zero. For
			// example, length 3 with bytes 00 75 30 gives 0x00007530 = 30000, and with m_Dp 2
			// InnerValue becomes 300.0.
			var data = new Byte[4];
			// A short read returns false, but any bytes already taken from the stream stay
			// consumed.
			if (stream.Read(data, 4 - length, length) != length)
				return false;
			InnerValue = BigEndianBitConverter.ToInt32(data, 0) / Math.Pow(10.0, m_Dp);
			return true;
		}

		public override void Write(Stream stream)
		{
			// Convert.ToInt32 rounds to nearest with ties to even, and throws OverflowException
			// outside the Int32 range. For example, 300.0 with m_Dp 2 becomes 30000, which is
			// bytes 00 00 75 30.
			var data = BigEndianBitConverter.GetBytes(Convert.ToInt32(InnerValue * Math.Pow(10.0, m_Dp)));
			// Only the last Length bytes are sent, so with Length 3 the stream gets 00 75 30; the
			// leading 4 - Length bytes are not sent.
			stream.Write(data, 4 - Length, Length);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Callers see ChromeleonUnit: the getter converts InnerValue from DeviceUnit, and the
		/// setter converts back before storing. Storing through InnerValue also sets HasValue.
		/// </summary>
		public override Double Value
		{
			get { return UnitConversionEx.PhysUnitConvert(DeviceUnit, ChromeleonUnit, InnerValue); }
			set { InnerValue = UnitConversionEx.PhysUnitConvert(ChromeleonUnit, DeviceUnit, value); }
		}

	    /// <summary>
	    /// Both properties return the same decimal-place count, one for subclasses and one
	    /// publicly.
	    /// </summary>
	    protected Int32 DoublePrecision { get { return m_Dp; } }

		public Int32 Digits { get { return m_Dp; } }

		#endregion
	}

	/// <summary>
	/// Three bytes with two decimals and Celsius on the device, so the wire integer 2500 reads as
	/// 25.00 before conversion to the caller's unit.
	/// </summary>
	[Serializable]
	internal abstract class TemperatureParam : FixedParam
	{
		private const Byte Size = 3;
		private const Int32 DP = 2;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected TemperatureParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(groupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.Celsius) { }

		// for aux_1 and aux_2
		protected TemperatureParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(location, frontGroupID, backGroupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.Celsius) { }

		#endregion
	}

	/// <summary>
	/// Uses the same width and precision as TemperatureParam, with Celsius per minute on the
	/// device.
	/// </summary>
	[Serializable]
	internal abstract class TemperatureRateParam : FixedParam
	{
		private const Byte Size = 3;
		private const Int32 DP = 2;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected TemperatureRateParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(groupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.Celsius_per_min) { }

		// for aux_1 and aux_2
		protected TemperatureRateParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(location, frontGroupID, backGroupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.Celsius_per_min) { }

		#endregion
	}

	/// <summary>
	/// Three bytes, two decimals, PSI on the device; for example, wire value 1450 reads as 14.50
	/// PSI.
	/// </summary>
	[Serializable]
	internal abstract class PressureParam : FixedParam
	{
		private const Byte Size = 3;
		private const Int32 Dp = 2;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected PressureParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(groupID, paramID, Size, Dp, unit, UnitConversion.PhysUnitEnum.PSI) { }

		// for aux_1 and aux_2
		protected PressureParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(location, frontGroupID, backGroupID, paramID, Size, Dp, unit, UnitConversion.PhysUnitEnum.PSI) { }

		#endregion
	}

	/// <summary>
	/// Pressure ramp in PSI per minute, with the same three-byte, two-decimal layout as
	/// PressureParam.
	/// </summary>
	[Serializable]
	internal abstract class PressureRateParam : FixedParam
	{
		private const Byte Size = 3;
		private const Int32 Dp = 2;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected PressureRateParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(groupID, paramID, Size, Dp, unit, UnitConversion.PhysUnitEnum.PSI_per_min) { }

		// for aux_1 and aux_2
		protected PressureRateParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(location, frontGroupID, backGroupID, paramID, Size, Dp, unit, UnitConversion.PhysUnitEnum.PSI_per_min) { }

		#endregion
	}

	/// <summary>
	/// Three decimals in ml/min, so wire value 1500 reads as 1.500 ml/min.
	/// </summary>
	[Serializable]
	internal abstract class FlowParam : FixedParam
	{
		private const Byte Size = 3;
		private const Int32 DP = 3;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected FlowParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(groupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.ml_min) { }

		// for aux_1 and aux_2
		protected FlowParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(location, frontGroupID, backGroupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.ml_min) { }

		#endregion
	}

	/// <summary>
	/// Flow ramp in ml/min per minute, with the same three-byte, three-decimal layout as FlowParam.
	/// </summary>
	[Serializable]
	internal abstract class FlowRateParam : FixedParam
	{
		private const Byte Size = 3;
		private const Int32 DP = 3;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected FlowRateParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(groupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.ml_min_per_min) { }

		// for aux_1 and aux_2
		protected FlowRateParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(location, frontGroupID, backGroupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.ml_min_per_min) { }

		#endregion
	}

	/// <summary>
	/// Minutes on the device with two decimals, so wire value 150 reads as 1.50 min.
	/// </summary>
	[Serializable]
	internal abstract class TimeParam : FixedParam
	{
		private const Byte Size = 3;
		private const Int32 DP = 2;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected TimeParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(groupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.Minutes) { }

		// for aux_1 and aux_2
		protected TimeParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: base(location, frontGroupID, backGroupID, paramID, Size, DP, unit, UnitConversion.PhysUnitEnum.Minutes) { }

		#endregion
	}

    /// <summary>
    /// Width and decimals come from the caller and the device unit is meters; with dpMeters 3, wire
    /// value 250 means 0.250 m.
    /// </summary>
    [Serializable]
    internal abstract class LengthParam : FixedParam
	{
		#region Constructors

		// for aux_1 and aux_2
		protected LengthParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, Byte size, Int32 dpMeters, UnitConversion.PhysUnitEnum unit)
			: base(location, frontGroupID, backGroupID, paramID, size, dpMeters, unit, UnitConversion.PhysUnitEnum.Meter) { }

		// for SGM1C, SGM1Bio, and SGM2C only
		protected LengthParam(GroupID groupID, ParamID paramID, Byte size, Int32 dpMeters, UnitConversion.PhysUnitEnum unit)
			: base(groupID, paramID, size, dpMeters, unit, UnitConversion.PhysUnitEnum.Meter) { }

		#endregion
	}

	/// <summary>
	/// Two bytes, one decimal, Percent on both sides, so 0x03E8 (1000) reads as 100.0.
	/// </summary>
	[Serializable]
	internal abstract class PercentageParam : FixedParam
	{
		private const Byte Size = 2;
		private const Int32 Dp = 1;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected PercentageParam(GroupID groupID, ParamID paramID)
			: base(groupID, paramID, Size , Dp, UnitConversion.PhysUnitEnum.Percent) { }

		// for aux_1 and aux_2
		protected PercentageParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
			: base(location, frontGroupID, backGroupID, paramID, Size , Dp, UnitConversion.PhysUnitEnum.Percent) { }

		#endregion
	}

	/// <summary>
	/// Four bytes, four decimals and no physical unit, so wire value 10000 reads as 1.0000.
	/// </summary>
	[Serializable]
	internal abstract class KValueParam : FixedParam
	{
		private const Byte Size = 4;
		private const Int32 Dp = 4;

		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected KValueParam(GroupID groupID, ParamID paramID)
			: base(groupID, paramID, Size, Dp, UnitConversion.PhysUnitEnum.None) { }

		// for aux_1 and aux_2
		protected KValueParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
			: base(location, frontGroupID, backGroupID, paramID, Size, Dp, UnitConversion.PhysUnitEnum.None) { }

		#endregion
	}

	/// <summary>
	/// A single-precision value sent big-endian; the private constructors fix the length at 4.
	/// </summary>
	[Serializable]
	internal abstract class FloatParam : NumericParam<Single>
	{
		#region Construction

		// for SGM1C, SGM1Bio, and SGM2C only
		protected FloatParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: this(groupID, paramID, unit, unit) { }

		private FloatParam(GroupID groupID, ParamID paramID, UnitConversion.PhysUnitEnum chromeleonUnit, UnitConversion.PhysUnitEnum deviceUnit)
			: base(groupID, paramID, 4, chromeleonUnit, deviceUnit) { }

		// for aux_1 and aux_2
		protected FloatParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum unit)
			: this(location, frontGroupID, backGroupID, paramID, unit, unit) { }

		private FloatParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, UnitConversion.PhysUnitEnum chromeleonUnit, UnitConversion.PhysUnitEnum deviceUnit)
			: base(location, frontGroupID, backGroupID, paramID, 4, chromeleonUnit, deviceUnit) { }

		#endregion

		#region Param Overrides

		public override Boolean Read(Stream stream, Int32 length, Driver driver)
		{
			// The length argument only feeds the log check; exactly four bytes are read either
			// way.
			ValidateLength(driver, length, "FloatParam");

			var data = new Byte[4];
			if (stream.Read(data, 0, 4) != 4)
				return false;
			InnerValue = BigEndianBitConverter.ToSingle(data, 0);
			return true;
		}

		public override void Write(Stream stream)
		{
			// The converter output is written whole, all four bytes.
			var data = BigEndianBitConverter.GetBytes(InnerValue);
			stream.Write(data, 0, 4);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Unit conversion runs in double, and the result is narrowed through
		/// SafeConversionOfDoubleToFloat, whose overflow branch returns Single.MaxValue or
		/// Single.MinValue by sign.
		/// </summary>
		public override Single Value
		{
			get { return SafeConversionOfDoubleToFloat(UnitConversionEx.PhysUnitConvert(DeviceUnit, ChromeleonUnit, InnerValue)); }
			set { InnerValue = SafeConversionOfDoubleToFloat(UnitConversionEx.PhysUnitConvert(ChromeleonUnit, DeviceUnit, value)); }
		}

		#endregion
	}

	/// <summary>
	/// A big-endian signed integer of Length bytes with no decimal scaling; the shortest
	/// constructor uses unit None.
	/// </summary>
	[Serializable]
	internal abstract class IntegerParam : NumericParam<Int32>
	{
		#region Constructors

		// for SGM1C, SGM1Bio, and SGM2C only
		protected IntegerParam(GroupID groupID, ParamID paramID, Byte length)
			: this(groupID, paramID, length, UnitConversion.PhysUnitEnum.None) { }

		protected IntegerParam(GroupID groupID, ParamID paramID, Byte length, UnitConversion.PhysUnitEnum unit)
			: this(groupID, paramID, length, unit, unit) { }

		protected IntegerParam(GroupID groupID, ParamID paramID, Byte length, UnitConversion.PhysUnitEnum chromeleonUnit, UnitConversion.PhysUnitEnum deviceUnit)
			: base(groupID, paramID, length, chromeleonUnit, deviceUnit) { }

		// for aux_1 and aux_2
		protected IntegerParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, Byte length, UnitConversion.PhysUnitEnum unit)
			: this(location, frontGroupID, backGroupID, paramID, length, unit, unit) { }

		protected IntegerParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, Byte length, UnitConversion.PhysUnitEnum chromeleonUnit, UnitConversion.PhysUnitEnum deviceUnit)
			: base(location, frontGroupID, backGroupID, paramID, length, chromeleonUnit, deviceUnit) { }

		#endregion

		#region Param Overrides

		public override Boolean Read(Stream stream, Int32 length, Driver driver)
		{
			ValidateLength(driver, length, "IntegerParam");

			// Uses the same right-aligned read as FixedParam; for example, length 2 with bytes 01
			// 2C gives 300.
			if (length > 4)
				length = 4;

			var data = new Byte[4];
			if (stream.Read(data, 4 - length, length) != length)
				return false;
			InnerValue = BigEndianBitConverter.ToInt32(data, 0);
			return true;
		}

		public override void Write(Stream stream)
		{
			// Only the last Length bytes go out, so 300 with Length 2 sends 01 2C.
			var data = BigEndianBitConverter.GetBytes(InnerValue);
			stream.Write(data, 4 - Length, Length);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Converted results pass through SafeConversionOfDoubleToInt32, which returns
		/// Int32.MaxValue or Int32.MinValue by sign when Convert.ToInt32 overflows.
		/// </summary>
		public override Int32 Value
		{
			get { return SafeConversionOfDoubleToInt32(UnitConversionEx.PhysUnitConvert(DeviceUnit, ChromeleonUnit, InnerValue)); }
			set { InnerValue = SafeConversionOfDoubleToInt32(UnitConversionEx.PhysUnitConvert(ChromeleonUnit, DeviceUnit, value)); }
		}

		/// <summary>
		/// The bit helpers work on Value, so any unit conversion applies. For example, Value 5
		/// (binary 101) gives IsBitSet(2) true and IsBitClear(1) true.
		/// </summary>
		protected Boolean IsBitSet(Int32 bit) { return (Value & (1 << bit)) != 0; }
		protected Boolean IsBitClear(Int32 bit) { return (Value & (1 << bit)) == 0; }
		/// <summary>
		/// Reads Value, changes one bit and writes it back, which also sets HasValue; from 5,
		/// SetClearBit(0, false) leaves 4.
		/// </summary>
		protected void SetClearBit(Int32 bit, Boolean set) { if (set) Value = Value | (1 << bit); else Value = Value & ~(1 << bit); }

		#endregion
	}
}
