/*
 * Explicit values 1, 2 and 4, so the zero default names no member.
 */
namespace Trace1300.Driver.Utils
{
    public enum TraceSslMode
    {
        Split = 1,
        Splitless = 2,
        SplitlessWithSurge = 4
    }
}
