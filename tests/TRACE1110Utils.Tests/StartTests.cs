using TestSupport;
using Xunit;

namespace TRACE1110Utils.Tests
{
    public class StartTests
    {
        [Fact]
        public void ExampleReadsAndChecksItsConfiguration()
        {
            // Runs the example with no arguments and empty input, so it must work from its own
            // configuration.
            string output = HostProcess.Program("TRACE1110UtilsExample.exe", "", w => { });
            Assert.Contains("Inlet FrontInlet: Capillary", output);
        }
    }
}
