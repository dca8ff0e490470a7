using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Trace1300EditorTests
{
    public class RetentionTimeAlignmentToolTests
    {
        [Fact]
        public void AlignmentTool_OpensFromItsButton_AndItsPressureReplacesTheMethods()
        {
            // The shipped symbols with the front column's geometry read from the GC (30 m x 0.25 mm x 0.25 µm, no precolumn).
            string symbols = Path.GetTempFileName();
            // Only lines that start with this exact spacing are changed. The precolumn lines get
            // 0, so no precolumn is used.
            File.WriteAllLines(symbols, File.ReadAllLines(TestSupport.HostProcess.Bin("symbols/TRACE1300Series.symbols")).Select(l =>
                !l.StartsWith("numeric     GC.FrontColumn.") ? l : l.Contains(".Length ") ? l + " online=30" : l.Contains(".NominalID ") || l.Contains(".FilmThickness ") ? l + " online=0.25"
                : l.Contains(".PreCol") ? l + " online=0" : l));
            // The path is quoted so that a temp path with spaces stays one argument.
            string output = TestSupport.HostProcess.Run("editor TRACE1300Series \"" + symbols + "\"", w => w.Write(string.Join("\n",
                "page 3", "set m_CheckLiboInlets = FrontInlet", "set m_CheckLiboColumns = Use carrier", "page 1", "set m_SelectedGradientComboBox = Ramped Temp.", "grid 1,3 = 60",
                "page 4", "set m_SelectedGradientComboBox = 5", "grid 1,3 = 100", "page 5", "click Retention Time Alignment...",
                "set comboBoxVoidTimeDeterminationMethod = Extrapolated", "set textBoxMeasuredRetentionTimeNC8 = 3.3", "set textBoxMeasuredRetentionTimeNC9 = -2",
                "set textBoxMeasuredRetentionTimeNC9 = 5.5", "set textBoxMeasuredRetentionTimeNC10 = 9.9", "show", "click buttonOk", "quit") + "\n"));
            File.Delete(symbols);
            // The refused -2 leaves the box open for 5.5, which is accepted.
            Assert.Contains("textBoxMeasuredRetentionTimeNC9 = '-2'  error: input refused", output);
            Assert.Contains("textBoxCalculatedPressure: 110.545", output);
            // After buttonOk, the tool's 110.545 is written to the initial stage at 0.000 min,
            // rounded to one decimal.
            Assert.Contains("0.000 min  GC.FrontInlet.Pressure.Nominal = 110.5", output);
        }
    }
}
