// Stand-in for the LC200 series UV detector that part 015 drives over RS-232 (9600 8N1). It reads
// commands ended by LF and answers each with text followed by LF CR:
//   !  seize control -> 0          r  release -> 0
//   I  identification -> a,<vendor>,<product>,<rev>,<option>,<model>:<version>
//   U  serial number -> U,<serial>,<part>,<firmware>,<date>
//   f  scale factor -> <counts per AU>,<counts offset>
//   B,n  samples per data block (1..100) -> 0, else 3
//   W,r  wavelength range 1 = 190-700 nm (both lamps), 2 = 190-360 nm (deuterium), 3 = 360-700 nm
//        (tungsten) -> 0, else 3
//   d,<wl>,<rate>,<rise>,<peak width>,ON|OFF  setup -> 0, else 3 (wavelength outside the range,
//        rate not one of 0.1 0.2 1 2 5 10 20 50, peak width outside 0.1..25). The peak width is
//        raised to 5 / rate when it is narrower (fewer than five samples per peak); the rise time
//        is peak width / 5. The lamp needs 3 s to warm up after it is switched on.
//   e  status -> 0,<status>,<step s>,<wl>,<rate>,<rise>,<peak width>,<AU>,<lamp D|T|B>; status is
//        99 ready, 10 lamp warming up, 0 lamp off
//   w  usage log -> w,<lamp h>,<operating h>,<h since calibration>
//   z  autozero (the present absorbance becomes zero) -> 0
//   v / V  data on / off -> 0; while on, blocks 'c' ',' '1' ',' time tag, count, counts (32-bit
//        big endian) LF CR go out every <block size> samples at the data rate
//   anything else -> 9
// The signal is a repeating 20 s chromatogram of three peaks whose size depends on the wavelength.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace LC200UVDetectorSim
{
    public class UVDetector
    {
        public const int CountsPerAU = 400000;
        public const int CountsOffset = 1000;
        static readonly double[] Rates = { 0.1, 0.2, 1, 2, 5, 10, 20, 50 };
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        readonly object m_Lock = new object();
        readonly DateTime m_Start = DateTime.UtcNow;
        DateTime m_DataStart = DateTime.UtcNow;
        Stream m_Port;
        int m_Range = 1, m_BlockSize = 10, m_Wavelength = 254;
        double m_Rate = 20, m_PeakWidth = 0.25, m_Zero;
        bool m_LampOn = true, m_DataOn;
        DateTime m_LampOnSince = DateTime.UtcNow.AddSeconds(-60);
        Thread m_DataThread;

        public TextWriter Log { get; set; }
        public int BlocksSent { get; private set; }

        double RiseTime => m_PeakWidth / 5.0;

        int Status
        {
            get
            {
                if (!m_LampOn) return 0;
                return (DateTime.UtcNow - m_LampOnSince).TotalSeconds < 3 ? 10 : 99;
            }
        }

        string LampLetter => m_Range == 2 ? "D" : m_Range == 3 ? "T" : "B";

        /// <summary>The absorbance (AU) at a time since data on; with data off, the baseline.</summary>
        public double Absorbance(double seconds)
        {
            if (!m_LampOn) return 0;
            double t = seconds % 20.0;
            double spectrum = Math.Exp(-Math.Pow((m_Wavelength - 254) / 120.0, 2)) + 0.1;
            double signal = 0.002;
            if (m_DataOn)
                signal += 0.05 * Peak(t, 4, 0.6) + 0.12 * Peak(t, 9, 0.8) + 0.03 * Peak(t, 14, 1.0);
            return signal * spectrum - m_Zero;
        }

        static double Peak(double t, double top, double sigma) => Math.Exp(-0.5 * Math.Pow((t - top) / sigma, 2));

        /// <summary>The text answering one command line (without LF CR).</summary>
        public string Answer(string command)
        {
            string[] f = command.Split(',');
            lock (m_Lock)
            {
                switch (f[0])
                {
                    case "!":
                    case "r":
                        return "0";
                    case "I":
                        return "a,17,200,3,0,LC200 UV Detector:1.4.2";
                    case "U":
                        return "U,A294N0000815,A2940815,1.4.2,2019-03-14";
                    case "f":
                        return CountsPerAU.ToString(Inv) + "," + CountsOffset.ToString(Inv);
                    case "B":
                        int size;
                        if (f.Length != 2 || !int.TryParse(f[1], NumberStyles.Integer, Inv, out size) || size < 1 || size > 100)
                            return "3";
                        m_BlockSize = size;
                        return "0";
                    case "W":
                        int range;
                        if (f.Length != 2 || !int.TryParse(f[1], NumberStyles.Integer, Inv, out range) || range < 1 || range > 3)
                            return "3";
                        m_Range = range;
                        return "0";
                    case "d":
                        return Setup(f);
                    case "e":
                        return string.Format(Inv, "0,{0},{1:F2},{2},{3:F1},{4:F2},{5:F2},{6:F4},{7}", Status, 1.0 / m_Rate,
                            m_Wavelength, m_Rate, RiseTime, m_PeakWidth, Absorbance((DateTime.UtcNow - m_DataStart).TotalSeconds), LampLetter);
                    case "w":
                        double hours = (DateTime.UtcNow - m_Start).TotalHours;
                        return string.Format(Inv, "w,{0},{1},{2}", 1203 + (int)hours, 5321 + (int)hours, 87 + (int)hours);
                    case "z":
                        m_Zero += Absorbance((DateTime.UtcNow - m_DataStart).TotalSeconds);
                        return "0";
                    case "v":
                        StartData();
                        return "0";
                    case "V":
                        m_DataOn = false;
                        return "0";
                    default:
                        return "9";
                }
            }
        }

        string Setup(string[] f)
        {
            int wl;
            double rate, pw;
            if (f.Length != 6
                || !int.TryParse(f[1], NumberStyles.Integer, Inv, out wl)
                || !double.TryParse(f[2], NumberStyles.Float, Inv, out rate)
                || !double.TryParse(f[4], NumberStyles.Float, Inv, out pw)
                || (f[5] != "ON" && f[5] != "OFF"))
                return "3";
            int min = m_Range == 3 ? 360 : 190, max = m_Range == 2 ? 360 : 700;
            if (wl < min || wl > max || Array.IndexOf(Rates, rate) < 0 || pw < 0.1 || pw > 25)
                return "3";
            m_Wavelength = wl;
            m_Rate = rate;
            m_PeakWidth = Math.Max(pw, 5.0 / rate);
            bool lampOn = f[5] == "ON";
            if (lampOn && !m_LampOn)
                m_LampOnSince = DateTime.UtcNow;
            m_LampOn = lampOn;
            return "0";
        }

        void StartData()
        {
            if (m_DataOn)
                return;
            m_DataOn = true;
            m_DataStart = DateTime.UtcNow;
            m_DataThread = new Thread(SendData) { IsBackground = true, Name = "data" };
            m_DataThread.Start();
        }

        /// <summary>One binary data block of the given samples starting at sample number first.</summary>
        public static byte[] Block(int first, int[] counts)
        {
            List<byte> block = new List<byte> { (byte)'c', (byte)',', (byte)'1', (byte)',' };
            Action<int> put = v => { block.Add((byte)(v >> 24)); block.Add((byte)(v >> 16)); block.Add((byte)(v >> 8)); block.Add((byte)v); };
            put(first);
            put(counts.Length);
            foreach (int c in counts)
                put(c);
            block.Add(0x0a);
            block.Add(0x0d);
            return block.ToArray();
        }

        void SendData()
        {
            int sample = 0;
            DateTime start = m_DataStart;
            while (true)
            {
                int[] counts;
                DateTime due;
                lock (m_Lock)
                {
                    if (!m_DataOn)
                        return;
                    counts = new int[m_BlockSize];
                    for (int i = 0; i < counts.Length; i++)
                        counts[i] = CountsOffset + (int)Math.Round(Absorbance((sample + i) / m_Rate) * CountsPerAU);
                    due = start.AddSeconds((sample + counts.Length) / m_Rate);
                }
                TimeSpan wait = due - DateTime.UtcNow;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
                lock (m_Lock)
                {
                    if (!m_DataOn)
                        return;
                    byte[] block = Block(sample, counts);
                    m_Port.Write(block, 0, block.Length);
                    m_Port.Flush();
                    BlocksSent++;
                }
                sample += counts.Length;
            }
        }

        /// <summary>Reads LF-ended commands from the port until it ends, answering each with text LF CR.</summary>
        public void Run(Stream port)
        {
            m_Port = port;
            List<byte> line = new List<byte>();
            byte[] buffer = new byte[256];
            int n;
            while ((n = port.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    if (buffer[i] == '\n')
                    {
                        string command = System.Text.Encoding.ASCII.GetString(line.ToArray()).Trim('\r', '\0', ' ');
                        line.Clear();
                        if (command.Length == 0)
                            continue;
                        string reply = Answer(command);
                        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(reply + "\n\r");
                        lock (m_Lock)
                        {
                            port.Write(bytes, 0, bytes.Length);
                            port.Flush();
                        }
                        if (command != "e")
                            Log?.WriteLine("{0} -> {1}", command, reply);
                    }
                    else
                        line.Add(buffer[i]);
                }
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: LC200UVDetectorSim.exe <pty>   (serves until killed or 'quit' on stdin)");
                return 1;
            }
            UVDetector detector = new UVDetector { Log = Console.Out };
            FileStream port = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            Thread serve = new Thread(() => detector.Run(port)) { IsBackground = true };
            serve.Start();
            Console.WriteLine("LC200 UV detector on {0}", args[0]);
            string input;
            while ((input = Console.ReadLine()) != null && input.Trim() != "quit")
                Console.WriteLine("blocks sent: {0}", detector.BlocksSent);
            if (input == null)
                serve.Join();
            return 0;
        }
    }
}
