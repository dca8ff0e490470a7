/*
 * Gives byte-sized identifiers to device constants. The numbering skips 4, 7, 14 and 20 through
 * 27, so every member carries an explicit value, and reusing a value would make two names alias
 * one id.
 */
namespace Evnolio.Rheos.Driver
{
    /// <summary>
    /// Defines all the constan Variable
    /// for EVNOLIO devices
    /// </summary>
    internal enum SystemVariable : byte
    {
        GearRatio = 0,

        TransferVolume = 1,

        MaxSupportedFlowRate = 2,

        MinSupportedFlowRate = 3,

        EncoderResolution = 5,

        SpeedConstant = 6,

        DefaultAcceleration = 8,

        ValveOpeningDelay = 9,

        ValveClosingDelay = 10,

        PurgeValveConfiguraton = 11,

        PurgeValveVoltage = 12,

        PurgeOpeningClosingTimeout = 13,

        RunLedAlwaysOn = 15,

        ValveWarmUpCycleDuration = 16,

        ValveWarmUpCycleCount = 17,

        /// <summary>
        /// Pressure sensor factor
        /// </summary>
        PressureFactor = 18,

        MaxSupportedPressure = 19,
        /// <summary>
        /// PumpType jumps from 19 to 28, and the flowrate slope entries continue from there in
        /// steps of one.
        /// </summary>
        PumpType = 28,
        FlowrateSlope_Min = 29,
        FlowrateSlope_Max = 30,
        FlowrateSlope_MaxFlowUp = 31,
        FlowrateSlope_MaxFlowDown = 32,
    }
}
