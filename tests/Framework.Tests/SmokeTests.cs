using Framework;
using Xunit;
public class SmokeTests { [Fact] public void Builds() { Assert.NotNull(new RTSM(null)); } }
