using System;
using System.Collections.Generic;

namespace Evnolio.Rheos.Driver
{
	/// <summary>
	/// Represents a request encoded to be sent to the hardware.
	/// </summary>
	internal class Request
	{
		//
		// Constants
		//
		
		/// <summary>
		/// Contains offsets to the different fields.
		/// </summary>
		public struct Offset
		{
			/// <summary>
			/// The 8-bit computer lead character field of the message frame is used
			/// to indicate the beginning of a message. The code 255 is normally used
			/// as an interpreter for a particular computer system.
			/// </summary>
			public const byte ComputerLeadCharacter = 0;

			/// <summary>
			/// The 8-bit device address number field of the message header frame
			/// facilitates the grouping of messages. The device address number is
			/// normally directed to the slave units but may be used on the master unit
			/// to facilitate grouping of messages.
			/// </summary>
			public const byte DeviceAddressNumber = 1;

			/// <summary>
			/// The 8-bit device frame number is used to assure larger units of
			/// information arrive in their proper order. Used in conjunction with the
			/// 8-bit device address number, it provides brokering of incoming messages.
			/// </summary>
			public const byte DeviceFrameNumber = 2;

			/// <summary>
			/// The 8-bit message length field defines the transmission length of the
			/// complete message in addition to the number of transmitted characters in
			/// the message body and the LRC character. All messages sent by this specific
			/// module must set this value properly.
			/// </summary>
			public const byte MessageLength = 3;

			/// <summary>
			/// The message body contains the command to be executed by this module and
			/// must have the form as defined by the hardware specification.
			/// </summary>
			public const byte MessageBody = 4;

			/// <summary>
			/// The request parameters must be starting from this offset.
			/// </summary>
			public const byte Parameters = 4;
		}

		//
		// Private Variables
		//

		/// <summary>
		/// Contains the byte-buffer that is build up by appending different parts to it.
		/// </summary>
		private readonly List<byte> _buffer;
		
		/// <summary>
		/// Contains the current <see cref="System.Byte"/>-buffer of this instance.
		/// </summary>
		public byte[] Buffer
		{
			// Returns a copy, so changing the returned array does not alter the request. Assign
			// through the setter to replace the contents.
			get { return _buffer.ToArray(); }
			set
			{
				// The value replaces the whole frame, including the header. Complete later writes
				// index 3, so a replacement needs at least four bytes.
				_buffer.Clear();
				_buffer.AddRange(value);
			}
		}

		//
		// Constructors
		//

		/// <summary>
		/// Builds a new instance of this class.
		/// </summary>
		public Request()
		{
			// Start with the message header: lead character, device address, frame number and length placeholder.
			_buffer = new List<byte>
				{
					255,
					1,
					0,
					0
				};
		}

		//
		// Public Methods
		//

		/// <summary>
		/// Adds the specified command to the request message.
		/// </summary>
		/// <param name="command">The command to add to the <see cref="Request"/>.</param>
		public void AppendCommand(string command)
		{
			// Convert.ToByte throws OverflowException for any character above 255, so commands
			// must consist of single-byte characters.
			foreach (char c in command)
			{
				_buffer.Add(Convert.ToByte(c));
			}
		}

		/// <summary>
		/// Adds the given parameter to the request messages.
		/// </summary>
		/// <param name="param">The parameter to add to the <see cref="Request"/>.</param>
		public void AppendByteParam(byte param)
		{
			_buffer.Add(param);
		}

		/// <summary>
		/// Adds the given parameter to the request messages.
		/// </summary>
		/// <param name="param">The parameter to add to the <see cref="Request"/>.</param>
		public void AppendSByteParam(sbyte param)
		{
			// The cast keeps the bit pattern, so -1 is sent as 0xFF.
			_buffer.Add((byte)param);
		}

		/// <summary>
		/// Adds the given parameter to the request messages.
		/// </summary>
		/// <param name="param">The parameter to add to the <see cref="Request"/>.</param>
		public void AppendUInt16Param(UInt16 param)
		{
			// The high byte goes first. On a little-endian host, 0x1234 is sent as 0x12, 0x34.
			_buffer.Add(ConvertUtil.HiByte(param));
			_buffer.Add(ConvertUtil.LoByte(param));
		}

		/// <summary>
		/// Adds the given parameter to the request messages.
		/// </summary>
		/// <param name="param">The parameter to add to the <see cref="Request"/>.</param>
		public void AppendInt16Param(Int16 param)
		{
			// The cast keeps the two's-complement bits, so -2 is sent as 0xFF, 0xFE.
			AppendUInt16Param((ushort)param);
		}

		/// <summary>
		/// Adds the given parameter to the request messages.
		/// </summary>
		/// <param name="param">The parameter to add to the <see cref="Request"/>.</param>
		public void AppendUInt32Param(UInt32 param)
		{
			// The most significant byte goes first, so 0x12345678 is sent as 0x12, 0x34, 0x56,
			// 0x78.
			_buffer.Add(ConvertUtil.HiByte(ConvertUtil.HiWord(param)));
			_buffer.Add(ConvertUtil.LoByte(ConvertUtil.HiWord(param)));
			_buffer.Add(ConvertUtil.HiByte(ConvertUtil.LoWord(param)));
			_buffer.Add(ConvertUtil.LoByte(ConvertUtil.LoWord(param)));
		}

		/// <summary>
		/// Adds the given parameter to the request messages.
		/// </summary>
		/// <param name="param">The parameter to add to the <see cref="Request"/>.</param>
		public void AppendInt32Param(Int32 param)
		{
			// The cast keeps the bits, so -1 is sent as four 0xFF bytes.
			AppendUInt32Param((uint)param);
		}

		/// <summary>
		/// Adds an entire byte-buffer. Useful for embedding an older or custom command buffer
		/// into the current <see cref="Request"/>.
		/// </summary>
		/// <param name="buffer">A prebuild raw byte-buffer.</param>
		public void AppendParams(byte[] buffer)
		{
			_buffer.AddRange(buffer);
		}

		/// <summary>
		/// Sets the message-length-field and appends the checksum to the buffer.
		/// </summary>
		public void Complete()
		{
			// - 4 compensates for the computer lead character, the device address number, the device-frame-number, and the message length itself.
			_buffer[Offset.MessageLength] = Convert.ToByte(_buffer.Count - 4);

			// XOR-ing gets the checksum
			byte crc = 0;
			// Starting at 1 leaves the lead character out of the checksum. For header 255,1,0,0
			// and body 0x41, the length is 1 and the checksum is 1^0^1^0x41 = 0x41. A body over
			// 255 bytes makes the length conversion throw. Call Complete only once, because a
			// second call counts the first checksum in the length.
			for (int i = 1; i < _buffer.Count; i++)
			{
				crc ^= _buffer[i];
			}

			// Add the checksum at the end
			_buffer.Add(crc);
		}
	}
}
