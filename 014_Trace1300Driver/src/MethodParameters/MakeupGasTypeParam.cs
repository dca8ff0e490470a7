/*
 * Maps make-up gas types to the codes 0 to 5, where 0 means the gas is not used. There is no base
 * offset, so the device byte equals the code.
 */
using System;
using static CmHelpers.UnitConversion;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  using GcUtils.Defines;

  [System.Serializable]
  internal abstract class MakeupGasTypeParam : EnumerationParam<GasType>
  {
    protected MakeupGasTypeParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    /// <summary>
    /// Unknown codes read as NOT_USED, the same result as 0.
    /// </summary>
    protected override GasType ToEnum(byte value)
    {
      switch (value)
      {
        case 0x00:
          return GasType.GasType_NOT_USED;
        case 0x01:
          return GasType.GasType_HELIUM;
        case 0x02:
          return GasType.GasType_HYDROGEN;
        case 0x03:
          return GasType.GasType_NITROGEN;
        case 0x04:
          return GasType.GasType_AIR;
        case 0x05:
          return GasType.GasType_ARGON;
        default:
          return GasType.GasType_NOT_USED;
      }
    }

    /// <summary>
    /// Any gas not listed, such as UNKNOWN or AIR18, is sent as 0 and reads back as NOT_USED.
    /// </summary>
    protected override byte ToByte(GasType gasType)
    {
      switch (gasType)
      {
        case GasType.GasType_NOT_USED:
          return 0x00;
        case GasType.GasType_HELIUM:
          return 0x01;
        case GasType.GasType_HYDROGEN:
          return 0x02;
        case GasType.GasType_NITROGEN:
          return 0x03;
        case GasType.GasType_AIR:
          return 0x04;
        case GasType.GasType_ARGON:
          return 0x05;
        default:
          return 0x00;
      }
    }
  }
}
