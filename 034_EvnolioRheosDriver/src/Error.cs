/*
 * Wraps a device ErrorCode and gives it a localized text and a severity. ToString maps each code
 * that has a case to its resource string and falls back to the base class text for any other code.
 * Severity puts NoError at None and the two pressure warnings at Warning. Every other code,
 * including any code without a listed case, counts as Error.
 */
using System;

namespace Evnolio.Rheos.Driver
{
    [Serializable]
    public class Error : CodeWrapper<ErrorCode>
    {
        #region Public enums

        /// <summary>
        /// Declared order gives None = 0, Warning = 1 and Error = 2, so the numeric values rank
        /// from no problem to error.
        /// </summary>
        public enum ErrorSeverity { None, Warning, Error };

        #endregion

        public Error(ErrorCode code) : base(code) { }

        #region Overriden methods

        public override String ToString()
        {
            // A code without a case here does not throw: it drops to base.ToString() below. A new
            // ErrorCode therefore needs both a case and a resource entry to get its own localized
            // text.
            switch (this.Code)
            {
                case ErrorCode.NoError:
                    return Resources.Error_NoError;
                case ErrorCode.LowPressureError:
                    return Resources.Error_LowPressureError;
                case ErrorCode.HighPressureError:
                    return Resources.Error_HighPressureError;
                case ErrorCode.NoCamIndex:
                    return Resources.Error_NoCamIndex;
                case ErrorCode.CurrentTooLarge:
                    return Resources.Error_CurrentTooLarge;
                case ErrorCode.PositionFailure:
                    return Resources.Error_PositionFailure;
                case ErrorCode.PressureSensorFailure:
                    return Resources.Error_PressureSensorFailure;
                case ErrorCode.InletValveFailure:
                    return Resources.Error_InletValveFailure;
                case ErrorCode.PurgeValveFailure:
                    return Resources.Error_PurgeValveFailure;
                case ErrorCode.MotorPowerFailure:
                    return Resources.Error_MotorPowerFailure;
                case ErrorCode.CamIdentiticationFailure:
                    return Resources.Error_CamIdentiticationFailure;
                case ErrorCode.LowPressureWarning:
                    return Resources.Error_LowPressureWarning;
                case ErrorCode.HighPressureWarning:
                    return Resources.Error_HighPressureWarning;
                case ErrorCode.LeakDetected:
                    return Resources.Error_LeakDetected;
                case ErrorCode.DegasserError:
                    return Resources.Error_DegasserError;
                case ErrorCode.EmergencyStop:
                    return Resources.Error_EmergencyStop;
                case ErrorCode.ParamInit:
                    return Resources.Error_ParamInit;
                case ErrorCode.TrajectoryError:
                    return Resources.Error_TrajectoryError;
                case ErrorCode.PowerFailure:
                    return Resources.Error_PowerFailure;
                case ErrorCode.InvalidBoardType:
                    return Resources.Error_InvalidBoardType;
                case ErrorCode.InvalidBoardModification:
                    return Resources.Error_InvalidBoardModification;
            }

            return base.ToString();
        }

        #endregion

        #region Fields

        public ErrorSeverity Severity
        {
            get
            {
                // Only LowPressureWarning and HighPressureWarning map to Warning. Codes such as
                // LeakDetected or EmergencyStop fall to the default branch, so a new warning-type
                // code must be added to that case or it is reported as Error.
                switch (this.Code)
                {
                    case ErrorCode.NoError:
                        return ErrorSeverity.None;
                    case ErrorCode.LowPressureWarning:
                    case ErrorCode.HighPressureWarning:
                        return ErrorSeverity.Warning;
                    default:
                        return ErrorSeverity.Error;
                }
            }
        }

        #endregion
    }
}
