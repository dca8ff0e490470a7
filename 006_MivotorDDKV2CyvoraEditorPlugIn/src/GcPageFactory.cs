/*
 * Builds the instrument-method editor pages for a GC's samplers, inlets, detectors, valves,
 * columns and heaters, and registers them with the editor plug-in. Each Create method returns null
 * for a null or empty device list. Otherwise it adds a device model to the plug-in's DeviceModels,
 * sets the model's name from resources, and adds an editor device view. It then wraps the devices
 * in page controls and registers each page as a wizard page, and most pages also in that view. For
 * samplers and inlets the view is only added when at least one device can be visible, and the view
 * is kept in a field. The inlet method decides for each device, from its Type, its EFC type and
 * its TempCtrl child, whether it gets a page, which ramp control that page offers, and whether it
 * gets a gradient sub-page.
 */
namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
    using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

    /// <summary>
    /// Needs an editor plug-in at construction. Every Create method uses that plug-in's
    /// DeviceModels and Symbol, so the pages from all methods end up in the same plug-in.
    /// </summary>
    class GcPageFactory
    {
        /// <summary>
        /// Reference to the editor plug-in 
        /// </summary>
        private readonly IEditorPlugIn m_PlugIn;
        /// <summary>
        /// the device view for the inlet pressure pane.
        /// </summary>
        private IEditorDeviceView m_EditorViewInlet;
        /// <summary>
        /// the device view for the sampler pane.
        /// </summary>
        private IEditorDeviceView m_EditorViewSampler;

        /// <summary>
        /// Compared with the inlet's Type string property value to pick CyvoraInletType.EfcOnly.
        /// The comparison is ordinal and case-sensitive, so any other casing falls through to the
        /// numeric parse.
        /// </summary>
        private const string EfcOnly = "EFC only";


        /// <summary>
        /// Which ramp control an inlet page offers. CreateInletPages picks it from the inlet's
        /// type, its EFC type and whether it has TempCtrl, and passes it to the MasterInletPage
        /// constructor.
        /// </summary>
        public enum RampControlToInclude
        {
            None = 0,
            TemperatureRamp,
            FlowRamp
        } 

        public GcPageFactory(IEditorPlugIn plugIn)
        {
            // Failing here keeps m_PlugIn non-null for every later Create call, which dereference
            // it without checks.
            if (plugIn == null)
            {
                throw new ArgumentNullException("plugIn");
            }
            m_PlugIn = plugIn;
        }

        /// <summary>
        /// Create the sampler pages
        /// </summary>
        /// <param name="samplerDevices">A list of samplers (devices)</param>
        /// <param name="brimerelGcPlugIn">A reference to the BrimerelGc plug-in</param>
        /// <returns>A list of pages</returns>
        public IList<IGcPage> CreateSamplerPages(IList<IDevice> samplerDevices, CyvoraPlugIn brimerelGcPlugIn)
        {
            // A null or empty list returns null, not an empty list, and no device model or view is
            // added. Callers must handle null.
            if (samplerDevices == null || samplerDevices.Count == 0)
            {
                return null;
            }

            // Visibility is counted before the loop so the view can be added first, and only if at
            // least one sampler pane will go into it.
            uint numVisiblePanels = 0;
            foreach (IDevice device in samplerDevices)
            {
                if (SamplerPage.IsEverVisible(device))
                {
                    numVisiblePanels++;
                }
            }

            // Every sampler gets a SamplerPage in this list, whether or not it is visible. Only
            // the visible ones become wizard and view pages.
            List<IGcPage> pages = new List<IGcPage>(samplerDevices.Count);

            //Get the editor model for the device.
            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Properties.Resources.autosampler);
            // Appends the resource postfix to whatever name the new model got from Add, separated
            // by a space.
            deviceModel.DeviceName = deviceModel.DeviceName + " " + Properties.Resources.AutosamplerPostFix;

            //We create a new editor view for the sampler devices if at least one sampler pane is visible.
            if (numVisiblePanels > 0)
            {
                // The view is stored in the field so the loop below can add pages to it. When no
                // sampler is visible the field is not assigned here.
                m_EditorViewSampler = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Primary);
            }

            //Add the Sampler nodes.
            foreach (IDevice samplerDevice in samplerDevices)
            {
                //Creates the sampler pages
                SamplerPage brimerelGcSamplerPage = new SamplerPage(samplerDevice);
                // The injector component is set up against the shared device model before the page
                // is listed or registered.
                brimerelGcSamplerPage.InitializeBasicInjectorComponent(deviceModel);

                // Build the Method Editor AdvancedSampler pane
                pages.Add(brimerelGcSamplerPage);

                // Add the Sampler pane as a wizard page
                if (brimerelGcSamplerPage.IsEverVisible() && m_EditorViewSampler != null)
                {
                    // The caption is the PageCaption resource formatted with the sampler's name.
                    // The sampler device is passed as the page's symbol.
                    IPage newSamplerTreePage = deviceModel.CreatePage(
                        brimerelGcSamplerPage,
                        string.Format(Properties.Resources.PageCaption, samplerDevice.Name),
                        samplerDevice);
                    // Registered in both the wizard and the editor view, so the same page appears
                    // in both places.
                    deviceModel.WizardPages.Add(newSamplerTreePage, WizardPageOrder.Primary);
                    m_EditorViewSampler.Pages.Add(newSamplerTreePage); 
                }
            }

            return pages;
        }

        /// <summary>
        /// Create the inlet pages
        /// </summary>
        /// <param name="inletDevices">A list of inlets (devices)</param>
        /// <param name="brimerelGcPlugIn">A reference to the BrimerelGc plug-in</param>
        /// <returns>A list of pages</returns>
        public IList<IGcPage> CreateInletPages(IList<IDevice> inletDevices, CyvoraPlugIn brimerelGcPlugIn)
        {
            // As with samplers, a null or empty list returns null before any model or view is
            // added.
            if (inletDevices == null || inletDevices.Count == 0)
            {
                return null;
            }

            // Counts inlets for which MasterInletPage.IsEverVisible is true. This only decides
            // whether the Center view is added. Whether a page is created is decided again per
            // inlet below.
            uint numVisiblePanels = 0;
            foreach (IDevice device in inletDevices)
            {
                if (MasterInletPage.IsEverVisible(device))
                {
                    numVisiblePanels++;
                }
            }

            List<IGcPage> pages = new List<IGcPage>(inletDevices.Count);

            //Get the editor model for the device.
            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Properties.Resources.gc_inlet);
            deviceModel.DeviceName = deviceModel.DeviceName + " " + Properties.Resources.InletsPostFix;

            //We create a new editor view for the inlet devices if at least one inlet pane is visible.
            if (numVisiblePanels > 0)
            {
                // m_EditorViewInlet is used without a null check further down when an inlet page
                // is created.
                m_EditorViewInlet = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Center);
            }

            //Add the Inlet nodes.
            foreach (IDevice inletDevice in inletDevices)
            {
                // Defaults: no ramp control, no page and no gradient pane. These hold for inlet
                // types the branches below do not cover, such as None.
                RampControlToInclude availableRampControl = RampControlToInclude.None;
                bool panelMustBeVisible = false;

                bool hasGradientPane = false;
                // PressureFlow stays the gradient type unless the T1079 Type1-with-TempCtrl branch
                // switches it to Temperature.
                InletGradientPage.TypeGradientPage typeGradient = InletGradientPage.TypeGradientPage.PressureFlow;

                // The inlet's Type child read as a string property. Its value is either the
                // EfcOnly text or a number that maps to CyvoraInletType.
                IStringProperty inletType = (inletDevice.Child("Type") as IStringProperty);
                MasterInletPage.TypeEfcInlet efcInletType = MasterInletPage.GetEfcType(inletDevice);
                // Only whether TempCtrl is null matters below. A present TempCtrl child can make
                // an inlet with no EFC visible, or add a temperature ramp or gradient pane.
                ISymbol tempCtrl = inletDevice.Child("TempCtrl");

                //the inlet type and its number do not always match - RC-507
                CyvoraInletType inletTypeDisplayed = CyvoraInletType.None;

                // A Value of "EFC only" gives EfcOnly. Any other value, including null, goes to
                // the numeric parse.
                if ( inletType.Value != null && inletType.Value.Equals(EfcOnly) )
                {
                    inletTypeDisplayed = CyvoraInletType.EfcOnly;
                }              
                else
                {
                    int integralDisplayedInletTypeEnumValue;
                    // TryParse fails on null or non-numeric text, and then the type stays None and
                    // the inlet gets no page.
                    if ( System.Int32.TryParse(inletType.Value, out integralDisplayedInletTypeEnumValue) )
                    {
                        // Numbers that are not defined in CyvoraInletType fall back to None,
                        // which later hides the inlet, instead of producing an undefined enum
                        // value.
                        inletTypeDisplayed = (Enum.IsDefined(typeof(CyvoraInletType), integralDisplayedInletTypeEnumValue))
                                               ? (CyvoraInletType) integralDisplayedInletTypeEnumValue
                                               : CyvoraInletType.None;
                    }                    
                }

                // An EFC-only inlet is always shown with a flow ramp, whatever its EFC type or
                // TempCtrl.
                if (inletTypeDisplayed == CyvoraInletType.EfcOnly)
                {
                    panelMustBeVisible = true;
                    availableRampControl = RampControlToInclude.FlowRamp;
                }
                else if (inletTypeDisplayed == CyvoraInletType.T1041OnColumn ||
                         inletTypeDisplayed == CyvoraInletType.T1177SplitSplitlessCapillary)
                {
                    // For on-column and split/splitless inlets, no EFC means a page only if
                    // TempCtrl exists, and then without a ramp. Any EFC type gives a page with a
                    // flow ramp. These types never get a gradient pane.
                    if ( efcInletType == MasterInletPage.TypeEfcInlet.None )
                    {
                        if ( tempCtrl == null )
                        {
                            panelMustBeVisible = false;
                            availableRampControl = RampControlToInclude.None;
                        }
                        else
                        {
                            panelMustBeVisible = true;
                            availableRampControl = RampControlToInclude.None;
                        }
                    }
                    else
                    {
                        panelMustBeVisible = true;
                        availableRampControl = RampControlToInclude.FlowRamp;
                    }
                }
                else if (inletTypeDisplayed == CyvoraInletType.T1079UniversalCapillary)
                {
                    // For the universal capillary inlet the result depends on EFC type and
                    // TempCtrl together. Example: EFC Type1 with TempCtrl gives a flow ramp plus a
                    // Temperature gradient pane. EFC Type3 with TempCtrl gives a temperature ramp
                    // plus a PressureFlow gradient pane. EFC types other than None, Type1, Type3
                    // and Type4 leave the defaults, so no page.
                    if ( efcInletType == MasterInletPage.TypeEfcInlet.None )
                    {
                        if ( tempCtrl == null )
                        {
                            panelMustBeVisible = false;
                            availableRampControl = RampControlToInclude.None;
                        }
                        else
                        {
                            panelMustBeVisible = true;
                            availableRampControl = RampControlToInclude.TemperatureRamp;
                        }
                    }
                    else if ( efcInletType == MasterInletPage.TypeEfcInlet.Type1 )
                    {
                        if ( tempCtrl == null )
                        {
                            panelMustBeVisible = true;
                            availableRampControl = RampControlToInclude.FlowRamp;
                        }
                        else
                        {
                            panelMustBeVisible = true;
                            availableRampControl = RampControlToInclude.FlowRamp;
                            hasGradientPane = true;
                            typeGradient = InletGradientPage.TypeGradientPage.Temperature;
                        }
                    }
                    else if ( efcInletType == MasterInletPage.TypeEfcInlet.Type3  ||
                              efcInletType == MasterInletPage.TypeEfcInlet.Type4 )
                    {
                        if ( tempCtrl == null )
                        {
                            panelMustBeVisible = true;
                            availableRampControl = RampControlToInclude.FlowRamp;
                        }
                        else
                        {
                            panelMustBeVisible = true;
                            availableRampControl = RampControlToInclude.TemperatureRamp;
                            // typeGradient is left at PressureFlow here, so the gradient caption
                            // below is chosen by the EFC type: Type3 gives the flow caption and
                            // Type4 the flow/pressure caption.
                            hasGradientPane = true;
                        } 
                    }
                }

                // Inlets that end with panelMustBeVisible false get no page at all. They are not
                // added to the returned list, unlike hidden samplers.
                if ( panelMustBeVisible )
                {
                    //Creates the inlet pages
                    MasterInletPage brimerelGcInletPage = new MasterInletPage(inletDevice, inletTypeDisplayed, availableRampControl);

                    pages.Add(brimerelGcInletPage);

                    // Add the Inlet pane as a wizard page
                    IPage newInletTreePage = deviceModel.CreatePage(
                            brimerelGcInletPage,
                            string.Format(Properties.Resources.PageCaption, inletDevice.Name),
                            inletDevice); 
                    // Unlike samplers, the inlet page is added to the view before it is added to
                    // the wizard, and always with WizardPageOrder.General.
                    m_EditorViewInlet.Pages.Add(newInletTreePage);
                    deviceModel.WizardPages.Add(newInletTreePage, WizardPageOrder.General);

                    if ( hasGradientPane )
                    {
                        // Starts empty and is only replaced when one of the caption branches below
                        // matches the gradient type and EFC type.
                        string gradPaneCaption = String.Empty;
                        
                        // Picks the caption from the EFC type: Type1 gives pressure, Type3 flow,
                        // and Type4 flow and pressure. Each uses the inlet's name.
                        if ( typeGradient == InletGradientPage.TypeGradientPage.PressureFlow )
                        {
                            if ( efcInletType == MasterInletPage.TypeEfcInlet.Type1 )
                            {
                                gradPaneCaption = string.Format(Properties.Resources.RampPageCaptionPressure, inletDevice.Name);
                            }
                            else if ( efcInletType == MasterInletPage.TypeEfcInlet.Type3 )
                            {
                                gradPaneCaption = string.Format(Properties.Resources.RampPageCaptionFlow, inletDevice.Name);;
                            }
                            else if ( efcInletType == MasterInletPage.TypeEfcInlet.Type4 )
                            {
                                gradPaneCaption = string.Format(Properties.Resources.RampPageCaptionFlowPressure, inletDevice.Name);;
                            }
                        }
                        // A Temperature gradient always gets the temperature caption, whatever the
                        // EFC type.
                        if (typeGradient == InletGradientPage.TypeGradientPage.Temperature)
                        {
                            gradPaneCaption = string.Format(Properties.Resources.RampPageCaptionTemperature, inletDevice.Name);
                        }

                        //Creates the inlet pages
                        InletGradientPage brimerelGcGradientPage = new InletGradientPage(inletDevice, typeGradient);
                        
                        // The gradient page follows its inlet page in the returned list.
                        pages.Add(brimerelGcGradientPage);

                        // Add the Inlet pane as a wizard page
                        IPage newGradientTreePage = deviceModel.CreatePage(
                                brimerelGcGradientPage,
                                gradPaneCaption,
                                inletDevice); 
                        deviceModel.WizardPages.Add(newGradientTreePage, WizardPageOrder.General);

                        m_EditorViewInlet.Pages.Add(newGradientTreePage);

                        // Attaches the gradient page to its inlet page as a sub-page, after both
                        // are registered in the wizard and the view.
                        brimerelGcInletPage.AddSubPages(brimerelGcGradientPage);
                    }
                    
                }
            }
            
            return pages;
        }

        /// <summary>
        /// Create the Detector pages
        /// </summary>
        /// <param name="detectorChannels">A list of detector channels (devices)</param>
        /// <param name="brimerelGcPlugIn">A reference to the BrimerelGc plug-in</param>
        /// <returns>A list of pages</returns>
        public IList<IGcPage> CreateDetectorPages(IList<IChannel> detectorChannels, CyvoraPlugIn brimerelGcPlugIn)
        {
            // A null or empty channel list returns null before any model or view is added.
            if (detectorChannels == null || detectorChannels.Count == 0)
            {
                return null;
            }

            //Creates the list of detector pages
            List<IGcPage> pages = new List<IGcPage>(detectorChannels.Count);

            //Get the editor model for the device. (plugin must be loaded)
            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Properties.Resources.gc_generic_detector);
            deviceModel.DeviceName = deviceModel.DeviceName + " " + Properties.Resources.DetectorsPostFix;

            //Get the editor detector view for the device. Create a new one if it doesn't exist already
            IEditorDeviceView editorDetectorView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Detector);

            foreach ( IChannel detectorDevice in detectorChannels )
            {
                //Creates the detector pages
                DetectorPage brimerelGcDetectorPage = new DetectorPage(detectorDevice, m_PlugIn);
                pages.Add(brimerelGcDetectorPage);


                // The caption uses the channel's name, but the page's symbol is the plug-in's
                // symbol, not the channel.
                IPage newDetectorTreePage = deviceModel.CreatePage(
                        brimerelGcDetectorPage,
                        string.Format(Properties.Resources.PageCaption, detectorDevice.Name),
                        m_PlugIn.Symbol); // Pass in the editor plugin symbol since it is the one containing the command pipe
                // Detector pages and their timed-event pages share WizardPageOrder.Detector, and
                // they are added in list order.
                deviceModel.WizardPages.Add(newDetectorTreePage, WizardPageOrder.Detector);

                editorDetectorView.Pages.Add(newDetectorTreePage);

                // Add the timed events pane for detector types that support it
                IStringProperty type = (detectorDevice.Child("Type") as IStringProperty);
                // The match is ordinal and case-sensitive against the four listed type strings.
                if (type != null && (type.Value.Equals("FID") ||
                    type.Value.Equals("TSD") ||
                    type.Value.Equals("TCD") ||
                    type.Value.Equals("ECD")))
                {
                    // The cast needs the channel object to also implement IDevice, or it throws
                    // InvalidCastException.
                    DetectorTimedEventsPage brimerelGcDetectorTimedEventsPage = new DetectorTimedEventsPage((IDevice)detectorDevice);
                    pages.Add(brimerelGcDetectorTimedEventsPage);

                    IPage newDetectorTreeEventPage = deviceModel.CreatePage(
                            brimerelGcDetectorTimedEventsPage,
                            string.Format(Properties.Resources.PageCaptionEvent, detectorDevice.Name),
                            m_PlugIn.Symbol);
                    deviceModel.WizardPages.Add(newDetectorTreeEventPage, WizardPageOrder.Detector);
                    editorDetectorView.Pages.Add(newDetectorTreeEventPage);

                    // The timed-events page becomes a sub-page of the detector page created in the
                    // same iteration.
                    brimerelGcDetectorPage.AddSubPages(brimerelGcDetectorTimedEventsPage);
                }
                
            }

            return pages;
        }

        public IList<Control> CreateValvePages(IList<IDevice> valveDevices)
        {
            // A null or empty list returns null before any model or view is added.
            if (valveDevices == null || valveDevices.Count == 0)
            {
                return null;
            }

            // Three or fewer valves share one timed-events page with the RelayPageCaption caption.
            // More than three are split into up to four grouped pages.
            if (valveDevices.Count <= 3)
            {
                //Creates the list of valve pages
                List<Control> pages = new List<Control>(1);

                //Get the editor model for the device.
                IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Properties.Resources.stopwatch);
                // Here the model name is replaced by the Valves resource, not extended with a
                // postfix as in the other methods.
                deviceModel.DeviceName = Properties.Resources.Valves;

                //Get the editor valve view for the device.
                IEditorDeviceView editorValveView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Devices);

                TimedEventsPage brimerelGcTimedEventsPage = new TimedEventsPage(valveDevices);
                pages.Add(brimerelGcTimedEventsPage);
                IPage newValveTimedEventsTreePage = deviceModel.CreatePage(
                       brimerelGcTimedEventsPage,
                       Properties.Resources.RelayPageCaption,
                       m_PlugIn.Symbol);

                deviceModel.WizardPages.Add(newValveTimedEventsTreePage, WizardPageOrder.Last);

                editorValveView.Pages.Add(newValveTimedEventsTreePage);

                return pages;
            }
            else
            {
                // The four groups are filled by which child symbol a valve has, checked in order
                // Inject, Split, On. The first match wins. Example: a valve with both Inject and
                // On children goes only to valveInject, and one with none of them goes to
                // valveAll.
                List<IDevice> valveInject = new List<IDevice>();
                List<IDevice> valveAll = new List<IDevice>();
                List<IDevice> valveSplit = new List<IDevice>();
                List<IDevice> valveOn = new List<IDevice>();


                //there are so many , that we will separate them in four groups...
                foreach ( var valve in valveDevices )
                {
                    ISymbol inject = valve.Child("Inject");
                    ISymbol split  = valve.Child("Split");
                    ISymbol on     = valve.Child("On");

                    if ( inject != null )
                    {
                        valveInject.Add(valve);
                    }
                    else if ( split != null )
                    {
                        valveSplit.Add(valve);
                    }
                    else if ( on != null )
                    {
                        valveOn.Add(valve);
                    }
                    else
                        valveAll.Add(valve);
                    
                }

                if ( valveOn.Count + valveSplit.Count + valveInject.Count + valveAll.Count == 0 )
                    return null;


                // Up to four pages, one per non-empty group. The list is returned in the order On,
                // Split, Inject, others.
                List<Control> pages = new List<Control>(4);

                //now, we add new pages, if the valve lists are not zero

                //Get the editor model for the device.
                IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Properties.Resources.stopwatch);
                deviceModel.DeviceName = Properties.Resources.Valves;

                //Get the editor valve view for the device.
                IEditorDeviceView editorValveView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Devices);


                // Each group below becomes one TimedEventsPage with its own caption. All are
                // registered with WizardPageOrder.Last and in the same Devices view.
                if (valveOn.Count > 0)
                {
                    TimedEventsPage brimerelGcTimedEventsOnPage = new TimedEventsPage(valveOn);
                    pages.Add(brimerelGcTimedEventsOnPage);
                    IPage newValveOnTreePage = deviceModel.CreatePage(
                           brimerelGcTimedEventsOnPage,
                           Properties.Resources.PageCaptionValvesSwitching,
                           m_PlugIn.Symbol);

                    deviceModel.WizardPages.Add(newValveOnTreePage, WizardPageOrder.Last);

                    editorValveView.Pages.Add(newValveOnTreePage);
                }

                if (valveSplit.Count > 0)
                {
                    TimedEventsPage brimerelGcTimedEventsSplitPage = new TimedEventsPage(valveSplit);
                    pages.Add(brimerelGcTimedEventsSplitPage);
                    IPage newValveInjectTreePage = deviceModel.CreatePage(
                           brimerelGcTimedEventsSplitPage,
                           Properties.Resources.PageCaptionValvesSplit,
                           m_PlugIn.Symbol);

                    deviceModel.WizardPages.Add(newValveInjectTreePage, WizardPageOrder.Last);

                    editorValveView.Pages.Add(newValveInjectTreePage);
                }


                if (valveInject.Count > 0)
                {
                    TimedEventsPage brimerelGcTimedEventsSamplingPage = new TimedEventsPage(valveInject);
                    pages.Add(brimerelGcTimedEventsSamplingPage);
                    IPage newValveSampleTreePage = deviceModel.CreatePage(
                           brimerelGcTimedEventsSamplingPage,
                           Properties.Resources.PageCaptionValvesSampling,
                           m_PlugIn.Symbol);

                    deviceModel.WizardPages.Add(newValveSampleTreePage, WizardPageOrder.Last);

                    editorValveView.Pages.Add(newValveSampleTreePage);
                }


                if (valveAll.Count > 0)
                {
                    TimedEventsPage brimerelGcTimedEventsOtherPage = new TimedEventsPage(valveAll);
                    pages.Add(brimerelGcTimedEventsOtherPage);
                    IPage newValveOtherTreePage = deviceModel.CreatePage(
                           brimerelGcTimedEventsOtherPage,
                           Properties.Resources.PageCaptionValvesOthers,
                           m_PlugIn.Symbol);

                    deviceModel.WizardPages.Add(newValveOtherTreePage, WizardPageOrder.Last);

                    editorValveView.Pages.Add(newValveOtherTreePage);
                }

                return pages;
            }
        }

        public IGcPage CreateColumnsPage(IList<IDevice> columns)
        {
            // A null or empty list returns null before any model or view is added.
            if (columns == null || columns.Count == 0)
            {
                return null;
            }

            //Get the editor model for the device.
            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Properties.Resources.gc_column);
            deviceModel.DeviceName = deviceModel.DeviceName + " " + Properties.Resources.ColumnsPostfix;

            //Get the editor column view for the device.
            IEditorDeviceView editorColumnView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.ColumnCompartment);

            // All columns share a single ColumnsPage, registered under the ColumnCompartment view
            // and wizard order.
            ColumnsPage brimerelGcTimedEventsPage = new ColumnsPage(columns);
            IPage newColumnTimedEventsTreePage = deviceModel.CreatePage(
                    brimerelGcTimedEventsPage,
                    string.Format(Properties.Resources.ColumnsPage),
                    m_PlugIn.Symbol);

            deviceModel.WizardPages.Add(newColumnTimedEventsTreePage, WizardPageOrder.ColumnCompartment);

            editorColumnView.Pages.Add(newColumnTimedEventsTreePage);
            
            // Returns the page itself, not a list, so the caller gets the single ColumnsPage as an
            // IGcPage.
            return brimerelGcTimedEventsPage;
        }

        public Control CreateHeatersPage(IList<IDevice> heaters)
        {
            // A null or empty list returns null before any model or view is added.
            if (heaters == null || heaters.Count == 0)
            {
                return null;
            }

            //Get the editor model for the device.
            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, Properties.Resources.gc_oven);
            deviceModel.DeviceName = deviceModel.DeviceName + " " + Properties.Resources.HeatersPostFix;

            //Get the editor heater view for the device.
            IEditorDeviceView editorHeaterView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Last);

            // All heaters share one HeatersPage. Its view uses EditorViewOrder.Last and its wizard
            // page WizardPageOrder.Auxiliary.
            HeatersPage heatersPage = new HeatersPage(heaters);
            IPage newHeaterTimedEventsTreePage = deviceModel.CreatePage(
                    heatersPage,
                    string.Format(Properties.Resources.HeatersPage),
                    m_PlugIn.Symbol);

            deviceModel.WizardPages.Add(newHeaterTimedEventsTreePage, WizardPageOrder.Auxiliary);

            editorHeaterView.Pages.Add(newHeaterTimedEventsTreePage);

            // Returned as a Control. The page object is the same one registered in the wizard and
            // the view.
            return heatersPage;
        }
    }
}
