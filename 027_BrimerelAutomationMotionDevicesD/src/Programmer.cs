/*
 * Erases, programs, reads back and verifies a device's memory regions through a ThermotorLoader,
 * moving images through HexFile. GetRegionList asks the device for region geometry until one
 * reports page size zero, and each public operation starts from that list minus excluded names.
 * Device addresses map to MemoryImage offsets as address / AddressesPerWord * BytesPerFileWord,
 * and bytes the image leaves undefined stand for the region's erase pattern. Data moves in
 * ByteArrayLength chunks after a MemorySeek, while fast verification compares CRC-32 values over
 * chunks of up to MaxMemoryCheckLength bytes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Collections.ObjectModel;

namespace Brimerel.Automation.Motion.Devices.DalveRo
{
	public static class Programmer
	{
		/// <summary>
		/// Start value and final XOR for the host CRC in CheckRegion, which must match the device's
		/// MemoryCheck result.
		/// </summary>
		private const uint CRC32_Initial_State = 0xffffffff;
		private const uint CRC32_FinalXOR = 0xffffffff;

		/// <summary>
		/// Splits ErasedState little-endian into one file word, e.g. 0x00FFFFFF with 4 bytes gives
		/// FF FF FF 00; widths other than 4 or 2 yield one byte. Callers index it with offset
		/// modulo its length.
		/// </summary>
		private static byte[] GetEraseVector(MemoryRegionInfo r)
		{
		    byte[] eraseVector;

		    if (r.BytesPerFileWord == 4)
			{
		        eraseVector = new byte[4];
		        eraseVector[0] = (byte)(r.ErasedState & 255);
		        eraseVector[1] = (byte)((r.ErasedState >> 8) & 255);
		        eraseVector[2] = (byte)((r.ErasedState >> 16) & 255);
		        eraseVector[3] = (byte)((r.ErasedState >> 24) & 255);
			}
		    else if (r.BytesPerFileWord == 2)
			{
		        eraseVector = new byte[2];
		        eraseVector[0] = (byte)(r.ErasedState & 255);
		        eraseVector[1] = (byte)((r.ErasedState >> 8) & 255);
			}
		    else
			{
		        eraseVector = new byte[1];
		        eraseVector[0] = (byte)(r.ErasedState & 255);
			}
		    return eraseVector;
		}

		/// <summary>
		/// For each page, skips the device entirely when every defined byte already equals the
		/// erase pattern; otherwise rewrites the whole page, filling undefined bytes with that
		/// pattern, then flushes.
		/// </summary>
		private static void ProgramRegion(ThermotorLoader loader, MemoryImage memory, MemoryRegionInfo r)
		{
            byte[] eraseVector = GetEraseVector(r);

		    for (uint page=0; page<r.NumberOfPages; ++page)
			{
		        // E.g. PageSize 64 and 2 addresses per word put page 1 at StartAddress + 128; with
		        // 3 bytes per file word that is offset 192 and 192 bytes.
		        uint address = r.StartAddress + page * r.AddressesPerWord * r.PageSize;
		        uint fileAddress = (address / r.AddressesPerWord * r.BytesPerFileWord);
		        uint byteCount = (uint)r.PageSize * (uint)r.BytesPerFileWord;

		        // does page contain anything that needs programming?
		        bool programNeeded = false;
		        for (uint j=fileAddress; j<fileAddress+byteCount; ++j)
				{
		            if (memory.IsDefined(j) && memory[j] != eraseVector[j%eraseVector.Length])
					{
		                programNeeded = true;
		                break;
					}
				}

		        if (programNeeded)
				{
		            // MemoryWrite carries no address, so this seek fixes where the following
		            // chunks go.
		            loader.MemorySeek(address);

		            while (byteCount != 0)
					{
		                ushort len = (ThermotorLoader.ByteArrayLength <= byteCount) ? (ushort)ThermotorLoader.ByteArrayLength : (ushort)byteCount;

		                // Always full length because MemoryWrite copies ByteArrayLength bytes from
		                // the buffer; only len of them count.
		                byte[] wBuf = new byte[ThermotorLoader.ByteArrayLength];
		                for (uint i=0; i<len; ++i)
						{
		                    if (memory.IsDefined(fileAddress))
							{
		                        wBuf[i] = memory[fileAddress];
							}
		                    else
							{
		                        wBuf[i] = eraseVector[fileAddress%eraseVector.Length];
							}
		                    ++fileAddress;
						}

		                loader.MemoryWrite(len, wBuf);

		                byteCount -= len;
					}

		            // Issued once per page, after all its writes.
		            loader.MemoryFlush();
				}
			}
		}

		/// <summary>
		/// Erases by the first device address of each page, using the same stride as ProgramRegion.
		/// </summary>
		private static void EraseRegion(ThermotorLoader loader, MemoryRegionInfo r)
		{
		    for (uint page=0; page<r.NumberOfPages; ++page)
			{
		        uint address = r.StartAddress + page * r.PageSize * r.AddressesPerWord;

		        loader.MemoryErasePage(address);
			}
		}

		/// <summary>
		/// Reads the whole region in order, so every byte of its image range becomes defined, e.g.
		/// 2 pages of 1024 words at 2 bytes give 4096 bytes in 128 reads.
		/// </summary>
		private static void ReadRegion(ThermotorLoader loader, MemoryImage memory, MemoryRegionInfo r)
		{
		    loader.MemorySeek(r.StartAddress);

		    uint fileAddress = r.StartAddress / r.AddressesPerWord * r.BytesPerFileWord;
		    uint byteCount = (uint)r.PageSize * (uint)r.NumberOfPages * r.BytesPerFileWord;

		    while (byteCount != 0)
			{
		        ushort len = (ThermotorLoader.ByteArrayLength <= byteCount) ? (ushort)ThermotorLoader.ByteArrayLength : (ushort)byteCount;

		        byte[] rBuf;
		        loader.MemoryRead(len, out rBuf);

		        for (uint i=0; i<len; ++i)
				{
		            memory[fileAddress] = rBuf[i];
		            ++fileAddress;
				}

		        byteCount -= len;
			}
		}

		/// <summary>
		/// Compares only bytes the image defines; on the first mismatch it returns false with the
		/// image offset converted back to a device word address.
		/// </summary>
		private static bool VerifyRegion(
		    ThermotorLoader loader,
		    MemoryImage memory,
		    MemoryRegionInfo r,
		    out uint failAddress
		    )
		{
		    loader.MemorySeek(r.StartAddress);

		    uint fileAddress = r.StartAddress / r.AddressesPerWord * r.BytesPerFileWord;
		    uint byteCount = (uint)r.PageSize * (uint)r.NumberOfPages * r.BytesPerFileWord;

		    while (byteCount != 0)
			{
		        ushort len = (ThermotorLoader.ByteArrayLength <= byteCount) ? (ushort)ThermotorLoader.ByteArrayLength : (ushort)byteCount;

		        byte[] rBuf;
		        loader.MemoryRead(len, out rBuf);

		        for (uint i=0; i<len; ++i)
				{
		            if (memory.IsDefined(fileAddress)  &&  rBuf[i] != memory[fileAddress])
					{
		                // E.g. offset 769 with 2 addresses and 3 bytes per word gives 1538 / 3 =
		                // 512, i.e. 0x200.
		                failAddress = (fileAddress * r.AddressesPerWord / r.BytesPerFileWord);
		                return false;
					}
		            ++fileAddress;
				}

		        byteCount -= len;
			}

		    failAddress = 0;
		    return true;
		}

		/// <summary>
		/// Processes the bits of b least significant first, shifting once per bit and XORing
		/// 0xEDB88320 when the bit differs from the low bit of the checksum (reflected CRC-32).
		/// CheckRegion compares the result to MemoryCheck, so any change here affects every
		/// comparison.
		/// </summary>
		private static void CRC32(ref uint checksum, byte b)
		{
		    for (int i=0; i<8; ++i)
			{
		        if (((checksum ^ b) & 1) != 0)
				{
		            checksum = (checksum >> 1) ^ 0xEDB88320;
				}
		        else
				{
		            checksum >>= 1;
				}
		        b >>= 1;
			}
		}

		/// <summary>
		/// Has the device checksum each chunk and compares it with a CRC over the same bytes from
		/// the image, undefined bytes counted as the erase pattern, so the whole region is checked
		/// rather than only defined bytes.
		/// </summary>
		private static bool CheckRegion(
		    ThermotorLoader loader,
		    MemoryImage memory,
		    MemoryRegionInfo r,
		    out uint failAddress
		    )
		{
		    byte[] eraseVector = GetEraseVector(r);

		    loader.MemorySeek(r.StartAddress);

		    uint fileAddress = r.StartAddress / r.AddressesPerWord * r.BytesPerFileWord;
		    uint byteCount = (uint)r.PageSize * (uint)r.NumberOfPages * r.BytesPerFileWord;

		    while (byteCount != 0)
			{
		        // E.g. a 10000-byte region is checked as 4096, 4096 and 1808 bytes.
		        ushort len = (ThermotorLoader.MaxMemoryCheckLength <= byteCount) ? (ushort)ThermotorLoader.MaxMemoryCheckLength : (ushort)byteCount;

		        uint fileSum;
		        loader.MemoryCheck(len, out fileSum);

		        uint checkSum = CRC32_Initial_State;
		        for (uint i=0; i<len; ++i)
				{
		            byte b;
		            if (memory.IsDefined(fileAddress))
					{
		                b = memory[fileAddress];
					}
		            else
					{
		                b = eraseVector[fileAddress%eraseVector.Length];
					}
		            CRC32(ref checkSum, b);
		            ++fileAddress;
				}
		        checkSum ^= CRC32_FinalXOR;

		        if (checkSum != fileSum)
				{
		            // Reports the device address at the start of the failing chunk, not the exact
		            // byte.
		            failAddress = ((fileAddress-len) * r.AddressesPerWord / r.BytesPerFileWord);
		            return false;
				}

		        byteCount -= len;
			}

		    failAddress = 0;
		    return true;
		}

		/// <summary>
		/// Region numbers are queried from 0 upward, and the returned list keeps the device's
		/// order. Exclusions match whole names through Contains.
		/// </summary>
		public static Collection<MemoryRegionInfo> GetRegionList(ThermotorLoader loader,
		    Collection<string> exclusions)
		{
		    if (loader == null)
			{
		        throw new ArgumentNullException("loader");
			}
		    if (exclusions == null)
			{
		        throw new ArgumentNullException("exclusions");
			}

		    Collection<MemoryRegionInfo> regions = new Collection<MemoryRegionInfo>();
		    for (ushort region=0; true; ++region)
			{
		        string name;
		        byte bytesPerWord, bytesPerFileWord, addressesPerWord;
		        ushort pageSize, numberOfPages;
		        uint startAddress, erasedState;
		        loader.MemoryInfo(
		            region,
		            out name,
		            out bytesPerWord,
		            out bytesPerFileWord,
		            out addressesPerWord,
		            out pageSize,
		            out numberOfPages,
		            out startAddress,
		            out erasedState
		            );

		        // PageSize == 0 is a sentinel used to see if a legit region is present
		        if (pageSize == 0)
				{
		            break;
				}
		        if (!exclusions.Contains(name))
				{
		            regions.Add(
		                new MemoryRegionInfo(
		                    name,
		                    bytesPerWord,
		                    bytesPerFileWord,
		                    addressesPerWord,
		                    pageSize,
		                    numberOfPages,
		                    startAddress,
		                    erasedState));
				}
			}
		    return regions;
		}

		public static void Program(ThermotorLoader loader,
		    Collection<string> exclusions,
		    string hexFileName)
		{
		    MemoryImage memory = new MemoryImage();

		    using (FileStream inputfile = new FileStream(hexFileName, FileMode.Open, FileAccess.Read))
			{
		        HexFile.ReadHexFile(inputfile, memory);
			}

		    Program(loader, exclusions, memory);
		}

		/// <summary>
		/// Only the first listed region is erased, and it is programmed last, after all others;
		/// because exclusions filter the list first, excluding a name can change which region this
		/// is.
		/// </summary>
		public static void Program(ThermotorLoader loader,
		    Collection<string> exclusions,
		    MemoryImage memory)
		{
		    Collection<MemoryRegionInfo> regions = GetRegionList(loader, exclusions);

		    // With no regions nothing is sent beyond the region queries.
		    if (regions.Count == 0)
			{
		        return;
			}

		    EraseRegion(loader, regions[0]);

		    for (int i=1; i<regions.Count; ++i)
			{
		        ProgramRegion(loader, memory, regions[i]);
			}

		    ProgramRegion(loader, memory, regions[0]);
		}

		/// <summary>
		/// Erases every page of every listed region.
		/// </summary>
		public static void Erase(ThermotorLoader loader,
		    Collection<string> exclusions)
		{
		    Collection<MemoryRegionInfo> regions = GetRegionList(loader, exclusions);

		    foreach (MemoryRegionInfo region in regions)
			{
		        EraseRegion(loader, region);
			}
		}

		public static void Read(ThermotorLoader loader,
		    Collection<string> exclusions,
		    string hexFileName)
		{
		    MemoryImage memory = Read(loader, exclusions);

		    // FileMode.Create replaces any existing file.
		    using (FileStream outputfile = new FileStream(hexFileName, FileMode.Create, FileAccess.Write))
			{
		        HexFile.WriteHexFile(outputfile, memory);
			}
		}

		public static MemoryImage Read(ThermotorLoader loader,
		    Collection<string> exclusions)
		{
		    MemoryImage memory = new MemoryImage();
		    Collection<MemoryRegionInfo> regions = GetRegionList(loader, exclusions);

		    foreach (MemoryRegionInfo region in regions)
			{
		        ReadRegion(loader, memory, region);
			}

		    return memory;
		}

		public static void Verify(ThermotorLoader loader,
		    Collection<string> exclusions,
		    string hexFileName,
		    bool byteForByte)
		{
		    MemoryImage memory = new MemoryImage();

		    using (FileStream inputfile = new FileStream(hexFileName, FileMode.Open, FileAccess.Read))
			{
		        HexFile.ReadHexFile(inputfile, memory);
			}

		    Verify(loader, exclusions, memory, byteForByte);
		}

		/// <summary>
		/// Stops at the first region that fails and throws ThermotorLoaderException with code
		/// VerifyFailed, the region name and the word address; returning means all listed regions
		/// matched.
		/// </summary>
		public static void Verify(ThermotorLoader loader,
		    Collection<string> exclusions,
		    MemoryImage memory,
		    bool byteForByte)
		{
		    if (loader == null)
			{
		        throw new ArgumentNullException("loader");
			}
		    if (exclusions == null)
			{
		        throw new ArgumentNullException("exclusions");
			}
		    if (memory == null)
			{
		        throw new ArgumentNullException("memory");
			}

		    Collection<MemoryRegionInfo> regions = GetRegionList(loader, exclusions);

		    ushort protocol, minProtocol;
		    loader.Protocol(out protocol, out minProtocol);
		    // Below protocol 2 the per-chunk CRC path is not used, whatever the caller passed.
		    if (protocol < 2)
			{
		        // Early protocols support only byteForByte mode.
		        byteForByte = true;
			}

		    foreach (MemoryRegionInfo region in regions)
			{
		        uint address;
		        if (byteForByte)
				{
		            if (!VerifyRegion(loader, memory, region, out address))
					{
		                ThermotorLoaderException x =
		                    new ThermotorLoaderException(
		                    String.Format(CultureInfo.InvariantCulture,
		                        "Verify failed in {0} at word 0x{1:x}.", region.Name, address));
		                x.ModuleErrorCode=(byte)ThermotorLoader.ModuleErrorCodes.VerifyFailed;
		                throw x;
					}
				}
		        else
				{
		            if (!CheckRegion(loader, memory, region, out address))
					{
		                ThermotorLoaderException x=
		                    new ThermotorLoaderException(
		                    String.Format(CultureInfo.InvariantCulture,
		                        "Verify failed in {0} at word 0x{1:x}.", region.Name, address));
		                x.ModuleErrorCode=(byte)ThermotorLoader.ModuleErrorCodes.VerifyFailed;
		                throw x;
					}
				}
			}
		}
	}
}
