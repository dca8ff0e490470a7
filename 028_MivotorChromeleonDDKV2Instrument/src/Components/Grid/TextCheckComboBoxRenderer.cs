/*
 * Draws and handles input for the checkbox-with-text cell used for commands with parameters. Each
 * paint draws the parameter text from the style tag beside the checkbox and, in the current
 * checked cell, a drop-down button at the right edge; hit testing and mouse handling then use that
 * button's bounds. F4, Alt+Down or a click on the button opens a CommandStepParameterForm for the
 * current cell's CommandStepItem when its step exists and is not removed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid {
  internal class TextCheckComboBoxRenderer : GridCheckBoxCellRenderer {
    private readonly GridCellComboBoxButton /*!*/ m_ComboButton;

    public TextCheckComboBoxRenderer(GridControlBase grid, GridCellModelBase cellModel)
      : base(grid, cellModel) {
      m_ComboButton = new GridCellComboBoxButton(this);
    }

    #region Public properties

    /// <summary>
    /// Changes only the size; the button's position is set during drawing.
    /// </summary>
    public Size ComboBoxSize {
      get {
        return m_ComboButton.Bounds.Size;
      }

      set {
        m_ComboButton.Bounds = new Rectangle(m_ComboButton.Bounds.X
          , m_ComboButton.Bounds.Y
          , value.Width
          , value.Height);
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Text and button are drawn before the base checkbox painting.
    /// </summary>
    protected override void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style) {
      DrawText(g, clientRectangle, rowIndex, colIndex, style);
      DrawComboBoxButton(g, clientRectangle, rowIndex, colIndex, style);
      base.OnDraw(g, clientRectangle, rowIndex, colIndex, style);
    }

    protected override void OnKeyDown(KeyEventArgs e) {
      // Only marks F4 and Alt+Down as handled here; the form itself is opened on key up.
      bool proceed1 = !e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.F4;

      bool proceed2 = e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Down;

      if (proceed1 || proceed2) {
        e.Handled = true;
      }

      base.OnKeyDown(e);
    }

    protected override void OnKeyUp(KeyEventArgs e) {
      bool proceed1 = !e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.F4;

      bool proceed2 = e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Down;

      if (proceed1 || proceed2) {
        CommandStepItem commandStepItem = null;
        // Row and column must be above zero and the cell must hold a CommandStepItem; the key is
        // marked handled even when no form opens.
        if (Grid is GridBase && Grid.CurrentCell != null && Grid.CurrentCell.RowIndex > 0 && Grid.CurrentCell.ColIndex > 0) {
          commandStepItem = (Grid as GridBase).GridTable[Grid.CurrentCell.RowIndex][Grid.CurrentCell.ColIndex] as CommandStepItem;
        }

        if (commandStepItem != null && commandStepItem.CommandStep != null && !commandStepItem.CommandStep.Removed) {
          ShowParameterForm(Grid.CurrentCell.RowIndex, Grid.CurrentCell.ColIndex, commandStepItem.CommandStep);
        }

        e.Handled = true;
      }

      base.OnKeyUp(e);
    }

    protected override int OnHitTest(int rowIndex, int colIndex, MouseEventArgs e, IMouseController controller) {
      int hittest = base.OnHitTest(rowIndex, colIndex, e, controller);

      // A point the base renderer does not claim still counts as a hit when it falls inside the
      // button bounds from the last draw.
      if (hittest == 0) {
        if (m_ComboButton.Bounds.Contains(e.Location)) {
          hittest = 1;
        }
      }

      return hittest;
    }

    protected override void OnMouseUp(int rowIndex, int colIndex, MouseEventArgs e) {
      base.OnMouseUp(rowIndex, colIndex, e);
      // Opens the form on a click inside the button, or when the cell is checked but has no
      // parameter text yet, and only for the current cell.
      if (m_ComboButton.Bounds.Contains(e.Location) || (ControlValue.ToString() == Boolean.TrueString && string.IsNullOrEmpty(StyleInfo.Tag as string))) {
        CommandStepItem commandStepItem = null;
        if (Grid is GridBase && Grid.CurrentCell != null && Grid.CurrentCell.RowIndex == rowIndex && Grid.CurrentCell.ColIndex == colIndex) {
          commandStepItem = (Grid as GridBase).GridTable[Grid.CurrentCell.RowIndex][Grid.CurrentCell.ColIndex] as CommandStepItem;
        }

        if (commandStepItem != null && commandStepItem.CommandStep != null && !commandStepItem.CommandStep.Removed) {
          ShowParameterForm(rowIndex, colIndex, commandStepItem.CommandStep);
        }
      }
    }

    #endregion

    #region private methods

    /// <summary>Drawing text consumes all the available space. Use GridCheckBoxRenderer.OnDraw as a
    /// reference.</summary>
    private void DrawText(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style) {
      // The text starts one pixel past the checkbox, and in the current cell it also leaves room
      // for the button; for example, width 100 with a 12-pixel checkbox and a 16-pixel button
      // leaves 100 - 13 - 16 = 71.
      string text = style.Tag as string;
      if (!string.IsNullOrEmpty(text)) {
        StringFormat stringFormat = new StringFormat();
        stringFormat.LineAlignment = StringAlignment.Center;
        int checkBoxWidth = CheckBoxSize.Width + 1;
        int width = (clientRectangle.Width - checkBoxWidth);
        if (Grid.CurrentCell != null && Grid.CurrentCell.RowIndex == rowIndex && Grid.CurrentCell.ColIndex == colIndex) {
          width -= m_ComboButton.Bounds.Width;
        }

        Rectangle rect = new Rectangle(clientRectangle.X + checkBoxWidth, clientRectangle.Y, width, clientRectangle.Height);
        using (Brush brush = new SolidBrush(style.TextColor)) {
          g.DrawString(text, style.Font.GdipFont, brush, rect, stringFormat);
        }
      }
    }

    private void DrawComboBoxButton(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style) {
      string stringValue = style.CellValue as string;
      // The button appears only in the current cell and only when its value is the text True; it
      // is placed one pixel in from the right and top edges.
      bool visibleComboButton = !string.IsNullOrEmpty(stringValue) && stringValue == Boolean.TrueString;
      if (visibleComboButton && Grid.CurrentCell != null && Grid.CurrentCell.RowIndex == rowIndex && Grid.CurrentCell.ColIndex == colIndex) {
        m_ComboButton.Bounds = new Rectangle(clientRectangle.Right - m_ComboButton.Bounds.Width - 1, clientRectangle.Y + 1, m_ComboButton.Bounds.Width, m_ComboButton.Bounds.Height);
        m_ComboButton.DrawButton(g, m_ComboButton.Bounds, ButtonState.Normal, style);
      }
    }

    private void ShowParameterForm(int rowIndex, int colIndex, ICommandStep commandStep) {
      CommandStepParameterForm parameterForm = new CommandStepParameterForm();

      parameterForm.CommandStep = commandStep;
      parameterForm.StartPosition = FormStartPosition.Manual;
      Rectangle cellBounds = GetCellBoundsCore(rowIndex, colIndex);
      Point screenPoint = Grid.PointToScreen(cellBounds.Location);

      // Uses the screen that contains the cell's top-left corner. The form is right-aligned with
      // the cell if its left edge stays on that screen, then placed below the cell if it fits,
      // otherwise above. For a cell at (500, 300) sized 100x20 and a 300x200 form on a screen 1080
      // high, the form lands at (300, 320). If no screen contains the point, the form opens at the
      // cell corner.
      foreach (Screen screen in Screen.AllScreens) {
        if (screen.Bounds.Contains(screenPoint)) {
          // try top right - will show below
          if (screenPoint.X + cellBounds.Width - parameterForm.Width >= screen.Bounds.Left) {
            screenPoint.X += cellBounds.Width - parameterForm.Width;
          }
          if (screenPoint.Y + cellBounds.Height + parameterForm.Height < screen.Bounds.Bottom) {
            screenPoint.Y += cellBounds.Height;
            break;
          }

          screenPoint.Y -= parameterForm.Height;
          break;
        }
      }

      parameterForm.Location = screenPoint;
      parameterForm.Show();
    }

    #endregion
  }
}
