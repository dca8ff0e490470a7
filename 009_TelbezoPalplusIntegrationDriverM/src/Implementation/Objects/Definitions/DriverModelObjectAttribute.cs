// Own code of the integration driver: marks a class of its object model with its kind and description key.
namespace Telbezo.Palplus.Integration.Driver.Implementation.Objects.Definitions
{
    using System;

    public enum DriverModelObjectType
    {
        DamtecModule,
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DriverModelObjectAttribute : Attribute
    {
        public DriverModelObjectAttribute(DriverModelObjectType type, string descriptionKey)
        {
            Type = type;
            DescriptionKey = descriptionKey;
        }

        public DriverModelObjectType Type { get; private set; }

        /// <summary>
        /// The module type's name; each class's static TypeName returns the same text.
        /// </summary>
        public string DescriptionKey { get; private set; }
    }
}
