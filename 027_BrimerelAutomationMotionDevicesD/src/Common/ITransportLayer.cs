using System;

namespace Brimerel.Automation.Motion.Devices.Common
{
	/// <summary>
	/// Carries one command packet to the module at the given bus address and returns its reply
	/// packet (status byte first). Failures of the link itself throw TransportLayerException.
	/// </summary>
	public interface ITransportLayer
	{
		void Transaction(ulong address, byte[] cmd, out byte[] result);
	}

	/// <summary>
	/// The link to a module failed (no reply, framing or checksum error on the line).
	/// </summary>
	[Serializable]
	public class TransportLayerException : Exception
	{
		public TransportLayerException()
		{
		}

		public TransportLayerException(string message) : base(message)
		{
		}

		public TransportLayerException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
