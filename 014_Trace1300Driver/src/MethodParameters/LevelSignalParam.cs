/*
 * Converts the level signal setting: 0 is HIGH, 1 is LOW and 2 is UNAVAILABLE, with no base
 * offset.
 */
using System;

namespace Trace1300.Driver.MethodParameters
{
  using GcUtils.Defines;

  [System.Serializable]
  internal abstract class LevelSignalParam : EnumerationParam<LevelSignal>
  {
    protected LevelSignalParam(Utils.GroupID groupID, Utils.ParamID paramID)
      : base(groupID, paramID)
    {
    }

    /// <summary>
    /// Any other byte reads as HIGH, the same result as 0.
    /// </summary>
    protected override LevelSignal ToEnum(byte value)
    {
      switch (value)
      {
        case 0:
          return LevelSignal.LevelSignal_HIGH;
        case 1:
          return LevelSignal.LevelSignal_LOW;
        case 2:
          return LevelSignal.LevelSignal_UNAVAILABLE;
        default:
          return LevelSignal.LevelSignal_HIGH;
      }
    }

    /// <summary>
    /// Unlisted enum values are sent as 0, so HIGH is the fallback in both directions.
    /// </summary>
    protected override byte ToByte(LevelSignal signal)
    {
      switch (signal)
      {
        case LevelSignal.LevelSignal_HIGH:
          return 0;
        case LevelSignal.LevelSignal_LOW:
          return 1;
        case LevelSignal.LevelSignal_UNAVAILABLE:
          return 2;
        default:
          return 0;
      }
    }
  }
}
