using TestSupport;
using Xunit;

public class StartTests
{
    [Fact]
    public void ExampleListsTheSequenceOfItsFile()
    {
        // The example reads the sequence file and prints each injection as id, quoted name and
        // type.
        string output = HostProcess.Program("ReportProcessingExample.exe", "010_BrimerelLunaReportProcessingInte/example/sequence.txt", w => { });
        Assert.Contains("injection inj3 'Sample A' (Unknown)", output);
    }
}
