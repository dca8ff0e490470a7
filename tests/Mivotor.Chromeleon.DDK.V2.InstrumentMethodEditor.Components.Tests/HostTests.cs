using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ComponentsTests
{
    // The GC ramp editor as its users start it: `mono bin/Host.exe editor ComponentsExample`, steps on standard input.
    [Collection("editor")]
    public class HostTests
    {
        [Fact]
        public void GcRamp_EditedRampOnTheShownPage_IsValidatedWhenTheEditorCloses()
        {
            string repo = System.AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "Directory.Build.props")))
                repo = Path.GetDirectoryName(repo);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(repo, "bin", "Host.exe") + "\" editor ComponentsExample")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process host = Process.Start(start))
            {
                host.StandardInput.Write("page 2\nset m_SelectedGradientComboBox = Ramped Temp.\ngrid 3,2 = x\ngrid 3,2 = 10\ngrid 3,3 = 150\nquit\n");
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd() + host.StandardError.ReadToEnd();
                Assert.True(host.WaitForExit(60000));
                // The ramp page is still shown when the window closes: its grid is validated whole, not after the window disposed it.
                Assert.DoesNotContain("Error:", output);
                Assert.Contains("10.150 min  GC.Temperature.Nominal = 150.0", output);
            }
        }

        [Fact]
        public void GcRamp_ColumnHeaders_CarryTheUnitsOfTheRampedProperty()
        {
            using (var editor = new Editor().Page(2).Mode("Ramped Temp."))
            {
                string header = editor.Show().Split('\n').First(l => l.Contains("Retention Time"));
                Assert.Contains("Ramp (°C - min", header);
                Assert.Contains("Target Value (°C)", header);
            }
        }
    }
}
