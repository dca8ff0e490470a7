using Mivotor.Chromeleon.Data;
using Mivotor.Chromeleon.Common.DataTypes;
using Brimerel.DataImport.CsDataReader;
using Brimerel.DataImport.Utilities;
using System;
using System.Linq;
using System.Reflection;

namespace Brimerel.DataImport.ChemStationImportPlugin
{
    /// <summary>
    /// Utilities that create custom fields, and populate them with a corresponding C# data container
    /// </summary>
    internal static class CustomFieldUtilities
    {
        /// <summary>
        /// Property use throughout this class.
        /// This can be found in more detail here: https://docs.microsoft.com/en-us/dotnet/framework/reflection-and-codedom/binding-flags
        /// </summary>
        private const BindingFlags PropertyBindingFlags = BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance;


        /// <summary>
        /// Populate all custom fields of a custom field collection from a corresponding C# data container
        /// </summary>
        /// <typeparam name="T">The C# data container type</typeparam>
        /// <param name="valueCollection">The custom field value collection to populate</param>
        /// <param name="data">The C# data container</param>
        internal static void PopulateCustomFields<T>(ICustomFieldValueCollection valueCollection, T data)
        {
            // Properties are looked up on the declared type T, not on the runtime type of data.
            // Each field's MappingName is matched case-insensitively against public instance
            // properties. Fields with no matching property are left untouched.
            Type type = typeof(T);
            foreach (ICustomFieldValue customValue in valueCollection)
            {
                // A failure on one field leaves that field unset, and the loop carries on with the
                // remaining fields.
                try
                {
                    string fieldName = customValue.CustomField.ShortName;
                    string propertyName = customValue.CustomField.MappingName;

                    // Get the property
                    PropertyInfo property = type.GetProperty(propertyName, PropertyBindingFlags);

                    // If we found it, and populated the object, everything is good.  
                    if (property != null)
                    {
                        object value = property.GetValue(data, null);
                        CustomFieldManager.TryPopulateCustomField(valueCollection, fieldName, value);
                    }
                }
                catch
                {
                    // No exception could be more of a hinderance then a help
                }
            }
        }

        /// <summary>
        /// Create all custom fields of a custom field collection, based on a corresponding C# data container
        /// </summary>
        /// <typeparam name="T">The C# data container type</typeparam>
        /// <param name="fieldCollection">The custom field collection to be populated with new fields</param>
        internal static void CreateCustomFields<T>(ICustomFieldCollection fieldCollection)
        {
            // Get all properties
            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                // Only add properties tagged with a custom field attribute
                foreach (var attribute in propertyInfo.GetCustomAttributes(true).Where(x => x is CustomFieldAttribute))
                {
                    // One field is requested for each CustomFieldAttribute on the property. The
                    // property name and the attribute's DisplayName are passed in, and properties
                    // without the attribute are ignored.
                    Type propertyType = propertyInfo.PropertyType;
                    ICustomField customField;
                    CustomFieldManager.TryGetOrCreateCustomFieldFromType(fieldCollection, 
                        propertyInfo.Name,
                        (attribute as CustomFieldAttribute).DisplayName,
                        (attribute as CustomFieldAttribute).DisplayName,
                        propertyType, out customField);
                    // Only double properties are widened to six digits, so 0.0056 keeps its value.
                    // Other numeric property types keep the default precision.
                    if (customField != null && customField.TypeDefinition is TypeNumeric && (propertyType == typeof(double)))
                    {
                        // By default, Chromeleon stores these as digits "2", meaning 0.01 for a value of 0.0056
                        (customField.TypeDefinition as TypeNumeric).Digits = 6;
                    }
                }
            }
        }
    }
}
