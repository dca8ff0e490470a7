// Own code of the integration driver: base of the generated module classes, which read their
// parameters from a key -> value store filled when the module is created.
namespace Telbezo.Palplus.Integration.Driver.Implementation.Objects.Modules
{
    using System;
    using System.Collections.Generic;
    using Telbezo.Palplus.Integration.Driver.Implementation.Objects.Definitions;

    public class DynamicModule
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        protected DynamicModule()
        {
        }

        /// <summary>
        /// Creates the module class of this assembly whose DriverModelObject description key is
        /// typeName, holding the given parameter values.
        /// </summary>
        public static DynamicModule Create(string typeName, IDictionary<string, object> parameters)
        {
            foreach (Type type in typeof(DynamicModule).Assembly.GetTypes())
            {
                var attribute = (DriverModelObjectAttribute)Attribute.GetCustomAttribute(type, typeof(DriverModelObjectAttribute), false);
                if (attribute != null && attribute.DescriptionKey == typeName && typeof(DynamicModule).IsAssignableFrom(type))
                {
                    var module = (DynamicModule)Activator.CreateInstance(type, true);
                    if (parameters != null)
                    {
                        foreach (KeyValuePair<string, object> parameter in parameters)
                        {
                            module.m_Parameters[parameter.Key] = parameter.Value;
                        }
                    }
                    return module;
                }
            }
            throw new ArgumentException("No module type has the description key '" + typeName + "'.", "typeName");
        }

        /// <summary>
        /// False, with the default value, when the key is unset or holds a value of another type.
        /// </summary>
        protected bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            if (m_Parameters.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
