/*
 * Check box cell model that sizes each cell to fit the box plus a text label taken from the
 * style's Tag. Drawing is handed to the text check box renderer.
 */
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    internal class TextCheckBoxCellModel : GridCheckBoxCellModel
    {
        public TextCheckBoxCellModel(GridModel grid): base(grid)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new TextCheckBoxRenderer(control, this);
        }

        /// <summary>
        /// The width is the text width plus the box width, and the height is the larger of the two.
        /// Border margins are then added, plus the right margin once more. For example, 40x12 text
        /// with a 13x13 box gives 53x13 before margins.
        /// </summary>
        public override Size CalculatePreferredCellSize(Graphics g, int rowIndex, int colIndex, GridStyleInfo style, GridQueryBounds queryBounds)
        {
            var textSize = g.MeasureString(style.Tag as string, style.GdipFont).ToSize();
            textSize.Width = textSize.Width + this.CheckBoxSize.Width;
            if (this.CheckBoxSize.Height > textSize.Height)
                textSize.Height = this.CheckBoxSize.Height;

            GridMargins cellInsideMargins = this.Grid.StyleInfoBordersToMargins(style);
            Size s = GridMargins.AddMargins(textSize, cellInsideMargins);

            s.Width += cellInsideMargins.Right;

            return s;
        }
    }
}
