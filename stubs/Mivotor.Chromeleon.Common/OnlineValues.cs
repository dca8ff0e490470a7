// Stand-in for the data system's online values (Mivotor.Chromeleon.Common.DataTypes): the value a
// symbol has in the instrument, as text and typed, raising PropertyChanged("Value") when it changes;
// and the physical units that numeric values are converted between. Members are those parts 031 and 035 call.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Mivotor.Chromeleon.Common.DataTypes
{
    public interface IValue
    {
        /// <summary>The value as text in the value's type (discrete values by name).</summary>
        string BindingValue { get; }
        /// <summary>The symbol's type (ITypeNumeric or ITypeString), or null.</summary>
        object ChromeleonType { get; }
        string ToString(FormatInfo formatInfo);
    }

    public partial interface INumericValue : IValue { }

    public partial interface IStringValue : IValue { }

    public partial class FormatInfo
    {
        public static readonly FormatInfo InvariantCultureFormat = new FormatInfo { Culture = CultureInfo.InvariantCulture };
    }

    public partial class NumericValue : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public object ChromeleonType { get; set; }
        public string BindingValue => ToString(FormatInfo.Default);
        public string ToString(FormatInfo formatInfo) =>
            ChromeleonType is ITypeNumeric type ? type.ToString(Value, formatInfo) : Value?.ToString((formatInfo ?? FormatInfo.Default).Culture);
        void OnValueChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
    }

    public partial class StringValue : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public object ChromeleonType { get; set; }
        public string BindingValue => Value;
        public string ToString(FormatInfo formatInfo) => Value;
        void OnValueChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
    }

    /// <summary>Units of the values an instrument reports, found by their shown or their enum name, and converted within one quantity.</summary>
    public static class PhysicalUnits
    {
        public enum Unit
        {
            None, DegreeCelsius, Kelvin, DegreeFahrenheit, Bar, Psi, MegaPascal, MilliliterPerMinute, MicroliterPerMinute, Minute, Second, Nanometer
        }

        // unit, shown name, quantity, factor and offset to the quantity's base unit (base = value * factor + offset)
        static readonly (Unit Unit, string Name, string Quantity, double Factor, double Offset)[] s_Units =
        {
            (Unit.DegreeCelsius, "°C", "temperature", 1, 0), (Unit.Kelvin, "K", "temperature", 1, -273.15),
            (Unit.DegreeFahrenheit, "°F", "temperature", 5.0 / 9, -32 * 5.0 / 9),
            (Unit.Bar, "bar", "pressure", 1, 0), (Unit.Psi, "psi", "pressure", 0.0689475729, 0), (Unit.MegaPascal, "MPa", "pressure", 10, 0),
            (Unit.MilliliterPerMinute, "ml/min", "flow", 1, 0), (Unit.MicroliterPerMinute, "µl/min", "flow", 0.001, 0),
            (Unit.Minute, "min", "time", 1, 0), (Unit.Second, "s", "time", 1.0 / 60, 0),
            (Unit.Nanometer, "nm", "wavelength", 1, 0),
        };

        /// <summary>The name a unit is shown with ("min", "°C", ...).</summary>
        public static string GetLocalizedName(Unit unit) => s_Units.FirstOrDefault(u => u.Unit == unit).Name ?? string.Empty;

        public static Unit FindForLocalizedName(string name) => s_Units.FirstOrDefault(u => u.Name == name?.Trim()).Unit;

        public static Unit FindForNonLocalizedName(string name) =>
            Enum.TryParse(name?.Trim(), true, out Unit unit) && Enum.IsDefined(typeof(Unit), unit) ? unit : Unit.None;

        /// <summary>Converts between two units of one quantity; false (and the value unchanged) otherwise.</summary>
        public static bool TryConvert(Unit from, Unit to, double value, out double result)
        {
            var f = s_Units.FirstOrDefault(u => u.Unit == from);
            var t = s_Units.FirstOrDefault(u => u.Unit == to);
            result = value;
            if (f.Quantity == null || f.Quantity != t.Quantity)
                return false;
            result = (value * f.Factor + f.Offset - t.Offset) / t.Factor;
            return true;
        }
    }
}
