// Stand-in for the Charger hardware that ChargerMaintenance (part 026) services: a mover controller
// at bus address 1 and Thermotor modules (drive amplifiers at 0 and 10, IO module with barcode
// reader at 40) on one serial line. Frames: STX, address, sequence, length, payload, checksum (all
// bytes after STX sum to 0); each reply echoes address and sequence. Payload: command byte +
// little-endian arguments; reply: status byte + fields; names are 20-byte zero-padded fields.
// Modules other than the mover answer only while the mover's "moverLinkMode" is 1 (analog).
// Each module runs from its flash: its version is the two 16-bit words at flash byte 0x10, and a
// module whose flash holds no version stays in its bootloader (the module stand-in of part 027).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ThermotorModuleSim;

namespace ChargerSim
{
    public abstract class Device
    {
        protected const byte Ok = 0x00, UnknownCommand = 0x10, ShortCommand = 0x11, InvalidArg = 0x21;
        public int Address;
        /// <summary>Packets still answered before the module falls silent; -1: no limit.</summary>
        public int AnswersLeft = -1;
        public Dictionary<string, float> Settings = new Dictionary<string, float>();
        protected Dictionary<string, float> storedSettings;

        public abstract byte[] Handle(byte[] cmd);

        protected void Store() { storedSettings = new Dictionary<string, float>(Settings); }
        protected void Restore() { Settings = new Dictionary<string, float>(storedSettings); }

        protected static byte[] Reply(byte status, params byte[][] fields)
        {
            MemoryStream m = new MemoryStream();
            m.WriteByte(status);
            foreach (byte[] f in fields) m.Write(f, 0, f.Length);
            return m.ToArray();
        }

        protected static byte[] Name(string s)
        {
            byte[] field = new byte[20];
            byte[] text = Encoding.ASCII.GetBytes(s);
            Array.Copy(text, field, Math.Min(20, text.Length));
            return field;
        }

        protected static string Name(byte[] b, int offset)
        {
            int end = offset;
            while (end < offset + 20 && end < b.Length && b[end] != 0) end++;
            return Encoding.ASCII.GetString(b, offset, end - offset);
        }

        protected static byte[] U16(int v) { return BitConverter.GetBytes((ushort)v); }
        protected static byte[] F32(float v) { return BitConverter.GetBytes(v); }

        /// <summary>Setting commands shared by the mover and the modules (20, 21, 22).</summary>
        protected byte[] HandleSettings(byte[] cmd)
        {
            switch (cmd[0])
            {
                case 20:
                    if (cmd.Length < 21) return Reply(ShortCommand);
                    float v;
                    return Settings.TryGetValue(Name(cmd, 1), out v) ? Reply(Ok, F32(v)) : Reply(InvalidArg);
                case 21:
                    if (cmd.Length < 25) return Reply(ShortCommand);
                    if (!Settings.ContainsKey(Name(cmd, 1))) return Reply(InvalidArg);
                    Settings[Name(cmd, 1)] = BitConverter.ToSingle(cmd, 21);
                    return Reply(Ok);
                case 22:
                    Store();
                    return Reply(Ok);
            }
            return null;
        }
    }

    /// <summary>The mover controller: settings, calibration values, location table, serial
    /// number; ConfigSave/LocDBSave store them, Reset goes back to what was stored.</summary>
    public class SimMover : Device
    {
        public List<KeyValuePair<string, float>> Calibration = new List<KeyValuePair<string, float>>();
        public List<KeyValuePair<string, float[]>> Locations = new List<KeyValuePair<string, float[]>>();
        public string SerialNumber = "CHG-000123";
        private List<KeyValuePair<string, float>> storedCal;
        private List<KeyValuePair<string, float[]>> storedLocations;
        private string storedSerial;
        public int Resets;

        public SimMover()
        {
            Address = 1;
            Settings["moverLinkMode"] = 0;
            Settings["automatic"] = 1;
            Settings["speed"] = 100;
            Calibration.Add(new KeyValuePair<string, float>("xOffset", 0.25f));
            Calibration.Add(new KeyValuePair<string, float>("zOffset", -1.5f));
            Calibration.Add(new KeyValuePair<string, float>("gripperGap", 12f));
            Locations.Add(new KeyValuePair<string, float[]>("home", new float[] { 0, 0, 0 }));
            Locations.Add(new KeyValuePair<string, float[]>("rack1", new float[] { 120.5f, 40, -12 }));
            Locations.Add(new KeyValuePair<string, float[]>("rack2", new float[] { 220.5f, 40, -12 }));
            SaveConfig();
            storedLocations = new List<KeyValuePair<string, float[]>>(Locations);
        }

        public bool AnalogLink { get { return Settings["moverLinkMode"] == 1; } }

        private void SaveConfig()
        {
            Store();
            storedCal = new List<KeyValuePair<string, float>>(Calibration);
            storedSerial = SerialNumber;
        }

        public override byte[] Handle(byte[] cmd)
        {
            byte[] shared = HandleSettings(cmd);
            if (cmd[0] == 22) SaveConfig();
            if (shared != null) return shared;
            int index = cmd.Length >= 3 ? BitConverter.ToUInt16(cmd, 1) : -1;
            switch (cmd[0])
            {
                case 0: return Reply(Ok, Name("CHARGER MOVER"));
                case 1: return Reply(Ok, U16(3), U16(1));
                case 2: return Reply(Ok, U16(3), U16(2), Name("20230610-1200"));
                case 23: storedLocations = new List<KeyValuePair<string, float[]>>(Locations); return Reply(Ok);
                case 24: return Reply(Ok, Name(SerialNumber));
                case 25: if (cmd.Length < 21) return Reply(ShortCommand); SerialNumber = Name(cmd, 1); return Reply(Ok);
                case 26: return Reply(Ok, U16(Calibration.Count));
                case 27:
                    if (index < 0 || index >= Calibration.Count) return Reply(InvalidArg);
                    return Reply(Ok, Name(Calibration[index].Key), F32(Calibration[index].Value));
                case 28:
                {
                    if (cmd.Length < 25) return Reply(ShortCommand);
                    int at = Calibration.FindIndex(c => c.Key == Name(cmd, 1));
                    if (at < 0) return Reply(InvalidArg);
                    Calibration[at] = new KeyValuePair<string, float>(Calibration[at].Key, BitConverter.ToSingle(cmd, 21));
                    return Reply(Ok);
                }
                case 29: return Reply(Ok, U16(Locations.Count));
                case 30:
                    if (index < 0 || index >= Locations.Count) return Reply(InvalidArg);
                    float[] p = Locations[index].Value;
                    return Reply(Ok, Name(Locations[index].Key), F32(p[0]), F32(p[1]), F32(p[2]));
                case 31: Locations.Clear(); return Reply(Ok);
                case 32:
                    if (cmd.Length < 33) return Reply(ShortCommand);
                    if (Locations.Count >= 200) return Reply(InvalidArg);
                    Locations.Add(new KeyValuePair<string, float[]>(Name(cmd, 1),
                        new[] { BitConverter.ToSingle(cmd, 21), BitConverter.ToSingle(cmd, 25), BitConverter.ToSingle(cmd, 29) }));
                    return Reply(Ok);
                case 83:
                    Resets++;
                    Restore();
                    Calibration = new List<KeyValuePair<string, float>>(storedCal);
                    Locations = new List<KeyValuePair<string, float[]>>(storedLocations);
                    SerialNumber = storedSerial;
                    return Reply(Ok);
            }
            return Reply(UnknownCommand);
        }
    }

    /// <summary>A Thermotor module: application (version from flash, settings, data EEPROM) or,
    /// after command 82 or with no application in flash, its bootloader until it is started.</summary>
    public class SimModule : Device
    {
        public readonly BootloaderModule Loader = new BootloaderModule();
        public readonly string Type;
        public bool InLoader;
        public static int PageEraseTime = 20;

        public SimModule(int address, string type, ushort major, ushort minor)
        {
            Address = address;
            Type = type;
            Loader.BusAddress = (ulong)address;
            Loader.Regions.Clear();
            Loader.AddRegion("flash", 2, 2, 1, 64, 16, 0x0000, 0xFFFF, true);
            Loader.AddRegion("eeprom", 1, 1, 1, 64, 64, 0x8000, 0xFF, false);
            byte[] flash = Flash;
            for (int i = 0; i < 0x10; i++) flash[i] = (byte)(0x40 + i);
            BitConverter.GetBytes(major).CopyTo(flash, 0x10);
            BitConverter.GetBytes(minor).CopyTo(flash, 0x12);
            Settings["gain"] = 1;
            Settings["current"] = 2.5f;
            Store();
        }

        public byte[] Flash { get { return Loader.Regions[0].Data; } }
        public byte[] Eeprom { get { return Loader.Regions[1].Data; } }

        public bool HasApplication { get { return BitConverter.ToUInt32(Flash, 0x10) != 0xFFFFFFFF; } }

        public string Version { get { return BitConverter.ToUInt16(Flash, 0x10) + "." + BitConverter.ToUInt16(Flash, 0x12); } }

        public override byte[] Handle(byte[] cmd)
        {
            if (InLoader |= !HasApplication)
            {
                // A flash page erase takes its time, as on the real part.
                if (cmd[0] == 105) System.Threading.Thread.Sleep(PageEraseTime);
                byte[] reply = Loader.Handle(cmd);
                if (cmd[0] == 83 && reply[0] == Ok) InLoader = !HasApplication;
                return reply;
            }
            byte[] shared = HandleSettings(cmd);
            if (shared != null) return shared;
            switch (cmd[0])
            {
                case 0: return Reply(Ok, Name("THERMOTOR " + Type));
                case 1: return Reply(Ok, U16(4), U16(Type == "IO" ? 2 : 1));
                case 2: return Reply(Ok, U16(BitConverter.ToUInt16(Flash, 0x10)), U16(BitConverter.ToUInt16(Flash, 0x12)), Name("flash image"));
                case 3: return Reply(Ok, Name("EE DATAFILES"));
                case 35:
                case 36:
                {
                    if (cmd.Length < 4) return Reply(ShortCommand);
                    int address = BitConverter.ToUInt16(cmd, 1), length = cmd[3];
                    if (length > 32 || address + length > Eeprom.Length) return Reply(InvalidArg);
                    if (cmd[0] == 35)
                    {
                        byte[] data = new byte[length];
                        Array.Copy(Eeprom, address, data, 0, length);
                        return Reply(Ok, data);
                    }
                    if (cmd.Length < 4 + length) return Reply(ShortCommand);
                    Array.Copy(cmd, 4, Eeprom, address, length);
                    return Reply(Ok);
                }
                case 82: InLoader = true; return Reply(Ok);
                case 83: Restore(); return Reply(Ok);
            }
            return HandleMore(cmd) ?? Reply(UnknownCommand);
        }

        protected virtual byte[] HandleMore(byte[] cmd) { return null; }
    }

    /// <summary>The IO module with its barcode reader: a capture takes a few status polls, then
    /// the image (a PGM picture of the reader's view, narrow or wide by "imageSelect") is read
    /// out in chunks of 64 bytes.</summary>
    public class SimIOModule : SimModule
    {
        public bool ReaderInstalled = true;
        private int busyPolls;
        private byte[] image;
        private int readOffset;

        public SimIOModule(int address, ushort major, ushort minor) : base(address, "IO", major, minor)
        {
            Settings.Clear();
            Settings["imageSelect"] = 1;
            Settings["inputs"] = 0;
            Store();
        }

        protected override byte[] HandleMore(byte[] cmd)
        {
            switch (cmd[0])
            {
                case 40:
                    if (busyPolls > 0 && --busyPolls == 0) Capture();
                    return Reply(Ok, new byte[] { (byte)(ReaderInstalled ? 1 : 0), (byte)(busyPolls > 0 ? 1 : 0) }, U16(0));
                case 41:
                    if (!ReaderInstalled) return Reply(0x20);
                    image = null;
                    busyPolls = 3;
                    return Reply(Ok);
                case 42: return Reply(Ok, new byte[] { (byte)(image != null ? 1 : 0) }, BitConverter.GetBytes(image == null ? 0 : image.Length));
                case 43:
                {
                    int n = image == null ? 0 : Math.Min(64, image.Length - readOffset);
                    byte[] chunk = new byte[n];
                    if (n > 0) Array.Copy(image, readOffset, chunk, 0, n);
                    readOffset += n;
                    return Reply(Ok, U16(n), chunk);
                }
            }
            return null;
        }

        /// <summary>Draws a barcode (bars from the digits of a tube code) across the field of view.</summary>
        private void Capture()
        {
            bool wide = Settings["imageSelect"] == 2;
            int width = wide ? 320 : 160, height = wide ? 80 : 40;
            string code = "4006381333931";
            byte[] header = Encoding.ASCII.GetBytes(string.Format("P5\n{0} {1}\n255\n", width, height));
            image = new byte[header.Length + width * height];
            header.CopyTo(image, 0);
            int module = wide ? 1 : 2, left = width / 2 - code.Length * 4 * module;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int bar = (x - left) / module;
                    bool dark = bar >= 0 && bar < code.Length * 8 && ((code[bar / 8] - '0' + bar) % 3 == 0);
                    image[header.Length + y * width + x] = (byte)(dark ? 20 : 230);
                }
            readOffset = 0;
        }
    }

    public class ChargerSimulator
    {
        public readonly SimMover Mover = new SimMover();
        public readonly Dictionary<int, Device> Devices = new Dictionary<int, Device>();
        public readonly HashSet<int> Silent = new HashSet<int>();
        public TextWriter Log;

        public ChargerSimulator(ushort major = 2, ushort minor = 0)
        {
            Devices[1] = Mover;
            Devices[0] = new SimModule(0, "DA", major, minor);
            Devices[10] = new SimModule(10, "X axis", major, minor);
            Devices[40] = new SimIOModule(40, major, minor);
        }

        /// <summary>The reply payload for one packet, or null when nobody answers.</summary>
        public byte[] Dispatch(int address, byte[] cmd)
        {
            Device device;
            if (Silent.Contains(address) || !Devices.TryGetValue(address, out device)) return null;
            if (address != 1 && !Mover.AnalogLink) return null;
            if (device.AnswersLeft == 0) return null;
            if (device.AnswersLeft > 0) device.AnswersLeft--;
            if (cmd.Length == 0) return new byte[] { 0x11 };
            return device.Handle(cmd);
        }

        /// <summary>Reads frames from the line until it ends, answering each on output (a stream
        /// of its own: a FileStream that both reads and writes a pty sends read bytes back).</summary>
        public void Run(Stream port, Stream output)
        {
            while (true)
            {
                int b = port.ReadByte();
                if (b < 0) return;
                if (b != 0x02) continue;
                byte[] head = new byte[3];
                if (!ReadFull(port, head)) return;
                byte[] payload = new byte[head[2]];
                if (!ReadFull(port, payload)) return;
                int sum = port.ReadByte();
                if (sum < 0) return;
                byte total = (byte)sum;
                foreach (byte x in head) total += x;
                foreach (byte x in payload) total += x;
                if (total != 0) { Trace(head[0], payload, "checksum error, ignored"); continue; }
                byte[] reply = Dispatch(head[0], payload);
                Trace(head[0], payload, reply == null ? "(no answer)" : "status " + reply[0].ToString("X2"));
                if (reply == null) continue;
                byte[] frame = new byte[reply.Length + 5];
                frame[0] = 0x02; frame[1] = head[0]; frame[2] = head[1]; frame[3] = (byte)reply.Length;
                reply.CopyTo(frame, 4);
                byte s = 0;
                for (int i = 1; i < frame.Length - 1; i++) s += frame[i];
                frame[frame.Length - 1] = (byte)-s;
                output.Write(frame, 0, frame.Length);
                output.Flush();
            }
        }

        private void Trace(int address, byte[] payload, string result)
        {
            if (Log != null && payload.Length > 0) lock (Log) Log.WriteLine("module {0,2} cmd {1,3}: {2}", address, payload[0], result);
        }

        private static bool ReadFull(Stream s, byte[] buffer)
        {
            int got = 0;
            while (got < buffer.Length)
            {
                int n = s.Read(buffer, got, buffer.Length - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ChargerSim.exe <pty> [-v] [major.minor]   (then type: silent N | dropafter N COUNT | answer N | nobcr | corrupt N | show | quit)");
                return 1;
            }
            ushort major = 2, minor = 0;
            foreach (string a in args)
                if (a.Contains(".") && !a.StartsWith("/"))
                {
                    string[] v = a.Split('.');
                    major = ushort.Parse(v[0]); minor = ushort.Parse(v[1]);
                }
            ChargerSimulator sim = new ChargerSimulator(major, minor);
            if (Array.IndexOf(args, "-v") >= 0) sim.Log = Console.Out;
            FileStream port = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            FileStream output = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            System.Threading.Thread serve = new System.Threading.Thread(() => sim.Run(port, output)) { IsBackground = true };
            serve.Start();
            Console.WriteLine("charger on {0}, modules at version {1}.{2}", args[0], major, minor);
            string input;
            while ((input = Console.ReadLine()) != null && input.Trim() != "quit")
            {
                string[] w = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (w.Length == 2 && w[0] == "silent") sim.Silent.Add(int.Parse(w[1]));
                    else if (w.Length == 2 && w[0] == "answer") { sim.Silent.Remove(int.Parse(w[1])); sim.Devices[int.Parse(w[1])].AnswersLeft = -1; }
                    else if (w.Length == 3 && w[0] == "dropafter") sim.Devices[int.Parse(w[1])].AnswersLeft = int.Parse(w[2]);
                    else if (w.Length == 1 && w[0] == "nobcr") ((SimIOModule)sim.Devices[40]).ReaderInstalled = false;
                    else if (w.Length == 2 && w[0] == "corrupt")
                    {
                        SimModule m = (SimModule)sim.Devices[int.Parse(w[1])];
                        for (int i = 0; i < m.Flash.Length; i++) m.Flash[i] = 0xFF;
                    }
                    else if (w.Length == 1 && w[0] == "show") Show(sim);
                }
                catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
            }
            if (input == null) serve.Join();
            return 0;
        }

        static void Show(ChargerSimulator sim)
        {
            Console.WriteLine("mover: serial {0}, link {1}, automatic {2}, resets {3}, cal {4}, locations {5}", sim.Mover.SerialNumber,
                sim.Mover.Settings["moverLinkMode"], sim.Mover.Settings["automatic"], sim.Mover.Resets,
                string.Join(",", sim.Mover.Calibration.ConvertAll(c => c.Key + "=" + c.Value)),
                string.Join(",", sim.Mover.Locations.ConvertAll(l => l.Key)));
            foreach (Device d in sim.Devices.Values)
            {
                SimModule m = d as SimModule;
                if (m != null)
                    Console.WriteLine("module {0} ({1}): version {2}, {3}, settings {4}", m.Address, m.Type, m.HasApplication ? m.Version : "none",
                        m.InLoader || !m.HasApplication ? "bootloader" : "application",
                        string.Join(",", new List<string>(Array.ConvertAll(new List<KeyValuePair<string, float>>(m.Settings).ToArray(), s => s.Key + "=" + s.Value))));
            }
        }
    }
}
