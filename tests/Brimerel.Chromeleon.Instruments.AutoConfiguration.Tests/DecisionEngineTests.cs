using System.Collections.Generic;
using Brimerel.Chromeleon.Instruments.AutoConfiguration;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.DecisionEngine;
using Brimerel.Chromeleon.Instruments.AutoConfiguration.Reconfiguration;
using Xunit;

public class DecisionEngineTests
{
    /// <summary>
    /// Records each decision as text. It reports the device list as current and every device as
    /// initialized.
    /// </summary>
    class Actions : IReconfigurationActions
    {
        public List<string> Calls = new List<string>();
        public IList<DriverInstanceInfo> ConfiguredDevices { get; set; } = new List<DriverInstanceInfo>();
        public bool IsConfiguredDeviceListOutdated => false;
        public bool AreDevicesFullyInitialized => true;
        public void AddNewInstrumentAndDriver(NewHardware h) => Calls.Add("new instrument");
        public void AddNewDriverToInstrument(NewHardware h, string instrument) => Calls.Add("add to " + instrument);
        public void ManualConfigurationRequired(string name) => Calls.Add("manual " + name);
    }

    /// <summary>
    /// Takes pairs of instrument name and autoconfig id. An odd count indexes past the end, and a
    /// repeated instrument makes Dictionary.Add throw.
    /// </summary>
    static DriverInstanceInfo Info(string driver, string module, params string[] instrumentAndId)
    {
        var map = new Dictionary<string, string>();
        for (int i = 0; i < instrumentAndId.Length; i += 2) map.Add(instrumentAndId[i], instrumentAndId[i + 1]);
        return new DriverInstanceInfo(driver, module, map, true);
    }

    static List<string> Decide(string autoconfigId, params DriverInstanceInfo[] configured)
    {
        var actions = new Actions { ConfiguredDevices = configured };
        // The new hardware is always Pump M9; only its autoconfig id varies.
        HardwareMonitoringDecisionEngine.HandleNewDriverInstance(new NewHardware("Pump", "M9", autoconfigId, true, "Pump M9", null), actions);
        return actions.Calls;
    }

    [Fact]
    public void AlreadyConfiguredDeviceIsSkipped()
    {
        // The same driver and module already configured leads to no call at all.
        Assert.Empty(Decide("A", Info("Pump", "M9", "HPLC1", "A")));
    }

    [Fact]
    public void SameAutoconfigIdInOneInstrumentAddsThere()
    {
        Assert.Equal(new[] { "add to HPLC2" }, Decide("B", Info("Det", "D1", "HPLC1", "A"), Info("Det", "D2", "HPLC2", "B")));
    }

    [Fact]
    public void SameAutoconfigIdInSeveralInstrumentsNeedsManualConfiguration()
    {
        Assert.Equal(new[] { "manual Pump M9" }, Decide("A", Info("Det", "D1", "HPLC1", "A"), Info("Det", "D2", "HPLC2", "A")));
    }

    [Fact]
    public void UnknownAutoconfigIdGoesToTheOneInstrumentWithoutIdsElseToANewOne()
    {
        // Exactly one instrument without ids receives the device. Two such instruments lead to a
        // new instrument.
        Assert.Equal(new[] { "add to GC1" }, Decide("B", Info("Det", "D1", "GC1", ""), Info("Oven", "O1", "GC1", "")));
        Assert.Equal(new[] { "new instrument" }, Decide("B", Info("Det", "D1", "GC1", ""), Info("Oven", "O1", "GC2", "")));
        Assert.Equal(new[] { "new instrument" }, Decide("B", Info("Det", "D1", "HPLC1", "A")));
        Assert.Equal(new[] { "new instrument" }, Decide("B"));
    }

    [Fact]
    public void WithoutAutoconfigIdTheOneInstrumentWithAnIdReceivesIt()
    {
        // An empty or null id goes to the single instrument that has an id. Two such instruments
        // need manual configuration, and none leads to a new one.
        Assert.Equal(new[] { "new instrument" }, Decide(""));
        Assert.Equal(new[] { "add to HPLC1" }, Decide(null, Info("Det", "D1", "HPLC1", "A"), Info("Oven", "O1", "GC1", "")));
        Assert.Equal(new[] { "manual Pump M9" }, Decide("", Info("Det", "D1", "HPLC1", "A"), Info("Det", "D2", "HPLC2", "B")));
    }
}
