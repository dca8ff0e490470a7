// Strongly typed string resources of the TRACE 1300 editor pages (written: the part's designer file was missing).
namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties
{
    internal class ColumnConfigurationLabels
    {
        static global::System.Resources.ResourceManager resourceMan;
        static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.ColumnConfigurationLabels", typeof(ColumnConfigurationLabels).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        /// <summary>Looks up a localized string similar to Description.</summary>
        internal static string Description => ResourceManager.GetString("Description", resourceCulture);

        /// <summary>Looks up a localized string similar to Inner diameter (mm).</summary>
        internal static string Diameter => ResourceManager.GetString("Diameter", resourceCulture);

        /// <summary>Looks up a localized string similar to Film thickness (µm).</summary>
        internal static string FilmThickness => ResourceManager.GetString("FilmThickness", resourceCulture);

        /// <summary>Looks up a localized string similar to Length (m).</summary>
        internal static string Length => ResourceManager.GetString("Length", resourceCulture);

        /// <summary>Looks up a localized string similar to Validate column configuration.</summary>
        internal static string ValidateColumnConfiguration => ResourceManager.GetString("ValidateColumnConfiguration", resourceCulture);
    }
}
