// Stand-in for the DDK V2 symbol helpers (Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper / .TypeHelper):
// questions about a device answered from its symbols (a pump has a numeric Flow, a sampler an Inject
// command, model number and driver id are User attributes) and unit conversion of constants.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper
{
    public static class GenericDevice
    {
        public static string GetModelNo(ISymbol device) => device?.GetAttribute("ModelNo");
        public static string GetDriverIdOrModelNo(ISymbol device) => device?.GetAttribute("DriverID") ?? GetModelNo(device);
    }

    public static class GenericPump
    {
        /// <summary>The pump's Flow property, or null for a device without one.</summary>
        public static INumericProperty GetFlowSymbol(ISymbol device) => device?.Child("Flow") as INumericProperty;
        public static bool IsFlowDevice(ISymbol symbol) => symbol is IDevice && GetFlowSymbol(symbol) != null;
    }

    public static class GenericSampler
    {
        public static bool IsInjectDevice(ISymbol symbol) => symbol is IDevice && symbol.Child("Inject") is ICommand;
    }
}

namespace Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper
{
    public static class TypeHelper
    {
        // Factor of each unit to the base unit of its quantity (flow: ml/min, pressure: bar, time: min, volume: µl).
        static readonly Dictionary<string, KeyValuePair<string, double>> s_Units = new Dictionary<string, KeyValuePair<string, double>>(StringComparer.OrdinalIgnoreCase)
        {
            ["ml/min"] = Unit("flow", 1), ["µl/min"] = Unit("flow", 1e-3), ["ul/min"] = Unit("flow", 1e-3), ["nl/min"] = Unit("flow", 1e-6),
            ["bar"] = Unit("pressure", 1), ["psi"] = Unit("pressure", 0.0689475729), ["MPa"] = Unit("pressure", 10), ["kPa"] = Unit("pressure", 0.01),
            ["min"] = Unit("time", 1), ["s"] = Unit("time", 1.0 / 60), ["h"] = Unit("time", 60),
            ["µl"] = Unit("volume", 1), ["ul"] = Unit("volume", 1), ["ml"] = Unit("volume", 1000), ["nl"] = Unit("volume", 1e-3),
        };

        static KeyValuePair<string, double> Unit(string quantity, double factor) => new KeyValuePair<string, double>(quantity, factor);

        /// <summary>
        /// Converts `value` given in `unit` into the unit of `type`; with `roundToDigits` the result is
        /// rounded to the type's digits. ArgumentException when the units measure different things.
        /// </summary>
        public static double ConvertUnitOfConstant(ITypeNumeric type, string unit, double value, bool roundToDigits)
        {
            string target = type.DefaultUnit;
            double result = value;
            if (!string.IsNullOrEmpty(target) && !string.Equals(target, unit, StringComparison.OrdinalIgnoreCase))
            {
                if (!s_Units.TryGetValue(unit ?? "", out var from) || !s_Units.TryGetValue(target, out var to) || from.Key != to.Key)
                    throw new ArgumentException("Cannot convert '" + unit + "' into '" + target + "'.");
                result = value * from.Value / to.Value;
            }
            return roundToDigits ? Math.Round(result, type.Digits) : result;
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    using Mivotor.Chromeleon.DDK.V2.Symbols;

    /// <summary>Texts the editor shows for a property, parameter or command.</summary>
    public static class SymbolTextExtensions
    {
        /// <summary>The values a user may pick (named discrete values), or none when the value is typed.</summary>
        public static string[] GetChoiceList(this ISymbol symbol)
        {
            IType type = (symbol as IProperty)?.ValueType ?? (symbol as IParameter)?.ValueType;
            IUserInterfaceHelper helper = type?.UserInterfaceHelper;
            if (helper == null || !helper.UseChoiceList)
                return new string[0];
            return new List<string>(helper.GetChoiceList(FormatInfo.DefaultFormat)).ToArray();
        }

        /// <summary>The help text followed by the allowed range ("... [0.000..10.000 ml/min]").</summary>
        public static string GetHelpTextWithRange(this ISymbol symbol)
        {
            string help = symbol.HelpText ?? string.Empty;
            ITypeNumeric numeric = (symbol as INumericProperty)?.DataType ?? (symbol as INumericParameter)?.DataType;
            if (numeric == null)
                return help;
            string range = numeric.FormatRange(new FormatInfo { UseUnits = true });
            return string.IsNullOrEmpty(help) ? range : help + " " + range;
        }
    }
}
