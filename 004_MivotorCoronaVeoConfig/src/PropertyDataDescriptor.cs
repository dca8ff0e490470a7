using System;
using System.ComponentModel;

namespace Mivotor.CoronaVeo.Config
{
    /// <summary>
    /// PropertyDataDescriptor implements the necessary logic for accessing
    /// the <see cref="PropertyRepository"/>  class' content.
    /// </summary>
    /// 
    /// PropertyDescriptor is used with property grid to access the property repository 
    /// content by reflection.  
    /// It uses the propertyname to locate the property in the particular data structure,
    /// acting as a proxy for the actual data.
    public class PropertyDataDescriptor : PropertyDescriptor
    {
        #region Protected Members
        /// <summary>
        /// <see cref="PropertyDataDescriptor.PropertyType"/>  type
        /// </summary>
        private readonly Type m_PropertyType;

        /// <summary>
        /// <see cref="PropertyDataDescriptor.ComponentType"/>  type
        /// </summary>
        private readonly Type m_ComponentType;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDataDescriptor"/> class.
        /// </summary>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="componentType">Type of the component.</param>
        /// <param name="name">The name of the member.</param>
        /// <param name="attrs">Array to set to <see cref="MemberDescriptor.AttributeArray"/>.</param>
        public PropertyDataDescriptor(Type propertyType, Type componentType, string name, Attribute[] attrs)
           : base(name, attrs) 
        {
            m_ComponentType = componentType;
            // ComponentType is always typeof(PropertyRepository) when this descriptor is built by
            // the repository.
            m_PropertyType = propertyType;
        }

        #region Overridden Member Functions
        /// <summary>
        /// Type of the object the <see cref="PropertyDataDescriptor"/> is attached to
        /// </summary>
        public override Type ComponentType
        {
            get { return m_ComponentType; }
        }

        /// <summary>
        /// Read-only flag <see cref="PropertyDataDescriptor"/>
        /// </summary>
        public override bool IsReadOnly
        {
            // Always false. Read-only state is carried only by the ReadOnlyAttribute that the
            // repository puts into the attribute array.
            get { return false; }
        }

        /// <summary>
        /// Type of the <see cref="PropertyDataDescriptor"/>
        /// </summary>
        public override Type PropertyType
        {
            get { return m_PropertyType; }
        }

        /// <summary>
        /// Determines whether the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)"/> or
        /// <see cref="PropertyDataDescriptor.ResetValue"/> methods can be invoked to reset the value.
        /// </summary>
        /// <param name="component">The component of the object the <see cref="PropertyDataDescriptor"/> is attached to</param>
        /// <returns>
        /// True whether default value and current value are different, and false
        /// when default value and current value are the same
        /// </returns>
        public override bool CanResetValue(object component)
        {
            // Every member looks the property up by Name on each call. Removing or renaming the
            // entry after the descriptor was built makes these calls throw.
            var prop = FindProperty(component as PropertyRepository);

            if(prop == null)
            {
                throw new Exception("Property not found");
            }

            // if default value is null, it's not resettable
            if (prop.DefaultValue == null)
            {
                return false;
            }
            else
            {
                // Compares through GetValue, so a read-only "Type" property is compared as its
                // localized text, not as the stored value.
                return !Equals(GetValue(component), prop.DefaultValue);
            }
        }
        
        /// <summary>
        /// Gets the current value of the property on a component.
        /// </summary>
        /// <param name="component">The component of the object the <see cref="PropertyDataDescriptor"/> is attached to</param>
        /// <returns> The current value</returns>
        public override object GetValue(object component)
        {
            var prop = FindProperty(component as PropertyRepository);

            if (prop == null)
            {
                throw new Exception(Properties.Resources.PropertyNotFound);
            }

            // A read-only property named "Type" is shown through a resource lookup keyed by its
            // value plus "Type". For example, a value "CoronaVeoRS" looks up "CoronaVeoRSType". A
            // null value looks up "Type". If the key is missing, the raw value is returned.
            if (prop.Name == "Type" && prop.ReadOnly)
            {
                var tempObject = ConfigResourceManager.GetString(prop.Value?.ToString() + "Type");
                if (tempObject != null)
                    return tempObject;
            }

            return prop.Value;
        }

        /// <summary>
        /// Try to find the property in the property repository.
        /// If actRepos is null, just an exception will be thrown
        /// </summary>
        /// <param name="actRepos">Reference to the property repository</param>
        /// <returns>Reference to the requested property</returns>
        private PropertyData FindProperty(PropertyRepository actRepos)
        {
            // The repository matches Name exactly and case-sensitively.
            if (actRepos != null)
                return actRepos.FindProperty(Name);
            else
                throw new Exception(Properties.Resources.PropertyRepositoryNullReference);
        }

        /// <summary>
        /// Resets the value for this property of the component to the default value.
        /// </summary>
        /// <param name="component">The component of the object the <see cref="PropertyDataDescriptor"/> is attached to</param>
        public override void ResetValue(object component)
        {
            var prop = FindProperty(component as PropertyRepository);

            if (prop == null)
            {
                throw new Exception(Properties.Resources.PropertyNotFound);
            }

            // Goes through SetValue, so a reset follows the same path as an edit. Called with a
            // null default, it would set Value to null.
            SetValue(component, prop.DefaultValue);
        }

        /// <summary>
        /// Sets the value of the component to a different value.
        /// </summary>
        /// <param name="component">The component of the object the <see cref="PropertyDataDescriptor"/> is attached to</param>
        /// <param name="value">The new value.</param>
        public override void SetValue(object component, object value)
        {
            var prop = FindProperty(component as PropertyRepository);

            if (prop == null)
            {
                throw new Exception(Properties.Resources.PropertyNotFound);
            }

            // Stored without any conversion or check against PropertyType.
            prop.Value = value;
        }

        /// <summary>
        /// Determines a value indicating whether the value of this property needs to be persisted.
        /// </summary>
        /// <param name="component">The component of the object the <see cref="PropertyDataDescriptor"/> is attached to</param>
        /// <returns>True when the current value is set and differs from the default value,
        /// False otherwise</returns>
        public override bool ShouldSerializeValue(object component)
        {
            var prop = FindProperty(component as PropertyRepository);

            if (prop == null)
            {
                throw new Exception(Properties.Resources.PropertyNotFound);
            }

            // if both property value and default are null return is false
            if (prop.DefaultValue == null && prop.Value == null)
            {
                return false;
            }
            // if property value is null, but there is default value
            else if (prop.Value == null)
            {
                // A null value is never persisted, even when a default exists.
                return false;
            }
            // if property value is non-null, return is whether value differs from default
            else
            {
                // Uses object.Equals, so a boxed int 1 and a boxed double 1.0 count as different
                // and the value is persisted.
                return !prop.Value.Equals(prop.DefaultValue);
            }
        }
        #endregion
    }
}
