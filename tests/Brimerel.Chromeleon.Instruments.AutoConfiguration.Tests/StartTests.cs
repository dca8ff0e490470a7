using System.Net;
using System.Net.Sockets;
using TestSupport;
using Xunit;

public class StartTests
{
    [Fact]
    public void ExampleHasTheKernelAddTheNewDevices()
    {
        // A port of its own, so that the example's pipe meets none of the service tests'.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
        probe.Stop();
        string e = "007_BrimerelChromeleonInstrumentsAut/example/";
        string output = HostProcess.Program("AutoConfigurationExample.exe",
            e + "enumeration.xml " + e + "instruments.txt " + e + "devices.txt --seconds 3", w => { }, "CM_INSTRUMENT_SERVER_PORT", port);
        Assert.Contains("HPLC1: Sample.Pump module P-300 autoconfig '' (Pump_P-300)", output);
    }
}
