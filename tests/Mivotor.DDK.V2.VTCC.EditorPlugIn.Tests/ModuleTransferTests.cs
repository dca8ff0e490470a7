using System;
using Xunit;

namespace VtccEditorTests
{
    public class ModuleTransferTests
    {
        [Fact]
        public void OvenAndCoolerModules_MapToTheTargetsUnits()
        {
            // `transfer TCC-3000|ACC-3000 Brimerel.Vanquish.TCC bin/symbols/TCC-ACC-modules.symbols bin/symbols/Brimerel.Vanquish.TCC.symbols`
            Func<string, string> transfer = id => TestSupport.HostProcess.Run(string.Format("transfer {0} Brimerel.Vanquish.TCC \"{1}\" \"{2}\"", id,
                TestSupport.HostProcess.Bin("symbols/TCC-ACC-modules.symbols"), TestSupport.HostProcess.Bin("symbols/Brimerel.Vanquish.TCC.symbols")), w => w.Write("next\nquit\n"));
            string tcc = transfer("TCC-3000");
            Assert.Contains("Target of TCC.OvenUPC: Partial -> ColumnComp.ChamberUnit" + Environment.NewLine, tcc);
            Assert.Contains("Target of TCC.Cooler: Partial -> ColumnComp.CoolerUnit" + Environment.NewLine, tcc);
            string acc = transfer("ACC-3000");
            Assert.Contains("Target of ACC.Oven: Full -> ColumnComp.ChamberUnit" + Environment.NewLine, acc);
            // The oven's upper signal limit has no target symbol, so it is listed as not
            // transferred.
            Assert.Contains("ACC.Oven.Signal.UpperLimit = 20.0  -> not transferred" + Environment.NewLine, acc);
        }
    }
}
