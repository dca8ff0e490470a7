// Stand-in for the instrument side of the data system's symbol model (Mivotor.Chromeleon.Common.Symbols.Xml
// and additions to the Interfaces): a symbol table whose properties carry online values the instrument sets,
// found by dotted path or by XPath, with macros in paths, and the walk over all devices. Members are those part 031 calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;
using Mivotor.Chromeleon.Common.Symbols.Xml;

namespace Mivotor.Chromeleon.Common.Symbols.Interfaces
{
    public partial interface ISymbolTable : INotifyPropertyChanged { }

    public partial interface IDevice
    {
        /// <summary>The symbol table the device is part of.</summary>
        XmlSymbolTable XmlSymbolTable { get; }
    }

    public partial interface IProperty
    {
        /// <summary>The property's (method) value as invariant text.</summary>
        string StringValue { get; }
    }
}

namespace Mivotor.Chromeleon.Common.Symbols.InMemory
{
    public partial class SymbolTable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The table is the element "Symbols" of the XPath view.</summary>
        protected override string ElementName => "Symbols";

        /// <summary>
        /// The instrument reports a property's value (null: no value). A numeric property takes invariant
        /// text. Raises PropertyChanged with the property's path; false when the path names no property.
        /// </summary>
        public bool SetOnlineValue(string path, string text)
        {
            switch (Child(path))
            {
                case NumericProperty numeric:
                    numeric.OnlineValue = text == null ? (double?)null : double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    break;
                case StringProperty str:
                    str.OnlineValue = text;
                    break;
                default:
                    return false;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(path));
            return true;
        }
    }

    public partial class Device
    {
        public XmlSymbolTable XmlSymbolTable => new XmlSymbolTable(Root);
    }

    public abstract partial class Property
    {
        public string StringValue => ValueText;
    }
}

namespace Mivotor.Chromeleon.Common.Symbols.Helper
{
    public static partial class DeviceHelper
    {
        /// <summary>Every device below the symbol, parents before their children.</summary>
        public static IEnumerable<IDevice> GetAllSubDevicesRecursive(this ISymbol symbol)
        {
            foreach (ISymbol child in symbol.Children)
            {
                if (child is IDevice device)
                {
                    yield return device;
                    foreach (IDevice sub in GetAllSubDevicesRecursive(device))
                        yield return sub;
                }
            }
        }
    }
}

namespace Mivotor.Chromeleon.Common.Symbols.Xml
{
    public enum ResolvePathOptions { None, Local }

    /// <summary>Macros of a symbol path: "$(Name)" is replaced by the macro's value.</summary>
    public class SymbolMacros
    {
        readonly IDictionary<string, string> m_Macros;

        public SymbolMacros(IDictionary<string, string> macros)
        {
            m_Macros = macros ?? new Dictionary<string, string>();
        }

        public string Expand(string path)
        {
            foreach (var macro in m_Macros)
                path = path?.Replace("$(" + macro.Key + ")", macro.Value);
            return path;
        }
    }

    public class ResolvePathResult
    {
        public ISymbol ResolvedSymbol { get; set; }
    }

    /// <summary>A symbol table seen from one of its symbols.</summary>
    public class XmlSymbolTable
    {
        readonly ISymbol m_Root;

        public XmlSymbolTable(ISymbol root)
        {
            m_Root = root;
        }

        public bool TryGetOnlineSymbolValue(string path, out IValue value) => m_Root.TryGetOnlineSymbolValue(path, ResolvePathOptions.None, out value);
    }

    public static class SymbolTableExtensions
    {
        /// <summary>A path starting with '/' is an XPath, any other a dotted path from the table.</summary>
        public static ISymbol Resolve(this ISymbol table, string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;
            return path.StartsWith("/") ? table.SelectSingleSymbol(path) : table.Child(path);
        }

        /// <summary>The online value of the property at the path (a device's default get property); false when there is none.</summary>
        public static bool TryGetOnlineSymbolValue(this ISymbol table, string path, ResolvePathOptions options, out IValue value)
        {
            ISymbol symbol = table.Resolve(path);
            IProperty property = symbol as IProperty ?? (symbol as IDevice)?.DefaultGetProperty;
            value = property?.OnlineSymbolValue;
            bool online = value is INumericValue n ? n.Value.HasValue : value is IStringValue s && s.Value != null;
            if (!online)
                value = null;
            return online;
        }

        public static ResolvePathResult ResolvePath(this ISymbol table, string path, ResolvePathOptions options, SymbolMacros macros) =>
            new ResolvePathResult { ResolvedSymbol = table.Resolve(macros == null ? path : macros.Expand(path)) };
    }
}
