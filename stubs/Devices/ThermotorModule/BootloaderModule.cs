// Stand-in for the bootloader of a motion module: a module at one bus address that answers the
// loader command packets (command byte + little-endian arguments; reply = status byte + fields)
// over an in-memory ITransportLayer. It keeps its memory regions in arrays of file-format bytes:
// region 0 is flash (pages must be erased before a write can set bits again), the others take
// writes as they come (EEPROM). Writes wait in a buffer until MemoryFlush.
using System;
using System.Collections.Generic;
using System.Text;
using Brimerel.Automation.Motion.Devices.Common;

namespace ThermotorModuleSim
{
    public class BootloaderModule : ITransportLayer
    {
        public class Region
        {
            public string Name;
            public byte BytesPerWord, BytesPerFileWord, AddressesPerWord;
            public ushort PageSize, NumberOfPages;
            public uint StartAddress, ErasedState;
            public bool IsFlash;
            public byte[] Data;

            public uint EndAddress { get { return StartAddress + (uint)PageSize * NumberOfPages * AddressesPerWord; } }
            public int PageBytes { get { return PageSize * BytesPerFileWord; } }

            public byte ErasedByte(int offset)
            {
                return (byte)(ErasedState >> (8 * (offset % BytesPerFileWord)));
            }
        }

        private const byte Success = 0x00, UnknownCommand = 0x10, ShortCommandPacket = 0x11, InvalidArg = 0x21,
            Sequence = 0x06, NoMemorySeekIssued = 0x78, AddressNotInRegion = 0x79, EndOfRegionEncountered = 0x7A;

        public readonly List<Region> Regions = new List<Region>();
        public ulong BusAddress = 120;
        public string Id = "TMX-BOOT";
        public string Options = "FLASH EEPROM CRC32";
        public ushort ProtocolVersion = 2, MinProtocol = 1;
        public ushort Major = 1, Minor = 4;
        public string BuildDate = "20240115-0930";
        public int ResetCount;
        /// <summary>Command codes seen, in order (for a run's log).</summary>
        public readonly List<byte> Log = new List<byte>();

        private Region seekRegion;
        private int seekOffset;
        private readonly List<KeyValuePair<int, byte>> writeBuffer = new List<KeyValuePair<int, byte>>();
        private Region writeRegion;
        private byte failNext;

        public BootloaderModule()
        {
            AddRegion("flash", 2, 2, 1, 64, 16, 0x0000, 0xFFFF, true);
            AddRegion("eeprom", 1, 1, 1, 32, 4, 0x8000, 0xFF, false);
            AddRegion("config", 3, 4, 2, 8, 1, 0xF000, 0x00FFFFFF, false);
        }

        public Region AddRegion(string name, byte bytesPerWord, byte bytesPerFileWord, byte addressesPerWord,
            ushort pageSize, ushort pages, uint start, uint erased, bool flash)
        {
            Region r = new Region
            {
                Name = name, BytesPerWord = bytesPerWord, BytesPerFileWord = bytesPerFileWord, AddressesPerWord = addressesPerWord,
                PageSize = pageSize, NumberOfPages = pages, StartAddress = start, ErasedState = erased, IsFlash = flash,
                Data = new byte[pageSize * pages * bytesPerFileWord]
            };
            for (int i = 0; i < r.Data.Length; i++) r.Data[i] = r.ErasedByte(i);
            Regions.Add(r);
            return r;
        }

        /// <summary>The next command answers with this status instead of running.</summary>
        public void FailNext(byte status) { failNext = status; }

        public void Transaction(ulong address, byte[] cmd, out byte[] result)
        {
            if (address != BusAddress)
                throw new TransportLayerException("No reply from module " + address + ".");
            result = Handle(cmd);
        }

        /// <summary>Runs one command packet and returns the reply packet.</summary>
        public byte[] Handle(byte[] cmd)
        {
            if (cmd == null || cmd.Length < 1) return new byte[] { ShortCommandPacket };
            byte code = cmd[0];
            Log.Add(code);
            int replyLength = ReplyLength(code);
            byte[] reply = new byte[replyLength];
            if (failNext != 0)
            {
                reply[0] = failNext;
                failNext = 0;
                return reply;
            }
            if (writeBuffer.Count > 0 && code != 108 && code != 109 && code != 106)
            {
                reply[0] = Sequence;
                return reply;
            }
            reply[0] = Run(code, cmd, reply);
            return reply;
        }

        private static int ReplyLength(byte code)
        {
            switch (code)
            {
                case 0: case 3: return 21;
                case 1: case 110: return 5;
                case 2: return 25;
                case 104: return 36;
                case 107: return 33;
                default: return 1;
            }
        }


        private byte Run(byte code, byte[] cmd, byte[] reply)
        {
            int need = code == 104 || code == 107 || code == 110 ? 3 : code == 105 || code == 108 ? 5 : code == 109 ? 35 : 1;
            if (cmd.Length < need) return ShortCommandPacket;
            switch (code)
            {
                case 0: PutString(Id, reply, 1); return Success;
                case 3: PutString(Options, reply, 1); return Success;
                case 1:
                    BitConverter.GetBytes(ProtocolVersion).CopyTo(reply, 1);
                    BitConverter.GetBytes(MinProtocol).CopyTo(reply, 3);
                    return Success;
                case 2:
                    BitConverter.GetBytes(Major).CopyTo(reply, 1);
                    BitConverter.GetBytes(Minor).CopyTo(reply, 3);
                    PutString(BuildDate, reply, 5);
                    return Success;
                case 104:
                {
                    int index = BitConverter.ToUInt16(cmd, 1);
                    if (index >= Regions.Count) return Success; // all zero: PageSize 0 ends the list
                    Region r = Regions[index];
                    PutString(r.Name, reply, 1);
                    reply[21] = r.BytesPerWord; reply[22] = r.BytesPerFileWord; reply[23] = r.AddressesPerWord;
                    BitConverter.GetBytes(r.PageSize).CopyTo(reply, 24);
                    BitConverter.GetBytes(r.NumberOfPages).CopyTo(reply, 26);
                    BitConverter.GetBytes(r.StartAddress).CopyTo(reply, 28);
                    BitConverter.GetBytes(r.ErasedState).CopyTo(reply, 32);
                    return Success;
                }
                case 105:
                {
                    int offset;
                    Region r = Find(BitConverter.ToUInt32(cmd, 1), out offset);
                    if (r == null) return AddressNotInRegion;
                    int page = offset / r.PageBytes * r.PageBytes;
                    for (int i = page; i < page + r.PageBytes; i++) r.Data[i] = r.ErasedByte(i);
                    return Success;
                }
                case 106:
                    foreach (KeyValuePair<int, byte> w in writeBuffer)
                        writeRegion.Data[w.Key] = writeRegion.IsFlash ? (byte)(writeRegion.Data[w.Key] & w.Value) : w.Value;
                    writeBuffer.Clear();
                    return Success;
                case 108:
                {
                    int offset;
                    Region r = Find(BitConverter.ToUInt32(cmd, 1), out offset);
                    seekRegion = r;
                    seekOffset = offset;
                    return r == null ? AddressNotInRegion : Success;
                }
                case 107:
                case 109:
                case 110:
                {
                    int len = BitConverter.ToUInt16(cmd, 1);
                    if (seekRegion == null) return NoMemorySeekIssued;
                    if (len > (code == 110 ? 4096 : 32)) return InvalidArg;
                    if (seekOffset + len > seekRegion.Data.Length) return EndOfRegionEncountered;
                    if (code == 107)
                        Array.Copy(seekRegion.Data, seekOffset, reply, 1, len);
                    else if (code == 109)
                    {
                        writeRegion = seekRegion;
                        for (int i = 0; i < len; i++) writeBuffer.Add(new KeyValuePair<int, byte>(seekOffset + i, cmd[3 + i]));
                    }
                    else
                        BitConverter.GetBytes(Crc32(seekRegion.Data, seekOffset, len)).CopyTo(reply, 1);
                    seekOffset += len;
                    return Success;
                }
                case 83:
                    ResetCount++;
                    return Success;
                default:
                    return UnknownCommand;
            }
        }

        /// <summary>The region holding a device address, and the file-byte offset of its word.</summary>
        public Region Find(uint address, out int offset)
        {
            foreach (Region r in Regions)
            {
                if (address >= r.StartAddress && address < r.EndAddress)
                {
                    offset = (int)((address - r.StartAddress) / r.AddressesPerWord * r.BytesPerFileWord);
                    return r;
                }
            }
            offset = 0;
            return null;
        }

        /// <summary>CRC-32 (reflected, polynomial 0xEDB88320, start and final XOR 0xFFFFFFFF).</summary>
        public static uint Crc32(byte[] data, int offset, int length)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return crc ^ 0xFFFFFFFF;
        }

        private static void PutString(string s, byte[] buffer, int offset)
        {
            byte[] text = Encoding.ASCII.GetBytes(s);
            Array.Copy(text, 0, buffer, offset, Math.Min(text.Length, 20));
        }
    }
}
