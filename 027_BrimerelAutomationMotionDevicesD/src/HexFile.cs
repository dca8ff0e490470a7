/*
 * Reads and writes Intel HEX text to and from a MemoryImage addressed with 32-bit byte addresses.
 * ReadHexFile scans for ':' records and decodes them through GetHexByte and GetHexWord, which keep
 * a per-record modulo-256 sum that must end at zero. Extended linear address records set the upper
 * 16 bits added to later data offsets. WriteHexFile walks the image's defined bytes and emits data
 * records of up to 16 bytes, with a linear address record whenever the upper half changes, then an
 * EOF record holding the execution address. Disposing the reader or writer also closes the stream.
 */
using System;
using System.IO;
using System.Globalization;

namespace Brimerel.Automation.Motion.Devices.DalveRo
{
    public static class HexFile
    {
        /// <summary>
        /// Codes found in the fourth byte of each record; any other value makes ReadHexFile throw.
        /// </summary>
        private enum RecordType
        {
            Data=0,
            EOF=1,
            LinearAddress=4
        };

		/// <summary>
		/// Converts one character to 0..15 in either letter case, e.g. 'c' and 'C' both give 12;
		/// end of stream or any other character throws BadImageFormatException.
		/// </summary>
		private static byte GetHexNybble(StreamReader reader)
		{
		    int i = reader.Read();
		    if (i < 0)
			{
		        throw new BadImageFormatException("Premature end of file.");
			}
		    if (i >= '0'  &&  i <= '9')
			{
		        return (byte)(i - '0');
			}
		    if (i >= 'a'  &&  i <= 'f')
			{
		        return (byte)(i - 'a' + 10);
			}
		    if (i >= 'A'  &&  i <= 'F')
			{
		        return (byte)(i - 'A' + 10);
			}
		    throw new BadImageFormatException("Illegal hex digit found.");
		}

		/// <summary>
		/// Combines two digits high nybble first, e.g. "3A" gives 0x3A, and adds the byte to the
		/// running sum, which wraps modulo 256.
		/// </summary>
		private static byte GetHexByte(StreamReader reader, ref byte checkSum)
		{
		    byte x = GetHexNybble(reader);
		    x = (byte)((x << 4) | GetHexNybble(reader));
		    checkSum = (byte)(checkSum + x);
		    return x;
		}

		/// <summary>
		/// Big-endian, e.g. "1234" gives 0x1234; both bytes count toward the checksum.
		/// </summary>
		private static ushort GetHexWord(StreamReader reader, ref byte checkSum)
		{
		    ushort x = GetHexByte(reader, ref checkSum);
		    x = (ushort)((x << 8) | GetHexByte(reader, ref checkSum));
		    return x;
		}

		/// <summary>
		/// Fills memory until an EOF record or end of stream; if the stream ends first,
		/// ExecutionAddress is left unchanged.
		/// </summary>
		public static void ReadHexFile(Stream inputStream, MemoryImage memory)
		{
		    if (memory == null)
			{
		        throw new ArgumentNullException("memory");
			}

		    using (StreamReader reader = new StreamReader(inputStream))
			{
		        uint baseAddress = 0;
		        uint offset;
		        byte recordType;
		        while (true)
				{
		            int c = reader.Read();
		            if (c < 0)
					{
						return;
					}

		            // Characters between records, such as line endings, are skipped until the next
		            // start code.
		            if (c != ':')
					{
						continue;
					}

		            // The sum restarts per record so it covers length, offset, type, payload and
		            // the trailing checksum byte.
		            byte checkSum = 0;
		            byte recordLength = GetHexByte(reader, ref checkSum);
		            offset = GetHexWord(reader, ref checkSum);
		            recordType = GetHexByte(reader, ref checkSum);

		            switch ((RecordType)recordType)
					{
		                case RecordType.Data:
		                    while (recordLength != 0)
							{
		                        // Offset is a uint, so a record that runs past 0xFFFF keeps
		                        // counting upward instead of wrapping.
		                        memory[baseAddress + offset] = GetHexByte(reader, ref checkSum);
		                        ++offset;
		                        --recordLength;
							}
		                    break;

		                case RecordType.LinearAddress:
		                    if (recordLength != 2)
							{
		                        throw new BadImageFormatException("Illegal LinearAddress record size in hex file.");
							}
		                    // Payload 0001 gives base 0x10000.
		                    baseAddress = ((uint)GetHexWord(reader, ref checkSum) << 16);
		                    break;

		                case RecordType.EOF:
		                    break;

		                default:
		                    throw new BadImageFormatException("Invalid record type in hex file.");
					}

		            GetHexByte(reader, ref checkSum); // read the checksum (last byte in the record)
		            // A valid record sums to zero, e.g. bytes 01 00 00 00 41 sum to 0x42, so the
		            // checksum byte is 0xBE.
		            if ((checkSum & 255) != 0)
					{
						throw new BadImageFormatException("Checksum error before address " +
							(baseAddress + offset).ToString(CultureInfo.InvariantCulture));
					}

					// EOF record type ends processing
		            if (recordType == (byte)RecordType.EOF)
					{
						break;
					}
				}

		        // After the EOF record, offset holds that record's address field, giving the last
		        // linear base plus it.
		        memory.ExecutionAddress = baseAddress + offset;
			}
		}

		/// <summary>
		/// Emits lowercase digits, which GetHexNybble accepts.
		/// </summary>
		private static void PutHexByte(StreamWriter writer, ref byte checkSum, byte value)
		{
		        writer.Write(String.Format(NumberFormatInfo.InvariantInfo, "{0:x2}", value));
		        checkSum = (byte)(checkSum + value);
		}

		private static void PutHexWord(StreamWriter writer, ref byte checkSum, ushort value)
		{
		        PutHexByte(writer, ref checkSum, (byte)((value >> 8) & 255));
		        PutHexByte(writer, ref checkSum, (byte)(value & 255));
		}

		/// <summary>
		/// The last byte is the two's complement of the sum so far, e.g. address 0x00012345 yields
		/// :020000040001f9.
		/// </summary>
		private static void PutLinearAddressRecord(StreamWriter writer, uint address)
		{
		        byte checkSum = 0;
		        writer.Write(":");
		        PutHexByte(writer, ref checkSum, 2);
		        PutHexWord(writer, ref checkSum, 0);
		        PutHexByte(writer, ref checkSum, (byte)RecordType.LinearAddress);
		        PutHexWord(writer, ref checkSum, (ushort)(address >> 16));
		        PutHexByte(writer, ref checkSum, (byte)(-checkSum));
		        writer.WriteLine();
		}

		public static void WriteHexFile(Stream outputStream, MemoryImage memory)
		{
		    if (memory == null)
			{
		        throw new ArgumentNullException("memory");
			}

		    using (StreamWriter writer = new StreamWriter(outputStream))
			{
		        // No masked address can equal this value, so the first defined byte always gets a
		        // linear address record.
		        uint linearAddress = 0xffffffff;
		        byte checkSum;
		        uint address = 0;
		        while (true)
				{
		            // Address 0 is tested directly on the first pass; afterwards FindNextAddress
		            // supplies the next address, and a result of 0 ends the loop.
		            if (address != 0)
					{
						address = memory.FindNextAddress(address);
						if (address == 0)
						{
							break;
						}
					}

		            if (memory.IsDefined(address))
					{
		                if ((address & 0xffff0000) != linearAddress)
						{
		                    PutLinearAddressRecord(writer, address);
		                    linearAddress = (address & 0xffff0000);
						}

		                byte i;
		                // Counts consecutive defined bytes up to 16, e.g. bytes defined at 0x100
		                // to 0x113 give a first record of 16 bytes.
		                for (i = 1; i < 16; ++i)
						{
		                    if (!memory.IsDefined(address + i))
							{
								break;
							}
						}

		                checkSum = 0;
		                writer.Write(":");
		                PutHexByte(writer, ref checkSum, i);
		                PutHexWord(writer, ref checkSum, (ushort)address);
		                PutHexByte(writer, ref checkSum, (byte)RecordType.Data);
		                for (uint j = 0; j < i; ++j)
						{
		                    PutHexByte(writer, ref checkSum, memory[address + j]);
						}
		                PutHexByte(writer, ref checkSum, (byte)(-checkSum));
		                writer.WriteLine();

		                // Lands on the last byte written; the increment below moves past it.
		                address += (uint)(i - 1);
					}
				    ++address;
				}

		        // put the execution address
		        if ((memory.ExecutionAddress & 0xffff0000) != linearAddress)
				{
		            PutLinearAddressRecord(writer, memory.ExecutionAddress);
		            linearAddress = (address & 0xffff0000);
				}
		        checkSum = 0;
		        writer.Write(":");
		        PutHexByte(writer, ref checkSum, 0);
		        PutHexWord(writer, ref checkSum, (ushort)(memory.ExecutionAddress & 0xffff));
		        PutHexByte(writer, ref checkSum, (byte)RecordType.EOF);
		        PutHexByte(writer, ref checkSum, (byte)(-checkSum));
		        writer.WriteLine();

		        writer.Flush();
			}
		}
	}
}
