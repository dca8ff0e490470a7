// Stand-in for the data layer's custom fields (Mivotor.Chromeleon.Data): user-defined columns of a
// table (field definitions with a data type) and the values an item holds for them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.Common.DataTypes;

namespace Mivotor.Chromeleon.Data
{
    public interface ICustomField
    {
        string ShortName { get; }
        string MappingName { get; }
        string DisplayName { get; }
        string Description { get; }
        object TypeDefinition { get; }
        /// <summary>Converts a value to the field's type; throws when it cannot.</summary>
        object Convert(object value);
    }

    public interface ICustomFieldCollection : IEnumerable<ICustomField>
    {
        int Count { get; }
        bool TryGetValue(string shortName, out ICustomField field);
        ICustomField Add(string shortName, string mappingName, string displayName, string description, object typeDefinition);
    }

    public interface ICustomFieldValue
    {
        ICustomField CustomField { get; }
        object Value { get; set; }
    }

    public interface ICustomFieldValueCollection : IEnumerable<ICustomFieldValue>
    {
        bool TryGetValue(string shortName, out ICustomFieldValue value);
    }

    /// <summary>A custom field type for text, with a maximum length.</summary>
    public class TypeText
    {
        public TypeText(int maxLength) { MaxLength = maxLength; }
        public int MaxLength { get; }
    }

    /// <summary>A custom field type for date and time.</summary>
    public class TypeDateTime { }

    public class CustomField : ICustomField
    {
        public CustomField(string shortName, string mappingName, string displayName, string description, object typeDefinition)
        {
            if (string.IsNullOrEmpty(shortName))
                throw new ArgumentException("A custom field needs a name.");
            ShortName = shortName;
            MappingName = mappingName ?? shortName;
            DisplayName = displayName ?? shortName;
            Description = description ?? string.Empty;
            TypeDefinition = typeDefinition;
        }

        public string ShortName { get; }
        public string MappingName { get; }
        public string DisplayName { get; }
        public string Description { get; }
        public object TypeDefinition { get; }

        public object Convert(object value)
        {
            if (value == null)
                return null;
            if (TypeDefinition is TypeNumeric)
            {
                if (value is bool b)
                    return b ? 1.0 : 0.0;
                if (value is Enum)
                    return (double)System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            if (TypeDefinition is TypeDateTime)
                return System.Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            var text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            var max = (TypeDefinition as TypeText)?.MaxLength ?? int.MaxValue;
            if (text.Length > max)
                throw new ArgumentException("'" + text + "' is longer than the " + max + " characters of custom field " + ShortName + ".");
            return text;
        }
    }

    public class CustomFieldCollection : ICustomFieldCollection
    {
        readonly List<ICustomField> m_Fields = new List<ICustomField>();

        public int Count => m_Fields.Count;

        public bool TryGetValue(string shortName, out ICustomField field)
        {
            field = m_Fields.FirstOrDefault(f => string.Equals(f.ShortName, shortName, StringComparison.OrdinalIgnoreCase));
            return field != null;
        }

        public ICustomField Add(string shortName, string mappingName, string displayName, string description, object typeDefinition)
        {
            ICustomField existing;
            if (TryGetValue(shortName, out existing))
                throw new ArgumentException("Custom field " + shortName + " exists already.");
            var field = new CustomField(shortName, mappingName, displayName, description, typeDefinition);
            m_Fields.Add(field);
            return field;
        }

        public IEnumerator<ICustomField> GetEnumerator() => m_Fields.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The values of one item for the custom fields its table has now.</summary>
    public class CustomFieldValueCollection : ICustomFieldValueCollection
    {
        readonly Func<ICustomFieldCollection> m_Fields;
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public CustomFieldValueCollection(Func<ICustomFieldCollection> fields)
        {
            m_Fields = fields;
        }

        IEnumerable<ICustomField> Fields => (IEnumerable<ICustomField>)m_Fields() ?? Enumerable.Empty<ICustomField>();

        public bool TryGetValue(string shortName, out ICustomFieldValue value)
        {
            var field = Fields.FirstOrDefault(f => string.Equals(f.ShortName, shortName, StringComparison.OrdinalIgnoreCase));
            value = field == null ? null : new FieldValue(this, field);
            return value != null;
        }

        public IEnumerator<ICustomFieldValue> GetEnumerator() =>
            Fields.ToList().Select(f => (ICustomFieldValue)new FieldValue(this, f)).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        class FieldValue : ICustomFieldValue
        {
            readonly CustomFieldValueCollection m_Owner;

            public FieldValue(CustomFieldValueCollection owner, ICustomField field)
            {
                m_Owner = owner;
                CustomField = field;
            }

            public ICustomField CustomField { get; }

            public object Value
            {
                get
                {
                    object v;
                    return m_Owner.m_Values.TryGetValue(CustomField.ShortName, out v) ? v : null;
                }
                set { m_Owner.m_Values[CustomField.ShortName] = CustomField.Convert(value); }
            }
        }
    }
}
