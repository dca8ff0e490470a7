/*
 * Splits and joins 8-, 16- and 32-bit values through BitConverter byte arrays and reinterprets bit
 * patterns between signed and unsigned types. Request uses HiWord, LoWord, HiByte and LoByte to
 * write parameters most significant byte first. The examples below assume a little-endian machine,
 * which is the byte order BitConverter follows there.
 */
using System;

namespace Evnolio.Rheos.Driver
{
	internal static class ConvertUtil
	{
		/// <summary>
		/// Example: lowWord 0x5678 and hiWord 0x1234 give 0x12345678.
		/// </summary>
		public static UInt32 MakeLong(UInt16 lowWord, UInt16 hiWord)
		{
			byte[] loByteBuffer = BitConverter.GetBytes(lowWord);
			byte[] hiByteBuffer = BitConverter.GetBytes(hiWord);

			byte[] buffer = new byte[]
				{
					loByteBuffer[0],
					loByteBuffer[1],
					hiByteBuffer[0],
					hiByteBuffer[1]
				};

			UInt32 retVal = BitConverter.ToUInt32(buffer, 0);
			return (retVal);
		}

		/// <summary>
		/// Example: loByte 0x34 and hiByte 0x12 give 0x1234.
		/// </summary>
		public static UInt16 MakeWord(byte loByte, byte hiByte)
		{
			byte[] buffer = new byte[]
				{
					loByte,
					hiByte
				};

			UInt16 retVal = BitConverter.ToUInt16(buffer, 0);
			return (retVal);
		}

		/// <summary>
		/// Example: 0x12345678 gives 0x5678; HiWord below gives 0x1234 for the same input.
		/// </summary>
		public static UInt16 LoWord(UInt32 dword)
		{
			byte[] dwordBytes = BitConverter.GetBytes(dword);

			byte[] wordBytes = new byte[] { dwordBytes[0], dwordBytes[1] };

			UInt16 word = BitConverter.ToUInt16(wordBytes, 0);
			return (word);
		}

		public static UInt16 HiWord(UInt32 dword)
		{
			byte[] dwordBytes = BitConverter.GetBytes(dword);

			byte[] wordBytes = new byte[] { dwordBytes[2], dwordBytes[3] };

			UInt16 word = BitConverter.ToUInt16(wordBytes, 0);
			return (word);
		}

		/// <summary>
		/// Example: 0x1234 gives 0x34; HiByte below gives 0x12.
		/// </summary>
		public static byte LoByte(UInt16 word)
		{
			byte[] wordBytes = BitConverter.GetBytes(word);

			byte retVal = wordBytes[0];
			return (retVal);
		}

		public static byte HiByte(UInt16 word)
		{
			byte[] wordBytes = BitConverter.GetBytes(word);

			byte retVal = wordBytes[1];
			return (retVal);
		}

		/// <summary>
		/// Example: 0x1234 becomes MakeWord(0x12, 0x34), which is 0x3412.
		/// </summary>
		public static UInt16 SwapBytes(UInt16 value)
		{
			return MakeWord(HiByte(value), LoByte(value));
		}

		/// <summary>
		/// Copies the bits unchanged instead of checking the range, so -1 becomes 0xFFFFFFFF;
		/// UInt32ToInt32 does the reverse.
		/// </summary>
		public static UInt32 Int32ToUInt32(Int32 value)
		{
			byte[] buffer = BitConverter.GetBytes(value);
			UInt32 retVal = BitConverter.ToUInt32(buffer, 0);
			return retVal;
		}

		public static Int32 UInt32ToInt32(UInt32 value)
		{
			byte[] buffer = BitConverter.GetBytes(value);
			Int32 retVal = BitConverter.ToInt32(buffer, 0);
			return retVal;
		}

		/// <summary>
		/// Only the two lowest bytes of the 32-bit input are read, so 0x0001FFFF gives -1.
		/// </summary>
		public static Int16 UInt16ToInt16(UInt32 value)
		{
			byte[] buffer = BitConverter.GetBytes(value);
			Int16 retVal = BitConverter.ToInt16(buffer, 0);
			return retVal;
		}

		/// <summary>
		/// Example: index 3 gives 0x08; index 8 and above give 0 once the cast to byte drops the
		/// high bits.
		/// </summary>
		public static byte IndexToBitMask(byte index)
		{
			return (byte)(1 << index);
		}

		/// <summary>
		/// The number is 1-based, unlike IndexToBitMask: 1 gives 0x01, 3 gives 0x04, and 0 gives no
		/// bit at all.
		/// </summary>
		public static byte NumberToBitMask(byte number)
		{
			if (number == 0)
			{
				return 0;
			}

			return (byte)(1 << (number - 1));
		}
	}
}
