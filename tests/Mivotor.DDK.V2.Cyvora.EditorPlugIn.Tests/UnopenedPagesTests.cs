using Xunit;

namespace CyvoraEditorTests
{
    public class UnopenedPagesTests
    {
        [Fact]
        public void MethodFinishedOnTheColumnPage_TheOvenPageLeftBehindIsNotChecked()
        {
            // The window opens on the oven page (constant temperature, no value yet); the user goes on to the columns and closes.
            string output = TestSupport.HostProcess.Run("editor \"Peltetec 3800\"", w => w.Write("page 22\nquit\n"));
            Assert.Contains("Page 22: Wizard: Column Settings", output);
            Assert.DoesNotContain("Page not valid", output);
        }
    }
}
