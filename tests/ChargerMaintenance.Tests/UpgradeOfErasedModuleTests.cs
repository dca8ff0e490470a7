using Xunit;

// Two Charger rigs at once slow each other's replies past the program's 500 ms timeout.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChargerMaintenance.Tests
{
    public class UpgradeOfErasedModuleTests
    {
        [Fact]
        public void ForcedUpgradeOfAModuleWithErasedFlashCompletes()
        {
            using (ChargerRig rig = new ChargerRig())
            {
                for (int i = 0; i < rig.Module(10).Flash.Length; i++) rig.Module(10).Flash[i] = 0xFF;
                ChargerRig.Result r = rig.Run("-f", "-q", "upgrade", "2.0");
                Assert.True(r.Code == 0, r.ToString());
                Assert.Equal("2.0", rig.Module(10).Version);
            }
        }
    }
}
