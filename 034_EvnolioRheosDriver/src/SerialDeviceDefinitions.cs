/*
 * Fixed serial link settings: 19200 baud, 8 data bits, no parity, one stop bit, no handshake, with
 * 500 ms read and write timeouts.
 */
using System.IO.Ports;

namespace Evnolio.Rheos.Driver
{
	internal struct SerialDeviceDefinitions
	{
		public const int ReadDelay = 25;
		public const int BaudRate = 19200;
		public const Parity Parity = System.IO.Ports.Parity.None;
		public const int DataBits = 8;
		public const StopBits StopBits = System.IO.Ports.StopBits.One;
		public const Handshake Handshake = System.IO.Ports.Handshake.None;
		public const int ReadTimeout = 500;
		public const int WriteTimeout = 500;
	}
}
