namespace Trace1300.Driver.Communication
{
    /// <summary>
    /// Class that provides big-endian versions of the methods in System.BitConverter class
    /// </summary>
    public static partial class BigEndianBitConverter
    {
        /// <summary>
        /// Returns the specified 32-bit signed integer value as an array of bytes in big endian order.
        /// </summary>
        /// <param name="value">Value to be converted.</param>
        /// <returns>The byte case of the specified 32-bit signed integer.</returns>
        public static byte[] GetBytes(int value)
        {
            // On a big-endian host the framework already produces wire order, so the native bytes
            // are returned unchanged.
            if (!System.BitConverter.IsLittleEndian)
            {
                return System.BitConverter.GetBytes(value);
            }

            // The little-endian bytes are reversed into wire order; e.g. 0x01020304 comes out of
            // the framework as 04 03 02 01 and is sent as 01 02 03 04.
            byte[] bytes = System.BitConverter.GetBytes(value);
            bytes.ReverseBytes();

            return bytes;
        }

        /// <summary>
        /// Returns a 32-bit signed integer converted from bytes in big endian order starting at a specified position in a byte array.
        /// </summary>
        /// <param name="byteArray">The byte array that contains the bytes.</param>
        /// <param name="offset">The index of the first byte.</param>
        /// <returns>A 32-bit signed integer converted from four bytes at a specified position in a byte array.</returns>
        public static int ToInt32(byte[] byteArray, int offset)
        {
            if (!System.BitConverter.IsLittleEndian)
            {
                return System.BitConverter.ToInt32(byteArray, offset);
            }

            // The four bytes go into a scratch buffer first so the caller's array is never
            // reordered. Array.Copy throws when fewer than four bytes remain after offset.
            byte[] temp = new byte[4];
            System.Array.Copy(byteArray, offset, temp, 0, 4);
            temp.ReverseBytes();
            return System.BitConverter.ToInt32(temp, 0);
        }

        /// <summary>
        /// Returns the specified 16-bit signed integer value as an array of bytes in big endian order.
        /// </summary>
        /// <param name="value">Value to be converted.</param>
        /// <returns>The byte case of the specified 16-bit signed integer.</returns>
        public static byte[] GetBytes(short value)
        {
            if (!System.BitConverter.IsLittleEndian)
            {
                return System.BitConverter.GetBytes(value);
            }

            byte[] bytes = System.BitConverter.GetBytes(value);
            bytes.ReverseBytes();

            return bytes;
        }

        /// <summary>
        /// Returns a 16-bit signed integer converted from bytes in big endian order starting at a specified position in a byte array.
        /// </summary>
        /// <param name="byteArray">The byte array that contains the bytes.</param>
        /// <param name="offset">The index of the first byte.</param>
        /// <returns>A 16-bit signed integer converted from two bytes at a specified position in a byte array.</returns>
        public static short ToInt16(byte[] byteArray, int offset)
        {
            if (!System.BitConverter.IsLittleEndian)
            {
                return System.BitConverter.ToInt16(byteArray, offset);
            }

            byte[] temp = new byte[2];
            System.Array.Copy(byteArray, offset, temp, 0, 2);
            temp.ReverseBytes();
            return System.BitConverter.ToInt16(temp, 0);
        }

        /// <summary>
        /// Returns a 32-bit signed placed at the location pointed by the byte array in big endian order starting at at position 0
        /// </summary>
        /// <param name="value">Value to be put</param>
        /// <param name="byteArray">The byte array that contains the bytes.</param>
        /// <param name="offset">The index of the first byte.</param>
        public static void PutInt32(int value, byte[] byteArray, int offset)
        {
            // Unlike GetBytes, this writes into an existing buffer. The caller must leave four
            // bytes from offset; e.g. offset 2 fills indexes 2 to 5.
            byte[] bytes = System.BitConverter.GetBytes(value);

            if (System.BitConverter.IsLittleEndian)
            {
                bytes.ReverseBytes();
            }

            System.Array.Copy(bytes, 0, byteArray, offset, bytes.Length);
        }

        /// <summary>
        /// Returns a 16-bit signed placed at the location pointed by the byte array in big endian order starting at at position 0
        /// </summary>
        /// <param name="value">Value to be put</param>
        /// <param name="byteArray">The byte array that contains the bytes.</param>
        /// <param name="offset">The index of the first byte..</param>
        public static void PutInt16(short value, byte[] byteArray, int offset)
        {
            // Two bytes are written; e.g. 600 (0x0258) at offset 4 puts 02 into index 4 and 58
            // into index 5.
            byte[] bytes = System.BitConverter.GetBytes(value);

            if (System.BitConverter.IsLittleEndian)
            {
                bytes.ReverseBytes();
            }

            System.Array.Copy(bytes, 0, byteArray, offset, bytes.Length);
        }

        /// <summary>
        /// Returns the specified single-precision floating point value as an array of bytes in big endian order.
        /// </summary>
        /// <param name="value">Value to be converted.</param>
        /// <returns>The big endian byte array of the specified single.</returns>
        public static byte[] GetBytes(float value)
        {
            if (!System.BitConverter.IsLittleEndian)
            {
                return System.BitConverter.GetBytes(value);
            }

            byte[] bytes = System.BitConverter.GetBytes(value);
            bytes.ReverseBytes();

            return bytes;
        }

        /// <summary>
        /// Returns a floating pointer number converted from bytes in big endian order starting at a specified position in a byte array.
        /// </summary>
        /// <param name="byteArray">The byte array that contains the bytes.</param>
        /// <param name="offset">The index of the first byte.</param>
        /// <returns>A single precision floating pointer number converted from four bytes at a specified position in a byte array.</returns>
        public static float ToSingle(byte[] byteArray, int offset)
        {
            if (!System.BitConverter.IsLittleEndian)
            {
                return System.BitConverter.ToSingle(byteArray, offset);
            }

            // Floats use the same byte order as integers: only the IEEE bit pattern is reversed,
            // never the value itself.
            byte[] temp = new byte[4];
            System.Array.Copy(byteArray, offset, temp, 0, 4);
            temp.ReverseBytes();
            return System.BitConverter.ToSingle(temp, 0);
        }
    }
}
