// Stand-in for the data system's driver helper PropertyHelpers (CmHelpers): creates int, double,
// string and enum properties and structs with limits on a device in one call, looks up help texts
// of symbols in a resource table. Written from the callers (part 014).
using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

namespace CmHelpers
{
    /// <summary>A struct with a set value (Nominal), an actual value (Value) and optional limit properties.</summary>
    public interface IStructWithLimits : IStruct
    {
        IDoubleProperty LowerLimitProperty { get; }
        IDoubleProperty UpperLimitProperty { get; }
    }

    public static class PropertyHelpers
    {
        /// <summary>The help text "HID_&lt;name&gt;" (or "&lt;name&gt;") of the table; the name itself when it has none.</summary>
        public static string GetHelpTextForSymbol(string name, ResourceManager resources)
        {
            if (string.IsNullOrEmpty(name) || resources == null)
                return name ?? string.Empty;
            try
            {
                return resources.GetString("HID_" + name, CultureInfo.CurrentUICulture) ?? resources.GetString(name, CultureInfo.CurrentUICulture) ?? name;
            }
            catch (MissingManifestResourceException)
            {
                return name;
            }
        }

        public static int? GetIntFromSetPropertyEventArgs(SetPropertyEventArgs args) => (args as SetIntPropertyEventArgs)?.NewValue;

        private static T Prepare<T>(T property, string helpText, AuditLevel level, bool writeable) where T : IProperty
        {
            property.HelpText = helpText;
            property.AuditLevel = level;
            property.Writeable = writeable;
            return property;
        }

        public static IDoubleProperty CreateDoubleProperty(IDDK ddk, IDevice device, string name, string helpText, AuditLevel level,
            double min, double max, int digits, string unit, bool writeable)
        {
            ITypeDouble type = ddk.CreateDouble(min, max, Math.Max(0, digits));
            type.Unit = unit;
            return Prepare(device.CreateProperty(name, helpText, type), helpText, level, writeable);
        }

        public static IIntProperty CreateIntProperty(IDDK ddk, IDevice device, string name, string helpText, AuditLevel level,
            int min, int max, string unit, bool writeable) => CreateIntProperty(ddk, device, name, helpText, level, min, max, unit, (int[])null, writeable);

        public static IIntProperty CreateIntProperty(IDDK ddk, IDevice device, string name, string helpText, AuditLevel level,
            int min, int max, bool writeable) => CreateIntProperty(ddk, device, name, helpText, level, min, max, string.Empty, (int[])null, writeable);

        /// <summary>An int property in min..max whose values are restricted to validValues when given.</summary>
        public static IIntProperty CreateIntProperty(IDDK ddk, IDevice device, string name, string helpText, AuditLevel level,
            int min, int max, string unit, int[] validValues, bool writeable)
        {
            ITypeInt type = ddk.CreateInt(min, max);
            type.Unit = unit;
            if (validValues != null)
                foreach (int v in validValues)
                    type.AddNamedValue(v.ToString(CultureInfo.InvariantCulture), v);
            return Prepare(device.CreateProperty(name, helpText, type), helpText, level, writeable);
        }

        /// <summary>An int property in min..max whose named values are the enum's members.</summary>
        public static IIntProperty CreateIntProperty(IDDK ddk, IDevice device, string name, string helpText, AuditLevel level,
            int min, int max, string unit, Type enumType, bool writeable)
        {
            ITypeInt type = ddk.CreateInt(min, max);
            type.Unit = unit;
            AddNames(type, enumType, null);
            return Prepare(device.CreateProperty(name, helpText, type), helpText, level, writeable);
        }

        /// <summary>An enum property: its range and named values are the enum's members (only validValues when given).</summary>
        public static IIntProperty CreateIntProperty(IDDK ddk, IDevice device, string name, string helpText, AuditLevel level,
            Type enumType, bool writeable, int[] validValues = null)
        {
            int[] values = Enum.GetValues(enumType).Cast<object>().Select(v => Convert.ToInt32(v, CultureInfo.InvariantCulture)).ToArray();
            if (validValues != null)
                values = values.Where(validValues.Contains).ToArray();
            ITypeInt type = ddk.CreateInt(values.Length == 0 ? 0 : values.Min(), values.Length == 0 ? 0 : values.Max());
            AddNames(type, enumType, validValues);
            return Prepare(device.CreateProperty(name, helpText, type), helpText, level, writeable);
        }

        private static void AddNames(ITypeInt type, Type enumType, int[] validValues)
        {
            foreach (object v in Enum.GetValues(enumType))
            {
                int i = Convert.ToInt32(v, CultureInfo.InvariantCulture);
                if (validValues == null || validValues.Contains(i))
                    type.AddNamedValue(Enum.GetName(enumType, v), i);
            }
        }

        public static IStringProperty CreateStringProperty(IDDK ddk, IDevice device, string name, string helpText, AuditLevel level,
            int length, bool writeable) => Prepare(device.CreateProperty(name, helpText, ddk.CreateString(Math.Max(1, length))), helpText, level, writeable);

        /// <summary>A struct Name with Nominal (set value, writeable, ramps allowed when ramp), Value and the limit properties asked for.</summary>
        public static IStructWithLimits CreateStruct(IDDK ddk, IDevice device, string name, string helpText, AuditLevel level,
            double min, double max, int digits, string unit, bool writeable, bool hasLowerLimit, bool hasUpperLimit, bool ramp)
        {
            IStruct s = device.CreateStruct(name, helpText);
            s.AuditLevel = level;
            ITypeDouble type = ddk.CreateDouble(min, max, Math.Max(0, digits));
            type.Unit = unit;
            IDoubleProperty nominal = Prepare(s.CreateProperty("Nominal", helpText, type), helpText, level, writeable);
            nominal.RampSyntax = ramp;
            ITypeDouble valueType = ddk.CreateDouble(double.MinValue, double.MaxValue, Math.Max(0, digits));
            valueType.Unit = unit;
            IDoubleProperty value = Prepare(s.CreateProperty("Value", helpText, valueType), helpText, level, false);
            s.DefaultSetProperty = nominal;
            s.DefaultGetProperty = value;
            IDoubleProperty lower = hasLowerLimit ? Prepare(s.CreateProperty("LowerLimit", helpText, type), helpText, level, true) : null;
            IDoubleProperty upper = hasUpperLimit ? Prepare(s.CreateProperty("UpperLimit", helpText, type), helpText, level, true) : null;
            if (lower != null) lower.Update(min);
            if (upper != null) upper.Update(max);
            return new StructWithLimits(s, lower, upper);
        }

        private sealed class StructWithLimits : IStructWithLimits
        {
            private readonly IStruct m_Struct;

            public StructWithLimits(IStruct s, IDoubleProperty lower, IDoubleProperty upper) { m_Struct = s; LowerLimitProperty = lower; UpperLimitProperty = upper; }

            public IDoubleProperty LowerLimitProperty { get; }
            public IDoubleProperty UpperLimitProperty { get; }
            public string Name => m_Struct.Name;
            public IStruct Owner => m_Struct.Owner;
            public bool ExcludeFromSymbolTable { get => m_Struct.ExcludeFromSymbolTable; set => m_Struct.ExcludeFromSymbolTable = value; }
            public AuditLevel AuditLevel { get => m_Struct.AuditLevel; set => m_Struct.AuditLevel = value; }
            public bool ImmediateNotReady { get => m_Struct.ImmediateNotReady; set => m_Struct.ImmediateNotReady = value; }
            public IProperty DefaultGetProperty { get => m_Struct.DefaultGetProperty; set => m_Struct.DefaultGetProperty = value; }
            public IProperty DefaultSetProperty { get => m_Struct.DefaultSetProperty; set => m_Struct.DefaultSetProperty = value; }
            public SymbolType Type => m_Struct.Type;
            public IIntProperty CreateStandardProperty(StandardPropertyID id, ITypeInt dataType) => m_Struct.CreateStandardProperty(id, dataType);
            public IDoubleProperty CreateStandardProperty(StandardPropertyID id, ITypeDouble dataType) => m_Struct.CreateStandardProperty(id, dataType);
            public IStringProperty CreateStandardProperty(StandardPropertyID id, ITypeString dataType) => m_Struct.CreateStandardProperty(id, dataType);
            public IIntProperty CreateProperty(string name, string helpText, ITypeInt dataType) => m_Struct.CreateProperty(name, helpText, dataType);
            public IDoubleProperty CreateProperty(string name, string helpText, ITypeDouble dataType) => m_Struct.CreateProperty(name, helpText, dataType);
            public IStringProperty CreateProperty(string name, string helpText, ITypeString dataType) => m_Struct.CreateProperty(name, helpText, dataType);
            public IIntProperty CreateBooleanProperty(string name, string helpText, string falseName, string trueName) => m_Struct.CreateBooleanProperty(name, helpText, falseName, trueName);
        }
    }

    /// <summary>Makes the exceptions a driver throws.</summary>
    public static class ExceptionFactory
    {
        public static Exception Create(string message) => new InvalidOperationException(message);
    }
}
