using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// A column of a time table: the property (or command) stepped in it and its caption.
    /// </summary>
    public class TimeGridColumnInfo
    {
        public ISymbol Property { get; set; }

        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Public wrapper of the time table grid for plug-in pages: one row per time, one column per
    /// property; edits are written as steps at the row's time.
    /// </summary>
    public class TimeGridControl : UserControl
    {
        private readonly TimeGrid m_Grid;

        public TimeGridControl()
        {
            m_Grid = new TimeGrid { Dock = DockStyle.Fill, Name = "m_Grid", BorderStyle = BorderStyle.FixedSingle };
            m_Grid.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
            m_Grid.CurrentCellMoved += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
            m_Grid.HasErrorChanged += (s, e) => HasErrorChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(m_Grid);
        }

        /// <summary>Raised when the selected rows or the current row change.</summary>
        public event EventHandler SelectionChanged;

        /// <summary>Raised when a cell gets or loses an input error.</summary>
        public event EventHandler HasErrorChanged;

        public void Init(IEditorComponent parentComponent, IEnumerable<TimeGridColumnInfo> columns)
        {
            m_Grid.Init(parentComponent, columns.Select(c => new TimeGridColumnInfoCore(c.Property, c.DisplayName)).ToList());
        }

        public bool DataValid => m_Grid.DataValid;
        public bool CanInsertRowAtSelection => m_Grid.CanInsertRowAtSelection;
        public bool CanRemoveSelectedRows => m_Grid.CanRemoveSelectedRows;
        public void AddRow() => m_Grid.AddRow();
        public void InsertRowAtSelection() => m_Grid.InsertRowAtSelection();
        public void RemoveSelectedRows() => m_Grid.RemoveSelectedRows();
        public void Sort() => m_Grid.Sort();
    }
}
