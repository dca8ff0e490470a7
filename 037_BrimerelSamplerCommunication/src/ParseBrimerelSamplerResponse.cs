using System;

namespace Brimerel.SamplerCommunication
{
    /// <summary> This class contains helper methods to parse through the hex responses of the brimerel samplers </summary>
    public class ParseBrimerelSamplerResponse
    {
        /// <summary> Constant to represent an error or failure when reading a value
        /// from the the response. </summary>
        public const int _INVALID_HEX = int.MinValue;

        /// <summary> Extracts the represented HEX value of a characters sub-string.</summary>
        public static int ExtractHexValue(string response, int startIdx, int length, bool signed)
        {
            // Returned unchanged when the string is null, the substring is out of range or the
            // text is not hex, so a failure reads as _INVALID_HEX.
            int value = _INVALID_HEX;
            // Threshold of the sign bit for a field of length hex digits; for length 2 it is 1 <<
            // 7 = 128.
            int pivot = 1 << (4 * length - 1);

            try
            {
                value = System.Convert.ToInt32(response.Substring(startIdx, length), 16);

                if (signed && (value >= pivot))
                {
                    // Two's-complement fold: with length 2, "FF" gives 255, which is at least 128,
                    // so 255 - 256 = -1.
                    value -= (pivot << 1);
                }
            }
            catch
            {
            }

            return value;
        } // ExtractHexValue

        /// <summary> Extracts the represented HEX value of a characters sub-string.
        /// Special: value is treated as un signed </summary>
        public static int ExtractHexValue(string response, int startIdx, int length)
        {
            return ExtractHexValue(response, startIdx, length, false);
        }

        /// <summary> Using the format specified above: Check if the characters sub-string is a valid hex value</summary>
        public static bool IsHexValue(string response, int startIdx, int length)
        {
            // True exactly when ExtractHexValue could convert the same substring.
            try
            {
                System.Convert.ToInt32(response.Substring(startIdx, length), 16);
            }
            catch
            {
                return false;
            }

            return true;
        } // IsHexValue

        /// <summary> Extracts the represented DEC value of a characters sub-string. </summary>
        public static int ExtractDecimalValue(string response, int startIdx, int length)
        {

            // Stays _INVALID_HEX when the substring is out of range or the text is not a base-10
            // number.
            int value = _INVALID_HEX;

            try
            {
                value = System.Convert.ToInt32(response.Substring(startIdx, length), 10);
            }
            catch
            {
            }

            return value;
        } // ExtractDecimalValue

        /// <summary> Using the format specified above: Check if the characters sub-string is a valid decimal value</summary>
        public static bool IsDecimalValue(string response, int startIdx, int length)
        {
            // True exactly when ExtractDecimalValue could convert the same substring.
            try
            {
                System.Convert.ToInt32(response.Substring(startIdx, length), 10);
            }
            catch
            {
                return false;
            }

            return true;
        } // IsDecimalValue
    } // class ParseBrimerelSamplerResponse
} // namespace Brimerel.SamplerCommunication
