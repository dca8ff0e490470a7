// Stand-in for the LC200 series autosampler that part 039 drives over RS-232 (2400 8N1, DTR on).
// It reads commands ended by CR and answers each with one line ended by CR:
//   <n>            control: 0 stop, 1 start the injection, 2 online, 3 offline, 4 wash (flush)
//                  -> 0 accepted, 1 busy, 8 offline, 9 refused
//   G,<n>          read parameter n -> G,<n>,<value>, or 9 for an unknown parameter
//   S,<n>,<value>  set parameter n -> 0, 2 out of range, 1 busy, 8 offline, 9 unknown or read-only
// Parameters: 12 tray, 13 status, 16 run time since the injection (min; -1 before the vial is
// found, 0 from then until the injection), 17 last position without a vial (read-only); 20 excess
// volume, 21 air gap, 22 wash volume, 23 sample speed, 24 wash speed, 25 wash cycles, 26 needle
// level (negative %), 27 fixed loop mode, 28 inject delay (min), 29 vial venting, 30 position,
// 33 volume (µl), 34 loads per inject, 35 analysis time (min), 50 reagent vials, 51..74 reagents 1-6
// (position, volume, mix cycles, reaction time), 80 derivatisation, 81 mix mode, 90..92 pre, post
// and end-run wash cycles, 93/94 mix speeds, 95 sample pump pause.
// Status: 0 ready, 1 not ready (offline), 3 running, 4 washing (3 s), 7 no vial detected.
// An injection finds the vial after 1 s (positions listed as empty report no vial), injects after
// 3 s plus the inject delay and runs for the analysis time before it is ready again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace LC200SamplerSim
{
    public class SamplerSimulator
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const int Tray = 12, Status = 13, Runtime = 16, LastNoVial = 17, Position = 30, Volume = 33,
            AnalysisTime = 35, InjectDelay = 28;

        // Settable parameters: number -> (minimum, maximum).
        static readonly Dictionary<int, double[]> Ranges = new Dictionary<int, double[]>
        {
            { 20, new double[] { 0, 100 } }, { 21, new double[] { 1, 99 } }, { 22, new double[] { 100, 2500 } },
            { 23, new double[] { -1, 3 } }, { 24, new double[] { 1, 5 } }, { 25, new double[] { 0, 9 } },
            { 26, new double[] { -99, -1 } }, { 27, new double[] { 0, 1 } }, { 28, new double[] { 0, 999.9 } },
            { 29, new double[] { 0, 1 } }, { 30, new double[] { 1, 100 } }, { 33, new double[] { 1, 100 } },
            { 34, new double[] { 1, 9 } }, { 35, new double[] { 0, 999.9 } }, { 50, new double[] { 0, 5 } },
            { 80, new double[] { 0, 1 } }, { 81, new double[] { 0, 1 } }, { 90, new double[] { 0, 9 } },
            { 91, new double[] { 0, 9 } }, { 92, new double[] { 0, 9 } }, { 93, new double[] { 1, 5 } },
            { 94, new double[] { 1, 5 } }, { 95, new double[] { 0, 10 } },
        };

        readonly object m_Lock = new object();
        readonly Dictionary<int, double> m_Values = new Dictionary<int, double>
        {
            { 20, 5 }, { 21, 2 }, { 22, 500 }, { 23, 1 }, { 24, 3 }, { 25, 1 }, { 26, -90 }, { 27, 0 }, { 28, 0 },
            { 29, 0 }, { 30, 1 }, { 33, 10 }, { 34, 1 }, { 35, 0.1 }, { 50, 0 }, { 80, 0 }, { 81, 0 }, { 90, 0 },
            { 91, 1 }, { 92, 0 }, { 93, 2 }, { 94, 2 }, { 95, 0 },
        };
        bool m_Online;
        int m_Status = 1, m_LastNoVial;
        string m_Phase = "";          // "", "wash", "find", "load", "run"
        DateTime m_PhaseSince;

        public SamplerSimulator(int tray, IEnumerable<int> emptyPositions)
        {
            TrayCode = tray;
            EmptyPositions = new HashSet<int>(emptyPositions);
            double[][] reagentRanges = { new double[] { 1, 100 }, new double[] { 0, 250 }, new double[] { 0, 9 }, new double[] { 0, 999.9 } };
            double[] reagentDefaults = { 1, 0, 0, 0 };
            for (int r = 0; r < 24; r++)
            {
                m_Values[51 + r] = reagentDefaults[r % 4];
                Ranges[51 + r] = reagentRanges[r % 4];
            }
        }

        /// <summary>The tray code the sampler reports (1 = 100 vials).</summary>
        public int TrayCode { get; set; }
        /// <summary>Positions holding no vial.</summary>
        public HashSet<int> EmptyPositions { get; }
        public TextWriter Log { get; set; }

        /// <summary>Brings washes and injections up to now.</summary>
        void Advance()
        {
            double seconds = (DateTime.UtcNow - m_PhaseSince).TotalSeconds;
            switch (m_Phase)
            {
                case "wash":
                    if (seconds >= 3) { m_Phase = ""; m_Status = 0; }
                    break;
                case "find":
                    if (seconds < 1) break;
                    int position = (int)m_Values[Position];
                    if (EmptyPositions.Contains(position))
                    {
                        m_LastNoVial = position;
                        m_Phase = "";
                        m_Status = 7;
                        Log?.WriteLine("no vial at position {0}", position);
                        break;
                    }
                    m_Phase = "load";
                    m_PhaseSince = m_PhaseSince.AddSeconds(1);
                    goto case "load";
                case "load":
                    if ((DateTime.UtcNow - m_PhaseSince).TotalSeconds < 2 + m_Values[InjectDelay] * 60) break;
                    m_Phase = "run";
                    m_PhaseSince = DateTime.UtcNow;
                    Log?.WriteLine("injected {0} µl from position {1}", m_Values[Volume], m_Values[Position]);
                    goto case "run";
                case "run":
                    if ((DateTime.UtcNow - m_PhaseSince).TotalMinutes >= m_Values[AnalysisTime]) { m_Phase = ""; m_Status = 0; }
                    break;
            }
        }

        double RuntimeMinutes => m_Phase == "run" ? Math.Max(0.01, (DateTime.UtcNow - m_PhaseSince).TotalMinutes)
            : m_Phase == "load" ? 0 : -1;

        string Control(int code)
        {
            if (code == 2) { m_Online = true; if (m_Status == 1) m_Status = 0; return "0"; }
            if (!m_Online) return "8";
            switch (code)
            {
                case 0:
                    m_Phase = "";
                    m_Status = 0;
                    return "0";
                case 1:
                case 4:
                    if (m_Status != 0 && m_Status != 7) return "1";
                    m_Phase = code == 1 ? "find" : "wash";
                    m_Status = code == 1 ? 3 : 4;
                    m_PhaseSince = DateTime.UtcNow;
                    return "0";
                case 3:
                    m_Online = false;
                    m_Phase = "";
                    m_Status = 1;
                    return "0";
                default:
                    return "9";
            }
        }

        /// <summary>The text answering one command line (without CR).</summary>
        public string Answer(string command)
        {
            string[] f = command.Split(',');
            lock (m_Lock)
            {
                Advance();
                int n;
                if (f.Length == 1)
                    return int.TryParse(f[0], NumberStyles.Integer, Inv, out n) ? Control(n) : "9";
                if (f.Length < 2 || !int.TryParse(f[1], NumberStyles.Integer, Inv, out n))
                    return "9";
                if (f[0] == "G" && f.Length == 2)
                {
                    double value;
                    switch (n)
                    {
                        case Tray: value = TrayCode; break;
                        case Status: value = m_Status; break;
                        case Runtime: value = RuntimeMinutes; break;
                        case LastNoVial: value = m_LastNoVial; break;
                        default:
                            if (!m_Values.TryGetValue(n, out value)) return "9";
                            break;
                    }
                    string text = value == Math.Floor(value) && n != Runtime ? ((int)value).ToString(Inv) : value.ToString("0.00", Inv);
                    return "G," + n.ToString(Inv) + "," + text;
                }
                if (f[0] == "S" && f.Length == 3)
                {
                    double value;
                    double[] range;
                    if (!Ranges.TryGetValue(n, out range) || !double.TryParse(f[2], NumberStyles.Float, Inv, out value))
                        return "9";
                    if (!m_Online) return "8";
                    if (m_Status == 3 || m_Status == 4) return "1";
                    if (value < range[0] || value > range[1]) return "2";
                    m_Values[n] = value;
                    return "0";
                }
                return "9";
            }
        }

        /// <summary>Reads CR-ended commands from the port until it ends, answering each with a line ended by CR.</summary>
        public void Run(Stream port) => SerialLines.Serve(port, '\r', Answer, (command, reply) =>
        {
            if (command != "G,12" && command != "G,13" && command != "G,16")
                Log?.WriteLine("{0} -> {1}", command, reply);
        });
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: LC200SamplerSim.exe <pty> [tray code] [empty positions, e.g. 5,9]   (serves until killed or 'quit' on stdin)");
                return 1;
            }
            int tray = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 1;
            int[] empty = args.Length > 2 ? args[2].Split(',').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray() : new int[0];
            SamplerSimulator sampler = new SamplerSimulator(tray, empty) { Log = Console.Out };
            FileStream port = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            Thread serve = new Thread(() => sampler.Run(port)) { IsBackground = true };
            serve.Start();
            Console.WriteLine("LC200 autosampler on {0} (tray {1}, no vial at {2})", args[0], tray, empty.Length == 0 ? "-" : string.Join(",", empty));
            string input;
            while ((input = Console.ReadLine()) != null && input.Trim() != "quit")
                Console.WriteLine(sampler.Answer("G,13"));
            if (input == null)
                serve.Join();
            return 0;
        }
    }
}
