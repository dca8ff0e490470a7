/*
 * Keeps the driver's latest view of the GC's status, built up piece by piece from separate status
 * messages. Acquisition flags, detector states and not-ready causes each have their own update
 * method. Timing, state and oven-ramp values are assigned directly by callers. Each update method
 * ignores a null message and leaves the earlier values in place, so the properties hold the last
 * data received for each part, not necessarily data from one moment. The extended status overload
 * runs the base status update first and then fills in the fields that only it carries.
 */
using System;
using GcUtils.Defines;
using Trace1300.Driver.MethodParameters;
using Trace1300.Driver.Properties;

namespace Trace1300.Driver.Utils
{
    internal class GcStatus
    {
        /// <summary>
        /// True only when the last acquisition-flags message had a value and at least one of the
        /// four detector flags was set. While AreAcquisitionFlagsValid is false, the individual
        /// flags are not consulted.
        /// </summary>
        internal bool IsAnyDetectorRunning
        {
            get
            {
                return
                    AreAcquisitionFlagsValid
                    && (IsFrontDetectorAcquiring || IsBackDetectorAcquiring || IsAuxRightDetectorAcquiring || IsAuxLeftDetectorAcquiring);
            }
        }

        internal bool IsFrontDetectorAcquiring { get; private set; }
        internal bool IsBackDetectorAcquiring { get; private set; }
        internal bool IsAuxRightDetectorAcquiring { get; private set; }
        internal bool IsAuxLeftDetectorAcquiring { get; private set; }
        internal bool AreAcquisitionFlagsValid { get; private set; }

        /// <summary>
        /// Unlike the cause, flag and detector-state properties, these timing, state and ramp
        /// properties have public setters. No update method here touches them, so callers must keep
        /// them current.
        /// </summary>
        internal double ElapsedTime { get; set; }
        internal double RemainingTime { get; set; }

        internal double FrontColumnLeakCheckRemainingTime { get; set; }
        internal double BackColumnLeakCheckRemainingTime { get; set; }

        internal GCState GcState { get; set; }
        internal bool IsGcStateValid { get; set; }

        internal int GcDetailedState { get; set; }
        internal bool IsGcDetailedStateValid { get; set; }

        internal string OvenRampPosition { get; set; }

        /// <summary>
        /// Each not-ready cause keeps its last value when a later status message is missing, so
        /// check IsNotReadyCausesValid before relying on them.
        /// </summary>
        internal WaitCondition OvenNotReadyCause { get; private set; }
        internal bool IsNotReadyCausesValid { get; private set; }

        internal WaitCondition FrontInletNotReadyCause { get; private set; }
        internal WaitCondition BackInletNotReadyCause { get; private set; }

        internal WaitCondition FrontDetectorNotReadyCause { get; private set; }
        internal WaitCondition BackDetectorNotReadyCause { get; private set; }
        internal WaitCondition AuxRightDetectorNotReadyCause { get; private set; }
        internal WaitCondition AuxLeftDetectorNotReadyCause { get; private set; }

        internal WaitCondition TransferLine1NotReadyCause { get; private set; }
        internal WaitCondition TransferLine2NotReadyCause { get; private set; }

        internal WaitCondition ValveOvenHeater1NotReadyCause { get; private set; }
        internal WaitCondition ValveOvenHeater2NotReadyCause { get; private set; }

        internal WaitCondition AuxCarrier1NotReadyCause { get; private set; }
        internal WaitCondition AuxCarrier2NotReadyCause { get; private set; }
        internal WaitCondition AuxCarrier3NotReadyCause { get; private set; }
        internal WaitCondition AuxCarrier4NotReadyCause { get; private set; }
        internal WaitCondition AuxCarrier5NotReadyCause { get; private set; }
        internal WaitCondition AuxCarrier6NotReadyCause { get; private set; }

        internal DetectorState FrontDetectorState { get; private set; }
        internal DetectorState BackDetectorState { get; private set; }
        internal DetectorState AuxRightDetectorState { get; private set; }
        internal DetectorState AuxLeftDetectorState { get; private set; }

        /// <summary>
        /// A null message leaves both the validity flag and the four detector flags unchanged.
        /// Otherwise each detector flag is Value masked with its own AcquisitionFlags bit, so
        /// several detectors can be acquiring at once.
        /// </summary>
        internal void UpdateAcquisitionFlags(Main_AcqFlags mainAcqFlags)
        {
            if (mainAcqFlags == null)
            {
                return;
            }
            AreAcquisitionFlagsValid = mainAcqFlags.HasValue;
            IsFrontDetectorAcquiring = (mainAcqFlags.Value & AcquisitionFlags.FrontDetector) != 0;
            IsBackDetectorAcquiring = (mainAcqFlags.Value & AcquisitionFlags.BackDetector) != 0;
            IsAuxLeftDetectorAcquiring = (mainAcqFlags.Value & AcquisitionFlags.AuxLeftDetector) != 0;
            IsAuxRightDetectorAcquiring = (mainAcqFlags.Value & AcquisitionFlags.AuxRightDetector) != 0;
        }

        /// <summary>
        /// Reads the state of all four detector locations from one message; a null message keeps
        /// the previous states.
        /// </summary>
        internal void UpdateDetectorStatus(Main_DetectorStatus detectorStatus)
        {
            if (detectorStatus == null)
            {
                return;
            }

            FrontDetectorState = detectorStatus.GetDetectorState(Location.Front);
            BackDetectorState = detectorStatus.GetDetectorState(Location.Back);
            AuxLeftDetectorState = detectorStatus.GetDetectorState(Location.AuxLeft);
            AuxRightDetectorState = detectorStatus.GetDetectorState(Location.AuxRight);
        }

        internal void Update(Main_StatusBytes statusByte)
        {
            // A missing or valueless message marks the causes invalid but does not clear them, so
            // the previous causes stay readable.
            if (statusByte == null || !statusByte.HasValue)
            {
                IsNotReadyCausesValid = false;
                return;
            }

            IsNotReadyCausesValid = statusByte.IsValid;
            // The oven cause is looked up at index 1 first and falls back to index 0 when that
            // cause's Message is null or empty.
            OvenNotReadyCause = statusByte.GetNotReadyCause(1);
            if (String.IsNullOrEmpty(OvenNotReadyCause.Message))
            {
                OvenNotReadyCause = statusByte.GetNotReadyCause(0);
            }

            FrontInletNotReadyCause = statusByte.GetNotReadyCause(2);
            BackInletNotReadyCause = statusByte.GetNotReadyCause(3);

            FrontDetectorNotReadyCause = statusByte.GetNotReadyCause(4);
            BackDetectorNotReadyCause = statusByte.GetNotReadyCause(5);

            // These two-argument lookups share a first argument per group and use the second to
            // pick one entry within it. Aux carriers 4 to 6 and the aux detectors are not set in
            // this overload, only in the extended one.
            TransferLine1NotReadyCause = statusByte.GetNotReadyCause(6, 0);
            TransferLine2NotReadyCause = statusByte.GetNotReadyCause(6, 1);

            ValveOvenHeater1NotReadyCause = statusByte.GetNotReadyCause(7, 0);
            ValveOvenHeater2NotReadyCause = statusByte.GetNotReadyCause(7, 1);

            AuxCarrier1NotReadyCause = statusByte.GetNotReadyCause(8, 0);
            AuxCarrier2NotReadyCause = statusByte.GetNotReadyCause(8, 1);
            AuxCarrier3NotReadyCause = statusByte.GetNotReadyCause(8, 2);
        }

        internal void Update(Main_StatusBytesEnl statusByte)
        {
            // Runs the base update first so the shared causes and IsNotReadyCausesValid are
            // refreshed before the extended fields, including being marked invalid for a null
            // message.
            Update((Main_StatusBytes)statusByte);

            // The extended-only causes are left unchanged when the message is null or has no
            // value.
            if (statusByte != null && statusByte.HasValue)
            {
                AuxLeftDetectorNotReadyCause = statusByte.GetNotReadyCause(11);
                AuxRightDetectorNotReadyCause = statusByte.GetNotReadyCause(10);

                AuxCarrier4NotReadyCause = statusByte.GetNotReadyCause(9, 0);
                AuxCarrier5NotReadyCause = statusByte.GetNotReadyCause(9, 1);
                AuxCarrier6NotReadyCause = statusByte.GetNotReadyCause(9, 2);
            }
        }
    }
}
