// Example start of part 027, in place of the upgrade program: runs loader actions, in the order
// given, against the module stand-in (a bootloader at bus address 120, in memory).
//   mono bin/ThermotorLoaderExample.exe action [args] [action [args] ...]
// Bootloader commands: id | options | protocol | version | info REGION | erasepage ADDR | seek ADDR
//   | readmem LEN | writemem HEXBYTES | flush | check LEN | reset
// Programmer: regions [EXCL,..] | program FILE.hex [EXCL,..] | erase [EXCL,..] | read FILE.hex
//   | verify FILE.hex [crc]
// Intel HEX: hexdump FILE.hex | hexcopy IN.hex OUT.hex
// Module faults: fail STATUS (next command answers STATUS) | poke ADDR BYTE (changes one memory
//   byte behind the loader's back) | oldproto (module reports protocol 1) | address N (loader
//   talks to bus address N)
// Sample image (flash, eeprom and config regions): bin/ThermotorLoaderExample.hex
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Brimerel.Automation.Motion.Devices.Common;
using Brimerel.Automation.Motion.Devices.DalveRo;
using ThermotorModuleSim;

namespace ThermotorLoaderExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: ThermotorLoaderExample.exe action [args] ...   e.g. program ThermotorLoaderExample.hex verify ThermotorLoaderExample.hex crc");
                return 1;
            }
            BootloaderModule module = new BootloaderModule();
            ThermotorLoader loader = new ThermotorLoader(module);
            loader.Address = ThermotorLoader.DefaultModuleAddress;
            int failures = 0;
            for (int i = 0; i < args.Length; i++)
            {
                string action = args[i];
                Func<string> next = () => args[++i];
                // The next word when it is not an action name (exclusion list, "crc"), else null.
                Func<string> optional = () => i + 1 < args.Length && !IsAction(args[i + 1]) ? args[++i] : null;
                try
                {
                    Run(action, next, optional, module, loader);
                }
                catch (ThermotorLoaderException e)
                {
                    failures++;
                    Console.WriteLine("{0}: loader error 0x{1:X2}: {2}", action, e.ModuleErrorCode, e.Message);
                }
                catch (Exception e) when (e is TransportLayerException || e is BadImageFormatException || e is IOException)
                {
                    failures++;
                    Console.WriteLine("{0}: {1}: {2}", action, e.GetType().Name, e.Message);
                }
            }
            return failures == 0 ? 0 : 2;
        }

        static readonly string[] Actions = { "id", "options", "protocol", "version", "info", "erasepage", "seek", "readmem",
            "writemem", "flush", "check", "reset", "regions", "program", "erase", "read", "verify", "hexdump", "hexcopy",
            "fail", "poke", "oldproto", "address" };

        static bool IsAction(string word) { return Array.IndexOf(Actions, word) >= 0; }

        static uint Number(string text)
        {
            return text.StartsWith("0x") ? uint.Parse(text.Substring(2), NumberStyles.HexNumber) : uint.Parse(text);
        }

        static void Run(string action, Func<string> next, Func<string> optional,
            BootloaderModule module, ThermotorLoader loader)
        {
            Func<Collection<string>> exclusions = () => { string list = optional(); return new Collection<string>(list == null ? new string[0] : list.Split(',')); };
            switch (action)
            {
                case "id": { string s; loader.Id(out s); Console.WriteLine("id: " + s); break; }
                case "options": { string s; loader.Options(out s); Console.WriteLine("options: " + s); break; }
                case "protocol": { ushort p, m; loader.Protocol(out p, out m); Console.WriteLine("protocol: {0} (min {1})", p, m); break; }
                case "version": { ushort a, b; string d; loader.Version(out a, out b, out d); Console.WriteLine("version: {0}.{1} built {2}", a, b, d); break; }
                case "info":
                {
                    string name; byte bpw, bpfw, apw; ushort page, pages; uint start, erased;
                    loader.MemoryInfo((ushort)Number(next()), out name, out bpw, out bpfw, out apw, out page, out pages, out start, out erased);
                    Console.WriteLine("info: '{0}' {1} bytes/word, {2} file bytes/word, {3} addresses/word, page {4} words x {5}, start 0x{6:X}, erased 0x{7:X}",
                        name, bpw, bpfw, apw, page, pages, start, erased);
                    break;
                }
                case "erasepage": { uint a = Number(next()); loader.MemoryErasePage(a); Console.WriteLine("erasepage 0x{0:X}: ok", a); break; }
                case "seek": { uint a = Number(next()); loader.MemorySeek(a); Console.WriteLine("seek 0x{0:X}: ok", a); break; }
                case "readmem":
                {
                    ushort len = (ushort)Number(next()); byte[] data;
                    loader.MemoryRead(len, out data);
                    Console.WriteLine("readmem {0}: {1}", len, BitConverter.ToString(data, 0, Math.Min((int)len, data.Length)));
                    break;
                }
                case "writemem":
                {
                    string hex = next();
                    byte[] data = new byte[ThermotorLoader.ByteArrayLength];
                    for (int k = 0; k < hex.Length / 2; k++) data[k] = byte.Parse(hex.Substring(2 * k, 2), NumberStyles.HexNumber);
                    loader.MemoryWrite((ushort)(hex.Length / 2), data);
                    Console.WriteLine("writemem {0} bytes: ok", hex.Length / 2);
                    break;
                }
                case "flush": loader.MemoryFlush(); Console.WriteLine("flush: ok"); break;
                case "check": { ushort len = (ushort)Number(next()); uint sum; loader.MemoryCheck(len, out sum); Console.WriteLine("check {0}: 0x{1:X8}", len, sum); break; }
                case "reset": loader.Reset(); Console.WriteLine("reset: ok (module resets: {0})", module.ResetCount); break;
                case "regions":
                    foreach (MemoryRegionInfo r in Programmer.GetRegionList(loader, exclusions()))
                        Console.WriteLine("region {0}: start 0x{1:X}, {2} pages of {3} words, {4} file bytes/word, erased 0x{5:X}",
                            r.Name, r.StartAddress, r.NumberOfPages, r.PageSize, r.BytesPerFileWord, r.ErasedState);
                    break;
                case "program":
                {
                    string file = next();
                    int before = module.Log.Count;
                    Programmer.Program(loader, exclusions(), file);
                    int erases = 0, writes = 0, flushes = 0;
                    for (int k = before; k < module.Log.Count; k++)
                    {
                        if (module.Log[k] == 105) erases++;
                        if (module.Log[k] == 109) writes++;
                        if (module.Log[k] == 106) flushes++;
                    }
                    Console.WriteLine("program {0}: ok ({1} page erases, {2} writes, {3} flushes)", file, erases, writes, flushes);
                    break;
                }
                case "erase": Programmer.Erase(loader, exclusions()); Console.WriteLine("erase: ok"); break;
                case "read":
                {
                    string file = next();
                    Programmer.Read(loader, new Collection<string>(), file);
                    Console.WriteLine("read {0}: {1} lines", file, File.ReadAllLines(file).Length);
                    break;
                }
                case "verify":
                {
                    string file = next();
                    bool crc = optional() == "crc";
                    Programmer.Verify(loader, new Collection<string>(), file, !crc);
                    Console.WriteLine("verify {0} ({1}): ok", file, crc ? "checksum" : "byte for byte");
                    break;
                }
                case "hexdump":
                {
                    MemoryImage image = new MemoryImage();
                    string file = next();
                    HexFile.ReadHexFile(File.OpenRead(file), image);
                    int count = 0; uint first = 0, last = 0;
                    uint a = image.IsDefined(0) ? 0 : image.FindNextAddress(1);
                    while (image.IsDefined(a))
                    {
                        if (count++ == 0) first = a;
                        last = a;
                        a = image.FindNextAddress(a + 1);
                        if (a == 0) break;
                    }
                    Console.WriteLine("hexdump {0}: {1} bytes from 0x{2:X} to 0x{3:X}, execution address 0x{4:X}", file, count, first, last, image.ExecutionAddress);
                    break;
                }
                case "hexcopy":
                {
                    MemoryImage image = new MemoryImage();
                    string input = next(), output = next();
                    HexFile.ReadHexFile(File.OpenRead(input), image);
                    HexFile.WriteHexFile(File.Create(output), image);
                    Console.WriteLine("hexcopy {0} -> {1}: ok", input, output);
                    break;
                }
                case "fail": module.FailNext((byte)Number(next())); break;
                case "poke":
                {
                    int offset; uint a = Number(next());
                    BootloaderModule.Region r = module.Find(a, out offset);
                    r.Data[offset] = (byte)Number(next());
                    break;
                }
                case "oldproto": module.ProtocolVersion = 1; break;
                case "address": loader.Address = Number(next()); break;
                default:
                    throw new IOException("unknown action '" + action + "'");
            }
        }
    }
}
