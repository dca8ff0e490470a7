/*
 * Binds one grid cell to the step that sets a property at a given time in the method data held by
 * GridDataManager. The constructor looks up the last existing step for the property and time.
 * QueryCell shows that step's binding value, using a combo box when the property has choices and a
 * tooltip with the constraint error or help text. SaveCell checks typed text and creates and
 * attaches a step on the first valid entry, while empty text removes the step. The Update
 * overloads move or rebind the step when the row time or the column property changes, and extra
 * steps in m_OddSteps raise warnings and are deleted whenever the item changes its step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections.Specialized;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
  internal class PropertyStepItem : IPropertyStepItem, IVirtualItem, IIconableItem, IConstraintErrorItem, IApplyDefaultValue
  {
    #region Public Methods
    /// <summary>
    /// Columns hold string values, show the drop-down button only while a cell is being edited, and
    /// let the user type text as well as pick from the list.
    /// </summary>
    public static  void SetColumnStyle (GridStyleInfo columnStyle)
    {
     columnStyle.CellValueType = typeof(string);
     columnStyle.ShowButtons = GridShowButtons.ShowCurrentCellEditing;
     columnStyle.DropDownStyle = GridDropDownStyle.Editable;
    }
    #endregion

#region Constructor
    public PropertyStepItem(GridDataManager dataManager, double time, IProperty property)
    {
      if (dataManager == null)
      {
        throw new ArgumentNullException("data");
      }
      if (property == null)
      {
        throw new ArgumentNullException("property");
      }
      m_DataManager = dataManager;
      m_Time = time;
      m_Property = property;
      // The cast leaves m_PropertyStep null when the found step is not an IPropertyStep, so the
      // cell then starts empty.
      m_PropertyStep = m_DataManager.FindLastSymbolStep(time, property, m_OddSteps) as IPropertyStep;
    }

    /// <summary>
    /// Leaves data manager, property and step all null, so QueryCell renders an empty read-only
    /// cell and SaveCell returns an empty string.
    /// </summary>
    public PropertyStepItem ()
    {
    }
    #endregion

    #region Properties
    protected GridDataManager DataManager
    {
      get 
      {
        return m_DataManager;
      }
    }
  
    public IProperty Property
    {
      get
      {
        return m_Property;
      }
    }
  
    public Action<RequestPropertyDefaultValueArgsCore> ProvideDefaultValueAction { get; set; }
  
    public IPropertyStep PropertyStep
    {
      get 
      {
        return m_PropertyStep;
      }
    }
  
    /// <summary>
    /// Null when there is no step or its value is not numeric, so callers can read non-numeric
    /// steps without a cast failing.
    /// </summary>
    public double? ValueAsDouble
    {
      get
      {
        if (m_PropertyStep == null)
        {
          return null;
        }
        INumericSymbolValue value = m_PropertyStep.SymbolValue as INumericSymbolValue;
        if (value == null)
        {
          return null;
        }
        return value.Value;
      }
    }
  
    protected bool IsSymbolStepCreated 
    {
      get
      {
        return (m_PropertyStep != null);
      }
    }
    #endregion
  
    #region IPropertyStepItem Members
  
    /// <summary>
    /// Does nothing for non-numeric properties. The callback can cancel or supply a value, and the
    /// property's current value is the fallback, so a callback that gives no value still leads to a
    /// default. If neither source has a value, nothing is created. A missing step is created and
    /// attached at m_Time before the value is set.
    /// </summary>
    public void TryApplyDefaultValue ()
    {
      INumericProperty numericProperty = m_Property as INumericProperty;
      if (numericProperty == null)
      {
        return;
      }
      double? defaultValue = null;
      if (ProvideDefaultValueAction != null)
      {
        var arg = new RequestPropertyDefaultValueArgsCore (this);
        ProvideDefaultValueAction (arg);
        if (arg.Cancel)
        {
          return;
        }
        if (arg.HasDefaultValue)
        {
          defaultValue = arg.NumericDefaultValue;
        }
      }
      if (defaultValue == null)
      {
        defaultValue =  numericProperty.Value.Value;
      }
      if (defaultValue == null)
      {
        return;
      }
      
      // Keeps only a step created in this call, so the catch blocks remove that step and never one
      // that already existed.
      IPropertyStep attachedStep = null;
      try
      {
        if (m_PropertyStep == null)
        {
          m_PropertyStep = this.DataManager.CreateSymbolStep(m_Property) as IPropertyStep;
          this.DataManager.AttachSymbolStep(m_Time, m_PropertyStep);
          attachedStep = m_PropertyStep;
        }
        (m_PropertyStep.SymbolValue as INumericSymbolValue).Value = defaultValue;
      }
      catch (FormatException)
      {
        // On these errors the item drops its step reference and shows an empty cell; a step
        // attached here is taken out of the method again.
        DropStep(attachedStep);
      }
      catch (ArgumentNullException)
      {
        DropStep(attachedStep);
      }
      catch (ArgumentOutOfRangeException)
      {
        DropStep(attachedStep);
      }
    }

    /// <summary>
    /// A null argument means the step already existed, so only the item's reference is cleared and
    /// the method data keeps the step.
    /// </summary>
    private void DropStep(IPropertyStep attachedStep)
    {
      if (attachedStep != null)
      {
        attachedStep.Remove();
      }
      m_PropertyStep = null;
    }
    
    public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
    {
      if (m_PropertyStep == null)
      {
        cellStyle.Text = String.Empty;
      }
      else
      {
        cellStyle.Text = m_PropertyStep.SymbolValue.BindingValue;
      }
      if (m_Property != null)
      { 
        string[] choices = m_Property.GetChoiceList();
        // With choices the cell becomes a combo box; the visible rows are capped at
        // MaxDropDownItem, so 35 choices show 20 rows and 5 choices show 5.
        if (choices.Length > 0)
        {
          cellStyle.CellType = GridCellTypeName.ComboBox;
          cellStyle.ChoiceList = new StringCollection();
          cellStyle.ChoiceList.AddRange(choices);
          GridCurrentCell currentCell = grid.CurrentCell; 
          if (currentCell != null)
          {
            GridComboBoxCellRenderer cellRender = currentCell.Renderer as GridComboBoxCellRenderer; 
            if (cellRender != null)
            {
              GridComboBoxListBoxPart cellListBoxPart = cellRender.ListBoxPart as GridComboBoxListBoxPart; 
              if (cellListBoxPart != null)
              {
                cellListBoxPart.DropDownRows = ((choices.Length > MaxDropDownItem) ? (MaxDropDownItem) : (choices.Length));
              }
            }
          }
        }
        else
        {
          cellStyle.ChoiceList = null;
          cellStyle.CellType = GridCellTypeName.TextBox;
        }
        // A constraint error message replaces the normal tooltip. Without one, the tooltip lists
        // any extra steps and the property help text.
        if (this.ConstraintError != null && this.ConstraintError.HasError)
        {
          cellStyle.CellTipText = this.ConstraintError.ErrorMessage;
        }
        else
        {
          cellStyle.CellTipText = this.GetToolTipText();
        }
      }
      else
      {
        // Without a property there is nothing to edit, so the cell is locked.
        cellStyle.ReadOnly = true;
      }
    }
  
    public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
    {
      if (grid == null)
      {
        throw new ArgumentNullException("grid");
      }
      if (cellStyle == null)
      {
        throw new ArgumentNullException("cellStyle");
      }
      if (m_Property == null)
      {
        return String.Empty;
      }
      
      string errorMessage = String.Empty;
      // Clearing the text deletes the step and any extra steps, and no error is returned.
      if (cellStyle.Text == null || cellStyle.Text.Length == 0)
      {
        Remove();
      }
      else
      {
        IPropertyStep stepToSet = m_PropertyStep;
        // A new step is created only as a holder for checking the text. It is attached at m_Time
        // only after the text passes the check, so invalid input adds nothing to the method.
        if (stepToSet == null)
        {
          stepToSet = grid.DataManager.CreateSymbolStep(m_Property) as IPropertyStep;
        }
        if (stepToSet != null)
        {
          ParseResult result = stepToSet.SymbolValue.ValidateValue(cellStyle.Text);
          if (result.Success)
          {
            this.RemoveOddSteps();
            stepToSet.SymbolValue.BindingValue = cellStyle.Text;
            if (m_PropertyStep == null)
            {
              grid.DataManager.AttachSymbolStep(m_Time, stepToSet);
            }
            m_PropertyStep = stepToSet;
          } 
          else
          {
            // On failure the existing step keeps its old value and the parser message goes back to
            // the grid.
            errorMessage = result.ErrorMessage;
          }
        }
      }
      return errorMessage;
    }
    
    /// <summary>
    /// With no current step only the stored property and time change. A null property deletes the
    /// step. A different property gets a new step that copies the old binding value. A changed time
    /// detaches the step. Any step left without a time step is attached at the new time.
    /// </summary>
    public void Update(GridDataManager manager, double time, IProperty property)
    {
      m_Property = property;
      m_Time = time;
      if (m_PropertyStep != null)
      {
        if (property == null)
        {
          this.RemoveOddSteps();
          m_PropertyStep.Remove();
          m_PropertyStep = null;
          return;
        }
        if (m_PropertyStep.Symbol != property)
        {
          this.RemoveOddSteps();
          IPropertyStep newStep = manager.CreateSymbolStep(property) as IPropertyStep;
          newStep.SymbolValue.BindingValue = m_PropertyStep.SymbolValue.BindingValue;
          m_PropertyStep.Remove();
          m_PropertyStep = newStep;
        }
        else if (m_PropertyStep.TimeStep.Time.Minutes != time)
        {
          this.RemoveOddSteps();
          m_PropertyStep.Remove();
        }
        if (m_PropertyStep.TimeStep == null)
        {
          manager.AttachSymbolStep(time, m_PropertyStep);
        }
      }
    }

    /// <summary>
    /// Moves an existing step by removing it and attaching it again at the new time, whenever its
    /// stored minutes differ from the time passed in.
    /// </summary>
    public void Update(GridDataManager manager, double time)
    {
      if (manager == null)
      {
        throw new ArgumentNullException("manager");
      }
      m_Time = time;
      if (m_PropertyStep != null)
      {
        if (m_PropertyStep.TimeStep.Time.Minutes != time)
        {
          this.RemoveOddSteps();
          m_PropertyStep.Remove();
          manager.AttachSymbolStep(time, m_PropertyStep);
        }
      }
    }
    
    /// <summary>
    /// Removes the item's own step and all extra steps, so the cell becomes empty afterwards.
    /// </summary>
    public void Remove()
    {
      if (m_PropertyStep != null)
      {
        m_PropertyStep.Remove();
      }
      this.RemoveOddSteps();
      m_PropertyStep = null;
    }
    #endregion
  
    #region IIconableItem Members
  
    public Icon Icon
    {
      get
      {
        // Extra steps are checked first, so they show the warning icon even when the step also has
        // a constraint error of Error severity.
        if (m_OddSteps.Count > 0)
        {
          return GridBase.GetWarningIcon();
        }
        if (this.ConstraintError != null && this.ConstraintError.HasError && this.ConstraintError.Severity == ConstraintErrorSeverity.Error)
        {
          return GridBase.GetErrorIcon();
        }
        if (this.ConstraintError != null && this.ConstraintError.HasError && this.ConstraintError.Severity == ConstraintErrorSeverity.Warning)
        {
          //the same image used here
          return GridBase.GetWarningIcon();
        }
        else
        {
          return null;
        }
      }
    }
    #endregion
    
    /// <summary>
    /// Each extra step is written on its own line, followed by the item's own step, into the
    /// MultiplePropertiesWarning resource. The property help text with its range is then appended
    /// after a blank line.
    /// </summary>
    private string GetToolTipText()
    {
      string toolTip = string.Empty;
      if (m_OddSteps.Count > 0)
      {
        StringBuilder strBuilder = new StringBuilder();
        foreach (ISymbolStep oddStep in m_OddSteps)
        {
          strBuilder.Append("\n");
          strBuilder.Append(oddStep.ToString());
          strBuilder.Append("\n");
        }
        if (m_PropertyStep != null)
        {
          strBuilder.Append(m_PropertyStep.ToString());
        }
        toolTip = string.Format(Resources.MultiplePropertiesWarning, strBuilder);
        toolTip += "\n\n";
      }
      if (m_Property != null)
      {
        toolTip += m_Property.GetHelpTextWithRange();
      }
      return toolTip;
    }
    
    private void RemoveOddSteps()
    {
      if (m_OddSteps.Count > 0)
      {
        GridDataManager.RemoveSymbolSteps(m_OddSteps);
        m_OddSteps.Clear();
      }
    }

    /// <summary>
    /// Assumes every step value also implements ISupportConstraintError; the cast fails otherwise.
    /// </summary>
    public IConstraintError ConstraintError
    {
      get
      {
        if (this.PropertyStep != null)
        {
          return ((ISupportConstraintError)this.PropertyStep.SymbolValue).ConstraintError;
        }
        return null;
      }
    }

    #region Private Members
    private IPropertyStep m_PropertyStep;  
    private double m_Time;  
    private IProperty m_Property;
    /// <summary>
    /// List passed to FindLastSymbolStep in the constructor. Here it is only counted, listed in the
    /// tooltip and cleared by RemoveOddSteps whenever the step is edited, moved or removed.
    /// </summary>
    private IList<ISymbolStep> m_OddSteps = new List<ISymbolStep>();
    private GridDataManager m_DataManager;
    /// <summary>
    /// Upper limit on the combo box drop-down height, in rows.
    /// </summary>
    private const int MaxDropDownItem = 20;
    #endregion
    }
}
