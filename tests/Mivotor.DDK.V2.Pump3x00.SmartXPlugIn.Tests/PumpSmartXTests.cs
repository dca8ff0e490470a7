using System;
using System.IO;
using System.Linq;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.Pump3x00.SmartXPlugIn;
using Xunit;

namespace PumpSmartXTests
{
    public class PumpSmartXTests
    {
        /// <summary>
        /// This helper hides System.IO.File inside the class, which is why the file calls below are
        /// fully qualified.
        /// </summary>
        static string File(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", name);

        // The wizard as the Host's `smartx <DriverID>` starts it, on the symbols file (and base method) the part ships.
        static SmartXSession Open(string driverId, string symbols = null, string method = "")
        {
            // With no symbols name given, "<driverId>.symbols" is loaded.
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(File(symbols ?? driverId + ".symbols")));
            // A method name of "" means "<driverId>.method". A null method gives an empty
            // BaseMethod instead of loading a file.
            string methodFile = File((method == "" ? driverId : method) + ".method");
            // The device is the first child whose DriverID attribute matches. First throws if none
            // does.
            var session = new SmartXSession(new DdkPumpPlugIn(), driverId,
                table.Children.First(d => d.GetAttribute("DriverID") == driverId), table,
                method == null ? new BaseMethod(table) : BaseMethod.Load(table, methodFile));
            session.Start();
            return session;
        }

        /// <summary>
        /// The index picks among nodes sharing a caption, such as the two "Purge Flow" nodes.
        /// </summary>
        static SmartXNode Node(SmartXProgram program, string caption, int index = 0) =>
            program.Settings.AllNodes().Where(n => n.Caption == caption).ElementAt(index);

        /// <summary>
        /// Each call generates the program again, so it reflects the settings as they are now.
        /// </summary>
        static string[] Steps(SmartXProgram program, string stage) => program.Generate().StepsOf(stage).ToArray();

        // --- one test per job ---

        [Fact]
        public void SmartStartup_PurgesThroughTheSplitLoopSamplerWithItsComposition_ThenSetsTheFinalFlow()
        {
            SmartXSession session = Open("Mivotor.PumpLPG3X00SD");
            var choice = (SmartXChoiceNode)Node(session.Startup, "Purge Sampler");
            Assert.Equal(new[] { "Sampler" }, choice.Items.Select(i => i.Name));   // Sampler2 is no split-loop sampler
            Assert.False(choice.Enabled);
            Assert.Equal(new[] { "Pump.%B = 20.0", "Pump.%C = 5.0", "Pump.%D = 0.0", "Pump.PurgeViaSampler = Sampler", "Pump.PurgeTime = 90",
                "Pump.PurgeFlow = 5.000", "Pump.Purge = On", "Wait Condition=Pump.Purge = Off" }, Steps(session.Startup, "Method"));
            Assert.Equal(new[] { "Pump.Flow = 1.500" }, Steps(session.Startup, "Equilibration"));
            Assert.Empty(session.Startup.Generate().Errors);
        }

        [Fact]
        public void ManualPurge_ThroughTheValveScrew_ReplacesThePurgeThroughTheSampler()
        {
            SmartXSession session = Open("Mivotor.PumpLPG3X00SD");
            // Select returns null when it succeeds. Choosing the valve screw replaces the sampler
            // purge steps.
            Assert.Null(Node(session.Startup, "Purge via Valve Screw").Select(true));
            // The order is composition, then flow 0 while the screw is opened, then 5.000 for the
            // 90 s delay, then flow 0 again before it is closed.
            Assert.Equal(new[] { "Pump.%B = 20.0", "Pump.%C = 5.0", "Pump.%D = 0.0", "Pump.Flow = 0.000", "Message Text=Open the purge valve screw of Pump.",
                "Pump.Flow = 5.000", "Delay Duration=90.0", "Pump.Flow = 0.000", "Message Text=Close the purge valve screw of Pump." }, Steps(session.Startup, "Method"));
            Assert.NotNull(Node(session.Startup, "Purge via Valve Screw").Select(false));   // one of a choice: select the other one
        }

        [Fact]
        public void PressureSlopeEquilibration_StartsLinearityAndSuspendsUntilTheSlopeIsLow()
        {
            SmartXMethod program = Open("Mivotor.PumpISO3100BM").Startup.Generate();
            Assert.Equal(new[] { "Pump_Pressure.StartLinearity" }, program.StepsOf("TSK_PressureAutoZero"));
            Assert.Equal(new[] { "Wait Condition=Pump_Pressure.Slope.Value<7.3" }, program.StepsOf("Suspend"));   // 0.5 bar/min in psi
            // This uses the same method with a symbols file that lacks the slope. Without it,
            // neither the autozero nor the suspend step is written.
            SmartXMethod noSlope = Open("Mivotor.PumpISO3100BM", "ISO3100BM-noslope.symbols", "Mivotor.PumpISO3100BM").Startup.Generate();
            Assert.Empty(noSlope.StepsOf("TSK_PressureAutoZero"));
            Assert.Empty(noSlope.StepsOf("Suspend"));
        }

        [Fact]
        public void DeviceWakeUp_RunsFirst_WhileAFlowDeviceTakesPart()
        {
            SmartXSession session = Open("Mivotor.PumpDGP3X00RS");
            // Single requires exactly one wake-up entry among the tasks.
            SmartXTaskEntry wakeUp = session.Startup.Tasks.Entries.Single(e => e.Task.GetType().Name == "DeviceWakeUpTask");
            Assert.Equal(StartupScope.Device | StartupScope.Method | StartupScope.Sequence, wakeUp.Scope);
            Assert.Equal(new[] { "DGP.WakeUp" }, Steps(session.Startup, "AcquireAccess"));
            // PumpLeft is the only flow device the base method uses, so deselecting it removes the
            // wake-up step.
            Node(session.Startup, "PumpLeft").Select(false);
            Assert.Empty(Steps(session.Startup, "AcquireAccess"));
        }

        [Fact]
        public void SolventComposition_ComesFromTheMethodAndCanBeChanged()
        {
            SmartXSession session = Open("Mivotor.PumpLPG3X00SD");
            SmartXNode b = Node(session.Startup, "%B");
            Assert.Contains("(method value)", b.Describe());
            // Enter returns null on success and the refusal text otherwise.
            Assert.Null(b.Enter("35"));
            Assert.Equal("Pump.%B = 35.0", Steps(session.Startup, "Method")[0]);
            Assert.Contains("is not allowed", b.Enter("135"));
        }

        [Fact]
        public void ShutdownAndStandby_OfADualGradientPump_SelectTheFlowDevicesTheMethodUses()
        {
            SmartXSession session = Open("Mivotor.PumpDGP3X00RS");
            Assert.Equal(new[] { "DGP.PumpLeft.Flow = 0.000" }, Steps(session.Shutdown, "During"));
            Assert.Equal(new[] { "DGP.PumpLeft.Flow = 0.100" }, Steps(session.Standby, "During"));
            Assert.Equal(new[] { "DGP.PumpLeft.Flow = 1.000" }, Steps(session.Startup, "Equilibration"));
            // A flow value for the right pump makes it take part, and 0.4 is written as 0.400.
            session.SetBaseMethod(((BaseMethod)session.BaseMethod).WithInitialValue("DGP.PumpRight.Flow = 0.4"));
            Assert.Equal(new[] { "DGP.PumpLeft.Flow = 0.000", "DGP.PumpRight.Flow = 0.000" }, Steps(session.Shutdown, "During"));
            Assert.Equal(new[] { "DGP.PumpLeft.Flow = 1.000", "DGP.PumpRight.Flow = 0.400" }, Steps(session.Startup, "Equilibration"));
        }

        [Fact]
        public void VanquishPurge_ThroughTheSamplerNeedsFlowAndTime_ThroughTheValvePortWarnsBeforeAndAfter()
        {
            SmartXSession session = Open("Brimerel.Vanquish.QuaternaryPump");
            Assert.Equal(new[] { "Pump.Purge = On", "Wait Condition=Pump.Purge = Off" }, Steps(session.Startup, "Method"));
            Assert.Null(Node(session.Startup, "Purge Flow").Enter("4"));
            Assert.Null(Node(session.Startup, "Purge Time").Enter("45"));
            SmartXMethod program = session.Startup.Generate();
            Assert.Equal(new[] { "Pump.PurgeFlow = 4.000", "Pump.PurgeTime = 45", "Pump.Purge = On", "Wait Condition=Pump.Purge = Off" }, program.StepsOf("Method"));
            Assert.Contains("Stage MethodStage (starts 0.083 min after the stage before)", program.Describe());   // 5 s later: the purge composition
            Assert.Equal(new[] { "Pump.%B = 30.0" }, program.StepsOf("MethodStage"));
            SmartXSession manual = Open("Brimerel.Vanquish.QuaternaryPump", "VanquishQuaternary-manual.symbols", "Brimerel.Vanquish.QuaternaryPump");
            Assert.Equal(new[] { "Pump.PurgeFlow = 3.000", "Pump.PurgeTime = 60", "Message Text=Make sure, the selected valve port is open", "Pump.Purge = On",
                "Wait Condition=Pump.Purge = Off", "Message Text=Make sure, the selected valve port is blocked" }, Steps(manual.Startup, "Method"));
        }

        // --- rules and error paths ---

        [Fact]
        public void MicroPump_DefaultsAreInItsFlowUnit_AlsoForThePurgeThroughTheValveScrew()
        {
            // With method: null there is no method value, so the micro pump's default of 250.0 is
            // shown.
            Assert.Equal("Final Flow = 250.0  (default)  [Pump.Flow]", Node(Open("Mivotor.PumpISO3100BM", method: null).Startup, "Final Flow").Describe());
            SmartXSession session = Open("Mivotor.PumpISO3100BM");
            Assert.Equal("Final Flow = 50.0  (method value)  [Pump.Flow]", Node(session.Startup, "Final Flow").Describe());
            Assert.Equal("Purge Flow = 1000.0 µl/min", Node(session.Startup, "Purge Flow", 0).Describe());   // valve screw
            Assert.Equal("Purge Flow = 1000.0 µl/min", Node(session.Startup, "Purge Flow", 1).Describe());   // sampler
        }

        [Fact]
        public void WithoutASamplerStepInTheMethod_NoSamplerPurges_AndTheValveScrewIsTheOnlyWay()
        {
            SmartXSession session = Open("Mivotor.PumpISO3100BM", method: null);
            Assert.DoesNotContain(session.Startup.Settings.AllNodes(), n => n.Caption == "Purge Sampler");
            // "Delay Duration" appears only in the valve-screw purge, so its presence shows that
            // path was taken.
            Assert.Contains("Delay Duration=90.0", Steps(session.Startup, "Method"));
        }

        [Fact]
        public void UnselectedDevice_WritesNoStartupSteps()
        {
            SmartXSession session = Open("Mivotor.PumpLPG3X00SD");
            Node(session.Startup, "Pump").Select(false);
            Assert.Contains("(no steps)", session.Startup.Generate().Describe());
        }

        [Fact]
        public void BaseMethodFile_WithAValueOutOfRange_IsRefused()
        {
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(File("Mivotor.PumpLPG3X00SD.symbols")));
            string bad = Path.GetTempFileName();
            System.IO.File.WriteAllText(bad, "Pump.Flow = 99\n");
            var error = Assert.Throws<FormatException>(() => BaseMethod.Load(table, bad));
            // The message names the file's line and the property, e.g. ":1: Pump.Flow:" for the
            // first line. Here 99 is out of range.
            Assert.Contains(":1: Pump.Flow:", error.Message);
            System.IO.File.WriteAllText(bad, "Pump.Nothing = 1\n");
            // An unknown property is refused with a FormatException as well.
            Assert.Contains("no property 'Pump.Nothing'", Assert.Throws<FormatException>(() => BaseMethod.Load(table, bad)).Message);
            System.IO.File.Delete(bad);
        }
    }
}
