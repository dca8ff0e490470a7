using System;

namespace Evnolio.Chromeleon.Fluspeed.Control
{
  /// <summary>
  /// opposed to BitConverter.GetBytes, these convert utilities are endian-unambiguous
  /// </summary>
  internal static class ConvertUtil
  {
    /// <summary>
    /// returns a long by stacking two words together, LSW first
    /// </summary>
    public static uint MakeLong(ushort lowWord, ushort hiWord)
    {
      // Words are packed low word first. On a little-endian host, MakeLong(0x5634, 0xDEBC) returns
      // 0xDEBC5634.
      byte[] lowByteArray = BitConverter.GetBytes(lowWord);
      byte[] hiByteArray = BitConverter.GetBytes(hiWord);

      byte[] byteArray = {lowByteArray[0], lowByteArray[1], hiByteArray[0], hiByteArray[1]}; // fix endianness of words

      return BitConverter.ToUInt32(byteArray, 0);
    }

    /// <summary>
    /// returns a word by stacking two bytes together, LSB first
    /// </summary>
    public static ushort MakeWord(byte loByte, byte hiByte)
    {
      // MakeWord(0x34, 0x56) returns 0x5634.
      byte[] byteArray = {loByte, hiByte}; // fix endianness of words
      return BitConverter.ToUInt16(byteArray, 0);
    }

    /// <summary>
    /// returns the least significant word of a long
    /// </summary>
    public static ushort LoWord(uint dword)
    {
      byte[] byteArray = BitConverter.GetBytes(dword);

      // LoWord(0x12345678) returns 0x5678.
      return BitConverter.ToUInt16(new[] { byteArray[0], byteArray[1] }, 0);
    }

    /// <summary>
    /// returns the least significant byte of a word
    /// </summary>
    public static byte LoByte(ushort word)
    {
      // LoByte(0x5634) returns 0x34.
      return BitConverter.GetBytes(word)[0];
    }

    /// <summary>
    /// returns the most significant byte of a word
    /// </summary>
    public static byte HiByte(ushort word)
    {
      // HiByte(0x5634) returns 0x56.
      return BitConverter.GetBytes(word)[1];
    }

    /// <summary>
    /// Cast int to unsigned (for status wrapper code values)
    /// </summary>
    public static uint Int32ToUInt32(int value)
    {
      // Reinterprets the bits without range checks: -1 becomes 4294967295.
      return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
    }
    
    /// <summary>
    /// Cast unsigned (for ints in other driver) to int
    /// </summary>
    public static int UInt32ToInt32(uint value)
    {
      // Reinterprets the bits: 0x80000000 becomes -2147483648.
      return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
    }
  }
}
