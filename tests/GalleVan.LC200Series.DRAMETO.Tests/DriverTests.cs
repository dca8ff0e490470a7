using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using Xunit;

namespace GalleVan.LC200Series.DRAMETO.Tests
{
    public class DriverTests
    {
        /// <summary>
        /// Each query gets its own unconnected session.
        /// </summary>
        static string Reply(string query)
        {
            using (Session s = new Session(connect: false))
            {
                string reply;
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, query, out reply);
                return reply;
            }
        }

        [Fact]
        public void ConfigurationQueries()
        {
            // Text after '#' in the query does not change the reply.
            Assert.Equal("190-700 nm#190-360 nm#360-700 nm", Reply("ListWavelengthRanges#x"));
            Assert.Contains("Demo", Reply("ListDemoFileNames").Split('#'));
            Assert.Equal(string.Join("#", System.IO.Ports.SerialPort.GetPortNames()), Reply("ListComPorts"));
            Assert.Equal("", Reply("ListNothing"));
        }

        [Fact]
        public void ConfigurationNamesTheSymbolsAndLimitsTheWavelength()
        {
            // Renames the device and the channel and narrows the range to 360-700 nm, so 300 nm is
            // rejected.
            string xml = Session.DefaultConfiguration.Replace(">UV<", ">Det1<").Replace(">UV_VIS<", ">Sig<").Replace("190-700 nm", "360-700 nm");
            using (Session s = new Session(xml, connect: false))
            {
                Assert.NotNull(s.Ddk.Find("Det1.Lamp"));
                Assert.Equal("Det1", s.Channel.Owner.Name);
                Assert.Throws<ArgumentOutOfRangeException>(() => s.Set("Sig.Wavelength", "300"));
            }
        }

        [Fact]
        public void ConfigurationWithoutDemoModeFailsInit()
        {
            string xml = string.Join("\n", Session.DefaultConfiguration.Split('\n').Where(l => !l.Contains("Demo Mode")));
            Assert.Throws<NullReferenceException>(() => new Session(xml, connect: false));
        }

        [Fact]
        public void DemoConnectIdentifiesTheDetector()
        {
            using (Session s = new Session())
            {
                Assert.Equal("200 UV Detector", ((StringProperty)s.Ddk.Find("UV.ModelNo")).Value);
                Assert.Equal("A294N1234567", ((StringProperty)s.Ddk.Find("UV.SerialNo")).Value);
                // The operating time arrives later than the identification, hence the wait.
                Assert.True(Session.WaitFor(() => s.Int("UV.LampOperationTime") == 47));
            }
        }

        [Fact]
        public void LampOffMakesTheDetectorNotReadyAndBack()
        {
            using (Session s = new Session())
            {
                s.Set("UV.Lamp", "Off");
                Assert.Equal(0, s.Int("UV.Lamp"));
                Assert.True(Session.WaitFor(() => s.Int("UV.Ready") == 0));
                s.Set("UV.Lamp", "On");
                Assert.True(Session.WaitFor(() => s.Int("UV.Ready") == 1));
                // Lamp takes the names On and Off; any other text throws FormatException.
                Assert.Throws<FormatException>(() => s.Set("UV.Lamp", "Maybe"));
            }
        }

        [Fact]
        public void TraceCommandsAuditsWhatGoesToTheDetector()
        {
            using (Session s = new Session())
            {
                // Level 1 audits every command and reply; 4 is outside the allowed levels.
                s.Set("UV._TraceCommands", "1");
                s.Run("UV.Autozero");
                Assert.True(s.Audited("Driver.Command: \"z\""));
                Assert.True(s.Audited("Driver.Response: \"0\""));
                Assert.Throws<ArgumentOutOfRangeException>(() => s.Set("UV._TraceCommands", "4"));
            }
        }

        [Fact]
        public void DataRateAndPeakWidthSnapToLegalValues()
        {
            using (Session s = new Session())
            {
                // Out-of-list values are corrected asynchronously: rate 3 becomes 2, 3.5 becomes
                // 5, peak width 4 becomes 5. A value of 100 is out of range and throws instead.
                s.Set("UV_VIS.Data_Collection_Rate", "3");
                Assert.True(s.Audited("Value set is corrected to valid value"));
                Assert.True(Session.WaitFor(() => s.Double("UV_VIS.Data_Collection_Rate") == 2.0));
                s.Set("UV_VIS.Data_Collection_Rate", "3.5");
                Assert.True(Session.WaitFor(() => s.Double("UV_VIS.Data_Collection_Rate") == 5.0));
                s.Set("UV_VIS.PeakWidth", "4");
                Assert.True(Session.WaitFor(() => s.Double("UV_VIS.PeakWidth") == 5.0));
                Assert.Throws<ArgumentOutOfRangeException>(() => s.Set("UV_VIS.Data_Collection_Rate", "100"));
            }
        }

        [Fact]
        public void DemoAcquisitionReplaysRecordedDataIntoTheChannel()
        {
            using (Session s = new Session())
            {
                s.Set("UV_VIS.Data_Collection_Rate", "20");
                s.Run("UV_VIS.AcqOn");
                Assert.True(Session.WaitFor(() => s.Channel.Data.Length >= 30));
                // The lamp cannot be switched off during acquisition; it stays 1.
                s.Set("UV.Lamp", "Off");
                Assert.True(s.Audited("Acquisition in progress"));
                Assert.Equal(1, s.Int("UV.Lamp"));
                s.Run("UV_VIS.AcqOff");
                Assert.False(s.Channel.Acquiring);
                // The channel got the recording from its start: header (id, rate), then blocks of tag, count, values.
                using (BinaryReader file = new BinaryReader(File.OpenRead(Path.Combine(Path.GetDirectoryName(typeof(DRAMETODriver).Assembly.Location), "Demo.DRAMETO"))))
                {
                    // Skips the 8-byte header, two Int32s.
                    file.ReadBytes(8);
                    var recorded = new System.Collections.Generic.List<int>();
                    while (file.BaseStream.Position < file.BaseStream.Length)
                    {
                        file.ReadInt32();
                        // AddRange enumerates at once, so the values are read before the loop
                        // reads the next block's tag.
                        recorded.AddRange(Enumerable.Range(0, file.ReadInt32()).Select(i => file.ReadInt32()));
                    }
                    // The channel data must match the start of the recording, so replay begins at
                    // its first value.
                    Assert.Equal(recorded.Take(s.Channel.Data.Length), s.Channel.Data);
                }
            }
        }

        [Fact]
        public void DemoAcquisitionWithoutItsFileEndsAtOnce()
        {
            // Points the demo file name at one that does not exist.
            using (Session s = new Session(Session.DefaultConfiguration.Replace(">Demo<", ">Missing<")))
            {
                s.Run("UV_VIS.AcqOn");
                Assert.True(s.Audited("Error reading demo file"));
                Assert.False(s.Channel.Acquiring);
            }
        }

        /// <summary>
        /// The steps come in pairs: the time as a boxed double (an int literal would fail the
        /// unboxing cast), then "Symbol" for a command or "Symbol=Value" for a property.
        /// </summary>
        static RunContext Program(Session s, params object[] steps)
        {
            RunContext context = new RunContext { IsReadyCheck = true };
            for (int i = 0; i < steps.Length; i += 2)
            {
                Symbol symbol = s.Ddk.Find((string)steps[i + 1].ToString().Split('=')[0]);
                if (symbol is Command command)
                    context.ProgramSteps.Add(new CommandStep((double)steps[i], command));
                else
                    context.ProgramSteps.Add(new PropertyAssignmentStep((double)steps[i], (Property)symbol,
                        ((Property)symbol).Type.Parse(((string)steps[i + 1]).Split('=')[1])));
            }
            return context;
        }

        [Fact]
        public void PreflightWarnsOfRepeatsAndRefusesAcquisitionWithLampOff()
        {
            using (Session s = new Session())
            {
                // Assigning the rate twice is only a warning; preflight still reports 0 errors.
                RunContext twice = Program(s, 0.0, "UV_VIS.Data_Collection_Rate=10", 0.1, "UV_VIS.Data_Collection_Rate=20", 0.0, "UV_VIS.AcqOn");
                Assert.Equal(0, s.Ddk.Preflight(twice));
                Assert.True(s.Audited("Multiple assigned value for UV_VIS.Data_Collection_Rate"));

                s.Set("UV.Lamp", "Off");
                Assert.True(Session.WaitFor(() => s.Int("UV.Ready") == 0));
                Assert.Equal(1, s.Ddk.Preflight(Program(s, 0.0, "UV_VIS.AcqOn")));
                Assert.True(s.Audited("Lamp is off"));
            }
        }

        [Fact]
        public void ProgramValuesAreTransferredToTheDetector()
        {
            using (Session s = new Session())
            {
                RunContext program = Program(s, 0.0, "UV_VIS.Data_Collection_Rate=4", 0.0, "UV_VIS.PeakWidth=1", 0.0, "UV_VIS.Wavelength=254");
                Assert.Equal(0, s.Ddk.Preflight(program));
                // Preflight ran with the ready check on; it is turned off for the actual run.
                program.IsReadyCheck = false;
                s.Ddk.Run(program);
                // Rate 4 snaps to 5; peak width 1 is kept as is.
                Assert.True(Session.WaitFor(() => s.Int("UV_VIS.Wavelength") == 254 && s.Double("UV_VIS.Data_Collection_Rate") == 5.0));
                Assert.Equal(1.0, s.Double("UV_VIS.PeakWidth"));
            }
        }

        [Fact]
        public void StatusPollingAuditsInstrumentErrorsAndWrongLamp()
        {
            using (Session s = new Session())
            {
                // The demo detector reports a deuterium lamp, which needs the 190-360 nm range.
                Assert.True(Session.WaitFor(() => s.Audited("Invalid wavelength range")));
                s.Set("UV_VIS.Data_Collection_Rate", "20");
                s.Run("UV_VIS.AcqOn");
                // A manual command the detector rejects during acquisition is audited as an abort.
                s.Set("UV._ManualCommand", "d,254,20.0,0.02,0.10,OFF");
                Assert.True(Session.WaitFor(() => s.Ddk.AuditTrail.Any(l => l.StartsWith("[Abort]") && l.Contains("Invalid command received"))));
                s.Run("UV_VIS.AcqOff");
            }
            using (Session s = new Session(Session.DefaultConfiguration.Replace("190-700 nm", "190-360 nm")))
            {
                // An absence cannot be waited for, so the test sleeps a fixed 1.2 s and then
                // checks that no warning appeared.
                Thread.Sleep(1200);
                Assert.False(s.Audited("Invalid wavelength range"));
            }
        }

        [Fact]
        public void HostDriverCommandRunsTypedLines()
        {
            StringWriter output = new StringWriter();
            // A bad value is printed as an error and the remaining lines still run; the exit code
            // stays 0.
            int code = Host.DriverCommand.Execute(new[] { "Mivotor.GalleVan.LC200.UV" },
                new StringReader("send ListWavelengthRanges\nUV.Lamp = Maybe\nUV_VIS.Wavelength = 254\nget UV_VIS.Wavelength\nbroadcast STOP\nquit\n"), output);
            string text = output.ToString();
            Assert.Equal(0, code);
            Assert.Contains("ModelNo = 200 UV Detector", text);
            Assert.Contains("reply: \"190-700 nm#190-360 nm#360-700 nm\"", text);
            Assert.Contains("error: 'Maybe' is not a whole number", text);
            Assert.Contains("Broadcast STOP", text);
        }
    }
}
