using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.CalreNix.EditorPlugIn
{
    /// <summary>
    /// Editor plug-in of the CalreNix liquid handlers: one options page on the device, the XL series
    /// page or the 215 page by the driver id.
    /// </summary>
    [DriverID(XLSeriesDriverID)]
    [DriverID(LiquidHandler215DriverID)]
    public class PlugIn : IInitEditorPlugIn
    {
        public const string XLSeriesDriverID = "CalreNix.XLSeries";
        public const string LiquidHandler215DriverID = "CalreNix.215";

        public void Initialize(IEditorPlugIn plugIn)
        {
            IDeviceModel deviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.Sampler);
            Control options = plugIn.DriverID == LiquidHandler215DriverID ? (Control)new Options215LiquidHandler() : new OptionsXLSeries();
            IPage page = deviceModel.CreatePage(options, "Options", plugIn.Symbol);
            deviceModel.WizardPages.Add(page, WizardPageOrder.Primary);
            deviceModel.EditorDeviceViews.Add(EditorViewOrder.Primary).Pages.Add(page);
        }
    }
}
