using Mivotor.Chromeleon.DDK.InProcess;
using Trace1300GcSim;
using Xunit;

namespace Trace1300.Driver.Tests
{
    /// <summary>Issue 55 item 2: over the LAN the GC sends data at the rate the driver set and ends the run after the method's run time.</summary>
    public class LanSampleRunTests
    {
        [Fact]
        public void ALanRunOf6SecondsAt50HzGets300PointsAndEnds()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port)))
            {
                RunContext context = s.SampleProgram(0.1, s.At(0, "GC.TempCtrl", "On"), s.At(0, "GC.Temperature.Nominal", "50"), s.At(0, "FID.Data_Collection_Rate", "50"));
                Assert.Equal(0, s.Ddk.Preflight(context));
                s.Ddk.Run(context);
                Assert.True(Session.WaitFor(() => s.Int("GC.RunState") == 8));
                Assert.False(s.Audited("Not enough data points"));
                Assert.Equal(300, s.Ddk.Channels[0].Data.Length);
            }
        }
    }
}
