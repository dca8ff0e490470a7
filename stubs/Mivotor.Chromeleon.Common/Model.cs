// Stand-in for the data system's symbol store: an in-memory symbol tree (table, devices, channels,
// structs, properties, commands, parameters) with attributes, XPath selection over the tree and editable
// values that check types and ranges and raise change notification. Part 020 wraps these objects.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using AuditLevel = Mivotor.Chromeleon.Common.Symbols.Interfaces.AuditLevel;

namespace Mivotor.Chromeleon.Common.Symbols.InMemory
{
    public abstract class Symbol : ISymbol
    {
        readonly List<Symbol> m_Children = new List<Symbol>();
        readonly Dictionary<string, string> m_Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        protected Symbol(string name, SymbolType type)
        {
            if (string.IsNullOrEmpty(name) || name.Contains("."))
                throw new ArgumentException("A symbol name must be non-empty and hold no '.': '" + name + "'.");
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public SymbolType Type { get; }
        public Symbol Parent { get; private set; }
        ISymbol ISymbol.Parent => Parent;
        public AuditLevel AuditLevel { get; set; } = AuditLevel.Normal;
        public string HelpText { get; set; } = string.Empty;
        public bool IsRampSyntax { get; set; }

        /// <summary>Dotted path from the symbol table (which has the empty path), e.g. "Oven.LeftTemperature.Nominal".</summary>
        public string Path => Parent == null ? string.Empty : Parent.Parent == null ? Name : Parent.Path + "." + Name;

        public IEnumerable<ISymbol> Children => m_Children.ToArray();

        /// <summary>Adds a child; names are unique among siblings.</summary>
        public T Add<T>(T child) where T : Symbol
        {
            if (child.Parent != null)
                throw new InvalidOperationException(child.Name + " already has a parent.");
            if (FindChild(child.Name) != null)
                throw new ArgumentException("'" + Path + "' already has a child named '" + child.Name + "'.");
            child.Parent = this;
            m_Children.Add(child);
            return child;
        }

        Symbol FindChild(string name) => m_Children.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>The descendant at a dotted relative path ("Temperature.Nominal"), or null.</summary>
        public ISymbol Child(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            Symbol symbol = this;
            foreach (string part in name.Split('.'))
            {
                symbol = symbol.FindChild(part);
                if (symbol == null)
                    return null;
            }
            return symbol;
        }

        public void SetAttribute(AttributeCategory category, string name, string value) => m_Attributes[category + ":" + name] = value;
        public string GetAttribute(string name) => GetAttribute(AttributeCategory.User, name);
        /// <summary>The attribute's value, or null when the symbol has no such attribute.</summary>
        public string GetAttribute(AttributeCategory category, string name) =>
            m_Attributes.TryGetValue(category + ":" + name, out string value) ? value : null;

        public string GetAdditionalInformation()
        {
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(HelpText))
                lines.Add(HelpText);
            if (AuditLevel != AuditLevel.Normal)
                lines.Add("Audit level: " + AuditLevel);
            return string.Join(Environment.NewLine, lines);
        }

        public Symbol Root => Parent == null ? this : Parent.Root;

        public ISymbol SelectSingleSymbol(string xPath) => SelectSymbols(xPath).FirstOrDefault();

        /// <summary>
        /// XPath 1.0 over the tree seen as XML: elements SymbolTable, Device, Channel, Struct, Property,
        /// Command and Parameter, each with the attributes Name, Path, Type and (properties) Value.
        /// A relative path starts at this symbol.
        /// </summary>
        public IList<ISymbol> SelectSymbols(string xPath)
        {
            var doc = new XmlDocument();
            var map = new Dictionary<XmlNode, Symbol>();
            XmlElement context = null;
            doc.AppendChild(Root.ToXml(doc, map, this, ref context));
            var result = new List<ISymbol>();
            foreach (XmlNode node in context.SelectNodes(xPath))
            {
                XmlNode element = node is XmlAttribute attribute ? attribute.OwnerElement : node;
                if (element != null && map.TryGetValue(element, out Symbol symbol) && !result.Contains(symbol))
                    result.Add(symbol);
            }
            return result;
        }

        XmlElement ToXml(XmlDocument doc, Dictionary<XmlNode, Symbol> map, Symbol context, ref XmlElement contextElement)
        {
            XmlElement element = doc.CreateElement(ElementName);
            element.SetAttribute("Name", Name);
            element.SetAttribute("Path", Path);
            element.SetAttribute("Type", Type.ToString());
            string value = ValueText;
            if (value != null)
                element.SetAttribute("Value", value);
            map[element] = this;
            if (this == context)
                contextElement = element;
            foreach (Symbol child in m_Children)
                element.AppendChild(child.ToXml(doc, map, context, ref contextElement));
            return element;
        }

        protected virtual string ElementName => Type.ToString();
        protected virtual string ValueText => null;

        public override string ToString() => Path;
    }

    public partial class SymbolTable : Symbol, ISymbolTable
    {
        public SymbolTable(string instrumentName) : base(instrumentName, SymbolType.SymbolTable) { }
        public string InstrumentName => Name;
    }

    public partial class Device : Symbol, IDevice
    {
        public Device(string name) : this(name, SymbolType.Device) { }
        public Device(string name, SymbolType type) : base(name, type) { }
        /// <summary>Names of the children that are the default get / set property.</summary>
        public string DefaultGetPropertyName { get; set; }
        public string DefaultSetPropertyName { get; set; }
        public IProperty DefaultGetProperty => Child(DefaultGetPropertyName) as IProperty;
        public IProperty DefaultSetProperty => Child(DefaultSetPropertyName) as IProperty;
    }

    public class Channel : Device, IChannel
    {
        public Channel(string name, SymbolType type = SymbolType.Channel) : base(name, type) { }
        public bool Is3DChannel { get; set; }
        public ChannelEvaluationType EvaluationType { get; set; } = ChannelEvaluationType.All;
    }

    public class Struct : Symbol, IStruct
    {
        public Struct(string name) : base(name, SymbolType.Struct) { }
        public string DefaultGetPropertyName { get; set; }
        public string DefaultSetPropertyName { get; set; }
        public IProperty DefaultGetProperty => Child(DefaultGetPropertyName) as IProperty;
        public IProperty DefaultSetProperty => Child(DefaultSetPropertyName) as IProperty;
    }

    public abstract partial class Property : Symbol, IProperty
    {
        protected Property(string name, SymbolType type) : base(name, type) { }
        public bool Writeable { get; set; } = true;
        public bool DefaultGet { get; set; }
        public bool DefaultSet { get; set; }
        public abstract ISymbolValue CreateSymbolValue(bool allowNullValue);
        public abstract IValue OnlineSymbolValue { get; }
        protected override string ElementName => "Property";
    }

    public class NumericProperty : Property, INumericProperty
    {
        public NumericProperty(string name, ITypeNumeric type) : base(name, SymbolType.NumericProperty) { TypeNumeric = type; m_Online.ChromeleonType = type; }
        readonly NumericValue m_Online = new NumericValue();
        public ITypeNumeric TypeNumeric { get; }
        /// <summary>The property's value (the value a new method starts from).</summary>
        public double? Value { get; set; }
        /// <summary>The value in the instrument; null when none was read.</summary>
        public double? OnlineValue { get => m_Online.Value; set => m_Online.Value = value; }
        public double? DefaultValue { get; set; }
        public override IValue OnlineSymbolValue => m_Online;
        public override ISymbolValue CreateSymbolValue(bool allowNullValue) => new NumericSymbolValue(TypeNumeric, allowNullValue, !Writeable);
        protected override string ValueText => Value?.ToString(CultureInfo.InvariantCulture);
    }

    public class StringProperty : Property, IStringProperty
    {
        public StringProperty(string name, ITypeString type) : base(name, SymbolType.StringProperty) { DataType = type; m_Online.ChromeleonType = type; }
        readonly StringValue m_Online = new StringValue();
        public ITypeString DataType { get; }
        public string Value { get; set; }
        public string OnlineValue { get => m_Online.Value; set => m_Online.Value = value; }
        public string DefaultValue { get; set; }
        public override IValue OnlineSymbolValue => m_Online;
        public override ISymbolValue CreateSymbolValue(bool allowNullValue) => new StringSymbolValue(DataType, allowNullValue, !Writeable);
        protected override string ValueText => Value;
    }

    public class Command : Symbol, ICommand
    {
        public Command(string name) : base(name, SymbolType.Command) { }
        public IParameter FindParameter(string name) => Child(name) as IParameter;
    }

    public abstract class Parameter : Symbol, IParameter
    {
        protected Parameter(string name, SymbolType type) : base(name, type) { }
        public bool ByName { get; set; }
        public bool Required { get; set; }
        public abstract ISymbolValue CreateSymbolValue(bool allowNullValue);
        protected override string ElementName => "Parameter";
    }

    public class NumericParameter : Parameter, INumericParameter
    {
        public NumericParameter(string name, ITypeNumeric type) : base(name, SymbolType.NumericParameter) { TypeNumeric = type; }
        public ITypeNumeric TypeNumeric { get; }
        public override ISymbolValue CreateSymbolValue(bool allowNullValue) => new NumericSymbolValue(TypeNumeric, allowNullValue, false);
    }

    public class StringParameter : Parameter, IStringParameter
    {
        public StringParameter(string name, ITypeString type) : base(name, SymbolType.StringParameter) { DataType = type; }
        public ITypeString DataType { get; }
        public override ISymbolValue CreateSymbolValue(bool allowNullValue) => new StringSymbolValue(DataType, allowNullValue, false);
    }

    public class ReferenceParameter : Parameter, IReferenceParameter
    {
        public ReferenceParameter(string name, ITypeString type) : base(name, SymbolType.ReferenceParameter) { DataType = type; }
        public ITypeString DataType { get; }
        public override ISymbolValue CreateSymbolValue(bool allowNullValue) => new StringSymbolValue(DataType, allowNullValue, false);
    }

    /// <summary>An editable value: typed through BindingValue (text) or Value, checked against its type.</summary>
    public abstract class SymbolValue : ISymbolValue, INotifyPropertyChanged
    {
        protected SymbolValue(bool allowNullValue, bool readOnly)
        {
            AllowNullValue = allowNullValue;
            ReadOnly = readOnly;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ValidationEventArgs> OnValidation;
        public IConstraintError ConstraintError { get; } = new ConstraintError();
        public bool AllowNullValue { get; private set; }
        public void SetAllowNullValue(bool allow) => AllowNullValue = allow;
        public bool ReadOnly { get; }
        public ParseResult ValidationState { get; private set; } = ParseResult.Ok;

        /// <summary>The value as text. Setting parses and checks the text: a text that fails leaves the value as it was.</summary>
        public string BindingValue
        {
            get => Format();
            set
            {
                CheckWriteable();
                ParseResult result = Apply(value);
                ValidationState = result;
                OnValidation?.Invoke(this, new ValidationEventArgs(result));
            }
        }

        public ParseResult Validate(string text) => Apply(text, false);

        protected void CheckWriteable()
        {
            if (ReadOnly)
                throw new InvalidOperationException("The value is read-only.");
        }

        protected void Changed()
        {
            ValidationState = ParseResult.Ok;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BindingValue"));
        }

        protected abstract string Format();
        protected abstract ParseResult Apply(string text, bool store = true);
    }

    public class NumericSymbolValue : SymbolValue, INumericSymbolValue
    {
        readonly ITypeNumeric m_Type;
        double? m_Value;

        public NumericSymbolValue(ITypeNumeric type, bool allowNullValue, bool readOnly) : base(allowNullValue, readOnly) { m_Type = type; }

        /// <summary>Setting checks null and the type's range / discrete values (ArgumentException on a violation).</summary>
        public double? Value
        {
            get => m_Value;
            set
            {
                CheckWriteable();
                if (!value.HasValue && !AllowNullValue)
                    throw new ArgumentNullException(nameof(value), "The value may not be empty.");
                if (value.HasValue)
                {
                    ParseResult check = m_Type.Validate(value.Value.ToString("R", CultureInfo.InvariantCulture), new FormatInfo { UseNames = false }, false);
                    if (check.Failed)
                        throw new ArgumentOutOfRangeException(nameof(value), value, check.ErrorMessage);
                }
                if (m_Value == value)
                    return;
                m_Value = value;
                Changed();
            }
        }

        protected override string Format() => m_Type.ToString(m_Value, null);

        protected override ParseResult Apply(string text, bool store = true)
        {
            ParseResult result = m_Type.TryParse(text, out double? parsed, null, AllowNullValue);
            if (result.Success && store)
                Value = parsed;
            return result;
        }
    }

    public class StringSymbolValue : SymbolValue, IStringSymbolValue
    {
        readonly ITypeString m_Type;
        string m_Value;

        public StringSymbolValue(ITypeString type, bool allowNullValue, bool readOnly) : base(allowNullValue, readOnly) { m_Type = type; }

        public string Value
        {
            get => m_Value;
            set
            {
                CheckWriteable();
                ParseResult check = m_Type.Validate(value, null, AllowNullValue, true);
                if (check.Failed)
                    throw new ArgumentException(check.ErrorMessage, nameof(value));
                if (m_Value == value)
                    return;
                m_Value = value;
                Changed();
            }
        }

        protected override string Format() => m_Type is TypeString t ? t.Format(m_Value) : m_Value;

        protected override ParseResult Apply(string text, bool store = true)
        {
            ParseResult result = m_Type.TryParse(text, out string parsed, null, AllowNullValue, true);
            if (result.Success && store)
                Value = parsed;
            return result;
        }
    }
}
