using System.ComponentModel;

namespace Trace1300.Driver.Utils
{
     /// <summary>
    /// Detector status.
    /// </summary>
    public enum DetectorState
    {
        /// <summary>
        /// Unknown signal state.  Used by driver to determine if signal data was queried.
        /// </summary>
        [Description("The detector state is unknown, the status has not been read from the instrument.")]
        Unknown = 0xFF,

        /// <summary>
        /// Detector On
        /// ECD - detector is on
        /// NPD - bead is lit and heated
        /// TCD - filament is warm and the detector is not out.
        /// FID - flame has stabilized and flow is back to normal (AutoLight).
        /// PND - pressure has pulse has declined (PS detector complete)
        /// </summary>
        On = 0,

        /// <summary>
        /// Detector Off
        /// ECD - detector is Off
        /// NPD - bead is off
        /// TCD - filament is off and the detector is not out
        /// FID - flame is not lit
        /// </summary>
        Off = 1,

        /// <summary>
        /// Detector Out
        /// ECD - not applicable
        /// NPD - not applicable
        /// TCD - filament is off and the detector is out
        /// FID - flame is not lit and the detector is out
        /// </summary>
                [Description("The detector is out.")]
        Out = 2,

        /// <summary>
        /// Detector Not Ready
        /// ECD - ignore for shutdown check, but with ECDAuto for startup check, valve status.
        /// NPD - Detector Not Ready  (ignition failed)
        /// TCD - filament temperature error
        /// FID - flame status for ignition step.
        /// </summary>
        [Description("The detector not ready.")]
        NotReady = 3,

        /// <summary>
        /// Detector Ready
        /// ECD - not applicable
        /// NPD - bead is lit and stable shutdown can continue
        /// TCD - filament temperature error
        /// FID - flame status for ignition step.
        /// </summary>
        [Description("The detector is ready.")]
        Ready = 4,

        /// <summary>
        /// Detector Bead Saver
        /// ECD - not applicable
        /// NPD - bead saver status, continue doors and autozero or done with shutdown
        /// TCD - filament temperature error
        /// FID - not applicable.
        /// </summary>
        [Description("The bead saver is active.")]
        BeadSaver = 5,

        /// <summary>
        /// Detector Waiting Ignition
        /// ECD - not applicable
        /// NPD - not applicable
        /// TCD - not applicable
        /// FID - flame is waiting to ignite.
        /// </summary>
        [Description("The detector is waiting for ignition.")]
        WaitingIgnition = 6,

        /// <summary>
        /// Detector Igniting
        /// ECD - not applicable
        /// NPD - not applicable
        /// TCD - not applicable
        /// FID - flame is attempting to ignite.
        /// </summary>
        [Description("The detector is igniting.")]
        Igniting = 7
    }
}
