/*
 * Declares the serializable parameters of the main group, built without a location because each
 * one takes only GroupID.Main and its own ParamID. Most wrap an IntegerParam with a fixed length
 * of 1 or 2 and no unit, and several add decoding on top of the raw integer or byte array.
 * Main_CoolDownZones and its two-wide subclass Main_CoolDownZonesEnl treat a zone as selected when
 * its bit is clear, so Clear fills every bit with one. Main_RampPosition splits one value into
 * flag bits and a ramp number, and Main_DetectorStatus indexes a byte array by detector location.
 */
using System;
using Trace1300.Driver.Utils;
using static CmHelpers.UnitConversion;

namespace Trace1300.Driver.MethodParameters
{
    #region Bus Addresses

    [Serializable]
    internal class Main_TelnetPort : IntegerParam
    {
        internal Main_TelnetPort()
            : base(GroupID.Main, ParamID.Main_TelnetPort, 2, PhysUnitEnum.None)
        { }
    }

    [Serializable]
    internal class Main_BootloaderPort : IntegerParam
    {
        internal Main_BootloaderPort()
            : base(GroupID.Main, ParamID.Main_BootloaderPort, 2, PhysUnitEnum.None)
        { }
    }

    /// <summary>
    /// Main_AlarmCode uses length 1 and Main_AlarmCodeEnl length 2 under its own ID, the same
    /// one-versus-two pairing as Main_CoolDownZones and Main_CoolDownZonesEnl.
    /// </summary>
    [Serializable]
    internal class Main_AlarmCode : IntegerParam
    {
	    internal Main_AlarmCode()
            : base(GroupID.Main, ParamID.Main_AlarmCode, 1, PhysUnitEnum.None)
        { }

    }

    [Serializable]
    internal class Main_AlarmCodeEnl : IntegerParam
    {
	    internal Main_AlarmCodeEnl()
            : base(GroupID.Main, ParamID.Main_AlarmCodeEnl, 2, PhysUnitEnum.None)
        { }

    }

    [Serializable]
    internal class Main_HMIFirmwareVersion : FirmwareVersionParam
    {
	    internal Main_HMIFirmwareVersion()
            : base(GroupID.Main, ParamID.Main_HMISoftwareVersion)
        { }

    }

    #endregion Bus Addresses

    #region Ints

    [Serializable]
    internal class Main_ElapsedTime : TimeParam
    {
	    /// <summary>
	    /// The time parameters take their unit from the caller, unlike the integer parameters
	    /// above, which fix PhysUnitEnum.None.
	    /// </summary>
	    internal Main_ElapsedTime(PhysUnitEnum unit)
            : base(GroupID.Main, ParamID.Main_ElapsedTime, unit)
        { }

    }

    [Serializable]
    internal class Main_RemainingTime : TimeParam
    {
	    internal Main_RemainingTime(PhysUnitEnum unit)
            : base(GroupID.Main, ParamID.Main_RemainingTime, unit)
        { }

    }

    #endregion Ints

    #region Enums

    [Serializable]
    internal class Main_AcqFlags : EnumerationParam<AcquisitionFlags>
    {
        /// <summary>
        /// No length or unit is passed; the generic argument supplies AcquisitionFlags as the value
        /// type.
        /// </summary>
        internal Main_AcqFlags()
            : base(GroupID.Main, ParamID.Main_AcqFlags)
        { }

    }

    [Serializable]
    internal class Main_GCSubStatus : IntegerParam
    {
        internal Main_GCSubStatus()
            : base(GroupID.Main, ParamID.Main_SubStatus, 2, PhysUnitEnum.None)
        { }
    }

    [Serializable]
    internal class Main_CoolDownZones : IntegerParam
    {
        /// <summary>
        /// Clear runs before any bit is set, so a new instance starts with all eight bits at one
        /// and reads false for every zone.
        /// </summary>
        internal Main_CoolDownZones()
            : base(GroupID.Main, ParamID.Main_SetMaintZones, 1, PhysUnitEnum.None)
        {
            Clear();
        }

        /// <summary>
        /// Lets a subclass use a different ID and length. Clear is virtual, so this call already
        /// runs the subclass override, for example filling 0xFFFF for Main_CoolDownZonesEnl.
        /// </summary>
        protected Main_CoolDownZones(ParamID id, byte length)
            : base(GroupID.Main, id, length, PhysUnitEnum.None)
        {
            Clear();
        }

        /// <summary>
        /// Selection is inverted: the getter reports true when bit 0 is clear, and the setter
        /// passes the negated value. With Value 0xFE, CoolInletFront reads true while bits 1 to 6
        /// read false.
        /// </summary>
        public bool CoolInletFront
        {
            set { SetClearBit(0, !value); }
            get { return IsBitClear(0); }
        }

        public bool CoolInletBack
        {
            set { SetClearBit(1, !value); }
            get { return IsBitClear(1); }
        }

        public bool CoolDetectorFront
        {
            set { SetClearBit(2, !value); }
            get { return IsBitClear(2); }
        }

        public bool CoolDetectorBack
        {
            set { SetClearBit(3, !value); }
            get { return IsBitClear(3); }
        }

        public bool CoolMassSpec
        {
            set { SetClearBit(4, !value); }
            get { return IsBitClear(4); }
        }

        public bool CoolAuxControlXferLine1
        {
            set { SetClearBit(5, !value); }
            get { return IsBitClear(5); }
        }

        public bool CoolAuxControlXferLine2
        {
            set { SetClearBit(6, !value); }
            get { return IsBitClear(6); }
        }

        /// <summary>
        /// Write-only and virtual because the subclass moves the start bit from 7 to 15 and gives
        /// bit 7 to CoolAuxDetectorRight.
        /// </summary>
        public virtual bool Start
        {
            set {SetClearBit(7, !value); }
        }

        /// <summary>
        /// All ones within the length-1 value, so under the same inverted rule every zone and Start
        /// read as unselected.
        /// </summary>
        public override void Clear()
        {
            Value = 0xFF;
        }
    }

    [Serializable]
    internal class Main_CoolDownZonesEnl: Main_CoolDownZones
    {
        internal Main_CoolDownZonesEnl()
            : base(ParamID.Main_SetMaintZonesEnl, 2)
        {
            // Repeats the Clear already run through the virtual call in the base constructor; the
            // result is the same 0xFFFF.
            Clear();
        }

        /// <summary>
        /// Bits 7 to 10 follow the same clear-means-selected rule as the base properties.
        /// </summary>
        public bool CoolAuxDetectorRight
        {
            set { SetClearBit(7, !value); }
            get { return IsBitClear(7); }
        }

        public bool CoolAuxDetectorLeft
        {
            set { SetClearBit(8, !value); }
            get { return IsBitClear(8); }
        }

        public bool CoolValveOvenXLineA
        {
            set { SetClearBit(9, !value); }
            get { return IsBitClear(9); }
        }

        public bool CoolValveOvenXLineB
        {
            set { SetClearBit(10, !value); }
            get { return IsBitClear(10); }
        }

        public override bool Start
        {
            set {SetClearBit(15, !value); }
        }

        /// <summary>
        /// Sixteen ones for the length-2 value; filling 0xFF here would leave bits 8 to 10 clear,
        /// and those zones would read as selected.
        /// </summary>
        public override void Clear()
        {
            Value = 0xFFFF;
        }
    }

    [Serializable]
    internal class Main_RampPosition : IntegerParam
    {
        internal Main_RampPosition()
            : base(GroupID.Main, ParamID.Main_RAMP_POSITION, 1, PhysUnitEnum.None)
        { }

		/// <summary>
		/// Flags sit in the top three bits and the ramp number in the low four. For Value 0x43 only
		/// IsRampRunning is true and RampNumber is 3; no property reads bit 4.
		/// </summary>
		public bool IsInitialTemperature
		{
			get { return this.IsBitSet(7); }
		}

		public bool IsRampRunning
        {
            get { return this.IsBitSet(6); }
        }

        public bool IsIsoThermRunning
        {
            get { return this.IsBitSet(5); }
        }
        
        public int RampNumber
        {
            get { return this.Value & 0x0F; }
        }
    }


    [Serializable]
    internal class Main_DetectorStatus : ByteArrayParam
    {
        public Main_DetectorStatus()
            : base(GroupID.Main, ParamID.Main_Detector_Status, 4)
        { }

        /// <summary>
        /// Gets the detector state for the given location.
        /// </summary>
        /// <param name="loc">Detector location.</param>
        /// <returns>Detector state or <see cref="DetectorState.Unknown"/> if the given location is not supported.</returns>
        public DetectorState GetDetectorState(GcUtils.Defines.Location loc)
        {
            // Only the four detector positions pass this guard, so the switch below always assigns
            // i.
            if (loc != GcUtils.Defines.Location.Front &&
                loc != GcUtils.Defines.Location.Back &&
                loc != GcUtils.Defines.Location.AuxRight &&
                loc != GcUtils.Defines.Location.AuxLeft)
            {
                return DetectorState.Unknown;
            }
            int i = -1;

            switch (loc)
            {
                case GcUtils.Defines.Location.AuxLeft:
                    i = 3;
                    break;
                case GcUtils.Defines.Location.AuxRight:
                    i = 2;
                    break;
                case GcUtils.Defines.Location.Back:
                    i = 1;
                    break;
                case GcUtils.Defines.Location.Front:
                    i = 0;
                    break;
            }
            // Guards both a missing value and a short array: if Value holds 2 bytes, AuxRight maps
            // to index 2 and returns Unknown. Otherwise the byte is cast to DetectorState as it
            // stands.
            if (!HasValue || i >= Value.Length) return DetectorState.Unknown;
            return (DetectorState)Value[i];
        }
    }

    [Serializable]
    internal class Main_RebootGc : IntegerParam
    {
        internal Main_RebootGc()
            : base(GroupID.Main, ParamID.Main_GcReboot, 1, PhysUnitEnum.None)
        {
            // The constructor stores a fixed value in InnerValue rather than assigning through
            // Value, so every instance carries it from creation.
            this.InnerValue = 85;
        }
    }
    #endregion
}
