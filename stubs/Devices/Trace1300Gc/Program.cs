// Starts the TRACE 1300 GC stand-in: mono bin/Trace1300GcSim.exe [port [parameter-file]]
// (default port 4000, parameters from gc-parameters.txt beside the program); runs until stdin closes.
using System;
using System.IO;

namespace Trace1300GcSim
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 4000;
            string file = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gc-parameters.txt");
            using (GcSimulator gc = new GcSimulator(port, file) { Log = Console.Out })
            {
                Console.WriteLine("TRACE 1300 GC stand-in listening on 127.0.0.1:{0}", gc.Port);
                while (Console.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
