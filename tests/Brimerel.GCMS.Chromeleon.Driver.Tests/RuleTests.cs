using System;
using Brimerel.GCMS.Chromeleon.Driver.Example;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.InProcess;
using Mivotor.Chromeleon.Symbols;
using Xunit;

namespace Brimerel.GCMS.Chromeleon.Driver.Tests
{
    /// <summary>The rules the symbol builder checks on a device class, and its fallbacks.</summary>
    public class RuleTests
    {
        /// <summary>
        /// The help text resolves to "Test oven", while the unit resource "Kelvin" is used as
        /// written.
        /// </summary>
        [Device("Oven", "OvenHelp")]
        public class NoResources : DeviceBase<ExampleDriver>
        {
            /// <summary>
            /// The name passed is null, so the device name comes from the attribute: "Oven".
            /// </summary>
            public NoResources(IDDK ddk) : base(null, ddk, null) { }

            [DoubleProperty("TempHelp", true, 0, 100, 1, UnitResource = "Kelvin")]
            public double? Temp => GetDoubleProperty("Temp");

            [IntProperty("SkippedHelp", true, 0, 1)]
            public int? Skipped => GetIntProperty("Skipped");

            /// <summary>
            /// Returning false keeps "Skipped" out of the symbol table.
            /// </summary>
            protected override bool QueryAddProperty(string name) => name != "Skipped";

            /// <summary>
            /// An update of an unknown name does not throw; a null value clears Temp.
            /// </summary>
            public void Push(double? value) { UpdateProperty("Temp", value); UpdateProperty("Unknown", 1); }
        }

        public class PlainIntProperty : DeviceBase<ExampleDriver>
        {
            public PlainIntProperty(IDDK ddk) : base("Bad", ddk, null) { }

            /// <summary>
            /// int rather than int? is refused when the device is built.
            /// </summary>
            [IntProperty("h", true, 0, 1)]
            public int Value => 0;
        }

        public class CommandReturnsValue : DeviceBase<ExampleDriver>
        {
            public CommandReturnsValue(IDDK ddk) : base("Bad", ddk, null) { }

            [Command("h")]
            public int Go() => 0;
        }

        public class ParameterWithoutAttribute : DeviceBase<ExampleDriver>
        {
            public ParameterWithoutAttribute(IDDK ddk) : base("Bad", ddk, null) { }

            /// <summary>
            /// Every parameter, the run context included, needs a parameter attribute.
            /// </summary>
            [Command("h")]
            public void Go([IntParam("h", 0, 9)] int a, IRunContext context) { }
        }

        public class WrongParameterType : DeviceBase<ExampleDriver>
        {
            public WrongParameterType(IDDK ddk) : base("Bad", ddk, null) { }

            [Command("h")]
            public void Go([IntParam("h", 0, 9)] double a) { }
        }

        /// <summary>
        /// Refused with a plain Exception, not a SymbolTableException.
        /// </summary>
        public class NoChannelAttribute : ChannelBase<ExampleDriver>
        {
            public NoChannelAttribute(IDDK ddk) : base("Bad", ddk, null) { }
        }

        [Fact]
        public void MissingResourcesFallBackToTheKeysAndFiltersDropSymbols()
        {
            Ddk ddk = new Ddk();
            NoResources device = new NoResources(ddk);
            Assert.Equal("Oven", device.DeviceName);
            Assert.Equal("Test oven", ((Device)ddk.Find("Oven")).HelpText);
            Assert.Equal("Kelvin", ((DoubleProperty)ddk.Find("Oven.Temp")).Type.Unit);
            Assert.Null(ddk.Find("Oven.Skipped"));
            device.Push(12.5);
            Assert.Equal(12.5, ((DoubleProperty)ddk.Find("Oven.Temp")).Value);
            device.Push(null);
            Assert.Null(((DoubleProperty)ddk.Find("Oven.Temp")).Value);
        }

        [Fact]
        public void WrongDeclarationsAreRefused()
        {
            Assert.Equal("IntPropertyAttribute on non-int? property.",
                Assert.Throws<SymbolTableException>(() => new PlainIntProperty(new Ddk())).Message);
            Assert.Equal("Command method does not return void.",
                Assert.Throws<SymbolTableException>(() => new CommandReturnsValue(new Ddk())).Message);
            Assert.Equal("Parameter has no parameter attributes.",
                Assert.Throws<SymbolTableException>(() => new ParameterWithoutAttribute(new Ddk())).Message);
            Assert.Equal("IntParamAttribute on non-int parameter.",
                Assert.Throws<SymbolTableException>(() => new WrongParameterType(new Ddk())).Message);
            // Assert.Throws matches the exact type, so this must be Exception itself.
            Assert.Equal("No ChannelAttribute on channel.",
                Assert.Throws<Exception>(() => new NoChannelAttribute(new Ddk())).Message);
        }
    }
}
