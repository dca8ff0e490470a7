using System;
using Xunit;

namespace Trace1300EditorTests
{
    // The inlet page's tool buttons (made without a Name) pressed by their text through `Host.exe editor TRACE1300Series`.
    public class InletToolButtonsTests
    {
        /// <summary>
        /// The appended "quit" ends the Host session.
        /// </summary>
        static string Host(params string[] input) =>
            TestSupport.HostProcess.Run("editor TRACE1300Series", w => w.Write(string.Join("\n", input) + "\nquit\n"));

        [Fact]
        public void PhaseProgramPlot_ShowsTheBackInletsPhases()
        {
            // Ticking BackInlet on the fluidic page (3) is what shows its inlet page (7). The
            // refused 900 is followed by 290, which is kept.
            string output = Host("page 3", "set m_CheckLiboInlets = BackInlet", "page 7", "GC.BackInlet.TempCtrl = Checked", "GC.BackInlet.Temperature.Nominal = 50",
                "InjectTime = 0.5", "TransferRamp = 10", "TransferTemperature = 900", "TransferTemperature = 290", "TransferTime = 2", "click Phase Program Plot...", "show", "close");
            Assert.Contains("TransferTemperature = '900'  error: 900 is not allowed", output);
            // The transfer time of 2 gives the hold from 0.90 to 2.90.
            Assert.Contains("Points: Inject 0.00 50; Inject 0.50 50; Transfer 0.90 290; Transfer 2.90 290" + Environment.NewLine, output);
        }

        [Fact]
        public void VapourVolumeCalculator_OneMicrolitreHexane()
        {
            string output = Host("page 3", "set m_CheckLiboInlets = BackInlet", "page 7", "click Vapour Volume Calculator...",
                "set Solvent = Hexane", "set InjectionVolume = 1", "set InletTemperature = 250", "set InletPressure = 100", "show", "set InjectionVolume = -1", "show", "click Close");
            Assert.Contains("Result: Vapor volume: 164 µl (18 % of the liner)", output);
            // A negative volume gives this prompt instead of a result.
            Assert.Contains("Result: Enter a volume above 0", output);
            // The button has no Name, so it is listed and pressed by its text.
            Assert.Contains("  Vapour Volume Calculator... 'Vapour Volume Calculator...': pressed", output);
        }

        [Fact]
        public void ColumnFlowCalculator_HeliumThroughThirtyMetres()
        {
            string output = Host("page 3", "set m_CheckLiboInlets = FrontInlet", "page 5", "click Column Flow Calculator...",
                "set CarrierGas = Helium", "set Length = 30", "set Diameter = 0.25", "set InletPressure = 100", "show", "set InletPressure = -200", "show", "close");
            Assert.Contains("Result: Flow: 1.26 ml/min", output);
            // An inlet pressure of -200 is below the outlet pressure, so no flow is given.
            Assert.Contains("Result: The inlet pressure must be above the outlet pressure.", output);
        }
    }
}
