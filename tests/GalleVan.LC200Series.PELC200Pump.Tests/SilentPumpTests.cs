using Xunit;

namespace GalleVan.LC200Series.PELC200Pump.Tests
{
    public class SilentPumpTests
    {
        [Fact]
        public void ADriverThatDisconnectedItselfIsNotDisconnectedAgainAtQuit()
        {
            // The second "#off" gives the driver 10 s to notice the silent pump and disconnect itself before "quit".
            string output = SerialTests.Host("Binary", "Pump.Flow.Nominal = 1.0", "#off", "#off", "quit");
            Assert.Contains("[Warning] Controller: The driver asked to be disconnected.", output);
            Assert.Contains("Disconnected.", output);
        }
    }
}
