using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.DDK.V2.Vici.UEA.Editor.Properties;

namespace Mivotor.DDK.V2.Chromeleon.Driver.Vici.UEA.Editor
{
    [DriverID ("ViciUea")]
    public class PlugIn : IInitEditorPlugIn
    {
        #region IInitEditorPlugIn Members

        /// <summary>
        /// Registers a single page instance in both the wizard and the editor view, so both places
        /// share one PageControl.
        /// </summary>
        public void Initialize(IEditorPlugIn plugIn)
        {
            // The device model is registered under the plug-in's root symbol.
            IDeviceModel deviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.Sampler);

            // Create a user control for your plug-in
            PageControl pageControl = new PageControl(plugIn);

            // Create a page for your plug-in
            IPage page = deviceModel.CreatePage(pageControl, Resources.ViciUEASettings, plugIn.Symbol);

            // Add your page to the wizard
            deviceModel.WizardPages.Add(page, WizardPageOrder.Generic);

            // Add your page to the editor
            deviceModel.EditorDeviceViews.Add(EditorViewOrder.Default).Pages.Add(page);
        }
        #endregion
    }
}
