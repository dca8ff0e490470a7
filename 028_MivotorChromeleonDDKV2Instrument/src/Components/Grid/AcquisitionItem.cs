/*
 * Presents one acquisition step of a channel as an editable combo-box grid cell. The grid calls
 * QueryCell to fill the cell from the step editor, and SaveCell to write the typed text back. Both
 * methods choose between the AcqOff and AcqOn default labels by the step command's name. While the
 * step is in its default state, the cell shows that label instead of a time, and typing the label
 * back resets the step to default. Constraint errors appear as the cell tip and as a warning icon.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    internal class AcquisitionItem : IVirtualItem, IIconableItem, IConstraintErrorItem
    {
        private const string SymbolNameAcqOn = "AcqOn";
        private const string SymbolNameAcqOff = "AcqOff";

        /// <summary>
        /// Each list holds a single entry, the default label, so the drop-down offers only that
        /// reset choice while the editable style still allows free text.
        /// </summary>
        private static StringCollection s_AcqOffDropDownList = GetAcqOffDropDownList();
        private static StringCollection s_AcqOnDropDownList = GetAcqOnDropDownList();

        private IAcquisitionStepEditor m_Editor;
        private IChannelEditor m_Channel;

        /// <summary>
        /// The editable drop-down style lets the user type any time value, or pick the default
        /// label from the choice list that QueryCell assigns.
        /// </summary>
        public static void SetColumnStyle(GridStyleInfo column)
        {
            column.CellType = GridCellTypeName.ComboBox;
            column.CellValueType = typeof(string);
            column.DropDownStyle = GridDropDownStyle.Editable;
            column.ShowButtons = GridShowButtons.Show;
        }

        private static StringCollection GetAcqOnDropDownList()
        {
            var acqOnList = new StringCollection { Resources.DetectorGridDefaultAcqOnTime };
            return acqOnList;
        }

        private static StringCollection GetAcqOffDropDownList()
        {
            var acqOffList = new StringCollection { Resources.DetectorGridDefaultAcqOffTime };
            return acqOffList;
        }

        public AcquisitionItem(IChannelEditor channel, IAcquisitionStepEditor editor)
        {
            if (channel == null) throw new ArgumentNullException("channel");
            if (editor == null) throw new ArgumentNullException("editor");
            m_Channel = channel;
            m_Editor = editor;
        }

        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
        {
            if (this.IsAcqOffCell)
            {
                cellStyle.ChoiceList = s_AcqOffDropDownList;
                // The cast to object gives both branches of the conditional one type: a default
                // step shows the label, and any other step shows its bound time text.
                cellStyle.CellValue = m_Editor.Default ? Resources.DetectorGridDefaultAcqOffTime : (object)m_Editor.AcquisitionTimeValue.BindingValue;
            }
            else
            {
                cellStyle.ChoiceList = s_AcqOnDropDownList;
                cellStyle.CellValue =  m_Editor.Default ? Resources.DetectorGridDefaultAcqOnTime : (object)m_Editor.AcquisitionTimeValue.BindingValue;
            }

            // The tip shows the constraint error message when there is one, and otherwise the
            // command's help text with its range. The same error also drives the warning icon.
            if (m_Editor.AcquisitionTimeValue.ConstraintError.HasError)
            {
                cellStyle.CellTipText = m_Editor.AcquisitionTimeValue.ConstraintError.ErrorMessage;
            }
            else
            {
                cellStyle.CellTipText = m_Editor.Command.GetHelpTextWithRange();
            }

        }

        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
        {
            if (grid == null) throw new ArgumentNullException("grid");
            if (cellStyle == null) throw new ArgumentNullException("cellStyle");

            if (this.IsAcqOffCell)
            {
                // Text that matches the default label, after trimming and ignoring case in the
                // current culture, resets the step rather than being stored as a time.
                if (cellStyle.Text.Trim().Equals(Resources.DetectorGridDefaultAcqOffTime, StringComparison.CurrentCultureIgnoreCase))
                {
                    m_Editor.SetDefault();
                    return string.Empty;
                }
            }
            else
                if (cellStyle.Text.Trim().Equals(Resources.DetectorGridDefaultAcqOnTime, StringComparison.CurrentCultureIgnoreCase))
                {
                    m_Editor.SetDefault();
                    return string.Empty;
                }

            // Any other text goes to the bound value untrimmed. If the setter throws, the
            // exception is caught and its message returned; an empty string tells the grid the
            // save succeeded.
            try
            {
                m_Editor.AcquisitionTimeValue.BindingValue = cellStyle.Text;
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public Icon Icon
        {
            get
                {
                    // Returning null means the cell shows no icon. The warning icon reflects the
                    // same constraint error that QueryCell uses for the tip.
                    if (this.ConstraintError.HasError)
                    {
                        return SystemIcons.Warning;
                    }
                    else
                    {
                        return null;
                    }
                }
        }

        public IConstraintError ConstraintError
        {
            get { return m_Editor.AcquisitionTimeValue.ConstraintError; }
        }

        private bool IsAcqOffCell
        {
            // Any command name other than AcqOff is handled as an AcqOn cell.
            get { return m_Editor != null && m_Editor.Command.Name == AcquisitionItem.SymbolNameAcqOff; }
        }

        /// <summary>
        /// When editing starts on a default step, the editor control's text is replaced by the
        /// actual bound value, and the caret moves to its end. This way the user edits the real
        /// time instead of the default label. For a non-default step, the text the grid already
        /// loaded is left as it is.
        /// </summary>
        internal void StartEditing(GridCurrentCell CurrentCell, bool f2KeyPressed)
        {
            if (m_Editor.Default)
            {
                var renderer = CurrentCell.Renderer;
                renderer.ControlText = m_Editor.AcquisitionTimeValue.BindingValue;
                var textbox = renderer.Control as System.Windows.Forms.TextBoxBase;
                if (textbox != null)
                {
                    textbox.Select(textbox.TextLength, 0);
                }
            }
        }
    }
}
