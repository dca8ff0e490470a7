using System;
using Xunit;

namespace VtccEditorTests
{
    public class EasyModeQuestionTests
    {
        [Fact]
        public void EasyModeAfterChanges_AsksFirst_NoKeepsThem_YesResetsThem()
        {
            // Through `Host.exe editor Brimerel.Vanquish.TCC`: advanced values changed, then Easy mode, answered No, then Yes.
            string output = TestSupport.HostProcess.Run("editor Brimerel.Vanquish.TCC", w => w.Write(string.Join("\n",
                "page 4", "click m_rabuAdvanced", "ColumnChamber.FanSpeed = 2", "answer No", "click m_rabuEasy", "method", "answer Yes", "click m_rabuEasy", "quit") + "\n"));
            string no = output.Substring(output.IndexOf("-> No")), yes = output.Substring(output.IndexOf("-> Yes"));
            Assert.StartsWith("-> No" + Environment.NewLine + "  m_rabuEasy 'Easy': unchecked", no);
            Assert.Contains("ColumnComp.ColumnChamber.FanSpeed = 2", no);   // the changed value kept
            Assert.StartsWith("-> Yes" + Environment.NewLine + "  m_rabuEasy 'Easy': checked", yes);
            Assert.Contains("ColumnComp.ColumnChamber.FanSpeed = 5", yes);  // the easy default
        }
    }
}
