/*
 * Cell model for a checkbox that also shows text and a drop-down button; it fixes the button size
 * and sizes cells to fit the text stored in the style tag.
 */
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid {
  internal class TextCheckComboBoxCellModel : GridCheckBoxCellModel {
    private readonly Size m_ComboBoxSize;

    public TextCheckComboBoxCellModel(GridModel grid)
      : base(grid) {
      // The button is a third wider and one pixel taller than the checkbox; for example, 12x12
      // becomes 16x13.
      m_ComboBoxSize = new Size((CheckBoxSize.Width * 4) / 3, CheckBoxSize.Height + 1);
    }

    #region Overrides

    public override GridCellRendererBase CreateRenderer(GridControlBase control) {
      return new TextCheckComboBoxRenderer(control, this) { ComboBoxSize = m_ComboBoxSize};
    }

    public override Size CalculatePreferredCellSize(Graphics g, int rowIndex, int colIndex, GridStyleInfo style, GridQueryBounds queryBounds) {
      // The width covers the tag text plus the checkbox and a one-pixel gap, and the height is at
      // least the checkbox height. Border margins are then added, with the right border counted
      // twice.
      Size size = g.MeasureString(style.Tag as string, style.GdipFont).ToSize();

      size.Width += (CheckBoxSize.Width + 1);
      if (CheckBoxSize.Height > size.Height) {
        size.Height = CheckBoxSize.Height;
      }

      GridMargins borders = Grid.StyleInfoBordersToMargins(style);
      Size size1 = GridMargins.AddMargins(size, borders);
      size1.Width += borders.Right;
      return size1;
    }

    #endregion
  }
}
