using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Mivotor.DDK.V2.ED.SmartXPlugIn;
using Xunit;

namespace EDSmartXTests
{
    public class EDSmartXTests
    {
        /// <summary>
        /// Resolves against the test output folder, so the symbols and method files must be copied
        /// beside the test assembly.
        /// </summary>
        static string File(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "symbols", name);

        // The wizard as the Host's `smartx ED-3000` starts it, on the symbols file the part ships and a base method.
        static SmartXSession Open(string method)
        {
            // GetSymbol's result is cast to ISymbolTable; the wizard gets the "ED" child as its
            // device and the whole table beside it.
            var table = (ISymbolTable)new SymbolFactory().GetSymbol(SymbolFileLoader.Load(File("ED-3000.symbols")));
            // A null method name opens on a fresh BaseMethod with nothing in it, which is how the
            // no-mode case is reached.
            var session = new SmartXSession(new PlugIn(), "ED-3000", table.Child("ED"), table, method == null ? new BaseMethod(table) : BaseMethod.Load(table, File(method)));
            session.Start();
            return session;
        }

        /// <summary>
        /// Matches by caption prefix and takes the first in AllNodes order, so a short prefix can
        /// hit an earlier node; First throws when nothing matches.
        /// </summary>
        static SmartXNode Node(SmartXProgram program, string caption) => program.Settings.AllNodes().First(n => n.Caption.StartsWith(caption));
        /// <summary>
        /// Generate runs on every call, so the steps always reflect the nodes' state at that
        /// moment.
        /// </summary>
        static string[] Steps(SmartXProgram program, string stage) => program.Generate().StepsOf(stage).ToArray();

        // `mono bin/Host.exe smartx ED-3000` with commands on standard input (the waveform templates lie beside Host.exe).
        static string Host(string input) => TestSupport.HostProcess.Run("smartx ED-3000", w => w.Write(input)).Replace("\r", "");

        // --- one test per job ---

        [Fact]
        public void SmartStartup_IntAmp_WritesCellRateRiseTimeModeLimitsAndIntAmpSettings_ThenAcquisitionAndAutozero()
        {
            SmartXSession session = Open("ED-3000.method");
            Assert.Equal(new[] { "ED.CellControl = On", "ED.Data_Collection_Rate = 2.0", "ED.Rise_Time = 0.5", "ED.Mode = IntAmp", "ED.ED_1.Noise.UpperLimit = 0.4",
                "ED.ED_1.Drift.UpperLimit = 16.0", "ED.Eluent = Basic", "ED.DetectionTemperature = 30.0", "ED.Concentration = 100.0", "ED.Electrode = PdH" },
                Steps(session.Startup, "DuringDeviceInstall"));
            Assert.Equal(new[] { "ED.Autozero" }, Steps(session.Startup, "DuringInstrumentMethodCreation"));
            Assert.Equal(new[] { "ED.ED_1.AcqOn" }, Steps(session.Startup, "AcquisitionStart"));
            Assert.Equal(new[] { "If System.MethodIsRunning Then ED.ED_1.AcqOff EndIf" }, Steps(session.Startup, "AcquisitionStop"));
            Assert.Equal(new[] { "Wait Condition=ED.ED_1.Equilibration" }, Steps(session.Startup, "CommonWait"));
            // Mode is written from the method but cannot be changed in Smart Startup.
            Assert.False(Node(session.Startup, "Mode").Enabled);
        }

        [Fact]
        public void Waveform_IsReadFromItsTemplate_AndShiftedByTheReferenceElectrodesOffset()
        {
            string output = Host("method ED.Electrode = AgCl\nprogram\nmethod ED.Electrode = PdH\nprogram\nquit\n");
            // Index 0 is the text before the first "program" command, 1 the AgCl program and 2 the
            // PdH program.
            string[] programs = output.Split(new[] { "> program" }, StringSplitOptions.None);
            Assert.Contains("ED.WaveformDescription = Gold electrode, four-potential waveform (sample)", programs[1]);
            Assert.Contains("ED.Waveform Time=0.41 Potential=-2.00 LastStep=Off Ramp=Off Gain=Off Integrate=Off", programs[1]);
            Assert.Contains("ED.Waveform Time=0.50 Potential=-0.10 LastStep=On Ramp=On Gain=Off Integrate=Off", programs[1]);
            // PdH in a basic eluent of 100 mM at 30 °C: pH 13, offset -0.94 V, subtracted from each potential.
            Assert.Contains("ED.Waveform Time=0.41 Potential=-1.06 LastStep=Off", programs[2]);
            // Integer division: 16 or 17 matching lines give 8.
            Assert.Equal(8, programs[2].Split('\n').Count(l => l.Contains("ED.Waveform Time=") && l.Contains("min")) / 2);
        }

        [Fact]
        public void SmartShutdownAndStandby_SwitchTheCellOff_KeepTheMode_AndTheDcVoltage()
        {
            SmartXSession session = Open("ED-3000-dc.method");
            Assert.Equal(new[] { "ED.Mode = DCAmp", "ED.CellControl = Off", "ED.DC_Voltage = 0.050" }, Steps(session.Shutdown, "During"));
            Assert.Equal(new[] { "ED.Mode = DCAmp", "ED.CellControl = Off", "ED.DC_Voltage = 0.050" }, Steps(session.Standby, "During"));
            // Unselecting the ED node empties Shutdown only; Standby keeps its three steps, so the
            // programs hold separate selections.
            Node(session.Shutdown, "ED").Select(false);
            Assert.Empty(Steps(session.Shutdown, "During"));
            Assert.Equal(3, Steps(session.Standby, "During").Length);
        }

        // --- rules and error paths ---

        [Fact]
        public void DcMode_OffersTheDcVoltage_AndNoIntAmpSettings()
        {
            SmartXSession session = Open("ED-3000-dc.method");
            Assert.Contains("ED.DC_Voltage = 0.100", Steps(session.Startup, "DuringDeviceInstall"));
            Assert.DoesNotContain(session.Startup.Settings.AllNodes(), n => n.Caption.StartsWith("Waveform") || n.Caption.StartsWith("Electrode"));
            // DC mode writes no steps at all in the "Waveform" stage.
            Assert.Empty(Steps(session.Startup, "Waveform"));
        }

        [Fact]
        public void WithoutAModeInTheMethod_NeitherModeNorDcVoltageIsOffered()
        {
            SmartXSession session = Open(null);
            Assert.DoesNotContain(session.Startup.Settings.AllNodes(), n => n.Caption.StartsWith("Mode") || n.Caption.StartsWith("Fixed DC"));
            Assert.DoesNotContain(session.Shutdown.Settings.AllNodes(), n => n.Caption.StartsWith("Mode"));
            // With no mode in the method, Shutdown writes only the cell switch.
            Assert.Equal(new[] { "ED.CellControl = Off" }, Steps(session.Shutdown, "During"));
        }

        [Fact]
        public void CellOff_DisablesTheDetectorSettings_AndDropsAcquisition()
        {
            SmartXSession session = Open("ED-3000.method");
            SmartXNode cell = Node(session.Startup, "Cell");
            // A refused entry returns its error text; an accepted one returns null.
            Assert.Contains("not allowed", cell.Enter("3"));
            Assert.Null(cell.Enter("Off"));
            Assert.False(Node(session.Startup, "Data Collection Rate").Enabled);
            // Once the cell is off, the rate step is dropped as well as disabled.
            Assert.DoesNotContain("ED.Data_Collection_Rate = 2.0", Steps(session.Startup, "DuringDeviceInstall"));
            Assert.Empty(Steps(session.Startup, "AcquisitionStart"));
        }

        [Fact]
        public void NoiseMeasurementUnselected_DisablesTheNoiseLimit()
        {
            SmartXSession session = Open("ED-3000-dc.method");
            // Select returns null when the change is accepted.
            Assert.Null(Node(session.Startup, "Use Noise").Select(false));
            Assert.False(Node(session.Startup, "Noise Limit").Enabled);
            Assert.DoesNotContain("ED.ED_1.Noise.UpperLimit = 0.4", Steps(session.Startup, "DuringDeviceInstall"));
        }

        [Fact]
        public void UnknownWaveform_WritesNoSteps_SoTheWaveformReadBeforeStays()
        {
            string output = Host("method ED.WaveformName = NoSuchWaveform\nprogram\nquit\n");
            // Only the text between the first program prompt and the "Smart Shutdown" section is
            // checked.
            string program = output.Split(new[] { "> program" }, StringSplitOptions.None)[1].Split(new[] { "Smart Shutdown" }, StringSplitOptions.None)[0];
            Assert.DoesNotContain("NoSuchWaveform", program);
            // The waveform read before stays, and acquisition is still written.
            Assert.Contains("ED.WaveformName = Gold", program);
            Assert.Contains("ED.ED_1.AcqOn", program);
        }
    }
}
