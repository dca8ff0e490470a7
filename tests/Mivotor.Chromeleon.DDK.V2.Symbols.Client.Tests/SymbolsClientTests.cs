using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mivotor.Chromeleon.Common.Symbols.InMemory;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation;
using Xunit;
using Co = Mivotor.Chromeleon.Common.Symbols.Interfaces;

namespace SymbolsClientTests
{
    public class SymbolsClientTests
    {
        /// <summary>
        /// Each line is a kind, a dotted path and key=value settings. A child's parent has to be
        /// declared on an earlier line.
        /// </summary>
        static readonly string[] Lines =
        {
            "instrument HPLC",
            "device Sampler @ModelNo=WPS3000 @Behavior:Kind=Sampler @RackPositions=RA1,RA2,RB1 audit=Regular getproperty=Volume",
            "numeric Sampler.InjectMode digits=0 values=0:Normal,1:Partial,2:Full value=0",
            "numeric Sampler.Volume range=0.1..100 digits=1 unit=µl value=25 default=10 help=\"Injection volume\"",
            "string Sampler.Comment maxlength=8 value=abc",
            "numeric Sampler.Temperature range=4..40 digits=1 readonly online=21.5",
            "command Sampler.Wash",
            "numericparameter Sampler.Wash.Volume range=1..500 digits=0 unit=µl required",
            "stringparameter Sampler.Wash.Solvent values=A:Water,B:Methanol byname",
            "referenceparameter Sampler.Wash.Target",
            "device Pump",
            "channel Pump.Pressure 3d evaluation=Delta",
        };

        /// <summary>
        /// The factory is handed back because some tests call it again on the same table, for
        /// GetSymbol lookups and Dispose.
        /// </summary>
        static ISymbolTable Table(out SymbolFactory factory)
        {
            factory = new SymbolFactory();
            return (ISymbolTable)factory.GetSymbol(SymbolFileLoader.Parse(Lines, "test"));
        }

        // --- one test per job ---

        [Fact]
        public void Wrap_GivesOneObjectPerPath()
        {
            ISymbolTable table = Table(out SymbolFactory factory);
            ISymbol sampler = table.Child("Sampler");
            // Whether reached through Children, Parent or FindParameter, a path always yields the
            // same wrapper instance.
            Assert.Same(sampler, table.Children["Sampler"]);
            Assert.Same(sampler, table.Child("Sampler.Volume").Parent);
            Assert.Same(table.Child("Sampler.Wash.Volume"), ((ICommand)table.Child("Sampler.Wash")).FindParameter("Volume"));
            Assert.IsAssignableFrom<IDevice>(sampler);
            // Asking for a device's symbol as ICommand yields null rather than a failed cast.
            Assert.Null(factory.GetSymbol<ICommand>(((Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation.Symbol)sampler).CoSymbol));
            Assert.Null(factory.GetSymbol(null));
            Assert.Equal("HPLC", table.InstrumentName);
        }

        [Fact]
        public void Values_AreCheckedAgainstRangeAndDiscreteValues()
        {
            var volume = (INumericProperty)Table(out _).Child("Sampler.Volume");
            var value = (INumericSymbolValue)volume.CreateSymbolValue(true);
            var changed = new List<string>();
            value.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            ParseResult validated = null;
            value.OnValidation += (s, e) => validated = e.Result;

            value.Value = 5;
            Assert.Contains("Value", changed);
            Assert.Equal("5.0", value.BindingValue);
            // The range 0.1..100 comes from the symbols line, so 200 throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => value.Value = 200);

            // Text that does not parse is reported both through OnValidation and ValidationState,
            // and the value stays at 5.
            value.BindingValue = "abc";
            Assert.True(validated.Failed);
            Assert.True(value.ValidationState.Failed);
            Assert.Equal(5, value.Value);

            // A trailing unit is accepted.
            value.BindingValue = "12.5 µl";
            Assert.True(validated.Success);
            Assert.Equal(12.5, value.Value);
            // The range bounds are inclusive: 100 passes and 100.1 fails.
            Assert.True(value.ValidateValue("100").Success);
            Assert.True(value.ValidateValue("100.1").Failed);
            Assert.Same(volume, value.Symbol);
        }

        [Fact]
        public void Values_OfDiscreteTypeOfferChoicesAndCarryConstraintErrors()
        {
            var mode = (INumericProperty)Table(out _).Child("Sampler.InjectMode");
            var value = (INumericSymbolValue)mode.CreateSymbolValue(true);
            // The three names from values= come first, then an empty entry while a null value is
            // allowed. Turning that off leaves 3 choices.
            Assert.Equal(new[] { "Normal", "Partial", "Full", "" }, value.Choices);
            value.AllowNullValue = false;
            Assert.Equal(3, value.Choices.Count());

            // Names are matched regardless of case.
            value.BindingValue = "partial";
            Assert.Equal(1, value.Value);
            // 3 is not one of the discrete values 0..2.
            Assert.Throws<ArgumentOutOfRangeException>(() => value.Value = 3);

            IConstraintError error = ((ISupportConstraintError)value).ConstraintError;
            int raised = 0;
            error.ErrorChanged += (s, e) => raised++;
            error.SetError("Partial needs a loop", ConstraintErrorSeverity.Warning);
            Assert.True(error.HasError);
            Assert.Equal(ConstraintErrorSeverity.Warning, error.Severity);
            error.ResetError();
            Assert.False(error.HasError);
            // SetError and ResetError each raise ErrorChanged, which makes 2.
            Assert.Equal(2, raised);
        }

        [Fact]
        public void Navigation_ChildrenAttributesAndXPath()
        {
            ISymbolTable table = Table(out _);
            var sampler = (IDevice)table.Child("Sampler");
            // Declaration order is kept. Comment is a string property, so it is left out.
            Assert.Equal(new[] { "InjectMode", "Volume", "Temperature" }, sampler.ChildrenOfType(SymbolType.NumericProperty).Select(s => s.Name));
            Assert.Equal("WPS3000", sampler.GetAttribute("ModelNo"));
            Assert.Equal("Sampler", sampler.GetAttribute(AttributeCategory.Behavior, "Kind"));
            Assert.Null(sampler.GetAttribute("Missing"));
            Assert.Equal(AuditLevel.Regular, sampler.AuditLevel);
            Assert.Equal("Injection volume", sampler.Child("Volume").HelpText);
            Assert.Same(sampler.Child("Volume"), sampler.DefaultGetProperty);
            Assert.Same(sampler, table.SelectSingleSymbol("Device[@Name='Sampler']"));
            // Only Sampler.Volume, with value 25, passes the filter.
            Assert.Equal(new[] { "Sampler.Volume" }, table.SelectSymbols("//Property[@Value > 10]").Select(s => s.Path));
            Assert.Empty(sampler.SelectSymbols("Property[@Name='Nope']"));
            var channel = (IChannel)table.Child("Pump.Pressure");
            Assert.True(channel.Is3DChannel);
            Assert.Equal(ChannelEvaluationType.Delta, channel.EvaluationType);
            // The RackPositions attribute is split at its commas.
            Assert.Equal(new[] { "RA1", "RA2", "RB1" }, sampler.GetSamplerRackPositions());
        }

        [Fact]
        public void Commands_FindTheirParameters()
        {
            var wash = (ICommand)Table(out _).Child("Sampler.Wash");
            var volume = (INumericParameter)wash.FindParameter("Volume");
            Assert.True(volume.Required);
            Assert.Equal(500, volume.DataType.Range.Maximum);
            Assert.Equal("µl", volume.DataType.DefaultUnit);
            Assert.Null(wash.FindParameter("Speed"));

            var solvent = (IStringParameter)wash.FindParameter("Solvent");
            Assert.True(solvent.ByName);
            var text = (IStringSymbolValue)solvent.CreateSymbolValue(false);
            text.BindingValue = "Methanol";
            Assert.Equal("B", text.Value);
            text.BindingValue = "Acetone";
            Assert.True(text.ValidationState.Failed);
            Assert.Equal("B", text.Value);

            var target = (IReferenceParameter)wash.FindParameter("Target");
            Assert.IsAssignableFrom<ITypeSymbolReference>(target.DataType);
        }

        [Fact]
        public void Types_ParseFormatAndCreate()
        {
            // The range is 0..10 with 2 digits and unit bar. "Off" = -1 lies outside the range,
            // but as a named value it still parses, regardless of case.
            ITypeNumeric type = TypeNumeric.CreateType(new Range<double>(0, 10), 2, "bar", new[] { new KeyValuePair<string, double>("Off", -1) });
            Assert.Equal(-1, type.Parse("off", FormatInfo.DefaultFormat, false));
            Assert.Equal("2.50", type.ToString(2.5, FormatInfo.DefaultFormat));
            Assert.Equal("[0.00..10.00 bar]", type.FormatRange(FormatInfo.DefaultFormat));
            Assert.Equal("[0.00..10.00 bar]", type.ToString());
            Assert.Equal(-1, type.DiscreteValues.FindByName("Off").Value);
            // 11 is out of range, so the parse fails and leaves the result null.
            Assert.True(type.TryParse("11", out double? parsed, null, false).Failed);
            Assert.Null(parsed);
            // Empty text passes only when the last argument is true.
            Assert.True(type.Validate("", null, true).Success);
            Assert.True(type.Validate("", null, false).Failed);

            ITypeString text = TypeString.CreateType(new[] { new KeyValuePair<string, string>("lo", "Low") });
            Assert.Equal("Low", text.Parse("lo", false, false));
            // Without a maxlength the string type allows up to int.MaxValue.
            Assert.Equal(int.MaxValue, text.MaxLength);
            Assert.True(text.Validate("zz", false, false).Failed);
            // 8 comes from maxlength=8 on the Comment line.
            Assert.Equal(8, ((IStringProperty)Table(out _).Child("Sampler.Comment")).DataType.MaxLength);
        }

        // --- rules and error paths ---

        [Fact]
        public void UnknownSymbolType_IsRejected()
        {
            Assert.Throws<ArgumentException>(() => new SymbolFactory().GetSymbol(new Odd()));
        }

        class Odd : Mivotor.Chromeleon.Common.Symbols.InMemory.Symbol
        {
            public Odd() : base("Odd", Co.SymbolType.Unknown) { }
        }

        [Fact]
        public void ReadOnlyProperty_GivesReadOnlyValueAndOnlineValue()
        {
            var temperature = (INumericProperty)Table(out _).Child("Sampler.Temperature");
            Assert.False(temperature.Writeable);
            Assert.Equal(21.5, temperature.OnlineValue);
            var value = (INumericSymbolValue)temperature.CreateSymbolValue(true);
            Assert.True(value.ReadOnly);
            // Writing a read-only value throws InvalidOperationException, not a range error.
            Assert.Throws<InvalidOperationException>(() => value.Value = 10);
        }

        [Fact]
        public void OnlineValue_FallsBackToDefault()
        {
            var volume = (INumericProperty)Table(out _).Child("Sampler.Volume");
            // Volume has no online= setting, so OnlineValue falls back to default=10, while Value
            // stays at 25.
            Assert.Equal(10, volume.OnlineValue);
            Assert.Equal(25, volume.Value);
        }

        [Fact]
        public void RackPositions_OfANonSampler_FailWhenEnumerated()
        {
            ISymbolTable table = Table(out _);
            // The pump call itself succeeds. The failure only shows once the sequence is
            // enumerated.
            IEnumerable<string> positions = ((IDevice)table.Child("Pump")).GetSamplerRackPositions();
            Assert.Throws<InvalidOperationException>(() => positions.ToList());
            ITypeNumeric type = TypeNumeric.CreateRackPositionType((IDevice)table.Child("Sampler"));
            // Rack numbers are 1-based into RA1,RA2,RB1, so 3 gives RB1.
            Assert.Equal("RB1", type.ToString(3, FormatInfo.DefaultFormat));
        }

        [Fact]
        public void Dispose_StopsForwardingValueEvents()
        {
            var volume = (INumericProperty)Table(out SymbolFactory factory).Child("Sampler.Volume");
            var value = (INumericSymbolValue)volume.CreateSymbolValue(true);
            int raised = 0;
            value.PropertyChanged += (s, e) => raised++;
            // After Dispose the value still stores what it is given but no longer raises
            // PropertyChanged.
            factory.Dispose();
            value.Value = 7;
            Assert.Equal(0, raised);
            Assert.Equal(7, value.Value);
        }

        [Fact]
        public void SymbolsFile_ErrorNamesTheLine()
        {
            // The range 5..1 is inverted. The message starts with "file:line", with lines counted
            // from 1.
            var ex = Assert.Throws<FormatException>(() => SymbolFileLoader.Parse(new[] { "device D", "numeric D.X range=5..1" }, "bad.symbols"));
            Assert.StartsWith("bad.symbols:2:", ex.Message);
            // The parent D was never declared on an earlier line.
            ex = Assert.Throws<FormatException>(() => SymbolFileLoader.Parse(new[] { "numeric D.X" }, "bad.symbols"));
            Assert.Contains("not declared above", ex.Message);
        }
    }
}
