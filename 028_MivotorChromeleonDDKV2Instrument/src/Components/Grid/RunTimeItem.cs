/*
 * Backs the run-time cell of a grid row, which holds either a numeric retention time or one of a
 * list of special time texts. QueryCell shows the special text first, then the numeric value, and
 * a read-only initial-time label for an item without a time object. SaveCell maps typed text to a
 * special entry by a case-insensitive match; otherwise it validates the text as a number and
 * stores it.
 */
using System.Collections.Specialized;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using System;
using System.Drawing;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid {
  internal class RunTimeItem : IVirtualItem {
    private INumericSymbolValue m_CurrentTime;
    private string m_CurrentSpecialTime;
    private StringCollection m_ChoiceList;
    private string m_CellTipText;

    public double? Time {
      get {
        // Without a time object the item reports negative infinity, below any finite time; a time
        // object that exists may still hold a null value.
        if (m_CurrentTime == null) {
          return double.NegativeInfinity;
        }

		return m_CurrentTime.Value;
      }
    }

    public string SpecialTime {
      get {
        return m_CurrentSpecialTime;
      }
    }

    /// <summary>
    /// Leaves m_CurrentTime null, which QueryCell shows as the read-only initial-time row.
    /// </summary>
    public RunTimeItem() {
    }

    public RunTimeItem(GridDataManager data) {
      if (data == null) {
        throw new ArgumentNullException("data");
      }

      // Starts at time zero with no special time, choice list or tooltip.
      m_CurrentTime = data.CreateNumericTypeForTime(0);
    }

    public RunTimeItem(GridDataManager data, double? time, string specialTime, StringCollection choiceList, string cellTipText) {
      if (data == null) {
        throw new ArgumentNullException("data");
      }

      m_CurrentTime = CreateNumericTypeForTime(data.EditMethod, time);
      m_CurrentSpecialTime = specialTime;
      m_ChoiceList = choiceList;
      m_CellTipText = cellTipText;
    }

    public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex) {
      cellStyle.CellTipText = m_CellTipText;
      cellStyle.ChoiceList = m_ChoiceList;
      // A special time hides the numeric value even when one is set.
      if (!String.IsNullOrEmpty(m_CurrentSpecialTime)) {
        cellStyle.Text = m_CurrentSpecialTime;
        return;
      }

      if (m_CurrentTime == null) {
        cellStyle.Text = Resources.InitialTime;
        cellStyle.ReadOnly = true;
        cellStyle.BackColor = SystemColors.ControlLight;
        return;
      }

      cellStyle.Text = m_CurrentTime.BindingValue;
    }

    public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex) {
      string result = string.Empty;
      // Choosing a special entry leaves the numeric value unchanged, while a valid number clears
      // the special text. Invalid text changes nothing and returns its parse error; otherwise the
      // result is empty.
      int index = IndexOfChoiceList(cellStyle.Text);
      if (index >= 0) {
        m_CurrentSpecialTime = m_ChoiceList[index];
      } else {
        ParseResult parseResult = m_CurrentTime.ValidateValue(cellStyle.Text);
        if (parseResult.Success) {
          m_CurrentTime.BindingValue = cellStyle.Text;
          m_CurrentSpecialTime = null;
        } else {
          result = parseResult.ErrorMessage;
        }
      }

      return result;
    }

    public static void SetColumnStyle(GridStyleInfo columnStyle) {
      if (columnStyle == null) {
        throw new ArgumentNullException("columnStyle");
      }

      columnStyle.CellType = GridCellTypeName.ComboBox;
      columnStyle.CellValueType = typeof(string);
      columnStyle.DropDownStyle = GridDropDownStyle.Editable;
      columnStyle.ShowButtons = GridShowButtons.Hide;
    }

    #region Private methods

    private INumericSymbolValue CreateNumericTypeForTime(IEditMethod editMethod, double? time) {
      // Each time value is created from the symbol table's System.Retention numeric property, so
      // that property defines its type.
      INumericSymbolValue result = (INumericSymbolValue)((INumericProperty)editMethod.SymbolTable.Child("System.Retention")).CreateSymbolValue(true);
      result.Value = time;
      return result;
    }

    private int IndexOfChoiceList(string text) {
      // Returns -1 for a missing list or empty text; otherwise it returns the position of the
      // first entry that is equal ignoring case, so text "abc" against entries {"x", "ABC"} gives
      // 1.
      if (m_ChoiceList == null || String.IsNullOrEmpty(text)) {
        return -1;
      }

      int index = -1;
      foreach (string s in m_ChoiceList) {
        ++index;
        if (String.Equals(s, text, StringComparison.InvariantCultureIgnoreCase)) {
          return index;
        }
      }

      return -1;
    }

    #endregion private methods
  }
}
