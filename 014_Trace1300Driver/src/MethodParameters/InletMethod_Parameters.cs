/*
 * Declares one small serializable parameter class per inlet method setting. Each class fixes its
 * parameter ID and the front and back inlet group IDs, and inherits all value handling from a
 * typed base such as OnOffParam, TemperatureParam, PressureParam, FlowParam, TimeParam or
 * FixedParam. A caller builds an instance from the inlet Location, and the base constructor
 * receives that location together with both group IDs. Classes on temperature, pressure, flow,
 * time or rate bases also take a PhysUnitEnum from the caller, while the split ratio and ramp
 * count fix PhysUnitEnum.None. The carrier ramp classes compute their parameter ID from a ramp
 * index, stepping 8 IDs per ramp from a fixed starting ID.
 */
using Trace1300.Driver.Utils;
using static CmHelpers.UnitConversion;
using GcUtils.Defines;

namespace Trace1300.Driver.MethodParameters
{
	#region CCHR

	/// <summary>
	/// Switch paired with InletMethod_TemperatureSet: the on-off state and the set point are
	/// separate parameters with their own IDs.
	/// </summary>
	[System.Serializable]
	internal class InletMethod_TemperatureOn : OnOffParam
	{
		/// <summary>
		/// Only the location varies per instance, because the group and parameter IDs are fixed
		/// here, so front and back instances differ only through loc.
		/// </summary>
		internal InletMethod_TemperatureOn(Location loc)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_TemperatureOn)
		{ }
	}

	[System.Serializable]
	internal class InletMethod_TemperatureSet : TemperatureParam
	{
		/// <summary>
		/// This class does not fix the unit: the caller chooses the PhysUnitEnum the temperature is
		/// expressed in, and it is passed straight to the base.
		/// </summary>
		internal InletMethod_TemperatureSet(Location loc, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_TemperatureSet, unit)
		{ }
	}

    /// <summary>
    /// Pressure switch, paired with InletMethod_PressureSet like the other on-off and value pairs
    /// in this region.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PressureOn : OnOffParam
    {
        internal InletMethod_PressureOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PressureOn)
        { }

        /// <summary>
        /// Chains to the location constructor first, so the base is fully built before Value is
        /// assigned.
        /// </summary>
        internal InletMethod_PressureOn(Location loc, OnOff onOff) : this(loc) { this.Value = onOff; }
    }

    [System.Serializable]
    internal class InletMethod_PressureSet : PressureParam
    {
        internal InletMethod_PressureSet(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PressureSet, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_SplitFlowOn : OnOffParam
    {
        internal InletMethod_SplitFlowOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_SplitFlowOn)
        { }
    }

	/// <summary>
	/// Split flow value, the counterpart of InletMethod_SplitFlowOn, on a FlowParam base with a
	/// caller-chosen unit.
	/// </summary>
	[System.Serializable]
	internal class InletMethod_SplitFlowSet : FlowParam
	{
		internal InletMethod_SplitFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_SplitFlowSet, unit)
		{ }
	}

    /// <summary>
    /// The purge flow switch and the following InletMethod_PurgeFlowSet form an on-off and value
    /// pair, as do the temperature, pressure, split flow and column flow classes in this region.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PurgeFlowOn : OnOffParam
    {
        internal InletMethod_PurgeFlowOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PurgeFlowOn)
        { }
    }

	[System.Serializable]
	internal class InletMethod_PurgeFlowSet : FlowParam
	{
		internal InletMethod_PurgeFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PurgeFlowSet, unit)
		{ }
	}

    [System.Serializable]
    internal class InletMethod_ColumnFlowOn : OnOffParam
    {
        internal InletMethod_ColumnFlowOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_ColumnFlowOn)
        { }

        /// <summary>
        /// Lets a caller create the column flow switch already set, for example new
        /// InletMethod_ColumnFlowOn(loc, onOff), instead of building it and assigning Value
        /// afterwards.
        /// </summary>
        internal InletMethod_ColumnFlowOn(Location loc, OnOff onOff) : this(loc) { this.Value = onOff; }
    }

	[System.Serializable]
	internal class InletMethod_ColumnFlowSet : FlowParam
	{
		internal InletMethod_ColumnFlowSet(Location loc, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_ColumnFlowSet, unit)
		{ }
	}

	/// <summary>
	/// Carrier mode has its own base type, CarrierModeParam, rather than an integer or on-off base.
	/// </summary>
	[System.Serializable]
	internal class InletMethod_CarrierMode : CarrierModeParam
	{
		internal InletMethod_CarrierMode(Location loc)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_CarrierMode)
		{ }

        /// <summary>
        /// The given mode is assigned only after the location constructor has run, so whatever
        /// Value the base constructor leaves is replaced by mode.
        /// </summary>
        internal InletMethod_CarrierMode(Location loc, CarrierMode mode) : this(loc) { this.Value = mode; }
	}

	#endregion CCHR

	#region Inlet Common

	/// <summary>
	/// In this file vacuum compensation is a switch alone, with no paired value class.
	/// </summary>
	[System.Serializable]
	internal class InletMethod_VacuumCompensationOn : OnOffParam
	{
		internal InletMethod_VacuumCompensationOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_VacuumCompensationOn)
		{ }
	}

    /// <summary>
    /// Gas saver is described by three separate IDs: this switch, a flow in
    /// InletMethod_GasSaverFlow and a time in InletMethod_GasSaverTime.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_GasSaverOn : OnOffParam
    {
        internal InletMethod_GasSaverOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_GasSaverOn)
        { }
    }

    [System.Serializable]
    internal class InletMethod_GasSaverFlow : FlowParam
    {
        internal InletMethod_GasSaverFlow(Location loc, PhysUnitEnum unit)

            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_GasSaverFlow, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_GasSaverTime : TimeParam
    {
        internal InletMethod_GasSaverTime(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_GasSaverTime, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_SslSplitMode : SslSplitModeParameter
    {
        internal InletMethod_SslSplitMode(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.FID_RDY_THRSH)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PtvSplitMode : PtvSplitModeParameter
    {
        internal InletMethod_PtvSplitMode(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.FID_RDY_THRSH)
        { }
    }

    #endregion Inlet Common

    #region SSL

    /// <summary>
    /// Split ratio is a unitless fixed-point value, so the unit is PhysUnitEnum.None.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_SplitRatio : FixedParam
    {
        internal InletMethod_SplitRatio(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_SplitRatio, 2, 2, PhysUnitEnum.None)
        { }
    }

    [System.Serializable]
    internal class InletMethod_SplitlessTime : TimeParam
    {
        /// <summary>
        /// Splitless time shares the TimeParam base with the stop purge and surge times below, and
        /// each has its own ID under the same front and back groups.
        /// </summary>
        internal InletMethod_SplitlessTime(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_SplitlessTime, unit)
        { }
    }

    /// <summary>
    /// A plain switch, unlike the surge settings, which need both a pressure and a time value.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_ConstantSeptumPurgeOn : OnOffParam
    {
        internal InletMethod_ConstantSeptumPurgeOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_ConstantSeptumPurgeOn)
        { }
    }

    [System.Serializable]
    internal class InletMethod_StopPurgeTime : TimeParam
    {
        internal InletMethod_StopPurgeTime(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_StopPurgeTime, unit)
        { }
    }

    /// <summary>
    /// Surge pressure and InletMethod_SurgeTime are separate parameters: a PressureParam value and
    /// a TimeParam duration, each with a caller-supplied unit.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_SurgePressure : PressureParam
    {
        internal InletMethod_SurgePressure(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_SurgePressure, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_SurgeTime : TimeParam
    {
        internal InletMethod_SurgeTime(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_SurgeTime, unit)
        { }
    }

    #endregion SSL

	#region CCHR

	[System.Serializable]
	internal class InletMethod_CarrierInitialTime : TimeParam
	{
		internal InletMethod_CarrierInitialTime(Location loc, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_CarrierInitialTime, unit)
		{ }
	}

	/// <summary>
	/// Ramp count is an IntegerParam of length 1 with no unit; the Main parameters use the same
	/// base with lengths 1 and 2.
	/// </summary>
	[System.Serializable]
	internal class InletMethod_CarrierNumberRamps : IntegerParam
	{
		internal InletMethod_CarrierNumberRamps(Location loc)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_CarrierNumberRamps, 1, PhysUnitEnum.None)
		{ }

        /// <summary>
        /// Builds the count with its value already assigned; the value is stored as given, with no
        /// range check in this class.
        /// </summary>
        internal InletMethod_CarrierNumberRamps(Location loc, int numberOfRamps) : this(loc) { this.Value = numberOfRamps; }
	}

	/// <summary>
	/// Rate of carrier ramp number ramp when flow is ramped. InletMethod_PressureRampRate computes
	/// the same ID from the same start, so each ramp's ID slot is read as a flow rate or a pressure
	/// rate depending on which class is built.
	/// </summary>
	[System.Serializable]
	internal class InletMethod_FlowRampRate : FlowRateParam
	{
		/// <summary>
		/// Distance between the IDs of consecutive ramps. Every ramp class in this region uses 8,
		/// so the rate, value and hold time of one ramp sit at the same offset from their own
		/// starting IDs.
		/// </summary>
		private const int Diff = 8;
		/// <summary>
		/// The ID is CarrierRampRate00 + ramp × 8, computed as int and cast back to ParamID: ramp 0
		/// gives CarrierRampRate00 itself and ramp 2 gives CarrierRampRate00 + 16. ramp is not
		/// checked here, so any index yields an ID that is cast regardless.
		/// </summary>
		internal InletMethod_FlowRampRate(Location loc, int ramp, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, (ParamID)((int)ParamID.InletMethod_CarrierRampRate00 + ramp * Diff), unit)
		{ }
	}

	/// <summary>
	/// Pressure counterpart of InletMethod_FlowRampRate with an identical ID formula; only the base
	/// type, and so the quantity and unit handling, differ.
	/// </summary>
	[System.Serializable]
	internal class InletMethod_PressureRampRate : PressureRateParam
	{
		private const int Diff = 8;
        internal InletMethod_PressureRampRate(Location loc, int ramp, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, (ParamID)((int)ParamID.InletMethod_CarrierRampRate00 + ramp * Diff), unit)
		{ }
	}

	/// <summary>
	/// Ramp target value, with IDs running from CarrierRampValue00 in steps of 8;
	/// InletMethod_PressureRampValue maps to the same IDs as a pressure.
	/// </summary>
	[System.Serializable]
	internal class InletMethod_FlowRampValue : FlowParam
	{
		private const int Diff = 8;
        internal InletMethod_FlowRampValue(Location loc, int ramp, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, (ParamID)((int)ParamID.InletMethod_CarrierRampValue00 + ramp * Diff), unit)
		{ }
	}

	[System.Serializable]
	internal class InletMethod_PressureRampValue : PressureParam
	{
		private const int Diff = 8;
		internal InletMethod_PressureRampValue(Location loc, int ramp, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, (ParamID)((int)ParamID.InletMethod_CarrierRampValue00 + ramp * Diff), unit)
		{ }
	}

	[System.Serializable]
	internal class InletMethod_CarrierRampHoldTime : TimeParam
	{
		private const int Diff = 8;
		/// <summary>
		/// Hold time of ramp number ramp sits at CarrierRampHoldTime00 + ramp × 8; for ramp 1 that
		/// is CarrierRampHoldTime00 + 8.
		/// </summary>
		internal InletMethod_CarrierRampHoldTime(Location loc, int ramp, PhysUnitEnum unit)
			: base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, (ParamID)((int)ParamID.InletMethod_CarrierRampHoldTime00 + ramp * Diff), unit)
		{ }
	}
    #endregion CCHR


    #region CTBackflush

    /// <summary>
    /// Backflush uses two switches: this one, and InletMethod_CTBackflushCustomDurationEnable,
    /// which sits beside the custom duration value.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_CTBackflushEnable : OnOffParam
    {
        internal InletMethod_CTBackflushEnable(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_CTBackflushEnable)
        { }
    }

    [System.Serializable]
    internal class InletMethod_CTBackflushStartTime : TimeParam
    {
        internal InletMethod_CTBackflushStartTime(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_CTBackflushStartTime, unit)
        { }
    }

    /// <summary>
    /// Custom duration is a TimeParam with a caller-chosen unit, held apart from its own on-off
    /// switch below.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_CTBackflushCustomDuration : TimeParam
    {
        internal InletMethod_CTBackflushCustomDuration(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_CTBackflushCustomDuration, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_CTBackflushCustomDurationEnable : OnOffParam
    {
        internal InletMethod_CTBackflushCustomDurationEnable(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_CTBackflushCustomDurationEnable)
        { }
    }

    #endregion

    #region PTV

    /// <summary>
    /// The PTV classes fall by name into inject, evap, transfer and clean sets. Each set mixes
    /// switches with pressure, temperature, rate, time and flow values under the same front and
    /// back groups.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PTV_PressureRampsOn : OnOffParam
    {
        internal InletMethod_PTV_PressureRampsOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_PressureRampsOn)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_InjectPressure : PressureParam
    {
        internal InletMethod_PTV_InjectPressure(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_InjectPressure, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_InjectTime : TimeParam
    {
        internal InletMethod_PTV_InjectTime(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_InjectTime, unit)
        { }
    }

    /// <summary>
    /// Vent flow belongs to the inject set by position, but unlike the inject pressure and time it
    /// is a FlowParam.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PTV_VentFlow : FlowParam
    {
        internal InletMethod_PTV_VentFlow(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_VentFlow, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_EvapOn : OnOffParam
    {
        internal InletMethod_PTV_EvapOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_EvapOn)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_EvapPressure : PressureParam
    {
        internal InletMethod_PTV_EvapPressure(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_EvapPressure, unit)
        { }
    }

    /// <summary>
    /// Rates use TemperatureRateParam, a separate base from TemperatureParam, so a rate and a
    /// temperature in the same set take their units independently.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PTV_EvapRate : TemperatureRateParam
    {
        internal InletMethod_PTV_EvapRate(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_EvapRate, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_EvapTemperature : TemperatureParam
    {
        internal InletMethod_PTV_EvapTemperature(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_EvapTemperature, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_EvapTime : TimeParam
    {
        internal InletMethod_PTV_EvapTime(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_EvapTime, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_EvapFlow : FlowParam
    {
        internal InletMethod_PTV_EvapFlow(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_EvapFlow, unit)
        { }
    }

    /// <summary>
    /// A switch inside the evap and inject settings, with no value class of its own in this file.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PTV_InjEvapBackflushEnable : OnOffParam
    {
        internal InletMethod_PTV_InjEvapBackflushEnable(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_InjEvapBackflushEnable)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_TransferPressure : PressureParam
    {
        internal InletMethod_PTV_TransferPressure(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_TransferPressure, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_TransferRate : TemperatureRateParam
    {
        internal InletMethod_PTV_TransferRate(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_TransferRate, unit)
        { }
    }

    /// <summary>
    /// Transfer temperature is the target for the transfer set; its rate, time and delay are
    /// separate parameters with their own units.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PTV_TransferTemperature : TemperatureParam
    {
        internal InletMethod_PTV_TransferTemperature(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_TransferTemperature, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_TransferTime : TimeParam
    {
        internal InletMethod_PTV_TransferTime(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_TransferTime, unit)
        { }
    }

    /// <summary>
    /// Maps to ParamID.InletMethod_PTV_TransferDelay and is a TimeParam, so the delay carries a
    /// time unit.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PTV_TransferTemperatureDelay : TimeParam
    {
        internal InletMethod_PTV_TransferTemperatureDelay(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_TransferDelay, unit)
        { }
    }

    [System.Serializable]
    internal class InletMethod_PTV_CleanOn : OnOffParam
    {
        internal InletMethod_PTV_CleanOn(Location loc)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_CleanOn)
        { }
    }

    /// <summary>
    /// As with the evap and transfer rates, the clean rate derives from TemperatureRateParam.
    /// </summary>
    [System.Serializable]
    internal class InletMethod_PTV_CleanRate : TemperatureRateParam
    {
        internal InletMethod_PTV_CleanRate(Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.InletMethod_Front, GroupID.InletMethod_Back, ParamID.InletMethod_PTV_CleanRate, unit)
        { }
    }
    #endregion
}
