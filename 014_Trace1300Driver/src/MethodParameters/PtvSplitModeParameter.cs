/*
 * Maps PTV injector modes to the codes 5, 6 and 8 to 12. Code 7 has no mode here, and Split is the
 * fallback in both directions.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  using GcUtils.Defines;

  [Serializable]
  internal abstract class PtvSplitModeParameter : EnumerationParam<TracePtvMode>
  {
    protected PtvSplitModeParameter(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    /// <summary>
    /// Any byte not listed, including 7, reads as Split, the same result as 5.
    /// </summary>
    protected override TracePtvMode ToEnum(byte value)
    {
      switch (value)
      {
        case 5:
          return TracePtvMode.Split;
        case 6:
          return TracePtvMode.Splitless;
        case 8:
          return TracePtvMode.LargeVolume;
        case 9:
          return TracePtvMode.CT_Split;
        case 10:
          return TracePtvMode.CT_Splitless;
        case 11:
          return TracePtvMode.CT_SplitlessWithSurge;
        case 12:
          return TracePtvMode.OnColumn;
        default:
          return TracePtvMode.Split;
      }
    }

    /// <summary>
    /// Unlisted modes are sent as 5, which reads back as Split.
    /// </summary>
    protected override byte ToByte(TracePtvMode ptvMode)
    {
      switch (ptvMode)
      {
        case TracePtvMode.Split:
          return 5;
        case TracePtvMode.Splitless:
          return 6;
        case TracePtvMode.LargeVolume:
          return 8;
        case TracePtvMode.CT_Split:
          return 9;
        case TracePtvMode.CT_Splitless:
          return 10;
        case TracePtvMode.CT_SplitlessWithSurge:
          return 11;
        case TracePtvMode.OnColumn:
          return 12;
        default:
          return 5;
      }
    }
  }
}
