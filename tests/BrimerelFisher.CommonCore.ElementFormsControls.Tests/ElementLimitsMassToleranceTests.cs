using BrimerelFisher.CommonCore.Data.Business;
using BrimerelFisher.CommonCore.ElementFormsControls;
using Xunit;

public class ElementLimitsMassToleranceTests
{
    [Fact]
    public void InitializeLoadsTheMassTolerance()
    {
        var control = new ElementLimitsControl();
        // In Ppm mode a tolerance of 2 must come back as 2.0, so Initialize has to load it.
        control.Initialize(new ElementLimitsControlData { ToleranceMode = ToleranceMode.Ppm, MassTolerance = 2 });
        Assert.Equal(2.0, control.GetData().MassTolerance);
    }
}
