using System;
using System.Reflection;
using CmHelpers;
using Evnolio.Chromeleon.Fluspeed.Shared;
using Evnolio.Rheos.Driver;
using Xunit;

namespace Evnolio.Chromeleon.Fluspeed.Control.Tests
{
    /// <summary>The rules the jobs rest on: configuration XML, the send/receive envelope, the unlock
    /// codes and unit conversion of differences.</summary>
    public class RuleTests
    {
        [Fact]
        public void Configuration_xml_keeps_every_setting()
        {
            ConfigurationSettings settings = ConfigurationSettingsHelper.GetDefaultConfigurationSettings();
            settings.DeviceInfo.ConnectionInfo.CommType = new CommType(CommTypeCode.Tcp);
            settings.PressureUnits = "MPa";
            settings.HomeTriggerSignalDuration = TimeSpan.FromSeconds(1.5);
            // Saving and loading back must keep each changed setting as well as the defaults that
            // were left alone.
            ConfigurationSettings back = ConfigurationSettingsHelper.LoadConfigurationSettings(ConfigurationSettingsHelper.SaveConfigurationSettings(null, settings));
            Assert.Equal(CommTypeCode.Tcp, back.DeviceInfo.ConnectionInfo.CommType.Code);
            // PumpType is never set here, so this value comes from the default settings.
            Assert.Equal(PumpTypeCode.Lpg3400Xrs, back.DeviceInfo.HardwareCapabilities.PumpType.Code);
            Assert.Equal("MPa", back.PressureUnits);
            // 1.5 s is written and comes back as 1500 ms, so fractions of a second survive the
            // XML.
            Assert.Equal(1500, back.HomeTriggerSignalDuration.TotalMilliseconds);
            Assert.Equal(new[] { 1, 3 }, back.InputPorts.ConvertAll(p => p.Index).ToArray());
            Assert.Equal(Definitions.PressureChannelId, back.Channels[0].Id);
            // XML without the expected content throws InvalidOperationException instead of
            // yielding defaults.
            Assert.Throws<InvalidOperationException>(() => ConfigurationSettingsHelper.LoadConfigurationSettings("<Settings/>"));
        }

        [Fact]
        public void Envelope_is_gzip_base64_and_bad_text_is_refused()
        {
            string xml = ObjectSerializer.Serialize(new HardwareCapabilitiesRequest { ConnectionInfo = new ConnectionInfo { Id = "/dev/ttyS1" } });
            string packed = StringCompressor.Compress(xml);
            // Compress and Decompress must round-trip the serialized request exactly.
            Assert.Equal(xml, StringCompressor.Decompress(packed));
            Assert.Equal("/dev/ttyS1", ObjectSerializer.Deserialize<HardwareCapabilitiesRequest>(StringCompressor.Decompress(packed)).ConnectionInfo.Id);
            // Text that is not base64 fails in the decoding step with FormatException.
            Assert.Throws<FormatException>(() => StringCompressor.Decompress("not base64!"));
        }

        [Fact]
        public void Unlock_codes_pair_bytes_of_neighbouring_seeds()
        {
            MethodInfo code1 = typeof(Driver).GetMethod("Code1FromSeed", BindingFlags.NonPublic | BindingFlags.Static);
            MethodInfo code2 = typeof(Driver).GetMethod("Code2FromSeed", BindingFlags.NonPublic | BindingFlags.Static);
            object[] seeds = { 0x1234u, 0x5678u, 0x9ABCu, 0xDEF0u };
            // Each byte comes from one seed: 0x34 from 0x1234, 0x56 from 0x5678, 0xBC from 0x9ABC,
            // 0xDE from 0xDEF0, giving 0xDEBC5634.
            Assert.Equal(0xDEBC5634u, (uint)code1.Invoke(null, seeds));
            // The same rule with the seeds rotated by one (0xDEF0 first) gives 0x9A7812F0.
            Assert.Equal(0x9A7812F0u, (uint)code2.Invoke(null, seeds));
        }

        [Fact]
        public void A_difference_converts_without_the_zero_offset()
        {
            UnitConversion conversion = new UnitConversion();
            // A 10 bar difference is about 145.04 psi.
            Assert.Equal(145.04, conversion.PhysUnitConvertDiff(UnitConversion.PhysUnitEnum.Bar, UnitConversion.PhysUnitEnum.PSI, 10.0), 2);
            // A 10 °C difference is 10 × 1.8 = 18 °F, with no offset added.
            Assert.Equal(18.0, conversion.PhysUnitConvertDiff(UnitConversion.PhysUnitEnum.Celsius, UnitConversion.PhysUnitEnum.Fahrenheit, 10.0), 6);
            // An absolute 10 °C is 10 × 1.8 + 32 = 50 °F, unlike the difference above.
            Assert.Equal(50.0, conversion.PhysUnitConvert(UnitConversion.PhysUnitEnum.Celsius, UnitConversion.PhysUnitEnum.Fahrenheit, 10.0), 6);
        }
    }
}
