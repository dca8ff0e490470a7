namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// Used in InstrumentState object to inform Chromeleon of the ColumnEvalLeakCheck status.
    /// </summary>
    public enum ColumnEvalLeakCheckStatus
    {
        /// <summary>
        /// Column Eval/Leak Check not running.
        /// </summary>
        Idle = 0,
        /// <summary>
        /// Column Eval/Leak Check running.
        /// </summary>
        ColumnEvalRunning = 1,
        /// <summary>
        /// Column Eval aborted because the Entered Flow is <= EntFlow setting / .9.
        /// </summary>
        EnteredFlowTooLow = 2,
        /// <summary>
        /// Column Eval aborted because the measured false was set at 0.50ml/min and at the end of the stabilization time, measured flow is >= 0.60ml/min.
        /// </summary>
        EnteredFlowTooHigh = 3,
        /// <summary>
        /// Column Eval Aborted.
        /// </summary>
        ColumnEvalAborted = 4,
        /// <summary>
        /// Can't Start because conditions are not met to start GC Ready, s_tch supply pressure reached, no oven heating, no injection waiting, no method running, and both the oven and detector AUX T are at set temperatures.  If GC is ready and temperatures are ready, then you must verify pressure, injection process, and method. I.E Turn off auto start method, etc to set up to.
        /// </summary>
        CannotStart = 5,
        /// <summary>
        /// , "Column Eval Aborted because it times out due to the time calculated to reach EntFlow * .9 + 10 seconds is greater than the calculated time it should take to reach the entered flow.  This is an indication that the pressure may not be reaching its input pressure.
        /// </summary>
        PressureNotReached = 6,
        /// <summary>
        /// Column Eval Aborted because the time for Column Eval to timeout (Timeout - 10 seconds).  This is either due to pressure not being able to reach input, but calculated time was less or the module manifold is heating or cooling at a rate greater than the MaxManifoldDelta/ minute, static can't be accumulated, or Entry flow not being changed.  You can use minimum timeout to increase calculated time and allow more time to set Entry flow and stop static accumulation..
        /// </summary>
        ColumnEvalTimeout = 7,
        /// <summary>
        /// When the flow reaches EntFlow * 1.05, the flow had to be between 90 and 110 percent of EntFlow for 10 seconds to be considered a stable flow. This status tells the user the PCM is waiting for the flow to be stable at EntFlow.
        /// </summary>
        WaitMeasuredFlow = 8,
        /// <summary>
        /// The module manifold temperature is within 270 to 290 degrees C and ready to check for leaks
        /// </summary>
        PreparingForLeakCheck = 9,
        /// <summary>
        /// The Column Eval Accumulation time is 2/3 of time until timeout (Timeout - 10 seconds).  This status is telling that it is checking for leaks.  This status will be changed to leak check status upon abort or success.
        /// </summary>
        CheckingForLeaks = 10,
        /// <summary>
        /// Leak was detected.
        /// </summary>
        LeakDetected = 11,
        /// <summary>
        /// Leak Check Aborted because the column eval was aborted and used leak check running structure members to abort which caused leak check to abort also.  See Column Eval Aborted abort statuses to determine abort.
        /// </summary>
        LeakCheckAborted = 12,
        /// <summary>
        /// Success for both Column Eval and Leak Check.
        /// </summary>
        Success = 13
    }
}
