/*
 * Two polarity values: Positive is 0 and therefore the default value.
 */
namespace Trace1300.Driver.Utils
{
    public enum TCDPolarity
    {
        Positive,
        Negative
    }
}
