using System;
using System.Linq;

using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.DDK.V2.SamplerG1367.EditorPlugIn.Properties;


namespace Mivotor.DDK.V2.SamplerG1367.EditorPlugIn {
    /// <summary>
    /// This class represents the plug-in scope.
    /// This example contains a minimal definition of the sampler page, exposing the 
    /// primary method parameters, but not more advanced sampling 
    /// subelements.
    /// </summary>
    [DriverID("G1367")]
    public class PlugIn : IInitEditorPlugIn {
        #region Private Fields

        // Position of the options page in the wizard
        private const WizardPageOrder OptionsPageWizardOrder = (WizardPageOrder)784;

        // Position of the device view in the editor
        private const EditorViewOrder DeviceViewOrder = (EditorViewOrder)768;

        /// <summary>
        /// Both are assigned in Initialize before UpdateEnablePlugIn first runs, and that method
        /// reads both.
        /// </summary>
        private IDeviceModel m_DeviceModel;
        private IPage m_OptionsPage;
        #endregion
        #region Internal Properties

        /// <summary>
        /// Set by RegisterSystemComponents, the first step of Initialize. Its Selected flag drives
        /// both the component's Enabled state and the page's visibility.
        /// </summary>
        internal IInjectorDevice InjectorDevice {
            get;
            private set;
        }
        #endregion
        #region IInitEditorPlugIn Members

        /// <summary>
        /// Initializes the plug-in for the component.
        /// </summary>
        /// <param name="plugIn">The plugIn object used for the initialization.</param>
        public void Initialize(IEditorPlugIn plugIn) {

            // Register system components
            RegisterSystemComponents(plugIn);

            // Create an device model
            m_DeviceModel =
            plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.Sampler);

            // Create and add the pages
            m_OptionsPage = m_DeviceModel.CreatePage(
                new OptionsPage(),
                Resources.PageCaptionOptions,
                plugIn.Symbol);

            // Add the required pages
            m_DeviceModel.WizardPages.Add(
                m_OptionsPage,
                OptionsPageWizardOrder);

            // Create the view
            var view = m_DeviceModel.EditorDeviceViews.Add(
                DeviceViewOrder);

            // Add the pages to the view
            view.Pages.Add(m_OptionsPage);

            // Be informed about changes of the injector selection.
            plugIn.System.InjectorSubsystem.InjectorDevices.InjectorSelectionChanged += InjectorDevices_InjectorSelectionChanged;
            // Applies the current selection once, because the event only reports later changes.
            // This call must stay after the device model and page are created.
            UpdateEnablePlugIn();
        }

        /// <summary>
        /// Registers global system components which are independent from the device model.
        /// </summary>
        /// <param name="plugIn">The plugIn object used for the initialization.</param>
        private void RegisterSystemComponents(IEditorPlugIn plugIn) {

            // The symbol is registered both as an injector and as a ready-for-inject device.
            // InjectorDevice keeps the handle used for the selection checks.
            InjectorDevice = plugIn.System.InjectorSubsystem.InjectorDevices.Add(plugIn.Symbol);
            plugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add(plugIn.Symbol);
        }

        #endregion

        #region Injector Selection

        private void InjectorDevices_InjectorSelectionChanged(object sender, EventArgs e) {
            UpdateEnablePlugIn();
        }

        /// <summary>
        /// Enables the component and shows the page only if the injector is selected.
        /// </summary>
        private void UpdateEnablePlugIn() {
            // Enabled and Visible take the same flag, so a deselected sampler is both disabled and
            // hidden.
            m_DeviceModel.Component.Enabled = InjectorDevice.Selected;
            m_OptionsPage.Visible = InjectorDevice.Selected;
        }

        #endregion
    }
}
