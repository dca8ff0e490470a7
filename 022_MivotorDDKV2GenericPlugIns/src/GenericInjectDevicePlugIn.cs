using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;

namespace Mivotor.DDK.V2.GenericPlugIns
{
    // PlugIn that can be used for an injector device connected to the Mivotor.Generic driver with any configuration.
    [DriverID("Mivotor.Generic.InjectDevice")]
    public class GenericInjectDevicePlugIn : IInitEditorPlugIn
    {
        /// <summary>
        /// Held in a field so the handler connecting the inject command lives as long as the
        /// plug-in.
        /// </summary>
        private InjectCommandHandler m_InjectCommandHandler;
        /// <summary>
        /// Read by GenericInjectDevicePage to show and set the selection; null until Initialize has
        /// run.
        /// </summary>
        public IInjectorDevice InjectorDevice { get; private set; }

        // Initializes the PlugIn during installation of the Mivotor.Generic driver.
        public void Initialize(IEditorPlugIn plugIn)
        {
            // Add a model to the IC Edit Method system, specify an appropriate image (picture of system component/device).
            IDeviceModel Model = plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.Sampler);

            // Add an Injector device with to the Injector devices of the IC Edit Method sytem with the same symbol as above.
            InjectorDevice = plugIn.System.InjectorSubsystem.InjectorDevices.Add(plugIn.Symbol);

            // Connect the Inject Command object of the IC/EDMI system to the injector device. 
            m_InjectCommandHandler = new InjectCommandHandler(InjectorDevice, Model.Component);

            // Add the page that shows and sets the selection of this injector.
            Model.EditorDeviceViews.Add(EditorViewOrder.Default).Pages.Add(Model.CreatePage(new GenericInjectDevicePage(), plugIn.Symbol.Name, plugIn.Symbol));
        }

    }
}
