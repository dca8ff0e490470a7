// Strongly typed string resources of the TRACE 1300 editor pages (written: the part's designer file was missing).
namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties
{
    internal class ColumnLabels
    {
        static global::System.Resources.ResourceManager resourceMan;
        static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.ColumnLabels", typeof(ColumnLabels).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        /// <summary>Looks up a localized string similar to Constant Pressure.</summary>
        internal static string ConstantPressure => ResourceManager.GetString("ConstantPressure", resourceCulture);

        /// <summary>Looks up a localized string similar to Off.</summary>
        internal static string Off => ResourceManager.GetString("Off", resourceCulture);

        /// <summary>Looks up a localized string similar to Use Current Settings.</summary>
        internal static string UseCurrentSettings => ResourceManager.GetString("UseCurrentSettings", resourceCulture);
    }
}
