using System.Linq;
using Mivotor.Chromeleon.DDK;
using Xunit;

namespace Brimerel.TriPlus300HS.Configuration.Tests
{
    /// <summary>The configuration rules the dialog rests on.</summary>
    public class ParametersTests
    {
        /// <summary>
        /// Builds parameters only through DeserializeFromXml, the same path the dialog uses to read
        /// a stored configuration.
        /// </summary>
        static ConfigurationParameters Load(string xml)
        {
            var parameters = new ConfigurationParameters();
            parameters.DeserializeFromXml(xml);
            return parameters;
        }

        [Fact]
        public void DialogLoadsAndSavesTheConfiguration()
        {
            // Each Replace moves one setting off its sample value, so the exact round trip below
            // proves that field is read and written back rather than defaulted.
            string xml = HostTests.Sample.Replace("<TrayCapacity>0", "<TrayCapacity>1").Replace("<Barcode>false", "<Barcode>true")
                .Replace("<ReadyIn>0", "<ReadyIn>1").Replace("<PressureUnit>0", "<PressureUnit>2").Replace("<DemoModeActive>false", "<DemoModeActive>true");
            using (var dialog = new ConfigurationDialog { Configuration = xml })
            {
                Assert.Equal(xml, dialog.Configuration);
                // With demo mode on, ConnectInfo is empty; with the defaults it is the IP address
                // (see the empty-configuration test).
                Assert.Equal("", dialog.ConnectInfo);
                string report = ((IConfigurationPlugin)dialog).ConfigurationReport;
                Assert.Contains("\tPressure unit: kPa\r\n", report);
                // SamplerType stays 0 here, and the report leaves out the tray capacity even
                // though it is set; the report test below sets SamplerType 1 and gets it.
                Assert.DoesNotContain("Tray capacity", report);
            }
        }

        [Fact]
        public void AnEmptyConfigurationKeepsTheDefaults()
        {
            // An empty string is accepted and the saved configuration still carries every default.
            using (var dialog = new ConfigurationDialog { Configuration = "" })
            {
                ConfigurationParameters saved = Load(dialog.Configuration);
                Assert.Equal("TriPlus300HS", saved.DeviceName);
                Assert.Equal("127.0.0.1", saved.IPAddress);
                Assert.Equal(ASSamplerType.MasterVH, saved.SamplerType);
                Assert.Equal(LeakTestInRun.Skip, saved.LeakTest);
                Assert.Equal("127.0.0.1", dialog.ConnectInfo);
            }
        }

        [Fact]
        public void ReportListsEverySetting()
        {
            ConfigurationParameters parameters = Load(HostTests.Sample.Replace("<SamplerType>0", "<SamplerType>1").Replace("<TrayCapacity>0", "<TrayCapacity>1"));
            // Exact layout: the text opens with CRLF, and every entry is a tab, then the text,
            // then CRLF, so the string ends on a lone tab. TrayCapacity 1 prints as 120.
            Assert.Equal("\r\n\tDevice name: HS1\r\n\tIP address: 127.0.0.1\r\n\tSimulationModeActivate: False\r\n\tFirmware version: -\r\n\t" +
                "Serial number: -\r\n\tPressure unit: bar\r\n\tCarrier Gas Control: GC\r\n\tTray capacity: 120\r\n\tBarcode reader: False\r\n\t" +
                "Ready in: Open\r\n\tStart out: Open\r\n\tLeak test error action: Ignore\r\n\tMissing vial action: Skip\r\n\t" +
                "Wrong vial size action: Abort\r\n\t", parameters.Print());
        }

        /// <summary>
        /// A valid pair gives true and an empty error string, not null. The 25-letter name gets the
        /// length message rather than the character message. An out-of-range octet and a three-part
        /// address get the same IP message.
        /// </summary>
        [Theory]
        [InlineData("HS1", "127.0.0.1", null)]
        [InlineData("12ab_%", "255.255.255.0", null)]
        [InlineData("ABCDEFGHIJKLMNOPQRSTUVWXY", "127.0.0.1", "Device name is too long. Maximum 24 characters allowed.")]
        [InlineData("123", "127.0.0.1", "Device name may contain only letters and digit, and first character is mandatory a letter.")]
        [InlineData("a-b", "127.0.0.1", "Device name may contain only letters and digit, and first character is mandatory a letter.")]
        [InlineData("HS1", "127.0.0.256", "IP address is not valid. Maximum 15 characters allowed.")]
        [InlineData("HS1", "127.0.0", "IP address is not valid. Maximum 15 characters allowed.")]
        public void ValidationRules(string name, string ip, string expected)
        {
            var parameters = new ConfigurationParameters { DeviceName = name, IPAddress = ip };
            string error;
            Assert.Equal(expected == null, parameters.ValidateConfigurationParameters(out error));
            Assert.Equal(expected ?? "", error);
        }

        /// <summary>
        /// Both sides carry the same firmware, so only the value flags can appear. 2001.8.6 and
        /// later give none, 2001.8.5 gives only the minimum flag, and 1999.9.9 or an unparsable "-"
        /// gives both.
        /// </summary>
        [Theory]
        [InlineData("2001.8.6", new FeatureToCheck[0])]
        [InlineData("2002.0.0", new FeatureToCheck[0])]
        [InlineData("2001.8.5", new[] { FeatureToCheck.MinimumFirmwareVersionValue })]
        [InlineData("1999.9.9", new[] { FeatureToCheck.FirmwareVersionValue, FeatureToCheck.MinimumFirmwareVersionValue })]
        [InlineData("-", new[] { FeatureToCheck.FirmwareVersionValue, FeatureToCheck.MinimumFirmwareVersionValue })]
        public void FirmwareCompatibility(string firmware, FeatureToCheck[] expected)
        {
            var reference = new ConfigurationParameters { SHSFirmwareVersion = firmware };
            var other = new ConfigurationParameters { SHSFirmwareVersion = firmware };
            Assert.Equal(expected, reference.CheckConfigurationIsCompatible(other).ToArray());
        }

        [Fact]
        public void DifferingSettingsAreListedInCheckOrder()
        {
            // The result follows the order of the checks, not the order of the initializer:
            // StartOut is set before LeakTest but comes last. Both versions are at or above
            // 2001.8.6, so only FirmwareVersion is reported for them.
            var reference = new ConfigurationParameters { SHSFirmwareVersion = "2001.8.6" };
            var other = new ConfigurationParameters { SHSFirmwareVersion = "2001.9.0", Barcode = true, StartOut = RelayStateType.Closed, LeakTest = LeakTestInRun.Abort };
            Assert.Equal(new[] { FeatureToCheck.FirmwareVersion, FeatureToCheck.Barcode, FeatureToCheck.LeakTestAction, FeatureToCheck.StartOutAction },
                reference.CheckConfigurationIsCompatible(other).ToArray());
        }
    }
}
