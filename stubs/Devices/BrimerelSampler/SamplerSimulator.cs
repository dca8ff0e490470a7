// Stand-in for the autosampler device that part 037 talks to over RS-232. It reads commands
// '#<text>' ended by CR and answers each with '#' plus six characters and CR:
//   Rnn       read register nn (hex)           -> #nnvvvv  (value as 4 hex digits, two's complement)
//   Dnn       read register nn in decimal      -> #nndddd  (NAK000 when the value is not 0..9999)
//   Wnnvvvv   write register nn (00..7F)       -> #ACK000, or #NAK000 for a read-only register / bad text
//   I         inject: counts up register 82    -> #ACK000
//   B1 / B0   begin / end of a command block   -> #ACK000
//   anything else                              -> #NAK000
// Registers: 10 tray temperature setpoint (0.1 degC, signed), 11 vial position, 80 status
// (read-only), 81 tray temperature (read-only, follows 10), 82 injection count, 83 firmware version.
// Line faults for tests are armed by the operator: the next N replies are corrupt, empty, silent,
// or preceded by NUL characters.
using System;
using System.IO;
using System.Text;

namespace BrimerelSamplerSim
{
    public class SamplerSimulator
    {
        private readonly int[] registers = new int[256];
        private readonly object faultLock = new object();
        private int corruptNext, emptyNext, silentNext, nulNext;

        public SamplerSimulator()
        {
            registers[0x10] = 200;
            registers[0x11] = 1;
            registers[0x83] = 0x0102;
        }

        public TextWriter Log { get; set; }

        public int this[int register] { get { return registers[register]; } }

        /// <summary>Arms a line fault: kind is corrupt, empty, silent or nul; count = how many replies.</summary>
        public void Arm(string kind, int count)
        {
            lock (faultLock)
            {
                switch (kind)
                {
                    case "corrupt": corruptNext = count; break;
                    case "empty": emptyNext = count; break;
                    case "silent": silentNext = count; break;
                    case "nul": nulNext = count; break;
                    default: throw new ArgumentException("unknown fault '" + kind + "'");
                }
            }
        }

        /// <summary>The six characters answering one command text (without '#').</summary>
        public string Answer(string command)
        {
            int reg, value;
            if (command.Length == 3 && (command[0] == 'R' || command[0] == 'D') && TryHex(command.Substring(1, 2), out reg))
            {
                registers[0x81] = registers[0x10];
                int v = registers[reg];
                if (command[0] == 'R')
                    return reg.ToString("X2") + (v & 0xFFFF).ToString("X4");
                return v >= 0 && v <= 9999 ? reg.ToString("X2") + v.ToString("D4") : "NAK000";
            }
            if (command.Length == 7 && command[0] == 'W' && TryHex(command.Substring(1, 2), out reg) && TryHex(command.Substring(3, 4), out value))
            {
                if (reg >= 0x80) return "NAK000";
                registers[reg] = value >= 0x8000 ? value - 0x10000 : value;
                return "ACK000";
            }
            if (command == "I")
            {
                registers[0x82]++;
                return "ACK000";
            }
            if (command == "B1" || command == "B0") return "ACK000";
            return "NAK000";
        }

        /// <summary>Serves one line: returns the bytes to send back, or null to stay silent.</summary>
        public byte[] Serve(string line)
        {
            string command = line.StartsWith("#") ? line.Substring(1) : null;
            string reply = command == null ? "NAK000" : Answer(command);
            string prefix = "";
            lock (faultLock)
            {
                if (silentNext > 0) { silentNext--; Trace(line, "(silent)"); return null; }
                if (emptyNext > 0) { emptyNext--; reply = null; }
                else if (corruptNext > 0) { corruptNext--; reply = reply.Substring(0, 3); }
                else if (nulNext > 0) { nulNext--; prefix = "\0\0"; }
            }
            string text = reply == null ? "\r" : prefix + "#" + reply + "\r";
            Trace(line, text.Replace("\0", "<NUL>").TrimEnd('\r'));
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>Reads CR-ended commands from the stream until it ends, answering each.</summary>
        public void Run(Stream port)
        {
            StringBuilder line = new StringBuilder();
            byte[] buffer = new byte[256];
            int n;
            while ((n = port.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    char c = (char)buffer[i];
                    if (c == '\r' || c == '\n')
                    {
                        if (line.Length == 0) continue;
                        byte[] answer = Serve(line.ToString());
                        line.Length = 0;
                        if (answer != null) { port.Write(answer, 0, answer.Length); port.Flush(); }
                    }
                    else if (c != '\0')
                        line.Append(c);
                }
            }
        }

        private void Trace(string line, string reply)
        {
            if (Log != null) Log.WriteLine("{0} -> {1}", line, reply);
        }

        private static bool TryHex(string text, out int value)
        {
            return int.TryParse(text, System.Globalization.NumberStyles.AllowHexSpecifier, null, out value);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: BrimerelSamplerSim.exe <pty>   (then type: corrupt|empty|silent|nul N, regs, quit)");
                return 1;
            }
            SamplerSimulator sim = new SamplerSimulator { Log = Console.Out };
            FileStream port = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            System.Threading.Thread serve = new System.Threading.Thread(() => sim.Run(port)) { IsBackground = true };
            serve.Start();
            Console.WriteLine("sampler on {0}", args[0]);
            string input;
            while ((input = Console.ReadLine()) != null && input.Trim() != "quit")
            {
                string[] words = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (words.Length == 1 && words[0] == "regs")
                        Console.WriteLine("10={0} 11={1} 80={2} 82={3}", sim[0x10], sim[0x11], sim[0x80], sim[0x82]);
                    else if (words.Length == 2)
                        sim.Arm(words[0], int.Parse(words[1]));
                }
                catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
            }
            // Stdin closed: keep serving until killed.
            if (input == null) serve.Join();
            return 0;
        }
    }
}
