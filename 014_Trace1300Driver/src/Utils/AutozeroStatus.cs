using System.ComponentModel;

namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// Used in InstrumentState object to inform Chromeleon of the AutoZero status.
    /// </summary>
    public enum AutozeroStatus
    {
            /// <summary>
        /// Autozero is stopped.
        /// </summary>
        Stopped = 0,
        
        /// <summary>
        /// Autozero is running.
        /// </summary>
                [Description("Aezero is running.")]
        Running = 1
    }
}
