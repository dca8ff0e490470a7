/*
 * Builds the Trace 1300 method-editor pages and registers them with the GC editor plug-in. Each
 * Create method takes one group of inlets, carriers, columns, detector channels, valves or
 * heaters. It returns null when that group is null or empty. Otherwise it adds a new device model
 * to the plug-in and an editor device view at a fixed position, then adds each page it builds to
 * both the wizard and that view. A page that depends on another is built after it, receives it in
 * its constructor, and is then linked to it with AddSubPages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using ueChannel = Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties.Resources;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    /// <summary>
    /// Each call to a Create method adds another device model to the plug-in, so calling the same
    /// method twice registers a second set of pages.
    /// </summary>
    class GcPageFactory
    {
        /// <summary>
        /// Set only in the constructor and never null afterwards, so the Create methods use it
        /// without checking.
        /// </summary>
        private readonly IEditorPlugIn m_PlugIn;                // GC editor plug-in
        /// <summary>
        /// Null until CreateInletPages runs, then replaced with the view that each call of that
        /// method adds.
        /// </summary>
        private IEditorDeviceView m_EditorViewInlet;  // inlet view in the GC editor plug-in

        /// <summary>
        /// Create a new instance of <see cref="GcPageFactory"/>
        /// </summary>
        /// <param name="plugIn">GC editor plug-in</param>
        /// <exception cref="ArgumentNullException">Argument <paramref name="plugIn"/> cannot be null.</exception>

        public GcPageFactory(IEditorPlugIn plugIn)
        {
            // Failing at construction keeps a null out of m_PlugIn, where it would otherwise
            // surface only at the first Create call.
            if (plugIn == null)
            {
                throw new ArgumentNullException("plugIn");
            }
            m_PlugIn = plugIn;
        }

        /// <summary>
        /// Create the Inlet pages for the user control
        /// </summary>
        /// <param name="inletDevices">a collection of inlet devices</param>
        /// <returns>a collection of GC pages</returns>
        public IList<IGcPage> CreateInletPages(IList<IDevice> inletDevices, Trace1300PlugIn brimerelGcPlugIn)
        {
            // Returning before DeviceModels.Add means an empty inlet list adds no device model or
            // view at all.
            if ((inletDevices == null) || (0 == inletDevices.Count))
            {
                return null;
            }

            List<IGcPage> gcPages = new List<IGcPage>(inletDevices.Count);

            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, ueChannel.gc_inlet);
            deviceModel.DeviceName = deviceModel.DeviceName + " " + ueChannel.InletsPostFix;

            // Create a new editor device view for inlets and sub panels
            m_EditorViewInlet = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Center);

            foreach (IDevice device in inletDevices)
            {
                INumericProperty typeProp = device.Child("InletType") as INumericProperty;
                // A value that is not a defined Trace1300InletType member falls back to UNKNOWN,
                // so MasterInletPage always receives a named type.
                Trace1300InletType type =
                    Enum.IsDefined(typeof(Trace1300InletType), Convert.ToInt32(typeProp.Value.Value)) ?
                    (Trace1300InletType)typeProp.Value.Value : Trace1300InletType.UNKNOWN;

                // The ramp page must exist first because MasterInletPage takes it in its
                // constructor; both pages edit the same device.
                ColumnPage rampPage = new ColumnPage(device, brimerelGcPlugIn);

                MasterInletPage inletPage = new MasterInletPage(device, type, brimerelGcPlugIn, m_PlugIn, rampPage);
                // gcPages receives the pages in pairs, each inlet page followed by its ramp page,
                // so two inlets give a list of four.
                gcPages.Add(inletPage);

                // Inlet and ramp pages are bound to the device itself, whereas the other Create
                // methods bind their pages to the plug-in symbol.
                IPage inletEditorPage = deviceModel.CreatePage(inletPage, String.Format(ueChannel.PageCaption, device.Name), device);
                m_EditorViewInlet.Pages.Add(inletEditorPage);


                gcPages.Add(rampPage);

                // The ramp page is added to the wizard before the inlet page, but to the editor
                // view after it.
                IPage rampPageGrid = deviceModel.CreatePage(rampPage, String.Format(ueChannel.RampPageCaption, device.Name), device);
                deviceModel.WizardPages.Add(rampPageGrid, WizardPageOrder.Center);
                m_EditorViewInlet.Pages.Add(rampPageGrid);

                // Links the ramp page as a sub-page only after both pages are registered with the
                // device model.
                inletPage.AddSubPages(rampPage);

                deviceModel.WizardPages.Add(inletEditorPage, WizardPageOrder.Center);
            }
            return gcPages;
        }

        /// <summary>
        /// Builds one column page per auxiliary carrier in a view at the Method position, plus a
        /// timed-events sub-page for each carrier that has a TimedFlow child; returns null on a
        /// null or empty list.
        /// </summary>
        public IList<IGcPage> CreateAuxCarrierPages(IList<IDevice> auxCarriers, Trace1300PlugIn brimerelGcPlugIn)
        {
            if ((auxCarriers == null) || (0 == auxCarriers.Count))
            {
                return null;
            }

            List<IGcPage> gcPages = new List<IGcPage>(auxCarriers.Count);

            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, ueChannel.gc_column);
            deviceModel.DeviceName = deviceModel.DeviceName + " " + ueChannel.AuxCarrierOptions;
            
            // Add a new editor device view for aux carriers and sub panels
            IEditorDeviceView editorView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Method);
            foreach (IDevice device in auxCarriers)
            {
                ColumnPage auxPage = new ColumnPage(device, brimerelGcPlugIn);
                gcPages.Add(auxPage);

                // Add wizard pages for the main panel
                IPage page = deviceModel.CreatePage(auxPage, String.Format(ueChannel.PageCaption, device.Name), m_PlugIn.Symbol);
                deviceModel.WizardPages.Add(page, WizardPageOrder.Center);
                editorView.Pages.Add(page);
                // Carriers without a TimedFlow child get only the column page; three carriers of
                // which one has TimedFlow yield four pages.
                if (device.Child("TimedFlow") != null)
                {
                    InletTimedEventsPage timedPage = new InletTimedEventsPage(device);
                    gcPages.Add(timedPage);

                    IPage eventPageGrid = deviceModel.CreatePage(timedPage, String.Format(ueChannel.PageEventCaption, device.Name), m_PlugIn.Symbol);
                    deviceModel.WizardPages.Add(eventPageGrid, WizardPageOrder.Center);
                    editorView.Pages.Add(eventPageGrid);

                    auxPage.AddSubPages(timedPage);
                }
            }

            return gcPages;
        }

        /// <summary>
        /// Unlike the other Create methods, this returns a single Control that covers every column,
        /// and it leaves the device name without a suffix.
        /// </summary>
        public Control CreateColumnConfigurationPage(IList<IDevice> columns, Trace1300PlugIn brimerelGcPlugin)
        {
            if ((columns == null) || (0 == columns.Count))
            {
                return null;
            }

            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, ueChannel.gc_column);
            
            // The view goes to the ColumnCompartment position, and the wizard page uses the
            // matching ColumnCompartment order.
            IEditorDeviceView editorView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.ColumnCompartment);

            ColumnConfigurationPage page = new ColumnConfigurationPage(columns, brimerelGcPlugin);
            IPage wizardPage = deviceModel.CreatePage(page, String.Format(ueChannel.ColumnConfigurationOptions), m_PlugIn.Symbol);
            deviceModel.WizardPages.Add(wizardPage, WizardPageOrder.ColumnCompartment);
            editorView.Pages.Add(wizardPage);

            return page;
        }

        /// <summary>
        /// Create the detector pages for the user control
        /// </summary>
        /// <param name="detectorChannels">a collection of detector channels</param>
        /// <param name="brimerelGcPlugIn">a GC Editor PlugIn</param>
        /// <returns>a collection of GC pages</returns>
        public IList<IGcPage> CreateDetectorPages(IList<IChannel> detectorChannels, Trace1300PlugIn brimerelGcPlugIn)
        {
            if ((detectorChannels == null) || (0 == detectorChannels.Count))
            {
                return null;
            }

            List<IGcPage> gcPages = new List<IGcPage>(detectorChannels.Count);

            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, ueChannel.gc_generic_detector);
            deviceModel.DeviceName = deviceModel.DeviceName + " " + ueChannel.DetectorsPostFix;

            // Create a new editor device view for detectors and sub panels
            IEditorDeviceView editorView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Detector);

            // Add a sub-panel for each detector
            foreach (IChannel channel in detectorChannels)
            {
                INumericProperty detTypeProp = channel.Child("DetectorType") as INumericProperty;
                // Same fallback as for inlets: a detector type value outside Trace1300DetectorType
                // becomes UNKNOWN.
                Trace1300DetectorType detType =
                    Enum.IsDefined(typeof(Trace1300DetectorType), Convert.ToInt32(detTypeProp.Value.Value)) ?
                    (Trace1300DetectorType)detTypeProp.Value.Value : Trace1300DetectorType.UNKNOWN;

                //No timed edit pages for none, generic, ECD.
                DetectorTimedEventsPage timedPage =
                    ((detType == Trace1300DetectorType.None) ||
                     (detType == Trace1300DetectorType.Generic) ||
                     (detType == Trace1300DetectorType.ECD)) ?
                    null : new DetectorTimedEventsPage(channel, brimerelGcPlugIn);
                    //Create the detector page
                DetectorPage detectorPage = new DetectorPage(channel, detType, brimerelGcPlugIn,  m_PlugIn, timedPage);
                gcPages.Add(detectorPage);

                // Add wizard pages for the main panel
                IPage subPage = deviceModel.CreatePage(detectorPage, String.Format(ueChannel.PageCaption, channel.Name), m_PlugIn.Symbol);
                // Detector pages go into the wizard with WizardPageOrder.General, while inlet and
                // carrier pages use Center.
                deviceModel.WizardPages.Add(subPage, WizardPageOrder.General);
                editorView.Pages.Add(subPage);

                // Only detectors with a timed page add a second entry, so two channels of types
                // ECD and a timed type yield three pages.
                if (timedPage != null)
                {
                    // Add gc pages for timed events
                    gcPages.Add(timedPage);
                    
                    IPage eventPageGrid = deviceModel.CreatePage(timedPage, String.Format(ueChannel.PageEventCaption, channel.Name), m_PlugIn.Symbol);
                    deviceModel.WizardPages.Add(eventPageGrid, WizardPageOrder.General);
                    editorView.Pages.Add(eventPageGrid);
                    detectorPage.AddSubPages(timedPage);
                }
            }

            return gcPages;
        }

        /// <summary>
        /// All valve devices share one TimedEventsPage, so the returned list always holds exactly
        /// one page, matching its capacity of one.
        /// </summary>
        public IList<IGcPage> CreateValvePages(IList<IDevice> valveDevices, Trace1300PlugIn brimerelGcPlugIn)
        {
            if ((valveDevices == null) || (valveDevices.Count == 0))
            {
                return null;
            }
            List<IGcPage> gcPages = new List<IGcPage>(1);

            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, ueChannel.stopwatch);
            // Here the device name is replaced by a resource string rather than given a suffix as
            // the inlet, carrier, detector and heater models are.
            deviceModel.DeviceName = ueChannel.Relays;

            IEditorDeviceView editorView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Devices);

            TimedEventsPage timedValvePage = new TimedEventsPage(valveDevices, brimerelGcPlugIn);
            IPage pageTimedValveEvents = deviceModel.CreatePage(timedValvePage, ueChannel.RelayPageCaption, m_PlugIn.Symbol);
            deviceModel.WizardPages.Add(pageTimedValveEvents, WizardPageOrder.General);
            editorView.Pages.Add(pageTimedValveEvents);
            gcPages.Add(timedValvePage);
            return gcPages;
        }

        /// <summary>
        /// Builds one GsvValvePage for all the sampling valves and returns that page itself rather
        /// than a list; it shares the Devices view position and the relay caption resource with
        /// CreateValvePages.
        /// </summary>
        public IGcPage CreateGsvPage(List<IDevice> gsvValves, Trace1300PlugIn brimerelGcPlugIn)
        {
            if ((gsvValves == null) || (0 == gsvValves.Count))
            {
                return null;
            }

             IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, ueChannel.stopwatch);
            deviceModel.DeviceName = ueChannel.SamplingValves;

            IEditorDeviceView editorView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Devices);

            GsvValvePage gsvValvePage = new GsvValvePage(gsvValves, brimerelGcPlugIn);
            IPage pageTimedValveEvents = deviceModel.CreatePage(gsvValvePage, ueChannel.RelayPageCaption, m_PlugIn.Symbol);
            deviceModel.WizardPages.Add(pageTimedValveEvents, WizardPageOrder.General);
            editorView.Pages.Add(pageTimedValveEvents);
            
            return gsvValvePage;
        }

        /// <summary>
        /// All heaters share one HeatersPage, shown in a view at the Last position, and the page
        /// itself is returned; a null or empty list returns null.
        /// </summary>
        public IGcPage CreateHeatersPage(IList<IDevice> heaters, Trace1300PlugIn brimerelGcPlugIn)
        {
            if ((heaters == null) || (0 == heaters.Count))
            {
                return null;
            }

            IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_PlugIn.Symbol, ueChannel.gc_oven);
            deviceModel.DeviceName = deviceModel.DeviceName + " " + ueChannel.HeatersPostFix;
            // EditorViewOrder.Last is used only here among these methods.
            IEditorDeviceView editorView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.Last);

            HeatersPage page = new HeatersPage(heaters, brimerelGcPlugIn);
            // The caption comes from the HeatersPage resource alone and is not combined with any
            // device name.
            IPage wizardPage = deviceModel.CreatePage(page, String.Format(ueChannel.HeatersPage), m_PlugIn.Symbol);
            deviceModel.WizardPages.Add(wizardPage, WizardPageOrder.General);
            editorView.Pages.Add(wizardPage);


            return page;
        }
    }
}
