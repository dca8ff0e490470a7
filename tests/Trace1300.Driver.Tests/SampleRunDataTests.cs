using Mivotor.Chromeleon.DDK.InProcess;
using Xunit;

namespace Trace1300.Driver.Tests
{
    /// <summary>Issue 55 item 1: the data up to AcqOff is fetched before the controller reports the data finished.</summary>
    public class SampleRunDataTests
    {
        [Fact]
        public void ASampleRunOf12SecondsAt10HzGetsAll120Points()
        {
            using (Session s = new Session())
            {
                RunContext context = s.SampleProgram(0.2, s.At(0, "GC.TempCtrl", "On"), s.At(0, "FID.Data_Collection_Rate", "10"));
                Assert.Equal(0, s.Ddk.Preflight(context));
                s.Ddk.Run(context);
                Assert.True(Session.WaitFor(() => !s.Ddk.Channels[0].Acquiring));
                Assert.False(s.Audited("Not enough data points"));
                Assert.Equal(120, s.Ddk.Channels[0].Data.Length);
            }
        }
    }
}
