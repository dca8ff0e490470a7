/*
 * Supplies a grid cell that displays fixed text greyed out with a light control background and
 * cannot be edited. SaveCell always returns an empty string, so nothing the cell holds is written
 * back.
 */
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid
{
    internal class DisabledItem : IVirtualItem
    {
        private readonly string m_Text;

        public DisabledItem(string text)
        {
            m_Text = text;
        }

        #region IVirtualItem implementation

        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            cellStyle.Text = m_Text;
            cellStyle.Enabled = false;
            cellStyle.BackColor = SystemColors.ControlLight;
        }

        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            return string.Empty;
        }

        #endregion IVirtualItem implementation
    }
}
