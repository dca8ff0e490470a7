using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
    /// <summary>
    /// Interface for page.
    /// </summary>
    public interface IGcPage
    {
        #region Properties
        /// <summary>
        /// Gets DeviceName.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Gets GcSide.
        /// </summary>
        int? GcSide { get; }

        /// <summary>
        /// Sets ShowPageInWizard.
        /// </summary>
        bool ShowPageInWizard { set; }

        /// <summary>
        /// Sets PageEnabled.
        /// </summary>
        bool PageEnabled { set; }

        /// <summary>
        /// Get Device.
        /// </summary>
        IDevice Device { get; }
        #endregion
    }
}
