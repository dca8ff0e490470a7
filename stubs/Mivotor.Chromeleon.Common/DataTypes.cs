// Stand-in for the data system's common data types (Mivotor.Chromeleon.Common.DataTypes): numeric and
// string value types with range, digits, unit and discrete values, parse/format/validate, constraint
// errors. Members are those part 020 calls; behaviour is real (ranges checked, texts parsed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.Common.DataTypes
{
    /// <summary>Outcome of parsing or validating a text.</summary>
    public class ParseResult
    {
        public static readonly ParseResult Ok = new ParseResult(true, null);

        public ParseResult(bool success, string errorMessage)
        {
            Success = success;
            ErrorMessage = errorMessage;
        }

        public bool Success { get; }
        public bool Failed => !Success;
        public string ErrorMessage { get; }

        internal static ParseResult Error(string format, params object[] args) =>
            new ParseResult(false, string.Format(CultureInfo.InvariantCulture, format, args));

        public override string ToString() => Success ? "OK" : "Error: " + ErrorMessage;
    }

    public class ValidationEventArgs : EventArgs
    {
        public ValidationEventArgs(ParseResult result) { Result = result; }
        public ParseResult Result { get; }
    }

    /// <summary>How values are written and read: names of discrete values, units.</summary>
    public partial class FormatInfo
    {
        public static readonly FormatInfo Default = new FormatInfo();
        public bool UseNames { get; set; } = true;
        public bool UseUnits { get; set; }
        public CultureInfo Culture { get; set; } = CultureInfo.InvariantCulture;
    }

    public class StringFormatInfo : FormatInfo { }

    public interface IConstraintError
    {
        event EventHandler ErrorChanged;
        string ErrorMessage { get; }
        bool HasError { get; }
        ConstraintErrorSeverity Severity { get; }
        void ResetError();
        void SetError(string errorMessage, ConstraintErrorSeverity severity);
        void SetError(string errorMessage);
    }

    /// <summary>An error a caller sets on a value (e.g. a rule between two fields).</summary>
    public class ConstraintError : IConstraintError
    {
        public event EventHandler ErrorChanged;
        public string ErrorMessage { get; private set; }
        public ConstraintErrorSeverity Severity { get; private set; }
        public bool HasError => Severity != ConstraintErrorSeverity.None;

        public void ResetError() => Set(null, ConstraintErrorSeverity.None);
        public void SetError(string errorMessage) => Set(errorMessage, ConstraintErrorSeverity.Error);
        public void SetError(string errorMessage, ConstraintErrorSeverity severity) => Set(errorMessage, severity);

        void Set(string message, ConstraintErrorSeverity severity)
        {
            if (message == ErrorMessage && severity == Severity)
                return;
            ErrorMessage = message;
            Severity = severity;
            ErrorChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public interface IDiscreteValue<T>
    {
        string Name { get; }
        bool ReadOnly { get; }
        T Value { get; }
    }

    public class DiscreteValue<T> : IDiscreteValue<T>
    {
        public DiscreteValue(T value, string name) { Value = value; Name = name; }
        public string Name { get; }
        public bool ReadOnly { get; set; }
        public T Value { get; }
    }

    public interface IDiscreteValueCollection<T> : IEnumerable<IDiscreteValue<T>>
    {
        int Count { get; }
    }

    public class DiscreteValueCollection<T> : IDiscreteValueCollection<T>
    {
        readonly List<IDiscreteValue<T>> m_Values = new List<IDiscreteValue<T>>();
        public void Add(IDiscreteValue<T> value) => m_Values.Add(value);
        public int Count => m_Values.Count;
        public IEnumerator<IDiscreteValue<T>> GetEnumerator() => m_Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_Values.GetEnumerator();
    }

    public interface IRange<T>
    {
        T Minimum { get; }
        T Maximum { get; }
    }

    public class Range<T> : IRange<T>
    {
        public Range(T minimum, T maximum) { Minimum = minimum; Maximum = maximum; }
        public T Minimum { get; }
        public T Maximum { get; }
    }

    public interface IUserInterfaceHelper
    {
        IEnumerable<string> GetChoiceList(FormatInfo formatInfo);
        bool UseChoiceList { get; }
        bool UseTypeInEditor { get; }
    }

    public partial interface INumericValue { double? Value { get; } }
    public partial interface IStringValue { string Value { get; } }

    public partial class NumericValue : INumericValue
    {
        public NumericValue() { }
        public NumericValue(double? value) { m_Value = value; }
        double? m_Value;
        public double? Value { get => m_Value; set { if (m_Value != value) { m_Value = value; OnValueChanged(); } } }
    }

    public partial class StringValue : IStringValue
    {
        public StringValue() { }
        public StringValue(string value) { m_Value = value; }
        string m_Value;
        public string Value { get => m_Value; set { if (m_Value != value) { m_Value = value; OnValueChanged(); } } }
    }

    public interface ITypeNumeric
    {
        IRange<double> Range { get; }
        int Digits { get; }
        string DefaultUnit { get; }
        IDiscreteValueCollection<double> DiscreteValues { get; }
        IUserInterfaceHelper UserInterfaceHelper { get; }
        double? Parse(string text, FormatInfo formatInfo, bool allowNullValue);
        ParseResult TryParse(string text, out double? result, FormatInfo formatInfo, bool allowNullValue);
        ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue);
        string ToString(double? value, FormatInfo formatInfo);
        string FormatRange(FormatInfo formatInfo);
    }

    /// <summary>A number with an optional range, digits, unit and named discrete values.</summary>
    public class TypeNumeric : ITypeNumeric, IUserInterfaceHelper
    {
        readonly FormatInfo m_DefaultFormat;

        public TypeNumeric(IRange<double> range, FormatInfo defaultFormat, int digits, string unit)
            : this(range, defaultFormat, digits, unit, new DiscreteValueCollection<double>()) { }

        public TypeNumeric(IRange<double> range, FormatInfo defaultFormat, int digits, string unit, DiscreteValueCollection<double> discreteValues)
        {
            Range = range;
            m_DefaultFormat = defaultFormat ?? FormatInfo.Default;
            Digits = digits;
            DefaultUnit = unit ?? string.Empty;
            DiscreteValues = discreteValues ?? new DiscreteValueCollection<double>();
        }

        public IRange<double> Range { get; }
        public int Digits { get; set; }
        public string DefaultUnit { get; }
        public IDiscreteValueCollection<double> DiscreteValues { get; }
        public IUserInterfaceHelper UserInterfaceHelper => this;

        /// <summary>True when the value is one of the discrete values or lies in the range.</summary>
        public bool IsAllowed(double value)
        {
            if (DiscreteValues.Any(d => d.Value == value))
                return true;
            if (Range != null)
                return value >= Range.Minimum && value <= Range.Maximum;
            return DiscreteValues.Count == 0;
        }

        public ParseResult TryParse(string text, out double? result, FormatInfo formatInfo, bool allowNullValue)
        {
            result = null;
            FormatInfo format = formatInfo ?? m_DefaultFormat;
            string t = (text ?? string.Empty).Trim();
            if (t.Length == 0)
                return allowNullValue ? ParseResult.Ok : ParseResult.Error("A value is required.");
            IDiscreteValue<double> named = DiscreteValues.FirstOrDefault(d => d.Name != null && string.Equals(d.Name, t, StringComparison.OrdinalIgnoreCase));
            double value;
            if (named != null)
                value = named.Value;
            else
            {
                if (DefaultUnit.Length > 0 && t.EndsWith(DefaultUnit, StringComparison.OrdinalIgnoreCase))
                    t = t.Substring(0, t.Length - DefaultUnit.Length).Trim();
                if (!double.TryParse(t, NumberStyles.Float, format.Culture, out value))
                    return ParseResult.Error("'{0}' is not a number.", text);
            }
            if (!IsAllowed(value))
                return ParseResult.Error("{0} is not allowed; allowed: {1}.", ToString(value, format), Describe(format));
            result = value;
            return ParseResult.Ok;
        }

        public double? Parse(string text, FormatInfo formatInfo, bool allowNullValue)
        {
            ParseResult r = TryParse(text, out double? result, formatInfo, allowNullValue);
            if (r.Failed)
                throw new FormatException(r.ErrorMessage);
            return result;
        }

        public ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue) =>
            TryParse(text, out double? _, formatInfo, allowNullValue);

        public string ToString(double? value, FormatInfo formatInfo)
        {
            if (!value.HasValue)
                return string.Empty;
            FormatInfo format = formatInfo ?? m_DefaultFormat;
            IDiscreteValue<double> named = DiscreteValues.FirstOrDefault(d => d.Value == value.Value && d.Name != null);
            if (named != null && format.UseNames)
                return named.Name;
            string text = value.Value.ToString("F" + Digits, format.Culture);
            return format.UseUnits && DefaultUnit.Length > 0 ? text + " " + DefaultUnit : text;
        }

        /// <summary>"[min..max unit]", or null when the type has no range.</summary>
        public string FormatRange(FormatInfo formatInfo)
        {
            if (Range == null)
                return null;
            FormatInfo format = formatInfo ?? m_DefaultFormat;
            string min = Range.Minimum.ToString("F" + Digits, format.Culture);
            string max = Range.Maximum.ToString("F" + Digits, format.Culture);
            return "[" + min + ".." + max + (DefaultUnit.Length > 0 ? " " + DefaultUnit : "") + "]";
        }

        string Describe(FormatInfo format)
        {
            var parts = DiscreteValues.Select(d => d.Name ?? d.Value.ToString(format.Culture)).ToList();
            if (Range != null)
                parts.Add(FormatRange(format));
            return string.Join(", ", parts);
        }

        public IEnumerable<string> GetChoiceList(FormatInfo formatInfo) =>
            DiscreteValues.Select(d => ToString(d.Value, formatInfo)).ToList();
        public bool UseChoiceList => DiscreteValues.Count > 0;
        public bool UseTypeInEditor => Range != null || DiscreteValues.Count == 0;
    }

    public interface ITypeString
    {
        int MaxLength { get; }
        IUserInterfaceHelper UserInterfaceHelper { get; }
        string Parse(string text, FormatInfo formatInfo, bool allowNullValue, bool allowEmptyString);
        ParseResult TryParse(string text, out string result, FormatInfo formatInfo, bool allowNullValue, bool allowEmptyString);
        ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue, bool allowEmptyString);
        ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue);
    }

    /// <summary>A text with a maximum length and, optionally, a fixed list of allowed values.</summary>
    public class TypeString : ITypeString, IUserInterfaceHelper
    {
        public TypeString() : this(int.MaxValue, null, null) { }

        public TypeString(int maxLength, FormatInfo defaultFormat, DiscreteValueCollection<string> discreteValues)
        {
            MaxLength = maxLength;
            DiscreteValues = discreteValues ?? new DiscreteValueCollection<string>();
        }

        public int MaxLength { get; }
        public IDiscreteValueCollection<string> DiscreteValues { get; }
        public IUserInterfaceHelper UserInterfaceHelper => this;

        public ParseResult TryParse(string text, out string result, FormatInfo formatInfo, bool allowNullValue, bool allowEmptyString)
        {
            result = null;
            if (text == null)
                return allowNullValue ? ParseResult.Ok : ParseResult.Error("A value is required.");
            if (text.Length == 0 && !allowEmptyString)
                return allowNullValue ? ParseResult.Ok : ParseResult.Error("An empty text is not allowed.");
            if (text.Length > MaxLength)
                return ParseResult.Error("The text is longer than {0} characters.", MaxLength);
            if (DiscreteValues.Count > 0 && text.Length > 0)
            {
                IDiscreteValue<string> match = DiscreteValues.FirstOrDefault(d =>
                    string.Equals(d.Name, text, StringComparison.OrdinalIgnoreCase) || string.Equals(d.Value, text, StringComparison.Ordinal));
                if (match == null)
                    return ParseResult.Error("'{0}' is not one of: {1}.", text, string.Join(", ", DiscreteValues.Select(d => d.Name ?? d.Value)));
                text = match.Value;
            }
            result = text;
            return ParseResult.Ok;
        }

        public string Parse(string text, FormatInfo formatInfo, bool allowNullValue, bool allowEmptyString)
        {
            ParseResult r = TryParse(text, out string result, formatInfo, allowNullValue, allowEmptyString);
            if (r.Failed)
                throw new FormatException(r.ErrorMessage);
            return result;
        }

        public ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue, bool allowEmptyString) =>
            TryParse(text, out string _, formatInfo, allowNullValue, allowEmptyString);

        public ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue) =>
            Validate(text, formatInfo, allowNullValue, true);

        /// <summary>Text shown for a value: the name of its discrete value, if it has one.</summary>
        public string Format(string value) =>
            DiscreteValues.FirstOrDefault(d => d.Value == value && d.Name != null)?.Name ?? value;

        public IEnumerable<string> GetChoiceList(FormatInfo formatInfo) => DiscreteValues.Select(d => d.Name ?? d.Value).ToList();
        public bool UseChoiceList => DiscreteValues.Count > 0;
        public bool UseTypeInEditor => DiscreteValues.Count == 0;
    }
}
