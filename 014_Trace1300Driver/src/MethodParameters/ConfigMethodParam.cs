/*
 * Declares the typed configuration and column parameters for the driver. Each class binds a fixed
 * group and parameter identifier, and where needed a unit, a location or an entry count, to a
 * shared base parameter type. Together they cover oven limits, gas types, detector full scales,
 * identity text and signal modes. The static helper classes work out identifiers for indexed
 * items: aux heaters by module and line, aux carriers by module and line or column position, and
 * columns by column type, with a stride of 48 per position. The valve-type class translates
 * between an array of ValveType values and a byte array of eight stored codes.
 */
using System;
using static CmHelpers.UnitConversion;
using GcUtils;
using Trace1300.Driver.Utils;
using Trace1300Utils;
using Defines = GcUtils.Defines;


namespace Trace1300.Driver.MethodParameters
{
    #region ConfigOven
    /// <summary>
    /// Oven settings in this region take no location and are always addressed in the
    /// Config_MainFront group; the unit handed to each temperature or time constructor is passed
    /// straight through to the base type.
    /// </summary>
    [Serializable]
    internal class Config_OvenMaxTemperature : TemperatureParam
    {
        internal Config_OvenMaxTemperature(PhysUnitEnum unit) : base(GroupID.Config_MainFront, ParamID.Config_OvenMaxTemperature, unit) {}
    }

    [Serializable]
    internal class Config_OvenEquilibrationTime : TimeParam
    {
        internal Config_OvenEquilibrationTime(PhysUnitEnum unit) : base(GroupID.Config_MainFront, ParamID.Config_OvenEquilibrationTime, unit) { }
    }

    [Serializable]
    internal class Config_OvenPrepRunTimeout : TimeParam { internal Config_OvenPrepRunTimeout(PhysUnitEnum unit) : base(GroupID.Config_MainFront, ParamID.Config_OvenPrepRunTimeout, unit) { } }

    /// <summary>
    /// The second constructor assigns Value only after the base constructor has fixed the group and
    /// parameter identifiers; the parameterless one leaves Value as the base type initialises it.
    /// </summary>
    [Serializable]
    internal class Config_OvenAutoPrepRunEnable : OnOffParam
    {
        internal Config_OvenAutoPrepRunEnable() : base(GroupID.Config_MainFront, ParamID.Config_OvenAutoPrepRunEnable) {}
        internal Config_OvenAutoPrepRunEnable(Defines.OnOff state) : base(GroupID.Config_MainFront, ParamID.Config_OvenAutoPrepRunEnable) { Value = state; }
    }

    [Serializable]
    internal class Config_OvenAutoStartOvenEnable : OnOffParam
    {
        /// <summary>
        /// The identifier used here is ParamID.Config_OvenAutoStart, which does not follow the
        /// class name, so a search by identifier must use that name.
        /// </summary>
        internal Config_OvenAutoStartOvenEnable() : base(GroupID.Config_MainFront, ParamID.Config_OvenAutoStart) {}
        internal Config_OvenAutoStartOvenEnable(Defines.OnOff onOffState) : base(GroupID.Config_MainFront, ParamID.Config_OvenAutoStart) { Value = onOffState; }
    }

    [Serializable]
    internal class Config_OvenReadyDelay : TimeParam { internal Config_OvenReadyDelay(PhysUnitEnum unit) : base(GroupID.Config_MainFront, ParamID.Config_OvenReadyDelay, unit) { } }

    /// <summary>
    /// The cryogenics gas type takes neither a unit nor a location, unlike the threshold and
    /// timeout settings below it.
    /// </summary>
    [Serializable]
    internal class Config_OvenCryogenicsGasType : CryogenicsTypeParam
    {
        internal Config_OvenCryogenicsGasType() : base(GroupID.Config_MainFront, ParamID.Config_OvenCryogenicsGasType) {}
    }

    [Serializable]
    internal class Config_OvenCryogenicsEnable : OnOffParam { internal Config_OvenCryogenicsEnable() : base(GroupID.Config_MainFront, ParamID.Config_OvenCryogenicsEnable) { } }

    [Serializable]
    internal class Config_OvenCryogenicsThreshold : TemperatureParam { internal Config_OvenCryogenicsThreshold(PhysUnitEnum unit) : base(GroupID.Config_MainFront, ParamID.Config_OvenCryogenicsThreshold, unit) { } }

    [Serializable]
    internal class Config_OvenCryoTimeout : TimeParam { internal Config_OvenCryoTimeout(PhysUnitEnum unit) : base(GroupID.Config_MainFront, ParamID.Config_OvenCryogenicsTimeout, unit) { } }
    #endregion

    #region ConfigInjFrontBack
    /// <summary>
    /// From here on, settings that exist per location take a Defines.Location and give the base
    /// type both the Config_MainFront and the Config_Back group identifiers together with that
    /// location; the detector regions below follow the same pattern.
    /// </summary>
    [Serializable]
    internal class Config_CarrierGasType : CarrierGasTypeParam
    {
        /// <summary>
        /// The trailing 0 is passed to CarrierGasTypeParam unchanged; Config_AuxCarrierGasType
        /// further down passes the same value.
        /// </summary>
        internal Config_CarrierGasType(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_CarrierGasType, 0) { }
    }

    [Serializable]
    internal class Config_InjPressureRateAbsMax : PressureRateParam
    {
        internal Config_InjPressureRateAbsMax(Defines.Location loc, PhysUnitEnum unit)
            : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_InjPressureRateAbsMax, unit) { }
    }

    [Serializable]
    internal class Config_PTVCryogenicsGasType : CryogenicsTypeParam
    {
        internal Config_PTVCryogenicsGasType(Defines.Location loc)
            : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_PTVCryogenicsGasType) {}
    }

    [Serializable]
    internal class Config_PTVCryogenicsEnable : OnOffParam { internal Config_PTVCryogenicsEnable(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_PTVCryogenicsEnable) { } }

    /// <summary>
    /// The type argument Defines.CryoCoolStage fixes which values this setting can hold; the
    /// constructor body adds nothing beyond the base call.
    /// </summary>
    [Serializable]
    internal class Config_PTVCryogenicsCoolStage: EnumerationParam<Defines.CryoCoolStage>
    {
        internal Config_PTVCryogenicsCoolStage(Defines.Location loc)
            :base(loc,GroupID.Config_MainFront,GroupID.Config_Back,ParamID.Config_PTVCryogenicsCoolStage)
        {
                
        }
    }

    [Serializable]
    internal class Config_PTVCryogenicsThreshold : TemperatureParam{ internal Config_PTVCryogenicsThreshold(Defines.Location loc, PhysUnitEnum unit) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_PTVCryogenicsThreshold, unit) { } }

    [Serializable]
    internal class Config_PTVCryogenicsTimeout : TimeParam { internal Config_PTVCryogenicsTimeout(Defines.Location loc, PhysUnitEnum unit) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_PTVCryogenicsTimeout, unit) { } }
    #endregion

    #region ConfigDetectFIDTCD
    [Serializable]
    internal class Config_MakeupGasType: MakeupGasTypeParam
    {
        internal Config_MakeupGasType(Defines.Location loc): base(
            loc,
            GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_MakeupGasType)
        {
        }
    }

    [Serializable]
    internal class Config_AuxMakeupGasType : MakeupGasTypeParam
    {
        internal Config_AuxMakeupGasType(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxMakeupGasType) {}
    }

    /// <summary>
    /// The main and aux TCD carrier source settings share the TCDCarrierSource enumeration and
    /// differ only in their parameter identifier.
    /// </summary>
    [Serializable]
    internal class Config_TCDCarrierSource : EnumerationParam<TCDCarrierSource>
    {
        internal Config_TCDCarrierSource(Defines.Location loc)
            : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_TCDCarrierSource) {}
    }

    [Serializable]
    internal class Config_AuxTCDCarrierSource : EnumerationParam<TCDCarrierSource>
    {
        internal Config_AuxTCDCarrierSource(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxTCDCarrierSource) {}
    }
    #endregion

    #region ConfigDetectGDI
    /// <summary>
    /// Each GDI gas slot has a gas type and a flow full scale. The full scales are always created
    /// in ml_min and the maximum temperatures in Celsius, whatever units the caller uses elsewhere,
    /// so values must be converted before they are stored.
    /// </summary>
    [Serializable]
    internal class Config_GDIGas1GasType : GdiGasTypeParam
    {
        internal Config_GDIGas1GasType(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_GDIGas1GasType) { }
    }

    [Serializable]
    internal class Config_GDIGas1FullScale : FlowParam { internal Config_GDIGas1FullScale(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.GDI_G1_FULL_SCALE, PhysUnitEnum.ml_min) { } }

    [Serializable]
    internal class Config_GDIGas2GasType : GdiGasTypeParam
    {
        internal Config_GDIGas2GasType(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_GDIGas2GasType) { }
    }

    [Serializable]
    internal class Config_GDIGas2FullScale : FlowParam { internal Config_GDIGas2FullScale(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.GDI_G2_FULL_SCALE, PhysUnitEnum.ml_min) { } }

    [Serializable]
    internal class Config_GDIGas3GasType : GdiGasTypeParam
    {
        internal Config_GDIGas3GasType(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_GDIGas3GasType) { }
    }

    [Serializable]
    internal class Config_GDIGas3FullScale : FlowParam { internal Config_GDIGas3FullScale(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.GDI_G3_FULL_SCALE, PhysUnitEnum.ml_min) { } }

    /// <summary>
    /// The ADC full scale takes no unit argument, in contrast to the flow and temperature entries
    /// around it.
    /// </summary>
    [Serializable]
    internal class Config_GDIAdcFullScale : AdcFullScaleParam { internal Config_GDIAdcFullScale(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_GDIAdcFullScale) { } }

    [Serializable]
    internal class Config_GDIMaxTemp : TemperatureParam { internal Config_GDIMaxTemp(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_GDIMaxTemp, PhysUnitEnum.Celsius) { } }

    /// <summary>
    /// The aux GDI set mirrors the main GDI set slot for slot, using its own parameter identifiers
    /// but the same base types and fixed units.
    /// </summary>
    [Serializable]
    internal class Config_AuxGDIGas1GasType : GdiGasTypeParam
    {
        internal Config_AuxGDIGas1GasType(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxGDIGas1GasType) { }
    }

    [Serializable]
    internal class Config_AuxGDIGas1FullScale : FlowParam { internal Config_AuxGDIGas1FullScale(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxGDIGas1FullScale, PhysUnitEnum.ml_min) { } }

    [Serializable]
    internal class Config_AuxGDIGas2GasType : GdiGasTypeParam
    {
        internal Config_AuxGDIGas2GasType(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxGDIGas2GasType) { }
    }

    [Serializable]
    internal class Config_AuxGDIGas2FullScale : FlowParam { internal Config_AuxGDIGas2FullScale(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxGDIGas2FullScale, PhysUnitEnum.ml_min) { } }

    [Serializable]
    internal class Config_AuxGDIGas3GasType : GdiGasTypeParam
    {
        internal Config_AuxGDIGas3GasType(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxGDIGas3GasType) { }
    }

    [Serializable]
    internal class Config_AuxGDIGas3FullScale : FlowParam { internal Config_AuxGDIGas3FullScale(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxGDIGas3FullScale, PhysUnitEnum.ml_min) { } }

    [Serializable]
    internal class Config_AuxGDIAdcFullScale : AdcFullScaleParam { internal Config_AuxGDIAdcFullScale(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxGDIAdcFullScale) { } }

    [Serializable]
    internal class Config_AuxGDIMaxTemp : TemperatureParam { internal Config_AuxGDIMaxTemp(Defines.Location loc) : base(loc, GroupID.Config_MainFront, GroupID.Config_Back, ParamID.Config_AuxGDIMaxTemp, PhysUnitEnum.Celsius) { } }
    #endregion

    #region ConfigSystem
    /// <summary>
    /// This setting carries no unit itself; its value is the pressure unit selection.
    /// </summary>
    [Serializable]
    internal class Config_PressureUnits : PressureUnitsParam
    {
        internal Config_PressureUnits()
            : base(GroupID.Config_MainFront, ParamID.Config_PressureUnits) { }
    }

    /// <summary>
    /// PhysUnitEnum.None marks this integer as having no physical unit; unlike most neighbours,
    /// this constructor is public.
    /// </summary>
    [Serializable]
    internal class Config_HardwareConfig: IntegerParam
    {
        public Config_HardwareConfig()
            : base(
            GroupID.Config_MainFront, ParamID.Config_HardwareConfig, 4, PhysUnitEnum.None)
        {
        }
    }

    /// <summary>
    /// The 10 goes to ByteArrayParam in the same argument position where Config_ValveOvenValveTypes
    /// passes its entry count.
    /// </summary>
    [Serializable]
    internal class Config_HardwareConfig_ENL : ByteArrayParam
    {
        internal Config_HardwareConfig_ENL()
            : base(
            GroupID.Config_MainFront, ParamID.Config_HardwareConfigEnl, 10)
        {
        }
    }

    /// <summary>
    /// The three serial number settings share SerialNumberParam and differ only in their parameter
    /// identifier.
    /// </summary>
    [Serializable]
    internal class Config_MainUnitSerialNumber : SerialNumberParam
    {
        internal Config_MainUnitSerialNumber()
            : base(GroupID.Config_MainFront, ParamID.Config_MainUnitSerialNumber) {}
    }

    /// <summary>
    /// The manufacture date is held through DateTextParam, as text rather than as a numeric date.
    /// </summary>
    [Serializable]
    internal class Config_ManufactureDate : DateTextParam
    {
        internal Config_ManufactureDate()
            : base(GroupID.Config_MainFront, ParamID.Config_ManufactureDate) { }
    }

    [Serializable]
    internal class Config_ElectronicsSerialNumber : SerialNumberParam
    {
        internal Config_ElectronicsSerialNumber()
            : base(GroupID.Config_MainFront, ParamID.Config_ElectronicsSerialNumber) { }
    }
    
    [Serializable]
    internal class Config_HMISerialNumber : SerialNumberParam
    {
        internal Config_HMISerialNumber()
            : base(GroupID.Config_MainFront, ParamID.Config_HMISerialNumber) { }
    }
    #endregion

    #region ConfigMethod
    /// <summary>
    /// Remote start, end run and start run use the edge-signal base, while inhibit ready, GC ready
    /// out and prep run out use the level-signal base.
    /// </summary>
    [Serializable]
    internal class Config_RemoteStartSignal : EdgeSignalParam
    {
        internal Config_RemoteStartSignal()
            : base(GroupID.Config_MainFront, ParamID.Config_RemoteStartSignal) { }
    }

    [Serializable]
    internal class Config_InhibitReadySignal : LevelSignalParam
    {
        internal Config_InhibitReadySignal()
            : base(GroupID.Config_MainFront, ParamID.Config_InhibitReadySignal) { }
    }

    [Serializable]
    internal class Config_EndRunSignal : EdgeSignalParam
    {
        internal Config_EndRunSignal() : base(GroupID.Config_MainFront, ParamID.Config_EndRunSignal) { }
    }

    [Serializable]
    internal class Config_StartRunSignal : EdgeSignalParam
    {
        internal Config_StartRunSignal() : base(GroupID.Config_MainFront, ParamID.Config_StartRunSignal) { }
    }

    [Serializable]
    internal class Config_GCReadyOutSignal : LevelSignalParam
    {
        internal Config_GCReadyOutSignal() : base(GroupID.Config_MainFront, ParamID.Config_GCReadyOutSignal) { }
    }

    [Serializable]
    internal class Config_PrepRunOutSignal : LevelSignalParam
    {
        internal Config_PrepRunOutSignal() : base(GroupID.Config_MainFront, ParamID.Config_PrepRunOutSignal) { }
    }
    #endregion
    
    #region Helpers

    #region Config_AuxHeaterType
    /// <summary>
    /// This is used to get/set the Auxilliary Heater Types.
    /// </summary>
    [Serializable]
    internal class Config_AuxHeaterType : EnumerationParam<AuxHeater>
    {
        /// <summary>
        /// The parameter identifier is resolved from module and line inside the base call, which is
        /// why GetParamID has to be static.
        /// </summary>
        public Config_AuxHeaterType(int module, int line)
            : base(
            GroupID.Config_MainFront,
            GetParamID(module, line))
        {
        }

        /// <summary>
        /// Chains to the two-argument constructor, so the identifiers are set before Value is
        /// assigned.
        /// </summary>
        public Config_AuxHeaterType(int module, int line, AuxHeater value)
            : this(module, line)
        {
            Value = value;
        }

        private static ParamID GetParamID(int module, int line)
        {
            if (0 == module)
            {
                return (ParamID)((int)ParamID.Config_AuxHeater1 + line);
            }
            else
            {
                return (ParamID)((int)ParamID.Config_AuxHeater2 + line);
            }
        }
    }
    #endregion

    #region Config_AuxCarrier
    /// <summary>
    /// Static helpers used by the aux carrier classes below to turn a module number and a line or
    /// column position into group and parameter identifiers.
    /// </summary>
    internal static class Config_AuxCarrier
    {
        /// <summary>
        /// Any module other than 0, including negative values, maps to Config_Back.
        /// </summary>
        public static GroupID GetGroupID(int module)
        {
            if (0 == module)
                return GroupID.Config_MainFront;
            else
                return GroupID.Config_Back;
        }

        public static ParamID GetParamID(int line, ParamID baseParamID)
        {
            // Aux1 is line 0 and it's corresponding bits are + 0
            // Aux2 is line 1 and it's corresponding bits are + 4
            return (ParamID)((byte)baseParamID + (byte) (line*4));
        }

        /// <summary>
        /// The A, B and C positions of either aux module map to the first, second and third column
        /// position identifiers; any other column type, such as Front or Back, falls back to
        /// position 1. The module is told apart by the group from GetGroupID, not by this
        /// identifier.
        /// </summary>
        public static ParamID GetParamID(ColumnType colType, ParamID baseParamID)
        {
            switch (colType)
            {
                case ColumnType.Aux1A:
                case ColumnType.Aux2A:
                    return ParamID.Config_AuxCarrierColumnPos1;
                case ColumnType.Aux1B:
                case ColumnType.Aux2B:
                    return ParamID.Config_AuxCarrierColumnPos2;
                case ColumnType.Aux1C:
                case ColumnType.Aux2C:
                    return ParamID.Config_AuxCarrierColumnPos3;
                default:
                    return ParamID.Config_AuxCarrierColumnPos1;
            }
        }
    }
    #endregion
    
    #region Config_AuxCarrierGasType
    [Serializable]
    internal class Config_AuxCarrierGasType : CarrierGasTypeParam
    {
        public Config_AuxCarrierGasType(int module, int line)
            : base(
            Config_AuxCarrier.GetGroupID(module),
            Config_AuxCarrier.GetParamID(line, ParamID.Config_AuxCarrierGasType1), 0)
        {
        }

        /// <summary>
        /// Chains to the two-argument constructor so the identifiers exist before Value is set.
        /// </summary>
        public Config_AuxCarrierGasType(int module, int line, Defines.GasType value)
            : this(module, line)
        {
            Value = value;
        }
    }

    /// <summary>
    /// The group is taken from module alone, so Aux2A with module 0 is addressed in
    /// Config_MainFront; only the A, B or C letter of colType affects the identifier.
    /// </summary>
    [Serializable]
    internal class Config_AuxCarrierColumnPos : EnumerationParam<ColumnLocation>
    {
        public Config_AuxCarrierColumnPos(int module, ColumnType colType)
            : base(
            Config_AuxCarrier.GetGroupID(module),
            Config_AuxCarrier.GetParamID(colType, ParamID.Config_AuxCarrierColumnPos1))
        {
        }

        public Config_AuxCarrierColumnPos(int module, ColumnType colType, ColumnLocation value)
            : this(module, colType)
        {
            // Value is set after the chained constructor has fixed the group and identifier.
            Value = value;
        }
    }
    #endregion
    #endregion

    #region Columns
    /// <summary>
    /// Maps a column type to its column group and shifts a per-position parameter identifier, so
    /// that one base identifier can address the front, back and every aux column position.
    /// </summary>
    internal static class ColumnParam
    {
        /// <summary>
        /// Both Aux1 positions share AuxCarrierColumn_1 and both Aux2 positions share
        /// AuxCarrierColumn_2; any unlisted type falls back to Column_Front.
        /// </summary>
        public static GroupID GetGroupID(ColumnType colType)
        {
            GroupID returnVal;
            switch(colType)
            {
                case ColumnType.Front:
                    returnVal = GroupID.Column_Front;
                    break;
                case ColumnType.Back:
                    returnVal = GroupID.Column_Back;
                    break;
                case ColumnType.Aux1A:
                case ColumnType.Aux1B:
                case ColumnType.Aux1C:
                    returnVal = GroupID.AuxCarrierColumn_1;
                    break;
                case ColumnType.Aux2A:
                case ColumnType.Aux2B:
                case ColumnType.Aux2C:
                    returnVal = GroupID.AuxCarrierColumn_2;
                    break;
                default:
                    returnVal = GroupID.Column_Front;
                    break;
            }
            return returnVal;
        }

        /// <summary>
        /// Front, Back and unknown types keep baseParamID unchanged, while A, B and C add 0, 48 and
        /// 96. For example, Aux2C with Column_NominalID gives Column_NominalID + 96.
        /// </summary>
        public static ParamID GetParamID(ColumnType colType, ParamID baseParamID)
        {
            int offset;
            switch (colType)
            {
                case ColumnType.Front:
                case ColumnType.Back:
                    offset = -1;
                    break;
                case ColumnType.Aux1A:
                case ColumnType.Aux2A:
                    offset = 0;
                    break;
                case ColumnType.Aux1B:
                case ColumnType.Aux2B:
                    offset = 1;
                    break;
                case ColumnType.Aux1C:
                case ColumnType.Aux2C:
                    offset = 2;
                    break;
                default:
                    offset = -1;
                    break;
            }

            // A negative offset marks "leave unchanged" and is never subtracted; the byte cast
            // keeps only the low eight bits of the base before the offset is added.
            if(offset >= 0)
            {
                baseParamID = (ParamID) ((byte) baseParamID + offset*48);
            }

            return baseParamID;
        }
    }
    #endregion

    #region Column_NominalID
    /// <summary>
    /// Identifiers come from ColumnParam, so the front column uses Column_Front with
    /// Column_NominalID, and Aux1B uses AuxCarrierColumn_1 with Column_NominalID + 48; the 2 and 6
    /// are passed to LengthParam unchanged.
    /// </summary>
    [Serializable]
    internal class Column_NominalID : LengthParam
    {
        public Column_NominalID(ColumnType colType, PhysUnitEnum unit)
            : base(
                ColumnParam.GetGroupID(colType),
                ColumnParam.GetParamID(colType, ParamID.Column_NominalID), 2, 6,
                unit)
        {
        }

        /// <summary>
        /// Chains to the two-argument constructor, then stores the value.
        /// </summary>
        public Column_NominalID(ColumnType colType, PhysUnitEnum unit, double value) : this(colType, unit)
        {
            Value = value;
        }
    }
    #endregion

    #region Config_ValveOvenValveTypes
    /// <summary>
    /// Stores one byte per valve in InnerValue, and the private GCValveType enum defines which byte
    /// stands for which valve kind.
    /// </summary>
    [Serializable]
    internal class Config_ValveOvenValveTypes : ByteArrayParam
    {
        /// <summary>
        /// NumberOfValves sets both the entry count given to the base type and the loop bounds used
        /// for reading and writing, so all of these must change together.
        /// </summary>
        const int NumberOfValves = 8;
        enum GCValveType {None = 0, Sampling = 1, Switching= 2};

        public Config_ValveOvenValveTypes() :
            base(GroupID.Config_MainFront, ParamID.Config_ValveOvenValveTypes, 
            NumberOfValves) { }

        /// <summary>
        /// Copies at most NumberOfValves entries. A shorter array leaves the remaining bytes as the
        /// base type created them, extra entries are ignored, and a null array throws
        /// NullReferenceException when Length is read.
        /// </summary>
        public Config_ValveOvenValveTypes(ValveType[] valveTypes) : this()
        {
            for (int i = 0; i < NumberOfValves; ++i)
            {
                if (i < valveTypes.Length)
                {
                    // The ValveType argument selects the overload returning GCValveType, whose
                    // value is then narrowed to the stored byte.
                    InnerValue[i] = (byte) ConvertValveType(valveTypes[i]);
                }
            }
        }

        /// <summary>
        /// Always returns NumberOfValves entries, decoding each stored byte in order.
        /// </summary>
        public ValveType[] GetValveTypes()
        {
            ValveType[] valveTypes = new ValveType[NumberOfValves];
            for (int i = 0; i < NumberOfValves; ++i)
            {
                // Casting the byte to GCValveType selects the decoding overload; the cast accepts
                // any byte value, including ones outside the enum.
                valveTypes[i] = ConvertValveType((GCValveType) InnerValue[i]);
            }
            return valveTypes;
        }

        /// <summary>
        /// Both None and any unknown code read back as SwitchingValve, so a valve stored as None is
        /// reported as a switching valve.
        /// </summary>
        private ValveType ConvertValveType(GCValveType gcType)
        {
            ValveType returnVal;
            switch(gcType)
            {
                case GCValveType.None:
                case GCValveType.Switching:
                    returnVal = ValveType.SwitchingValve;
                    break;
                case GCValveType.Sampling:
                    returnVal = ValveType.SamplingValve;
                    break;
                default:
                    returnVal = ValveType.SwitchingValve;
                    break;
            }
            return returnVal;
        }

        /// <summary>
        /// Any ValveType other than switching or sampling is stored as None, which reads back as
        /// SwitchingValve, so that write-then-read round trip does not return the original type.
        /// </summary>
        private GCValveType ConvertValveType(ValveType valveType)
        {
            GCValveType returnVal;
            switch(valveType)
            {
                case ValveType.SwitchingValve:
                    returnVal = GCValveType.Switching;
                    break;
                case ValveType.SamplingValve:
                    returnVal = GCValveType.Sampling;
                    break;
                default:
                    returnVal = GCValveType.None;
                    break;
            }
            return returnVal;
        }
    }
    #endregion
}
