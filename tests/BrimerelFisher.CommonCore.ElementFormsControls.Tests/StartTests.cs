using TestSupport;
using Xunit;

public class StartTests
{
    [Fact]
    public void ExampleShowsEachControlsData()
    {
        // Runs the example with no arguments and checks one printed data line.
        string output = HostProcess.Program("ElementFormsControlsExample.exe", "", w => { });
        Assert.Contains("after Initialize(Na, Low, use): Identity=Na Concentration=Low UseAdducts=True", output);
    }
}
