/*
 * Builds a timed-events page for an inlet device that is shown only when the device has at least
 * one of three timed symbols. The constructor collects those symbols and, if any exist, docks a
 * GcTimedEventsPage to fill the control. Initialize stores the page, editor component and edit
 * method, then enables or hides the page according to that result. ShowPageInWizard and
 * PageEnabled reach ActivateDeactivatePage only for a displayed page. Turning the page off there
 * also deletes the handled symbols' time table steps, and that call only receives an edit method
 * once Initialize has run.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    public partial class InletTimedEventsPage : UserControl, IInitPage, IGcPage
    {
        #region Fields and Properties

        private IEditorComponent m_EditorComponent;
        private readonly IDevice m_Device;
        private IPage m_Page;
        /// <summary>
        /// Set once in the constructor. It is true only when the device has at least one handled
        /// symbol, and it stays false for the parameterless constructor.
        /// </summary>
        private readonly bool m_DisplayPage;
        private readonly GcTimedEventsPage m_TimedEventsPage;
        private IEditMethod m_EditMethod;
        /// <summary>
        /// Holds the device children found among the candidate names. It is passed to
        /// DeleteTimeTableSteps so that only these symbols' steps are removed.
        /// </summary>
        private readonly List<ISymbol> m_HandledSymbols;

        #endregion Fields and Properties

        #region Constructor

        /// <summary>
        /// Default page constructor.
        /// </summary>
        public InletTimedEventsPage()
        {
            // Leaves m_Device, m_HandledSymbols and m_TimedEventsPage null and m_DisplayPage
            // false, so the wizard setters do nothing.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for the page with an inlet.
        /// </summary>
        /// <param name="device">Inlet symbol.</param>
        public InletTimedEventsPage(IDevice device)
        {
            InitializeComponent();

            m_Device = device;

            var possibleSymbolNames = new List<string>
                            {
                                "TimedCarrierCtrl", 
                                "TimedPressure",
                                "TimedFlow"
                            };

            m_HandledSymbols = new List<ISymbol>();
            foreach (string symbolName in possibleSymbolNames)
            {
                // Requires a non-null device. Missing children are skipped, so a device with only
                // "TimedFlow" yields one handled symbol.
                ISymbol symbol = m_Device.Child(symbolName);
                if (symbol != null)
                {
                    m_HandledSymbols.Add(symbol);
                }
            }

            // With the one-symbol example above, the count is 1 and the page is displayed. With
            // none found, no timed-events control is created.
            m_DisplayPage = m_HandledSymbols.Count > 0;
            if (this.m_DisplayPage)
            {
                // Receives all three candidate names, not only the ones found on the device.
                m_TimedEventsPage = new GcTimedEventsPage(m_Device, possibleSymbolNames)
                {
                    Dock = DockStyle.Fill
                };
                Controls.Add(m_TimedEventsPage);
            }
        }

        #endregion Constructor

        #region IInitPage Members

        /// <summary>
        /// Inits the page.
        /// </summary>
        /// <param name="page">Passed page.</param>
        /// <param name="editMethod">Passed edit method.</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;

            (page as IPageHelpSupport).TopicId = HelpTopicId.HID_TimedEventsInlet_Trace1300_UI;

            m_EditorComponent = page.Component;
            // A page without handled symbols is disabled and hidden in the editor, and its
            // component is disabled too.
            page.Enabled = page.Visible = m_DisplayPage;
            page.Component.Enabled = m_DisplayPage;
            m_EditMethod = editMethod;
        }

        #endregion IInitPage Members

        #region IGcPage Members

        public string DeviceName
        {
            get
            {
                return m_Device == null ? string.Empty : m_Device.Name;
            }
        }

        public int? GcSide
        {
            get
            {
                return GcPageHelper.GetGcSideAttributeValue(m_Device);
            }
        }

        public bool ShowPageInWizard
        {
            set
            {
                // When the page is not displayed, the value is ignored, so a hidden page stays
                // hidden.
                if (m_DisplayPage)
                {
                    ActivateDeactivatePage(value);
                    if (m_Page != null)
                    {
                        m_Page.Enabled = value;
                        m_Page.Visible = value;
                    }
                }
            }
        }

        public IDevice Device
        {
            get
            {
                return m_Device;
            }
        }

        public bool PageEnabled
        {
            set
            {
                if (m_DisplayPage)
                {
                    ActivateDeactivatePage(value);
                }
            }
        }

        #endregion IGcPage Members

        #region Private methods

        /// <summary>
        /// Activates or deactivates the page.
        /// </summary>
        /// <param name="state">True to activate.</param>
        private void ActivateDeactivatePage(bool state)
        {
            // Set Editor state
            if (m_EditorComponent != null)
            {
                m_EditorComponent.Enabled = state;
            }

            // Page state
            if (m_Page != null)
            {
                m_Page.Enabled = state;
            }

            if (m_TimedEventsPage != null)
            {
                m_TimedEventsPage.PageEnabled = state;

                // if off, remove all the time table steps
                // that were added or modified by m_TimedEventsPage
                if (!state)
                {
                    // Runs only on deactivation while the timed-events control exists, for example
                    // when the page is switched off in the wizard. The removal uses the edit
                    // method stored by Initialize.
                    Trace1300PlugIn.DeleteTimeTableSteps(m_HandledSymbols, this.Device, m_EditMethod);
                }
            }
        }

        #endregion Private methods
    }
}
