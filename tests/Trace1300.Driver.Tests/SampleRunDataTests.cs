using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;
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
                RunContext context = new RunContext { IsSample = true };
                context.ProgramSteps.Add(s.At(0, "GC.TempCtrl", "On"));
                context.ProgramSteps.Add(s.At(0, "FID.Data_Collection_Rate", "10"));
                context.ProgramSteps.Add(new CommandStep(0, s.Ddk.Channels[0].AcquisitionOnCommand));
                context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.ZeroCross));
                context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.MethodDownload));
                context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.RetentionZeroCrossed));
                context.ProgramSteps.Add(new CommandStep(0.2, s.Ddk.Channels[0].AcquisitionOffCommand));
                Assert.Equal(0, s.Ddk.Preflight(context));
                s.Ddk.Run(context);
                Assert.True(Session.WaitFor(() => !s.Ddk.Channels[0].Acquiring));
                Assert.False(s.Audited("Not enough data points"));
                Assert.Equal(120, s.Ddk.Channels[0].Data.Length);
            }
        }
    }
}
