using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Brimerel.Automation.Motion.Devices.Common;
using Brimerel.Automation.Motion.Devices.DalveRo;
using ThermotorModuleSim;
using Xunit;

namespace Brimerel.Automation.Motion.Devices.DalveRo.Tests
{
    public class LoaderTests
    {
        // flash words 0..0x3FF (file bytes 0..0x7FF), eeprom 0x8000.., config 0xF000 (file 0x1E000..)
        const string Firmware =
            ":10000000101112131415161718191A1B1C1D1E1F78\n" +
            ":0B800000454550524F4D2D4441544166\n" +
            ":020000040001F9\n" +
            ":08E00000010203000405060003\n" +
            ":020000040000FA\n" +
            ":00010001FE\n";

        static readonly Collection<string> None = new Collection<string>();

        static MemoryImage Image(string hex)
        {
            MemoryImage image = new MemoryImage();
            HexFile.ReadHexFile(new MemoryStream(Encoding.ASCII.GetBytes(hex)), image);
            return image;
        }

        static ThermotorLoader Loader(BootloaderModule module)
        {
            return new ThermotorLoader(module) { Address = ThermotorLoader.DefaultModuleAddress };
        }

        [Fact]
        public void BootloaderCommandsAnswer()
        {
            BootloaderModule module = new BootloaderModule();
            ThermotorLoader loader = Loader(module);
            string id, options, date; ushort p, minP, major, minor;
            loader.Id(out id); loader.Options(out options); loader.Protocol(out p, out minP); loader.Version(out major, out minor, out date);
            Assert.Equal("TMX-BOOT", id);
            Assert.Equal("FLASH EEPROM CRC32", options);
            Assert.Equal(new[] { 2, 1, 1, 4 }, new[] { (int)p, minP, major, minor });
            Assert.Equal("20240115-0930", date);
            string name; byte bpw, bpfw, apw; ushort page, pages; uint start, erased;
            loader.MemoryInfo(2, out name, out bpw, out bpfw, out apw, out page, out pages, out start, out erased);
            Assert.Equal("config", name);
            Assert.Equal(new uint[] { 3, 4, 2, 8, 1, 0xF000, 0xFFFFFF }, new uint[] { bpw, bpfw, apw, page, pages, start, erased });
            loader.Reset();
            Assert.Equal(1, module.ResetCount);
        }

        [Fact]
        public void SeekWriteFlushReadAndCheck()
        {
            BootloaderModule module = new BootloaderModule();
            ThermotorLoader loader = Loader(module);
            loader.MemorySeek(0x8010);
            byte[] data = new byte[32];
            data[0] = 0xAB; data[1] = 0xCD;
            loader.MemoryWrite(2, data);
            // Any command but seek/write/flush before the flush is out of sequence.
            Assert.Equal(0x06, Assert.Throws<ThermotorLoaderException>(() => { string s; loader.Id(out s); }).ModuleErrorCode);
            loader.MemoryFlush();
            loader.MemorySeek(0x8010);
            byte[] back;
            loader.MemoryRead(2, out back);
            Assert.Equal(new byte[] { 0xAB, 0xCD }, back.Take(2));
            uint sum;
            loader.MemorySeek(0x8010);
            loader.MemoryCheck(2, out sum);
            Assert.Equal(BootloaderModule.Crc32(new byte[] { 0xAB, 0xCD }, 0, 2), sum);
            loader.MemoryErasePage(0x8010);
            loader.MemorySeek(0x8010);
            loader.MemoryRead(2, out back);
            Assert.Equal(new byte[] { 0xFF, 0xFF }, back.Take(2));
        }

        [Theory]
        [InlineData(0x7E, "Fatal internal consistency error.")]
        [InlineData(0x21, "An argument had an invalid value.")]
        [InlineData(0x42, "Unknown ModuleErrorCode.")]
        public void ErrorStatusBecomesLoaderException(int status, string text)
        {
            BootloaderModule module = new BootloaderModule();
            module.FailNext((byte)status);
            ThermotorLoaderException e = Assert.Throws<ThermotorLoaderException>(() => { ushort a, b; string d; Loader(module).Version(out a, out b, out d); });
            Assert.Equal(status, e.ModuleErrorCode);
            Assert.Equal(text, e.Message);
        }

        [Fact]
        public void MemoryErrorsAndShortRepliesAndLinkFailures()
        {
            BootloaderModule module = new BootloaderModule();
            ThermotorLoader loader = Loader(module);
            byte[] data;
            Assert.Equal(0x78, Assert.Throws<ThermotorLoaderException>(() => loader.MemoryRead(4, out data)).ModuleErrorCode);
            Assert.Equal(0x79, Assert.Throws<ThermotorLoaderException>(() => loader.MemorySeek(0x7000)).ModuleErrorCode);
            loader.MemorySeek(0x807F);
            Assert.Equal(0x7A, Assert.Throws<ThermotorLoaderException>(() => loader.MemoryRead(2, out data)).ModuleErrorCode);
            ThermotorLoader shortReply = new ThermotorLoader(new ShortTransport());
            Assert.Equal(0x11, Assert.Throws<ThermotorLoaderException>(() => { string s; shortReply.Id(out s); }).ModuleErrorCode);
            loader.Address = 7;
            Assert.Throws<TransportLayerException>(() => loader.Reset());
        }

        class ShortTransport : ITransportLayer
        {
            public void Transaction(ulong address, byte[] cmd, out byte[] result) { result = new byte[1]; }
        }

        [Fact]
        public void RegionListWithExclusions()
        {
            ThermotorLoader loader = Loader(new BootloaderModule());
            Assert.Equal(new[] { "flash", "eeprom", "config" }, Programmer.GetRegionList(loader, None).Select(r => r.Name));
            Assert.Equal(new[] { "flash" }, Programmer.GetRegionList(loader, new Collection<string> { "eeprom", "config", "Flash" }).Select(r => r.Name));
        }

        [Fact]
        public void ProgramVerifyAndReadBack()
        {
            BootloaderModule module = new BootloaderModule();
            ThermotorLoader loader = Loader(module);
            MemoryImage image = Image(Firmware);
            Programmer.Program(loader, None, image);
            // Region 0 is erased page by page; only the pages holding data are written.
            Assert.Equal(16, module.Log.Count(c => c == 105));
            Assert.Equal(3, module.Log.Count(c => c == 106));
            Programmer.Verify(loader, None, image, true);
            Programmer.Verify(loader, None, image, false);
            MemoryImage back = Programmer.Read(loader, None);
            Assert.Equal(0x45, back[0x8000]);
            Assert.Equal(0x1F, back[0x0F]);
            Assert.Equal(0xFF, back[0x10]);
            Assert.Equal(3, back[0x1E002]);
            Assert.Equal(0, back[0x1E003]);
            // Read to a hex file that does not exist yet creates it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hex");
            Programmer.Read(loader, None, file);
            Programmer.Verify(loader, None, file, true);
            File.Delete(file);
        }

        [Fact]
        public void ProgramWithExclusionLeavesThatRegion()
        {
            BootloaderModule module = new BootloaderModule();
            Programmer.Program(Loader(module), new Collection<string> { "eeprom" }, Image(Firmware));
            Assert.Equal(0xFF, module.Regions[1].Data[0]);
            Assert.Equal(0x10, module.Regions[0].Data[0]);
        }

        [Fact]
        public void VerifyFindsChangedWordByteForByteAndByChecksum()
        {
            BootloaderModule module = new BootloaderModule();
            ThermotorLoader loader = Loader(module);
            MemoryImage image = Image(Firmware);
            Programmer.Program(loader, None, image);
            module.Regions[1].Data[3] ^= 0x10;
            ThermotorLoaderException e = Assert.Throws<ThermotorLoaderException>(() => Programmer.Verify(loader, None, image, true));
            Assert.Equal("Verify failed in eeprom at word 0x8003.", e.Message);
            Assert.Equal(0x7B, e.ModuleErrorCode);
            // By checksum the failing chunk's start is reported.
            e = Assert.Throws<ThermotorLoaderException>(() => Programmer.Verify(loader, None, image, false));
            Assert.Equal("Verify failed in eeprom at word 0x8000.", e.Message);
        }

        [Fact]
        public void OldProtocolVerifiesByteForByte()
        {
            BootloaderModule module = new BootloaderModule { ProtocolVersion = 1 };
            ThermotorLoader loader = Loader(module);
            Programmer.Program(loader, None, Image(Firmware));
            Programmer.Verify(loader, None, Image(Firmware), false);
            Assert.DoesNotContain((byte)110, module.Log);
        }

        [Fact]
        public void EraseClearsEveryRegion()
        {
            BootloaderModule module = new BootloaderModule();
            ThermotorLoader loader = Loader(module);
            Programmer.Program(loader, None, Image(Firmware));
            Programmer.Erase(loader, None);
            Assert.Throws<ThermotorLoaderException>(() => Programmer.Verify(loader, None, Image(Firmware), false));
            Assert.All(module.Regions[1].Data, b => Assert.Equal(0xFF, b));
        }
    }

    public class HexFileTests
    {
        static MemoryImage Read(string hex)
        {
            MemoryImage image = new MemoryImage();
            HexFile.ReadHexFile(new MemoryStream(Encoding.ASCII.GetBytes(hex)), image);
            return image;
        }

        [Fact]
        public void ReadsDataExtendedAddressAndExecutionAddress()
        {
            MemoryImage image = Read(":020000040001F9\n:02000200ABCD84\n:00010001FE\n");
            Assert.Equal(0xAB, image[0x10002]);
            Assert.Equal(0xCD, image[0x10003]);
            Assert.False(image.IsDefined(0x10001));
            Assert.Equal(0x10100u, image.ExecutionAddress);
        }

        [Theory]
        [InlineData(":02000200ABCD00\n", "Checksum error before address 4")]
        [InlineData(":00000003FD\n", "Invalid record type in hex file.")]
        [InlineData(":0100000400FB\n", "Illegal LinearAddress record size in hex file.")]
        [InlineData(":02000200ABXD84\n", "Illegal hex digit found.")]
        [InlineData(":0200", "Premature end of file.")]
        public void RejectsBadRecords(string hex, string message)
        {
            Assert.Equal(message, Assert.Throws<BadImageFormatException>(() => Read(hex)).Message);
        }

        [Fact]
        public void WritesRecordsOfSixteenAndLinearAddresses()
        {
            MemoryImage image = new MemoryImage();
            for (uint a = 0; a < 18; a++) image[a] = (byte)a;
            image[0x12345] = 0x77;
            image.ExecutionAddress = 0x100;
            MemoryStream output = new MemoryStream();
            HexFile.WriteHexFile(output, image);
            string[] lines = Encoding.ASCII.GetString(output.ToArray()).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] {
                ":020000040000fa",
                ":10000000000102030405060708090a0b0c0d0e0f78",
                ":020010001011cd",
                ":020000040001f9",
                ":012345007720",
                ":020000040000fa",
                ":00010001fe" }, lines);
            MemoryImage back = Read(string.Join("\n", lines));
            Assert.Equal(0x77, back[0x12345]);
            Assert.Equal(17, back[17]);
        }
    }
}
