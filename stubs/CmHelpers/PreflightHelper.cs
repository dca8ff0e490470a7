// Stand-in for the data system's driver helper PreflightHelper (CmHelpers): reads the steps of a
// run (assignments, commands, broadcasts) and the values a program gives to properties, compares
// the programs of a dual instrument. Written from the callers (part 014).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace CmHelpers
{
    public static class PreflightHelper
    {
        public static IList<IProgramStep> GetProgramSteps(IRunContext runContext) =>
            runContext == null || runContext.ProgramSteps == null ? new List<IProgramStep>() : runContext.ProgramSteps;

        /// <summary>The steps of the run that assign, ramp or run one of the symbols, by time (ramps too when includeRamps).</summary>
        public static IList<IProgramStep> GetProgramSteps(IRunContext runContext, IEnumerable<ISymbol> symbols, bool includeRamps)
        {
            HashSet<ISymbol> set = new HashSet<ISymbol>(symbols.Where(s => s != null));
            return GetProgramSteps(runContext).Where(s => set.Contains(SymbolOf(s)) && (includeRamps || !(s is IRampStep)))
                .OrderBy(Time).ToList();
        }

        public static IList<IProgramStep> GetProgramSteps(IRunContext runContext, IEnumerable<ISymbol> symbols) => GetProgramSteps(runContext, symbols, false);

        public static IList<IProgramStep> GetProgramSteps(IRunContext runContext, ISymbol symbol) => GetProgramSteps(runContext, new[] { symbol }, false);

        public static IList<IPropertyAssignmentStep> GetPropertyAssignmentSteps(IRunContext runContext, IEnumerable<IProperty> properties)
        {
            HashSet<IProperty> set = new HashSet<IProperty>(properties.Where(p => p != null));
            return GetProgramSteps(runContext).OfType<IPropertyAssignmentStep>().Where(s => set.Contains(s.Property)).OrderBy(Time).ToList();
        }

        public static IList<ICommandStep> GetCommandSteps(IRunContext runContext, IEnumerable<ICommand> commands)
        {
            HashSet<ICommand> set = new HashSet<ICommand>(commands.Where(c => c != null));
            return GetProgramSteps(runContext).OfType<ICommandStep>().Where(s => set.Contains(s.Command)).OrderBy(Time).ToList();
        }

        /// <summary>Whether the run assigns, ramps or runs the symbol.</summary>
        public static bool IsUsed(IRunContext runContext, ISymbol symbol) => GetProgramSteps(runContext).Any(s => SymbolOf(s) == symbol);

        internal static bool IsSymbolUsed(IRunContext runContext, ISymbol symbol) => IsUsed(runContext, symbol);

        /// <summary>The time of the first broadcast of that kind in the run; null when it has none.</summary>
        public static double? GetBroadcastTime(IRunContext runContext, Broadcast broadcast)
        {
            IBroadcastStep step = GetProgramSteps(runContext).OfType<IBroadcastStep>().Where(b => b.Broadcast == broadcast).OrderBy(Time).FirstOrDefault();
            return step == null ? (double?)null : Time(step);
        }

        /// <summary>The assigned value of the step's enum type; the default when the step has none.</summary>
        public static T ConvertIntPropertyAssignmentStepToEnum<T>(IProgramStep step, T defaultValue)
        {
            int? value = GetIntValueFromPropertyStep(step);
            if (!value.HasValue || !Enum.IsDefined(typeof(T), value.Value))
                return defaultValue;
            return (T)Enum.ToObject(typeof(T), value.Value);
        }

        public static int? GetIntValueFromPropertyStep(IProgramStep step)
        {
            object value = step is IPropertyAssignmentStep a ? GetPropertyValue(a.Value) : null;
            return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static double? GetDoubleValueFromPropertyStep(IProgramStep step)
        {
            object value = step is IPropertyAssignmentStep a ? GetPropertyValue(a.Value) : null;
            return value == null || value is string ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value the program gives the property at its start: the last assignment at or before 0,
        /// else its first assignment; null when the program does not assign it.
        /// </summary>
        public static object GetPropertyValue(IRunContext runContext, IProperty property)
        {
            List<IPropertyAssignmentStep> steps = GetPropertyAssignmentSteps(runContext, new[] { property }).ToList();
            if (steps.Count == 0)
                return null;
            IPropertyAssignmentStep step = steps.Where(s => Time(s) <= 0).LastOrDefault() ?? steps[0];
            return GetPropertyValue(step.Value);
        }

        public static double? GetPropertyValueAsDouble(IRunContext runContext, IProperty property)
        {
            object value = GetPropertyValue(runContext, property);
            return value == null || value is string ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static int? GetPropertyValueAsInt(IRunContext runContext, IProperty property)
        {
            object value = GetPropertyValue(runContext, property);
            return value == null || value is string ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static Dictionary<IProperty, double?> GetPropertyValuesAsDouble(IRunContext runContext, IEnumerable<IProperty> properties) =>
            properties.Where(p => p != null).Distinct().ToDictionary(p => p, p => GetPropertyValueAsDouble(runContext, p));

        public static Dictionary<IProperty, int?> GetPropertyValuesAsInt(IRunContext runContext, IEnumerable<IProperty> properties) =>
            properties.Where(p => p != null).Distinct().ToDictionary(p => p, p => GetPropertyValueAsInt(runContext, p));

        public static Dictionary<IProperty, string> GetPropertyValuesAsString(IRunContext runContext, IEnumerable<IProperty> properties) =>
            properties.Where(p => p != null).Distinct().ToDictionary(p => p, p => GetPropertyValue(runContext, p) is object value ? Convert.ToString(value, CultureInfo.InvariantCulture) : null);

        /// <summary>The value held by an assignment's value (int, double or string); null for none.</summary>
        public static object GetPropertyValue(IPropertyValue value)
        {
            if (value is IIntPropertyValue i) return i.Value;
            if (value is IDoublePropertyValue d) return d.Value;
            if (value == null) return null;
            System.Reflection.PropertyInfo p = value.GetType().GetProperty("Value");
            return p == null ? null : p.GetValue(value, null);
        }

        /// <summary>The property's present value (int, double or string); null when it has none.</summary>
        public static object GetCurrentValue(IProperty property)
        {
            if (property is IIntProperty i) return i.Value;
            if (property is IDoubleProperty d) return d.Value;
            if (property is IStringProperty s) return s.Value;
            return null;
        }

        /// <summary>Device.Struct.Name of a symbol (relative to the device when one is given).</summary>
        public static string BuildQualifiedSymbolName(ISymbol symbol, IDevice device = null)
        {
            if (symbol == null)
                return string.Empty;
            List<string> names = new List<string>();
            for (ISymbol s = symbol; s != null && (device == null || s != device); s = s.Owner)
                names.Insert(0, s.Name);
            return string.Join(".", names);
        }

        /// <summary>Whether the two programs of a dual instrument give the sharable property the same value.</summary>
        public static bool CompareSharable(IProperty property, CompareProgramEventHandlerArgs args) => CompareSharable(new[] { property }, args);

        public static bool CompareSharable(IEnumerable<ISymbol> properties, CompareProgramEventHandlerArgs args)
        {
            if (args == null)
                return true;
            IRunContext first = args.RunContext(1), second = args.RunContext(2);
            return properties.OfType<IProperty>().All(p => Equals(GetPropertyValue(first, p) ?? GetCurrentValue(p), GetPropertyValue(second, p) ?? GetCurrentValue(p)));
        }

        /// <summary>Whether both programs assign the properties with the same values at the same times.</summary>
        public static bool ComparePrograms(IEnumerable<IProperty> properties, CompareProgramEventHandlerArgs args)
        {
            if (args == null)
                return true;
            IRunContext first = args.RunContext(1), second = args.RunContext(2);
            foreach (IProperty p in properties.Where(p => p != null))
            {
                var a = GetPropertyAssignmentSteps(first, new[] { p }).Select(s => Time(s) + "=" + GetPropertyValue(s.Value)).ToList();
                var b = GetPropertyAssignmentSteps(second, new[] { p }).Select(s => Time(s) + "=" + GetPropertyValue(s.Value)).ToList();
                if (!a.SequenceEqual(b))
                    return false;
            }
            return true;
        }

        private static double Time(IProgramStep step) => step.Retention == null ? 0 : step.Retention.Minutes;

        private static ISymbol SymbolOf(IProgramStep step)
        {
            if (step is IPropertyAssignmentStep a) return a.Property;
            if (step is ICommandStep c) return c.Command;
            if (step is IRampStep r) return r.EndValue?.Property ?? r.StartValue?.Property;
            return null;
        }
    }
}
