using System;
using System.IO;
using System.Linq;
using Xunit;

namespace VtccEditorTests
{
    public class CoolerProtectionTests
    {
        [Fact]
        public void HotChamberWithCoolerOff_SetsTheCoolerToItsSafeTemperature()
        {
            // The shipped source with the chamber at 85 °C and the cooler off, to the shipped target with its DAD.
            string source = Path.GetTempFileName();
            // Only the two matched lines are rewritten in a temporary copy, so every other symbol
            // stays as shipped. Each Replace only takes effect if that line holds exactly
            // "value=40" or "value=1".
            File.WriteAllLines(source, File.ReadAllLines(TestSupport.HostProcess.Bin("symbols/TCC-3000.symbols")).Select(l =>
                l.StartsWith("numeric     TCC.Temperature.Nominal") ? l.Replace("value=40", "value=85") : l.StartsWith("numeric     TCC.Cooler_TempCtrl") ? l.Replace("value=1", "value=0") : l));
            string output = TestSupport.HostProcess.Run(string.Format("transfer TCC-3000 Brimerel.Vanquish.TCC \"{0}\" \"{1}\"", source,
                TestSupport.HostProcess.Bin("symbols/Brimerel.Vanquish.TCC.symbols")), w => w.Write("next\nquit\n"));
            File.Delete(source);
            Assert.Contains("  ReduceCoolerTemperatureAction (VDAD protection): done", output);
            // EndsWith makes the cooler steps the last output: switched on, then set to 55.0 at
            // 0.000 min.
            Assert.EndsWith("ColumnComp.PostColumnCooler.TempCtrl = On" + Environment.NewLine + "    0.000 min  ColumnComp.PostColumnCooler.Temperature.Nominal = 55.0" + Environment.NewLine, output);
        }
    }
}
