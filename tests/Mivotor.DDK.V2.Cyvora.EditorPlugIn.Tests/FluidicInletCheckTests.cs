using System;
using Xunit;

namespace CyvoraEditorTests
{
    public class FluidicInletCheckTests
    {
        [Fact]
        public void FluidicSetup_NoInletTicked_IsRefusedWhenTheListIsLeft()
        {
            // Through `Host.exe editor "Peltetec 3800"`: the fluidic setup's inlets untick all, then two, then all again as the steps end.
            string output = TestSupport.HostProcess.Run("editor \"Peltetec 3800\"", w => w.Write(string.Join("\n",
                "page 3", "set m_CheckLiboInlets = none", "set m_CheckLiboInlets = FrontInlet, MiddleInlet", "set m_CheckLiboInlets = none") + "\n"));
            Assert.Contains("  m_CheckLiboInlets checked:   error: You need to select an inlet." + Environment.NewLine
                + "  m_CheckLiboInlets checked: FrontInlet, MiddleInlet" + Environment.NewLine, output);
            // The refused list does not keep the editor open: it closes and prints the method.
            Assert.Contains("Injector devices: GC.Sampler8400 (selected), GC.Sampler8410", output);
        }
    }
}
