/*
 * Holds the latest pump state (status code, run and step time, flow, pressure, one value per
 * eluent channel and several flags) behind three CriticalSection locks, so polling, demo
 * simulation and control code can read and write it from different threads. In live operation
 * UpdateStatus parses a positional field array from the pump and converts flow and pressure
 * through the device. In demo mode the UpdateInDemoMode overloads apply a step's start or target
 * values or advance them one slice per call, and derive pressure from flow with a fixed factor.
 * Each accessor waits a bounded time for its lock; when the wait fails it returns a fixed fallback
 * value or drops the write instead of blocking. The Is... methods classify the status code by the
 * numeric ranges of the constants at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace GalleVan.LC200Series.PELC200Pump
{
    /// <summary>
    /// Class representing the status of the LC200 pump
    /// </summary>
    class PELC200Status
    {

        #region Members

        /// <summary>
        /// Raw status code, compared against the Status_ constants by the Is... methods. The Status
        /// setter and Increment/DecrementStatus write it under m_WhStatus, but UpdateStatus and the
        /// three-argument UpdateInDemoMode write it under m_WhMethod.
        /// </summary>
        private int m_Status;
        /// <summary>
        /// Run time and step time are set only by UpdateStatus, from fields 2 and 3; the demo
        /// updates leave them unchanged.
        /// </summary>
        private double m_Time;
        private double m_StepTime;
        private double m_CurrentFlow;
        /// <summary>
        /// One value per eluent channel, sized once in the constructor. Index i matches
        /// (TimeTableItem)i, so indices 0..3 are PercA..PercD. The array reference never changes;
        /// only its elements do.
        /// </summary>
        private readonly double[] m_Eluents;
        /// <summary>
        /// Holds pressure in user units when set by UpdateStatus. The demo updates that change flow
        /// recompute it as flow times m_DemoModeFlowPressureConversionFactor.
        /// </summary>
        private double m_Pressure;
        /// <summary>
        /// Ready is guarded by m_WhProperties, unlike the measured values above, which use
        /// m_WhMethod.
        /// </summary>
        private bool m_Ready;

        // Property that is set in demo mode to get flow dependent pressure value for demo mode
        double m_DemoModeFlowPressureConversionFactor = 52.0; // Max pressure 12500 PSI => 863mBar  (863mBar/ 16.6 ml/min (50 - 66.6) (50-50+16.6) = 51.988)

        #region Critical Sections
        // These members are used to protect Eluents, Flow, Pressure, Time and StepTime. Any methods which make use of multiple values from the 
        // status at the same time should use the appropriate critical section when reading the status values and when setting the new status values
        private readonly CriticalSection m_WhMethod;
        /// <summary>
        /// m_WhProperties guards Ready, the download counter and the boolean flags, and m_WhStatus
        /// guards m_Status. No method here holds two of these locks at once: UpdateStatus and
        /// UpdateInDemoMode release m_WhMethod before they take m_WhProperties.
        /// </summary>
        private readonly CriticalSection m_WhProperties;
        private readonly CriticalSection m_WhStatus;
        #endregion Critical Sections

        #region Time out values required for critical sections
        /// <summary>
        /// Wait limits passed to EnterCriticalSection. Status, time, flow, pressure, eluents and
        /// Ready use the short one, the download, sequence and gradient flags use the normal one,
        /// and InitDevice uses the long one.
        /// </summary>
        private const Int32 ShortWaitTime = 350;
        private const Int32 NormalWaitTime = 750;
        private const Int32 LongWaitTime = 1250;
        #endregion Timeout values required for critical sections

        // Members to describe the status of the pump but not derived from m_Status
        private bool m_DownloadActive;
        /// <summary>
        /// Counter that this class only stores and returns; no logic here depends on its value.
        /// </summary>
        private int m_WaitForDownload;

        /// <summary>
        /// Plain stored flags; nothing in this class derives them from the status code.
        /// </summary>
        private bool m_SequenceIsRunning;
        private bool m_SequenceIsFinished;

        // Flags used during the initialisation process
        private bool m_InitDevice;

        /// <summary>
        /// Stored like the sequence flags, but its accessors write a trace line when the lock wait
        /// fails.
        /// </summary>
        private bool m_RunGradientPending;

        #endregion Members

        #region Constructors
        /// <summary>
        /// Constructor for the status object
        /// </summary>
        /// <param name="numberOfEluents">Number of eluent channels for this pump</param>
        internal PELC200Status(int numberOfEluents)
        {
            // The array length sets how many channels every update loop walks; UpdateStatus reads
            // one field per channel, starting at field 5.
            m_Eluents = new double[numberOfEluents];  // Array of eluents values

            // Separate locks let status-code, measured-value and flag access go ahead
            // independently of each other.
            m_WhMethod = new CriticalSection(true, EventResetMode.AutoReset);
            m_WhProperties = new CriticalSection(true, EventResetMode.AutoReset);
            m_WhStatus = new CriticalSection(true, EventResetMode.AutoReset);
        }
        #endregion Constructors

        #region Set new conversion factor for pressure in demo mode
        /// <summary>
        /// Write-only. A new factor affects only later demo updates; the stored m_Pressure keeps
        /// its value until the next one.
        /// </summary>
        internal double SetConversionFactorForPressureInDemoMode
        {
            set
            {
                m_DemoModeFlowPressureConversionFactor = value;
            }
        }
        #endregion Set new conversion factor for pressure in demo mode

        #region Status Property
        /// <summary>
        /// Get and set the status of the pump. 
        /// </summary>
        internal Int32 Status
        {
            get
            {
                // Status_Unknwn (-1) is returned when the lock is not obtained within
                // ShortWaitTime, so callers cannot tell a timeout from an unknown status.
                Int32 returnValue = PELC200Status.Status_Unknwn;

                if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
                {
                    returnValue = m_Status;
                    m_WhStatus.ExitCriticalSection();
                }

                return returnValue;
            }
            set
            {
                // On a lock timeout the new value is dropped without trace output; most setters
                // below behave the same way.
                if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
                {
                    m_Status = value;
                    m_WhStatus.ExitCriticalSection();
                }
            }
        }
        #endregion

        #region WaitForDownloadCounter Property
        /// <summary>
        /// Get and set the WaitForDownload status of the pump. 
        /// </summary>
        internal Int32 WaitForDownloadCounter
        {
            get
            {
                // The field is first read without the lock, so a lock timeout still returns the
                // last seen value instead of a default; the locked read then replaces it.
                Int32 returnValue = m_WaitForDownload;

                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    returnValue = m_WaitForDownload;
                    m_WhProperties.ExitCriticalSection();
                }

                return returnValue;
            }
            set
            {
                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    m_WaitForDownload = value;
                    m_WhProperties.ExitCriticalSection();
                }
            }
        }
        #endregion

        #region Time

        /// <summary>
        /// Get the total run time elapsed since the method started
        /// </summary>
        internal double Time
        {
            get
            {
                // Returns -1 when the lock wait fails; StepTime below does the same.
                Double returnValue = -1;

                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    returnValue = m_Time;
                    m_WhMethod.ExitCriticalSection();
                }

                return returnValue;
            }
        }
        #endregion

        #region StepTime

        /// <summary>
        /// Get the elapsed time in the current step.  i.e. if the method is 1.5 second through the second step the time will return at 0.5
        /// </summary>
        internal double StepTime
        {
            get
            {
                Double returnValue = -1;

                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    returnValue = m_StepTime;
                    m_WhMethod.ExitCriticalSection();
                }

                return returnValue;
            }
        }
        #endregion

        #region Flow

        /// <summary>
        /// Current flow rate
        /// </summary>
        internal Double Flow
        {
            get
            {
                // Flow and Pressure fall back to 0 on a lock timeout, which looks the same as a
                // stopped pump.
                Double returnValue = 0;  // Default to zero flow

                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    returnValue = m_CurrentFlow;
                    m_WhMethod.ExitCriticalSection();
                }

                return returnValue;
            }

            set
            {
                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    m_CurrentFlow = value;
                    m_WhMethod.ExitCriticalSection();
                }
            }
        }
        #endregion

        #region Pressure
        /// <summary>
        /// Current pressure
        /// </summary>
        internal Double Pressure
        {
            get
            {
                Double returnValue = 0; // Default to zero pressure

                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    returnValue = m_Pressure;
                    m_WhMethod.ExitCriticalSection();
                }

                return returnValue;
            }

            set
            {
                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    m_Pressure = value;
                    m_WhMethod.ExitCriticalSection();
                }
            }
        }
        #endregion

        #region Eluents
        /// <summary>
        /// Get access to all the Eluent percentages
        /// </summary>
        internal Double[] Eluents
        {
            get
            {
                Double[] returnValue = null;

                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    // Returns the internal array itself, not a copy, so the lock covers only
                    // fetching the reference; the caller reads and may change the elements outside
                    // it. Returns null when the lock wait fails.
                    returnValue = m_Eluents;
                    m_WhMethod.ExitCriticalSection();
                }

                return returnValue;
            }
        }

        #endregion

        #region Ready
        /// <summary>
        /// If the pump is in ready status
        /// </summary>
        internal Boolean Ready
        {
            get
            {
                Boolean returnValue = false;   // Default pump to not read

                if (m_WhProperties.EnterCriticalSection(ShortWaitTime))
                {
                    returnValue = m_Ready;
                    m_WhProperties.ExitCriticalSection();
                }
                else
                {
                    // Ready logs its lock timeouts; the getter then reports not ready.
                    Trace.WriteLine("Failed to get lock for getReady");
                }

                return returnValue;
            }
            set
            {
                if (m_WhProperties.EnterCriticalSection(ShortWaitTime))
                {
                    m_Ready = value;
                    m_WhProperties.ExitCriticalSection();
                }
                else
                {
                    Trace.WriteLine("Failed to get lock for setReady");
                }
            }
        }
        #endregion

        internal bool InitDevice
        {
            get
            {
                bool returnValue = false;

                if (m_WhProperties.EnterCriticalSection(LongWaitTime))
                {
                    returnValue = m_InitDevice;
                    m_WhProperties.ExitCriticalSection();
                }
                
                return returnValue;
            }
            set
            {
                if (m_WhProperties.EnterCriticalSection(LongWaitTime))
                {
                    m_InitDevice = value;
                    m_WhProperties.ExitCriticalSection();
                }
            }
        }

        #region IsDownloadOngoing
        /// <summary>
        /// Flag indicating if a download is in progress
        /// </summary>
        internal bool IsDownloadOngoing
        {
            get
            {
                bool returnValue = false;

                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    returnValue = m_DownloadActive;
                    m_WhProperties.ExitCriticalSection();
                }

                return returnValue;
            }
            set
            {
                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    m_DownloadActive = value;
                    m_WhProperties.ExitCriticalSection();
                }
            }
        }

        #endregion Is Download Ongoing

        internal bool IsSequenceRunning
        {
            get
            {
                bool returnValue = false;

                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    returnValue = m_SequenceIsRunning;
                    m_WhProperties.ExitCriticalSection();
                }

                return returnValue;
            }
            set
            {
                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    m_SequenceIsRunning = value;
                    m_WhProperties.ExitCriticalSection();
                }
            }
        }

        internal bool IsSequenceFinished
        {
            get
            {
                bool returnValue = false;

                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    returnValue = m_SequenceIsFinished;
                    m_WhProperties.ExitCriticalSection();
                }

                return returnValue;
            }
            set
            {
                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    m_SequenceIsFinished = value;
                    m_WhProperties.ExitCriticalSection();
                }
            }
        }


        internal bool IsGradientRunPending
        {
            get
            {
                bool returnValue = false;

                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    returnValue = m_RunGradientPending;
                    m_WhProperties.ExitCriticalSection();
                }
                else
                {
                    Trace.WriteLine("Failed to get lock for getIsGradientRunPending");
                }

                return returnValue;
            }
            set
            {
                if (m_WhProperties.EnterCriticalSection(NormalWaitTime))
                {
                    m_RunGradientPending = value;
                    m_WhProperties.ExitCriticalSection();
                }
                else
                {
                    Trace.WriteLine("Failed to get lock for getIsGradientRunPending");
                }
            }

        }
        #region Is... functions

        /// <summary>
        /// Check to see if the pump is in the hold status
        /// </summary>
        /// <returns>True if the pump is in the hold status, false otherwise</returns>
        public Boolean IsHold()
        {
            Boolean returnValue = false;

            if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
            {
                // Hold codes form the contiguous range 23..41 (HOLD01..HOLD19); for example,
                // status 30 (HOLD08) returns true.
                returnValue = ((m_Status >= PELC200Status.Status_HOLD01) && (m_Status <= PELC200Status.Status_HOLD19));
                m_WhStatus.ExitCriticalSection();
            }
            else
            {
                Trace.WriteLine("Failed to get lock for IsHold");
            }

            return returnValue;
        }

        /// <summary>
        /// Check to see if the pump is in the run status
        /// </summary>
        /// <returns>True if the pump is in the run status, false otherwise</returns>
        public Boolean IsRun()
        {
            Boolean returnValue = false;

            if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
            {
                // Run codes form the range 4..22; status 10 (RUN07) returns true and 23 does not.
                returnValue = ((m_Status >= PELC200Status.Status_RUN01) && (m_Status <= PELC200Status.Status_RUN19));
                m_WhStatus.ExitCriticalSection();
            }
            else
            {
                Trace.WriteLine("Failed to get lock for IsRun");
            }

            return returnValue;
        }

        /// <summary>
        /// Check to see if the pump is in the equilibration status
        /// </summary>
        /// <returns>True if the pump is in the equilibration status, false otherwise</returns>
        public Boolean IsEquil()
        {
            Boolean returnValue = false;

            if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
            {
                // The range 2..3 covers both EQUIL and READY, so a ready pump also counts as
                // equilibrating.
                returnValue = ((m_Status >= PELC200Status.Status_EQUIL) && (m_Status <= PELC200Status.Status_READY));
                m_WhStatus.ExitCriticalSection();
            }
            else
            {
                Trace.WriteLine("Failed to get lock for IsEquil");
            }

            return returnValue;
        }

        /// <summary>
        /// Check to see if the pump is in the shutdown status
        /// </summary>
        /// <returns>True if the pump is in the shutdown status, false otherwise</returns>
        public Boolean IsShutdown()
        {
            Boolean returnValue = false;

            if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
            {
                // Shutdown is exactly code 0; START (1) is not included.
                returnValue = (m_Status == PELC200Status.Status_SHTDN);
                m_WhStatus.ExitCriticalSection();
            }
            else
            {
                Trace.WriteLine("Failed to get lock for IsShutdown");
            }

            return returnValue;
        }

        /// <summary>
        /// Check to see if the pump is in the an error status
        /// </summary>
        /// <returns>True if the pump is in the error status, false otherwise</returns>
        public Boolean IsError()
        {
            Boolean returnValue = false;
            
            if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
            {
                // Any code above 41 counts as an error, including PRESMAX (61) and RDTIME (62);
                // codes -1..41 never do.
                returnValue = (m_Status > PELC200Status.Status_HOLD19);
                m_WhStatus.ExitCriticalSection();
            }
            else
            {
                Trace.WriteLine("Failed to get lock for IsError");
            }

            return returnValue;
        }
        #endregion Is...stati functions


        #region Update State to Demo Mode
        /// <summary>
        /// Force the pump to be in a new state
        /// </summary>
        /// <param name="step">The step whose start values are applied</param>
        /// <param name="newStatus">The new status to set</param>
        /// <param name="ready">New ready status</param>
        public void UpdateInDemoMode(PELC200PumpStep step, Int32 newStatus, Boolean ready)
        {
            // Update the status, flow, pressure and eluents 
            if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
            {
                // The status code is written here under m_WhMethod, together with the measured
                // values, rather than under m_WhStatus.
                m_Status = newStatus;

                // With a null step only the status and the ready flag change; flow, eluents and
                // pressure keep their values.
                if (step != null)
                {
                    // Applies each item's StartValue, the value at the beginning of the step.
                    m_CurrentFlow = step[TimeTableItem.Flow].StartValue;

                    for (Int32 i = 0; i < m_Eluents.Length; ++i)
                    {
                        PELC200MethodStep entry = step[(TimeTableItem) i];
                        // Channels the step has no entry for keep their previous value.
                        if (entry != null)
                        {
                            m_Eluents[i] = entry.StartValue;
                        }
                    }

                    // Example: a start flow of 1.0 with the default factor 52.0 gives a pressure
                    // of 52.0.
                    m_Pressure = m_CurrentFlow * m_DemoModeFlowPressureConversionFactor;
                }

                m_WhMethod.ExitCriticalSection();
            }

            // Update the ready status
            if (m_WhProperties.EnterCriticalSection(ShortWaitTime))
            {
                // Ready is set in a second lock section, so a reader can briefly see the new flow
                // values alongside the old ready flag.
                m_Ready = ready;

                m_WhProperties.ExitCriticalSection();
            }
        }

        /// <summary>
        /// Returns a new dictionary of flow and eluent values keyed by TimeTableItem, for example
        /// Flow, PercA and PercB for a two-channel pump. On a lock timeout the dictionary comes
        /// back empty, not null.
        /// </summary>
        public Dictionary<TimeTableItem, double> GetCurrentValues()
        {
            Dictionary<TimeTableItem, double> retVal = new Dictionary<TimeTableItem, double>();
            // Update the status, flow, pressure and eluents 
            if (m_WhMethod.EnterCriticalSection(NormalWaitTime))
            {
                retVal.Add(TimeTableItem.Flow, m_CurrentFlow);

                for (Int32 i = 0; i < m_Eluents.Length; ++i)
                {
                    // Index i is cast to the item, so the eluent keys are PercA onward in array
                    // order.
                    retVal.Add((TimeTableItem)i, m_Eluents[i]);
                }
                m_WhMethod.ExitCriticalSection();
            }

            return retVal;
        }
        /// <summary>
        /// Updates the eluents and flow to the target values
        /// </summary>
        /// <param name="step">The step whose target values are applied</param>
        public void UpdateInDemoMode(PELC200PumpStep step)
        {
            // Update the status, flow, pressure and eluents 
            if ((step != null) && (m_WhMethod.EnterCriticalSection(ShortWaitTime)))
            {
                // Jumps straight to the step's end values; a null step leaves everything
                // unchanged.
                m_CurrentFlow = step[TimeTableItem.Flow].TargetValue;
                
                for (Int32 i = 0; i < m_Eluents.Length; ++i)
                {
                    var entry = step[(TimeTableItem) i];
                    if (entry != null)
                    {
                        m_Eluents[i] = entry.TargetValue;
                    }
                }

                m_Pressure = m_CurrentFlow * m_DemoModeFlowPressureConversionFactor;

                m_WhMethod.ExitCriticalSection();
            }
        }

        public void UpdateInDemoMode(PELC200PumpStep currentStep, Double updateInterval)
        {
            // Update the status, flow, pressure and eluents 
            if ((currentStep != null) && (m_WhMethod.EnterCriticalSection(NormalWaitTime)))
            {
                // Number of update calls the step spans: the step duration divided by the update
                // interval, with both taken in the same time unit. Example: duration 2 and
                // interval 0.1 give 20 calls.
                double stpTimeInMin = currentStep.Duration / updateInterval;

                // A zero-length step, or a ratio below 0.000005, is handled as a hold: values stay
                // as they are, and the lock is released here because the method returns early.
                if (stpTimeInMin <= 0.000005)
                {
                    // Hold step, nothing changes                    
                    m_WhMethod.ExitCriticalSection();
                    return;
                }

                var entry = currentStep[TimeTableItem.Flow];
                
                if (entry != null)
                {
                    // Adds one equal slice of the ramp per call. Flow from 1.0 to 2.0 over 20
                    // calls adds 0.05 each time, so the result is cumulative and reaches the
                    // target only after exactly that many calls starting from the start value.
                    m_CurrentFlow += (entry.TargetValue - entry.StartValue)/stpTimeInMin;
                }

                // Pressure is recomputed from the new flow on every call.
                m_Pressure = m_CurrentFlow * m_DemoModeFlowPressureConversionFactor;

                for (Int32 i = 0; i < m_Eluents.Length; ++i)
                {
                    var entry2 = currentStep[(TimeTableItem) i];
                    if (entry2 != null)
                    {
                        // Eluents ramp the same way; for example, B from 0 to 50 over 20 calls
                        // adds 2.5 per call.
                        m_Eluents[i] += (entry2.TargetValue - entry2.StartValue) / stpTimeInMin;
                    }
                }

                m_WhMethod.ExitCriticalSection();
            }
        }
        /// <summary>
        /// Shifts the status code by the given amount instead of setting it; for example, from
        /// RUN01 (4) an argument of 1 gives RUN02 (5).
        /// </summary>
        public void IncrementStatus(Int32 newStatus)
        {
            if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
            {
                m_Status += newStatus;

                m_WhStatus.ExitCriticalSection();
            }
            else
            {
                Trace.WriteLine("Failed to get lock for IncrementStatus");
            }
        }
        /// <summary>
        /// Counterpart of IncrementStatus: subtracts the given amount, so from RUN02 (5) an
        /// argument of 1 gives RUN01 (4).
        /// </summary>
        public void DecrementStatus(Int32 newStatus)
        {
            if (m_WhStatus.EnterCriticalSection(ShortWaitTime))
            {
                m_Status -= newStatus;

                m_WhStatus.ExitCriticalSection();
            }
            else
            {
                Trace.WriteLine("Failed to get lock for DecrementStatus");
            }
        }
        /// <summary>
        /// Update multiple eluents with their demo mode values
        /// </summary>
        /// <param name="newValues">The new eluent values</param>
        public void UpdateEluents(Double[] newValues)
        {
            if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
            {
                // Copies only the overlapping length. With 4 channels and 2 new values, channels 0
                // and 1 change and 2 and 3 keep their values; extra input values are ignored.
                for (Int32 i = 0, maxEluents = Math.Min(m_Eluents.Length, newValues.Length); i < maxEluents; ++i)
                {
                    m_Eluents[i] = newValues[i];
                }

                m_WhMethod.ExitCriticalSection();
            }
        }
        #endregion Update State to Demo Mode

        /// <summary>
        /// Update all the status variables
        /// </summary>
        /// <param name="updates">Updated status values</param>
        /// <param name="device">Device used to convert flow and pressure to user units</param>
        public void UpdateStatus(String[] updates, PELC200PumpDevice device)
        {
            // Fields are read by position: 1 status, 2 run time, 3 step time, 4 flow, 5 onward one
            // per eluent, 9 pressure and 10 ready; field 0 is not read. The length check uses
            // Status_RUN08 as the count 11, which is what reaching index 10 needs. A null or
            // shorter array is ignored entirely.
            if ((updates != null) && (updates.Length >= PELC200Status.Status_RUN08))
            {
                // If this lock wait fails, nothing is updated, including Ready, and no trace is
                // written.
                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    // Parsing uses the invariant culture, so a decimal point is expected whatever
                    // the system locale. A malformed field makes Convert throw; the finally
                    // releases the lock, fields assigned before it keep their new values, and the
                    // exception propagates past the Ready update.
                    try
                    {
                        m_Status = Convert.ToInt32(updates[1], CultureInfo.InvariantCulture);
                        m_Time = Convert.ToDouble(updates[2], CultureInfo.InvariantCulture);
                        m_StepTime = Convert.ToDouble(updates[3], CultureInfo.InvariantCulture);
                        // Flow and pressure are converted to the user's units through the device;
                        // time and eluent values are stored as received.
                        m_CurrentFlow = device.ConvertToUserFlowUnit(Convert.ToDouble(updates[4], CultureInfo.InvariantCulture));

                        // index starts at 5 and advances with i, so channel i comes from field 5 +
                        // i. With four channels that is fields 5..8, just before the pressure
                        // field 9.
                        for (Int32 index = 5, i = 0; i < m_Eluents.Length; ++i, ++index)
                        {
                            m_Eluents[i] = Convert.ToDouble(updates[index], CultureInfo.InvariantCulture);
                        }

                        m_Pressure = device.ConvertToUserPressureUnit(Convert.ToDouble(updates[9], CultureInfo.InvariantCulture));
                    }
                    finally
                    {
                        m_WhMethod.ExitCriticalSection();
                    }

                    if (m_WhProperties.EnterCriticalSection(ShortWaitTime))
                    {
                        try
                        {
                            // Status_RUN07 serves here as the index 10; the pump counts as ready
                            // only when that field parses to exactly 1.
                            m_Ready = (Convert.ToInt32(updates[PELC200Status.Status_RUN07], CultureInfo.InvariantCulture) == 1);
                        }
                        finally
                        {
                            m_WhProperties.ExitCriticalSection();
                        }
                    }
                    else
                    {
                        Trace.WriteLine("Failed to get lock for updating ready in UpdateStatus");
                    }
                }
            }
        }



      


        /// <summary>
        /// Cumulative flow of the 4 eluents.
        /// </summary>
        public double GetSumOfEluents
        {
            get
            {
                // Sums every channel in the array, whatever its length; for example, 30 and 70
                // give 100. Returns 0 if the lock wait fails.
                double returnValue = 0;

                if (m_WhMethod.EnterCriticalSection(ShortWaitTime))
                {
                    for (Int32 i = 0; i < m_Eluents.Length; ++i)
                    {
                        returnValue += m_Eluents[i];
                    }

                    m_WhMethod.ExitCriticalSection();
                }

                return returnValue;
            }

        }

        #region

        #region Constants representing the status of the pump
        /// <summary>
        /// Status codes as read from field 1 in UpdateStatus. Run and hold codes form the
        /// contiguous blocks 4..22 and 23..41, so the Is... methods test ranges and any inserted
        /// value would shift those tests. Codes 42..60 have no constant here and are classified as
        /// errors.
        /// </summary>
        public const Int32 Status_Unknwn = -1;
        public const Int32 Status_SHTDN = 0;
        public const Int32 Status_START = 1;
        public const Int32 Status_EQUIL = 2;
        public const Int32 Status_READY = 3;
        public const Int32 Status_RUN01 = 4;
        public const Int32 Status_RUN02 = 5;
        public const Int32 Status_RUN03 = 6;
        public const Int32 Status_RUN04 = 7;
        public const Int32 Status_RUN05 = 8;
        public const Int32 Status_RUN06 = 9;
        public const Int32 Status_RUN07 = 10;
        public const Int32 Status_RUN08 = 11;
        public const Int32 Status_RUN09 = 12;
        public const Int32 Status_RUN10 = 13;
        public const Int32 Status_RUN11 = 14;
        public const Int32 Status_RUN12 = 15;
        public const Int32 Status_RUN13 = 16;
        public const Int32 Status_RUN14 = 17;
        public const Int32 Status_RUN15 = 18;
        public const Int32 Status_RUN16 = 19;
        public const Int32 Status_RUN17 = 20;
        public const Int32 Status_RUN18 = 21;
        public const Int32 Status_RUN19 = 22;
        public const Int32 Status_HOLD01 = 23;
        public const Int32 Status_HOLD02 = 24;
        public const Int32 Status_HOLD03 = 25;
        public const Int32 Status_HOLD04 = 26;
        public const Int32 Status_HOLD05 = 27;
        public const Int32 Status_HOLD06 = 28;
        public const Int32 Status_HOLD07 = 29;
        public const Int32 Status_HOLD08 = 30;
        public const Int32 Status_HOLD09 = 31;
        public const Int32 Status_HOLD10 = 32;
        public const Int32 Status_HOLD11 = 33;
        public const Int32 Status_HOLD12 = 34;
        public const Int32 Status_HOLD13 = 35;
        public const Int32 Status_HOLD14 = 36;
        public const Int32 Status_HOLD15 = 37;
        public const Int32 Status_HOLD16 = 38;
        public const Int32 Status_HOLD17 = 39;
        public const Int32 Status_HOLD18 = 40;
        public const Int32 Status_HOLD19 = 41;
        public const Int32 Status_PRESMAX = 61;
        public const Int32 Status_RDTIME = 62;
        #endregion Constants representing the status of the pump

        #endregion
    }
}
