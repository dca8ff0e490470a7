/*
 * Builds the instrument method editor pages for the TCC-100 driver and registers the device with
 * the chromatography system. Initialize creates a device model for the driver's symbol and always
 * adds a general page. It adds column and valve switching pages only when the symbol tree has the
 * matching children, which the two ISymbol extension methods below look up. Registration with the
 * injector and data acquisition subsystems runs last.
 */
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.TCC100.EditorPlugIn;

namespace Mivotor.DDK.V2.TCC100.EditorPlugIn
{
    /// <summary>
    /// Implements the plugin interface.
    /// </summary>
    [DriverID(ModelNo.TCC_100)]
    public class PlugIn : IInitEditorPlugIn
    {

        #region IPlugIn Members

        /// <summary>
        /// Contributes pages to the editor tree. 
        /// </summary>
        public void Initialize(IEditorPlugIn plugIn)
        {
            // All pages below are created through this device model, so it must exist before any
            // page is built.
            IDeviceModel oDeviceModel =
                plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.ColumnCompartment);

            IEditorDeviceView generalView =
                oDeviceModel.EditorDeviceViews.Add(EditorViewOrder.Method);

            // General page
            GeneralPage generalPage = new GeneralPage();
            IPage page1 = oDeviceModel.CreatePage(generalPage, Properties.Resources.GeneralPageCaption, plugIn.Symbol);
            generalView.Pages.Add(page1);
            // The general page is both a method view page and a wizard page.
            oDeviceModel.WizardPages.Add(page1, WizardPageOrder.General);

            bool hasMsv = plugIn.Symbol.HasMsv();
            bool hasColumnId = plugIn.Symbol.HasColumnId();
            // Both flags are computed before this test, so the single | gives the same result as
            // ||. The column page appears if either feature exists and is told through its
            // constructor whether a column id exists.
            if (hasColumnId | hasMsv)
            {
                // Column Page
                ColumnPage columnPage = new ColumnPage(hasColumnId);
                IPage columnPageModel = oDeviceModel.CreatePage(columnPage, Properties.Resources.ColumnPageCaption, plugIn.Symbol);
                generalView.Pages.Add(columnPageModel);
                oDeviceModel.WizardPages.Add(columnPageModel, WizardPageOrder.General);
            }

            // The valve switching page goes into the method view only and is not added to the
            // wizard pages.
            if (hasMsv)
            {
                // Valve Switching page
                ValveSwitchingPage valvePage = new ValveSwitchingPage();
                IPage page2 = oDeviceModel.CreatePage(valvePage, Properties.Resources.ValveSwitchingPageCaption, plugIn.Symbol);
                generalView.Pages.Add(page2);
            }

            // The device is registered as ready-for-inject and its channels are added with audit
            // level ElectronicSignature.
            RegisterChromatographyComponents(plugIn);
        }

        private void RegisterChromatographyComponents(IEditorPlugIn plugIn)
        {
            plugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add(plugIn.Symbol);
            // Register the channels provided by this device.
            plugIn.System.DataAcquisition.Channels.AddChannelsOfDevice(plugIn.Symbol, AuditLevel.ElectronicSignature);
        }
        #endregion

    }

    /// <summary>
    /// Some extension methods for ISymbol
    /// </summary>
    public static class ExtensionMethodsForISymbol
    {
        /// <summary>
        /// Checks for existence of a column id
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static bool HasColumnId(this ISymbol symbol)
        {
            if (symbol == null) throw new System.NullReferenceException();
            // Searches device children rather than the symbol itself: if one device child has a
            // SystemPressure child, FirstOrDefault returns it and the result is true; if none has
            // one, it returns null and the result is false.
            return null != System.Linq.Enumerable.FirstOrDefault(symbol.ChildrenOfType(SymbolType.Device), device => device.Child(SymbolName.SystemPressure) != null);
        }

        /// <summary>
        /// Checks for existence of a valve position
        /// </summary>
        /// <param name="symbol"></param>
        /// <returns></returns>
        public static bool HasMsv(this ISymbol symbol)
        {
            if (symbol == null) throw new System.NullReferenceException();
            // Looks only at a direct MsvPosition child of the given symbol.
            return symbol.Child(SymbolName.MsvPosition) != null;
        }
    }
}
