using System.Linq;
using Mivotor.Chromeleon.DDK.InProcess;
using Xunit;

namespace GalleVan.LC200Series.DRAMETO.Tests
{
    public class PreflightPollTests
    {
        static int Adjusted(Session s) => s.Ddk.AuditTrail.Count(l => l.StartsWith("[Abort] UV: Peak width value was set"));

        [Fact]
        public void ASetIsNotRefusedForWhatTheStatusPollAuditsMeanwhile()
        {
            using (Session s = new Session())
            {
                // The demo detector takes no peak width under 1 s; the status poll audits the adjustment (Abort).
                int seen = Adjusted(s);
                s.Set("UV_VIS.PeakWidth", "0.5");
                // The next set's preflight lasts until the poll has audited it.
                ((Device)s.Ddk.Find("UV")).OnPreflightBegin += a => Session.WaitFor(() => Adjusted(s) > seen);
                Assert.True(s.Set("UV_VIS.Wavelength", "220"));
                Assert.Equal(seen + 1, Adjusted(s));
            }
        }
    }
}
