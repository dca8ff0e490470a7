/*
 * Shows whether a channel is activated, as a check box cell labelled with the channel name and
 * using the custom text check box cell type. SetColumnStyle must run on the column before the grid
 * queries cells, so that the cell type is registered. QueryCell then reads the activation state,
 * and SaveCell writes a changed state back to the channel editor.
 */
using System;
using System.Drawing;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    internal class ChannelActivationItem : IVirtualItem
    {
        private IChannelEditor m_Editor;

        private const string CheckedValue = "true";
        private const string UncheckedValue = "false";

        private const string ChannelCellModelName = "TextCheckBox";

        public static void SetColumnStyle(GridBase grid, GridStyleInfo columnStyle)
        {
            // The cell model is registered once per grid model; this check avoids adding the same
            // key twice when the style is set more than once.
            if (!grid.Model.CellModels.ContainsKey(ChannelCellModelName))
            {
                grid.Model.CellModels.Add(ChannelCellModelName, new TextCheckBoxCellModel(grid.Model));
            }
            columnStyle.CellType = ChannelCellModelName;
            columnStyle.HorizontalAlignment = GridHorizontalAlignment.Left;

            // The box has only two states, and its values are the strings true and false. These
            // match what QueryCell writes and what SaveCell compares against.
            columnStyle.TriState = false;
            columnStyle.CheckBoxOptions.CheckedValue = CheckedValue;
            columnStyle.CheckBoxOptions.UncheckedValue = UncheckedValue;
        }

        public ChannelActivationItem(IChannelEditor editor)
        {
            if (editor == null) throw new ArgumentNullException("editor");

            m_Editor = editor;
        }

        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
        {
            cellStyle.Text = m_Editor.Activated ? CheckedValue : UncheckedValue;
            // The box is enabled and drawn in the table's text colour unless the parent
            // component's IsActive is false. The Tag carries the channel name that is drawn and
            // measured beside the box.
            var enableActivation = m_Editor.Component.Parent.IsActive != false;
            cellStyle.Enabled = enableActivation;
            cellStyle.TextColor = enableActivation ? grid.TableStyle.TextColor : Color.LightGray;
            cellStyle.Tag = m_Editor.Name;
        }

        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
        {
            if (grid == null) throw new ArgumentNullException("grid");
            if (cellStyle == null) throw new ArgumentNullException("cellStyle");

            // Only the exact text true counts as checked. The editor is written only when the
            // state has changed, and every path returns an empty string, meaning no error.
            var checkValue = cellStyle.Text.Equals(CheckedValue, StringComparison.InvariantCulture);
            if (checkValue == m_Editor.Activated) return string.Empty; 
            m_Editor.Activated = checkValue;

            return string.Empty;
        }
    }
}
