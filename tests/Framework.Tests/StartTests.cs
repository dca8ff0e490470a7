using TestSupport;
using Xunit;

namespace FrameworkTests
{
    public class StartTests
    {
        [Fact]
        public void ExampleRunsItsScriptFromBin()
        {
            // Runs the example with no arguments and writes it no input. Its output must show the
            // machine resting in Red.
            string output = HostProcess.Program("FrameworkExample.exe", "", w => { });
            Assert.Contains("snapshot: R R.Red", output);
        }
    }
}
