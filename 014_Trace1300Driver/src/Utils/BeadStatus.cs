namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// The numeric values are status codes, so reordering members changes what a received value
    /// means.
    /// </summary>
    public enum BeadStatus
    {
        Off = 0, //!< Bead is off.
        WaitForFlowOrTemperature = 1, //!< Waiting for set flow and temperature to heat the bead.
        Out = 2, //!< Bead out (heated).
        Ready = 3, //!< Bead is lit (ready to detect).
        SaverActive = 4 //!< Bead in saver (stable mode).
    }
}
