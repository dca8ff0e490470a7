// Stand-in for the data system's enumeration of installed driver items (DDK enumeration): answers
// GetEnumeration(type, version, mode) with the items of that type as an XML list. The installed items
// are read from an XML file: the setting CM_DDK_ENUMERATION, else DDKEnumeration.xml beside this
// assembly. Its root holds the items, e.g. <AutoConfigurationItem> and <DriverItem> elements; an item
// with DeveloperOnly="true" is listed only in mode 1 (DDK developer licence granted).
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Mivotor.Chromeleon.DDK
{
    public interface ICmDDKEnum
    {
        /// <summary>"&lt;{type}s&gt;" holding every installed item of the type, or an empty string when none.</summary>
        string GetEnumeration(string itemType, string version, int mode);
    }

    public static class CmVersion
    {
        public const string DDK1AssemblyVersion = "1.0.0.0";
    }

    public class CmDdkEnum : ICmDDKEnum, IDisposable
    {
        private readonly string _computer;
        private readonly string _ddkVersion;

        public CmDdkEnum(string computer, string ddkVersion)
        {
            _computer = computer;
            _ddkVersion = ddkVersion;
        }

        public static string EnumerationFile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("CM_DDK_ENUMERATION");
                return string.IsNullOrEmpty(file)
                    ? Path.Combine(Path.GetDirectoryName(typeof(CmDdkEnum).Assembly.Location), "DDKEnumeration.xml")
                    : file;
            }
        }

        public string GetEnumeration(string itemType, string version, int mode)
        {
            string file = EnumerationFile;
            if (!File.Exists(file)) return string.Empty;
            var installed = new XmlDocument { XmlResolver = null };
            installed.Load(file);
            var list = new StringBuilder();
            foreach (XmlElement item in installed.DocumentElement.SelectNodes(itemType))
            {
                if (item.GetAttribute("DeveloperOnly") == "true" && mode != 1) continue;
                list.Append(item.OuterXml);
            }
            return list.Length == 0 ? string.Empty : "<" + itemType + "s>" + list + "</" + itemType + "s>";
        }

        public void Dispose()
        {
        }
    }
}
