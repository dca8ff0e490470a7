using System.Reflection;
using System.Resources;

namespace Mivotor.CoronaVeo.Config
{
    /// <summary>
    /// Class implements the resource manager for strings used in the config part
    /// </summary>
    class ConfigResourceManager
    {
        /// <summary>
        /// Resource manager for strings used in the config part
        /// </summary>
        private static readonly ResourceManager m_ResourceManager;

        /// <summary>
        /// Class constructor
        /// </summary>
        static ConfigResourceManager()
        {
            // The base name must match the embedded resource name. Lookups use the current UI
            // culture.
            m_ResourceManager = new ResourceManager("Mivotor.CoronaVeo.Config.Properties.Resources", Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Reads the string for a specific key from the resources
        /// </summary>
        /// <param name="inputString"> key to read </param>
        /// <returns> String for the key </returns>
        public static string GetString(string inputString)
        {
            // ResourceManager returns null for an unknown key. GetValue in PropertyDataDescriptor
            // relies on that to fall back to the raw value.
            return m_ResourceManager.GetString(inputString);
        }
    }
}
