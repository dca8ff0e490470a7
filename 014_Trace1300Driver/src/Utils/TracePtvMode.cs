/*
 * Modes have explicit numbers with gaps, so default(TracePtvMode) matches no member.
 */
namespace Trace1300.Driver.Utils
{
    public enum TracePtvMode
    {
        Split = 5,
        Splitless = 6,
        LargeVolume = 8,
        CT_Split = 9,
        CT_Splitless = 10,
        CT_SplitlessWithSurge = 11,
        OnColumn = 12
    }
}
