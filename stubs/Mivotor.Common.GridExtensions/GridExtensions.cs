// Stand-in for the maker's grid helpers (Mivotor.Common.GridExtensions.Syncfusion) over the grid
// control of stubs/Syncfusion: a context menu strip, the last-column autosizer and the arrow-key
// handler that lets Up/Down leave a cell being edited.
using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Common.GridExtensions.Syncfusion
{
    /// <summary>The grids' context menu (a plain ContextMenuStrip).</summary>
    public class ContextMenuStripEx : ContextMenuStrip { }

    /// <summary>Keeps the grid's last column as wide as the space the other columns leave.</summary>
    public class VirtualGridLastColumnAutosizer
    {
        readonly GridControlBase m_Grid;

        public VirtualGridLastColumnAutosizer(GridControlBase grid)
        {
            m_Grid = grid ?? throw new ArgumentNullException(nameof(grid));
            grid.Resize += (s, e) => Fit();
            grid.Layout += (s, e) => Fit();
            Fit();
        }

        void Fit()
        {
            if (m_Grid.ColCount < 1)
                return;
            int others = m_Grid.ColWidths.GetTotal(0, m_Grid.ColCount - 1);
            int width = m_Grid.ClientSize.Width - others - 1;
            if (width > 20 && width != m_Grid.ColWidths[m_Grid.ColCount])
                m_Grid.ColWidths[m_Grid.ColCount] = width;
        }
    }

    /// <summary>While a cell is edited, Up and Down save the edit and move to the cell above / below.</summary>
    public class GridArrowKeyHandler : IDisposable
    {
        readonly GridControlBase m_Grid;

        public GridArrowKeyHandler(GridControlBase grid)
        {
            m_Grid = grid ?? throw new ArgumentNullException(nameof(grid));
            m_Grid.CurrentCellStartEditing += OnStartEditing;
        }

        void OnStartEditing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Control control = m_Grid.CurrentCell.Renderer?.Control;
            if (control is TextBoxBase)
                control.PreviewKeyDown += OnPreviewKeyDown;
        }

        void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down || e.Modifiers != Keys.None)
                return;
            int row = m_Grid.CurrentCell.RowIndex + (e.KeyCode == Keys.Up ? -1 : 1);
            int col = m_Grid.CurrentCell.ColIndex;
            if (row >= 1 && row <= m_Grid.RowCount)
                m_Grid.BeginInvoke(new Action(() => m_Grid.CurrentCell.MoveTo(row, col, GridSetCurrentCellOptions.SetFocus)));
        }

        public void Dispose() => m_Grid.CurrentCellStartEditing -= OnStartEditing;
    }
}
