// Grid input as a user gives it: shared by the Host's `grid` input (EditorGrid.cs) and part 028's example
// (PageDriver.cs, which links this file).
using System;
using System.Collections.Generic;
using System.Text;
using Syncfusion.Windows.Forms.Grid;

namespace Host
{
    static class GridCells
    {
        /// <summary>Types text into cell (row, col) and leaves the cell; returns why not, or null.</summary>
        public static string Enter(GridControlBase grid, int row, int col, string value)
        {
            if (!grid.CurrentCell.MoveTo(row, col))
                return "the grid keeps the current cell (an error must be corrected first)";
            if (!grid.CurrentCell.BeginEdit())
                return "cell " + row + "," + col + " is read-only";
            GridCellRendererBase renderer = grid.CurrentCell.Renderer;
            if (renderer is GridCheckBoxCellRenderer)
            {
                renderer.ControlValue = value;
                grid.CurrentCell.IsModified = true;
            }
            else
                renderer.ControlText = value;
            grid.CurrentCell.EndEdit();
            return null;
        }

        /// <summary>Selects whole rows top..bottom (the current cell moves to row top).</summary>
        public static void SelectRows(GridControlBase grid, int top, int bottom)
        {
            grid.CurrentCell.MoveTo(top, 1);
            grid.Selections.Clear();
            grid.Selections.Add(GridRangeInfo.Rows(top, bottom));
        }

        /// <summary>Adds the grid's shown rows to text, and its error where it has one.</summary>
        public static void Describe(GridControlBase grid, StringBuilder text)
        {
            for (int row = 0; row <= grid.RowCount; row++)
            {
                var cells = new List<string>();
                for (int col = 0; col <= grid.ColCount; col++)
                    if (grid.ColWidths[col] > 0)
                        cells.Add(grid[row, col].Text);
                if (grid.RowHeights[row] > 0)
                    text.AppendLine("  | " + string.Join(" | ", cells) + " |");
            }
            // The method editor's grids (part 028) tell whether a cell holds an input error; the cell's tip says which.
            if (grid.GetType().GetProperty("HasError")?.GetValue(grid) is bool error && error)
                text.AppendLine("  grid error: " + grid[grid.CurrentCell.RowIndex, grid.CurrentCell.ColIndex].CellTipText);
        }
    }
}
