using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// A property column of the channel table: the property below each channel and its caption
    /// (with the property's unit unless addPhysicalUnitname is false).
    /// </summary>
    public class ChannelGridColumnInfo
    {
        public ChannelGridColumnInfo(string propertyName, string displayName, bool addPhysicalUnitname)
        {
            Core = new ChannelGridColumnInfoCore(propertyName, displayName, addPhysicalUnitname);
        }

        public ChannelGridColumnInfo(string propertyName, string displayName)
        {
            Core = new ChannelGridColumnInfoCore(propertyName, displayName);
        }

        internal ChannelGridColumnInfoCore Core { get; private set; }

        public string PropertyName => Core.PropertyName;

        public string DisplayName => Core.DisplayName;
    }

    /// <summary>A row of the channel table: a channel with its editor.</summary>
    public class ChannelGridRowInfo
    {
        public ChannelGridRowInfo(IChannelEditor channelEditor)
        {
            Core = new ChannelGridRowInfoCore(channelEditor);
        }

        internal ChannelGridRowInfoCore Core { get; private set; }
    }

    /// <summary>
    /// Public wrapper of the channel table for plug-in pages: one row per channel with its
    /// activation, acquisition on / off times and the channel's properties.
    /// </summary>
    public class ChannelGridControl : UserControl
    {
        private readonly ChannelGrid m_Grid;

        public ChannelGridControl()
        {
            m_Grid = new ChannelGrid { Dock = DockStyle.Fill, Name = "m_Grid", BorderStyle = BorderStyle.FixedSingle };
            m_Grid.CellValueChanged += (s, e) => CellValueChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(m_Grid);
        }

        /// <summary>Raised after a cell's new value was taken.</summary>
        public event EventHandler CellValueChanged;

        public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<ChannelGridColumnInfo> columns)
        {
            m_Grid.Init(parentComponent, channels, columns.Select(c => c.Core).ToList());
        }

        public void Init(IEditorComponent parentComponent, IEnumerable<ChannelGridRowInfo> rows, IEnumerable<ChannelGridColumnInfo> columns)
        {
            m_Grid.Init(parentComponent, rows.Select(r => r.Core).ToList(), columns.Select(c => c.Core).ToList());
        }

        public IList<IChannelEditor> ChannelsEditors => m_Grid.ChannelsEditors;

        public bool AcquisitionTimesVisible
        {
            get { return m_Grid.AcquisitionTimesVisible; }
            set { m_Grid.AcquisitionTimesVisible = value; }
        }

        public bool AcquisitionOnEnabled
        {
            get { return m_Grid.AcquisitionOnEnabled; }
            set { m_Grid.AcquisitionOnEnabled = value; }
        }

        /// <summary>The value of a channel's property as the table edits it (null for a missing property).</summary>
        public ISymbolValue GetSymbolValue(string propertyName, int channelIndex) => m_Grid.GetSymbolValue(propertyName, channelIndex);
    }
}
