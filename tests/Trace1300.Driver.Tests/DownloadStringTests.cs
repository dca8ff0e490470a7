using System.Text;
using Trace1300GcSim;
using Xunit;

namespace Trace1300.Driver.Tests
{
    /// <summary>Issue 55 item 3: a download sends no string parameter that the program does not assign.</summary>
    public class DownloadStringTests
    {
        [Fact]
        public void ADownloadKeepsTheFirmwareVersionAndSerialsOfTheGc()
        {
            using (GcSimulator gc = new GcSimulator(0, Session.ParameterFile))
            using (Session s = new Session(Session.LanConfiguration(gc.Port)))
            {
                s.Set("GC.TempCtrl", "On");
                Assert.StartsWith("7.5.0", Encoding.ASCII.GetString(gc[0x7F, 0x02]));
                Assert.StartsWith("FID001", Encoding.ASCII.GetString(gc[0x02, 0x03]));
            }
        }
    }
}
