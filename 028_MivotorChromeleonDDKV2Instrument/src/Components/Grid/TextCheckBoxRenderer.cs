/*
 * Check box renderer that also draws the style's Tag text in the same cell.
 */
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    internal class TextCheckBoxRenderer : GridCheckBoxCellRenderer
    {
        public TextCheckBoxRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        /// <summary>
        /// The text starts one pixel past the box width and is centred vertically in the remaining
        /// area. Nothing is drawn when Tag is not a string, and the brush is disposed after each
        /// draw.
        /// </summary>
        private void DrawText(Graphics g, Rectangle clientRectangle, GridStyleInfo style)
        {
            var text = style.Tag as string;
            if (text != null)
            {
                var format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                int x = CheckBoxSize.Width + 1;
                var textBounds = new Rectangle(clientRectangle.X + x,
                    clientRectangle.Y,
                    clientRectangle.Width - x,
                    clientRectangle.Height);
                using (Brush brush = new SolidBrush(style.TextColor))
                {
                    g.DrawString(text, style.Font.GdipFont, brush, textBounds, format);
                }
            }
        }

        /// <summary>
        /// The label is drawn first, and then the base renderer paints the check box over the same
        /// client rectangle.
        /// </summary>
        protected override void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            this.DrawText(g, clientRectangle, style);
            base.OnDraw(g, clientRectangle, rowIndex, colIndex, style);
        }
    }
}
