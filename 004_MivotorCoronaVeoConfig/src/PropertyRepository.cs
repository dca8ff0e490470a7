using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mivotor.CoronaVeo.Config
{
    /// <summary>
    /// PropertyRepository implements the <see cref="ICustomTypeDescriptor"/> interface to provide
    /// a means to define and active the properties defined in a PropertyData 
    /// container   
    /// </summary>
    public sealed class PropertyRepository : ICustomTypeDescriptor
    {
        #region Protected Members
        /// <summary>
        /// List with properties 
        /// </summary>
        private readonly List<PropertyData> m_PropertyList;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyRepository"/> class.
        /// </summary>
        public PropertyRepository()
        {
            // The list order is the order of the descriptors returned by GetProperties.
            m_PropertyList = new List<PropertyData>();
        }

        /// <summary>
        /// Holds a list of Properties
        /// </summary>
        public List<PropertyData> Properties
        {
            get
            {
                return m_PropertyList;
            }
        }

        /// <summary>
        /// Finds a property by name in the property list
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The property found, or null</returns>
        public PropertyData FindProperty(string propertyName)
        {
            foreach (var property in m_PropertyList)
            {
                // Exact, case-sensitive match, and the first match wins when names repeat. A null
                // name throws.
                if (propertyName.Equals(property.Name))
                {
                    return property;
                }
            }

            return null;
        }

        #region ICustomTypeDescriptor Members
        /// <summary>
        /// Returns a collection of member attributes for this type.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            // Passing true makes TypeDescriptor reflect on the class itself instead of calling
            // back into this ICustomTypeDescriptor. Calling back here would recurse forever. The
            // other pass-through members below rely on the same flag.
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Returns the class name of this object
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> that represents the class name of the type of this component
        /// </returns>
        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Returns the component name for the object
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> that represents the name of the component
        /// </returns>
        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        ///  Returns a type converter for this type
        /// </summary>
        /// <returns>
        /// A <see cref="TypeConverter"/> that is the converter for this object, or null if there is no 
        /// <see cref="TypeConverter"/> for this object 
        /// </returns>
        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Returns the default event for this object
        /// </summary>
        /// <returns>
        /// A <see cref="EventDescriptor"/> that represents the default event for this object, or null if this object has no events
        /// </returns>
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Returns the default property for this object
        /// </summary>
        /// <returns>A <see cref="PropertyDescriptor"/> that represents the default property for this object</returns>
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            // The first list entry is the default property. An empty list throws
            // ArgumentOutOfRangeException. An unresolvable TypeName gives a null PropertyType.
            return new PropertyDataDescriptor(Type.GetType(m_PropertyList[0].TypeName),
                typeof(PropertyRepository), m_PropertyList[0].Name, m_PropertyList[0].Attributes);
        }

        /// <summary>
        /// Returns an editor of the specified type for this object
        /// </summary>
        /// <param name="editorBaseType">A <see cref="Type"/> that represents the editor for this object</param>
        /// <returns>An instance of the requested editor type, or null if an editor cannot be found</returns>
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// Returns the events for this object
        /// </summary>
        /// <param name="attributes">An array of <see cref="Attribute"/> objects to use as a filter. This can be null.</param>
        /// <returns>An <see cref="EventDescriptorCollection"/> that represents the filtered events for this object</returns>
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Returns the events for this instance of a component
        /// </summary>
        /// <returns>
        /// A <see cref="EventDescriptorCollection"/> that represents the events for this component instance
        /// </returns>
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Returns the properties for this object
        /// </summary>
        /// <param name="attributes">An array of <see cref="Attribute"/> objects to use as a filter. This can be null.</param>
        /// <returns>A <see cref="PropertyDescriptorCollection"/> that represents the filtered properties for this object</returns>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            // The filter argument is ignored. Every entry is returned whatever attributes are
            // passed.
            var desList = new ArrayList();
            // For each Data Item in List 
            foreach(var actData in m_PropertyList)
            {
                var itemAttriibute = new ArrayList();
                if (actData.Description != null)
                {
                    // The description is what the grid shows in its help pane for the selected
                    // property.
                    itemAttriibute.Add(new DescriptionAttribute(actData.Description));
                }

                if (actData.Attributes != null)
                {
                   itemAttriibute.AddRange(actData.Attributes);
                }
                // A ReadOnlyAttribute is always added, even for editable entries, because
                // IsReadOnly on the descriptor is fixed at false.
                itemAttriibute.Add(new ReadOnlyAttribute(actData.ReadOnly));

                var filteredAttrs = (Attribute[])itemAttriibute.ToArray(typeof(Attribute));
                    
                // Fill Collection with PropertyDataDescriptor
                var property = new PropertyDataDescriptor(Type.GetType(actData.TypeName),
                    typeof(PropertyRepository), actData.Name, filteredAttrs);

                desList.Add(property);
            }
            return new PropertyDescriptorCollection((PropertyDescriptor[])desList.ToArray(typeof(PropertyDescriptor)));

        }

        /// <summary>
        /// Returns the properties for this instance of a component
        /// </summary>
        /// <returns>
        /// A <see cref="PropertyDescriptorCollection"/> that represents the properties for this component instance
        /// </returns>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // Delegates with an empty filter, which returns the same full list as the overload
            // above.
            return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[] { });
        }

        /// <summary>
        /// Returns an object that contains the property described by the specified property descriptor
        /// </summary>
        /// <param name="pd">A <see cref="PropertyDescriptor"/> that represents the property whose owner is to be found</param>
        /// <returns>An <see cref="Object"/> that represents the owner of the specified property</returns>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every descriptor's component is this repository. The descriptor casts the component
            // back to PropertyRepository, and it throws if the cast yields null.
            return this;
        }
        #endregion
    }
}
