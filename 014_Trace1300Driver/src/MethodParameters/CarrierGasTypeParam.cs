/*
 * Maps carrier gas types to the codes 1 to 5 and back. The constructors forward baseIndex, so
 * EnumerationParam subtracts it from the device byte on Read and adds it on Write. For example,
 * with a baseIndex of 1 the device byte 0x02 is stored as 1 and reads as helium.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
  using GcUtils.Defines;
  using static CmHelpers.UnitConversion;
  using Trace1300.Driver.Utils;

  [System.Serializable]
  internal abstract class CarrierGasTypeParam : EnumerationParam<GasType>
  {
    protected CarrierGasTypeParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, byte baseIndex)
      : base(location, frontGroupID, backGroupID, paramID, baseIndex)
    {
    }

    protected CarrierGasTypeParam(GroupID frontGroupID, ParamID paramID, byte baseIndex)
      : base(frontGroupID, paramID, baseIndex)
    {
    }

    /// <summary>
    /// Any code outside 1..5, including 0, reads back as GasType_UNKNOWN.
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
        default:
          return GasType.GasType_UNKNOWN;
      }
    }

    /// <summary>
    /// UNKNOWN and any gas not listed here, such as AIR18, are stored as 0, which ToEnum turns into
    /// UNKNOWN.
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
        default:
          return 0x00;
      }
    }
  }
}
