using GalleVan.LC200Series.PELC200DADUtils;
using Xunit;

namespace GalleVan.LC200Series.PELC200DADConfig.Tests
{
    public class ParserTests
    {
        const string Xml = "<Configuration><Driver><Channels><Channel name=\"SingleChannel2\"><Parameter name=\"Unit\">AU</Parameter></Channel>" +
            "</Channels></Driver></Configuration>";

        [Fact]
        public void ChannelParametersByIndexWithDefaults()
        {
            var parser = new PELC200DADConfigParser(Xml);
            // Index 1 finds the Unit of SingleChannel2. Index 0 finds no channel in the XML, so
            // the default comes back.
            Assert.Equal("AU", parser.ChannelParameter(1, "Unit", "mAU"));
            Assert.Equal("mAU", parser.ChannelParameter(0, "Unit", "mAU"));
            Assert.Null(parser.DemoFileName());
        }
    }
}
