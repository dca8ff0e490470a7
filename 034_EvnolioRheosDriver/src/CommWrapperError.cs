namespace Evnolio.Rheos.Driver
{
	/// <summary>
	/// Error codes passed to CommWrapperException by LowLevelCommWrapper and the devices. They are
	/// the exception's own codes under the names these callers use, so each has its description.
	/// </summary>
	internal static class CommWrapperError
	{
		public const int ActionNotAllowed = CommWrapperException.AccessDenied;
		public const int BadInputValue = CommWrapperException.OutOfRange;
		public const int CommunicationError = CommWrapperException.SimulatedCommunicationFailed;
		public const int CommunicationFailed = CommWrapperException.ConnectionLost;
		public const int CrcError = CommWrapperException.InvalidCheckSum;
		public const int DeviceAlreadyAttached = CommWrapperException.Attached;
		public const int DeviceBusyError = CommWrapperException.AccessTimeout;
		public const int IncorrectResponse = CommWrapperException.InvalidFrameNumber;
		public const int InvalidControllerState = CommWrapperException.MotorRunning;
		public const int NoDeviceAttachedError = CommWrapperException.NotAttached;
		public const int NotAttached = CommWrapperException.NotAttached;
		public const int NotSupported = CommWrapperException.IncompatibleHardware;
		public const int ProtectedArea = CommWrapperException.Locked;
		public const int RunFailed = CommWrapperException.SensorOffsetTooLarge;
		public const int StateCodeBad = CommWrapperException.UnderstoodNotExecuted;
		public const int StateCodeError = CommWrapperException.NotUnderstood;
		public const int StateCodeTimeout = CommWrapperException.ReadableNotUnderstood;
		public const int UnknownCommType = CommWrapperException.InvalidCommType;
		public const int UnknownStateCode = CommWrapperException.UnknownReturnCode;
		public const int UnknownSystemParameter = CommWrapperException.UnknownSystemParameter;
	}

	/// <summary>
	/// Error codes of the USB and TCP devices, again the exception's own codes.
	/// </summary>
	internal static class CommWrapperErrorCode
	{
		public const int DeviceNotAvailable = CommWrapperException.NotFound;
		public const int DeviceAccessMutexTimeout = CommWrapperException.AccessTimeout;
		public const int DeviceCommunicationIssue = CommWrapperException.ConnectionLost;
		public const int Uninitialized = CommWrapperException.NotAttached;
	}

	/// <summary>
	/// Argument errors raised by CommWrapper.
	/// </summary>
	internal static class ErrorType
	{
		public const int InvalidArgument = CommWrapperException.OutOfRange;
	}
}
