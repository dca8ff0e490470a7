using System.Globalization;
using System.Resources;

namespace Brimerel.DataImport.Utilities.Properties
{
    /// <summary>The texts of the import helpers (Properties/Resources.resx).</summary>
    public static class Resources
    {
        static ResourceManager s_Manager;

        public static ResourceManager ResourceManager =>
            s_Manager ?? (s_Manager = new ResourceManager("Brimerel.DataImport.Utilities.Properties.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string NoPrivilege_NonCMBX => ResourceManager.GetString("NoPrivilege_NonCMBX", Culture);
        public static string CommentTruncated => ResourceManager.GetString("CommentTruncated", Culture);
    }
}
