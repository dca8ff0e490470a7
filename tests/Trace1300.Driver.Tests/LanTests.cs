using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;
using Trace1300GcSim;
using Xunit;

namespace Trace1300.Driver.Tests
{
    /// <summary>The LAN path: the driver talks to the GC stand-in on a loopback port.</summary>
    public class LanTests
    {
        [Fact]
        public void ConnectChecksTheInstrumentAndPollsItsStatus()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port)))
            {
                Assert.True(Session.WaitFor(() => s.Int("GC.RunState") == 8));
                Assert.Equal("7.5.0", ((StringProperty)s.Ddk.Find("GC.FirmwareVersion")).Value);
            }
        }

        [Fact]
        public void AnotherCarrierGasOnTheGcRefusesTheConnection()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            {
                gc[0x20, 0x07] = new byte[] { 1 };
                Exception ex = Assert.ThrowsAny<Exception>(() => new Session(Session.LanConfiguration(gc.Port)));
            }
        }

        [Fact]
        public void ARunAcquiresDetectorData()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port)))
            {
                RunContext context = s.SampleProgram(0.05, s.At(0, "GC.TempCtrl", "On"));
                Assert.Equal(0, s.Ddk.Preflight(context));
                s.Ddk.Run(context);
                Assert.True(Session.WaitFor(() => s.Int("GC.RunState") == 0x10));
                Assert.True(Session.WaitFor(() => s.Ddk.Channels[0].Data.Length > 0));
                Assert.Equal(new byte[] { 0x10 }, gc[0x7F, 0x08]);
            }
        }

        [Fact]
        public void TheConfigurationDialogTestsTheLanAndReadsTheGc()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port), connect: false))
            {
                Trace1300Utils.SendReceiveHelper helper = new Trace1300Utils.SendReceiveHelper();
                Trace1300Utils.Trace1300Config config = new Trace1300Utils.ConfigHelper().ExtractConfiguration(Session.LanConfiguration(gc.Port));
                string reply;
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, helper.Serialize(new Trace1300Utils.SendReceiveRequest { RequestType = Trace1300Utils.SendReceiveRequestType.LanTest, Config = config }), out reply);
                Assert.True(helper.Deserialize(reply).Success);
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, helper.Serialize(new Trace1300Utils.SendReceiveRequest { RequestType = Trace1300Utils.SendReceiveRequestType.GetConfigFromGc, Config = config }), out reply);
                Trace1300Utils.SendReceiveRequest answer = helper.Deserialize(reply);
                Assert.True(answer.Success);
                Assert.Equal(GcUtils.Defines.InletType.PTV, answer.Config.InstalledInletConfigs.Single(i => i.Location == GcUtils.Defines.Location.Back).Type);
                answer.Config.InstalledInletConfigs[0].UsedGasType = GcUtils.Defines.GasType.GasType_NITROGEN;
                GcUtils.ConfigurationHelper.PropertyConfig limit = new GcUtils.ConfigurationHelper.PropertyConfig { UpperLimit = 350 };
                answer.Config.InstalledDetectorConfigs.Add(new Trace1300Utils.GDIConfig { Type = GcUtils.Defines.DetectorType.GDI, Location = GcUtils.Defines.Location.AuxRight, IsUsed = true,
                    TemperatureConfig = limit, FuelFlowConfig = limit, UtilFlowConfig = limit, MakeUpFlowConfig = limit });
                ((IDriverSendReceive)s.Driver).OnSendReceive(s.Ddk, helper.Serialize(new Trace1300Utils.SendReceiveRequest { RequestType = Trace1300Utils.SendReceiveRequestType.SendConfigToGc, Config = answer.Config }), out reply);
                Assert.True(helper.Deserialize(reply).Success);
                Assert.Equal(new byte[] { 3 }, gc[0x86, 0x20]);
                Assert.Equal(new byte[] { 0x00, 0x88, 0xB8 }, gc[0x86, 0x4F]); // the aux GDI's 350.00 °C
            }
        }

        [Fact]
        public void AnAlarmOfTheGcIsShownAndAudited()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port)))
            {
                gc[0x7F, 0x6C] = new byte[] { 0x02, 0x01 };
                Assert.True(Session.WaitFor(() => (((StringProperty)s.Ddk.Find("GC.GeneralAlarm")).Value ?? "").StartsWith("FID Front")));
                Assert.True(Session.WaitFor(() => s.Audited("[Result] GC: Fid front"))); // audited just after the property is set
            }
        }

        [Fact]
        public void ATransferLineShowsItsOwnNotReadyCause()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port)))
            {
                byte[] status = gc[0x7F, 0x53];
                status[6] = 0xFE; // aux temperature 1 (the transfer line) not ready; the valve oven heaters stay ready
                gc[0x7F, 0x53] = status;
                Assert.True(Session.WaitFor(() => ((StringProperty)s.Ddk.Find("TransferLine.NotReadyCause")).Value == "Aux. module 1 temperature"));
            }
        }

        [Fact]
        public void CoolDownIsSentToTheGc()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port)))
            {
                s.Run("GC.CoolAllDown");
                Assert.NotNull(gc[0x7F, 0x78]);
                Assert.Contains(gc[0x7F, 0x78], b => b != 0);
            }
        }

        [Fact]
        public void AnAutosamplerCommandPassesThroughTheGc()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port)))
            {
                GenericPort port = (GenericPort)s.Ddk.Ports["SerialAsPort"];
                string reply = port.PortCall(new Trace1300Utils.AsRoutingProtocol(true, "INJ") .Serialize());
                Trace1300Utils.AsRoutingProtocol answer = Trace1300Utils.AsRoutingProtocol.Deserialize(reply);
                Assert.True(answer.Success);
                Assert.Equal("OK INJ", answer.Data);
                Assert.Equal(new[] { "INJ" }, gc.AutosamplerCommands);
                Assert.Equal(Trace1300Utils.ErrorCode.RequestTooLong, Trace1300Utils.AsRoutingProtocol.Deserialize(port.PortCall(new Trace1300Utils.AsRoutingProtocol(true, "TOOLONG").Serialize())).Error);
            }
        }

        [Fact]
        public void AnEcdPulseDelayInTheProgramIsDownloaded()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            {
                gc[0x7F, 0x59] = new byte[] { 0, 0, 0x20, 0x23, 0x04, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 }; // ECD front instead of FID
                gc[0x7F, 0x09] = new byte[] { 0, 0, 0x20, 0x23, 0x04, 0, 0, 0, 0, 0 };
                string ecd = "<ReferenceCurrent LowerLimit=\"0\" UpperLimit=\"2\" Digits=\"1\" DeviceUnit=\"nA\" UserDefinedUnit=\"nA\" />" +
                    "<NegativePulseAmplitude LowerLimit=\"0\" UpperLimit=\"50\" Digits=\"0\" DeviceUnit=\"Volt\" UserDefinedUnit=\"Volt\" />" +
                    "<NegativePulseWidth LowerLimit=\"0\" UpperLimit=\"100\" Digits=\"1\" DeviceUnit=\"usec\" UserDefinedUnit=\"usec\" /></ECDConfig>";
                string xml = System.Text.RegularExpressions.Regex.Replace(Session.LanConfiguration(gc.Port), "<IgnitionThreshold[^>]*/>\\s*</FIDConfig>", ecd)
                    .Replace("FIDConfig ModuleName=\"FID\"", "ECDConfig ModuleName=\"ECD\"").Replace("\"FID\"", "\"ECD\"").Replace(">FID<", ">ECD<");
                using (Session s = new Session(xml))
                {
                    RunContext context = s.SampleProgram(0.05, s.At(0, "GC.TempCtrl", "On"), s.At(0, "ECD.PulseWidth", "2"), s.At(0, "ECD.PulseDelay", "7"));
                    Assert.Equal(0, s.Ddk.Preflight(context));
                    s.Ddk.Run(context);
                    Assert.Equal(new byte[] { 20 }, gc[0x82, 0x41]);
                    Assert.Equal(new byte[] { 70 }, gc[0x82, 0x43]);
                }
            }
        }

        [Fact]
        public void RecordModeWritesTheDataToADemoFile()
        {
            string dir = Path.GetDirectoryName(typeof(Trace1300.Driver.Driver).Assembly.Location);
            string file = Path.Combine(dir, "Recorded.demo");
            File.Delete(file);
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            {
                string xml = Session.LanConfiguration(gc.Port).Replace("OperationMode=\"Normal\"", "OperationMode=\"Record\"").Replace("SelectedSimulationFileName=\"Demo\"", "SelectedSimulationFileName=\"Recorded\"");
                using (Session s = new Session(xml))
                {
                    RunContext context = s.SampleProgram(0.05, s.At(0, "GC.TempCtrl", "On"), new BroadcastStep(0, Broadcast.SampleStart));
                    context.ProgramSteps.Add(new BroadcastStep(0.05, Broadcast.MethodEnd));
                    Assert.Equal(0, s.Ddk.Preflight(context));
                    s.Ddk.Run(context);
                    Assert.True(Session.WaitFor(() => s.Ddk.Channels[0].Data.Length > 0));
                    Assert.True(Session.WaitFor(() => gc[0x7F, 0x08][0] == 0x08));
                    Assert.True(s.Audited("Preparing to write 1 channels of data to simulation file"));
                }
            }
            Assert.True(new FileInfo(file).Length > 3);
            using (Session replay = new Session(Session.DefaultConfiguration.Replace("SelectedSimulationFileName=\"Demo\"", "SelectedSimulationFileName=\"Recorded\"")))
                Assert.NotNull(replay.Ddk.Find("FID"));
            File.Delete(file);
        }
    }
}
