/*
 * Supplies a read-only grid cell that draws a text label with a chosen background, optional bold
 * font and a left indent, aligned left and centred vertically. The indent value is exposed
 * publicly, so the grid can read it back to tell group headings, which have zero indent, from
 * property labels. SaveCell always returns an empty string, so the label is never written back.
 */
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid
{
    internal class RowHeaderItem : IVirtualItem
    {
        private readonly string m_Text;
        private readonly Color m_BackColor;
        private readonly int m_Indention;
        private readonly bool m_BoldFont;

        public string Text
        {
            get
            {
                return m_Text;
            }
        }

        public int Indention
        {
            get
            {
                return m_Indention;
            }
        }

        public Color BackColor
        {
            get
            {
                return m_BackColor;
            }
        }

        public bool BoldFont
        {
            get
            {
                return m_BoldFont;
            }
        }

        /// <summary>
        /// Indention defaults to 0 and boldFont to false, so a heading built with only text and
        /// colour is treated as a group heading.
        /// </summary>
        public RowHeaderItem(string text, Color backColor, int indention = 0, bool boldFont = false)
        {
            m_Text = text;
            m_BackColor = backColor;
            m_Indention = indention;
            m_BoldFont = boldFont;
        }

        #region IVirtualItem implementation

        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
        {
            cellStyle.Text = m_Text;
            cellStyle.Enabled = false;
            // Color.Empty means no background is set, and the cell keeps the background it already
            // has.
            if (m_BackColor != Color.Empty)
            {
                cellStyle.BackColor = m_BackColor;
            }
            cellStyle.Font.Bold = m_BoldFont;
            // The indent is applied as the left border margin in pixels. For example, property
            // rows use 10 and group headings use 0.
            cellStyle.BorderMargins.Left = m_Indention;
            cellStyle.HorizontalAlignment = GridHorizontalAlignment.Left;
            cellStyle.VerticalAlignment = GridVerticalAlignment.Middle;
        }

        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
        {
            return string.Empty;
        }

        #endregion IVirtualItem implementation
    }
}
