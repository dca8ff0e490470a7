/*
 * Exception for driver communication failures that carries a numeric Code next to a localized
 * message. Each public constructor looks up the description for the code. When a caller adds its
 * own text, the message is the description, then " Description: ", then that text. The constants 1
 * to 23 are the codes this type has a message for, so callers and catch handlers should compare
 * Code against them rather than parse the message.
 */
using System;
using System.Runtime.Serialization;

namespace Evnolio.Rheos.Driver
{
    /// <summary />
    [Serializable]
    public class CommWrapperException : Exception
    {
        /// <summary />
        public const int UnderstoodNotExecuted = 1;
        /// <summary />
        public const int ReadableNotUnderstood = 2;
        /// <summary />
        public const int NotUnderstood = 3;
        /// <summary />
        public const int NotFound = 4;
        /// <summary />
        public const int NotAttached = 5;
        /// <summary />
        public const int InvalidFrameNumber = 6;
        /// <summary />
        public const int UnknownReturnCode = 7;
        /// <summary />
        public const int InvalidCheckSum = 8;
        /// <summary />
        public const int InvalidCommType = 9;
        /// <summary />
        public const int InvalidFirmwareVersion = 10;
        /// <summary />
        public const int OutOfRange = 11;
        /// <summary />
        public const int ConnectionLost = 12;
        /// <summary />
        public const int UnknownSystemParameter = 13;
        /// <summary />
        public const int SensorOffsetTooLarge = 14;
        /// <summary />
        public const int MotorRunning = 15;
        /// <summary />
        public const int AccessTimeout = 16;
        /// <summary />
        public const int IdentificationFailure = 17;
        /// <summary />
        public const int Locked = 18;
        /// <summary />
        public const int AccessDenied = 19;
        /// <summary />
        public const int IncompatibleHardware = 20;
        /// <summary />
        public const int InvalidIdFormat = 21;
        /// <summary />
        public const int Attached = 22;
        /// <summary />
        public const int SimulatedCommunicationFailed = 23;

        /// <summary />
        public int Code { get; private set; }

        /// <summary />
        public CommWrapperException (int code)
            : base (GetDescription (code))
        {
            // Code is set after the base message is built, so GetDescription sees only the
            // argument and never this property.
            Code = code;
        }

        /// <summary />
        public CommWrapperException (int code, Exception innerException)
            : base (GetDescription (code), innerException)
        {
            Code = code;
        }

        /// <summary />
        public CommWrapperException(int code, string message, Exception innerException)
            : base(string.Format("{0} Description: {1}", GetDescription(code), message), innerException)
        {
            // Code NotFound with message "port busy" yields the NotFound resource text followed by
            // " Description: port busy". The inner exception is kept for the caller to inspect.
            Code = code;
        }

        /// <summary />
        public CommWrapperException(int code, string message)
            : base(string.Format("{0} Description: {1}", GetDescription(code), message))
        {
            Code = code;
        }

        /// <summary />
        protected CommWrapperException (int code, SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
            // Used during deserialization: the base class restores the message and inner exception
            // from info, while the code comes from the argument, not from info.
            Code = code;
        }
        
        /// <summary>
        /// Static because it runs inside the base constructor call, before the instance exists,
        /// where instance members cannot be used.
        /// </summary>
        private static string GetDescription (int code)
        {
            // Each named constant has its own resource entry, so a new code needs both a constant
            // and a case here.
            switch  (code)
            {
                case UnderstoodNotExecuted: return Resources.CommWrapperException_UnderstoodNotExecuted;
                case ReadableNotUnderstood: return Resources.CommWrapperException_ReadableNotUnderstood;
                case NotUnderstood: return Resources.CommWrapperException_NotUnderstood;
                case NotFound: return Resources.CommWrapperException_NotFound;
                case NotAttached: return Resources.CommWrapperException_NotAttached;
                case InvalidFrameNumber: return Resources.CommWrapperException_InvalidFrameNumber;
                case UnknownReturnCode: return Resources.CommWrapperException_UnknownReturnCode;
                case InvalidCheckSum: return Resources.CommWrapperException_InvalidCheckSum;
                case InvalidCommType: return Resources.CommWrapperException_InvalidCommType;
                case InvalidFirmwareVersion: return Resources.CommWrapperException_InvalidFirmwareVersion;
                case OutOfRange: return Resources.CommWrapperException_OutOfRange;
                case ConnectionLost: return Resources.CommWrapperException_ConnectionLost;
                case UnknownSystemParameter: return Resources.CommWrapperException_UnknownSystemParameter;
                case SensorOffsetTooLarge: return Resources.CommWrapperException_SensorOffsetTooLarge;
                case MotorRunning: return Resources.CommWrapperException_MotorRunning;
                case AccessTimeout: return Resources.CommWrapperException_AccessTimeout;
                case IdentificationFailure: return Resources.CommWrapperException_IdentificationFailure;
                case Locked: return Resources.CommWrapperException_Locked;
                case AccessDenied: return Resources.CommWrapperException_AccessDenied;
                case IncompatibleHardware: return Resources.CommWrapperException_IncompatibleHardware;
                case InvalidIdFormat: return Resources.CommWrapperException_InvalidIdFormat;
                case Attached: return Resources.CommWrapperException_Attached;
                case SimulatedCommunicationFailed: return Resources.CommWrapperException_SimulatedCommunicationFailed;
                default: return string.Format("", code);
            }
        }
    }
}
