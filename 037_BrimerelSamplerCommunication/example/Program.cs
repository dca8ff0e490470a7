// Example start of part 037, in place of the sampler driver that owns the communication object.
//   LD_PRELOAD=bin/libptymodem.so mono bin/SamplerCommunicationExample.exe <port|None> [bauds] [-v]
// then one line per action on standard input:
//   send CMD [ack|rej PATTERN]     one command, with an acknowledge or reject pattern
//   block CMD1 CMD2 ... CMDn       an atomic block: CMD1 and CMDn are the block start/end markers
//   repeat N CMD                   N single commands
//   connect | disconnect | quit
//   hex|shex|dec RESPONSE START LENGTH   parse a reply (unsigned hex, signed hex, decimal)
using System;
using System.Collections.Generic;
using System.Threading;
using Brimerel.BrimerelUtils;
using Brimerel.SamplerCommunication;

namespace SamplerCommunicationExample
{
    public static class Program
    {
        static int callbacks;
        static volatile bool forceDisconnect;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: SamplerCommunicationExample.exe <port|None> [bauds] [-v]");
                return 1;
            }
            bool verbose = Array.IndexOf(args, "-v") >= 0;
            string bauds = args.Length > 1 && args[1] != "-v" ? args[1] : "9600";
            ConfigurationParser config = new ConfigurationParser(
                "<Configuration><Communication><Port>" + System.Security.SecurityElement.Escape(args[0]) +
                "</Port><Bauds>" + System.Security.SecurityElement.Escape(bauds) + "</Bauds></Communication></Configuration>");

            BrimerelSamplerSerialCommunication comm = new BrimerelSamplerSerialCommunication(config,
                (line, a) => { if (verbose) Console.WriteLine("  dump: " + string.Format(line, a)); },
                message => { Console.WriteLine("FORCE DISCONNECT: " + message); forceDisconnect = true; },
                message => Console.WriteLine("AUDIT: " + message));

            Console.WriteLine("connect {0}: {1}", args[0], comm.Connect());
            string input;
            while ((input = Console.ReadLine()) != null)
            {
                string[] w = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                try
                {
                    switch (w[0])
                    {
                        case "quit":
                            comm.Disconnect();
                            return 0;
                        case "connect":
                            Console.WriteLine("connect: " + comm.Connect());
                            break;
                        case "disconnect":
                            Console.WriteLine("disconnect: " + comm.Disconnect() + ", connected: " + comm.IsConnected());
                            break;
                        case "send":
                            BrimerelSamplerCommand cmd = w.Length >= 4
                                ? new BrimerelSamplerCommand(w[1], w[2] == "ack", w[3], OnResult)
                                : new BrimerelSamplerCommand(w[1], OnResult);
                            Send(comm, new[] { cmd });
                            break;
                        case "repeat":
                            List<BrimerelSamplerCommand> list = new List<BrimerelSamplerCommand>();
                            for (int i = int.Parse(w[1]); i > 0; i--) list.Add(new BrimerelSamplerCommand(w[2], OnResult));
                            foreach (BrimerelSamplerCommand c in list) comm.SendCommand(c);
                            Wait(list.Count);
                            break;
                        case "block":
                            List<BrimerelSamplerCommand> block = new List<BrimerelSamplerCommand>();
                            for (int i = 1; i < w.Length; i++)
                                block.Add(new BrimerelSamplerCommand(w[i], false, "NAK000", OnResult) { IsStartOrEndOfBlock = i == 1 || i == w.Length - 1 });
                            Send(comm, block.ToArray());
                            break;
                        case "hex":
                        case "shex":
                        case "dec":
                            int start = int.Parse(w[2]), length = int.Parse(w[3]);
                            if (w[0] == "dec")
                                Console.WriteLine("dec {0}: valid {1}, value {2}", w[1], ParseBrimerelSamplerResponse.IsDecimalValue(w[1], start, length),
                                    ParseBrimerelSamplerResponse.ExtractDecimalValue(w[1], start, length));
                            else
                                Console.WriteLine("{0} {1}: valid {2}, value {3}", w[0], w[1], ParseBrimerelSamplerResponse.IsHexValue(w[1], start, length),
                                    ParseBrimerelSamplerResponse.ExtractHexValue(w[1], start, length, w[0] == "shex"));
                            break;
                        default:
                            Console.WriteLine("unknown action '{0}'", w[0]);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
                if (forceDisconnect)
                {
                    forceDisconnect = false;
                    Console.WriteLine("disconnect: " + comm.Disconnect() + ", connected: " + comm.IsConnected());
                }
            }
            comm.Disconnect();
            return 0;
        }

        static void Send(BrimerelSamplerSerialCommunication comm, BrimerelSamplerCommand[] commands)
        {
            comm.SendCommandQueue(new Queue<BrimerelSamplerCommand>(commands));
            Wait(commands.Length);
        }

        /// <summary>Waits for the callbacks of the commands sent, or until none came for 3 s
        /// (commands discarded after a failure in a block get no callback).</summary>
        static void Wait(int count)
        {
            int last = -1;
            DateTime lastChange = DateTime.Now;
            while (Interlocked.CompareExchange(ref callbacks, 0, 0) < count && (DateTime.Now - lastChange).TotalSeconds < 3)
            {
                if (callbacks != last) { last = callbacks; lastChange = DateTime.Now; }
                Thread.Sleep(20);
            }
            Interlocked.Exchange(ref callbacks, 0);
        }

        static void OnResult(ECommunicationResult result, BrimerelSamplerCommand cmd)
        {
            Console.WriteLine("{0} {1} -> '{2}'", cmd.Command, result, cmd.Response);
            Interlocked.Increment(ref callbacks);
        }
    }
}
