namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using EditableTextBoxControl = System.Windows.Forms.TextBoxBase;

    using Syncfusion.Windows.Forms.Grid;

    /// <summary>
    /// A grid showing the parameters of a command
    /// </summary>
    public class CommandParameterGrid : GridControl
    {
        /// <summary>
        /// Whether F2 key has been pressed on this grid
        /// </summary>
        private bool m_F2KeyPressed = false;

        /// <summary>
        /// Gets or sets a function that signals whether the command has parameters
        /// </summary>
        internal Func<bool> HasParameters { get; set; }

        /// <summary>
        /// Moves the focus with the Tab key when the command has parameters.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // HasParameters is called without a null check, so it must be set before a Tab key
            // reaches the grid. When it returns false or the focus does not move, the key goes to
            // the base grid.
            if (((keyData & Keys.KeyCode) == Keys.Tab) && HasParameters())
            {
                // Shift+Tab moves the focus backwards.
                bool isShiftKeyPressed = ((keyData & Keys.Shift) != 0);
                if (this.ProcessTabKeyMovingFocus(!isShiftKeyPressed))
                {
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Records if the F2 key is pressed on this grid
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Any other key clears the flag, so it holds only for an edit started directly by F2.
            m_F2KeyPressed = (e.KeyData == System.Windows.Forms.Keys.F2);
        }

        /// <summary>
        /// Shifts the text cursor when F2 key is pressed on a cell
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCurrentCellStartEditing(CancelEventArgs e)
        {
            base.OnCurrentCellStartEditing(e);

            if (m_F2KeyPressed && (CurrentCell != null) && (CurrentCell.Renderer != null))
            {
                EditableTextBoxControl editableTextBoxControl = CurrentCell.Renderer.Control as EditableTextBoxControl;
                if (editableTextBoxControl != null)
                {
                    // The caret goes to the end of the text with nothing selected, so typing after
                    // F2 appends instead of replacing the value.
                    editableTextBoxControl.Select(editableTextBoxControl.TextLength, 0);
                }
            }
        }
    }
}
