/*
 * Holds a parameter whose value is a raw byte buffer, copied to and from the stream as is with no
 * conversion or offset.
 */
using System;
using System.IO;
using Trace1300.Driver.Utils;

namespace Trace1300.Driver.MethodParameters
{
  [Serializable]
  internal abstract class ByteArrayParam : Param<byte[]>
  {
    protected ByteArrayParam(GroupID groupID, ParamID paramID, byte count)
      : base(groupID, paramID, count)

    {
      // The buffer is allocated here so Read can fill it in place.
      InnerValue = new byte[count];
    }

    protected ByteArrayParam(GcUtils.Defines.Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, byte count)
      : base(location, frontGroupID, backGroupID, paramID, count)
    {
      InnerValue = new byte[count];
    }

    public override bool Read(Stream stream, int length, Driver driver)
    {
      ValidateLength(driver, length, "ByteArrayParam");
      // One stream Read call must return exactly Length bytes. A short read returns false and
      // leaves HasValue unchanged, though the buffer may already be partly overwritten.
      if (stream.Read(InnerValue, 0, Length) != Length) return false;
      HasValue = true;
      return true;
    }

    public override void Write(Stream stream)
    {
      stream.Write(InnerValue, 0, Length);
    }

    public override void Clear()
    {
      // A new zeroed buffer replaces the old one instead of clearing it in place.
      InnerValue = new byte[Length];
      HasValue = false;
    }
  }
}
