using Brimerel.Vanquish.Utils;
using Mivotor.Chromeleon.DDK;
using System.Linq;
using Xunit;

namespace Brimerel.Vanquish.Sampler.Config.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void TheModelGivesTheInjectionUnitsAndFlagsAndNumbersFallBack()
        {
            // Configured turns the model into VH-A10-H, which has two injection units; VP-A15k-A
            // has one.
            var parser = new SamplerConfigurationParser(HostTests.Configured(HostTests.Sample));
            Assert.Equal(2, parser.NumberOfInjectionUnits);
            Assert.Equal(1, parser.GetNoOfInjectionUnits(VAS_ModelIDs.VP_A15k_A));
            Assert.Equal(2, parser.GetNoOfInjectionUnits(VAS_ModelIDs.VH_A10_HP_H));
            // An unknown model name falls back to one injection unit.
            Assert.Equal(1, new SamplerConfigurationParser(HostTests.Sample.Replace(">VH-A10-A<", ">XY<")).NumberOfInjectionUnits);
            Assert.False(parser.IsDefaultConfiguration);
            Assert.Equal("VAS-0815", parser.USBAddress);
            // A parameter that is not present returns the given default, 7.
            Assert.Equal(7, parser.IntDeviceParameter("Charger", "Missing", 7));
            Assert.Equal(1L, parser.GetDeviceInstrumentMap("Sampler2"));
        }

        [Fact]
        public void RelaysByIdAndHiddenNodes()
        {
            // The search text must match the sample file's newline and eight-space indentation
            // exactly. If that layout changes, Replace leaves the XML as it is and the relay stays
            // disabled.
            var parser = new SamplerConfigurationParser(HostTests.Sample.Replace("<Parameter name=\"Name\">Relay_2</Parameter>\n        <Parameter name=\"Enabled\">False",
                "<Parameter name=\"Name\">Relay_2</Parameter>\n        <Parameter name=\"Enabled\">True"));
            // Relays are looked up by their id, not by the Name parameter. An unknown id reads as
            // disabled.
            Assert.True(parser.RelayEnabled("sampler_relay_2"));
            Assert.False(parser.RelayEnabled("sampler_relay_1"));
            Assert.False(parser.RelayEnabled("no_such_relay"));
            // Only the third relay node is hidden; the Host tests show it as Relay_Service.
            Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 2 }.Select(i => parser.IsHidden(parser.GetRelayNodeList()[i])).ToArray());
        }

        [Fact]
        public void ADefaultConfigurationGivesBothUnitsTheWholeMap()
        {
            // In a default configuration, attaching to mask 6 writes 6 into both the second unit
            // and the main device.
            var plugin = new VanquishSampler_Config { Configuration = HostTests.Sample };
            plugin.AttachedTo = 6;
            Assert.Contains("<Device name=\"Sampler2\"><Parameter name=\"Device Name\">SamplerRight</Parameter><Parameter name=\"Instruments\">6</Parameter>", plugin.Configuration);
            Assert.Contains("<Device name=\"MainDevice\"><Parameter name=\"Device Name\">SamplerModule</Parameter><Parameter name=\"Instruments\">6</Parameter>", plugin.Configuration);
        }

        [Fact]
        public void ConnectInfoNamesTheChargerPortAndInstrumentInfoTheUnit()
        {
            // Enables the charger and moves the unit whose Instruments entry precedes the HPG Sync
            // parameter from 1 to 2. Both replacements depend on the sample's exact indentation.
            var plugin = new VanquishSampler_Config { Configuration = HostTests.Configured(HostTests.Sample).Replace("\"Enabled\">False</Parameter>\n      <Parameter name=\"CarouselRacksForCharger\"",
                "\"Enabled\">True</Parameter>\n      <Parameter name=\"CarouselRacksForCharger\"").Replace("<Parameter name=\"Instruments\">1</Parameter>\n      <Parameter name=\"HPG Sync\">False</Parameter>\n      <Parameter name=\"Pump Stroke Sync Port\"></Parameter>\n      <Parameter name=\"InjectResponseMode\">",
                "<Parameter name=\"Instruments\">2</Parameter>\n      <Parameter name=\"HPG Sync\">False</Parameter>\n      <Parameter name=\"Pump Stroke Sync Port\"></Parameter>\n      <Parameter name=\"InjectResponseMode\">") };
            plugin.AttachedTo = 3;
            // ConnectInfo is the USB address and the charger's COM port joined by a slash.
            Assert.Equal("VAS-0815/COM1", plugin.ConnectInfo);
            Assert.Equal("VH-A10-H - VAS Left", plugin.InstrumentInfo(InstrumentID.InstrumentID1));
            Assert.Equal("VH-A10-H - VAS Right", plugin.InstrumentInfo(InstrumentID.InstrumentID2));
            Assert.Equal("VH-A10-H", plugin.InstrumentInfo(InstrumentID.InstrumentID3));
        }
    }
}
