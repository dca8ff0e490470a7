using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;
using Xunit;

namespace Trace1300.Driver.Tests
{
    public class DriverTests
    {
        [Fact]
        public void InitBuildsTheSymbolTreeOfTheConfiguredGc()
        {
            using (Session s = new Session(connect: false))
            {
                string[] devices = s.Ddk.Devices.Select(d => d.Name).ToArray();
                Assert.Equal(new[] { "GC", "FrontInlet", "BackInlet", "FrontColumn", "FID", "TransferLine", "Relay1", "Relay2", "Valve1", "Valve2" }, devices);
                Assert.Single(s.Ddk.Channels);
                Assert.NotNull(s.Ddk.Find("GC.Temperature.Nominal"));
                Assert.NotNull(s.Ddk.Find("FrontInlet.Temperature.Nominal"));
                Assert.NotNull(s.Ddk.Find("FID.Autozero"));
                Assert.Equal(new[] { "TRACE_1300.Run1", "TRACE_1300.Run2" }, s.Ddk.Ports.Keys.ToArray());
            }
        }

        [Fact]
        public void ModulesWithTheSameNameAreRefused()
        {
            string xml = Session.DefaultConfiguration.Replace("ModuleName=\"BackInlet\"", "ModuleName=\"FrontInlet\"");
            using (Session s = new Session(xml, connect: false))
            {
                Assert.True(s.Audited("[Error]"));
                Assert.Empty(s.Ddk.Devices);
            }
        }

        [Fact]
        public void ANonNumericAddressOutsideSimulationFailsInit()
        {
            string xml = Session.DefaultConfiguration.Replace("OperationMode=\"Simulation\"", "OperationMode=\"Normal\"").Replace("127.0.0.1", "gc.local");
            Assert.ThrowsAny<Exception>(() => new Session(xml, connect: false));
        }

        [Fact]
        public void SimulatedGcAnswersStatusPolling()
        {
            using (Session s = new Session())
                Assert.True(Session.WaitFor(() => s.Int("GC.RunState") != null));
        }

        [Fact]
        public void CommandsRunOnTheSimulatedGc()
        {
            using (Session s = new Session())
            {
                s.Run("GC.GetMaintenanceItems");
                s.Run("GC.CoolAllDown");
                s.Run("FID.Autozero");
                Assert.True(s.Audited("GC: No messages."));
                Assert.True(s.Audited("GC: CoolAllDown"));
                Assert.True(s.Audited("FID: Autozero"));
            }
        }

        [Fact]
        public void ASimulatedSampleRunGetsItsPrepRunAndDetectorData()
        {
            using (Session s = new Session())
            {
                RunContext context = s.SampleProgram(0.05, s.At(0, "GC.TempCtrl", "On"));
                Assert.Equal(0, s.Ddk.Preflight(context));
                s.Ddk.Run(context);
                Assert.True(s.Audited("GC: Audit message prep run sent."));
                Assert.True(Session.WaitFor(() => s.Int("GC.RunState") == 0x10 || s.Int("GC.RunState") == 0x40));
                Assert.NotEmpty(s.Ddk.Channels[0].Data);
            }
        }

        [Fact]
        public void ASetPointNeedsItsControllerOn()
        {
            using (Session s = new Session())
            {
                Assert.Equal(1, s.Preflight(s.At(0, "GC.TempCtrl", "Off"), s.At(0, "GC.Temperature.Nominal", "100")));
                Assert.True(s.Audited("GC.Temperature.Nominal is set while GC.TempCtrl is not 1."));
                Assert.Equal(0, s.Preflight(s.At(0, "GC.TempCtrl", "On"), s.At(0, "GC.Temperature.Nominal", "100")));
            }
        }

        [Fact]
        public void NoAssignmentAtANegativeTime()
        {
            using (Session s = new Session())
                Assert.Equal(1, s.Preflight(s.At(0, "GC.TempCtrl", "On"), s.At(-1, "GC.Temperature.Nominal", "50")));
        }

        [Fact]
        public void TheFlameNeedsItsGasesAndHeater()
        {
            using (Session s = new Session())
            {
                s.Preflight(s.At(0, "FID.Flame", "On"));
                Assert.True(s.Audited("GC.FID.Flame = 1 needs GC.FID.H2FlowCtrl = On."));
            }
        }

        [Fact]
        public void ARunLogOvenRateIsConvertedAsARate()
        {
            Type codes = typeof(Trace1300.Driver.Driver).Assembly.GetType("Trace1300.Driver.Utils.RunLogCodes");
            object entry = Activator.CreateInstance(codes.GetNestedType("RunLogEntry", BindingFlags.NonPublic));
            foreach (var field in new[] { Tuple.Create("RunLogCode", 33921u), Tuple.Create("PrevVal", 1000u), Tuple.Create("NewVal", 2000u) })
                entry.GetType().GetField(field.Item1, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(entry, field.Item2);
            string text = (string)codes.GetMethod("Message").Invoke(null, new[] { entry });
            Assert.Contains("OVEN Ramp #00 Rate changed from 18 ", text); // 10 °C/min
            Assert.Contains(" to 36 ", text);
        }

        [Fact]
        public void LoggingWritesADumpFileBesideTheDriver()
        {
            string dir = Path.GetDirectoryName(typeof(Trace1300.Driver.Driver).Assembly.Location);
            foreach (string old in Directory.GetFiles(dir, "*.dmp"))
                File.Delete(old);
            using (new Session(Session.DefaultConfiguration.Replace("EnableLogging=\"false\"", "EnableLogging=\"true\"")))
            {
            }
            string dump = Directory.GetFiles(dir, "Trace1300*.dmp").Single();
            Assert.Contains("Driver created", File.ReadAllText(dump));
            File.Delete(dump);
        }

        [Fact]
        public void TheConfigurationDialogListsTheDemoFiles()
        {
            using (Session s = new Session(connect: false))
            {
                string reply;
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, "<SendReceiveRequest><RequestType>GetDemoFiles</RequestType><Success>false</Success></SendReceiveRequest>", out reply);
                Assert.Contains("<string>Demo</string>", reply);
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, "<SendReceiveRequest><RequestType>LanTest</RequestType><Success>false</Success></SendReceiveRequest>", out reply);
                Assert.Contains("<ErrorId>EmptyInputConfiguration</ErrorId>", reply);
            }
        }
    }
}
