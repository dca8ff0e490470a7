// Stand-in for the HPLC pump that part 034 (Evnolio.Rheos.Driver) talks to over its serial port.
// Written from 034's callers (Request, Response, CommDeviceDefinitions, LowLevelCommWrapper):
//   request  0xFF, address, frame, length, mnemonic ("?XX" reads, "XX" writes), parameters, XOR
//            checksum of every byte after the lead byte;
//   response 0xFF, 0x00, the request's frame, 1 + parameter count, return code, parameters, checksum.
// Return codes: 0 done, 1 understood but not executed (a value out of range), 2 readable but not
// understood (bad checksum), 3 not understood (unknown mnemonic). Numbers are big-endian.
// The pump keeps a 1024-byte parameter memory (?EE/EE, saved by SU, restored by UP, defaults by RP),
// system variables (?SV/SV), a flow with ramps and pressure from a column restriction, pressure
// limits that raise warnings and errors, a gradient table that runs in seconds, digital inputs and
// outputs with programs, purge, degasser, leak sensor, standby and maintenance records. Time-based
// values advance with the wall clock whenever a request or an operator command arrives.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace RheosPumpSim
{
    public class PumpSimulator
    {
        // Parameter memory offsets (the NPG/XRS layout that LowLevelCommWrapper addresses).
        const int EePressureFactor = 112, EeMaxPressure = 114, EeSensorConfig = 124, EeConfig = 200,
            EePumpType = 202, EePurgeOn = 218, EePurgeOff = 220, EeHomePosition = 98,
            EePumpingTime = 862, EeTotalUptime = 866, EeStrokeCount = 870, EePowerUp = 874, EePowerDown = 876, EeMaxMotorCurrent = 878;
        const int SvMaxFlow = 2, SvMinFlow = 3, SvPurgeValve = 11;
        const double StrokeVolume = 100.0; // flow units per stroke
        static readonly double[] SolventCompressibility = { 46, 95, 110, 80 };

        readonly object sync = new object();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly bool npg;
        readonly ushort firmware, hardware;
        readonly byte digInCount, digOutCount;
        byte[] ee = new byte[1024], savedEe, defaultEe;
        readonly ushort[] sv = new ushort[40];
        readonly Dictionary<string, byte[]> records = new Dictionary<string, byte[]>();
        readonly Dictionary<int, byte[]> objects = new Dictionary<int, byte[]>();
        readonly byte[][] gradient = new byte[400][];
        readonly List<KeyValuePair<double, double>> pressureSamples = new List<KeyValuePair<double, double>>();
        readonly List<KeyValuePair<double, double>> flowSamples = new List<KeyValuePair<double, double>>();
        readonly List<byte> auxReceived = new List<byte>();

        double last;
        // flow
        double target, rampFrom, rampStart, accel, hold, decel, holdFlow, flow;
        byte waitMask;
        bool waiting, paused;
        // gradient
        bool gradientRunning, gradientWaiting, gradientPaused, gradientEnded;
        int gradientLine = -1;
        byte gradientMask;
        double runTime, gradientFlow;
        ushort[] composition = { 10000, 0, 0, 0 };
        // pressure
        double restriction = 0.2;
        readonly ushort[] limits = new ushort[4];
        readonly short[] zeroOffset = new short[3];
        readonly ushort[] scaling = { 1000, 1000, 1000 };
        readonly short[] drift = { 12, 7, 9 };
        ushort sdDuration = 10;
        byte error;
        bool warning;
        // peripherals
        byte dinStates, doutManual, valveStates, purgeValve, brightness = 80, contrast = 50, units, leakMode = 1,
            standby, sealWash, autoCcf;
        readonly byte[] dinProgram = new byte[8], doutProgram = new byte[8];
        readonly short[] doutDuration = { -1, -1, -1, -1, -1, -1, -1, -1 };
        readonly double[] doutOffAt = new double[8];
        bool leak, homed, purging, degasserOn;
        double purgeEnd, standbyChange = -1, vacuum = 1000, degasserOnTime;
        ushort purgeFlow = 10000, pca = 10000, ccf = 10000, angleG = 18000, angleP = 9000;
        uint purgeTime = 60;
        double strokeFraction, pumpingFraction, uptimeFraction, operatingTime, standbyTime, powerOnTime;
        uint auxBaud = 9600;

        /// <summary>Which controller the pump reports: "xrs" (NPG/XRS board) or "ii" (older board).</summary>
        public PumpSimulator(string model = "xrs")
        {
            npg = model != "ii";
            if (npg)
            {
                firmware = 3 * 10000 + 365 * 10;       // XRS controller, firmware 3.65, variant a
                hardware = 54 * 1000 + 12 * 10 + 1;     // controller 54, print revision 12, variant 1
                digInCount = 4;
                digOutCount = 4;
            }
            else
            {
                firmware = 1 * 10000 + 236 * 10 + 2;   // controller II, firmware 2.36, variant c
                hardware = 41 * 1000 + 3;
                digInCount = 2;
                digOutCount = 6;
            }
            SetU16(ee, EePressureFactor, 10);
            SetU16(ee, EeMaxPressure, 10000);
            SetU16(ee, EeSensorConfig, 0x0004);
            SetU16(ee, EePumpType, (ushort)(npg ? 300 : 3));
            SetU16(ee, EePurgeOn, 0xFFFF);
            SetU16(ee, EePurgeOff, 0xFFFF);
            SetU16(ee, EeHomePosition, 9000);
            SetU16(ee, 92, 500);
            SetU16(ee, 94, 1500);
            SetU16(ee, 102, 1500);
            ee[222] = 20;
            SetU32(ee, 50, 2000);
            SetU16(ee, 492, 10);
            SetU16(ee, 494, 10000);
            SetU16(ee, 496, 5000);
            SetU16(ee, 498, 5000);
            defaultEe = (byte[])ee.Clone();
            savedEe = (byte[])ee.Clone();
            sv[1] = 2500;
            sv[SvMaxFlow] = 20000;
            sv[SvMinFlow] = 10;
            sv[SvPurgeValve] = 1;
            sv[18] = 10;
            sv[19] = 10000;
            sv[28] = 300;
            limits[2] = 9000;
            limits[3] = 10000;
            records["SN"] = new byte[] { 0x12, 0x67 };
            records["BN"] = new byte[] { 0x00, 0x01, 0xE2, 0x40 };
            records["NA"] = Encoding.ASCII.GetBytes("PUMP-1");
            records["QO"] = Encoding.Unicode.GetBytes("none");
            foreach (string key in new[] { "QT", "SL", "CT", "PT", "LT" }) records[key] = new byte[4];
            foreach (string key in new[] { "QW", "QG", "QI", "SW", "SI", "CW", "CP" }) records[key] = new byte[2];
            objects[0x263100] = UsbString("Pump maker");
            objects[0x263200] = UsbString("HPLC pump");
            objects[0x263300] = UsbString("4711");
        }

        static byte[] UsbString(string text)
        {
            List<byte> bytes = new List<byte> { (byte)(2 * text.Length + 2), 0x03 };
            bytes.AddRange(Encoding.Unicode.GetBytes(text));
            return bytes.ToArray();
        }

        // ---- operator side (console of the stand-in, tests) ----

        /// <summary>Sets digital input number (1-based) as a wire on the rear panel would.</summary>
        public void SetDigitalInput(int number, bool active)
        {
            lock (sync)
            {
                Tick();
                byte mask = (byte)(1 << (number - 1));
                bool was = (dinStates & mask) != 0;
                dinStates = active ? (byte)(dinStates | mask) : (byte)(dinStates & ~mask);
                if (active && !was)
                {
                    switch (dinProgram[number - 1])
                    {
                        case 1: paused = true; break;                          // pause/resume isocratic flow
                        case 2: gradientPaused = !gradientPaused; break;        // pause/resume gradient timer
                        case 3: SetFlow(0, 0, 0, 0, 0, 0); gradientRunning = false; break; // stop
                        case 4: homed = true; break;                            // home
                        case 5: gradientPaused = !gradientPaused; paused = gradientPaused; break;
                    }
                }
                if (!active && was && dinProgram[number - 1] == 1) paused = false;
                Tick();
            }
        }

        public void SetLeak(bool present)
        {
            lock (sync) { leak = present; Tick(); }
        }

        /// <summary>Column back pressure in pressure units per flow unit (0.2 by default).</summary>
        public void SetRestriction(double value)
        {
            lock (sync) { Tick(); restriction = value; Tick(); }
        }

        public string Describe()
        {
            lock (sync)
            {
                Tick();
                return string.Format("flow {0:0.0} target {1:0.0} pressure {2:0.0} status 0x{3:X2} error {4} din 0x{5:X2} dout 0x{6:X2} gradient {7} runtime {8:0.0}s A/B/C/D {9}",
                    flow / 10, target / 10, PressureInternal(0) / 10.0, StatusByte(), error, dinStates, DigOutStates(),
                    gradientRunning ? "running line " + gradientLine : gradientEnded ? "ended" : "idle", runTime,
                    string.Join("/", composition.Select(c => (c / 100.0).ToString("0.##"))));
            }
        }

        // ---- serial line ----

        /// <summary>Answers frames from the line until it closes. Reading and writing take separate
        /// streams: one stream that reads and writes a pty puts read-ahead bytes back on the line.</summary>
        public void Run(Stream port, Stream output)
        {
            while (true)
            {
                int lead = port.ReadByte();
                if (lead < 0) return;
                if (lead != 0xFF) continue;
                byte[] header = ReadExactly(port, 3);
                if (header == null) return;
                byte[] rest = ReadExactly(port, header[2] + 1);
                if (rest == null) return;
                byte[] frame = new byte[] { 0xFF }.Concat(header).Concat(rest).ToArray();
                byte[] reply = Handle(frame);
                output.Write(reply, 0, reply.Length);
                output.Flush();
            }
        }

        static byte[] ReadExactly(Stream port, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = port.Read(buffer, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return buffer;
        }

        /// <summary>One complete request frame in, one complete response frame out.</summary>
        public byte[] Handle(byte[] frame)
        {
            byte frameNumber = frame[2];
            byte crc = 0;
            for (int i = 1; i < frame.Length - 1; i++) crc ^= frame[i];
            if (crc != frame[frame.Length - 1] || frame.Length < 6)
                return Reply(frameNumber, 2, null);
            byte[] body = frame.Skip(4).Take(frame.Length - 5).ToArray();
            int nameLength = body[0] == (byte)'?' ? 3 : 2;
            if (body.Length < nameLength) return Reply(frameNumber, 3, null);
            string name = Encoding.ASCII.GetString(body, 0, nameLength);
            byte[] p = body.Skip(nameLength).ToArray();
            lock (sync)
            {
                Tick();
                byte[] result;
                byte code = Execute(name, p, out result);
                Tick();
                return Reply(frameNumber, code, result);
            }
        }

        static byte[] Reply(byte frameNumber, byte code, byte[] parameters)
        {
            List<byte> reply = new List<byte> { 0xFF, 0x00, frameNumber, (byte)(1 + (parameters == null ? 0 : parameters.Length)), code };
            if (parameters != null) reply.AddRange(parameters);
            byte crc = 0;
            for (int i = 1; i < reply.Count; i++) crc ^= reply[i];
            reply.Add(crc);
            return reply.ToArray();
        }

        const byte Done = 0, NotExecuted = 1, NotUnderstood = 3;

        byte Execute(string name, byte[] p, out byte[] r)
        {
            r = null;
            switch (name)
            {
                // identity
                case "?SN": case "?BN": case "?NA": case "?QT": case "?QO": case "?QW": case "?QG": case "?QI":
                case "?SL": case "?SW": case "?SI": case "?CT": case "?CW": case "?CP": case "?PT": case "?LT":
                    r = records[name.Substring(1)];
                    return Done;
                case "SN": case "BN": case "QT": case "QW": case "QG": case "QI": case "SL": case "SW": case "SI":
                case "CT": case "CW": case "CP": case "PT": case "LT":
                    if (p.Length != records[name].Length) return NotExecuted;
                    records[name] = p;
                    return Done;
                case "NA":
                    if (p.Length == 0 || p.Length > 16) return NotExecuted;
                    records[name] = p;
                    return Done;
                case "QO":
                    if (p.Length > 64 || p.Length % 2 != 0) return NotExecuted;
                    records[name] = p;
                    return Done;
                case "?FW": r = U16(firmware); return Done;
                case "?HW": r = Cat(U16(hardware), U16(105), U16(3)); return Done;
                case "?IO": r = new[] { digInCount, digOutCount }; return Done;
                case "UP": Restart(); return Done;
                case "SU": savedEe = (byte[])ee.Clone(); return Done;
                case "RP":
                    if (p.Length != 4 || GetU32(p, 0) != 0x7A65726F) return NotExecuted;
                    for (int i = 0; i < EePumpingTime; i++) ee[i] = defaultEe[i];
                    return Done;

                // parameter memory and variables
                case "?EE":
                    {
                        int size = GetU16(p, 0), offset = GetU16(p, 2);
                        if (offset + size > ee.Length) return NotExecuted;
                        r = ee.Skip(offset).Take(size).ToArray();
                        return Done;
                    }
                case "EE":
                    {
                        int size = GetU16(p, 0), offset = GetU16(p, 2);
                        if (offset + size > ee.Length || p.Length != 4 + size) return NotExecuted;
                        Array.Copy(p, 4, ee, offset, size);
                        return Done;
                    }
                case "?SV":
                    if (p[0] >= sv.Length) return NotExecuted;
                    r = p[0] >= 29 && p[0] <= 32 ? U16(GetU16(ee, 492 + 2 * (p[0] - 29))) : U16(sv[p[0]]);
                    return Done;
                case "SV":
                    if (p[0] >= sv.Length) return NotExecuted;
                    if (p[0] >= 29 && p[0] <= 32) SetU16(ee, 492 + 2 * (p[0] - 29), GetU16(p, 1)); // flow slopes live in memory
                    else sv[p[0]] = GetU16(p, 1);
                    return Done;
                case "?OD":
                    {
                        byte[] value;
                        if (!objects.TryGetValue((GetU16(p, 0) << 8) | p[2], out value)) return NotExecuted;
                        r = value.Skip(GetU16(p, 3)).ToArray();
                        return Done;
                    }
                case "OD":
                    objects[(GetU16(p, 0) << 8) | p[2]] = p.Skip(6).Take(p[3]).ToArray();
                    return Done;

                // flow
                case "FR":
                    {
                        ushort start = GetU16(p, 0), holdAt = GetU16(p, 8);
                        if ((start > sv[SvMaxFlow] || holdAt > sv[SvMaxFlow]) || standby == 1) return NotExecuted;
                        SetFlow(start, GetU16(p, 2), GetU16(p, 4), GetU16(p, 6), holdAt, p[10]);
                        return Done;
                    }
                case "?FR":
                    r = U16((ushort)Math.Round(p[0] == 0 ? ProgrammedFlow() : p[0] == 1 ? flow : Average(flowSamples, 5)));
                    return Done;
                case "PP": paused = true; return Done;
                case "PR": paused = false; return Done;

                // pressure
                case "?PR":
                    if (p.Length >= 2 && p[1] == 3)
                    {
                        double avg = Average(pressureSamples, sdDuration);
                        double sd = Math.Sqrt(pressureSamples.Where(s => s.Key >= last - sdDuration).Select(s => (s.Value - avg) * (s.Value - avg)).DefaultIfEmpty(0).Average());
                        r = Cat(U16(PressureInternal(0)), U16((ushort)Math.Round(avg)), U16((ushort)Math.Round(sd)));
                    }
                    else if (p.Length >= 2)
                        r = Cat(U16(PressureInternal(1)), U16(PressureInternal(2)), U16(PressureInternal(0)));
                    else
                        r = U16(PressureInternal(0));
                    return Done;
                case "?SD": r = U16(sdDuration); return Done;
                case "SD":
                    if (GetU16(p, 0) == 0) return NotExecuted;
                    sdDuration = GetU16(p, 0);
                    return Done;
                case "?PM": r = Cat(limits.Select(U16).ToArray()); return Done;
                case "PM":
                    {
                        ushort[] value = Enumerable.Range(0, 4).Select(i => GetU16(p, 1 + 2 * i)).ToArray();
                        for (int i = 1; i < 4; i++) if (value[i - 1] > value[i]) return NotExecuted;
                        if (value[3] > GetU16(ee, EeMaxPressure)) return NotExecuted;
                        Array.Copy(value, limits, 4);
                        return Done;
                    }
                case "AZ":
                    {
                        int sensor = p.Length > 0 ? p[0] : 0;
                        if (sensor > 2) return NotExecuted;
                        if (flow > 0)
                        {
                            r = new byte[7];
                            return Done;
                        }
                        zeroOffset[sensor] = 0;
                        short offset = (short)SensorRaw(sensor);
                        zeroOffset[sensor] = offset;
                        r = Cat(new byte[] { 1 }, U16((ushort)(offset * 4)), U16((ushort)offset), U16((ushort)(32768 + offset * 4)));
                        return Done;
                    }
                case "?PS": r = U16(scaling[p.Length > 0 ? p[0] : 0]); return Done;
                case "PS":
                    if (GetU16(p, 0) == 0) return NotExecuted;
                    scaling[p.Length > 2 ? p[2] : 0] = GetU16(p, 0);
                    return Done;
                case "?PZ": r = U16((ushort)zeroOffset[p.Length > 1 ? p[1] : 0]); return Done;
                case "PZ": zeroOffset[p.Length > 3 ? p[3] : 0] = (short)GetU16(p, 1); return Done;
                case "?FS":
                    {
                        double pressure = PressureInternal(0);
                        if (p[0] == 3)
                            r = Cat(U16((ushort)(20 + flow / 200)), U16((ushort)(25 + flow / 200)), U16((ushort)(18 + flow / 250)), U16((ushort)(22 + flow / 250)));
                        else
                        {
                            double friction = p[0] == 1 ? 0 : 20 + flow / 200;
                            r = p[0] == 2 ? Cat(U16((ushort)friction), U16((ushort)friction))
                                : Cat(U16((ushort)(pressure / 2 + friction)), U16((ushort)(pressure + friction)));
                        }
                        return Done;
                    }
                case "?CU": r = U16((ushort)MotorCurrent()); return Done;
                case "?MC": r = U32(GetU32(ee, EeMaxMotorCurrent)); return Done;
                case "MC": SetU32(ee, EeMaxMotorCurrent, 0); return Done;

                // status
                case "?TI": r = U32((uint)(runTime * 1000)); return Done;
                case "?ST": r = new[] { StatusByte() }; return Done;
                case "?RE": r = new[] { ErrorByte() }; return Done;
                case "CE": error = 0; return Done;
                case "?QA":
                    r = Cat(new[] { StatusByte() }, U16((ushort)flow), U16(PressureInternal(0)), U32((uint)(runTime * 1000)),
                        Cat(composition.Select(U16).ToArray()), new byte[2], new[] { dinStates, DigOutStates() });
                    return Done;
                case "?SE":
                    {
                        double avg = Average(pressureSamples, sdDuration);
                        double sd = Math.Sqrt(pressureSamples.Where(s => s.Key >= last - sdDuration).Select(s => (s.Value - avg) * (s.Value - avg)).DefaultIfEmpty(0).Average());
                        r = Cat(new[] { StatusByte(), ErrorByte(), (byte)(purging ? 1 : 0), StandbyByte(), (byte)(leak ? 1 : 0), sealWash },
                            U32((uint)(runTime * 1000)), U16((ushort)flow), Cat(composition.Select(U16).ToArray()),
                            U16(PressureInternal(0)), U16((ushort)Math.Round(sd)), new[] { dinStates, DigOutStates() }, U32(GetU32(ee, EeStrokeCount)));
                        return Done;
                    }
                case "?QB":
                    r = Cat(U16(CamAngle()), U16((ushort)flow), U16((ushort)Math.Round(Average(flowSamples, 5))), new[] { valveStates });
                    return Done;
                case "?CA": r = U16(CamAngle()); return Done;
                case "?CI":
                    r = homed ? Cat(U32(1024), U32(3072), U16(GetU16(ee, EeHomePosition))) : Cat(U32(uint.MaxValue), U32(uint.MaxValue), U16(0xFFFF));
                    return Done;
                case "CI": homed = true; return Done;
                case "?VO": r = new[] { valveStates }; return Done;
                case "VO": valveStates = p[0]; return Done;
                case "?VP": r = new byte[] { 0x0F, 0, 0, 0, 0, 0, 0, 0 }; return Done;
                case "?NS": r = U32(GetU32(ee, EeStrokeCount)); return Done;
                case "NS": SetU32(ee, EeStrokeCount, 0); return Done;
                case "?NP": r = Cat(U16(GetU16(ee, EePowerUp)), U16(GetU16(ee, EePowerDown))); return Done;
                case "NP": SetU16(ee, EePowerUp, 0); SetU16(ee, EePowerDown, 0); return Done;
                case "?TP": r = U32(GetU32(ee, EePumpingTime)); return Done;
                case "TP": SetU32(ee, EePumpingTime, 0); return Done;
                case "?TT": r = U32(GetU32(ee, EeTotalUptime)); return Done;
                case "TT": SetU32(ee, EeTotalUptime, 0); return Done;
                case "?OT": r = U32((uint)operatingTime); return Done;
                case "OT": operatingTime = GetU32(p, 0); return Done;
                case "?YT": r = U32((uint)standbyTime); return Done;
                case "YT": standbyTime = GetU32(p, 0); return Done;
                case "?WT": r = U32((uint)powerOnTime); return Done;
                case "WT": powerOnTime = GetU32(p, 0); return Done;

                // composition
                case "?VV": r = Cat(composition.Select(U16).ToArray()); return Done;
                case "VV":
                    {
                        int a = GetU16(p, 0), b = GetU16(p, 2), c = GetU16(p, 4);
                        if (a + b + c > 10000) return NotExecuted;
                        composition = new[] { (ushort)a, (ushort)b, (ushort)c, (ushort)(10000 - a - b - c) };
                        return Done;
                    }
                case "?PC": r = Cat(U16(pca), U16((ushort)Compressibility())); return Done;
                case "PC": pca = GetU16(p, 0); return Done;
                case "?CC": r = U16(ccf); return Done;
                case "CC": ccf = GetU16(p, 0); return Done;
                case "?AG": r = U16(angleG); return Done;
                case "AG": angleG = GetU16(p, 0); return Done;
                case "?AP": r = U16(angleP); return Done;
                case "AP": angleP = GetU16(p, 0); return Done;

                // gradient
                case "?GL": r = U16((ushort)gradient.Length); return Done;
                case "GT":
                    {
                        int line = GetU16(p, 0);
                        if (line >= gradient.Length || p.Length != 22) return NotExecuted;
                        int a = GetU16(p, 4), b = GetU16(p, 6), c = GetU16(p, 8);
                        if (a + b + c > 10000 || GetU16(p, 10) > sv[SvMaxFlow]) return NotExecuted;
                        gradient[line] = Cat(p.Skip(2).Take(8).ToArray(), U16((ushort)(10000 - a - b - c)), p.Skip(10).ToArray());
                        return Done;
                    }
                case "?GT":
                    {
                        int line = GetU16(p, 0);
                        if (line >= gradient.Length || gradient[line] == null) return NotExecuted;
                        r = gradient[line];
                        return Done;
                    }
                case "GS":
                case "HG":
                    {
                        int line = GetU16(p, 0);
                        if (line >= gradient.Length || gradient[line] == null || standby == 1) return NotExecuted;
                        if (name == "HG") homed = true;
                        gradientLine = line;
                        gradientMask = p[2];
                        gradientWaiting = gradientMask != 0;
                        gradientRunning = true;
                        gradientEnded = false;
                        gradientPaused = false;
                        runTime = 0;
                        EnterLine(line);
                        return Done;
                    }
                case "GP": if (!gradientRunning) return NotExecuted; gradientPaused = true; return Done;
                case "GR": if (!gradientRunning) return NotExecuted; gradientPaused = false; return Done;

                // digital inputs and outputs
                case "?DI": r = new[] { dinStates }; return Done;
                case "?PI": r = new[] { dinProgram[BitIndex(p[0])] }; return Done;
                case "PI":
                    if (p[1] > 5) return NotExecuted;
                    dinProgram[BitIndex(p[0])] = p[1];
                    return Done;
                case "?DO": r = new[] { DigOutStates() }; return Done;
                case "SO":
                    {
                        int index = BitIndex(p[0]);
                        if (doutProgram[index] != 0) return NotExecuted; // only a manual output can be switched
                        doutManual = p[1] != 0 ? (byte)(doutManual | p[0]) : (byte)(doutManual & ~p[0]);
                        doutOffAt[index] = p[1] != 0 && doutDuration[index] >= 0 ? last + doutDuration[index] : 0;
                        return Done;
                    }
                case "?PO": r = new[] { doutProgram[BitIndex(p[0])] }; return Done;
                case "PO":
                    if (p[1] > 13) return NotExecuted;
                    doutProgram[BitIndex(p[0])] = p[1];
                    return Done;
                case "?TO": r = U16((ushort)doutDuration[BitIndex(p[0])]); return Done;
                case "TO": doutDuration[BitIndex(p[0])] = (short)GetU16(p, 1); return Done;

                // purge
                case "?PU": r = new[] { purgeValve }; return Done;
                case "PU":
                    if (sv[SvPurgeValve] == 0 || p[0] > 1) return NotExecuted;
                    purgeValve = p[0];
                    return Done;
                case "?UF": r = U16(purgeFlow); return Done;
                case "UF":
                    if (GetU16(p, 0) > sv[SvMaxFlow]) return NotExecuted;
                    purgeFlow = GetU16(p, 0);
                    return Done;
                case "?UT": r = U32(purgeTime); return Done;
                case "UT": purgeTime = GetU32(p, 0); return Done;
                case "?US": r = new[] { (byte)(purging ? 1 : 0) }; return Done;
                case "US":
                    purging = p[0] != 0;
                    purgeValve = (byte)(purging ? 1 : 0);
                    purgeEnd = last + purgeTime;
                    return Done;

                // display and other peripherals
                case "?BR": r = new[] { brightness }; return Done;
                case "BR": if (p[0] > 100) return NotExecuted; brightness = p[0]; return Done;
                case "?CO": r = new[] { contrast }; return Done;
                case "CO": if (p[0] > 100) return NotExecuted; contrast = p[0]; return Done;
                case "?DP": r = new[] { units }; return Done;
                case "DP": if (p[0] > 2) return NotExecuted; units = p[0]; return Done;
                case "?LS": r = new[] { (byte)(leak ? 1 : 0) }; return Done;
                case "?LM": r = new[] { leakMode }; return Done;
                case "LM": if (p[0] > 1) return NotExecuted; leakMode = p[0]; return Done;
                case "?DS":
                    {
                        byte status = (byte)((degasserOn ? 0x40 | 0x80 : 0) | (vacuum < 200 ? 0x10 : 0));
                        byte led = (byte)(degasserOn ? (vacuum < 200 ? 4 : 2) : 3);
                        r = Cat(new[] { status, led }, U16((ushort)vacuum), U16((ushort)(degasserOnTime / 10)));
                        return Done;
                    }
                case "DS": if (p[0] > 1) return NotExecuted; degasserOn = p[0] == 1; return Done;
                case "?YB": r = new[] { StandbyByte() }; return Done;
                case "YB":
                    if (p[0] > 1) return NotExecuted;
                    if ((p[0] == 1) != (standby == 1 || standby == 3))
                    {
                        standby = (byte)(p[0] == 1 ? 3 : 2);
                        standbyChange = last + 2;
                        if (p[0] == 1) SetFlow(0, 0, 0, 0, 0, 0);
                    }
                    return Done;
                case "?WS": r = new[] { sealWash }; return Done;
                case "WS": if (p[0] > 1) return NotExecuted; sealWash = p[0]; return Done;
                case "?AC": r = new[] { autoCcf }; return Done;
                case "AC": autoCcf = p[0]; return Done;

                // pass-through serial port with a loopback plug on it
                case "SS":
                    {
                        uint baud = GetU32(p, 0);
                        if (!new uint[] { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 }.Contains(baud) || GetU16(p, 4) > 5) return NotExecuted;
                        auxBaud = baud;
                        auxReceived.Clear();
                        return Done;
                    }
                case "SC": auxReceived.AddRange(p); return Done;
                case "?SC":
                    r = auxReceived.ToArray();
                    auxReceived.Clear();
                    return Done;
            }
            return NotUnderstood;
        }

        // ---- behaviour ----

        void SetFlow(ushort start, ushort accelTime, ushort holdTime, ushort decelTime, ushort holdAt, byte mask)
        {
            rampFrom = flow;
            target = start;
            accel = accelTime;
            hold = holdTime;
            decel = decelTime;
            holdFlow = holdAt;
            waitMask = mask;
            waiting = mask != 0 && (dinStates & mask) == 0;
            rampStart = last;
            if (start > 0) paused = false;
            gradientRunning = gradientEnded = false; // a flow set by hand ends gradient control
        }

        double ProgrammedFlow()
        {
            if (purging) return purgeFlow;
            if (gradientRunning || gradientEnded) return gradientFlow;
            return target;
        }

        double FlowAt(double now)
        {
            if (paused || error != 0 || standby == 1 || standby == 3) return 0;
            if (purging) return purgeFlow;
            if (gradientRunning || gradientEnded) return gradientFlow;
            if (waiting) return rampFrom;
            double t = now - rampStart;
            if (accel > 0 && t < accel) return rampFrom + (target - rampFrom) * t / accel;
            t -= accel;
            if (hold == 0 && decel == 0) return target;
            if (t < hold) return target;
            t -= hold;
            if (decel > 0 && t < decel) return target + (holdFlow - target) * t / decel;
            return holdFlow;
        }

        void Tick()
        {
            double now = clock.Elapsed.TotalSeconds;
            double dt = now - last;
            last = now;
            if (waiting && (dinStates & waitMask) != 0)
            {
                waiting = false;
                rampStart = now;
            }
            if (standbyChange >= 0 && now >= standbyChange)
            {
                standby = (byte)(standby == 3 ? 1 : 0);
                standbyChange = -1;
            }
            if (purging && now >= purgeEnd)
            {
                purging = false;
                purgeValve = 0;
            }
            if (gradientRunning) RunGradient(dt);
            for (int i = 0; i < 8; i++)
                if (doutOffAt[i] > 0 && now >= doutOffAt[i])
                {
                    doutManual &= (byte)~(1 << i);
                    doutOffAt[i] = 0;
                }

            flow = FlowAt(now);
            if (flow > 0)
            {
                operatingTime += dt;
                Count(EeStrokeCount, ref strokeFraction, flow / 60 * dt / StrokeVolume);
                Count(EePumpingTime, ref pumpingFraction, dt);
            }
            if (standby == 1) standbyTime += dt;
            powerOnTime += dt;
            Count(EeTotalUptime, ref uptimeFraction, dt / 60 * 100);
            if (degasserOn)
            {
                degasserOnTime += dt;
                vacuum = Math.Max(100, vacuum - 60 * dt);
            }
            else vacuum = Math.Min(1000, vacuum + 10 * dt);

            // pressure rules: limits give errors that stop the flow, and warnings that do not
            ushort pressure = PressureInternal(0);
            byte raised = 0;
            if (leak && leakMode == 1) raised = 13;
            else if (flow > 0 && pressure > limits[3]) raised = 2;
            else if (flow > 0 && flow >= target && limits[0] > 0 && pressure < limits[0]) raised = 1;
            warning = flow > 0 && (pressure > limits[2] || (limits[1] > 0 && pressure < limits[1] && flow >= target));
            if (raised != 0 && error == 0)
            {
                // an error stops the pump: the flow has to be set again after ClearError
                error = raised;
                SetFlow(0, 0, 0, 0, 0, 0);
                gradientRunning = purging = false;
            }
            if (error != 0)
            {
                flow = 0;
                warning = false;
                pressure = PressureInternal(0);
            }
            SetU32(ee, EeMaxMotorCurrent, Math.Max(GetU32(ee, EeMaxMotorCurrent), (uint)MotorCurrent()));
            pressureSamples.Add(new KeyValuePair<double, double>(now, pressure));
            flowSamples.Add(new KeyValuePair<double, double>(now, flow));
            pressureSamples.RemoveAll(s => s.Key < now - 600);
            flowSamples.RemoveAll(s => s.Key < now - 600);
        }

        /// <summary>Adds to a counter in parameter memory, carrying the part below one.</summary>
        void Count(int offset, ref double fraction, double amount)
        {
            fraction += amount;
            uint whole = (uint)Math.Floor(fraction);
            fraction -= whole;
            SetU32(ee, offset, GetU32(ee, offset) + whole);
        }

        void RunGradient(double dt)
        {
            if (gradientWaiting)
            {
                if ((dinStates & gradientMask) == 0) return;
                gradientWaiting = false;
                dt = 0;
            }
            if (!gradientPaused && !paused) runTime += dt;
            // advance through lines whose successor has been reached
            while (true)
            {
                byte[] current = gradient[gradientLine];
                if (GetU16(current, 18) == 0xFFFF)
                {
                    gradientRunning = false;
                    gradientEnded = true;
                    break;
                }
                int nextIndex = gradientLine + 1;
                byte[] next = nextIndex < gradient.Length ? gradient[nextIndex] : null;
                if (next == null)
                {
                    gradientRunning = false;
                    gradientEnded = true;
                    break;
                }
                if (runTime < GetU16(next, 0)) break;
                EnterLine(nextIndex);
            }
            byte[] line = gradient[gradientLine];
            byte[] following = gradientRunning && gradientLine + 1 < gradient.Length ? gradient[gradientLine + 1] : null;
            double f = 0;
            if (following != null && GetU16(following, 0) > GetU16(line, 0))
                f = Math.Min(1, (runTime - GetU16(line, 0)) / (GetU16(following, 0) - GetU16(line, 0)));
            if (following == null) following = line;
            for (int i = 0; i < 4; i++)
                composition[i] = (ushort)Math.Round(GetU16(line, 2 + 2 * i) + f * (GetU16(following, 2 + 2 * i) - GetU16(line, 2 + 2 * i)));
            gradientFlow = GetU16(line, 10) + f * (GetU16(following, 10) - GetU16(line, 10));
        }

        void EnterLine(int index)
        {
            gradientLine = index;
            byte[] line = gradient[index];
            gradientFlow = GetU16(line, 10);
            pca = GetU16(line, 12);
            ccf = GetU16(line, 14);
            doutManual = line[17];
        }

        void Restart()
        {
            ee = (byte[])savedEe.Clone();
            SetU16(ee, EePowerDown, (ushort)(GetU16(ee, EePowerDown) + 1));
            SetU16(ee, EePowerUp, (ushort)(GetU16(ee, EePowerUp) + 1));
            savedEe = (byte[])ee.Clone();
            SetFlow(0, 0, 0, 0, 0, 0);
            flow = 0;
            gradientRunning = gradientEnded = paused = purging = homed = false;
            runTime = 0;
            error = 0;
        }

        ushort SensorRaw(int sensor)
        {
            double flowPressure = flow * restriction;
            if (sensor == 1) flowPressure /= 2;
            double value = (flowPressure + drift[sensor]) * scaling[sensor] / 1000.0 - zeroOffset[sensor];
            return (ushort)Math.Max(0, Math.Min(65534, Math.Round(value)));
        }

        /// <summary>Sensor 0 is the system pressure, 1 the buffer piston, 2 the work piston.</summary>
        ushort PressureInternal(int sensor)
        {
            return SensorRaw(sensor == 2 ? 0 : sensor);
        }

        double MotorCurrent()
        {
            return flow > 0 ? 200 + PressureInternal(0) / 20.0 : 0;
        }

        double Compressibility()
        {
            return Enumerable.Range(0, 4).Sum(i => composition[i] * SolventCompressibility[i]) / 10000;
        }

        ushort CamAngle()
        {
            return homed ? (ushort)(strokeFraction * 36000) : (ushort)0xFFFF;
        }

        double Average(List<KeyValuePair<double, double>> samples, double seconds)
        {
            return samples.Where(s => s.Key >= last - seconds).Select(s => s.Value).DefaultIfEmpty(0).Average();
        }

        byte ErrorByte()
        {
            if (error != 0) return error;
            if (warning) return PressureInternal(0) > limits[2] ? (byte)12 : (byte)11;
            return 0;
        }

        byte StandbyByte()
        {
            return standby;
        }

        byte StatusByte()
        {
            byte status = 0;
            if (gradientRunning) status |= 0x01;
            else if (ProgrammedFlow() > 0) status |= 0x02;
            if (paused || gradientPaused) status |= 0x08;
            if (homed) status |= 0x10;
            if (warning) status |= 0x40;
            if (error != 0) status |= 0x80;
            return status;
        }

        byte DigOutStates()
        {
            byte states = 0;
            for (int i = 0; i < digOutCount; i++)
            {
                bool on;
                switch (doutProgram[i])
                {
                    case 0: on = (doutManual & (1 << i)) != 0; break;
                    case 2: on = error == 1 || error == 2; break;
                    case 3: on = error == 1; break;
                    case 4: on = error == 2; break;
                    case 5: on = gradientEnded; break;
                    case 6: on = error != 0; break;
                    case 7: case 8: case 9: on = warning; break;
                    case 10: case 13: on = flow > 0; break;
                    case 11: on = gradientRunning; break;
                    case 12: on = homed; break;
                    default: on = false; break;
                }
                if (on) states |= (byte)(1 << i);
            }
            return states;
        }

        static int BitIndex(byte mask)
        {
            for (int i = 0; i < 8; i++) if (mask == 1 << i) return i;
            return 0;
        }

        // ---- big-endian numbers ----

        static byte[] U16(ushort value) { return new[] { (byte)(value >> 8), (byte)value }; }
        static byte[] U32(uint value) { return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }
        static ushort GetU16(byte[] b, int offset) { return (ushort)((b[offset] << 8) | b[offset + 1]); }
        static uint GetU32(byte[] b, int offset) { return (uint)((b[offset] << 24) | (b[offset + 1] << 16) | (b[offset + 2] << 8) | b[offset + 3]); }
        static void SetU16(byte[] b, int offset, ushort value) { b[offset] = (byte)(value >> 8); b[offset + 1] = (byte)value; }
        static void SetU32(byte[] b, int offset, uint value) { SetU16(b, offset, (ushort)(value >> 16)); SetU16(b, offset + 2, (ushort)value); }
        static byte[] Cat(params byte[][] parts) { return parts.SelectMany(x => x).ToArray(); }
    }
}
