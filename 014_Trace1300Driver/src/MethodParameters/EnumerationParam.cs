/*
 * Generic base that stores an enum parameter as an int index and converts it to T through the
 * overridable ToEnum and ToByte. Read takes one byte and subtracts m_BaseIndex, and Write adds it
 * back. Any assignment to InnerValue marks HasValue.
 */
using System;
using System.IO;
using GcUtils.Defines;
using static CmHelpers.UnitConversion;
using CmHelpers;
using Trace1300.Driver.Utils;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.MethodParameters
{
  [Serializable]
  internal abstract class EnumerationParam<T> : BaseEnumerationParam
  {
    /// <summary>
    /// Runs once for each closed T. A non-enum T throws on first use of that type, which surfaces
    /// as a TypeInitializationException.
    /// </summary>
    static EnumerationParam()
    {
      if (!typeof (T).IsEnum)
        throw ExceptionFactory.Create(ErrorMessages.TypeNotEnum);
    }

    protected EnumerationParam(GroupID groupID, ParamID paramID)
      : base(groupID, paramID)
    {
    }

    protected EnumerationParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID)
      : base(location, frontGroupID, backGroupID, paramID)
    {
    }

    protected EnumerationParam(GroupID groupID, ParamID paramID, byte baseIndex)
      : base(groupID, paramID)
    {
      m_BaseIndex = baseIndex;
    }

    protected EnumerationParam(Location location, GroupID frontGroupID, GroupID backGroupID, ParamID paramID, byte baseIndex)
      : base(location, frontGroupID, backGroupID, paramID)
    {
      m_BaseIndex = baseIndex;
    }

    public override bool Read(Stream stream, int length, Driver driver)
    {
      ValidateLength(driver, length, "EnumerationParam<>");
      // The difference is cast to byte, so it wraps: byte 3 with base 1 stores 2, and byte 0 with
      // base 1 stores 255.
      var index = (byte) (stream.ReadByte() - m_BaseIndex);
      InnerValue = index;
      return true;
    }

    public override void Write(Stream stream)
    {
      var index = (byte) (InnerValue + m_BaseIndex);
      stream.WriteByte(index);
    }

    protected override int InnerValue
    {
      get
      {
        return m_InnerEnumValue;
      }

      set
      {
        HasValue = true;
        m_InnerEnumValue = value;
      }
    }

    public T Value
    {
      get
      {
        // Convert.ToByte throws OverflowException when the index is outside 0..255.
        return ToEnum(Convert.ToByte(InnerValue));
      }

      set
      {
        InnerValue = ToByte(value);
      }
    }

    public override int EnumAsInteger
    {
      get
      {
        return Convert.ToInt32(Value);
      }

      set
      {
        // The int is boxed and unboxed straight to T, which succeeds only when T's underlying type
        // is int.
        Value = (T) (object) value;
      }
    }

    protected virtual T ToEnum(byte value)
    {
      return (T) Enum.ToObject(typeof (T), value);
    }

    protected virtual byte ToByte(T value)
    {
      return Convert.ToByte(value);
    }

    private readonly byte m_BaseIndex;

    private int m_InnerEnumValue;
  }
}
