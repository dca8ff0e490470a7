using System.Collections.Generic;
using System.Linq;
using GcUtils.Defines;
using Mivotor.Chromeleon.Symbols;
using Trace1300Utils;
using Xunit;

namespace Trace1300.Driver.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Each call parses afresh, so a test can change one copy and compare it with an untouched
        /// one.
        /// </summary>
        static Trace1300Config Default() => new ConfigHelper().ExtractConfiguration(Session.DefaultConfiguration);

        [Fact]
        public void TheConfigurationSurvivesAWriteAndARead()
        {
            ConfigHelper helper = new ConfigHelper();
            Trace1300Config config = Default();
            config.IpAddress = "127.0.0.1";
            // Only the address and the gas type change. The remaining asserts check that untouched
            // values survive the round trip.
            config.InstalledInletConfigs[0].UsedGasType = GasType.GasType_HYDROGEN;
            string xml = helper.SetConfiguration(Session.DefaultConfiguration, config);
            Trace1300Config read = helper.ExtractConfiguration(xml);
            Assert.Equal(GasType.GasType_HYDROGEN, read.InstalledInletConfigs[0].UsedGasType);
            Assert.IsType<FIDConfig>(read.InstalledDetectorConfigs.Single());
            Assert.Equal(450, read.OvenConfig.TemperatureConfig.UpperLimit);
        }

        [Fact]
        public void AnotherDeviceNodeGivesNoConfiguration()
        {
            // A device node of another name gives null, not an empty configuration.
            Assert.Null(new ConfigHelper().ExtractConfiguration("<Configuration><Driver><Device name=\"Other\"/></Driver></Configuration>"));
        }

        [Fact]
        public void UsedModulesAreListed()
        {
            List<string> names = new ConfigHelper().GetModulesFromConfiguration(Default(), true).Select(m => m.ModuleName).ToList();
            // The names are compared in order.
            Assert.Equal(new[] { "FrontInlet", "BackInlet", "FID", "FrontColumn", "GC", "TransferLine", "ValveOven", "Relay1", "Relay2" }, names);
        }

        [Fact]
        public void AnotherDetectorOnTheGcIsAMismatch()
        {
            Trace1300Config installed = Default();
            installed.InstalledDetectorConfigs[0].Type = DetectorType.TCD;
            List<KeyValuePair<AuditLevel, string>> messages;
            // IsMatch is called on the configured side with the instrument's configuration as
            // argument. The error message names both detectors.
            Assert.False(Default().IsMatch(installed, out messages));
            Assert.Contains(messages, m => m.Key == AuditLevel.Error && m.Value.Contains("FID is configured, the instrument has TCD"));
            Assert.True(Default().IsMatch(Default(), out messages));
        }
    }
}
