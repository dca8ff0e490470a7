/*
 * Implicit byte values count up from None = 0 in declaration order, so inserting or reordering a
 * member shifts every later value.
 */
namespace Trace1300.Driver.Utils
{
    public enum DataChannelDefinition : byte
    {
        None,
        DetectorA,
        DetectorB,
        DetectorC,
        OvenTemperatureSetpoint,
        OvenTemperatureActual,
        MilError,
        PPA,
        ProcError,
        OvenDerivative,
        AmbientTemperatureActual,
        OvenCryo,
        DoorSetting,
        RawAC,
        ACVolts,
        ACCompensation,
        DACChangeTemperature,
        OvenPercentPower,
        AuxDetectorRight,
        AuxDetectorLeft
    }
}
