using Xunit;

namespace FluorescenceEditorTests
{
    public class ChannelValuesTests
    {
        [Fact]
        public void Fl3000ChannelGrid_ItsValuesAloneReachTheMethod()
        {
            // The time table page, never opened, binds the first channel's wavelengths too: they share the channel's one step.
            string output = TestSupport.HostProcess.Run("editor FL3000", w => w.Write("grid 1,2 = 360\ngrid 1,3 = 420\nquit\n"));
            Assert.Contains("Initial min  FLD.Emission_1.EmWavelength = 420", output);
            Assert.Contains("Initial min  FLD.Emission_1.ExWavelength = 360", output);
            Assert.DoesNotContain("Emission_1.ExWavelength = 280", output);
        }
    }
}
