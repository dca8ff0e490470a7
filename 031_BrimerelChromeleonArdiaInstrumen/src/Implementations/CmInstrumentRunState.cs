#region Usings

#endregion Usings

namespace Brimerel.Chromeleon.Ardia.InstrumentAccess.Connector.Implementations
{
    /// <summary>
    /// Defines the different states of <see cref="CmInstrument"/>.
    /// </summary>
    public enum CmInstrumentRunState
    {
        /// <summary>
        /// Idle state.
        /// </summary>
        Idle = 1,

        /// <summary>
        /// Running state.
        /// </summary>
        Running,

        /// <summary>
        /// ExecutingManualWakeUp state.
        /// </summary>
        ExecutingManualWakeUp,

        /// <summary>
        /// ExecutingManualStartup state.
        /// </summary>
        ExecutingManualStartup,

        /// <summary>
        /// ExecutingQueueItemWakeUp state.
        /// </summary>
        ExecutingQueueItemWakeUp,

        /// <summary>
        /// ExecutingQueueItemStartup state.
        /// </summary>
        ExecutingQueueItemStartup,

        /// <summary>
        /// ExecutingSmartShutdown state.
        /// </summary>
        ExecutingSmartShutdown,

        /// <summary>
        /// ExecutingSmartStandby state.
        /// </summary>
        ExecutingSmartStandby,

        /// <summary>
        /// ExecutingMethod state.
        /// </summary>
        ExecutingMethod,

        /// <summary>
        /// ExecutingScript state.
        /// </summary>
        ExecutingScript,

        /// <summary>
        /// MonitoringBaseline state.
        /// </summary>
        MonitoringBaseline,

        /// <summary>
        /// DiagnosticRun state.
        /// </summary>
        DiagnosticRun
    }
}
