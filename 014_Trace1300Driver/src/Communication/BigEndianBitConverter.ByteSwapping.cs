/*
 * Converts between numbers and big-endian byte arrays by reversing the byte order that
 * BitConverter produces or expects. The public ToX methods copy the requested bytes reversed into
 * a new array and decode it with BitConverter. The PutX methods encode the value with
 * BitConverter, reverse it through a private GetBytes overload, and copy the result into the
 * caller's buffer. All reversal goes through GetReverseBytes, so the result is big-endian on a
 * little-endian host.
 */
using System;

namespace Trace1300.Driver.Communication
{
    /// <summary>
    /// Converts base data types to an array of byte values and an array of byte values
    /// back to base data types in Big-Endian byte order. Provides byte swapping routines.
    /// </summary>
    public static partial class BigEndianBitConverter
    {
        # region Get data values

        /// <summary>
        /// On a little-endian host, bytes {0x12, 0x34} at index give 0x1234. The buffer must hold
        /// index + 2 bytes.
        /// </summary>
        public static ushort ToUInt16(byte[] buffer, int index)
        {
            return BitConverter.ToUInt16(GetReverseBytes(buffer, index, 2), 0);
        }

        public static uint ToUInt32(byte[] buffer, int index)
        {
            return BitConverter.ToUInt32(GetReverseBytes(buffer, index, 4), 0);
        }
        #endregion

        #region Put data values

        /// <summary>
        /// Writes exactly two bytes at index, most significant first, overwriting whatever was
        /// there.
        /// </summary>
        public static void PutUInt16(ushort value, byte[] buffer, int index)
        {
            Buffer.BlockCopy(GetBytes(value), 0, buffer, index, 2);
        }

        public static void PutSingle(float value, byte[] buffer, int index)
        {
            Buffer.BlockCopy(GetBytes(value), 0, buffer, index, 4);
        }
        #endregion

        #region Incoming

        private static byte[] GetBytes(ushort value)
        {
            return GetReverseBytes(BitConverter.GetBytes(value));
        }

        private static byte[] GetBytes(uint value)
        {
            return GetReverseBytes(BitConverter.GetBytes(value));
        }

        private static byte[] GetBytes(double value)
        {
            return GetReverseBytes(BitConverter.GetBytes(value));
        }
        #endregion

        #region Outgoing

        /// <summary>
        /// Reverses the whole array into a new one, leaving the input unchanged.
        /// </summary>
        private static byte[] GetReverseBytes(byte[] buffer)
        {
            return GetReverseBytes(buffer, 0, buffer.Length);
        }

        private static byte[] GetReverseBytes(byte[] buffer, int index, int count)
        {
            byte[] result = new byte[count];

            for (int i = 0; i < count; i++)
            {
                // Output position i takes input position index + count - 1 - i, so with count 4
                // the result is buffer[index+3], buffer[index+2], buffer[index+1], buffer[index].
                result[i] = buffer[index + count - i - 1];
            }

            return result;
        }
        #endregion
    }
}
