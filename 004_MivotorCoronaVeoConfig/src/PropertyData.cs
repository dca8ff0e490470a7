using System;

namespace Mivotor.CoronaVeo.Config
{
    /// <summary>
    /// Data structure holding information about a particular entity configuration item
    /// </summary>
    public class PropertyData
    {     
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="string"/></param>
        /// <param name="description">Description of the property for enduser usage</param>
        /// <param name="defaultValue">Default value of the property</param>
        /// <param name="readOnly">Whether the value of the property can be modified or not</param>
        /// <param name="userData">Userdata attached to the property</param>
        /// <param name="format">
        /// Acceptable values :
        /// "Decimal", "Integer" and "String"
        /// </param>
        public PropertyData(string name, string type, string description, object defaultValue, bool readOnly,
            object userData, string format)
        {
            // Every other constructor chains here. The Type overloads pass
            // type.AssemblyQualifiedName, so a null Type throws before this body runs. A string
            // type name must later resolve through Type.GetType in PropertyRepository, which means
            // it must be assembly-qualified or name a type in the calling assembly or mscorlib.
            // Otherwise the descriptor's PropertyType is null. ReadOnly becomes a
            // ReadOnlyAttribute in the grid. Together with the name "Type", it also makes GetValue
            // show a localized string instead of the stored value.
            ReadOnly = readOnly;
            Name = name;
            TypeName = type;
            Description = description;
            DefaultValue = defaultValue;
            // Value starts equal to DefaultValue, so a new property reports neither CanResetValue
            // nor ShouldSerializeValue until it is changed. With a null default, Value is null too
            // and both stay false.
            Value = defaultValue;
            // Carried for callers only. The descriptor and the repository never read it.
            UserData = userData;
            // Stored as given. Nothing here checks it against the three listed values. Attributes
            // is not set by any constructor and stays null unless a caller assigns it. The
            // repository skips a null Attributes array when it builds descriptors.
            Format = format;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="Type"/></param>
        /// <param name="description">Description of the property for enduser usage</param>
        /// <param name="defaultValue">Default value of the property</param>
        /// <param name="readOnly">Whether the value of the property can be modified or not</param>
        /// <param name="userData">Userdata attached to the property</param>
        /// <param name="format">
        /// Acceptable values :
        /// "Decimal", "Integer" and "String"
        /// </param>
        public PropertyData(string name, Type type, string description, object defaultValue, bool readOnly,
            object userData, string format) : this(name, type.AssemblyQualifiedName, description, defaultValue, readOnly, userData, format)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="string"/></param>
        public PropertyData(string name, string type) : this(name, type, null, null, false, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="Type"/></param>
        public PropertyData(string name, Type type) : this(name, type.AssemblyQualifiedName, null, null, false, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="string"/></param>
        /// <param name="description">Description of the property for enduser usage</param>
        public PropertyData(string name, string type, string description) : this(name, type, description, null, false, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="Type"/></param>
        /// <param name="description">Description of the property for enduser usage</param>
        public PropertyData(string name, Type type, string description) : this(name, type.AssemblyQualifiedName, description, null, false, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="string"/></param>
        /// <param name="description">Description of the property for enduser usage</param>
        /// <param name="defaultValue">Default value of the property</param>
        /// <param name="readOnly">Whether the value of the property can be modified or not</param>
        public PropertyData(string name, string type, string description, object defaultValue, bool readOnly) : this(name, type, description, defaultValue, readOnly,
                                                                                                                null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="Type"/></param>
        /// <param name="description">Description of the property for enduser usage</param>
        /// <param name="defaultValue">Default value of the property</param>
        /// <param name="readOnly">Whether the value of the property can be modified or not</param>
        public PropertyData(string name, Type type, string description, object defaultValue, bool readOnly) : this(name, type.AssemblyQualifiedName, description, defaultValue, readOnly,
                                                                                                                null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyData"/> class.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <param name="type">Type of the property as <see cref="Type"/></param>
        /// <param name="description">Description of the property for enduser usage</param>
        /// <param name="defaultValue">Default value of the property</param>
        public PropertyData(string name, Type type, string description, object defaultValue) : this(name, type.AssemblyQualifiedName, description, defaultValue, false,
            null, null)
        {}

        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        public Attribute[] Attributes { get; set; }

        /// <summary>
        /// Readonly flag of the property
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// User data attached to the property
        /// </summary>
        public object UserData { get; set; }

        /// <summary>
        /// Default value of the property
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Value of the property
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Description of the property for enduser usage
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Name of the property
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Type of the property as string
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Format of property
        /// Acceptable values :
        /// "Decimal", "Integer" and "String"
        /// </summary>
        public string Format { get; set; }
    }
}
