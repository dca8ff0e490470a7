using TestSupport;
using Xunit;

public class StartTests
{
    [Fact]
    public void ExampleReadsATableOfTheWorkbook()
    {
        // Passes the workbook folder and dataset id, then sends the commands on standard input.
        string output = HostProcess.Program("AtlasDataReaderExample.exe", "016_BrimerelInformaticsCDSProcessing/example/workbook D1",
            w => w.Write("table PK 1 1 1\nclose\n"));
        Assert.Contains("row 0: pk_no=1 pk_name=Caffeine", output);
    }
}
