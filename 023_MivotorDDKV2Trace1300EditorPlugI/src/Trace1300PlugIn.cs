/*
 * Builds the instrument method editor pages for a GC system device. Initialize takes the system
 * symbol and sorts its child devices and channels into typed lists by which child properties they
 * have. It then creates the oven and fluidic setup pages directly and asks the page factory for
 * inlet, carrier, column, detector, valve, heater and GSV pages. The created pages stay in
 * m_Pages, apart from the column configuration control, so that GetPages and
 * SetAllPagesDefaultValues can reach them later. The static helpers remove time table steps for
 * symbols under a given owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties;
using Brimerel.GCMS.GC;
using System.IO;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    /// <summary>
    /// The DriverID attribute ties this plug-in to the driver registered under that ID.
    /// </summary>
    [DriverID("TRACE1300Series")]
    public class Trace1300PlugIn : IInitEditorPlugIn
    {
        private IDevice m_GcSystem;

        /// <summary>
        /// Each list is filled by one of the Fill methods and then handed to the page factory. The
        /// inlet, carrier, column and heater lists are filled independently, so one device can
        /// appear in several of them.
        /// </summary>
        private readonly List<IDevice> m_Devices;
        private readonly List<IDevice> m_InletDevices;
        private readonly List<IDevice> m_AuxCarrierDevices;
        private readonly List<IDevice> m_AllColumnDevices;
        private readonly List<IDevice> m_GsvDevices;
        private readonly List<IChannel> m_Channels;
        private readonly List<IDevice> m_ValveDevices;
        private readonly List<IDevice> m_HeaterDevices;

        private List<IGcPage> m_Pages;
        private System.Windows.Forms.Control m_ColumnConfigPage;      //  Only use for servicing the defaults dialog box

        private bool m_HidePageSetDefaultsButtons;

        public enum UsedColumnSide { Inlet_1, Inlet_2, Both };

        public Trace1300PlugIn()
        {
            m_Devices = new List<IDevice>();
            m_Channels = new List<IChannel>();
            m_InletDevices = new List<IDevice>();
            m_AuxCarrierDevices = new List<IDevice>();
            m_AllColumnDevices = new List<IDevice>();
            m_GsvDevices = new List<IDevice>();
            m_ValveDevices = new List<IDevice>();
            m_HeaterDevices = new List<IDevice>();
        }

        /// <summary>
        /// Must run before GetPages or SetAllPagesDefaultValues, because m_Pages is created here.
        /// Every list is cleared first so that a repeated call rebuilds the pages rather than
        /// adding duplicate devices.
        /// </summary>
        public void Initialize(IEditorPlugIn plugIn)
        {
            m_GcSystem = plugIn.Symbol as IDevice;
            m_Pages = new List<IGcPage>();
            m_ValveDevices.Clear();
            m_Channels.Clear();
            m_InletDevices.Clear();
            m_AuxCarrierDevices.Clear();
            m_AllColumnDevices.Clear();
            m_Devices.Clear();
            m_GsvDevices.Clear();
            m_HeaterDevices.Clear();

            // The lists must be filled before any page is created, because the factory calls below
            // take them as input.
            FillInletList();
            FillCarrierList();
            FillColumnList();
            FillChannelList();
            FillValveList();
            FillHeaterList();

            var gcSystemDevice = plugIn.DeviceModels.Add(
                plugIn.Symbol,
                Resources.gc_oven);

            var gcOvenDeviceModel = plugIn.DeviceModels.Add(
                plugIn.Symbol,
                Resources.gc_oven);

            gcOvenDeviceModel.DeviceName = string.Format(
                                                            CultureInfo.CurrentCulture,
                                                            Resources.PageCaptionOven,
                                                            plugIn.Symbol.Name);

            plugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add(plugIn.Symbol);

            var ovenDeviceView =
                gcOvenDeviceModel.EditorDeviceViews.Add(
                   EditorViewOrder.Primary);
            // The oven page is the first entry in m_Pages and is built with the edit mode of the
            // system device model's method.
            GCGeneralPage ovenDevicePage =
              new GCGeneralPage(m_GcSystem, this, gcSystemDevice.Component.EditMethod.Mode);
            m_Pages.Add(ovenDevicePage);


            IPage ovenPage = gcSystemDevice.CreatePage(
                ovenDevicePage,
                string.Format(
                    Resources.PageCaptionOven, m_GcSystem.Name),
                m_GcSystem);
            // The same page object is registered both as a generic wizard page and on the primary
            // editor view.
            gcSystemDevice.WizardPages.Add(ovenPage,
                                           WizardPageOrder.Generic);
            ovenDeviceView.Pages.Add(ovenPage);

            var pagefactory = new GcPageFactory(plugIn);

            var fluidicSetupModel = plugIn.DeviceModels.Add(
                plugIn.Symbol,
                Resources.fluidic_setup);

            // VeryFirst puts the fluidic setup page ahead of every other wizard page.
            fluidicSetupModel.WizardPages.Add(fluidicSetupModel.CreatePage(
                new FluidicSetupPage(this),
                Resources.CaptionFluidicSetup,
                plugIn.Symbol),
                WizardPageOrder.VeryFirst);

            if (m_InletDevices != null && m_InletDevices.Count > 0)
            {
                var hmd = pagefactory.CreateInletPages(m_InletDevices, this);

                m_Pages.AddRange(hmd);
            }
            if (m_AuxCarrierDevices != null && m_AuxCarrierDevices.Count > 0)
            {
                m_Pages.AddRange(pagefactory.CreateAuxCarrierPages(m_AuxCarrierDevices, this));
            }
            if (m_AllColumnDevices != null && m_AllColumnDevices.Count > 0)
            {
                // The column configuration control is kept outside m_Pages, so GetPages never
                // returns it and defaults must be applied to it separately.
                m_ColumnConfigPage = pagefactory.CreateColumnConfigurationPage(m_AllColumnDevices, this);
            }
            if (m_Channels != null && m_Channels.Count > 0)
            {
                m_Pages.AddRange(pagefactory.CreateDetectorPages(m_Channels, this));
            }
            if (m_ValveDevices != null && m_ValveDevices.Count > 0)
            {
                m_Pages.AddRange(pagefactory.CreateValvePages(m_ValveDevices, this));
            }
            if (m_HeaterDevices != null && m_HeaterDevices.Count > 0)
            {
                m_Pages.Add(pagefactory.CreateHeatersPage(m_HeaterDevices, this));
            }
            if (m_GsvDevices != null && m_GsvDevices.Count > 0)
            {
                m_Pages.Add(pagefactory.CreateGsvPage(m_GsvDevices, this));
            }
        }

        /// <summary>
        /// Returns the pages of type T as a new list. It returns null, not an empty list, when no
        /// pages exist or the filtering throws, so callers must check for null. Example:
        /// GetPages&lt;GCGeneralPage&gt;() after Initialize yields a one-item list holding the oven
        /// page.
        /// </summary>
        internal ICollection<T> GetPages<T>()
        {
            if (m_Pages == null || m_Pages.Count == 0)
            {
                return null;
            }
            try
            {
                return m_Pages.OfType<T>().ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void FillInletList()
        {
            // Any direct device child that has an InletType child counts as an inlet.
            foreach (var symb in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                if (symb.Child("InletType") != null)
                {
                    m_InletDevices.Add(symb as IDevice);
                }
            }
        }
        private void FillCarrierList()
        {
            foreach (var symb in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                if (symb.Child("TimedCarrierCtrl") != null)
                {
                    m_AuxCarrierDevices.Add(symb as IDevice);
                }
            }
        }

        private void FillColumnList()
        {
            foreach (var symb in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                if (symb.Child("ColumnType") != null)
                {
                    m_AllColumnDevices.Add(symb as IDevice);
                }
            }
        }

        private void FillChannelList()
        {
            // Every channel child is taken, with no property check.
            foreach (var symb in m_GcSystem.ChildrenOfType(SymbolType.Channel))
            {
                m_Channels.Add(symb as IChannel);
            }
        }

        private void FillValveList()
        {
            foreach (var symb in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                // A device with State and either On or Off is a valve. Because of the else, a
                // device that also has InjectFor goes only to the valve list and never to the GSV
                // list.
                if (symb.Child("State") != null &&
                    (symb.Child("On") != null || symb.Child("Off") != null))
                {
                    m_ValveDevices.Add(symb as IDevice);
                }
                else if (symb.Child("InjectFor") != null)
                {
                    m_GsvDevices.Add(symb as IDevice);
                }
            }
        }

        private void FillHeaterList()
        {
            foreach (var symb in m_GcSystem.ChildrenOfType(SymbolType.Device))
            {
                if (symb.Child("HeaterType") != null)
                {
                    m_HeaterDevices.Add(symb as IDevice);
                }
            }
        }

        /// <summary>
        /// Removes every time step entry whose symbol is in symbols and lies somewhere below owner.
        /// If any argument is null, it does nothing.
        /// </summary>
        internal static void DeleteTimeTableSteps(IList<ISymbol> symbols, ISymbol owner, IEditMethod method)
        {
            if (symbols == null || owner == null || method == null)
            {
                return;
            }

            method.Stages.GetAllTimeSteps()
                .SelectMany(timeStep => timeStep.SymbolSteps,
                            (timeStep, symbolStep) => new { timeStep, symbolStep })
                .Where(b => symbols.Contains(b.symbolStep.Symbol) && BelongsToOwner(b.symbolStep.Symbol, owner))
                .Select(b => b.symbolStep)
                .ToList()
                .ForEach(elem => elem.Remove());
        }

        /// <summary>
        /// Walks up the parent chain starting from the symbol's parent. The symbol itself is never
        /// compared, so BelongsToOwner(owner, owner) is false unless owner is its own ancestor.
        /// Example: with the chain column, then inlet, then GC system, a column checked against the
        /// GC system climbs two levels and returns true.
        /// </summary>
        internal static bool BelongsToOwner(ISymbol symbol, ISymbol owner)
        {
            if (symbol != null && owner != null)
            {
                var parent = symbol.Parent;
                while (parent != null && parent != owner)
                {
                    parent = parent.Parent;
                }
                return parent != null && parent == owner;
            }

            return false;
        }

        internal bool HidePageSetDefaultsButtons
        {
            get { return m_HidePageSetDefaultsButtons; }
            set { m_HidePageSetDefaultsButtons = value; }
        }

        /// <summary>
        /// One IMEPageDefaults instance is shared by every page and by the column page, so all of
        /// them apply the same default set.
        /// </summary>
        internal void SetAllPagesDefaultValues()
        {
            IMEPageDefaults dList = new IMEPageDefaults();

            foreach (IGcPage page in m_Pages)
            {
                ISupportIMEPageDefaults defPage = page as ISupportIMEPageDefaults;
                if (!(defPage is null))
                    defPage.ApplyDefaults(dList);
            }

            // The column configuration control is handled here because it is not in m_Pages.
            ISupportIMEPageDefaults defaultColumnPage = m_ColumnConfigPage as ISupportIMEPageDefaults;
            if (!(defaultColumnPage is null))
                defaultColumnPage.ApplyDefaults(dList);
        }

        /// <summary>
        /// Builds the embedded resource name from this class's namespace, so moving the class to
        /// another namespace breaks the lookup. GetManifestResourceStream returns null when the
        /// name is not found, and the caller owns and must dispose the returned stream.
        /// </summary>
        internal Stream EditorDescriptionStream
        {
            get
            {
                var type = GetType();
                return type.Assembly.GetManifestResourceStream(type.Namespace + ".Resources.TRACE1300EditorDescription.xml");
            }
        }

        /// <summary>
        /// Maps the default unit of the device's Pressure.Nominal property to PressureUnits. The
        /// property must be numeric and the unit must be bar, kPa or psi. Any other unit, or a
        /// missing or non-numeric property, leaves the enum's zero value.
        /// </summary>
        internal PressureUnits GetPressureUnits(IDevice device)
        {
            PressureUnits pressureUnits = 0;

            if (device.Child("Pressure.Nominal") is INumericProperty enteredPressure)
                switch (enteredPressure.DataType.DefaultUnit)
                {
                    case "bar":
                        pressureUnits = PressureUnits.bar;
                        break;
                    case "kPa":
                        pressureUnits = PressureUnits.kPa;
                        break;
                    case "psi":
                        pressureUnits = PressureUnits.psi;
                        break;
                }
            return pressureUnits;
        }
    }
}
