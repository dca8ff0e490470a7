/*
 * Builds the instrument method editor pages for a GC device symbol. On Initialize, it clears and
 * refills per-kind device lists by probing each child device for characteristic child symbols,
 * then adds device models and creates the oven, fluidic setup, sampler, inlet, detector, column,
 * valve and heater pages through a page factory. Pages the factory returns are collected in
 * m_Pages so GetPages<T> can filter them by type later. Sampler pages are enabled or disabled
 * whenever the injector selection is applied. Static helpers remove time-table steps whose symbols
 * sit under a given owner.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using IDevice = Mivotor.Chromeleon.DDK.V2.Symbols.Client.IDevice;
using Res = Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties.Resources;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    /// <summary>
    /// The attribute carries the driver identifier string this plug-in is bound to.
    /// </summary>
    [DriverID("Peltetec 3800")]
    public class CyvoraPlugIn : IInitEditorPlugIn
    {
        /// <summary>
        /// Taken from plugIn.Symbol with an "as" cast, so it is null if that symbol is not an
        /// IDevice; every Fill method then dereferences it, so the symbol must be a device.
        /// </summary>
        private IDevice m_GcSystem;// THE GC

        private readonly List<IDevice> m_Devices;

        /// <summary>
        /// The device lists are readonly and are cleared rather than replaced, so references handed
        /// out by GetColumnDevices and GetInletDevices stay the same objects across repeated
        /// Initialize calls.
        /// </summary>
        private readonly IList<IDevice> m_InletDevices;

        private readonly IList<IDevice> m_ColumnDevices;

        private readonly IList<IDevice> m_SamplerDevices;

        private readonly List<IChannel> m_Channels;

        private readonly List<IDevice> m_ValveDevices;
        private readonly List<IDevice> m_HeaterDevices;

        /// <summary>
        /// Stays null until Initialize runs, and a fresh list replaces it on each call; GetPages
        /// returns null while it is null or empty.
        /// </summary>
        private List<IGcPage> m_Pages;

        /// <summary>
        /// Assigned only when at least one sampler device was found; the selection handler iterates
        /// it.
        /// </summary>
        private IList<IGcPage> m_SamplerPages;

        public CyvoraPlugIn()
        {
            m_Devices = new List<IDevice>();
            m_Channels = new List<IChannel>();

            m_InletDevices = new List<IDevice>();
            m_ColumnDevices = new List<IDevice>();
            m_SamplerDevices = new List<IDevice>();
            m_ValveDevices = new List<IDevice>();
            m_HeaterDevices = new List<IDevice>();
        }

        public void Initialize(IEditorPlugIn plugIn)
        {
            m_GcSystem = plugIn.Symbol as IDevice;

            m_Pages = new List<IGcPage>();

            // Clearing first keeps a second Initialize from appending duplicates to the readonly
            // lists.
            m_ValveDevices.Clear();
            m_Channels.Clear();
            m_InletDevices.Clear();
            m_ColumnDevices.Clear();
            m_SamplerDevices.Clear();
            m_Devices.Clear();
            m_HeaterDevices.Clear();

            // collect device lists
            FillInletList();
            // All lists must be filled before any Create* call below, because those calls only
            // build pages for non-empty lists.
            FillColumnList();
            FillSamplerList();
            FillChannelList();
            FillValveList();
            FillHeaterList();

            // Both models are added under the same symbol with the same gc_oven resource: the
            // first hosts the general wizard page, while the second gets the oven caption as its
            // name and holds the editor device view.
            var chromeleonDriver = CreateChromeleonDriver(plugIn);
            var ovenDriver       = CreateOvenDriver(plugIn);

            // Oven/General
            ConfigureOven(plugIn, chromeleonDriver, ovenDriver);

            // Create pages from factory
            var pageFactory = CreatePageFactory(plugIn);

            CreateFluidicDriver(plugIn);

            CreateSamplerPages(plugIn, pageFactory);

            CreateInletPages(plugIn, pageFactory);

            CreateDetectorPages(plugIn, pageFactory);

            CreateColumnsPages(pageFactory);

            CreateValvePages(pageFactory);

            CreateHeatersPages(pageFactory);
        }

        #region GC TYPE AND SETTINGS

        private IDeviceModel CreateChromeleonDriver(IEditorPlugIn plugIn)
        {
            return plugIn.DeviceModels.Add(plugIn.Symbol, Res.gc_oven);
        }

        private IDeviceModel CreateOvenDriver(IEditorPlugIn plugIn)
        {
            var ovenDriver = plugIn.DeviceModels.Add(plugIn.Symbol, Res.gc_oven);

            // PageCaptionOven is used as a format string with the GC name as its argument;
            // ConfigureOven formats the same resource for the page caption.
            ovenDriver.DeviceName = string.Format(CultureInfo.CurrentCulture,
                Res.PageCaptionOven, plugIn.Symbol.Name);

            return ovenDriver;
        }
        
        private void CreateFluidicDriver(IEditorPlugIn plugIn)
        {
            var fluidicDriver = plugIn.DeviceModels.Add(plugIn.Symbol, Res.fluidic_setup);

            // Create and add "Fluidic Setup" page
            var page = fluidicDriver.CreatePage(new FluidicSetupPage(this), Res.CaptionFluidicSetup, plugIn.Symbol);
            fluidicDriver.WizardPages.Add(page, (WizardPageOrder) 1024);
        }

        private void ConfigureOven(IEditorPlugIn plugIn, IDeviceModel driver, IDeviceModel ovenDriver)
        {
            // Register the GC as "ready for inject" device
            plugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add(plugIn.Symbol);

            // General page (GC related parameters)
            var generalPage = new GCGeneralPage(m_GcSystem);
            // The general page is the first entry in m_Pages, so GetPages<GCGeneralPage> can find
            // it.
            m_Pages.Add(generalPage);
            var page = driver.CreatePage(generalPage,
                string.Format(Res.PageCaptionOven, m_GcSystem.Name), m_GcSystem);
            driver.WizardPages.Add(page, (WizardPageOrder) 1280);

            // The same page object created above is placed both in the wizard and in this editor
            // device view.
            var editorDeviceView = ovenDriver.EditorDeviceViews.Add((EditorViewOrder) 1280);
            editorDeviceView.Pages.Add(page);
        }

        #endregion

        #region CREATE PAGES

        private GcPageFactory CreatePageFactory(IEditorPlugIn plugIn)
        {
            // Pass the page factory to all internal pages
            return new GcPageFactory(plugIn);
        }
        
        private void CreateSamplerPages(IEditorPlugIn plugIn, GcPageFactory pageFactory)
        {
            // With no sampler devices, no sampler pages are made and no handler is attached, so
            // m_SamplerPages stays unset.
            if (m_SamplerDevices != null && m_SamplerDevices.Count > 0)
            {
                // The pages are assigned before the handler is attached, so the handler has them
                // by the time it can run.
                m_SamplerPages = pageFactory.CreateSamplerPages(m_SamplerDevices, this);

                //register on the event ApplyDeviceSelection
                //and trigger page enabled/disabled
                plugIn.System.InjectorSubsystem.InjectorDevices.OnApplyInjectorSelection += InjectorDevice_OnApplyDeviceSelection;

                if (m_SamplerPages != null)
                {
                    m_Pages.AddRange(m_SamplerPages);
                }
            }
        }

        private void CreateInletPages(IEditorPlugIn plugIn, GcPageFactory pageFactory)
        {
            if (m_InletDevices != null && m_InletDevices.Count > 0)
            {
                var inletPages = pageFactory.CreateInletPages(m_InletDevices, this);
                m_Pages.AddRange(inletPages);
            }
        }

        private void CreateDetectorPages(IEditorPlugIn plugIn, GcPageFactory pageFactory)
        {
            if (m_Channels != null && m_Channels.Count > 0)
            {
                m_Pages.AddRange(pageFactory.CreateDetectorPages(m_Channels, this));
            }
        }

        private void CreateColumnsPages(GcPageFactory pageFactory)
        {
            if (m_ColumnDevices != null && m_ColumnDevices.Count > 0)
            {
                // One page covers all column devices together, unlike inlets and detectors, which
                // get a list of pages.
                m_Pages.Add(pageFactory.CreateColumnsPage(m_ColumnDevices));
            }
        }

        private void CreateValvePages(GcPageFactory pageFactory)
        {
            if (m_ValveDevices != null && m_ValveDevices.Count > 0)
            {
                // The returned value is not added to m_Pages, so GetPages cannot see valve pages;
                // the heater call below is the same.
                pageFactory.CreateValvePages(m_ValveDevices);
            }
        }

        private void CreateHeatersPages(GcPageFactory pageFactory)
        {
            if (m_HeaterDevices != null && m_HeaterDevices.Count > 0)
            {
                pageFactory.CreateHeatersPage(m_HeaterDevices);
            }
        }

        #endregion
        
        /// <summary>
        /// Each sampler page's PageEnabled follows the Selected flag of its basic injector
        /// component's device. Every entry of m_SamplerPages is taken to be a SamplerPage.
        /// </summary>
        private void InjectorDevice_OnApplyDeviceSelection(object sender, InjectorSelectionChangeArgs e)
        {
            foreach (var page in m_SamplerPages)
            {
                var samplerpage = page as SamplerPage;
                var basicInjectorSet = samplerpage.GetBasicInjectorComponent();
                var enabled = basicInjectorSet.InjectorDevice.Selected;
                samplerpage.PageEnabled = enabled;
            }
        }

        #region FILL DEVICE AND CHANNEL LISTS

        /// <summary>
        /// Each Fill method scans the GC's child devices on its own, so one device can land in
        /// several lists; for example, a device with both SeptumPurgeFlow and SyringeVolume is
        /// counted as a column and as a sampler.
        /// </summary>
        private void FillInletList()
        {
            foreach (var symbol in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                // A device that has Type and EFCType but also DetReady is skipped here.
                var detReadySymbol = symbol.Child("DetReady");
                var efcTypesym = symbol.Child("EFCType");

                //inlet must have Type and EFCType but no DetReady
                if ((symbol.Child("Type") != null) && (efcTypesym != null) && (detReadySymbol == null))
                {
                    m_InletDevices.Add(symbol as IDevice);
                }
            }
        }

        private void FillColumnList()
        {
            foreach (var symbol in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                if (symbol.Child("SeptumPurgeFlow") != null)
                {
                    m_ColumnDevices.Add(symbol as IDevice);
                }
            }
        }

        private void FillSamplerList()
        {
            foreach (var symbol in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                // Any child device exposing a SyringeVolume symbol is treated as a sampler.
                if (symbol.Child("SyringeVolume") != null)
                {
                    m_SamplerDevices.Add(symbol as IDevice);
                }
            }
        }

        /// Fill list of detector channels
        private void FillChannelList()
        {
            foreach (ISymbol sym in m_GcSystem.ChildrenOfType(SymbolType.Channel))
            {
                // Channels are read directly from the GC symbol, not from its child devices.
                m_Channels.Add(sym as IChannel);
            }
        }
        
        private void FillValveList()
        {
            foreach (var symbol in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                // valves
                var state = symbol.Child("State");
                var duration = symbol.Child("Duration");
                // Both State and Duration must be present; a device with only State is not a
                // valve.
                if (state != null && duration != null)
                {
                    m_ValveDevices.Add(symbol as IDevice);
                }
            }
        }

        private void FillHeaterList()
        {
            foreach (var symbol in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                // heaters
                var ovenReady = symbol.Child("OvenReady");
                var heaterType = symbol.Child("Type");
                // Heaters need OvenReady and must lack Type; inlets require Type, so no device is
                // ever both an inlet and a heater.
                if (ovenReady != null && heaterType == null)
                {
                    m_HeaterDevices.Add(symbol as IDevice);
                }
            }
        }

        #endregion

        #region PAGE HELPER METHODS

        /// <summary>
        /// Returns null when no pages exist or filtering throws; otherwise returns a new list,
        /// possibly empty, of the stored pages assignable to T, in the order they were added
        /// (general page first, then sampler, inlet, detector and column pages).
        /// </summary>
        internal ICollection<IGcPage> GetPages<T>()
        {
            if (m_Pages == null || m_Pages.Count == 0)
            {
                return null;
            }
            try
            {
                List<IGcPage> pages = m_Pages.FindAll((IGcPage elem) => elem is T);
                return pages;
            }
            catch (Exception)
            {
            }
            return null;
        }

        internal IList<IDevice> GetColumnDevices()
        {
            // Returns the live field, so callers see later Clear and refill from Initialize.
            return m_ColumnDevices;
        }

        internal IList<IDevice> GetInletDevices()
        {
            return m_InletDevices;
        }

        #endregion

        #region METHOD HELPER

        /// <summary>
        /// With any null argument it does nothing. Otherwise it gathers every symbol step across
        /// all time steps of the method's stages and keeps the steps whose symbol is in the list
        /// and has owner as an ancestor.
        /// </summary>
        internal static void DeleteTimeTableSteps(IList<ISymbol> symbols, ISymbol owner, IEditMethod method)
        {
            if (symbols == null || owner == null || method == null)
            {
                return;
            }
            (from c in
                 (from timeStep in method.Stages.GetAllTimeSteps()
                     from symbolStep in timeStep.SymbolSteps
                     select new {timeStep, symbolStep})
             where symbols.Contains(c.symbolStep.Symbol) && BelongsToOwner(c.symbolStep.Symbol, owner)
             select c.symbolStep).ToList().ForEach(elem => { elem.Remove(); });
        }

        /// <summary>
        /// True only if owner is a strict ancestor, compared by reference: for a chain A→B→C, the
        /// symbol C with owner A walks B and then A, and returns true; C with owner C returns
        /// false, because the walk starts at the parent.
        /// </summary>
        internal static bool BelongsToOwner(ISymbol symbol, ISymbol owner)
        {
            if (symbol != null && owner != null)
            {
                ISymbol parent = symbol.Parent;
                for (; parent != null && parent != owner; parent = parent.Parent)
                {
                }
                // After the loop, parent is either null or owner, so this reduces to parent !=
                // null.
                return parent != null && parent == owner;
            }
            return false;
        }

        #endregion
    }
}
