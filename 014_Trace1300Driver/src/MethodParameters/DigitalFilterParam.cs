/*
 * Handles the digital filter setting with its own Read and Write, replacing EnumerationParam's
 * base-index handling with a fixed mapping between the device byte and the stored index. The
 * stored index then goes through the default ToEnum, which casts it to DigitalFilter.
 */
using System;
using System.IO;
using GcUtils.Defines;
using Trace1300.Driver.Properties;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  [Serializable]
  internal abstract class DigitalFilterParam : EnumerationParam<DigitalFilter>
  {
    protected DigitalFilterParam(GroupID groupID, ParamID paramID)
      : base(groupID, paramID)
    {
    }

    protected DigitalFilterParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    public override bool Read(Stream stream, int length, Driver driver)
    {
      ValidateLength(driver, length, "DigitalFilterParam");
      var valueAsInt = stream.ReadByte();
      // ReadByte returns -1 at the end of the stream; the stored value is then left unchanged.
      if (valueAsInt < 0) return false;    

      // Example: byte 0 stores 1, byte 7 stores 0, and bytes 1, 2 or 14 and up store 2.
      if (valueAsInt == 0)
        InnerValue = 1;
      else if ((valueAsInt >= 3) && (valueAsInt <= 13))
        InnerValue = 0;
      else
        InnerValue = 2;

      return true;
    }

    public override void Write(Stream stream)
    {
      // Only index 1 is sent as 0. Index 0 and every other index, including the 2 that Read stores
      // for unexpected bytes, are sent as 3.
      switch (InnerValue)
      {
        case (0):
          stream.WriteByte(3);
          break;

        case (1):  //"NoFilter" value is 0
          stream.WriteByte(0);
          break;

        default:   //Another value not sent, send "DEFAULT" instead
          stream.WriteByte(3);
          break;
      }
    }
  }
}
