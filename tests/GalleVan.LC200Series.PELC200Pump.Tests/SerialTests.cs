using System.IO;
using System.Text;
using System.Threading;
using LC200PumpSim;
using TestSupport;
using Xunit;

namespace GalleVan.LC200Series.PELC200Pump.Tests
{
    /// <summary>The COM path: Host.exe drives the pump stand-in over a socat pty pair.</summary>
    public class SerialTests
    {
        /// <summary>
        /// Starts a pty pair with the pump stand-in on one end, runs `mono bin/Host.exe driver ...` on
        /// the other as a user does (with the pty modem-line shim), feeding it the input lines; the
        /// pump is switched off at the input line "#off" (after the lines before it had 10 s).
        /// </summary>
        internal static string Host(string module, params string[] input)
        {
            PumpSimulator pump = new PumpSimulator();
            using (PtyPair pty = new PtyPair(pump.Run))
            {
                string config = Path.Combine(pty.Folder, "pump.xml");
                File.WriteAllText(config, Session.DefaultConfiguration.Replace(">true<", ">false<").Replace(">COM1<", ">" + pty.Port + "<")
                    .Replace(">Quarternary<", ">" + module + "<"));
                return HostProcess.Driver("Mivotor.GalleVan.LC200.Pump", config, w =>
                {
                    foreach (string line in input)
                    {
                        if (line == "#off")
                        {
                            Thread.Sleep(10000);
                            pump.SwitchedOff = true;
                        }
                        w.WriteLine(line);
                    }
                });
            }
        }

        static void Has(string output, string text) => Assert.True(output.Contains(text), "missing: " + text + "\n" + output);

        [Fact]
        public void GradientProgramIsDownloadedAndRunWhileStatusIsConverted()
        {
            string output = Host("Binary",
                "Pump.Flow.Nominal = 1.0", "wait 3", "get Pump.Pressure",
                "sequence start", "program sample",
                "0 Pump.Flow.Nominal = ramp 1.0 1.0 0.2", "0 Pump.%B = ramp 10 60 0.1", "0 broadcast INJECT", "0 broadcast RUN",
                "end", "wait 12", "get Pump", "sequence end", "quit");
            Has(output, "Connected Mivotor.GalleVan.LC200.Pump");
            Has(output, "FirmwareVersion = 2.31");
            // 800 psi at 1 ml/min of water, shown in bar.
            Has(output, "Pump.Pressure {Value = 55.2 bar");
            Has(output, "=====> [A,0.0,1.00,90.0,10.0,0.0,0.0,10]");
            Has(output, "=====> [A,0.1,1.00,40.0,60.0,0.0,0.0,10]");
            Has(output, "=====> [B,0.0,5801.5,999.9]");
            Has(output, "=====> [j]");
            Has(output, "%B = 60 %");
            Has(output, "Disconnected.");
        }

        [Fact]
        public void TargetsAbove100AreTakenFromTheNextEluentsAndTheirStartsStay()
        {
            string output = Host("Quarternary", "Pump.Flow.Nominal = 1.0", "wait 3", "sequence start", "program sample",
                "0 Pump.%B = ramp 10 60 0.1", "0 Pump.%C = ramp 0 60 0.1", "0 broadcast INJECT", "0 broadcast RUN", "end", "quit");
            // The starts reach 100 with A at 90; the targets add up to 120, so A drops to 0 and B gives up 20.
            Has(output, "=====> [A,0.0,1.00,90.0,10.0,0.0,0.0,10]");
            Has(output, "=====> [A,0.1,1.00,0.0,40.0,60.0,0.0,10]");
        }

        [Fact]
        public void ARampOfOnePercentPerMinuteIsInterpolated()
        {
            string output = Host("Quarternary", "Pump.Flow.Nominal = 1.0", "wait 3", "sequence start", "program sample",
                "0 Pump.%B = ramp 10 10.25 0.25", "0 broadcast INJECT", "0 broadcast RUN", "0.125 Pump.%C = 5", "end", "quit");
            // Halfway through the ramp, at 0.125 min, %B has reached 10.125.
            Has(output, ",1.00,84.9,10.1,5.0,0.0,10]");
        }

        [Fact]
        public void AnAssignedValueHoldsUntilItsItemIsSetAgain()
        {
            string output = Host("Quarternary", "Pump.Flow.Nominal = 1.0", "wait 3", "sequence start", "program sample",
                "0 Pump.%B = 20", "0 broadcast INJECT", "0 broadcast RUN", "0.1 Pump.%C = 5", "end", "quit");
            // %B, set to 20 at 0 min, is still 20 at 0.1 min, when %C is set.
            Has(output, ",1.00,75.0,20.0,5.0,0.0,");
        }

        [Fact]
        public void AStatusReplyWithAFieldThatIsNoNumberIsSkipped()
        {
            PumpSimulator pump = new PumpSimulator();
            int garbled = 0;
            using (PtyPair pty = new PtyPair(port =>
            {
                StreamReader reader = new StreamReader(port, Encoding.ASCII);
                for (string command; (command = reader.ReadLine()) != null; )
                {
                    string reply = pump.Answer(command.Trim());
                    // Two status replies with a pressure field that is no number.
                    if (command.Trim() == "e" && Interlocked.Decrement(ref garbled) >= 0)
                        reply = reply.Substring(0, reply.LastIndexOf(',', reply.LastIndexOf(',') - 1)) + ",8O0,1";
                    byte[] bytes = Encoding.ASCII.GetBytes(reply + "\n");
                    port.Write(bytes, 0, bytes.Length);
                    port.Flush();
                }
            }))
            {
                string config = Path.Combine(pty.Folder, "pump.xml");
                File.WriteAllText(config, Session.DefaultConfiguration.Replace(">true<", ">false<").Replace(">COM1<", ">" + pty.Port + "<")
                    .Replace(">Quarternary<", ">Binary<"));
                string output = HostProcess.Driver("Mivotor.GalleVan.LC200.Pump", config, w =>
                {
                    w.WriteLine("Pump.Flow.Nominal = 1.0");
                    w.WriteLine("wait 3");
                    Thread.Sleep(3000);
                    Interlocked.Exchange(ref garbled, 2);
                    w.WriteLine("wait 1");
                    w.WriteLine("Pump.Flow.Nominal = 0.5");
                    w.WriteLine("wait 3");
                    w.WriteLine("get Pump.Pressure");
                    w.WriteLine("quit");
                });
                // 800 psi per ml/min of water: 0.5 ml/min reads 27.6 bar.
                Has(output, "Pump.Pressure {Value = 27.6 bar");
                Has(output, "Disconnected.");
            }
        }

        [Fact]
        public void PressureAboveTheLimitAndAPumpThatStopsAnsweringAreReported()
        {
            string output = Host("Binary",
                "Pump.Pressure.UpperLimit = 60", "Pump.Flow.Nominal = 1.0", "wait 3", "Pump.%B = 60", "wait 2",
                "#off", "wait 10", "get Pump");
            Has(output, "=====> [B,0.0,870.2,999.9]");
            Has(output, "[Error] Pump: Pressure outside range");
            Has(output, "[Error] Pump: Pump shutting down from error status");
            Has(output, "The driver disconnected itself.");
        }
    }
}
