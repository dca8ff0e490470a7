/*
 * Sets up the instrument method editor for one pump symbol and the devices tied to it. Initialize
 * first adds the pump pages and copies pump channels into data acquisition. It then adds device
 * models in a fixed order: column compartment, power supply, suppressor, eluent generator and
 * CRTC. Attached devices are found by XPath queries over the symbol table that match a ModelNo
 * value and a PumpDeviceName equal to the plug-in symbol's name. The power supply and suppressor
 * models are only added when their query finds symbols, while the column compartment and eluent
 * generator models are added every time. Each matched eluent generator also gets a description
 * registered in the pump subsystem through CreateEluentGeneratorDescription.
 */
using System;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.DDK.V2.CommonPages;
using Mivotor.DDK.V2.CommonPages.TemperaturesPage;
using Mivotor.DDK.V2.ICS4500.EditorPlugIn.Properties;
using Mivotor.DDK.V2.CommonPages.SuppressorPage;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using System.Linq;
using Mivotor.DDK.V2.CommonPages.EGPage;
using Brimerel.IC.InstrumentMethod;

namespace Mivotor.DDK.V2.ICS4500.EditorPlugIn
{
    /// <summary>
    /// Ties this initializer to the driver with ID Integrion.
    /// </summary>
    [DriverID("Integrion")]
    public class PlugIn :IInitEditorPlugIn
    {
        /// <summary>
        /// XPath templates: {0} is replaced with the plug-in symbol's name, so a device is matched
        /// only if its PumpDeviceName property names this pump.
        /// </summary>
        static private readonly string m_SuppressorsXPath = "//Device[Property[@Name='ModelNo' and @Value='Integrion-SRS'] and Property[@Name='PumpDeviceName' and @Value='{0}']]";
        /// <summary>
        /// Child symbol names handed to SuppressorOptionsPage; which of the two is passed depends
        /// on each suppressor's PowerMode.
        /// </summary>
        static private readonly string m_CurrentSymbolName = "CurrentSet";
        static private readonly string m_VoltageSymbolName = "VoltageSet";
        static private readonly string m_PowerModeSymbolName = "PowerMode";
        static private readonly string m_EluentGeneratorXPath = "//Device[Property[@Name='ModelNo' and @Value='Integrion-EG'] and Property[@Name='PumpDeviceName' and @Value='{0}']]";
        static private readonly string m_PowerSuppliesXPath = "//Device[Property[@Name='ModelNo' and @Value='Integrion-PS'] and Property[@Name='PumpDeviceName' and @Value='{0}']]";
	
        public void Initialize(IEditorPlugIn plugIn)
        {
           	PumpHelper.AddPumpPages(plugIn, true);

            // The parent is used only for the CRTC lookup at the end, but it is checked here so a
            // missing parent fails before any device model is added.
            ISymbol systemSymbol = plugIn.Symbol.Parent;

            if (systemSymbol == null)
            {
                throw new InvalidOperationException("plugIn.Symbol.Parent is Null");
            }

            foreach(IDevice device in PumpHelper.GetPumpDevicesFromSymbolTable(plugIn))
            {
                foreach (ISymbol channel in device.ChildrenOfType(SymbolType.Channel))
                {
                    // Channels are matched by name, so only the first channel with a given name is
                    // added, whichever device it comes from.
                    if (!plugIn.System.DataAcquisition.Channels.Any(x => x.ChannelDescription.Name == channel.Name))
                    {
                        plugIn.System.DataAcquisition.Channels.Add(channel);
                    }
                }
            }

            //Column compartment
            IDeviceModel columnCompartment = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.column_compartment);
            //Display a different text in compartment editor tree
            string model = string.Format("{0}: {1}", Resources.DeviceDisplayType, columnCompartment.DeviceName);
            // DeviceName is overwritten only after model was built from it, so the type text keeps
            // the original device name while DeviceName shows the display name.
            columnCompartment.DeviceName = Resources.DeviceDisplayName;
            columnCompartment.DeviceType = model;
            // One page instance is shared by the device view and the wizard.
            IPage tempProfilePage = columnCompartment.CreatePage(new TemperaturesPage(), Resources.TemperatureDisplayName, plugIn.Symbol);
            IEditorDeviceView deviceView = columnCompartment.EditorDeviceViews.Add(EditorViewOrder.ColumnCompartment);
            deviceView.Pages.Add(tempProfilePage);
            columnCompartment.WizardPages.Add(tempProfilePage, WizardPageOrder.ColumnCompartment);

            string strPowerSuppliesXPath = string.Format(m_PowerSuppliesXPath, plugIn.Symbol.Name);
            var powerSupplySymbols = plugIn.Symbol.SelectSymbols(strPowerSuppliesXPath);
            if (powerSupplySymbols.Count > 0)
            {
                IDeviceModel powerSuppliesDevice = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.auxiliary_power_supply);
                // Only the first matched power supply's parent is given to the page; further
                // matches add nothing beyond making the count nonzero.
                IPage powerSupplyPage = powerSuppliesDevice.CreatePage(new PowerSupplyPage(), Resources.PowerSupplyName, powerSupplySymbols[0].Parent);
                powerSupplyPage.Description = Resources.PowerSupplyName;

                //Display a different text in compartment editor tree
                model = string.Format("{0}: {1}", Resources.DeviceDisplayType, powerSuppliesDevice.DeviceName);
                powerSuppliesDevice.DeviceType = model;
                powerSuppliesDevice.DeviceName = Resources.PowerSupplyName;
                IEditorDeviceView powerSupplyView = powerSuppliesDevice.EditorDeviceViews.Add(EditorViewOrder.ColumnCompartment);
                powerSupplyView.Pages.Add(powerSupplyPage);
                powerSuppliesDevice.WizardPages.Add(powerSupplyPage, WizardPageOrder.ColumnCompartment);
            }

            // get the suppresion options

            string strSuppressorsXPath = string.Format(m_SuppressorsXPath, plugIn.Symbol.Name);
            var suppressorSymbols = plugIn.Symbol.SelectSymbols(strSuppressorsXPath);
            if (suppressorSymbols.Count > 0)
            {
                // One device model and one view serve all matched suppressors; each suppressor
                // adds its own pages to them.
                IDeviceModel deviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.suppressor);

                //Display a different text in the PAE
                model = string.Format("{0}: {1}", Resources.DeviceDisplayType, deviceModel.DeviceName);
                deviceModel.DeviceName = Resources.SuppressorDeviceDsiplayName;
                deviceModel.DeviceType = model;
                IEditorDeviceView editorDeviceView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Suppressor);

                foreach (ISymbol suppressorSymbol in suppressorSymbols)
                {
                    // A PowerMode value of 0 is read as current mode, and the options page is then
                    // given the VoltageSet symbol name; any other value (or no PowerMode) passes CurrentSet.
                    bool isCurrentMode = ((suppressorSymbol.Child(m_PowerModeSymbolName) as INumericProperty)?.Value == 0);

                    // The power mode page is created only when PowerMode exists and is writeable.
                    // It starts from the property's online value and goes only into the wizard,
                    // not into the device view.
                    INumericProperty powerModeSymbol = suppressorSymbol.Child(m_PowerModeSymbolName) as INumericProperty;
                    
                    if (powerModeSymbol != null && powerModeSymbol.Writeable)
                    {
                        var powerModePage = deviceModel.CreatePage(new PowerModePage(powerModeSymbol.OnlineValue, true, false), Resources.SuppressorPageName, suppressorSymbol);
                        deviceModel.WizardPages.Add(powerModePage, WizardPageOrder.Suppressor);
                    }

                    // Every suppressor gets an options page, placed in both the device view and
                    // the wizard. For example, PowerMode 0 passes VoltageSet, while PowerMode 1 or
                    // a missing PowerMode passes CurrentSet.
                    var page = deviceModel.CreatePage(new SuppressorOptionsPage(string.Empty, isCurrentMode ? m_VoltageSymbolName : m_CurrentSymbolName, true), Resources.SuppressorPageName, suppressorSymbol);
                    editorDeviceView.Pages.Add(page);
                    deviceModel.WizardPages.Add(page, WizardPageOrder.Suppressor);
                }
            }

            //Concetration/Gradient pages

            string strEgXPath = string.Format(m_EluentGeneratorXPath, plugIn.Symbol.Name);
            var egSymbols = plugIn.Symbol.SelectSymbols(strEgXPath);

            // This model is added even when no eluent generator matches; it then has its name and
            // type set but no view or pages.
            IDeviceModel egDeviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.eluent_generator);

            //Display a different text in the PAE
            model = string.Format("{0}: {1}", egDeviceModel.DeviceType, egDeviceModel.DeviceName);
            egDeviceModel.DeviceName = Resources.EGDeviceDsiplayName;
            egDeviceModel.DeviceType = model;

            if (egSymbols.Count > 0)
            {
                IEditorDeviceView editorDeviceView = egDeviceModel.EditorDeviceViews.Add(EditorViewOrder.EluentGenerator);

                foreach (ISymbol egSymbol in egSymbols)
                {
                    // Matches that are not IDevice are skipped silently.
                    IDevice device = egSymbol as IDevice;
                    if (device != null)
                    {
                        // The description is added to the pump subsystem before the pages that use
                        // it are built.
                        IEluentGeneratorDescription description = CreateEluentGeneratorDescription(plugIn, device);

                        ConcentrationGradientPage concentrationGradientPage = new ConcentrationGradientPage(description);

                        IPage concentrationGradientEditorPage = egDeviceModel.CreatePage(concentrationGradientPage, string.Format("{0} {1}", device.Name, Resources.ConcentrationGradient), device);

                        // The wizard page wraps both the editor page and its content object, so
                        // both must exist before this line.
                        EgcPage egcWizardPage = new EgcPage(concentrationGradientEditorPage, concentrationGradientPage, null, description);

                        IPage egcPage = egDeviceModel.CreatePage(egcWizardPage, string.Format("{0} {1}", device.Name, Resources.DeviceDisplayName), device);

                        editorDeviceView.Pages.Add(egcPage);
                        // In both the wizard and the device view, the EGC page comes before the
                        // concentration gradient page.
                        egDeviceModel.WizardPages.Add(egcPage, WizardPageOrder.EluentGenerator);

                        egDeviceModel.WizardPages.Add(concentrationGradientEditorPage, WizardPageOrder.EluentGenerator);
                        editorDeviceView.Pages.Add(concentrationGradientEditorPage);
                    }
                }
            }

            //CRTC page
            var crtcInstrumentSymbols = Util.GetDevicesByModelNo(systemSymbol, "Integrion-CRTC");

            if (crtcInstrumentSymbols.Count > 0)
            {
                // A second device model is added here; reusing the variable leaves the earlier
                // eluent generator model registered but no longer referenced in this method.
                egDeviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.eluent_generator);

                //Display a different text in the PAE
                model = string.Format("{0}: {1}", egDeviceModel.DeviceType, egDeviceModel.DeviceName);
                egDeviceModel.DeviceName = Resources.CRTCDeviceDsiplayName;
                egDeviceModel.DeviceType = model;

                // All CRTC symbols are passed to a single page, which is attached to the first of
                // them.
                IPage egCrtcPage = egDeviceModel.CreatePage(new CRTCPage.CRTCPage(crtcInstrumentSymbols), Resources.CRTCPageName, crtcInstrumentSymbols[0]);
                egCrtcPage.Description = Resources.CRTCPageName;
                egDeviceModel.EditorDeviceViews.Add(EditorViewOrder.EluentGenerator).Pages.Add(egCrtcPage);
                egDeviceModel.WizardPages.Add(egCrtcPage, WizardPageOrder.EluentGenerator);
            }
        }

        /// <summary>
        /// Builds a curve property from the device's Curve child, then a gradient property from its
        /// Concentration child and that curve. From these it creates the description and appends it
        /// to the pump subsystem's EluentGenerators. Each call appends one entry, so calling it
        /// twice for the same device registers that device twice.
        /// </summary>
        private static IEluentGeneratorDescription CreateEluentGeneratorDescription(IEditorPlugIn plugIn, IDevice egSymbol)
        {
            IPumpSubsystem pumpSubsystem = plugIn.System.PumpSubsystem;

            // If Curve is missing or not numeric, the cast yields null, and that null is passed on
            // to CreateCurveProperty.
            INumericProperty curveSymbol = egSymbol.Child("Curve") as INumericProperty;
            ICurveProperty curve = pumpSubsystem.CreateCurveProperty(curveSymbol);

            IGradientProperty gradient = pumpSubsystem.CreateGradientProperty(egSymbol.Child("Concentration") as INumericProperty, curve);
            IEluentGeneratorDescription description = pumpSubsystem.CreateEluentGeneratorDescription(egSymbol, gradient);
            pumpSubsystem.EluentGenerators.Add(description);
            return description;
        }
    }
}
