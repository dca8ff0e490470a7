// Stand-in for the DDK V2 symbol API (Mivotor.Chromeleon.DDK.V2.Symbols[.Client]) that editor
// plug-ins program against. Part 020 holds the real classes behind the Symbols.Client interfaces
// (over the common model of stubs/Mivotor.Chromeleon.Common); this file declares the interfaces and
// the small value types (ParseResult, FormatInfo, MethodTime, exceptions) they use.
// AttributeCategory and ConstraintErrorSeverity are declared in stubs/Mivotor.Chromeleon.Common
// (same namespace), because the common model takes them as they are.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Co = Mivotor.Chromeleon.Common.DataTypes;

namespace Mivotor.Chromeleon.DDK.V2.Symbols
{
    /// <summary>Kind of a symbol; same values as the common model's enum.</summary>
    public enum SymbolType
    {
        Unknown = 0, SymbolTable = 1, Device = 2, Channel = 3, Struct = 4, Structure = 4, NumericProperty = 5,
        StringProperty = 6, Command = 7, NumericParameter = 8, StringParameter = 9, ReferenceParameter = 10,
        DetectionChannel = 11, DataFile = 12, Collection = 13, Assembly = 14, Module = 15,
        /// <summary>A property group (the struct type, as the transfer modules name it).</summary>
        Boolean = 4,
    }

    /// <summary>Audit level of a symbol (flags, compared with &gt;=); same values as the common model's enum.</summary>
    [Flags]
    public enum AuditLevel
    {
        Debug = 0, Basic = 1, Normal = 1, Regular = 2, ElectronicSignature = 4, System = 8,
        ApplicationUpdate = 16, ApplicationAdministrator = 32, ClientOnlyRO = 64, ClientOnlyRW = 128, Identity = 256,
        RestrictedROC = 512, RestrictedRW = 1024, DeviceStartAcquisition = 2048, DeviceStopAcquisition = 4096,
        DeviceUpdateAcquisition = 8192, ChromeleonFull = 16383,
        /// <summary>Levels of a method transfer message.</summary>
        Warning = 16384, Error = 32768,
    }

    public enum ChannelEvaluationType { All, Delta, ScanData }

    /// <summary>Outcome of parsing or validating a text.</summary>
    public class ParseResult
    {
        public ParseResult(Co.ParseResult coResult) : this(coResult == null || coResult.Success, coResult?.ErrorMessage) { }

        public ParseResult(bool success, string errorMessage)
        {
            Success = success;
            ErrorMessage = errorMessage;
        }

        public static ParseResult OK => new ParseResult(true, null);
        public bool Success { get; }
        /// <summary>What kind of error (None when the text was valid).</summary>
        public ParseError Error => Success ? ParseError.None : ParseError.InvalidText;
        public bool Failed => !Success;
        public string ErrorMessage { get; }
        public override string ToString() => Success ? "OK" : "Error: " + ErrorMessage;
    }

    public enum ParseError { None, InvalidText, UndefinedBoolean }

    public class ValidationEventArgs : EventArgs
    {
        public ValidationEventArgs(Co.ParseResult coResult) : this(new ParseResult(coResult)) { }
        public ValidationEventArgs(ParseResult result) { Result = result; }
        public ParseResult Result { get; }
    }

    /// <summary>How values are shown: names of discrete values, units, digits.</summary>
    public class FormatInfo
    {
        public FormatInfo() { }
        public FormatInfo(bool limitDigits) { LimitDigits = limitDigits; }
        public static FormatInfo DefaultFormat => new FormatInfo();
        public bool UseNames { get; set; } = true;
        public bool UseUnits { get; set; }
        public bool LimitDigits { get; set; } = true;
    }

    public class NumericFormatInfo : FormatInfo
    {
        public NumericFormatInfo() { }
        public NumericFormatInfo(int digits) { Digits = digits; }
        public NumericFormatInfo(bool limitDigits) : base(limitDigits) { }
        public new static NumericFormatInfo DefaultFormat => new NumericFormatInfo();
        public int? Digits { get; }
    }

    public static class FormatInfoExtensions
    {
        /// <summary>The common model's form of a format; null gives the default format.</summary>
        public static Co.FormatInfo GetCoFormatInfo(this FormatInfo formatInfo) =>
            formatInfo == null ? Co.FormatInfo.Default
                : new Co.FormatInfo { UseNames = formatInfo.UseNames, UseUnits = formatInfo.UseUnits };
    }

    public interface IConstraintError : IDisposable
    {
        event EventHandler ErrorChanged;
        string ErrorMessage { get; }
        bool HasError { get; }
        ConstraintErrorSeverity Severity { get; }
        void ResetError();
        void SetError(string errorMessage, ConstraintErrorSeverity severity);
        void SetError(string errorMessage);
    }

    public interface ISupportConstraintError
    {
        IConstraintError ConstraintError { get; }
    }

    /// <summary>An editable value of a property or parameter (text through BindingValue).</summary>
    public interface ISymbolValue : INotifyPropertyChanged, ISupportConstraintError, IDisposable
    {
        bool AllowNullValue { get; set; }
        event EventHandler<ValidationEventArgs> OnValidation;
        bool ReadOnly { get; }
        string BindingValue { get; set; }
        Client.ISymbol Symbol { get; }
        ParseResult ValidateValue(string value);
        ParseResult ValidationState { get; }
        IEnumerable<string> Choices { get; }
    }

    public interface INumericSymbolValue : ISymbolValue { double? Value { get; set; } }
    public interface IStringSymbolValue : ISymbolValue { string Value { get; set; } }

    public interface IDiscreteValue<T>
    {
        string Name { get; }
        bool ReadOnly { get; }
        T Value { get; }
    }

    public interface IDiscreteValueCollection<T> : IEnumerable<IDiscreteValue<T>>
    {
        bool Contains(IDiscreteValue<T> item);
        int Count { get; }
        IDiscreteValue<T> Find(T value);
        IDiscreteValue<T> FindByName(string name);
        bool HasNamedValuesOnly { get; }
        IDiscreteValue<T>[] ToArray();
    }

    public interface IRange<T>
    {
        T Minimum { get; }
        T Maximum { get; }
    }

    public interface IUserInterfaceHelper
    {
        IEnumerable<string> GetChoiceList(FormatInfo formatInfo);
        bool UseChoiceList { get; }
        bool UseTypeInEditor { get; }
    }

    /// <summary>A time in a method, in minutes.</summary>
    public struct MethodTime : IComparable<MethodTime>, IEquatable<MethodTime>
    {
        readonly bool m_Valid;
        MethodTime(double minutes) { Minutes = minutes; m_Valid = !double.IsNaN(minutes); }
        public double Minutes { get; }
        /// <summary>False for a time that was never set (default value).</summary>
        public bool Valid => m_Valid;
        /// <summary>The time of a method's initial (pre-run) settings, before every other time.</summary>
        public static MethodTime Initial => new MethodTime(double.NegativeInfinity);
        public bool IsInitial => m_Valid && double.IsNegativeInfinity(Minutes);
        public static MethodTime Zero => new MethodTime(0);
        public static MethodTime Minimum => new MethodTime(-1e6);
        public static MethodTime Maximum => new MethodTime(1e6);
        public static MethodTime FromMinutes(double minutes) => new MethodTime(minutes);
        public static MethodTime FromSeconds(double seconds) => new MethodTime(seconds / 60.0);
        public int CompareTo(MethodTime other) => Minutes.CompareTo(other.Minutes);
        public bool Equals(MethodTime other) => Minutes == other.Minutes;
        public override bool Equals(object obj) => obj is MethodTime t && Equals(t);
        public override int GetHashCode() => Minutes.GetHashCode();
        public static bool operator ==(MethodTime a, MethodTime b) => a.Equals(b);
        public static bool operator !=(MethodTime a, MethodTime b) => !a.Equals(b);
        public static bool operator <(MethodTime a, MethodTime b) => a.Minutes < b.Minutes;
        public static bool operator >(MethodTime a, MethodTime b) => a.Minutes > b.Minutes;
        public static bool operator <=(MethodTime a, MethodTime b) => a.Minutes <= b.Minutes;
        public static bool operator >=(MethodTime a, MethodTime b) => a.Minutes >= b.Minutes;
        public override string ToString() => IsInitial ? "Initial" : Minutes.ToString("0.000", CultureInfo.InvariantCulture);
    }

    public class SymbolException : Exception { public SymbolException(string message) : base(message) { } }
    public class ParseException : SymbolException { public ParseException(string message) : base(message) { } }
    public class ReadOnlyException : SymbolException { public ReadOnlyException(string message) : base(message) { } }
    public class InvalidValueException : SymbolException { public InvalidValueException(string message) : base(message) { } }
}

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client
{
    /// <summary>Anything that holds symbols (every symbol).</summary>
    public interface ISymbolContainer { }

    public interface ISymbol : ISymbolContainer
    {
        string Name { get; }
        string Path { get; }
        SymbolType Type { get; }
        ISymbol Parent { get; }
        AuditLevel AuditLevel { get; }
        string HelpText { get; }
        bool IsRampSyntax { get; }
        /// <summary>The descendant at a dotted relative path, or null.</summary>
        ISymbol Child(string name);
        ISymbolCollection Children { get; }
        IEnumerable<ISymbol> ChildrenOfType(SymbolType type);
        ISymbol SelectSingleSymbol(string xPath);
        IList<ISymbol> SelectSymbols(string xPath);
        string GetAttribute(string name);
        string GetAttribute(AttributeCategory category, string name);
        string GetAdditionalInformation();
    }

    public interface ISymbolCollection : IEnumerable<ISymbol>
    {
        ISymbol this[string name] { get; }
    }

    public interface ISymbolTable : ISymbol { string InstrumentName { get; } }

    public interface IDevice : ISymbol
    {
        IProperty DefaultGetProperty { get; }
        IProperty DefaultSetProperty { get; }
        IEnumerable<string> GetSamplerRackPositions();
    }

    public interface IChannel : IDevice
    {
        bool Is3DChannel { get; }
        ChannelEvaluationType EvaluationType { get; }
    }

    public interface IStruct : ISymbol
    {
        IProperty DefaultGetProperty { get; }
        IProperty DefaultSetProperty { get; }
    }

    public interface IType
    {
        Type DataType { get; }
        IUserInterfaceHelper UserInterfaceHelper { get; }
    }

    public interface ITypeNumeric : IType
    {
        IRange<double> Range { get; }
        int Digits { get; }
        string DefaultUnit { get; }
        IDiscreteValueCollection<double> DiscreteValues { get; }
        string FormatRange(FormatInfo formatInfo);
        double? Parse(string text, FormatInfo formatInfo, bool allowNullValue);
        string ToString(double? value, FormatInfo formatInfo);
        ParseResult TryParse(string text, out double? result, FormatInfo formatInfo, bool allowEmpty);
        ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue);
    }

    public interface ITypeString : IType
    {
        int MaxLength { get; }
        string Parse(string text, bool allowNullValue, bool allowEmptyString);
        ParseResult TryParse(string text, out string result, bool allowNullValue, bool allowEmptyString);
        ParseResult Validate(string text, bool allowNullValue, bool allowEmptyString);
        ParseResult Validate(string text, FormatInfo formatInfo, bool allowNullValue);
    }

    /// <summary>Type of a parameter that names another symbol (a string type).</summary>
    public interface ITypeSymbolReference : ITypeString { }

    public interface IProperty : ISymbol
    {
        IType ValueType { get; }
        ISymbolValue CreateSymbolValue(bool allowNullValue);
        bool DefaultGet { get; }
        bool DefaultSet { get; }
        bool Writeable { get; }
    }

    public interface INumericProperty : IProperty
    {
        ITypeNumeric DataType { get; }
        double? Value { get; }
        double? OnlineValue { get; }
    }

    public interface IStringProperty : IProperty
    {
        ITypeString DataType { get; }
        string Value { get; }
        string OnlineValue { get; }
    }

    public interface ICommand : ISymbol { IParameter FindParameter(string name); }

    public interface IParameter : ISymbol
    {
        IType ValueType { get; }
        ISymbolValue CreateSymbolValue(bool allowNullValue);
        bool ByName { get; }
        bool Required { get; }
    }

    public interface INumericParameter : IParameter { ITypeNumeric DataType { get; } }
    public interface IStringParameter : IParameter { ITypeString DataType { get; } }
    public interface IReferenceParameter : IParameter { ITypeSymbolReference DataType { get; } }
}
