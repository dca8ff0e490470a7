using System;

namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// Detectors whose data is acquired.
    /// </summary>
    [Flags]
    public enum AcquisitionFlags
    {
        None = 0,
        /// <summary>
        /// Each value is a single bit so that detectors can be combined. Bit 0 (value 1) is unused.
        /// </summary>
        FrontDetector = 2,
        BackDetector = 4,
        AuxRightDetector = 8,
        AuxLeftDetector = 16
    }
}
