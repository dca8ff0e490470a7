// Strongly typed string resources of the TRACE 1300 editor pages (written: the part's designer file was missing).
namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties
{
    internal class DetectorLabels
    {
        static global::System.Resources.ResourceManager resourceMan;
        static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.DetectorLabels", typeof(DetectorLabels).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        /// <summary>Looks up a localized string similar to ECD Default Values.</summary>
        internal static string ECDDefaultValueButton => ResourceManager.GetString("ECDDefaultValueButton", resourceCulture);

        /// <summary>Looks up a localized string similar to Sets the ECD values to their defaults..</summary>
        internal static string ECDDefaultValueTooltip => ResourceManager.GetString("ECDDefaultValueTooltip", resourceCulture);

        /// <summary>Looks up a localized string similar to Autozero.</summary>
        internal static string TimedAutozero => ResourceManager.GetString("TimedAutozero", resourceCulture);

        /// <summary>Looks up a localized string similar to Bead Current.</summary>
        internal static string TimedBeadCurrent => ResourceManager.GetString("TimedBeadCurrent", resourceCulture);

        /// <summary>Looks up a localized string similar to Flame.</summary>
        internal static string TimedFlame => ResourceManager.GetString("TimedFlame", resourceCulture);

        /// <summary>Looks up a localized string similar to Polarity.</summary>
        internal static string TimedPolarity => ResourceManager.GetString("TimedPolarity", resourceCulture);

        /// <summary>Looks up a localized string similar to Pulse Generator.</summary>
        internal static string TimedPulseGen => ResourceManager.GetString("TimedPulseGen", resourceCulture);
    }
}
