/*
 * Builds a timed-events grid page for one detector device, with a column for each of the Autozero,
 * Range and BeadPower properties the device has, in that order. When the device has none of them
 * the page is disabled and hidden at Initialize, and PageEnabled and ShowPageInWizard do nothing.
 * Disabling the page removes the method's time table steps for the handled symbols, so Initialize
 * must have supplied the edit method first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Cyvora.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    public partial class DetectorTimedEventsPage : UserControl, IInitPage, IGcPage
    {
        /// <summary>
        /// Names of device children that may become grid columns.
        /// </summary>
        internal static class DetectorProperties
        {
            public const string Range = "Range";
            public const string Autozero = "Autozero";
            public const string BeadPower = "BeadPower";
        }

        private readonly IDevice m_Device;
        private IEditorComponent m_EditorComponent;
        private IPage m_Page;
        private readonly Boolean m_DisplayPage;
        private readonly GcTimedEventsPage m_TimedEventsPage;
        private IEditMethod m_EditMethod;
        /// <summary>
        /// Symbols whose timed steps belong to this page and are deleted when it is disabled.
        /// </summary>
        private readonly List<ISymbol> m_HandledSymbols;

        #region Constructors

        //Don't remove this, the designer needs it
        public DetectorTimedEventsPage()
        {
            // Leaves m_Device null and m_DisplayPage false, so this instance never shows a grid.
            InitializeComponent();
        }

        public DetectorTimedEventsPage(IDevice device)
        {
            InitializeComponent();
            m_Device = device;

            var gridColumns = new List<TimeGridColumnInfoCore>();
            // Each property is added only if the device exposes it; a device with only Range gets
            // one column.
            if (m_Device.Child(DetectorProperties.Autozero) != null)
            {
                gridColumns.Add(new TimeGridColumnInfoCore(m_Device.Child(DetectorProperties.Autozero),
                    DetectorLabels.Autozero));
            }
            if (m_Device.Child(DetectorProperties.Range) != null)
            {
                gridColumns.Add(new TimeGridColumnInfoCore(m_Device.Child(DetectorProperties.Range),
                    DetectorLabels.RangeHeadColumn));
            }
            if (m_Device.Child(DetectorProperties.BeadPower) != null)
            {
                gridColumns.Add(new TimeGridColumnInfoCore(m_Device.Child(DetectorProperties.BeadPower),
                    DetectorLabels.BeadPower));
            }

            m_HandledSymbols = new List<ISymbol>();
            foreach (var column in gridColumns)
            {
                // Looks each column's symbol up again on the device by name to build the list of
                // handled symbols.
                m_HandledSymbols.Add(device.Child(column.Symbol.Name));
            }

            // True exactly when at least one column was created; decides whether the grid exists
            // and whether the page shows.
            m_DisplayPage = m_HandledSymbols.Count > 0;

            if (m_DisplayPage)
            {
                // Created only when there are columns, so m_TimedEventsPage stays null otherwise.
                m_TimedEventsPage = new GcTimedEventsPage(m_Device, gridColumns) {Dock = DockStyle.Fill};
                Controls.Add(m_TimedEventsPage);
            }

        }

        #endregion

        #region IInitPage Members

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            var helpSupport = page as IPageHelpSupport;
            helpSupport.TopicId = HelpTopicId.MIMPageKey_DetectorPage;
            m_EditorComponent = page.Component;
            // Enabled and Visible both follow whether the device offered any grid column.
            page.Enabled = page.Visible = m_DisplayPage;
            page.Component.Enabled = m_DisplayPage;

            m_EditMethod = editMethod;
        }

        #endregion

        #region IGcPage members

        public String DeviceName
        {
            // Empty when built with the parameterless constructor.
            get { return m_Device == null ? string.Empty : m_Device.Name; }
        }

        public int? GcSide
        {
            // Side is read from an attribute of the device by the shared helper.
            get { return GcPageHelper.GetGcSideAttributeValue(m_Device); }
        }

        public bool ShowPageInWizard
        {
            set
            {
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
            get { return m_Device; }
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

        #endregion

        /// <summary>
        /// Enables or disables the editor component, the page and the grid; on disable it also
        /// clears the timed steps of the handled symbols from the method.
        /// </summary>
        private void ActivateDeactivatePage(bool state)
        {
            if (m_EditorComponent != null)
            {
                m_EditorComponent.Enabled = state;
            }
            if (m_Page != null)
            {
                m_Page.Enabled = state;
            }
            if (m_TimedEventsPage != null)
            {
                m_TimedEventsPage.PageEnabled = state;
                if (!state)
                {
                    // Uses m_EditMethod, which is set only in Initialize.
                    CyvoraPlugIn.DeleteTimeTableSteps(m_HandledSymbols, Device, m_EditMethod);
                    
                }
            }
        }
    }
}
