/*
 * Numbers EPC units 1 to 10, with None as 0, so each value equals its unit number.
 */
using GcUtils.ConfigurationHelper;

namespace TRACE1110Utils {
    /// <summary>
    /// EPC Number
    /// </summary>
    public enum EPCNumber {
        None = 0,
        EPC1 = 1,
        EPC2 = 2,
        EPC3 = 3,
        EPC4 = 4,
        EPC5 = 5,
        EPC6 = 6,
        EPC7 = 7,
        EPC8 = 8,
        EPC9 = 9,
        EPC10 = 10
    }
}
