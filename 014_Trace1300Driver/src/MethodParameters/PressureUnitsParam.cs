/*
 * Maps pressure units to the codes 0 for PSI, 1 for kPa and 2 for Bar, with no base offset.
 */
using System;
using static CmHelpers.UnitConversion;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  [System.Serializable]
  internal abstract class PressureUnitsParam : EnumerationParam<PhysUnitEnum>
  {
    protected PressureUnitsParam(GroupID groupID, ParamID paramID)
      : base(groupID, paramID)
    {
    }

    /// <summary>
    /// Unknown codes read as kPa.
    /// </summary>
    protected override PhysUnitEnum ToEnum(byte value)
    {
      switch (value)
      {
        case 0x00:
          return PhysUnitEnum.PSI;
        case 0x01:
          return PhysUnitEnum.kPa;
        case 0x02:
          return PhysUnitEnum.Bar;
        default:
          return PhysUnitEnum.kPa;
      }
    }

    /// <summary>
    /// Any other unit is sent as 1, so kPa is the fallback in both directions.
    /// </summary>
    protected override byte ToByte(PhysUnitEnum unit)
    {
      switch (unit)
      {
        case PhysUnitEnum.PSI:
          return 0x00;
        case PhysUnitEnum.kPa:
          return 01;
        case PhysUnitEnum.Bar:
          return 02;
        default:
          return 01;
      }
    }
  }
}
