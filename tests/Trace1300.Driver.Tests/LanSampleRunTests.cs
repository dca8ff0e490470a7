using System.IO;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;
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
            string parameters = Path.Combine(Path.GetDirectoryName(typeof(GcSimulator).Assembly.Location), "gc-parameters.txt");
            using (GcSimulator gc = new GcSimulator(0, parameters))
            using (Session s = new Session(Session.DefaultConfiguration.Replace("\"Simulation\"", "\"Normal\"").Replace("TCPPort=\"4000\"", "TCPPort=\"" + gc.Port + "\"")))
            {
                RunContext context = new RunContext { IsSample = true };
                context.ProgramSteps.Add(s.At(0, "GC.TempCtrl", "On"));
                context.ProgramSteps.Add(s.At(0, "GC.Temperature.Nominal", "50"));
                context.ProgramSteps.Add(s.At(0, "FID.Data_Collection_Rate", "50"));
                context.ProgramSteps.Add(new CommandStep(0, s.Ddk.Channels[0].AcquisitionOnCommand));
                context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.ZeroCross));
                context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.MethodDownload));
                context.ProgramSteps.Add(new BroadcastStep(0, Broadcast.RetentionZeroCrossed));
                context.ProgramSteps.Add(new CommandStep(0.1, s.Ddk.Channels[0].AcquisitionOffCommand));
                Assert.Equal(0, s.Ddk.Preflight(context));
                s.Ddk.Run(context);
                Assert.True(Session.WaitFor(() => s.Int("GC.RunState") == 8));
                Assert.False(s.Audited("Not enough data points"));
                Assert.Equal(300, s.Ddk.Channels[0].Data.Length);
            }
        }
    }
}
