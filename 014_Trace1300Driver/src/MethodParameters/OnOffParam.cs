/*
 * Handles an on/off switch with its own Read and Write, which ignore the base index. Only 1 is On;
 * every other device byte is Off.
 */
using System;
using System.IO;
using GcUtils.Defines;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  [Serializable]
  internal abstract class OnOffParam : EnumerationParam<OnOff>
  {
    protected OnOffParam(GroupID groupID, ParamID paramID)
      : base(groupID, paramID)
    {
    }

    protected OnOffParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    protected override OnOff ToEnum(byte value)
    {
      switch (value)
      {
        case 0:
          return OnOff.Off;
        case 1:
          return OnOff.On;
        default:
          return OnOff.Off;
      }
    }

    protected override byte ToByte(OnOff state)
    {
      switch (state)
      {
        case OnOff.Off:
          return 0;
        case OnOff.On:
          return 1;
        default:
          return 0;
      }
    }

    public override bool Read(Stream stream, int length, Driver driver)
    {
      ValidateLength(driver, length, "OnOffParam");

      var valueAsInt = stream.ReadByte();

      // At the end of the stream, Read returns false and keeps the previous value.
      if (valueAsInt < 0)
        return false;

      // This first stores the raw byte. The next line then overwrites it with the normalized code,
      // so a raw 7 becomes Off and is stored as 0.
      InnerValue = valueAsInt;
      Value = ToEnum(Convert.ToByte(valueAsInt));

      return true;
    }

    /// <summary>
    /// Write sends the normalized code, so only 0 or 1 ever goes to the device.
    /// </summary>
    public override void Write(Stream stream)
    {
      stream.WriteByte(ToByte(Value));
    }
  }
}
