/*
 * Translates the cryogenics setting between CryoGasType and the codes 0 for none, 1 for CO2 and 2
 * for LN2, with no base offset.
 */
using System;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{

  [Serializable]
  internal abstract class CryogenicsTypeParam : EnumerationParam<CryoGasType>
  {
    protected CryogenicsTypeParam(GroupID groupID, ParamID paramID)
      : base(groupID, paramID)
    {
    }

    protected CryogenicsTypeParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    /// <summary>
    /// Codes other than 1 and 2 fall back to NONE, the same result as 0, so an unexpected byte
    /// reads as no cryogenics.
    /// </summary>
    protected override CryoGasType ToEnum(byte value)
    {
      switch (value)
      {
        case 0:
          return CryoGasType.CryoGasType_NONE;
        case 1:
          return CryoGasType.CryoGasType_CO2;
        case 2:
          return CryoGasType.CryoGasType_LN2;
        default:
          return CryoGasType.CryoGasType_NONE;
      }
    }

    /// <summary>
    /// Unlisted enum values are sent as 0, so 0 is both the default and the fallback in each
    /// direction.
    /// </summary>
    protected override byte ToByte(CryoGasType cryoType)
    {
      switch (cryoType)
      {
        case CryoGasType.CryoGasType_NONE:
          return 0;
        case CryoGasType.CryoGasType_CO2:
          return 1;
        case CryoGasType.CryoGasType_LN2:
          return 2;
        default:
          return 0;
      }
    }
  }
}
