/*
 * Maps gas types for this parameter to the codes 1 to 6, where 6 is AIR18. It uses the constructor
 * without a base index, so m_BaseIndex stays 0 and the device byte equals the code.
 */
using System;
using static CmHelpers.UnitConversion;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  using GcUtils.Defines;

  [System.Serializable]
  internal abstract class GdiGasTypeParam : EnumerationParam<GasType>
  {
    protected GdiGasTypeParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    /// <summary>
    /// Codes outside 1..6, including 0, read as GasType_UNKNOWN.
    /// </summary>
    protected override GasType ToEnum(byte value)
    {
      switch (value)
      {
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
        case 0x06:
          return GasType.GasType_AIR18;
        default:
          return GasType.GasType_UNKNOWN;
      }
    }

    /// <summary>
    /// UNKNOWN and any other unlisted gas are sent as 0, which reads back as UNKNOWN.
    /// </summary>
    protected override byte ToByte(GasType gasType)
    {
      switch (gasType)
      {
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
        case GasType.GasType_AIR18:
          return 0x06;
        default:
          return 0x00;
      }
    }
  }
}
