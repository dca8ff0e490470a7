/*
 * Nine carrier sources, implicitly numbered 0 to 8, so Front is the default.
 */
namespace Trace1300.Driver.Utils
{
    public enum TCDCarrierSource
    {
        Front,
        Back,
        Other,
        AuxCarrier1,
        AuxCarrier2,
        AuxCarrier3,
        AuxCarrier4,
        AuxCarrier5,
        AuxCarrier6
    }
}
