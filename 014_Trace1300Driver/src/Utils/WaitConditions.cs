/*
 * Defines the fixed table of instrument readiness conditions. Each entry pairs a status group
 * index and a ready flag, both cast to byte, with a fixed English label and a text from the
 * WaitConditionMessages resources. The table covers the oven, the front and back inlets and
 * detectors, auxiliary temperature, heater, pressure and detector modules, and the priority flags.
 * The same flag enum members appear under several groups; InletReadyFlag.Temperature, for example,
 * is used for both the front and back inlet. So a flag byte identifies a condition only together
 * with its group byte.
 */
using System.Collections.Generic;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Utils
{
  /// <summary>
  /// Holds the readiness table as a single static field with no methods. The list is built the
  /// first time the class is accessed, and the same instance is then returned to every caller. The
  /// readonly modifier fixes only the field's reference, not the list's contents, so code holding
  /// the list could still add or remove entries for everyone. Callers search the list themselves.
  /// Each entry's group and flag come from enums cast to byte.
  /// </summary>
  internal static class WaitConditions
  {
    /// <summary>
    /// Holds 48 entries in the order written here. Entries for one group are not always next to
    /// each other: the Oven group appears first with door and temperature and again at the end with
    /// H2SensorNotReady. A search for all of a group's conditions must scan the whole list instead
    /// of stopping at the first change of group. Auxiliary temperature modules and the auxiliary
    /// oven heaters use separate groups, even though they sit under one heading.
    /// </summary>
    internal static readonly List<WaitCondition> List = new List<WaitCondition>
    {
      // Oven ready
      new WaitCondition((byte) StatusGroupIndex.Oven,                 (byte) OvenReadyFlag.DoorClosed,                 "Oven door closure",                                     WaitConditionMessages.OvenDoor),
      new WaitCondition((byte) StatusGroupIndex.Oven,                 (byte) OvenReadyFlag.Temperature,                "Oven temperature",                                      WaitConditionMessages.OvenTemperature),
      // Front inlet ready
      new WaitCondition((byte) StatusGroupIndex.FrontInlet,           (byte) InletReadyFlag.Temperature,               "Front inlet temperature",                               WaitConditionMessages.FrontInletTemperature),
      new WaitCondition((byte) StatusGroupIndex.FrontInlet,           (byte) InletReadyFlag.Pressure,                  "Front inlet pressure",                                  WaitConditionMessages.FrontInletPressure),
      new WaitCondition((byte) StatusGroupIndex.FrontInlet,           (byte) InletReadyFlag.SplitFlow,                 "Front inlet split flow",                                WaitConditionMessages.FrontInletSplitFlow),
      // Back inlet ready
      new WaitCondition((byte) StatusGroupIndex.BackInlet,            (byte) InletReadyFlag.Temperature,               "Back inlet temperature",                                WaitConditionMessages.BackInletTemperature),
      new WaitCondition((byte) StatusGroupIndex.BackInlet,            (byte) InletReadyFlag.Pressure,                  "Back inlet pressure",                                   WaitConditionMessages.BackInletPressure),
      new WaitCondition((byte) StatusGroupIndex.BackInlet,            (byte) InletReadyFlag.SplitFlow,                 "Back inlet split flow",                                 WaitConditionMessages.BackInletSplitFlow),
      // Front detector ready
      new WaitCondition((byte) StatusGroupIndex.FrontDetector,        (byte) DetectorReadyFlag.Temperature,            "Front detector temperature",                            WaitConditionMessages.FrontDetectorTemperature),
      new WaitCondition((byte) StatusGroupIndex.FrontDetector,        (byte) DetectorReadyFlag.Gas1,                   "Front detector gas 1",                                  WaitConditionMessages.FrontDetectorGas1),
      new WaitCondition((byte) StatusGroupIndex.FrontDetector,        (byte) DetectorReadyFlag.Gas2,                   "Front detector gas 2",                                  WaitConditionMessages.FrontDetectorGas2),
      new WaitCondition((byte) StatusGroupIndex.FrontDetector,        (byte) DetectorReadyFlag.Gas3,                   "Front detector gas 3",                                  WaitConditionMessages.FrontDetectorGas3),
      new WaitCondition((byte) StatusGroupIndex.FrontDetector,        (byte) DetectorReadyFlag.Ready,                  "Front detector ready",                                  WaitConditionMessages.FrontDetectorReady),
      new WaitCondition((byte) StatusGroupIndex.FrontDetector,        (byte) DetectorReadyFlag.FpdCellTemperature,     "Front FPD cell temperature",                            WaitConditionMessages.FrontDetectorFpdCellTemperature),
      // Back detector ready
      new WaitCondition((byte) StatusGroupIndex.BackDetector,         (byte) DetectorReadyFlag.Temperature,            "Back detector temperature",                             WaitConditionMessages.BackDetectorTemperature),
      new WaitCondition((byte) StatusGroupIndex.BackDetector,         (byte) DetectorReadyFlag.Gas1,                   "Back detector gas 1",                                   WaitConditionMessages.BackDetectorGas1),
      new WaitCondition((byte) StatusGroupIndex.BackDetector,         (byte) DetectorReadyFlag.Gas2,                   "Back detector gas 2",                                   WaitConditionMessages.BackDetectorGas2),
      new WaitCondition((byte) StatusGroupIndex.BackDetector,         (byte) DetectorReadyFlag.Gas3,                   "Back detector gas 3",                                   WaitConditionMessages.BackDetectorGas3),
      new WaitCondition((byte) StatusGroupIndex.BackDetector,         (byte) DetectorReadyFlag.Ready,                  "Back detector ready",                                   WaitConditionMessages.BackDetectorReady),
      new WaitCondition((byte) StatusGroupIndex.BackDetector,         (byte) DetectorReadyFlag.FpdCellTemperature,     "Back FPD cell temperature",                             WaitConditionMessages.BackDetectorFpdCellTemperature),
      // Auxiliary temperatures ready
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryTemperature, (byte) AuxiliaryTemperatureReadyFlag.Aux1,       "Aux. module 1 temperature",                             WaitConditionMessages.AuxTemperature1),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryTemperature, (byte) AuxiliaryTemperatureReadyFlag.Aux2,       "Aux. module 2 temperature",                             WaitConditionMessages.AuxTemperature2),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryHeater,      (byte) AuxiliaryHeaterReadyFlag.Heater1,         "Aux oven heater 1 temperature",                         WaitConditionMessages.ValveOvenHeater1Temperature),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryHeater,      (byte) AuxiliaryHeaterReadyFlag.Heater2,         "Aux oven heater 1 temperature",                         WaitConditionMessages.ValveOvenHeater2Temperature),
      // Auxiliary pressures ready
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryPressure,    (byte) AuxiliaryPressureReadyFlag.Aux1,          "Aux. carrier module 1 pressure",                        WaitConditionMessages.AuxPressure1),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryPressure,    (byte) AuxiliaryPressureReadyFlag.Aux2,          "Aux. carrier module 2 pressure",                        WaitConditionMessages.AuxPressure2),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryPressure,    (byte) AuxiliaryPressureReadyFlag.Aux3,          "Aux. carrier module 3 pressure",                        WaitConditionMessages.AuxPressure3),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryPressure,    (byte) AuxiliaryPressureReadyFlag.Aux4,          "Aux. carrier module 4 pressure",                        WaitConditionMessages.AuxPressure4),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryPressure,    (byte) AuxiliaryPressureReadyFlag.Aux5,          "Aux. carrier module 5 pressure",                        WaitConditionMessages.AuxPressure5),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryPressure,    (byte) AuxiliaryPressureReadyFlag.Aux6,          "Aux. carrier module 6 pressure",                        WaitConditionMessages.AuxPressure6),
      // Auxiliary detectors ready
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.Right,         "Aux. right detector temperature",                       WaitConditionMessages.AuxRightDetectorTemperature),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.RightGas1,     "Aux. right detector gas 1",                             WaitConditionMessages.AuxRightDetectorGas1),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.RightGas2,     "Aux. right detector gas 2",                             WaitConditionMessages.AuxRightDetectorGas2),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.RightGas3,     "Aux. right detector gas 3",                             WaitConditionMessages.AuxRightDetectorGas3),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.RightReady,    "Aux. right detector ready",                             WaitConditionMessages.AuxRightDetectorReady),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.RightFpdCell,  "Aux. right FPD cell temperature",                       WaitConditionMessages.AuxRightDetectorFpdCellTemperature),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.Left,          "Aux. left detector temperature",                        WaitConditionMessages.AuxLeftDetectorTemperature),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.LeftGas1,      "Aux. left detector gas 1",                              WaitConditionMessages.AuxLeftDetectorGas1),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.LeftGas2,      "Aux. left detector gas 1",                              WaitConditionMessages.AuxLeftDetectorGas2),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.LeftGas3,      "Aux. left detector gas 1",                              WaitConditionMessages.AuxLeftDetectorGas3),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.LeftReady,     "Aux. right detector ready",                             WaitConditionMessages.AuxLeftDetectorReady),
      new WaitCondition((byte) StatusGroupIndex.AuxiliaryDetector,    (byte) AuxiliaryDetectorReadyFlag.LeftFpdCell,   "Aux. right FPD cell temperature",                       WaitConditionMessages.AuxLeftDetectorFpdCellTemperature),
      // Priority flags
      new WaitCondition((byte) StatusGroupIndex.Priority,             (byte) PriorityReadyFlag.InhibitReady,           "Inhibit ready release",                                 WaitConditionMessages.InhibitReady),
      new WaitCondition((byte) StatusGroupIndex.Priority,             (byte) PriorityReadyFlag.Equilibration,          "Equilibration time",                                    WaitConditionMessages.EquilibrationTime),
      new WaitCondition((byte) StatusGroupIndex.Priority,             (byte) PriorityReadyFlag.PrepRun,                "Prep-run events",                                       WaitConditionMessages.PrepRunEvents),
      new WaitCondition((byte) StatusGroupIndex.Priority,             (byte) PriorityReadyFlag.ReadyDelay,             "Ready delay",                                           WaitConditionMessages.ReadyDelay),
      new WaitCondition((byte) StatusGroupIndex.Priority,             (byte) PriorityReadyFlag.PrepRunTimeout,         "Prep-run timeout",                                      WaitConditionMessages.PrepRunTimeout),
      // Other flags
      new WaitCondition((byte) StatusGroupIndex.Oven,                 (byte) OvenReadyFlag.H2SensorNotReady,           "H2 sensor not ready",                                   WaitConditionMessages.H2SensorNotReady),
    };
  }
}
