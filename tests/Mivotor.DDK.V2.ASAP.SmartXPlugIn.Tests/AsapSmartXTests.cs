using System;
using System.IO;
using System.Linq;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.ASAP.SmartXPlugIn;
using Xunit;

namespace AsapSmartXTests
{
    public class AsapSmartXTests
    {
        static string File(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", name);

        // The wizard as the Host's `smartx ASAP [file]` starts it, on the symbols files the part ships.
        static SmartXSession Open(string symbols = "ASAP.symbols")
        {
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(File(symbols)));
            // The base method is the .method file next to the symbols file, or an empty BaseMethod
            // when that file does not exist.
            string method = File(Path.ChangeExtension(symbols, ".method"));
            var session = new SmartXSession(new PlugIn(), "ASAP", table.Child("Sampler"), table,
                System.IO.File.Exists(method) ? BaseMethod.Load(table, method) : new BaseMethod(table));
            session.Start();
            return session;
        }

        static SmartXNode Node(SmartXSession session, string caption) => session.Startup.Settings.AllNodes().First(n => n.Caption == caption);
        static string[] Steps(SmartXSession session, string stage) => session.Startup.Generate().StepsOf(stage).ToArray();

        // --- one test per job ---

        [Fact]
        public void Sampler_IsRegisteredAsAutosampler_WithSyringeWashAndTemperature()
        {
            Assert.Equal("ASAP", ((DriverIDAttribute)typeof(PlugIn).GetCustomAttributes(typeof(DriverIDAttribute), false).Single()).ID);
            SmartXSession session = Open();
            SmartXDeviceNode device = session.Startup.Settings.Devices.Single();
            Assert.Equal(DeviceCategory.Autosampler, device.Category);
            Assert.Equal(new[] { "Prime Syringe", "Wash", "Temperature", "Nominal Temperature", "Temperature Lower Limit", "Temperature Upper Limit", "Ready Temperature Delta" },
                device.Children.Select(c => c.Caption));
            // An untouched node is marked "(instrument value)". Once a value is entered, the mark
            // goes away.
            Assert.Equal("Syringe Number = 3  (instrument value)  [Sampler.PrimeSyringeNumber]", ((SmartXNode)device.Children[0].Children.Single()).Describe());
            // Without the temperature symbols, only the prime and wash nodes remain.
            Assert.Equal(new[] { "Prime Syringe", "Wash" }, Open("ASAP-notemp.symbols").Startup.Settings.Devices.Single().Children.Select(c => c.Caption));
        }

        [Fact]
        public void WashTask_TakesExclusiveAccess_LeavesStandby_PrimesAndWashes_AndReleasesAccess()
        {
            SmartXSession session = Open();
            // The order matters. First take access, leave standby and wait for it, then delay 2 s.
            // Priming runs at speed 33, and prime and wash each wait for Ready. The speeds then
            // return to 2/4/4, followed by a final delay.
            Assert.Equal(new[] { "Sampler.AcquireExclusiveAccess", "Sampler.Standby = NoStandby", "Wait Condition=Sampler.Standby = NoStandby", "Delay Duration=2.0",
                "Sampler.DispSpeed = 33", "Sampler.WashSpeed = 33", "Sampler.WasteSpeed = 33", "Sampler.PrimeSyringeNumber = 3", "Sampler.PrimeSyringe",
                "Wait Condition=Sampler.Ready", "Sampler.Wash", "Wait Condition=Sampler.Ready", "Sampler.DispSpeed = 2", "Sampler.WashSpeed = 4",
                "Sampler.WasteSpeed = 4", "Delay Duration=2.0" }, Steps(session, "AcquireAccess"));
            Assert.Equal(new[] { "Sampler.ReleaseExclusiveAccess" }, Steps(session, "ReleaseAccess"));
            Assert.Equal(new[] { "Wait Condition=Sampler.Ready" }, Steps(session, "CommonWait"));
        }

        [Fact]
        public void TemperatureTask_SwitchesControlOnInTheRestoreStage_WithTheTemperatureNodes()
        {
            SmartXSession session = Open();
            Assert.Equal(new[] { "Sampler.TempCtrl = On", "Sampler.Temperature.Nominal = 8.0", "Sampler.Temperature.LowerLimit = 4.0",
                "Sampler.Temperature.UpperLimit = 40.0", "Sampler.ReadyTempDelta = 0.0" }, Steps(session, "RestoreMethodStages"));
        }

        // --- rules and error paths ---

        [Fact]
        public void WashOnly_PrimesNothing()
        {
            SmartXSession session = Open();
            // Select returns null when it succeeds and a message when it refuses.
            Assert.Null(Node(session, "Prime Syringe").Select(false));
            string[] steps = Steps(session, "AcquireAccess");
            Assert.DoesNotContain("Sampler.PrimeSyringe", steps);
            // Without priming, the priming speeds are dropped as well.
            Assert.DoesNotContain("Sampler.WasteSpeed = 33", steps);
            Assert.Contains("Sampler.Wash", steps);
        }

        [Fact]
        public void NeitherPrimeNorWash_WritesNoAccessSteps_ButTheTemperatureStays()
        {
            SmartXSession session = Open();
            Node(session, "Prime Syringe").Select(false);
            Node(session, "Wash").Select(false);
            // When neither task is chosen, both the access stage and the common wait stage are
            // empty. The 5 temperature steps remain.
            Assert.Empty(Steps(session, "AcquireAccess"));
            Assert.Empty(Steps(session, "CommonWait"));
            Assert.Equal(5, Steps(session, "RestoreMethodStages").Length);
        }

        [Fact]
        public void TemperatureUnselected_DisablesItsNodes_AndWritesNoTemperature()
        {
            SmartXSession session = Open();
            Assert.Null(Node(session, "Temperature").Select(false));
            Assert.False(Node(session, "Nominal Temperature").Enabled);
            Assert.Empty(Steps(session, "RestoreMethodStages"));
            // A disabled node refuses input and returns this message.
            Assert.Equal("'Nominal Temperature' is disabled.", Node(session, "Nominal Temperature").Enter("10"));
        }

        [Fact]
        public void SyringeNumber_OutOfRange_IsRefused()
        {
            SmartXNode number = Node(Open(), "Syringe Number");
            // 0 is refused, and 5 is accepted.
            Assert.Contains("not allowed", number.Enter("0"));
            Assert.Null(number.Enter("5"));
            Assert.Equal("Syringe Number = 5  [Sampler.PrimeSyringeNumber]", number.Describe());
        }
    }
}
