using System;
using GcUtils.Defines;
using Trace1300.Driver.Utils;
using static CmHelpers.UnitConversion;
using CmHelpers;

namespace Trace1300.Driver.MethodParameters
{
    #region TCI Module Parameters


    //--------------------------------------------------------------------------------
    // Description PTV Clean Temperature
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_PTV_CleanTemperature : TemperatureParam
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_PTV_CleanTemperature"/> class.</summary>
        internal InletMethod_PTV_CleanTemperature(Location loc, PhysUnitEnum unit)
            : base(loc, (GroupID)0x80, (GroupID)0x81, (ParamID)0x82, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Description PTV Clean Time
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_PTV_CleanTime : TimeParam
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_PTV_CleanTime"/> class.</summary>
        internal InletMethod_PTV_CleanTime(Location loc, PhysUnitEnum unit)
            : base(loc, (GroupID)0x80, (GroupID)0x81, (ParamID)0x83, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Description PTV Clean Flow
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_PTV_CleanFlow : FlowParam
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_PTV_CleanFlow"/> class.</summary>
        internal InletMethod_PTV_CleanFlow(Location loc, PhysUnitEnum unit)
            : base(loc, (GroupID)0x80, (GroupID)0x81, (ParamID)0x84, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Description PTV Clean Backflush Enable
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_PTV_CleanBackflushEnable : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_PTV_CleanBackflushEnable"/> class.</summary>
        internal InletMethod_PTV_CleanBackflushEnable(Location loc)
            : base(loc, (GroupID)0x80, (GroupID)0x81, ParamID.InletMethod_PTV_CleanBackflushEnable)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Description PTV Post Cycle Temperature Mode
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_PTV_PostCycleTemperatureMode : EnumerationParam<PostCycleTemperatureMode>
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_PTV_PostCycleTemperatureMode"/> class.</summary>
        internal InletMethod_PTV_PostCycleTemperatureMode(Location loc)
            : base(loc, (GroupID)0x80, (GroupID)0x81, ParamID.InletMethod_PTV_PostCycleTemperatureMode)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Description SSL He Conserve Mode Enable
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_SSL_HeConserveModeEnable : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_SSL_HeConserveModeEnable"/> class.</summary>
        internal InletMethod_SSL_HeConserveModeEnable(Location loc)
            : base(loc, (GroupID)0x80, (GroupID)0x81, ParamID.InletMethod_SSL_HeConserveModeEnable)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Description SSL He Conserve He Delay
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_SSL_HeConserveHeDelay : TimeParam
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_SSL_HeConserveHeDelay"/> class.</summary>
        internal InletMethod_SSL_HeConserveHeDelay(Location loc, PhysUnitEnum unit)
            : base(loc, (GroupID)0x80, (GroupID)0x81, (ParamID)0x99, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Description SSL He Conserve GSV Start Time
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_SSL_GSVStartTime : TimeParam
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_SSL_GSVStartTime"/> class.</summary>
        internal InletMethod_SSL_GSVStartTime(Location loc, PhysUnitEnum unit)
            : base(loc, (GroupID)0x80, (GroupID)0x81, (ParamID)0x9A, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Description SSL He Conserve GSV Duration Time
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class InletMethod_SSL_GSVDurationTime : TimeParam
    {
        /// <summary>Initializes a new instance of the <see cref="InletMethod_SSL_GSVDurationTime"/> class.</summary>
        internal InletMethod_SSL_GSVDurationTime(Location loc, PhysUnitEnum unit)
            : base(loc, (GroupID)0x80, (GroupID)0x81, (ParamID)0x9B, unit)
        {
        }
    }

    #endregion

    #region Detector Module Parameters

    //--------------------------------------------------------------------------------
    // Temperature on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_TemperatureOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_TemperatureOn"/> class.</summary>
        internal DetMethod_TemperatureOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_TemperatureOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Temperature Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_TemperatureSet : TemperatureParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_TemperatureSet"/> class.</summary>
        internal DetMethod_TemperatureSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)1, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Hydrogen Flow on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_HydrogenFlowOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_HydrogenFlowOn"/> class.</summary>
        internal DetMethod_HydrogenFlowOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_HydrogenFlowOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Hydrogen Flow Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_HydrogenFlowSet : FlowParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_HydrogenFlowSet"/> class.</summary>
        internal DetMethod_HydrogenFlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x10, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Air Flow on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_AirFlowOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_AirFlowOn"/> class.</summary>
        internal DetMethod_AirFlowOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_AirFlowOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Air Flow Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_AirFlowSet : FlowParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_AirFlowSet"/> class.</summary>
        internal DetMethod_AirFlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x12, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Makeup Flow on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_MakeupFlowOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_MakeupFlowOn"/> class.</summary>
        internal DetMethod_MakeupFlowOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_MakeupFlowOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Makeup Flow Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_MakeupFlowSet : FlowParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_MakeupFlowSet"/> class.</summary>
        internal DetMethod_MakeupFlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x14, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Reference Flow on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_ReferenceFlowOn : DetMethod_MakeupFlowOn
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_ReferenceFlowOn"/> class.</summary>
        internal DetMethod_ReferenceFlowOn(Location loc)
            : base(loc)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Reference Flow Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_ReferenceFlowSet : DetMethod_MakeupFlowSet
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_ReferenceFlowSet"/> class.</summary>
        internal DetMethod_ReferenceFlowSet(Location loc, PhysUnitEnum unit)
            : base(loc, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // DigitalFilterSelect
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_DigitalFilterSelect : DigitalFilterParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_DigitalFilterSelect"/> class.</summary>
        internal DetMethod_DigitalFilterSelect(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_DigitalFilterSelect)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // AutoZero on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_AutoZeroOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_AutoZeroOn"/> class.</summary>
        internal DetMethod_AutoZeroOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_AutoZeroOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // Signal Offset
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_SignalOffset : FloatParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_SignalOffset"/> class.</summary>
        internal DetMethod_SignalOffset(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x22, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FID Flame on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FID_FlameOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FID_FlameOn"/> class.</summary>
        internal DetMethod_FID_FlameOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_FID_FlameOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FID IgnitionThreshold
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FID_IgnitionThreshold : FixedParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FID_IgnitionThreshold"/> class.</summary>
        internal DetMethod_FID_IgnitionThreshold(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x31, 3, 0, unit,
                        PhysUnitEnum.mV)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FID Flame Out Retry On
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FID_FlameOutRetryOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FID_FlameOutRetryOn"/> class.</summary>
        internal DetMethod_FID_FlameOutRetryOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_FID_FlameOutRetryOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // ECD Reference Current
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_ECD_ReferenceCurrent : FixedParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_ECD_ReferenceCurrent"/> class.</summary>
        internal DetMethod_ECD_ReferenceCurrent(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x40, 1, 1,
                        unit, PhysUnitEnum.nA)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // ECD Negative Pulse Width
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_ECD_NegativePulseWidth : FixedParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_ECD_NegativePulseWidth"/> class.</summary>
        internal DetMethod_ECD_NegativePulseWidth(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x41, 1, 1,
                        unit, PhysUnitEnum.usec)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // ECD Pulse Delay
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_ECD_PulseDelay : FixedParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_ECD_PulseDelay"/> class.</summary>
        internal DetMethod_ECD_PulseDelay(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x43, 1, 1, unit,
                        PhysUnitEnum.usec)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // ECD Negative Pulse Amplitude
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_ECD_NegativePulseAmplitude : FixedParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_ECD_NegativePulseAmplitude"/> class.</summary>
        internal DetMethod_ECD_NegativePulseAmplitude(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x44, 1, 0, unit,
                        PhysUnitEnum.Volt)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // NPD Source Current Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_NPD_SourceCurrentSet : FixedParam
    {
        /// <summary>
        /// Passed to FixedParam in the position where the other fixed-point detector settings here
        /// pass literals such as 1, 2 or 3.
        /// </summary>
        private const int Size = 2;
        /// <summary>
        /// Passed to FixedParam right after Size. The device side of this setting is in amperes,
        /// PhysUnitEnum.Ampere, while unit is the caller's unit.
        /// </summary>
        private const int DP = 3;

        /// <summary>Initializes a new instance of the <see cref="DetMethod_NPD_SourceCurrentSet"/> class.</summary>
        internal DetMethod_NPD_SourceCurrentSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID.DetMethod_NPD_SourceCurrentSet), Size, DP,
                        unit, PhysUnitEnum.Ampere)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // NPD Source Current On
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_NPD_SourceCurrentOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_NPD_SourceCurrentOn"/> class.</summary>
        internal DetMethod_NPD_SourceCurrentOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_NPD_SourceCurrentOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // NPD Polarization Voltage Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_NPD_PolarizationVoltageSet : FixedParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_NPD_PolarizationVoltageSet"/> class.</summary>
        internal DetMethod_NPD_PolarizationVoltageSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x52, 2, 1, unit,
                        PhysUnitEnum.Volt)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // NPD Source Saver on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_NPD_SourceSaverOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_NPD_SourceSaverOn"/> class.</summary>
        internal DetMethod_NPD_SourceSaverOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_NPD_SourceSaverOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // TCD Filament Temperature Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_TCD_FilamentTemperatureSet : TemperatureParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_TCD_FilamentTemperatureSet"/> class.</summary>
        internal DetMethod_TCD_FilamentTemperatureSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x60, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // TCD Filament Power On
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_TCD_FilamentPowerOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_TCD_FilamentPowerOn"/> class.</summary>
        internal DetMethod_TCD_FilamentPowerOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_TCD_FilamentPowerOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // TCD Polarity
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_TCD_Polarity : PolarityParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_TCD_Polarity"/> class.</summary>
        internal DetMethod_TCD_Polarity(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x62)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FPD Flame on
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FPD_FlameOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FPD_FlameOn"/> class.</summary>
        internal DetMethod_FPD_FlameOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_FPD_FlameOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FPD Ignition Threshold
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FPD_IgnitionThreshold : FixedParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FPD_IgnitionThreshold"/> class.</summary>
        internal DetMethod_FPD_IgnitionThreshold(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x71, 3, 0, unit,
                        PhysUnitEnum.mV)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FPD Pmt Voltage
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FPD_PmtVoltage : FixedParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FPD_PmtVoltage"/> class.</summary>
        internal DetMethod_FPD_PmtVoltage(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x72, 2, 0, unit,
                        PhysUnitEnum.Volt)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FPD Cell Temperature Set
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FPD_CellTemperatureSet : TemperatureParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FPD_CellTemperatureSet"/> class.</summary>
        internal DetMethod_FPD_CellTemperatureSet(Location loc, PhysUnitEnum unit)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x73, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FPD Cell On
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FPD_CellOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FPD_CellOn"/> class.</summary>
        internal DetMethod_FPD_CellOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x74)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // FPD Level Low Res Compat On
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_FPD_LevelLowResCompatOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_FPD_LevelLowResCompatOn"/> class.</summary>
        internal DetMethod_FPD_LevelLowResCompatOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), ParamID.DetMethod_FPD_LevelLowResCompatOn)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // PDD Pulse Generator On
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class DetMethod_PDD_PulseGeneratorOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="DetMethod_PDD_PulseGeneratorOn"/> class
        /// </summary>
        internal DetMethod_PDD_PulseGeneratorOn(Location loc)
            : base(loc, DetectorGroupIdHelper.GetFrontRightGroupId(loc, GroupID.DetMethod_Front),
                        DetectorGroupIdHelper.GetBackLeftGroupId(loc, GroupID.DetMethod_Back), (ParamID)0x80)
        {
        }
    }

    #endregion

    #region TCC Module Parameters

    //--------------------------------------------------------------------------------
    // OvenMethod_TemperatureOn
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal sealed class OvenMethod_TemperatureOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="OvenMethod_TemperatureOn"/> class.</summary>
        internal OvenMethod_TemperatureOn()
            : base((GroupID)0x84, ParamID.OvenMethod_TemperatureOn)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="OvenMethod_TemperatureOn"/> class.</summary>
        internal OvenMethod_TemperatureOn(OnOff state) :
            this()
        {
            // Oven settings take no Location; the base gets a single group id, 0x84, instead of a
            // front/back pair. Value is set only after this() has fixed the group and id.
            Value = state;
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_InitialTemperature
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal sealed class OvenMethod_InitialTemperature : TemperatureParam
    {
        /// <summary>Initializes a new instance of the <see cref="OvenMethod_InitialTemperature"/> class.</summary>
        internal OvenMethod_InitialTemperature(PhysUnitEnum unit)
            : base((GroupID)0x84, (ParamID)0x1, unit)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="OvenMethod_InitialTemperature"/> class.</summary>
        internal OvenMethod_InitialTemperature(double value, PhysUnitEnum unit) :
            this(unit)
        {
            // Assigned after this(unit), so the group, id and unit are already set when the value
            // is stored.
            Value = value;
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_InitialTime
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class OvenMethod_InitialTime : TimeParam
    {
        /// <summary>Initializes a new instance of the <see cref="OvenMethod_InitialTime"/> class.</summary>
        internal OvenMethod_InitialTime(PhysUnitEnum unit = PhysUnitEnum.Minutes)
            : base((GroupID)0x84, (ParamID)0x3, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_NumberRamps
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class OvenMethod_NumberRamps : IntegerParam
    {
        /// <summary>Initializes a new instance of the <see cref="OvenMethod_NumberRamps"/> class.</summary>
        internal OvenMethod_NumberRamps()
            : base((GroupID)0x84, (ParamID)0x80, 1, PhysUnitEnum.None)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="OvenMethod_NumberRamps"/> class.</summary>
        internal OvenMethod_NumberRamps(int numberOfRamps) :
            this()
        {
            // Assigned after this(), so the group and id are already set. It gives the count of
            // ramps whose ids follow from 0x81 in steps of four.
            Value = numberOfRamps;
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_RampRate
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class OvenMethod_RampRate : TemperatureRateParam
    {
        /// <summary>
        /// Stride between the id blocks of consecutive ramps. It must match the Diff of
        /// RampTemperature and RampHoldTime so that the three settings of one ramp stay together.
        /// </summary>
        private const int Diff = 4;

        /// <summary>
        /// Rate of one oven ramp. Each ramp uses a block of four ids in group 0x84, and the rate is
        /// the first of the three used here. Ramp 0 maps to 0x81, right after
        /// EventsMethod_NumberRamps at 0x80; ramp 1 maps to 0x85 and ramp 2 to 0x89.
        /// </summary>
        internal OvenMethod_RampRate(int ramp, PhysUnitEnum unit)
            : base((GroupID)0x84, (ParamID)(0x81 + ramp * Diff), unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_RampTemperature 
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class OvenMethod_RampTemperature : TemperatureParam
    {
        /// <summary>
        /// Same stride as OvenMethod_RampRate. The temperature is the second id of a ramp: ramp 0
        /// maps to 0x82 and ramp 1 to 0x86.
        /// </summary>
        private const int Diff = 4;

        /// <summary>Initializes a new instance of the <see cref="OvenMethod_RampTemperature"/> class.</summary>
        internal OvenMethod_RampTemperature(int ramp, PhysUnitEnum unit)
            : base((GroupID)0x84, (ParamID)(0x82 + ramp * Diff), unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_RampHoldTime
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class OvenMethod_RampHoldTime : TimeParam
    {
        /// <summary>
        /// Same stride as OvenMethod_RampRate. The hold time is the third id of a ramp: ramp 0 maps
        /// to 0x83 and ramp 1 to 0x87. None of the three ramp classes uses the fourth id of a
        /// block.
        /// </summary>
        private const int Diff = 4;

        /// <summary>Initializes a new instance of the <see cref="OvenMethod_RampHoldTime"/> class.</summary>
        internal OvenMethod_RampHoldTime(int ramp, PhysUnitEnum unit = PhysUnitEnum.Minutes)
            : base((GroupID)0x84, (ParamID)(0x83 + ramp * Diff), unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_PostRunTemperature
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class OvenMethod_PostRunTemperature : TemperatureParam
    {
        /// <summary>Initializes a new instance of the <see cref="OvenMethod_PostRunTemperature"/> class.</summary>
        internal OvenMethod_PostRunTemperature(PhysUnitEnum unit)
            : base((GroupID)0x84, (ParamID)0x10, unit)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="OvenMethod_PostRunTemperature"/> class.</summary>
        internal OvenMethod_PostRunTemperature(double value, PhysUnitEnum unit) :
            this(unit)
        {
            // Assigned after this(unit), so the group, id and unit are already set when the value
            // is stored.
            Value = value;
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_PostRunTime
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class OvenMethod_PostRunTime : TimeParam
    {
        /// <summary>Initializes a new instance of the <see cref="OvenMethod_PostRunTime"/> class.</summary>
        internal OvenMethod_PostRunTime(PhysUnitEnum unit)
            : base((GroupID)0x84, (ParamID)0x12, unit)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // OvenMethod_PostRunTemperatureOn
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class OvenMethod_PostRunTemperatureOn : OnOffParam
    {
        /// <summary>Initializes a new instance of the <see cref="OvenMethod_PostRunTemperatureOn"/> class.</summary>
        internal OvenMethod_PostRunTemperatureOn()
            : base((GroupID)0x84, ParamID.OvenMethod_PostRunTemperatureOn)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="OvenMethod_PostRunTemperatureOn"/> class.</summary>
        internal OvenMethod_PostRunTemperatureOn(OnOff state) :
            this()
        {
            // Assigned after this(), so the group and id are already set when the state is stored.
            Value = state;
        }
    }

    #endregion

    #region Events Module Parameters

    //--------------------------------------------------------------------------------
    // EventsMethod_NumberEvents
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class EventsMethod_NumberEvents : IntegerParam
    {
        /// <summary>Initializes a new instance of the <see cref="EventsMethod_NumberEvents"/> class.</summary>
        internal EventsMethod_NumberEvents()
            : base((GroupID)0x85, (ParamID)0, 1, PhysUnitEnum.None)
        {
        }
    }

    //--------------------------------------------------------------------------------
    // EventsMethod_RunTime
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal sealed class EventsMethod_RunTime : TimeParam, IEventsMethodParam
    {
        /// <summary>
        /// Same value as the stride of four used in ParamIdFromIndex.
        /// </summary>
        private const int Diff = 4;
        /// <summary>
        /// Slot number of this event; ParamID is always derived from it through ParamIdFromIndex.
        /// </summary>
        private int m_Index;

        /// <summary>Initializes a new instance of the <see cref="EventsMethod_RunTime"/> class.</summary>
        internal EventsMethod_RunTime(int index)
            : base((GroupID)0x85, ParamIdFromIndex(index), PhysUnitEnum.Minutes)
        {
            // The base constructor already has the id for this index; the index itself is stored
            // here so Index can return it.
            m_Index = index;
        }

        /// <summary>Initializes a new instance of the <see cref="EventsMethod_RunTime"/> class.</summary>
        internal EventsMethod_RunTime(int index, double minutes, bool isPrepRun) :
            this(index)
        {
            // Value is in minutes, because the base was built with PhysUnitEnum.Minutes. For a
            // prep-run event these minutes stay in the object but are not what Write sends.
            Value = minutes;
            // Set after Value, though order does not matter here; the flag only takes effect when
            // Write and Read run.
            IsPrepRun = isPrepRun;
        }

        /// <summary>Gets the Id Fromm Index.</summary>
        private static ParamID ParamIdFromIndex(int index)
        {
            // Each event uses a block of four parameter ids in group 0x85, and the run time is the
            // first id of its block. Index 0 maps to 4, index 1 to 8 and index 2 to 12. Id 0 in
            // this group is EventsMethod_NumberEvents, so the event blocks start at 4.
            return (ParamID)(4 + index * 4);
        }

        /// <summary>Gets or sets the Index.</summary>
        public int Index
        {
            // Returns the stored slot number, not the parameter id; use ParamID for the id.
            get { return m_Index; }
            // Setting the index also moves the object to another parameter id.
            set
            {
                // Kept so the Index getter can return the slot number; ParamID alone holds only
                // the derived id.
                m_Index = value;
                // ParamID is recomputed together with the index, so the setting addresses the new
                // event slot. Changing m_Index alone would leave the object writing to the old
                // slot.
                ParamID = ParamIdFromIndex(value);
            }
        }

        /// <summary>
        /// Not an instrument parameter of its own; it travels inside the run time as the sentinel
        /// value.
        /// </summary>
        internal bool IsPrepRun { get; set; }

        /// <summary>
        /// A prep-run event is sent to the instrument as the sentinel time instead of its minutes;
        /// every other event is sent as is.
        /// </summary>
        public override void Write(System.IO.Stream stream)
        {
            // Only the prep-run case needs the value swap; the plain path writes the stored
            // minutes directly.
            if (IsPrepRun)
            {
                // The caller's minutes are saved before the sentinel overwrites InnerValue,
                // because base.Write sends whatever InnerValue holds at that moment.
                double oldValue = InnerValue;

                InnerValue = 167772.15;
                base.Write(stream);
                // Putting the saved minutes back means writing does not change the object. After a
                // prep-run write, Value still shows the minutes that were set, not the sentinel.
                InnerValue = oldValue;
            }
            else
            {
                // Not a prep run, so the stored minutes go out unchanged.
                base.Write(stream);
            }
        }

        /// <summary>
        /// Reads the run time through the base class, then turns the prep-run sentinel back into
        /// IsPrepRun plus a zero time.
        /// </summary>
        public override bool Read(System.IO.Stream stream, int length, Driver driver)
        {
            // The base read has to fill InnerValue before the sentinel test can look at it.
            bool isSuccessful = base.Read(stream, length, driver);

            // The sentinel is matched with a 0.01 tolerance rather than exact equality, so the
            // check does not depend on floating-point equality after the value has been read from
            // the stream. The check runs only after a successful read, so a failed read never sets
            // IsPrepRun.
            if (isSuccessful && Math.Abs(InnerValue - 167772.15) < 0.01)
            {
                // The sentinel is replaced by 0.0 so it never appears as a run time. The minutes a
                // prep-run event had before it was written are not recovered; for example, 2.5
                // minutes written as a prep run reads back as 0.0 with IsPrepRun true.
                InnerValue = 0.0;
                IsPrepRun = true;
            }
            else if (isSuccessful)
            {
                // A successful read of any other value clears this flag instead.
                IsPrepRun = false;
            }

            // The base result is passed through unchanged; finding the sentinel does not affect
            // success.
            return isSuccessful;
        }
    }

    //--------------------------------------------------------------------------------
    // EventsMethod_EventType
    //--------------------------------------------------------------------------------
    [Serializable()]
    internal class EventsMethod_EventType : EnumerationParam<EventMethodEventType>, IEventsMethodParam
    {
        /// <summary>
        /// Same value as the stride of four used in ParamIdFromIndex.
        /// </summary>
        private const int Diff = 4;
        /// <summary>
        /// Slot number of this event; the id is always derived from it through ParamIdFromIndex.
        /// </summary>
        private int m_Index;

        /// <summary>Initializes a new instance of the <see cref="EventsMethod_EventType"/> class.</summary>
        internal EventsMethod_EventType(int index)
            : base((GroupID)0x85, ParamIdFromIndex(index))
        {
            // The base constructor already has the id for this index; the index itself is stored
            // here so Index can return it.
            m_Index = index;
        }

        /// <summary>Initializes a new instance of the <see cref="EventsMethod_EventType"/> class.</summary>
        internal EventsMethod_EventType(int index, EventMethodEventType value) :
            this(index)
        {
            // Assigned after this(index) has set the group and parameter id, so the value belongs
            // to the right event slot.
            Value = value;
        }

        /// <summary>Gets the Id Fromm Index.</summary>
        private static ParamID ParamIdFromIndex(int index)
        {
            // The event type is the id just after the run time of the same event. Index 0 maps to
            // 5 and index 2 maps to 13. It must use the same stride as
            // EventsMethod_RunTime.ParamIdFromIndex, or the two settings of one event stop pairing
            // up.
            return (ParamID)(5 + index * 4);
        }

        /// <summary>Gets or sets the Index.</summary>
        public int Index
        {
            // Returns the stored slot number, not the parameter id.
            get { return m_Index; }
            // Setting the index also moves the object to another parameter id.
            set
            {
                // Stored for the getter; the id below is derived from it.
                m_Index = value;
                // As in EventsMethod_RunTime, moving the index also moves ParamID; index 3 gives
                // id 17.
                ParamID = ParamIdFromIndex(value);
            }
        }
    }

    #endregion
}
