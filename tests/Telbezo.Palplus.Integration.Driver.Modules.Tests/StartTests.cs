using System.IO;
using TestSupport;
using Xunit;

namespace ModuleTests
{
    public class StartTests
    {
        [Fact]
        public void ExampleReadsTheModulesOfItsInput()
        {
            // The input file is read from the repository and fed to the example on standard input.
            string input = File.ReadAllText(Path.Combine(HostProcess.Repo, "009_TelbezoPalplusIntegrationDriverM", "example", "modules.txt"));
            string output = HostProcess.Program("PalplusModulesExample.exe", "", w => w.Write(input));
            // The offset written in modules.txt must come back formatted exactly like this.
            Assert.Contains("Offset = (1.5, -2, 40)", output);
        }
    }
}
