using System;
using System.Linq;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;
using Xunit;

namespace GalleVan.LC200Series.PELC200Pump.Tests
{
    public class DriverTests
    {
        /// <summary>
        /// This rewrites the default configuration as text, so it relies on that text holding
        /// "&gt;Quarternary&lt;" and "&lt;IsMicroPump&gt;false&lt;" exactly.
        /// </summary>
        static string Configure(string module, bool micro = false) => Session.DefaultConfiguration
            .Replace(">Quarternary<", ">" + module + "<").Replace("<IsMicroPump>false<", "<IsMicroPump>" + (micro ? "true" : "false") + "<");

        [Fact]
        public void ConfigurationQueryListsThePorts()
        {
            using (Session s = new Session(connect: false))
            {
                // Port names come back joined by '#'. Without a connection, ListPumps answers with
                // an empty string.
                string reply;
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, "ListComPorts#", out reply);
                Assert.Equal(string.Join("#", System.IO.Ports.SerialPort.GetPortNames()), reply);
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, "ListPumps", out reply);
                Assert.Equal("", reply);
            }
        }

        [Fact]
        public void ConfigurationSetsPumpTypeLimitsAndUnits()
        {
            // A binary micro pump has no isocratic flag and only channels A and B. Its flow is in
            // µl/min up to 2000, and its pressure is in bar.
            using (Session s = new Session(Configure("Binary", micro: true), connect: false))
            {
                Assert.Equal(0, s.Int("Pump.IsIsoPump"));
                Assert.NotNull(s.Ddk.Find("Pump.%B"));
                Assert.Null(s.Ddk.Find("Pump.%C"));
                TypeDouble flow = (TypeDouble)s["Pump.Flow.Nominal"].Type;
                Assert.Equal("µl/min", flow.Unit);
                Assert.Equal(2000, flow.Maximum);
                Assert.Equal("bar", s["Pump.Pressure.UpperLimit"].Type.Unit);
            }
            // An isocratic pump has no %B, and its nominal flow takes no ramp syntax.
            using (Session s = new Session(Configure("Isocratic"), connect: false))
            {
                Assert.Equal(1, s.Int("Pump.IsIsoPump"));
                Assert.False(s["Pump.Flow.Nominal"].RampSyntax);
                Assert.Null(s.Ddk.Find("Pump.%B"));
            }
            // Module names are matched exactly; any other name gives a quaternary pump.
            using (Session s = new Session(Configure("binary"), connect: false))
                Assert.NotNull(s.Ddk.Find("Pump.%D"));
        }

        [Fact]
        public void ConfigurationWithoutAMandatoryNodeFailsInit()
        {
            // Removing the IsMicroPump node from the configuration makes construction throw a
            // NullReferenceException.
            string xml = string.Join("\n", Session.DefaultConfiguration.Split('\n').Where(l => !l.Contains("IsMicroPump")));
            Assert.Throws<NullReferenceException>(() => new Session(xml, connect: false));
        }

        [Fact]
        public void DeviceSymbols()
        {
            using (Session s = new Session())
            {
                // In demo mode each solvent equate defaults to its channel letter, %A starts at
                // 100 and the upper pressure limit starts at 400.
                Assert.Equal("LC 200 Pump", ((StringProperty)s["Pump.ModelNo"]).Value);
                Assert.Equal("Demo Mode", ((StringProperty)s["Pump.FirmwareVersion"]).Value);
                Assert.Equal(new[] { "A", "B", "C", "D" }, new[] { "A", "B", "C", "D" }.Select(l => ((StringProperty)s["Pump.%" + l + "_Equate"]).Value));
                Assert.Equal(100, s.Double("Pump.%A"));
                Assert.Equal(400, s.Double("Pump.Pressure.UpperLimit"));
                // Reading the Pressure struct itself gives Pressure.Value.
                Assert.Same(s["Pump.Pressure.Value"], ((Struct)s.Ddk.Find("Pump.Pressure")).DefaultGetProperty);
            }
        }

        [Fact]
        public void ManualFlowStartsTheDemoPumpAndItsPressureFollows()
        {
            using (Session s = new Session())
            {
                Assert.True(s.Set("Pump.Flow.Nominal", "1.5"));
                Assert.True(Session.WaitFor(() => s.Double("Pump.Flow.Value") == 1.5));
                // Demo pressure: flow x round((400 - 0) / 10 x 1.1) = 1.5 x 44.
                Assert.True(Session.WaitFor(() => s.Double("Pump.Pressure.Value") == 66));
                // Setting the flow by hand downloads a method to the pump.
                Assert.True(s.Audited("DownloadMethod OK"));
            }
        }

        [Fact]
        public void ManualCompositionKeepsTheSumAt100()
        {
            using (Session s = new Session())
            {
                // %A is derived, so setting %B to 30 moves %A to 70 to keep the sum at 100.
                s.Set("Pump.%B", "30");
                Assert.Equal(70, s.Double("Pump.%A"));
                // 70 + 30 + 80 is 180: A drops to 0, then B gives up the remaining 10.
                s.Set("Pump.%C", "80");
                Assert.Equal(new double?[] { 0, 20, 80, 0 }, new[] { "A", "B", "C", "D" }.Select(l => s.Double("Pump.%" + l)));
                Assert.True(s.Audited("[Information] Pump: Changes to X but not to 100"));
                // %A cannot be set directly, and trying throws an InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => s.Set("Pump.%A", "50"));
            }
        }

        [Fact]
        public void PressureLimitsMustStayInOrder()
        {
            using (Session s = new Session())
            {
                // The two limits must stay ordered. A refused value leaves the old one in place
                // and writes an audit message.
                Assert.True(s.Set("Pump.Pressure.UpperLimit", "300"));
                Assert.Equal(300, s.Double("Pump.Pressure.UpperLimit"));
                s.Set("Pump.Pressure.LowerLimit", "350");
                Assert.Equal(0, s.Double("Pump.Pressure.LowerLimit"));
                Assert.True(s.Audited("Pressure must be higher than lower pressure limit"));
                s.Set("Pump.Pressure.LowerLimit", "50");
                s.Set("Pump.Pressure.UpperLimit", "50");
                Assert.Equal(300, s.Double("Pump.Pressure.UpperLimit"));
                Assert.True(s.Audited("Pressure must be lower than upper pressure limit"));
                // 500 is above the 400 maximum, so this throws rather than being audited.
                Assert.Throws<ArgumentOutOfRangeException>(() => s.Set("Pump.Pressure.UpperLimit", "500"));
            }
        }

        [Fact]
        public void GradientProgramPreflightsAndRunsInDemoMode()
        {
            using (Session s = new Session())
            {
                s.Set("Pump.Flow.Nominal", "1");
                // The sequence is started before the program is built and run, and ended
                // afterwards.
                s.Ddk.SequenceStart(new RunContext { IsSample = true });
                RunContext program = s.Program("0 Pump.Flow.Nominal = ramp 1 1 0.05", "0 Pump.%B = ramp 10 60 0.02",
                    "0 broadcast INJECT", "0 broadcast RUN");
                // Preflight returns 0 for this program and 1 for the ramped isocratic flow further
                // down.
                Assert.Equal(0, s.Ddk.Preflight(program));
                s.Ddk.Run(program);
                Assert.True(s.Audited("*** run gradient by Broadcast"));
                Assert.True(Session.WaitFor(() => s.Audited("RunGradient was executed")));
                // The demo pump runs the ramp step in 0.2 s slices of the method.
                Assert.True(Session.WaitFor(() => s.Double("Pump.%B") == 60 && s.Double("Pump.%A") == 40, 10000));
                s.Ddk.SequenceEnd(new RunContext { IsSample = true });
                // Three methods are downloaded over the whole session.
                Assert.Equal(3, s.Count("DownloadMethod OK"));
            }
        }

        [Fact]
        public void PreflightWarnsAboutStepsThePumpCannotHold()
        {
            using (Session s = new Session())
            {
                // A step at 1000 minutes draws the retention-time warning.
                RunContext late = s.Program("0 Pump.%B = 10", "1000 Pump.%B = 20");
                s.Ddk.Preflight(late);
                Assert.True(s.Audited("[Warning] Pump: Retention time is too big."));

                // More than 20 pump steps: 21 ramps after the start step.
                RunContext many = s.Program(new[] { "0 Pump.%B = 0" }.Concat(Enumerable.Range(1, 21).Select(i =>
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Pump.%B = ramp {1} {2} 0.5", i * 0.5, (i - 1) % 2 * 50, i % 2 * 50))).ToArray());
                s.Ddk.Preflight(many);
                Assert.True(s.Audited("[Warning] Pump: Invalid step for Activation"));
            }
            using (Session s = new Session(Configure("Isocratic")))
            {
                // These three flow steps draw both isocratic messages.
                s.Ddk.Preflight(s.Program("0 Pump.Flow.Nominal = 1", "1 Pump.Flow.Nominal = 2", "2 Pump.Flow.Nominal = 1"));
                Assert.True(s.Audited("Value at time 0 is not zero"));
                Assert.True(s.Audited("Only one step allowed!"));
                // The isocratic pump's flow takes no ramp.
                Assert.Equal(1, s.Ddk.Preflight(s.Program("0 Pump.Flow.Nominal = ramp 1 2 1")));
            }
        }

        [Fact]
        public void BroadcastsHoldContinueAndStopTheDemoPump()
        {
            using (Session s = new Session())
            {
                s.Set("Pump.Flow.Nominal", "1");
                // The manual method is run once the demo pump is ready.
                Assert.True(Session.WaitFor(() => s.Audited("RunGradient was executed")));
                s.Ddk.SendBroadcast(Broadcast.HOLD);
                Assert.True(s.Audited("*** stop gradient by Broadcast.Hold"));
                // A second HOLD while already held logs no invalid-step message.
                s.Ddk.SendBroadcast(Broadcast.HOLD);
                Assert.False(s.Audited("Invalid step for Hold"));
                s.Ddk.SendBroadcast(Broadcast.CONTINUE);
                Assert.True(s.Audited("*** run gradient by Broadcast.Continue"));
                // STOP brings both flow and pressure down to 0.
                s.Ddk.SendBroadcast(Broadcast.STOP);
                Assert.True(Session.WaitFor(() => s.Double("Pump.Flow.Value") == 0));
                Assert.True(Session.WaitFor(() => s.Double("Pump.Pressure.Value") == 0));
            }
        }

        [Fact]
        public void InjectResponseHoldsThePumpAtItsCurrentConditions()
        {
            using (Session s = new Session())
            {
                s.Set("Pump.Flow.Nominal", "2");
                // The demo pump runs at 2 ml/min: 2 x 44.
                Assert.True(Session.WaitFor(() => s.Double("Pump.Pressure.Value") == 88));
                // Each of the two responses downloads one more method, and neither changes the
                // nominal flow.
                int downloads = s.Count("DownloadMethod OK");
                s.Ddk.SendBroadcast(Broadcast.INJECTRESPONSE);
                s.Ddk.SendBroadcast(Broadcast.SAMPLEARRIVEDRESPONSE);
                Assert.Equal(downloads + 2, s.Count("DownloadMethod OK"));
                Assert.Equal(2, s.Double("Pump.Flow.Nominal"));
            }
        }
    }
}
