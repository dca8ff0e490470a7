/*
 * Backs one grid cell that switches a command on or off at a given run time, linking the checkbox
 * state to a command step kept by a GridDataManager. The constructor looks up the last existing
 * step for that time and command, and gathers any surplus matching steps in m_OddSteps. QueryCell
 * paints the cell from that step, SaveCell creates, attaches or removes the step from the edited
 * text, and the Update overloads move the step when the row time changes. Surplus steps raise a
 * warning icon and tooltip, and they are deleted whenever the step is unchecked, moved or removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid {
  internal class CommandStepItem : ICommandStepItem, IIconableItem, IVirtualItem {
    #region CellModel static code
    /// <summary>
    /// Commands with child parameters get the combined checkbox and combo cell model, which is
    /// registered once per grid under the shared name. Plain commands get a centered checkbox whose
    /// text is True or False.
    /// </summary>
    public static void SetColumnStyle(GridBase grid, ICommand command, GridStyleInfo columnStyle) {
      const string CellModelName = "TextCheckComboBox";
      if (!grid.Model.CellModels.ContainsKey(CellModelName)) {
        grid.Model.CellModels.Add(CellModelName, new TextCheckComboBoxCellModel(grid.Model));
      }
      columnStyle.CellValueType = typeof(string);
      columnStyle.TriState = false;
      columnStyle.CheckBoxOptions.CheckedValue = Boolean.TrueString;
      columnStyle.CheckBoxOptions.UncheckedValue = Boolean.FalseString;
      columnStyle.CellType = GridCellTypeName.CheckBox;
      columnStyle.HorizontalAlignment = GridHorizontalAlignment.Center;
      if (command.Children.Any()) {
        columnStyle.CellType = CellModelName;
        columnStyle.HorizontalAlignment = GridHorizontalAlignment.Left;
      }
    }
    #endregion CellModel static code

    #region Private Members
    private ICommandStep m_CommandStep;
    private double m_Time;
    private ICommand m_Command;
    private GridDataManager /*?*/ m_DataManager;
    /// <summary>
    /// Gets entries only from FindLastSymbolStep in the constructor; a non-empty list drives the
    /// warning icon and tooltip, and RemoveOddSteps empties it.
    /// </summary>
    private readonly IList<ISymbolStep> m_OddSteps = new List<ISymbolStep>();
    private const string ParameterCellModelName = "TextCheckComboBox";

    #endregion Private Members

    #region c-tor

    public CommandStepItem(GridDataManager dataManager, double time, ICommand command) {
      if (dataManager == null) {
        throw new ArgumentNullException("data");
      }

      if (command == null) {
        throw new ArgumentNullException("command");
      }

      m_DataManager = dataManager;
      m_Time = time;
      m_Command = command;

      // The cast leaves m_CommandStep null when no step is found or the found step is not a
      // command step, and the cell then shows as unchecked.
      m_CommandStep = m_DataManager.FindLastSymbolStep(time, command, m_OddSteps) as ICommandStep;

    }

    /// <summary>
    /// Leaves every field unset, so QueryCell shows an unchecked cell and SaveCell returns at once
    /// because m_Command is null.
    /// </summary>
    public CommandStepItem() {
    }

    #endregion c-tor

    #region ICommandStepItem Members

    public ICommandStep CommandStep {
      get {
        return m_CommandStep;
      }
    }

    public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex) {
      // Picks the cell type per cell in the same way as SetColumnStyle; with no command, the
      // column style stays in effect.
      if (m_Command != null) {
        if (m_Command.Children.Any()) {
          cellStyle.CellType = ParameterCellModelName;
          cellStyle.HorizontalAlignment = GridHorizontalAlignment.Left;
        } else {
          cellStyle.CellType = GridCellTypeName.CheckBox;
          cellStyle.HorizontalAlignment = GridHorizontalAlignment.Center;
        }
      }
      if (m_CommandStep == null) {
        cellStyle.Text = Boolean.FalseString;
        cellStyle.Tag = string.Empty;
      } else {
        // A removed step keeps its object, so SaveCell can attach it again; meanwhile it shows as
        // unchecked in light gray.
        if (m_CommandStep.Removed) {
          cellStyle.Text = Boolean.FalseString;
          cellStyle.TextColor = Color.LightGray;
        } else {
          cellStyle.Text = Boolean.TrueString;
        }

        // The tag carries the formatted parameter list only for the combo cell model, which
        // measures and draws this text next to the checkbox.
        cellStyle.Tag = cellStyle.CellType == ParameterCellModelName ? m_CommandStep.ParameterListExpression.Format(true) : string.Empty;
      }

      // A parameter error message replaces the normal tooltip, but only when the step has
      // parameters.
      cellStyle.CellTipText = (m_CommandStep != null) && m_CommandStep.Parameters.Count > 0 && !string.IsNullOrEmpty(m_CommandStep.ParameterListExpression.ErrorMessage)
          ? m_CommandStep.ParameterListExpression.ErrorMessage
          : GetToolTipText();
    }

    public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex) {
      if (grid == null) {
        throw new ArgumentNullException("grid");
      }

      if (cellStyle == null) {
        throw new ArgumentNullException("cellStyle");
      }

      if (m_Command == null) {
        return string.Empty;
      }

      string result = string.Empty;

      // Checking reuses the existing step (even a removed one) or creates one, then attaches it at
      // this row's time. Unchecking deletes the surplus steps and removes the step but keeps the
      // reference. result is never reassigned, so every path returns an empty string.
      if (cellStyle.Text == Boolean.TrueString) {
        if (m_CommandStep == null) {
          m_CommandStep = grid.DataManager.CreateSymbolStep(m_Command) as ICommandStep;
        }

        if (m_CommandStep != null) {
          grid.DataManager.AttachSymbolStep(m_Time, m_CommandStep);
        }
      } else {
        RemoveOddSteps();
        if (m_CommandStep != null) {
          m_CommandStep.Remove();
        }
      }

      return result;
    }

    public void Update(GridDataManager manager, double time, ICommand command) {
      if (m_DataManager == null) {
        m_DataManager = manager;
      }

      // m_DataManager is filled only while it is still empty, but the command and time always take
      // the new values.
      m_Command = command;
      m_Time = time;
      // A null command removes everything. Otherwise a step whose time step lies at a different
      // minute value is removed and attached again at the new time; for example, a step at 2.0
      // with time 3.5 moves to 3.5. Steps without a time step stay where they are.
      if (m_CommandStep != null) {
        if (command == null) {
          Remove();
        } else if (m_CommandStep.TimeStep != null) {
          if (m_CommandStep.TimeStep.Time.Minutes != time) {
            RemoveOddSteps();
            m_CommandStep.Remove();
            manager.AttachSymbolStep(time, m_CommandStep);
          }
        }
      }
    }

    public void Update(GridDataManager manager, double time) {
      if (manager == null) {
        throw new ArgumentNullException("manager");
      }

      if (m_DataManager == null) {
        m_DataManager = manager;
      }

      m_Time = time;
      
      if (m_CommandStep == null || m_CommandStep.TimeStep == null) return;
      if (m_CommandStep.TimeStep.Time.Minutes != time) {
        RemoveOddSteps();
        m_CommandStep.Remove();
        manager.AttachSymbolStep(time, m_CommandStep);
      }
    }

    /// <summary>
    /// Unlike SaveCell, this also drops the reference, so the next check creates a new step.
    /// </summary>
    public void Remove() {
      if (m_CommandStep != null) {
        m_CommandStep.Remove();
      }

      RemoveOddSteps();
      m_CommandStep = null;
    }

    #endregion

    #region IIconableItem Members

    public Icon /*?*/ Icon {
      get {
        // The surplus-step warning takes precedence over the parameter error icon; null means no
        // icon is shown.
        if (m_OddSteps.Count > 0) {
          return GridBase.GetWarningIcon();
        }

        if (m_CommandStep != null && m_CommandStep.Parameters.Count > 0 && !string.IsNullOrEmpty(m_CommandStep.ParameterListExpression.ErrorMessage)) {
          return GridBase.GetErrorIcon();
        }

        return null;
      }
    }

    #endregion

    #region private methods

    private string GetToolTipText() {
      string result = string.Empty;

      // Lists each surplus step on its own line and then the current step inside the
      // multiple-properties warning, followed by a blank line before the command's help text.
      if (m_OddSteps.Count > 0) {
        StringBuilder mutipleSteps = new StringBuilder();
        foreach (ISymbolStep step in m_OddSteps) {
          mutipleSteps.Append("\n");
          mutipleSteps.Append(step.ToString());
          mutipleSteps.Append("\n");
        }

        if (m_CommandStep != null) {
          mutipleSteps.Append(m_CommandStep);
        }
        result = String.Format(InternalComponents.Properties.Resources.MultiplePropertiesWarning, mutipleSteps);
        result += "\n\n";
      }

      if (m_Command != null) {
        result += m_Command.GetHelpTextWithRange();
      }

      return result;
    }

    private void RemoveOddSteps() {
      if (m_OddSteps.Count > 0) {
        // Clearing the list after deletion keeps the warning from being shown for steps that no
        // longer exist.
        GridDataManager.RemoveSymbolSteps(m_OddSteps);
        m_OddSteps.Clear();
      }
    }

    #endregion
  }
}
