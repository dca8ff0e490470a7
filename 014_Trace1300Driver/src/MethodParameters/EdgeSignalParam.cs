/*
 * Converts the trigger edge setting: 0 is a rising edge and 1 is a falling edge.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
  using GcUtils.Defines;
  using static CmHelpers.UnitConversion;
  using Trace1300.Driver.Utils;

  [System.Serializable]
  internal abstract class EdgeSignalParam : EnumerationParam<EdgeSignal>
  {
    protected EdgeSignalParam(GroupID groupID, ParamID paramID)
      : base(groupID, paramID)
    {
    }

    /// <summary>
    /// Any byte other than 0 reads as FALL, the same result as 1.
    /// </summary>
    protected override EdgeSignal ToEnum(byte value)
    {
      switch(value)
      {
        case 0:
          return EdgeSignal.EdgeSignal_RISE;
        case 1:
          return EdgeSignal.EdgeSignal_FALL;
        default:
          return EdgeSignal.EdgeSignal_FALL;
      }
    }

    /// <summary>
    /// Unlisted enum values are sent as 1, matching the FALL fallback in ToEnum.
    /// </summary>
    protected override byte ToByte(EdgeSignal signal)
    {
      switch (signal)
      {
        case EdgeSignal.EdgeSignal_RISE:
          return 0;
        case EdgeSignal.EdgeSignal_FALL:
          return 1;
        default:
          return 1;
      }
    }
  }
}
