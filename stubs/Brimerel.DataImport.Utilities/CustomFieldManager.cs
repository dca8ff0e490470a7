using System;
using Mivotor.Chromeleon.Common.DataTypes;
using Mivotor.Chromeleon.Data;

namespace Brimerel.DataImport.Utilities
{
    /// <summary>Finds or creates custom fields for .NET property types and fills their values.</summary>
    public static class CustomFieldManager
    {
        /// <summary>The custom field type for a .NET type: numbers (and bool, enums) numeric, DateTime a date, else text.</summary>
        public static object TypeDefinitionFor(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(DateTime))
                return new TypeDateTime();
            if (type.IsEnum || type == typeof(bool) || type == typeof(double) || type == typeof(float) || type == typeof(decimal)
                || type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(uint) || type == typeof(byte))
                return new TypeNumeric(null, null, type == typeof(double) || type == typeof(float) || type == typeof(decimal) ? 2 : 0, string.Empty);
            return new TypeText(256);
        }

        /// <summary>
        /// Gives the field named name, creating it with the type for valueType when the collection lacks
        /// it. False, with field null, when the name is empty or the existing field has another kind of type.
        /// </summary>
        public static bool TryGetOrCreateCustomFieldFromType(ICustomFieldCollection collection, string name, string displayName,
            string description, Type valueType, out ICustomField field)
        {
            field = null;
            if (collection == null || string.IsNullOrEmpty(name))
                return false;
            var typeDefinition = TypeDefinitionFor(valueType);
            if (collection.TryGetValue(name, out field))
            {
                if (field.TypeDefinition.GetType() == typeDefinition.GetType())
                    return true;
                field = null;
                return false;
            }
            field = collection.Add(name, name, displayName, description, typeDefinition);
            return true;
        }

        /// <summary>Sets the value of the field named fieldName; false when there is no such field or the value does not fit.</summary>
        public static bool TryPopulateCustomField(ICustomFieldValueCollection values, string fieldName, object value)
        {
            ICustomFieldValue fieldValue;
            if (values == null || !values.TryGetValue(fieldName, out fieldValue))
                return false;
            try
            {
                fieldValue.Value = value;
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is ArgumentException || ex is OverflowException)
            {
                return false;
            }
        }
    }
}
