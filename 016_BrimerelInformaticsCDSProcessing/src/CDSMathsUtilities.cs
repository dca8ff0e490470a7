using System;

namespace Brimerel.Informatics.CDS.Processing.CDSMathsUtilities
{
    /// <summary>
    /// Numeric helpers of the CDS processing engine: tolerant comparison and the special values that
    /// stand for "blank" and "not calculated" in the engine and in Atlas workbooks.
    /// </summary>
    public static class CDSMaths
    {
        /// <summary>Magnitudes below this count as zero.</summary>
        public const double SF_ZERO_LIMIT = 1.0E-12;

        /// <summary>The engine's values for a blank result and for a result that was not calculated.</summary>
        public const double BLANK_VALUE = double.MaxValue;
        public const double NOT_CALCULATED = double.MinValue;

        /// <summary>The values an Atlas workbook stores for the same two cases.</summary>
        public const double ATLAS_BLANK_VALUE = -1.0E+30;
        public const double ATLAS_NOT_CALCULATED = -2.0E+30;

        /// <summary>True when a and b differ by less than SF_ZERO_LIMIT relative to the larger magnitude (at least 1).</summary>
        public static bool Equal(double a, double b)
        {
            if (a == b)
                return true;
            var scale = Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
            return Math.Abs(a - b) < SF_ZERO_LIMIT * scale;
        }

        /// <summary>Maps the Atlas "not calculated" value to the engine's; other values pass unchanged.</summary>
        public static double AdjustNotCalculatedValue(double value)
        {
            return Equal(value, ATLAS_NOT_CALCULATED) ? NOT_CALCULATED : value;
        }

        /// <summary>Maps the Atlas blank value to the engine's; other values pass unchanged.</summary>
        public static double AdjustBlankValue(double value)
        {
            return Equal(value, ATLAS_BLANK_VALUE) ? BLANK_VALUE : value;
        }
    }
}
