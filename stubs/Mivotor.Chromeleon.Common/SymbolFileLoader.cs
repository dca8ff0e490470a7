// Stand-in part of the data system: reads a device's symbol tree from a plain symbols file, for the
// Host's `editor` command (and tests) when the device's driver is not built here.
//
// SYMBOLS FILE FORMAT (UTF-8 text, one symbol per line)
//   - Empty lines and lines starting with '#' are ignored.
//   - A line is:  <kind> <path> [option ...]
//     kind:  instrument | device | module | channel | datafile | struct | numeric | string | command
//            | numericparameter | stringparameter | referenceparameter      (case-insensitive)
//            module: a device of type Module; datafile: a channel of type DataFile (a detector's data file)
//     path:  dotted path from the symbol table, e.g. Oven.LeftTemperature.Nominal. The parent
//            must be declared on an earlier line; a device, module, channel or datafile may sit at the top level.
//            `instrument <name> [@attributes]` (optional, first) names the symbol table (default "Instrument").
//   - Options are `key=value` or a bare flag; a value holding blanks is written in double quotes
//     (key="two words"). Options:
//       range=MIN..MAX    numeric types: allowed range        digits=N   decimals shown
//       unit=TEXT         numeric types: unit                 maxlength=N  string types
//       values=LIST       discrete values, comma-separated. Numeric: NUMBER[:Name], e.g.
//                         values=-274:Off,0:Single ; string: VALUE[:Name]
//       value=TEXT        the property's value (what a new method starts from); names allowed
//       online=TEXT       the value in the instrument       default=TEXT  the default value
//       readonly          the property is not writeable     defaultget / defaultset  flags
//       getproperty=NAME / setproperty=NAME   device/struct: child that is its default get/set property
//       required / byname parameters                        3d, evaluation=All|Delta|ScanData  channels, datafiles
//       help=TEXT         help text                         audit=LEVEL (AuditLevel name)   ramp  (ramp syntax)
//       @NAME=TEXT        attribute in category User        @CATEGORY:NAME=TEXT  attribute in that category
//   - The Host's `editor <DriverID>` picks the device whose attribute DriverID equals the id (or the
//     only device; the symbol table itself when the instrument line carries it: a plug-in for the
//     whole system). The editor stand-in registers with the system what the instrument's other
//     plug-ins would: @SystemRole=Detector|UnselectedDetector|Injector|AuxiliaryChannel, and the
//     inverse-gradient model of two pumps marked AnalyticalPump and InverseGradientPump (a tandem of
//     AnalyticalPump and ReconditioningPump, their solvent names %A_Equate ...). Without a
//     file argument it reads bin/symbols/<DriverID>.symbols; a part ships its own file by copying it
//     there from its project (None Include + CopyToOutputDirectory).
//   Any error stops the load with a FormatException "<file>:<line>: <message>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using AuditLevel = Mivotor.Chromeleon.Common.Symbols.Interfaces.AuditLevel;

namespace Mivotor.Chromeleon.Common.Symbols.InMemory
{
    public static class SymbolFileLoader
    {
        public static SymbolTable Load(string file) => Parse(File.ReadAllLines(file, Encoding.UTF8), Path.GetFileName(file));

        public static SymbolTable Parse(IEnumerable<string> lines, string source)
        {
            SymbolTable table = null;
            int number = 0;
            foreach (string raw in lines)
            {
                number++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                try
                {
                    List<string> tokens = Tokenize(line);
                    if (tokens.Count < 2)
                        throw new FormatException("expected '<kind> <path> [options]'.");
                    string kind = tokens[0].ToLowerInvariant();
                    if (kind == "instrument")
                    {
                        if (table != null)
                            throw new FormatException("'instrument' must come first and only once.");
                        table = new SymbolTable(tokens[1]);
                        Attributes(table, ParseOptions(tokens.Skip(2)), kind);
                        continue;
                    }
                    if (table == null)
                        table = new SymbolTable("Instrument");
                    AddSymbol(table, kind, tokens[1], ParseOptions(tokens.Skip(2)));
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidOperationException)
                {
                    throw new FormatException(source + ":" + number + ": " + ex.Message, ex);
                }
            }
            return table ?? new SymbolTable("Instrument");
        }

        static void AddSymbol(SymbolTable table, string kind, string path, Dictionary<string, string> options)
        {
            int dot = path.LastIndexOf('.');
            string name = path.Substring(dot + 1);
            Symbol parent = dot < 0 ? table : table.Child(path.Substring(0, dot)) as Symbol;
            if (parent == null)
                throw new FormatException("parent '" + path.Substring(0, dot) + "' of '" + path + "' is not declared above.");

            Symbol symbol;
            switch (kind)
            {
                case "device":
                case "module":
                case "channel":
                case "datafile":
                    Device device = kind == "device" ? new Device(name) : kind == "module" ? new Device(name, SymbolType.Module)
                        : kind == "channel" ? new Channel(name) : new Channel(name, SymbolType.DataFile);
                    device.DefaultGetPropertyName = Take(options, "getproperty");
                    device.DefaultSetPropertyName = Take(options, "setproperty");
                    if (device is Channel channel)
                    {
                        channel.Is3DChannel = TakeFlag(options, "3d");
                        string evaluation = Take(options, "evaluation");
                        if (evaluation != null)
                            channel.EvaluationType = ParseEnum<ChannelEvaluationType>(evaluation, "evaluation");
                    }
                    symbol = device;
                    break;
                case "struct":
                    var st = new Struct(name)
                    {
                        DefaultGetPropertyName = Take(options, "getproperty"),
                        DefaultSetPropertyName = Take(options, "setproperty"),
                    };
                    symbol = st;
                    break;
                case "numeric":
                    TypeNumeric numericType = NumericType(options);
                    var numeric = new NumericProperty(name, numericType);
                    numeric.Value = NumericOption(numericType, options, "value");
                    numeric.OnlineValue = NumericOption(numericType, options, "online");
                    numeric.DefaultValue = NumericOption(numericType, options, "default");
                    PropertyFlags(numeric, options);
                    symbol = numeric;
                    break;
                case "string":
                    TypeString stringType = StringType(options);
                    var text = new StringProperty(name, stringType);
                    text.Value = StringOption(stringType, options, "value");
                    text.OnlineValue = StringOption(stringType, options, "online");
                    text.DefaultValue = StringOption(stringType, options, "default");
                    PropertyFlags(text, options);
                    symbol = text;
                    break;
                case "command":
                    symbol = new Command(name);
                    break;
                case "numericparameter":
                case "stringparameter":
                case "referenceparameter":
                    if (!(parent is Command))
                        throw new FormatException("a parameter must sit under a command.");
                    Parameter parameter = kind == "numericparameter" ? new NumericParameter(name, NumericType(options))
                        : kind == "stringparameter" ? (Parameter)new StringParameter(name, StringType(options))
                        : new ReferenceParameter(name, StringType(options));
                    parameter.Required = TakeFlag(options, "required");
                    parameter.ByName = TakeFlag(options, "byname");
                    symbol = parameter;
                    break;
                default:
                    throw new FormatException("unknown kind '" + kind + "'.");
            }

            symbol.HelpText = Take(options, "help") ?? string.Empty;
            string audit = Take(options, "audit");
            if (audit != null)
                symbol.AuditLevel = ParseEnum<AuditLevel>(audit, "audit");
            symbol.IsRampSyntax = TakeFlag(options, "ramp");
            Attributes(symbol, options, kind);
            parent.Add(symbol);
        }

        /// <summary>Sets the @attributes of the options on the symbol; any other option left is an error.</summary>
        static void Attributes(Symbol symbol, Dictionary<string, string> options, string kind)
        {
            foreach (string key in options.Keys.Where(k => k.StartsWith("@")).ToList())
            {
                string attribute = key.Substring(1);
                int colon = attribute.IndexOf(':');
                AttributeCategory category = colon < 0 ? AttributeCategory.User : ParseEnum<AttributeCategory>(attribute.Substring(0, colon), "attribute category");
                symbol.SetAttribute(category, attribute.Substring(colon + 1), Take(options, key));
            }
            if (options.Count > 0)
                throw new FormatException("option '" + options.Keys.First() + "' does not fit a " + kind + ".");
        }

        static void PropertyFlags(Property property, Dictionary<string, string> options)
        {
            property.Writeable = !TakeFlag(options, "readonly");
            property.DefaultGet = TakeFlag(options, "defaultget");
            property.DefaultSet = TakeFlag(options, "defaultset");
        }

        static TypeNumeric NumericType(Dictionary<string, string> options)
        {
            Range<double> range = null;
            string text = Take(options, "range");
            if (text != null)
            {
                int sep = text.IndexOf("..", StringComparison.Ordinal);
                if (sep < 0)
                    throw new FormatException("range must be MIN..MAX, not '" + text + "'.");
                double min = Number(text.Substring(0, sep)), max = Number(text.Substring(sep + 2));
                if (min > max)
                    throw new FormatException("range minimum " + min + " is above its maximum " + max + ".");
                range = new Range<double>(min, max);
            }
            string digits = Take(options, "digits");
            var values = new DiscreteValueCollection<double>();
            foreach (var pair in Pairs(Take(options, "values")))
                values.Add(new DiscreteValue<double>(Number(pair.Key), pair.Value));
            return new TypeNumeric(range, null, digits == null ? 0 : (int)Number(digits), Take(options, "unit"), values);
        }

        static TypeString StringType(Dictionary<string, string> options)
        {
            string max = Take(options, "maxlength");
            var values = new DiscreteValueCollection<string>();
            foreach (var pair in Pairs(Take(options, "values")))
                values.Add(new DiscreteValue<string>(pair.Key, pair.Value));
            return new TypeString(max == null ? int.MaxValue : (int)Number(max), null, values);
        }

        static double? NumericOption(ITypeNumeric type, Dictionary<string, string> options, string key)
        {
            string text = Take(options, key);
            if (text == null)
                return null;
            ParseResult result = type.TryParse(text, out double? value, null, true);
            if (result.Failed)
                throw new FormatException(key + ": " + result.ErrorMessage);
            return value;
        }

        static string StringOption(ITypeString type, Dictionary<string, string> options, string key)
        {
            string text = Take(options, key);
            if (text == null)
                return null;
            ParseResult result = type.TryParse(text, out string value, null, true, true);
            if (result.Failed)
                throw new FormatException(key + ": " + result.ErrorMessage);
            return value;
        }

        static IEnumerable<KeyValuePair<string, string>> Pairs(string list)
        {
            if (string.IsNullOrEmpty(list))
                yield break;
            foreach (string item in list.Split(','))
            {
                int colon = item.IndexOf(':');
                yield return colon < 0 ? new KeyValuePair<string, string>(item.Trim(), null)
                    : new KeyValuePair<string, string>(item.Substring(0, colon).Trim(), item.Substring(colon + 1).Trim());
            }
        }

        static double Number(string text)
        {
            if (!double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                throw new FormatException("'" + text + "' is not a number.");
            return value;
        }

        static T ParseEnum<T>(string text, string what) where T : struct
        {
            if (!Enum.TryParse(text, true, out T value) || !Enum.IsDefined(typeof(T), value))
                throw new FormatException(what + " '" + text + "' is not one of " + string.Join(", ", Enum.GetNames(typeof(T))) + ".");
            return value;
        }

        static string Take(Dictionary<string, string> options, string key)
        {
            if (!options.TryGetValue(key, out string value))
                return null;
            options.Remove(key);
            if (value == null)
                throw new FormatException("option '" + key + "' needs a value (" + key + "=...).");
            return value;
        }

        static bool TakeFlag(Dictionary<string, string> options, string key)
        {
            if (!options.TryGetValue(key, out string value))
                return false;
            if (value != null)
                throw new FormatException("'" + key + "' is a flag and takes no value.");
            options.Remove(key);
            return true;
        }

        static Dictionary<string, string> ParseOptions(IEnumerable<string> tokens)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string token in tokens)
            {
                int eq = token.IndexOf('=');
                string key = eq < 0 ? token : token.Substring(0, eq);
                if (options.ContainsKey(key))
                    throw new FormatException("option '" + key + "' is given twice.");
                options[key] = eq < 0 ? null : token.Substring(eq + 1);
            }
            return options;
        }

        /// <summary>Splits at blanks; double quotes group blanks into one token (the quotes are dropped).</summary>
        static List<string> Tokenize(string line)
        {
            var tokens = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) tokens.Add(current.ToString());
                    current.Clear();
                    any = false;
                }
                else { current.Append(c); any = true; }
            }
            if (quoted)
                throw new FormatException("a quote is not closed.");
            if (any)
                tokens.Add(current.ToString());
            return tokens;
        }
    }
}
