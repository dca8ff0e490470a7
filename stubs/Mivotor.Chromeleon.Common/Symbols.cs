// Stand-in for the data system's common symbol model (Mivotor.Chromeleon.Common.Symbols.Interfaces):
// the contract that part 020 wraps into the DDK V2 symbol interfaces. Members are those 020 calls.
// The in-memory implementation is in Model.cs, the symbols-file loader in SymbolFileLoader.cs.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.Common.Symbols.Interfaces
{
    /// <summary>Kind of a symbol. 020 converts it to the DDK enum by value: keep both alike.</summary>
    public enum SymbolType
    {
        Unknown = 0, SymbolTable = 1, Device = 2, Channel = 3, Struct = 4, NumericProperty = 5,
        StringProperty = 6, Command = 7, NumericParameter = 8, StringParameter = 9, ReferenceParameter = 10,
        DetectionChannel = 11, DataFile = 12, Collection = 13, Assembly = 14, Module = 15,
    }

    /// <summary>Audit level of a symbol; same values as the DDK enum.</summary>
    [Flags]
    public enum AuditLevel
    {
        Debug = 0, Basic = 1, Normal = 1, Regular = 2, ElectronicSignature = 4, System = 8,
        ApplicationUpdate = 16, ApplicationAdministrator = 32, ClientOnlyRO = 64, ClientOnlyRW = 128, Identity = 256,
        RestrictedROC = 512, RestrictedRW = 1024,
    }

    public enum ChannelEvaluationType { All, Delta, ScanData }

    public interface ISymbol
    {
        string Path { get; }
        string Name { get; }
        SymbolType Type { get; }
        ISymbol Parent { get; }
        ISymbol Child(string name);
        IEnumerable<ISymbol> Children { get; }
        ISymbol SelectSingleSymbol(string xPath);
        IList<ISymbol> SelectSymbols(string xPath);
        string GetAttribute(string name);
        string GetAttribute(AttributeCategory category, string name);
        string GetAdditionalInformation();
        AuditLevel AuditLevel { get; }
        string HelpText { get; }
        bool IsRampSyntax { get; }
    }

    public partial interface ISymbolTable : ISymbol { string InstrumentName { get; } }

    public partial interface IDevice : ISymbol
    {
        IProperty DefaultGetProperty { get; }
        IProperty DefaultSetProperty { get; }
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

    public partial interface IProperty : ISymbol
    {
        bool DefaultGet { get; }
        bool DefaultSet { get; }
        bool Writeable { get; }
        ISymbolValue CreateSymbolValue(bool allowNullValue);
        /// <summary>The value in the instrument (an INumericValue or IStringValue).</summary>
        IValue OnlineSymbolValue { get; }
    }

    public interface INumericProperty : IProperty
    {
        ITypeNumeric TypeNumeric { get; }
        double? Value { get; }
        double? DefaultValue { get; }
    }

    public interface IStringProperty : IProperty
    {
        ITypeString DataType { get; }
        string Value { get; }
        string DefaultValue { get; }
    }

    public interface ICommand : ISymbol { IParameter FindParameter(string name); }

    public interface IParameter : ISymbol
    {
        bool ByName { get; }
        bool Required { get; }
        ISymbolValue CreateSymbolValue(bool allowNullValue);
    }

    public interface INumericParameter : IParameter { ITypeNumeric TypeNumeric { get; } }
    public interface IStringParameter : IParameter { ITypeString DataType { get; } }
    public interface IReferenceParameter : IParameter { ITypeString DataType { get; } }

    /// <summary>An editable value of a property or parameter. Implementations also raise INotifyPropertyChanged.</summary>
    public interface ISymbolValue
    {
        IConstraintError ConstraintError { get; }
        event EventHandler<ValidationEventArgs> OnValidation;
        bool AllowNullValue { get; }
        void SetAllowNullValue(bool allow);
        bool ReadOnly { get; }
        string BindingValue { get; set; }
        ParseResult Validate(string text);
        ParseResult ValidationState { get; }
    }

    public interface INumericSymbolValue : ISymbolValue { double? Value { get; set; } }
    public interface IStringSymbolValue : ISymbolValue { string Value { get; set; } }
}

namespace Mivotor.Chromeleon.DDK.V2.Symbols
{
    // These two enums are shared by the common model and the DDK V2 symbol API: part 020 hands the
    // DDK value straight to the common model. They live in this assembly (which the DDK V2 stand-in
    // references) under the DDK namespace, where the plug-ins look for them.

    /// <summary>Category of a symbol attribute.</summary>
    public enum AttributeCategory { User, Behavior, Syntax, Param }

    /// <summary>Severity of a constraint error.</summary>
    public enum ConstraintErrorSeverity { None, Warning, Error }
}
