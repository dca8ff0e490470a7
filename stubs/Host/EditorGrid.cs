// The Host `editor` command's `grid` input: drives the first grid of the shown page as a user would.
//   grid R,C = <text>     type text into cell (row R, column C) and leave the cell
//   grid select R[-R2]    select whole rows (the current cell moves to row R)
//   grid show             print the grid's rows, its error and the page's buttons
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Syncfusion.Windows.Forms.Grid;

namespace Host
{
    static class EditorGrid
    {
        public static string Execute(Page page, string input)
        {
            GridControlBase grid = All(page.Control).OfType<GridControlBase>().FirstOrDefault();
            if (grid == null)
                return "No grid on page '" + page.Caption + "'.";
            string result = null;
            if (input.StartsWith("select "))
            {
                string[] range = input.Substring(7).Trim().Split('-');
                if (!int.TryParse(range[0], out int top) || !int.TryParse(range[range.Length - 1], out int bottom) || top < 1 || bottom < top || bottom > grid.RowCount)
                    return "Usage: grid select R[-R2] with rows 1.." + grid.RowCount + ".";
                GridCells.SelectRows(grid, top, bottom);
            }
            else if (input.Contains("=") && input.Substring(0, input.IndexOf('=')).Contains(","))
            {
                string[] cell = input.Substring(0, input.IndexOf('=')).Split(',');
                string value = input.Substring(input.IndexOf('=') + 1).Trim();
                if (!int.TryParse(cell[0].Trim(), out int row) || !int.TryParse(cell[1].Trim(), out int col) || row < 1 || row > grid.RowCount || col < 1 || col > grid.ColCount)
                    return "No cell " + cell[0].Trim() + "," + cell[1].Trim() + ": rows 1.." + grid.RowCount + ", columns 1.." + grid.ColCount + ".";
                result = GridCells.Enter(grid, row, col, value);
            }
            else if (input != "show")
                return "Unknown grid input '" + input + "' (grid R,C = <text> | grid select R[-R2] | grid show).";
            return (result == null ? "" : "  grid: " + result + Environment.NewLine) + Describe(page.Control, grid);
        }

        static string Describe(Control page, GridControlBase grid)
        {
            var text = new StringBuilder();
            GridCells.Describe(grid, text);
            text.Append("  buttons:");
            foreach (Button button in All(page).OfType<Button>().Where(b => b.Visible))
                text.Append(" " + button.Name + (button.Enabled ? "" : " (disabled)"));
            return text.ToString();
        }

        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }
}
