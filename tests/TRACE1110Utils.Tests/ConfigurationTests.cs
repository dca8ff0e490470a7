using System.Collections.Generic;
using GcUtils.Defines;
using Mivotor.Chromeleon.Symbols;
using TRACE1110Utils;
using Xunit;

namespace TRACE1110Utils.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// This is a device node with no configuration inside it. A node named "Other" yields null
        /// from ExtractConfiguration.
        /// </summary>
        const string EmptyDevice = "<Configuration><Driver><Device name=\"Brimerel TRACE 1110 GC\"/></Driver></Configuration>";

        static TRACE1110Config Default()
        {
            string xml;
            // The default comes from a resource found through the given type. The xml out value is
            // not used here.
            return new ConfigHelper().GetDefaultConfiguration(typeof(ConfigurationTests), out xml);
        }

        [Fact]
        public void TheDefaultComesFromTheCallersResource()
        {
            TRACE1110Config config = Default();
            Assert.IsType<CapillaryConfig>(config.InstalledInletConfigs[0]);
            Assert.Equal(EPCNumber.EPC1, config.InstalledInletConfigs[0].EPCNumber);
            Assert.IsType<FIDConfig>(config.InstalledDetectorConfigs[0]);
        }

        [Fact]
        public void AConfigurationIsEmbeddedAndExtractedAgain()
        {
            ConfigHelper helper = new ConfigHelper();
            TRACE1110Config config = Default();
            config.InstalledInletConfigs[1].UsedGasType = GasType.GasType_ARGON;
            // A round trip through the device node keeps the changed gas and the default oven
            // upper limit of 450.
            TRACE1110Config read = helper.ExtractConfiguration(helper.SetConfiguration(EmptyDevice, config));
            Assert.Equal(GasType.GasType_ARGON, read.InstalledInletConfigs[1].UsedGasType);
            Assert.Equal(450, read.OvenConfig.TemperatureConfig.UpperLimit);
        }

        [Fact]
        public void EmptyInputGivesTheBareConfigurationAndAnotherNodeNone()
        {
            ConfigHelper helper = new ConfigHelper();
            // Empty input yields the bare configuration element, without the Configuration
            // wrapper.
            string bare = helper.SetConfiguration("", Default());
            Assert.Contains("<TRACE1110Config", bare);
            Assert.DoesNotContain("<Configuration>", bare);
            Assert.Null(helper.ExtractConfiguration("<Configuration><Driver><Device name=\"Other\"/></Driver></Configuration>"));
        }

        [Fact]
        public void UnknownXmlIsKept()
        {
            ConfigHelper helper = new ConfigHelper();
            // An unknown element placed before PowerlineFrequency survives extracting and setting
            // again.
            string xml = helper.SetConfiguration(EmptyDevice, Default()).Replace("<PowerlineFrequency>", "<Future>7</Future><PowerlineFrequency>");
            Assert.Contains("<Future>7</Future>", helper.SetConfiguration(EmptyDevice, helper.ExtractConfiguration(xml)));
        }

        [Fact]
        public void AClonedConfigurationIsIndependent()
        {
            TRACE1110Config config = Default();
            // The clone is independent: changing the copy's serial number leaves "FID001" in the
            // original.
            TRACE1110Config copy = (TRACE1110Config)config.Clone();
            copy.InstalledDetectorConfigs[0].SerialNumber = "X";
            Assert.Equal("FID001", config.InstalledDetectorConfigs[0].SerialNumber);
        }

        [Fact]
        public void ADifferentGasIsAnErrorAndASerialNumberAWarning()
        {
            TRACE1110Config installed = Default();
            // A different make-up gas is reported as an error and a different serial number as a
            // warning. Identical defaults match.
            installed.InstalledDetectorConfigs[0].SelectedMakeUpFlowGasType = GasType.GasType_HELIUM;
            installed.InstalledDetectorConfigs[0].SerialNumber = "FID999";
            List<KeyValuePair<AuditLevel, string>> messages;
            Assert.False(Default().IsMatch(installed, out messages));
            Assert.Contains(messages, m => m.Key == AuditLevel.Error);
            Assert.Contains(messages, m => m.Key == AuditLevel.Warning);
            Assert.True(Default().IsMatch(Default(), out messages));
        }

        [Fact]
        public void AnotherInletTypeIsAMismatch()
        {
            TRACE1110Config installed = Default();
            installed.InstalledInletConfigs[0].Type = InletType.PTV;
            List<KeyValuePair<AuditLevel, string>> messages;
            Assert.False(Default().IsMatch(installed, out messages));
        }

        [Fact]
        public void ARequestCarriesItsErrorText()
        {
            SendReceiveHelper helper = new SendReceiveHelper();
            // The ErrorId survives serialization and resolves to its text. Without an ErrorId the
            // message is "".
            SendReceiveRequest request = helper.Deserialize(helper.Serialize(new SendReceiveRequest { RequestType = SendReceiveRequestType.ListComPorts, ErrorId = "ErrorEmptyInputConfiguration" }));
            Assert.Equal(SendReceiveRequestType.ListComPorts, request.RequestType);
            Assert.Equal("Configuration is empty.", request.ErrorMessage);
            Assert.Equal("", new SendReceiveRequest().ErrorMessage);
        }
    }
}
