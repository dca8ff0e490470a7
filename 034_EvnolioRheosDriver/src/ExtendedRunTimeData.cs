/*
 * Holds every field of one extended run time data response in one object, so a caller can read
 * them together.
 */
using System;

namespace Evnolio.Rheos.Driver {

    /// <summary>
    /// Structure for dumping all data of the extended run time data response at once.
    /// </summary>
    [Serializable]
    public class ExtendedRunTimeData {

        public Status Status { get; set; }
        public Error Error { get; set; }
        public Boolean Purge { get; set; }
        public StandbyStatus StandbyStatus { get; set; }
        public LeakSensorStatus LeakSensorStatus { get; set; }
        public SealWashPumpStatus SealWashPumpStatus { get; set; }

        public TimeSpan RunTime { get; set; }
        public Double FlowRate { get; set; }
        public Double Pressure { get; set; }
        public Double PressureSd { get; set; }
        public SolventProportions SolventProportions { get; set; }
        public Byte DigInStates { get; set; }
        public Byte DigOutStates { get; set; }
        /// <summary>
        /// The stroke count is unsigned 32-bit, so it can never be negative.
        /// </summary>
        public UInt32 StrokeCount { get; set; }
    }
}
