using TestSupport;
using Xunit;

namespace GalleVan.LC200Series.CYNERIA.Tests
{
    public class InjectAbortTests
    {
        [Fact]
        public void AnAbortBroadcastTypedWhileTheInjectRunsAbortsIt()
        {
            // Demo mode: the inject takes 8 s, then confirms or aborts.
            string output = HostProcess.Run("driver Mivotor.GalleVan.LC200.AS", w =>
                w.Write("Sampler.Inject Position=3 Volume=10\nwait 1\nbroadcast InjectCancelled\nwait 9\nquit\n"));
            // The broadcast comes 1 s into the 8 s demo inject. The 9 s wait lets the abort finish
            // before quit.
            Assert.Contains("[Message] Sampler: Injection to {0} was aborted", output);
            Assert.DoesNotContain("Inject response", output);
        }
    }
}
