/*
 * Registers the inverse-gradient editor for its driver: it fetches the shared IInverseGradient
 * model from the plug-in data, creates a device model, and adds one DualGradientPage built on that
 * model both as the last wizard page and as the only page of a new editor view.
 */
namespace Brimerel.DDK.V2.InverseGradient.EditorPlugIn
{
    using Mivotor.Chromeleon.DDK.V2.Driver;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;

    using Brimerel.DDK.V2.InverseGradient.EditorPlugIn.Properties;

    [DriverID("Brimerel.SystemSolution.InverseGradient")]
    public class PlugIn : IInitEditorPlugIn
    {
        public void Initialize(IEditorPlugIn plugIn)
        {
            var editorContext = plugIn as IEditorPlugInExtensions;
            var plugInData = editorContext.PlugInData;
            // The model is looked up under the known inverse-gradient key and passed to the page,
            // which reads it during its own Initialize.
            this.m_InverseGradientModel =
                editorContext.PlugInData.TryGetObject<IInverseGradient>(plugInData.KnownKeys.InverseGradient);

            this.m_DeviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.InverseGradientWorkflow);
            this.m_DeviceModel.DeviceName = Resources.DeviceViewName;

            // The device type is set only for a new method, not when an existing one is edited.
            if (this.m_DeviceModel.Component.EditMethod.Mode == EditMode.New)
            {
                this.m_DeviceModel.DeviceType = Resources.DualGradientPageCaption;
            }

            var stepPageControl = new DualGradientPage(this.m_InverseGradientModel);
            var stepPage = this.m_DeviceModel.CreatePage(
                stepPageControl,
                Resources.DualGradientPageCaption, plugIn.Symbol);
            stepPage.Description = Resources.DualGradientPageDescription;

            // The same page object serves both the wizard and the editor view, each added at the
            // end.
            this.m_DeviceModel.WizardPages.Add(stepPage, WizardPageOrder.Last);
            this.m_DeviceModel.EditorDeviceViews.Add(EditorViewOrder.Last).Pages.Add(stepPage);
        }

        private IDeviceModel m_DeviceModel;
        private IInverseGradient m_InverseGradientModel;
    }
}
