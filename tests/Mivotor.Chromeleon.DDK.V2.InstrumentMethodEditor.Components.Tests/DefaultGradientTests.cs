using System.Linq;
using TestSupport;
using Xunit;

namespace ComponentsTests
{
    // The pump grid's default gradient of a separation method, as `Host.exe editor ComponentsExample --mode=SeparationMethod` writes it.
    [Collection("editor")]
    public class DefaultGradientTests
    {
        [Fact]
        public void SeparationMethod_DefaultGradientRunsToTheRunTime_EachStepOnce()
        {
            string output = HostProcess.Run("editor ComponentsExample --mode=SeparationMethod", w => w.Write("quit\n"));
            // This keeps the lines between the "Stage Gradient" heading and the next "Stage"
            // heading. The 0 min and 10 min steps must each appear once among its 8 lines.
            string[] gradient = output.Substring(output.IndexOf("  Stage Gradient")).Split('\n').Skip(1).TakeWhile(l => !l.StartsWith("  Stage")).Select(l => l.Trim()).ToArray();
            Assert.Equal(1, gradient.Count(l => l == "0.000 min  Pump.%B = 0.0"));
            Assert.Equal(1, gradient.Count(l => l == "10.000 min  Pump.%B = 0.0"));
            Assert.Equal(8, gradient.Length);
        }
    }
}
