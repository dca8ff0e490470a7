using System;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  [Serializable]
  internal abstract class AdcFullScaleParam : EnumerationParam<AdcFullScale>
  {
    protected AdcFullScaleParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    /// <summary>
    /// Codes 0..5 are cast straight to the enum. Anything larger reads as ADCFull0.
    /// </summary>
    protected override AdcFullScale ToEnum(byte value)
    {
      return value <= 5 ? (AdcFullScale) value : AdcFullScale.ADCFull0;
    }

    /// <summary>
    /// Enum values 0..5 are sent as they are. Any larger value is sent as 0.
    /// </summary>
    protected override byte ToByte(AdcFullScale fullScale)
    {
      return (byte) fullScale <= 5 ? (byte) fullScale : (byte) 0;
    }
  }
}
