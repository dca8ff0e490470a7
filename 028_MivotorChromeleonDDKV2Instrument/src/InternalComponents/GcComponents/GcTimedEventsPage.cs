using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents
{
    /// <summary>
    /// The timed events of a GC device: a time table of the given properties (valve positions,
    /// timed pressures, ...) with buttons to add, insert and remove rows. A plug-in page places it;
    /// the editor initializes it together with that page.
    /// </summary>
    public class GcTimedEventsPage : UserControl, IInitPage, IGcPage
    {
        private readonly IDevice m_Device;
        private readonly List<TimeGridColumnInfoCore> m_Columns;
        private readonly TimeGrid m_Grid = new TimeGrid { Name = "m_Grid", BorderStyle = BorderStyle.FixedSingle };
        private readonly Button m_ButtonAdd = new Button { Name = "m_ButtonAdd", Text = "Add Row", Size = new Size(90, 23) };
        private readonly Button m_ButtonInsert = new Button { Name = "m_ButtonInsert", Text = "Insert Row", Size = new Size(90, 23) };
        private readonly Button m_ButtonRemove = new Button { Name = "m_ButtonRemove", Text = "Remove Rows", Size = new Size(90, 23) };
        private IPage m_Page;

        public GcTimedEventsPage(IDevice device, List<TimeGridColumnInfoCore> columns)
        {
            m_Device = device;
            m_Columns = columns ?? new List<TimeGridColumnInfoCore>();

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 29 };
            buttons.Controls.AddRange(new Control[] { m_ButtonAdd, m_ButtonInsert, m_ButtonRemove });
            m_Grid.Dock = DockStyle.Fill;
            Controls.Add(m_Grid);
            Controls.Add(buttons);

            m_ButtonAdd.Click += (s, e) => m_Grid.AddRow();
            m_ButtonInsert.Click += (s, e) => m_Grid.InsertRowAtSelection();
            m_ButtonRemove.Click += (s, e) => m_Grid.RemoveSelectedRows();
            m_Grid.SelectionChanged += (s, e) => UpdateButtons();
            m_Grid.CurrentCellMoved += (s, e) => UpdateButtons();
            m_Grid.HasErrorChanged += (s, e) => UpdateButtons();
            UpdateButtons();
        }

        /// <summary>Columns for the device's children of these names; names the device lacks are left out.</summary>
        public GcTimedEventsPage(IDevice device, List<string> symbolNames)
            : this(device, (symbolNames ?? new List<string>()).Select(name => device.Child(name)).Where(symbol => symbol != null)
                .Select(symbol => new TimeGridColumnInfoCore(symbol)).ToList())
        {
        }

        void IInitPage.Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            if (m_Columns.Count > 0)
            {
                m_Grid.Init(page.Component, m_Columns);
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            m_ButtonAdd.Enabled = m_Grid.DataManager != null && m_Grid.DataValid;
            m_ButtonInsert.Enabled = m_Grid.DataManager != null && m_Grid.CanInsertRowAtSelection;
            m_ButtonRemove.Enabled = m_Grid.DataManager != null && m_Grid.CanRemoveSelectedRows;
        }

        #region IGcPage

        public string DeviceName
        {
            get { return m_Device == null ? string.Empty : m_Device.Name; }
        }

        public int? GcSide
        {
            get { return GcPageHelper.GetGcSideAttributeValue(m_Device); }
        }

        public bool ShowPageInWizard
        {
            set
            {
                if (m_Page != null)
                {
                    m_Page.Visible = value;
                }
            }
        }

        /// <summary>Enables or disables the table (and the page that holds it).</summary>
        public bool PageEnabled
        {
            set
            {
                Enabled = value;
                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                }
            }
        }

        public IDevice Device
        {
            get { return m_Device; }
        }

        #endregion IGcPage
    }
}
