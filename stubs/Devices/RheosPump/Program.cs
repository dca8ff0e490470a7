// Stand-in for the HPLC pump of part 034: serves the pump's frame protocol (PumpSimulator) on one
// end of a serial line, e.g. a socat pty pair, and takes operator commands on standard input:
//   din <n> <0|1>      set digital input n (1-based)
//   leak <0|1>         the leak sensor finds liquid / is dry
//   restriction <x>    column back pressure, pressure units per flow unit (0.2 at start)
//   show               print flow, pressure, status, inputs, outputs, gradient
//   quit
// Start: mono bin/RheosPumpSim.exe <device path> [xrs|ii]
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace RheosPumpSim
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: RheosPumpSim.exe <device path> [xrs|ii]");
                return 2;
            }
            PumpSimulator pump = new PumpSimulator(args.Length > 1 ? args[1] : "xrs");
            FileStream reader = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            FileStream output = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            Thread line = new Thread(() => pump.Run(reader, output)) { IsBackground = true };
            line.Start();
            Console.WriteLine("pump on {0}", args[0]);
            string input;
            while ((input = Console.ReadLine()) != null)
            {
                string[] words = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                try
                {
                    switch (words[0])
                    {
                        case "din": pump.SetDigitalInput(int.Parse(words[1]), words[2] == "1"); break;
                        case "leak": pump.SetLeak(words[1] == "1"); break;
                        case "restriction": pump.SetRestriction(double.Parse(words[1], CultureInfo.InvariantCulture)); break;
                        case "show": break;
                        case "quit": return 0;
                        default: Console.WriteLine("commands: din <n> <0|1>, leak <0|1>, restriction <x>, show, quit"); continue;
                    }
                    Console.WriteLine(pump.Describe());
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
            // Input closed (started in the background): keep serving until the line closes.
            line.Join();
            return 0;
        }
    }
}
