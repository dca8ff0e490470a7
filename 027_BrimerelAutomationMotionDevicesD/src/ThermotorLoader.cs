using System;
using System.Text;
using Brimerel.Automation.Motion.Devices.Common;

namespace Brimerel.Automation.Motion.Devices.DalveRo
{
	/// <summary>
	/// Each command is sent as a one-byte CommandCode followed by its arguments, written in host
	/// byte order by BitConverter. Each reply starts with a status byte, and HandleResultCode
	/// throws on any non-zero status before the payload is decoded.
	/// </summary>
	public class ThermotorLoader
	{
		/// <summary>
		/// These values are the command bytes sent on the wire, so each must match the code the
		/// module expects. Reordering the members is harmless, but changing a value is not.
		/// </summary>
		private enum CommandCode
		{
		    TM_ID=0,
		    TM_OPTIONS=3,
		    TM_PROTO=1,
		    TM_VERSION=2,
            TL_MEMORY_INFO = 104,
		    TL_MEMORY_ERASE_PAGE=105,
		    TL_MEMORY_FLUSH=106,
		    TL_MEMORY_READ=107,
		    TL_MEMORY_SEEK=108,
		    TL_MEMORY_WRITE=109,
		    TL_MEMORY_CHECK=110,
		    TM_RESET=83
		};

		/// <summary>
		/// These are the raw status bytes from reply byte 0. HandleResultCode casts any byte to
		/// this enum, so a value not listed here still throws, with the "Unknown ModuleErrorCode."
		/// message.
		/// </summary>
		public enum ModuleErrorCodes
		{
		    Success=0x00,
		    TransportIO=0x01,
		    TransportTxIO=0x02,
		    TransportRxIO=0x03,
		    TimedOut=0x04,
		    Checksum=0x05,
		    Sequence=0x06,
		    UnknownCommand=0x10,
		    ShortCommandPacket=0x11,
		    ShortResultPacket=0x12,
		    Unimplemented=0x20,
		    InvalidArg=0x21,
		    NoMemorySeekIssued=0x78,
		    AddressNotInRegion=0x79,
		    EndOfRegionEncountered=0x7A,
		    VerifyFailed=0x7B,
		    ResetByWatchdog=0x7D,
		    Fatal=0x7E,
		    Frinked=0x7F
		};

		/// <summary>
		/// Every string field in a reply is exactly this many bytes wide. The ID, options, build
		/// date and region name fields all use it, and the reply length checks below count on it.
		/// </summary>
		public const int IdentifierLength=20;
		/// <summary>
		/// This is the fixed data field width used in both directions. MemoryRead replies are 1 +
		/// 32 = 33 bytes and MemoryWrite commands are 1 + 2 + 32 = 35 bytes, whatever len is.
		/// </summary>
		public const int ByteArrayLength=32;
		/// <summary>
		/// This is the largest len that Programmer passes to MemoryCheck in one call.
		/// </summary>
		public const int MaxMemoryCheckLength=4096;

		/// <summary>
		/// Reads bytes until a zero byte or until maxLength characters have been read, whichever
		/// comes first. Each byte becomes the char with the same code. No byte past offset +
		/// maxLength - 1 is ever read.
		/// </summary>
		private static string BytesToString(byte[] buffer, int offset, int maxLength)
		{
		    StringBuilder text = new StringBuilder();
		    while (text.Length < maxLength  &&  buffer[offset] != 0)
			{
		        text.Append((char)buffer[offset++]);
			}
		    return text.ToString();
		}

		/// <summary>
		/// Copies at most maxLength characters and zero-fills the rest of the field. Each char is
		/// cast to byte, so only its low 8 bits are kept.
		/// </summary>
		private static void StringToBytes(string s, byte[] buffer, int offset, int maxLength)
		{
		    int i, l=s.Length;
		    if (l > maxLength)
			{
		        l = maxLength;
			}
		    for (i=0; i<l; i++)
			{
		        buffer[offset+i] = (byte)s[i];
			}
		    for (i=l; i<maxLength; i++)
			{
		        buffer[offset+i] = 0;
			}
		}

		public const ulong DefaultModuleAddress = 120;

		public ITransportLayer MessageTransport
		{
			get
			{
			    return this.messageTransport;
			}
			set
			{
			    this.messageTransport = value;
			}
		}

		public ulong Address
		{
			get
			{
			    return this.address;
			}
			set
			{
			    this.address = value;
			}
		}

		/// <summary>
		/// This stays null until it is set. Every command dereferences it, so calling a command
		/// before it is assigned throws NullReferenceException.
		/// </summary>
		private ITransportLayer messageTransport = null;
		/// <summary>
		/// Neither constructor assigns this field, so it starts at 0, not at DefaultModuleAddress.
		/// </summary>
		private ulong address;

		/// <summary>
		/// Returns only on Success. Any other byte throws, and the exception keeps the raw byte in
		/// ModuleErrorCode so the caller can test the exact status.
		/// </summary>
		private static void HandleResultCode(byte result)
		{
		    ModuleErrorCodes resultCode = (ModuleErrorCodes)result;
		    if (resultCode != ModuleErrorCodes.Success)
			{
		        ThermotorLoaderException e =
		            new ThermotorLoaderException(ModuleErrorCodesToString(resultCode));
		        e.ModuleErrorCode=result;
		        throw e;
			}
		}

		public ThermotorLoader()
		{
		}

		public ThermotorLoader(ITransportLayer messageTransport)
		{
		    this.messageTransport = messageTransport;
		}
    
		/// <summary>
		/// Returns a error message string from an error code.
		/// </summary>
		public static string ModuleErrorCodesToString(ModuleErrorCodes errorCode)
		{
		    switch (errorCode)
			{
				case ModuleErrorCodes.Success:
				    return "Command succeeded.";
				case ModuleErrorCodes.TransportIO:
				    return "Transport layer I/O error.";
				case ModuleErrorCodes.TransportTxIO:
				    return "Transport layer I/O error during command transmission.";
				case ModuleErrorCodes.TransportRxIO:
				    return "Transport layer I/O error during reply reception.";
				case ModuleErrorCodes.TimedOut:
				    return "Timed out waiting for a response.";
				case ModuleErrorCodes.Checksum:
				    return "The received packet had a checksum error.";
				case ModuleErrorCodes.Sequence:
				    return "The received packet had was out of sequence.";
				case ModuleErrorCodes.UnknownCommand:
				    return "Unknown command received.";
				case ModuleErrorCodes.ShortCommandPacket:
				    return "The command packet was too short to be valid.";
				case ModuleErrorCodes.ShortResultPacket:
				    return "The result packet was too short to be valid.";
				case ModuleErrorCodes.Unimplemented:
				    return "The command is presently unimplemented.";
				case ModuleErrorCodes.InvalidArg:
				    return "An argument had an invalid value.";
				case ModuleErrorCodes.NoMemorySeekIssued:
				    return "An attempt was to read or write memory before issuing a MemorySeek() command.";
				case ModuleErrorCodes.AddressNotInRegion:
				    return "The specified address is not in a valid memory region.";
				case ModuleErrorCodes.EndOfRegionEncountered:
				    return "An attempt was made to read or write past the end of the current memory region.";
				case ModuleErrorCodes.VerifyFailed:
				    return "Verification of programmed data failed.";
				case ModuleErrorCodes.ResetByWatchdog:
				    return "Module reset by hardware watchdog timer.";
				case ModuleErrorCodes.Fatal:
				    return "Fatal internal consistency error.";
				case ModuleErrorCodes.Frinked:
				    return "The device has been commandeered by lemurs.";
		        default:
		            return "Unknown ModuleErrorCode.";
			}
		}

		/// <summary>
		/// Reads the microcode ID string.
		/// </summary>
		public void Id(out string id)
		{
		    // The catch blocks only rethrow. Transport and loader exceptions, and any other
		    // exception, reach the caller unchanged. The other commands below use the same
		    // pattern.
		    try
			{
		        byte[] cmdBuf = new byte[1];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TM_ID;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				// The reply is 1 status byte plus the 20-byte ID, so 21 bytes. A shorter reply is
				// turned into a local ShortCommandPacket error, which throws before resultBuf is
				// indexed. Without this check an empty reply would throw IndexOutOfRangeException
				// instead.
				if (resultBuf.Length < 21)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
		        id = BytesToString(resultBuf, i, IdentifierLength);
		        i += IdentifierLength;
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// This function tells what compile time options were used to build
		/// the microcode. It has no arguments and returns the result as a string.
		/// </summary>
		public void Options(out string list)
		{
		    try
			{
		        byte[] cmdBuf = new byte[1];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TM_OPTIONS;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				// Same layout as Id: a status byte plus a 20-byte field, so longer option lists
				// come back cut to 20 characters.
				if (resultBuf.Length < 21)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
		        list = BytesToString(resultBuf, i, IdentifierLength);
		        i += IdentifierLength;
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Returns the tested protocol of the microcode as a 16-bit integer.
		/// </summary>
		public void Protocol(out ushort protocol, out ushort minProtocol)
		{
		    try
			{
		        byte[] cmdBuf = new byte[1];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TM_PROTO;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				// The reply is 1 status byte plus two 2-byte values, so 5 bytes.
				if (resultBuf.Length < 5)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
		        // Both values are decoded in host byte order by BitConverter. Verify reads
		        // protocol to decide whether checksum verification is allowed.
		        protocol = BitConverter.ToUInt16(resultBuf, i); i+=2;
		        minProtocol = BitConverter.ToUInt16(resultBuf, i); i+=2;
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Returns major and minor revision numbers and build date string
		/// of the microcode. The build date string format is "YYYYMMDD-HHMM".
		/// </summary>
		public void Version(out ushort major, out ushort minor, out string buildDate)
		{
		    try
			{
		        byte[] cmdBuf = new byte[1];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TM_VERSION;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				// The reply is 1 status byte, 2 bytes for major, 2 bytes for minor and a 20-byte
				// date field, so 25 bytes.
				if (resultBuf.Length < 25)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
		        major = BitConverter.ToUInt16(resultBuf, i); i+=2;
		        minor = BitConverter.ToUInt16(resultBuf, i); i+=2;
		        buildDate = BytesToString(resultBuf, i, IdentifierLength); i += IdentifierLength;
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Returns information about a specific memory region.
		/// </summary>
		public void MemoryInfo(
		    ushort region,
		    out string name, // up to 20 chars
		    out byte bytesPerWord, /* # bytes of raw data for one word */
		    out byte bytesPerFileWord, /* # bytes of file data for one word */
		    out byte addressesPerWord, /* connection addresses per word */
		    out ushort pageSize /* number of words in one page */,
		    out ushort numberOfPages /* number of consecutive pages in region */,
		    out uint startAddress /* address of start of region */,
		    out uint erasedState /* 8, 16, or 32 bits of this value */
			)
		{
		    try
			{
		        // The command is the code byte plus a 2-byte region index.
		        byte[] cmdBuf = new byte[3];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TL_MEMORY_INFO;
		        Array.Copy(
		            BitConverter.GetBytes(region), 0,
		            cmdBuf, i,
		            2);
		        i+=2;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				// The reply is 1 + 20 + 1 + 1 + 1 + 2 + 2 + 4 + 4 = 36 bytes. Fields must be
				// decoded in exactly this order.
				if (resultBuf.Length < 36)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
		        name = BytesToString(resultBuf, i, IdentifierLength); i += IdentifierLength;
		        bytesPerWord = resultBuf[i++];
		        bytesPerFileWord = resultBuf[i++];
		        addressesPerWord = resultBuf[i++];
		        pageSize = BitConverter.ToUInt16(resultBuf, i); i+=2;
		        numberOfPages = BitConverter.ToUInt16(resultBuf, i); i+=2;
		        startAddress = BitConverter.ToUInt32(resultBuf, i); i+=4;
		        erasedState = BitConverter.ToUInt32(resultBuf, i); i+=4;
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Erases the memory page containing the specified address.
		/// </summary>
		public void MemoryErasePage(uint address)
		{
		    try
			{
		        // The command is the code byte plus a 4-byte address, so 5 bytes.
		        byte[] cmdBuf = new byte[5];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TL_MEMORY_ERASE_PAGE;
		        Array.Copy(
		            BitConverter.GetBytes(address), 0,
		            cmdBuf, i,
		            4);
		        i+=4;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				// The reply holds only the status byte, as it does for Flush, Seek, Write and
				// Reset.
				if (resultBuf.Length < 1)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Transfers write buffer to Flash.
		/// Must be called after an arbitrary string of MemorySeek() and
		/// MemoryWrite() commands but before any other command, and before
		/// scanning that memory region is permitted.
		/// </summary>
		public void MemoryFlush()
		{
		    try
			{
		        byte[] cmdBuf = new byte[1];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TL_MEMORY_FLUSH;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				if (resultBuf.Length < 1)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Reads from memory.
		/// Set the pointer using MemorySeek().
		/// </summary>
		public void MemoryRead(ushort len, out byte[] data)
		{
		    try
			{
		        byte[] cmdBuf = new byte[3];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TL_MEMORY_READ;
		        Array.Copy(
		            BitConverter.GetBytes(len), 0,
		            cmdBuf, i,
		            2);
		        i+=2;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				// The reply always carries the full 32-byte data field, whatever len was
				// requested.
				if (resultBuf.Length < 33)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
		        // All 32 bytes are copied back. Programmer reads only the first len of them.
		        data = new byte[ByteArrayLength];
		        Array.Copy(
		            resultBuf, i,
		            data, 0,
		            ByteArrayLength);
		        i += ByteArrayLength;
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Sets read and write address pointer.
		/// Required before performing MemoryRead() or MemoryWrite() commands.
		/// May set any address from 0 (or 64K or 4GB with later protocols) to 4GB.
		/// Addresses inside a memory region and between two addresses that are
		/// multiples of the page size will be valid; PAGE_UNDEFINED otherwise
		/// </summary>
		public void MemorySeek(uint address)
		{
		    try
			{
		        byte[] cmdBuf = new byte[5];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TL_MEMORY_SEEK;
		        Array.Copy(
		            BitConverter.GetBytes(address), 0,
		            cmdBuf, i,
		            4);
		        i+=4;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				if (resultBuf.Length < 1)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Loads data into the write buffer. Buffer is 32 bytes long.
		/// To write Flash, call after doing a MemorySeek command.
		/// Call MemoryFlush when done, and before scanning that Flash.
		/// </summary>
		public void MemoryWrite(ushort len, byte[] data)
		{
		    try
			{
		        // The command is 1 code byte, 2 bytes for len and a 32-byte data field, so 35
		        // bytes.
		        byte[] cmdBuf = new byte[35];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TL_MEMORY_WRITE;
		        Array.Copy(
		            BitConverter.GetBytes(len), 0,
		            cmdBuf, i,
		            2);
		        i+=2;
		        // Exactly 32 bytes are always copied, so data must hold at least 32 bytes even
		        // when len is smaller. Otherwise Array.Copy throws ArgumentException before
		        // anything is sent.
		        Array.Copy(
		            data, 0,
		            cmdBuf, i,
		            ByteArrayLength);
		        i += ByteArrayLength;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				if (resultBuf.Length < 1)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Computes a 32-bit, word-wise CRC-32 checksum of a range in Flash from
		/// the current Flash address to that address plus len, inclusive.
		/// PAGE_UNDEFINED is treated as 0xFFFFFFFF.
		/// </summary>
		public void MemoryCheck(ushort len, out uint checksum)
		{
		    try
			{
		        byte[] cmdBuf = new byte[3];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TL_MEMORY_CHECK;
		        Array.Copy(
		            BitConverter.GetBytes(len), 0,
		            cmdBuf, i,
		            2);
		        i+=2;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				// The reply is 1 status byte plus a 4-byte checksum, so 5 bytes.
				if (resultBuf.Length < 5)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
		        checksum = BitConverter.ToUInt32(resultBuf, i); i+=4;
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}

		/// <summary>
		/// Stops the current microcode and invokes the application microcode.
		/// </summary>
		public void Reset()
		{
		    try
			{
		        byte[] cmdBuf = new byte[1];

		        /* transmit */

		        int i=0;
		        cmdBuf[i++] = (byte)CommandCode.TM_RESET;

		        byte[] resultBuf;
		        this.messageTransport.Transaction(this.Address, cmdBuf, out resultBuf);

				if (resultBuf.Length < 1)
				{
		            HandleResultCode((byte)ModuleErrorCodes.ShortCommandPacket);
				}
		        i=0;
		        HandleResultCode(resultBuf[i++]);
			}
		    catch (TransportLayerException)
			{
		        throw;
			}
		    catch (ThermotorLoaderException)
			{
		        throw;
			}
		}
	}
}
