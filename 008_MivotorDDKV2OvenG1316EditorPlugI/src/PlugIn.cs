/*
 * Registers the editor plug-in for driver "G1316": it marks the device symbol as ready for
 * injection, adds a column-compartment device model, and builds one options page that is shown
 * both as a centered wizard page and in a centered editor view.
 */
using Mivotor.Chromeleon.DDK.V2.Driver;

using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

using DriverIDAttribute = Mivotor.Chromeleon.DDK.V2.Driver.DriverIDAttribute;

namespace Mivotor.DDK.V2.OvenG1316.EditorPlugIn
{
  [DriverID("G1316")]
  public class PlugIn : IInitEditorPlugIn
  {
    public void Initialize( IEditorPlugIn plugIn )
    {
      RegisterSystemComponents(plugIn);

      IDeviceModel deviceModel = plugIn.DeviceModels.Add( plugIn.Symbol, DeviceIcon.ColumnCompartment );

      // The same page instance is reused in both places below.
      IPage optionsPage    = deviceModel.CreatePage( new OptionsPage(), Mivotor.DDK.V2.OvenG1316.EditorPlugIn.Properties.Resources.PageCaptionOptions, plugIn.Symbol );
      
      deviceModel.WizardPages.Add( optionsPage, WizardPageOrder.Center );
      deviceModel.EditorDeviceViews.Add( EditorViewOrder.Center ).Pages.Add( optionsPage );
    }

    private void RegisterSystemComponents(IEditorPlugIn plugIn)
    {
      plugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add( plugIn.Symbol );
    }
  }
}
