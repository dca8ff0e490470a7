/*
 * Holds a firmware name and version, fixed at construction, plus a combined display label.
 */
namespace Mivotor.CoronaVeo.Config
{
    public class FirmwareFile
    {
        private readonly string m_Name;
        private readonly string m_Version;

        public FirmwareFile(string name, string version)
        {
            m_Name = name;
            m_Version = version;
        }

        public string Name { get { return m_Name; } }
        public string Version { get { return m_Version; } }
        /// <summary>
        /// For name "A" and version "1.2" this gives "A, Version: 1.2".
        /// </summary>
        public string DisplayName { get { return m_Name + ", Version: " + m_Version; } }
    }
}
