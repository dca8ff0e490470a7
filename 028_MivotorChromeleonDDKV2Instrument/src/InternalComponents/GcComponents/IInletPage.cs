namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for inlet page.
    /// </summary>
    public interface IInletPage : IGcPage
    {
        #region Methods

        /// <summary>
        /// Add connected column with a column page.
        /// </summary>
        void AddConnectedColumn(IGcPage columnPage);

        #endregion

        #region Properties

        /// <summary>
        /// Gets column pages.
        /// </summary>
        IList<IGcPage> ConnectedColumns { get; }

        /// <summary>
        /// Gets a value indicating whether EPC installed.
        /// </summary>
        bool IsEpcInstalled { get; }

        /// <summary>
        /// Gets a value indicating whether HasGradiantSupport.
        /// </summary>
        bool HasGradientSupport { get; }
        #endregion
    }
}
