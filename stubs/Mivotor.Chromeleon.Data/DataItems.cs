// Stand-in for the data system's data layer (Mivotor.Chromeleon.Data): an in-memory tree of data
// items (sequences, injections, processing methods, signals, spectral fields, spectra libraries)
// with the members the import plug-ins call. Nothing is stored until an injection's import
// interface commits it (see InjectionImport).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Common.DataTypes;
using Brimerel.ImportFramework.ImportedResultsFramework;

namespace Mivotor.Chromeleon.Data
{
    public enum ParentChildRelationType { Direct, Recursive }

    public partial interface IDataItem
    {
        string Name { get; set; }
        IParentItem Parent { get; }
        ChildCollection Children { get; }
    }

    public interface IParentItem : IDataItem { }

    /// <summary>The children of a data item, found by name and type.</summary>
    public class ChildCollection : IEnumerable<IDataItem>
    {
        readonly List<IDataItem> m_Items = new List<IDataItem>();

        internal void Add(IDataItem item) => m_Items.Add(item);

        public int Count => m_Items.Count;

        public bool TryGetValue(string name, Type type, ParentChildRelationType relation, out IDataItem item)
        {
            foreach (var child in m_Items)
            {
                if (string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase) && type.IsInstanceOfType(child))
                {
                    item = child;
                    return true;
                }
                if (relation == ParentChildRelationType.Recursive && child.Children.TryGetValue(name, type, relation, out item))
                    return true;
            }
            item = null;
            return false;
        }

        public IEnumerator<IDataItem> GetEnumerator() => m_Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract partial class DataItem : IParentItem
    {
        /// <summary>The oldest item version that every reader of the data layer understands.</summary>
        public static readonly Version CommonMinimumTypeVersion = new Version(7, 0);

        protected DataItem(string name)
        {
            Name = name ?? string.Empty;
        }

        public string Name { get; set; }
        public IParentItem Parent { get; private set; }
        public ChildCollection Children { get; } = new ChildCollection();

        protected internal void SetParent(IParentItem parent)
        {
            if (parent == null || Parent == parent)
                return;
            Parent = parent;
            ((DataItem)parent).Children.Add(this);
        }

        public override string ToString() => GetType().Name + " '" + Name + "'";
    }

    /// <summary>A value of a date-time column; injections are ordered by it.</summary>
    public class DateTimeValue : IComparable
    {
        public DateTime? Value { get; set; }

        public int CompareTo(object obj)
        {
            var other = (obj as DateTimeValue)?.Value;
            return Nullable.Compare(Value, other);
        }

        public override string ToString() => Value.HasValue ? Value.Value.ToString("yyyy-MM-dd HH:mm:ss") : "(unknown)";
    }

    public partial interface ISequence : IParentItem
    {
        InjectionCollection Injections { get; }
        ProcessingMethodCollection ProcessingMethods { get; }
        bool Imported { get; set; }
        bool DisplayingImportedResults { get; set; }
    }

    public partial class Sequence : DataItem, ISequence
    {
        public Sequence() : this(string.Empty) { }

        public Sequence(string name) : base(name)
        {
            Injections = new InjectionCollection(this);
            ProcessingMethods = new ProcessingMethodCollection(this);
        }

        public InjectionCollection Injections { get; }
        public ProcessingMethodCollection ProcessingMethods { get; }
        public bool Imported { get; set; }
        public bool DisplayingImportedResults { get; set; }
    }

    public class InjectionCollection : IEnumerable<IInjection>
    {
        readonly Sequence m_Owner;
        readonly List<IInjection> m_Items = new List<IInjection>();

        internal InjectionCollection(Sequence owner)
        {
            m_Owner = owner;
        }

        /// <summary>The custom columns that every injection of the sequence has.</summary>
        public ICustomFieldCollection CustomFields { get; } = new CustomFieldCollection();

        public int Count => m_Items.Count;

        public void Add(IInjection injection)
        {
            if (m_Items.Contains(injection))
                return;
            m_Items.Add(injection);
            ((Injection)injection).SetParent(m_Owner);
        }

        public IEnumerator<IInjection> GetEnumerator() => m_Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProcessingMethodCollection : IEnumerable<ProcessingMethod>
    {
        readonly Sequence m_Owner;
        readonly List<ProcessingMethod> m_Items = new List<ProcessingMethod>();

        internal ProcessingMethodCollection(Sequence owner)
        {
            m_Owner = owner;
        }

        public int Count => m_Items.Count;

        public void Add(ProcessingMethod method)
        {
            if (m_Items.Contains(method))
                return;
            m_Items.Add(method);
            method.SetParent(m_Owner);
        }

        public IEnumerator<ProcessingMethod> GetEnumerator() => m_Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial interface IInjection : IDataItem
    {
        StringValue Position { get; }
        DateTimeValue InjectTime { get; }
        NumericValue InjectVolume { get; }
        NumericValue DilutionFactor { get; }
        NumericValue Type { get; }
        StringValue ConcentrationLevel { get; }
        StringValue Comment { get; set; }
        NumericValue Status { get; }
        IList<ISignal> Signals { get; }
        IList<SpectralField> SpectralFields { get; }
        ProcessingMethod ProcessingMethod { get; set; }
        ICustomFieldValueCollection CustomFieldValues { get; }
        InjectionImport CreateImportInterface();
    }

    public partial class Injection : DataItem, IInjection
    {
        readonly CustomFieldValueCollection m_CustomFieldValues;

        public Injection(string name) : base(name)
        {
            m_CustomFieldValues = new CustomFieldValueCollection(() => (Parent as ISequence)?.Injections.CustomFields);
        }

        /// <summary>Creates the injection as the last one of the sequence.</summary>
        public Injection(string name, ISequence parent) : this(name)
        {
            parent?.Injections.Add(this);
        }

        public StringValue Position { get; } = new StringValue();
        public DateTimeValue InjectTime { get; } = new DateTimeValue();
        public NumericValue InjectVolume { get; } = new NumericValue();
        public NumericValue DilutionFactor { get; } = new NumericValue { Value = 1.0 };
        public NumericValue Type { get; } = new NumericValue();
        public StringValue ConcentrationLevel { get; } = new StringValue();
        public StringValue Comment { get; set; } = new StringValue();
        public NumericValue Status { get; } = new NumericValue();
        public IList<ISignal> Signals { get; } = new List<ISignal>();
        public IList<SpectralField> SpectralFields { get; } = new List<SpectralField>();
        public ProcessingMethod ProcessingMethod { get; set; }
        public ICustomFieldValueCollection CustomFieldValues => m_CustomFieldValues;

        public InjectionImport CreateImportInterface() => new InjectionImport(this);
    }

    /// <summary>Names of data items must not hold the characters that paths and queries use.</summary>
    public enum ItemTypeId { iidSequence, iidInjection, iidProcessingMethod, iidSpectraLibrary }
}

namespace Mivotor.Chromeleon.Data.Common
{
    using Mivotor.Chromeleon.Data;

    public static class DataItemArgumentTester
    {
        public const int MaxNameLength = 128;
        static readonly char[] Invalid = { '\\', '/', ':', '*', '?', '"', '<', '>', '|', ';', '\'', '\t', '\r', '\n' };

        /// <summary>
        /// Gives a name that the data layer accepts for an item of the type: invalid characters become
        /// underscores, spaces at either end go, the length is cut to MaxNameLength; an empty result
        /// becomes the fallback.
        /// </summary>
        public static string SanitiseItemName(string name, ItemTypeId type, string fallback)
        {
            var chars = (name ?? string.Empty).Select(c => Array.IndexOf(Invalid, c) >= 0 || char.IsControl(c) ? '_' : c).ToArray();
            var result = new string(chars).Trim();
            if (result.Length > MaxNameLength)
                result = result.Substring(0, MaxNameLength).TrimEnd();
            return result.Length == 0 ? fallback : result;
        }
    }
}

namespace Mivotor.Chromeleon.Data
{
    /// <summary>A folder of the data vault that holds imported items.</summary>
    public class Folder : DataItem
    {
        public Folder(string name) : base(name) { }
    }
}
