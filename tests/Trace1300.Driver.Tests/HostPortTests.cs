using System.IO;
using TestSupport;
using Trace1300GcSim;
using Xunit;

namespace Trace1300.Driver.Tests
{
    /// <summary>Issue 55 item 4: the Host's driver command calls the driver's autosampler pass-through port.</summary>
    public class HostPortTests
    {
        [Fact]
        public void ThePortStepPassesARequestThroughTheGcAndRefusesOneTooLong()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            {
                // The driver command takes a file path, so the LAN configuration goes to a
                // temporary file.
                string file = Path.GetTempFileName();
                File.WriteAllText(file, Session.LanConfiguration(gc.Port));
                // INJ passes, while INJECT1 is refused before reaching the simulator. The
                // simulator's command list must therefore hold INJ alone.
                string output = HostProcess.Run("driver TRACE1300Series \"" + file + "\"", w => w.Write(
                    "port SerialAsPort <AsRoutingProtocol><Data>INJ</Data></AsRoutingProtocol>\n" +
                    "port SerialAsPort <AsRoutingProtocol><Data>INJECT1</Data></AsRoutingProtocol>\nquit\n"));
                File.Delete(file);
                Assert.Contains("<Data>OK INJ</Data>", output);
                Assert.Contains("<Error>RequestTooLong</Error>", output);
                Assert.Equal(new[] { "INJ" }, gc.AutosamplerCommands);
            }
        }
    }
}
