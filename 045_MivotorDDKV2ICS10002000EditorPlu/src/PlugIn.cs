/*
 * Editor plug-in for several ion chromatography driver IDs that builds the method editor's devices
 * and pages from the instrument symbol. Initialize first registers the symbol as a detector with
 * its data-file channels. It then adds pump pages, the detector device with an optional auxiliary
 * power supply, the suppressor device and, when present, eluent generator devices. The detector
 * placement from the first step is passed to the ECD page, and the detector device model from the
 * detector step receives the suppressor's wizard page, so the call order matters. m_DeviceType is
 * reused as a scratch field while each device is named.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Mivotor.DDK.V2.ICS1000_2000.EditorPlugIn.Properties;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.DDK.V2.CommonPages;
using Mivotor.DDK.V2.CommonPages.Channels;
using Mivotor.DDK.V2.CommonPages.EGPage;

namespace Mivotor.DDK.V2.ICS1000_2000.EditorPlugIn
{
    [DriverID("ICS-1000")]
    [DriverID("ICS-1100")]
    [DriverID("ICS-1500")]
    [DriverID("ICS-1600")]
    [DriverID("ICS-2000")]
    [DriverID("ICS-2100")]
    [DriverID("Aquion")]
    public class PlugIn : IInitEditorPlugIn
    {
        #region IInitEditorPlugIn Members

        public void Initialize(IEditorPlugIn plugIn)
        {
            RegisterSystemComponents(plugIn);
            PumpHelper.AddPumpPages(plugIn, true);
            IDeviceModel ecdDetector = InitializeDetectorDevice(plugIn);
            InitializeSuppressorDevice(plugIn, ecdDetector);
            InitializeEgDevice(plugIn);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Adds the plug-in symbol to data acquisition as a detector and registers each child of
        /// type DataFile as one of its channels. The result is kept in m_DetectorPlacement for the
        /// ECD pages.
        /// </summary>
        private void RegisterSystemComponents(IEditorPlugIn plugIn)
        {
            m_DetectorPlacement = plugIn.System.DataAcquisition.Detectors.Add(plugIn.Symbol, true);

            foreach (ISymbol fileSymbol in plugIn.Symbol.ChildrenOfType(SymbolType.DataFile))
            {
                m_DetectorPlacement.Channels.Add(fileSymbol);
            }
        }

        /// <summary>
        /// Creates the auxiliary power supply device only when the symbol has an AuxPowerSupply
        /// child. It then always creates the detector device and picks its page: ECD_1Page when a
        /// ColumnTemperature child exists, otherwise ECD_1noColumnPage. Returns the detector device
        /// model.
        /// </summary>
        private IDeviceModel InitializeDetectorDevice(IEditorPlugIn plugIn)
        {
            #region Auxiliary Power Supply

            if (plugIn.Symbol.Children["AuxPowerSupply"] != null)
            {
                IDeviceModel auxiliaryDevice = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.auxiliary_power_supply);
                // The shown device type becomes "<original type>: <original name>" before the name
                // is replaced by the display name; for type X and name Y it reads "X: Y".
                m_DeviceType = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", auxiliaryDevice.DeviceType, auxiliaryDevice.DeviceName);
                auxiliaryDevice.DeviceName = Resources.PowerSupplyDsiplayName;
                auxiliaryDevice.DeviceType = m_DeviceType;

                AuxiliaryPage auxiliaryPage = new AuxiliaryPage();
                IPage auxiliaryCreatedPage = auxiliaryDevice.CreatePage(auxiliaryPage, Resources.PageNameAuxiliary, plugIn.Symbol);

                // The page is registered in the wizard and editor only when CreatePage returns
                // one.
                if (auxiliaryCreatedPage != null)
                {
                    auxiliaryDevice.WizardPages.Add(auxiliaryCreatedPage, WizardPageOrder.Auxiliary);
                    IEditorDeviceView editorDeviceView = auxiliaryDevice.EditorDeviceViews.Add(EditorViewOrder.ECDConductivity);
                    editorDeviceView.Pages.Add(auxiliaryCreatedPage);
                }
            }
            #endregion

            #region Cell/Column/Lamp

            IDeviceModel ecdDetector = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.ion_detector);
            m_DeviceType = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", ecdDetector.DeviceType, ecdDetector.DeviceName);
            ecdDetector.DeviceName = Resources.ICSDeviceDsiplayName;
            ecdDetector.DeviceType = m_DeviceType;

            // The page variant depends on this child, since ECD_1Page binds controls to
            // ColumnTemperature.Nominal.
            if (plugIn.Symbol.Children[TemperatureSymbolName] != null)
            {
                ECD_1Page ecdPage = new ECD_1Page(m_DetectorPlacement);
                IPage ecdCreatedPage = ecdDetector.CreatePage(ecdPage, Resources.PageNameECD, plugIn.Symbol);
                if (ecdCreatedPage != null)
                {
                    IEditorDeviceView editorDeviceView = ecdDetector.EditorDeviceViews.Add(EditorViewOrder.ECDLamp);
                    editorDeviceView.Pages.Add(ecdCreatedPage);
                    ecdDetector.WizardPages.Add(ecdCreatedPage, WizardPageOrder.ECDLamp);
                }
            }
            else
            {
                ECD_1noColumnPage ecdNoColumnPage = new ECD_1noColumnPage(m_DetectorPlacement);
                IPage ecdNoColumnCreatedPage = ecdDetector.CreatePage(ecdNoColumnPage, Resources.PageNameECD, plugIn.Symbol);
                if (ecdNoColumnCreatedPage != null)
                {
                    IEditorDeviceView editorDeviceView = ecdDetector.EditorDeviceViews.Add(EditorViewOrder.ECDLamp);
                    editorDeviceView.Pages.Add(ecdNoColumnCreatedPage);
                    ecdDetector.WizardPages.Add(ecdNoColumnCreatedPage, WizardPageOrder.ECDLamp);
                }
            }

            #endregion

            return ecdDetector;
        }

        /// <summary>
        /// Creates the suppressor device with a SuppressorOptionsPage built from the Suppressor_
        /// prefix and the Current symbol name. The page appears in the suppressor's own editor
        /// view, but its wizard entry is added to the detector device model passed in.
        /// </summary>
        private void InitializeSuppressorDevice(IEditorPlugIn plugIn, IDeviceModel ecdDetector)
        {
            IDeviceModel suppressorDevice = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.suppressor);
            m_DeviceType = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", suppressorDevice.DeviceType, suppressorDevice.DeviceName);
            suppressorDevice.DeviceName = Resources.SuppressorDeviceDsiplayName;
            suppressorDevice.DeviceType = m_DeviceType;

            IPage supressorCreatedPage = suppressorDevice.CreatePage(new CommonPages.SuppressorPage.SuppressorOptionsPage(
                SymbolPrefix,
                CurrentSymbolName,
                true),
                Resources.PageNameSuppressor,
                plugIn.Symbol);

            IEditorDeviceView editorDeviceView = suppressorDevice.EditorDeviceViews.Add(EditorViewOrder.ECDPower);
            editorDeviceView.Pages.Add(supressorCreatedPage);
            ecdDetector.WizardPages.Add(supressorCreatedPage, WizardPageOrder.ECDPower);
        }

        /// <summary>
        /// Finds each child Device that has a Concentration property; with none, no eluent
        /// generator device is created. All found generators share one device model and one editor
        /// view. Each one adds a concentration page followed by a concentration gradient page, in
        /// both the view and the wizard.
        /// </summary>
        private void InitializeEgDevice(IEditorPlugIn plugIn)
        {
            IList<ISymbol> egSymbols = plugIn.Symbol.SelectSymbols(EluentGeneratorXPath);

            if (egSymbols.Count > 0)
            {
                IDeviceModel egDevice = plugIn.DeviceModels.Add(plugIn.Symbol, Resources.eluent_generator);
                m_DeviceType = string.Format(CultureInfo.InvariantCulture, "{0}: {1}", egDevice.DeviceType, egDevice.DeviceName);
                egDevice.DeviceName = Resources.EGDeviceDsiplayName;
                egDevice.DeviceType = m_DeviceType;

                IEditorDeviceView editorDeviceView = egDevice.EditorDeviceViews.Add(
                    EditorViewOrder.ECDRinseDesalter
                );

                // Counts the generators processed; only the first (0) gives its EgcPage the
                // plug-in symbol, and later ones get null.
                int insertOrder = 0;

                foreach (IDevice egSymbol in egSymbols)
                {
                    // A null entry ends the method and keeps the pages already added for earlier
                    // generators.
                    if (egSymbol == null)
                        return;

                    IEluentGeneratorDescription egDescription = CreateEluentGeneratorDescription(plugIn, egSymbol);

                    // create the concentration gradient page
                    ConcentrationGradientPage concentrationGradientPage = new ConcentrationGradientPage(egDescription);
                    // The gradient page is created first because the EgcPage constructor takes
                    // both the page control and its created page.
                    IPage concentrationGradientCreatedPage = egDevice.CreatePage(concentrationGradientPage,
                        string.Format(CultureInfo.CurrentCulture, "{0} Concentration Gradient", egSymbol.Name),
                        egSymbol);

                    // create the current concentration page
                    EgcPage egcPage = new EgcPage(
                        concentrationGradientCreatedPage,
                        concentrationGradientPage,
                        // only write curve / current on the first page once
                        insertOrder == 0 ? plugIn.Symbol : null,
                        egDescription
                    );

                    IPage egcCreatedPage = egDevice.CreatePage(egcPage,
                        string.Format(CultureInfo.CurrentCulture, "{0} Concentration", egSymbol.Name),
                        egSymbol);

                    editorDeviceView.Pages.Add(egcCreatedPage);
                    egDevice.WizardPages.Add(egcCreatedPage, WizardPageOrder.ECDRinseDesalter);

                    // add the conc grad page
                    egDevice.WizardPages.Add(concentrationGradientCreatedPage, WizardPageOrder.ECDRinseDesalter);
                    editorDeviceView.Pages.Add(concentrationGradientCreatedPage);

                    insertOrder++;
                }
            }
        }

        /// <summary>
        /// Builds the generator's description for the pump subsystem. It makes a curve property
        /// from the Curve child, then a gradient property from the Concentration child and that
        /// curve, then the description itself. The description is added to the subsystem's
        /// EluentGenerators list before it is returned.
        /// </summary>
        private IEluentGeneratorDescription CreateEluentGeneratorDescription(IEditorPlugIn plugIn,
            IDevice egSymbol)
        {
            IPumpSubsystem pumpSubsystem = plugIn.System.PumpSubsystem;

            INumericProperty curve = egSymbol.Child("Curve") as INumericProperty;
            ICurveProperty curveProperty = pumpSubsystem.CreateCurveProperty(curve);

            IGradientProperty gradientProperty = pumpSubsystem.CreateGradientProperty(
                egSymbol.Child("Concentration") as INumericProperty,
                curveProperty
            );

            IEluentGeneratorDescription egDescription = pumpSubsystem.CreateEluentGeneratorDescription(
                egSymbol,
                gradientProperty
            );

            pumpSubsystem.EluentGenerators.Add(egDescription);

            return egDescription;
        }

        private const string SymbolPrefix = "Suppressor_";
        private const string CurrentSymbolName = "Current";
        private const string TemperatureSymbolName = "ColumnTemperature";
        /// <summary>
        /// XPath over the symbol tree: Device elements that have a Property child named
        /// Concentration.
        /// </summary>
        private const string EluentGeneratorXPath = "Device[Property[@Name='Concentration']]";


        /// <summary>
        /// Detector registration from RegisterSystemComponents, handed to the ECD page
        /// constructors.
        /// </summary>
        private IDetector m_DetectorPlacement;
        /// <summary>
        /// Scratch value for each device type string; afterwards it holds the last device's value.
        /// </summary>
        private string m_DeviceType;
        #endregion
    }
}
