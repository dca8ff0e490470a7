/*
 * Maps split/splitless injector modes to the codes 1, 2 and 4, with no base offset.
 */
using System;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  using GcUtils.Defines;

  [Serializable]
  internal abstract class SslSplitModeParameter : EnumerationParam<TraceSslMode>
  {
    protected SslSplitModeParameter(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    /// <summary>
    /// Codes 0, 3 and anything above 4 read as Split.
    /// </summary>
    protected override TraceSslMode ToEnum(byte value)
    {
      switch (value)
      {
        case 1:
          return TraceSslMode.Split;
        case 2:
          return TraceSslMode.Splitless;
        case 4:
          return TraceSslMode.SplitlessWithSurge;
        default:
          return TraceSslMode.Split;
      }
    }

    /// <summary>
    /// An unlisted mode is sent as 0. Because ToEnum has no case for 0, it reads back as Split.
    /// </summary>
    protected override byte ToByte(TraceSslMode sslMode)
    {
      switch (sslMode)
      {
        case TraceSslMode.Split:
          return 1;
        case TraceSslMode.Splitless:
          return 2;
        case TraceSslMode.SplitlessWithSurge:
          return 4;
        default:
          return 0;
      }
    }
  }
}
