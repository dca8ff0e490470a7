// Strongly typed string resources of the TRACE 1300 editor pages (written: the part's designer file was missing).
namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties
{
    internal class InletLabels
    {
        static global::System.Resources.ResourceManager resourceMan;
        static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.InletLabels", typeof(InletLabels).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        /// <summary>Looks up a localized string similar to Calculated flow.</summary>
        internal static string CalculatedFlow => ResourceManager.GetString("CalculatedFlow", resourceCulture);

        /// <summary>Looks up a localized string similar to Calculated flow (information only).</summary>
        internal static string CalculatedFlowInfoOnly => ResourceManager.GetString("CalculatedFlowInfoOnly", resourceCulture);

        /// <summary>Looks up a localized string similar to Calculated pressure.</summary>
        internal static string CalculatedPressure => ResourceManager.GetString("CalculatedPressure", resourceCulture);

        /// <summary>Looks up a localized string similar to Calculated pressure (information only).</summary>
        internal static string CalculatedPressureInfoOnly => ResourceManager.GetString("CalculatedPressureInfoOnly", resourceCulture);

        /// <summary>Looks up a localized string similar to Phase Program Plot....</summary>
        internal static string DisplayPhaseProgramPlot => ResourceManager.GetString("DisplayPhaseProgramPlot", resourceCulture);

        /// <summary>Looks up a localized string similar to Shows the PTV phase program as a plot..</summary>
        internal static string DisplayPhaseProgramPlotTooltip => ResourceManager.GetString("DisplayPhaseProgramPlotTooltip", resourceCulture);

        /// <summary>Looks up a localized string similar to Flow.</summary>
        internal static string PtvFlow => ResourceManager.GetString("PtvFlow", resourceCulture);

        /// <summary>Looks up a localized string similar to Pressure.</summary>
        internal static string PtvPressure => ResourceManager.GetString("PtvPressure", resourceCulture);

        /// <summary>Looks up a localized string similar to Ramp (°C/s).</summary>
        internal static string PtvRamp => ResourceManager.GetString("PtvRamp", resourceCulture);

        /// <summary>Looks up a localized string similar to Temperature.</summary>
        internal static string PtvTemperature => ResourceManager.GetString("PtvTemperature", resourceCulture);

        /// <summary>Looks up a localized string similar to Time (min).</summary>
        internal static string PtvTime => ResourceManager.GetString("PtvTime", resourceCulture);

        /// <summary>Looks up a localized string similar to Retention Time Alignment....</summary>
        internal static string RetentionTimeAlignmentTool => ResourceManager.GetString("RetentionTimeAlignmentTool", resourceCulture);

        /// <summary>Looks up a localized string similar to Column Flow Calculator....</summary>
        internal static string ShowColumnFlowCalculator => ResourceManager.GetString("ShowColumnFlowCalculator", resourceCulture);

        /// <summary>Looks up a localized string similar to Large Volume Splitless Assistant....</summary>
        internal static string ShowLargeVolumeSplitlessAssistant => ResourceManager.GetString("ShowLargeVolumeSplitlessAssistant", resourceCulture);

        /// <summary>Looks up a localized string similar to Shows the retention time alignment tool..</summary>
        internal static string ShowTheRetentionTimeAlignmentTool => ResourceManager.GetString("ShowTheRetentionTimeAlignmentTool", resourceCulture);

        /// <summary>Looks up a localized string similar to Vapour Volume Calculator....</summary>
        internal static string ShowVapourVolumeCalculator => ResourceManager.GetString("ShowVapourVolumeCalculator", resourceCulture);

        /// <summary>Looks up a localized string similar to Shows the column flow calculator..</summary>
        internal static string ShowsTheColumnFlowCalculator => ResourceManager.GetString("ShowsTheColumnFlowCalculator", resourceCulture);

        /// <summary>Looks up a localized string similar to Starts the large volume splitless assistant..</summary>
        internal static string ShowsTheLargeVolumeSplitlessAssistant => ResourceManager.GetString("ShowsTheLargeVolumeSplitlessAssistant", resourceCulture);

        /// <summary>Looks up a localized string similar to Shows the vapour volume calculator..</summary>
        internal static string ShowsTheVapourVolumeCalculator => ResourceManager.GetString("ShowsTheVapourVolumeCalculator", resourceCulture);

        /// <summary>Looks up a localized string similar to Temperature control.</summary>
        internal static string TempCtrl => ResourceManager.GetString("TempCtrl", resourceCulture);

        /// <summary>Looks up a localized string similar to Temperature.</summary>
        internal static string TemperatureNominal => ResourceManager.GetString("TemperatureNominal", resourceCulture);

        /// <summary>Looks up a localized string similar to Utilities.</summary>
        internal static string Utilities => ResourceManager.GetString("Utilities", resourceCulture);
    }
}
