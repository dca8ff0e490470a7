using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>Controls the enable state of a page's controls (kept by the page for its owner).</summary>
    public interface IPageEnableController
    {
    }

    /// <summary>The time table became visible (some channel is activated) or hidden (none is).</summary>
    public class VisibilityChangedEventArgs : EventArgs
    {
        public VisibilityChangedEventArgs(bool visible) { Visible = visible; }

        public bool Visible { get; private set; }
    }

    /// <summary>The values of a valid time table row: its channel, time and one value per column (null where empty).</summary>
    public class ChannelTimeGridRowValues
    {
        internal ChannelTimeGridRowValues(ChannelTimeGridRowValuesCore core) { Core = core; }

        internal ChannelTimeGridRowValuesCore Core { get; private set; }

        public IChannelDescription Channel => Core.Channel;

        public ICollection<ISymbolValue> Values => Core.Values;

        public MethodTime Time => Core.Time;
    }

    /// <summary>
    /// Public wrapper of the channel time table for a detector's time table page: rows of time,
    /// channel and the channels' properties, written as steps at the row's time. The table is shown
    /// while at least one of the detector's channels is activated. The editor binds it to its page's
    /// component like the symbol controls (SymbolPath "TimeTable"); rows are added and deleted with
    /// its buttons, cells are typed into as in any grid.
    /// </summary>
    public class DetectorTimeTablePage : UserControl, ISymbolBoundControl
    {
        private readonly Label m_LabelTitle;
        private readonly ChannelTimeGrid m_Grid;
        private IDetector m_Detector;
        private IList<ChannelGridColumnInfo> m_Columns;
        private bool m_TableVisible = true;

        public DetectorTimeTablePage()
        {
            m_Grid = new ChannelTimeGrid { Dock = DockStyle.Fill, Name = "m_Grid", BorderStyle = BorderStyle.FixedSingle };
            m_LabelTitle = new Label { Dock = DockStyle.Top, Name = "m_LabelTitle", AutoSize = false, Height = 0 };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, Name = "m_PanelButtons" };
            var add = new Button { Name = "m_ButtonAdd", Text = "Add", AutoSize = true };
            var delete = new Button { Name = "m_ButtonDelete", Text = "Delete", AutoSize = true };
            add.Click += (s, e) => m_Grid.AddRow();
            delete.Click += (s, e) => m_Grid.RemoveSelectedRows();
            buttons.Controls.AddRange(new Control[] { add, delete });
            Controls.Add(m_Grid);
            Controls.Add(buttons);
            Controls.Add(m_LabelTitle);
        }

        /// <summary>Raised when the table is shown or hidden with the activation of the detector's channels.</summary>
        public event EventHandler<VisibilityChangedEventArgs> OnVisibilityChanged;

        public IPageEnableController EnableController { get; set; }

        public string TableTitle
        {
            get { return m_LabelTitle.Text; }
            set
            {
                m_LabelTitle.Text = value;
                m_LabelTitle.Height = string.IsNullOrEmpty(value) ? 0 : 20;
            }
        }

        public bool ShowChannelColumn
        {
            get { return !m_Grid.Cols.Hidden[2]; }
            set { m_Grid.Cols.Hidden[2] = !value; }
        }

        /// <summary>The detector whose channels the table edits and the channel properties shown as columns.</summary>
        public void Init(IDetector detector, IList<ChannelGridColumnInfo> propertiesToEdit)
        {
            m_Detector = detector ?? throw new ArgumentNullException(nameof(detector));
            m_Columns = propertiesToEdit ?? throw new ArgumentNullException(nameof(propertiesToEdit));
        }

        /// <summary>The valid rows of the table, sorted by time.</summary>
        public IList<ChannelTimeGridRowValues> GetGridRowValues() =>
            m_Grid.DataManager == null ? new List<ChannelTimeGridRowValues>() : m_Grid.GetRowValues().Select(r => new ChannelTimeGridRowValues(r)).ToList();

        public string SymbolPath => m_Detector == null ? null : "TimeTable";

        public bool IsBound { get; private set; }

        /// <summary>Fills the table from the page's component, and follows the channels' activation.</summary>
        public void Bind(IEditorComponent pageComponent)
        {
            m_Grid.Init(pageComponent, m_Detector.Channels, m_Columns.Select(c => c.Core));
            foreach (IChannelDescription channel in m_Detector.Channels)
            {
                var extensions = channel as IChannelDescriptionExtensions;
                if (extensions == null)
                    continue;
                if (extensions.GetChannelEditor() != null)
                    extensions.GetChannelEditor().ActivatedChanged += (s, e) => UpdateVisibility();
                else
                    extensions.OnChannelEditorCreated += (s, e) =>
                    {
                        extensions.GetChannelEditor().ActivatedChanged += (s2, e2) => UpdateVisibility();
                        UpdateVisibility();
                    };
            }
            IsBound = true;
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            bool visible = m_Detector.Channels.Any(c => (c as IChannelDescriptionExtensions)?.GetChannelEditor()?.Activated ?? c.InitiallyActivated);
            if (visible == m_TableVisible)
                return;
            m_TableVisible = visible;
            Visible = visible;
            OnVisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs(visible));
        }

        /// <summary>Text is typed into the table's cells, not into the table as a whole: this input is ignored.</summary>
        public void EnterText(string text)
        {
        }

        public string Describe() => "TimeTable" + (m_TableVisible ? "" : " (hidden)") + ": " + GetGridRowValues().Count + " rows";
    }
}
