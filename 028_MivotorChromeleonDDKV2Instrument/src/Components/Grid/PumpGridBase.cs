/*
 * Defines the cell items for a pump method grid and a base class for Syncfusion grids whose rows
 * are ordered by time. Each item implements IVirtualItem. QueryCell fills a cell style from the
 * method model, and SaveCell writes edited text back, returning an error message or an empty
 * string. Edits that need the row's context, such as attaching a step to a row's time or moving a
 * row to a new time, go through delegates supplied by the owning grid. TimeGridBase keeps rows as
 * item arrays in GridTable. After each error-free save it checks for duplicate rows and commits or
 * updates the steps, and it rolls identity items back when the current cell is reset. It also
 * inserts rows with an estimated time, removes rows while keeping initial-time rows, and sorts
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Common.Utilities;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    /// <summary>
    /// the core of the details for a pump grid column
    /// </summary>
    public struct PumpGridColumnInfoCore
    {
        private IProperty m_Property;
        private string m_DisplayName;
        /// <summary>
        /// Null when the column was built from a bare property; curve columns use 5 and gradient
        /// columns use 0.
        /// </summary>
        private double? m_DefaultValue;

        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="curveProperty"></param>
        public PumpGridColumnInfoCore(ICurveProperty curveProperty)
        {
            // Curve columns default to 5, and the header is the curve's display name with no unit
            // appended.
            m_DefaultValue = 5;
            m_DisplayName = curveProperty.DisplayName;
            m_Property = curveProperty.Property;
        }

        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="gradientProperty"></param>
        /// <param name="addPhysicalUnitname"></param>
        public PumpGridColumnInfoCore(IGradientProperty gradientProperty, bool addPhysicalUnitname)
        {
            if (null == gradientProperty)
            { throw new ArgumentNullException(nameof(gradientProperty)); }
            // Gradient columns default to 0.
            m_DefaultValue = 0;
            m_Property = gradientProperty.Property;
            // The `as` cast yields null for a non-numeric value type, so the unit suffix is then
            // skipped even when addPhysicalUnitname is true.
            ITypeNumeric type = gradientProperty.Property.ValueType as ITypeNumeric;

            if (type != null && addPhysicalUnitname)
            {
                // Puts the unit on a second header line, e.g. display name "Flow" with default
                // unit "ml/min" becomes "Flow\n[ml/min]".
                m_DisplayName = string.Format(
                   "{0}\n[{1}]",
                   gradientProperty.DisplayName,
                   type.DefaultUnit);
            }
            else
            {
                m_DisplayName = gradientProperty.DisplayName;
            }
        }

        /// <summary>
        /// Initializaion
        /// </summary>
        /// <param name="property"></param>
        /// <param name="displayName"></param>
        public PumpGridColumnInfoCore(IProperty property, string displayName)
        {
            // Columns built from a bare property carry no default value.
            m_DefaultValue = null;

            if (null == property)
            { throw new ArgumentNullException(nameof(property)); }
            if (null == displayName)
            { throw new ArgumentNullException(nameof(displayName)); }

            m_Property = property;
            m_DisplayName = displayName;
        }

        /// <summary>
        /// The property that will be bound to the cells in the column
        /// </summary>
        public IProperty Property
        {
            get { return m_Property; }
        }

        /// <summary>
        /// Header name of the columns that you are adding
        /// </summary>
        public string DisplayName
        {
            get { return m_DisplayName; }
        }

        /// <summary>
        /// Property used to store the default value
        /// </summary>
        public double? DefaultValue
        {
            get { return m_DefaultValue; }
        }
    }

    /// <summary>
    /// Placeholder time cell for a row being inserted. It always shows blank, and on save it passes
    /// the typed text, the row index and the stored stage to the callback, whose result becomes the
    /// cell's save result.
    /// </summary>
    internal class PumpInsertNewRowTimeItem : IVirtualItem
    {
        public delegate string CallBackDelegate(IVirtualItem sender, string timeText, int rowIndex, IStage stage);

        private CallBackDelegate m_CallBack;
        private IStage m_Stage;

        public PumpInsertNewRowTimeItem(IStage stage, CallBackDelegate callBack)
        {
            if (callBack == null)
            {
                throw new ArgumentNullException(nameof(callBack));
            }
            m_CallBack = callBack;
            // The stage is stored without a check and may be null; it is only forwarded to the
            // callback.
            m_Stage = stage;
        }

        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            // The cell always starts empty, so the user types the new row's time from scratch.
            cellStyle.Text = string.Empty;
        }

        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            return m_CallBack(this, cellStyle.Text, rowIndex, m_Stage);
        }
    }

    /// <summary>
    /// Carries a stage's constraint error and its new time to listeners of
    /// PumpStageTimeItem.OnStageTimeChangedEvent.
    /// </summary>
    internal class GridPropertyChangedEventArgs
    {
        private readonly IConstraintError m_ConstraintError;
        private readonly MethodTime m_MethodTime;

        internal GridPropertyChangedEventArgs(IConstraintError constraintError, MethodTime newTime)
        {
            if (constraintError == null)
            {
                // A null constraint error is rejected with ArgumentException, not
                // ArgumentNullException.
                throw new ArgumentException("constraintError");
            }

            m_ConstraintError = constraintError;
            m_MethodTime = newTime;
        }

        public IConstraintError ConstraintError => m_ConstraintError;

        public MethodTime MethodTime => m_MethodTime;
    }

    /// <summary>
    /// Represents the time item for a stage's row
    /// </summary>
    public class PumpStageTimeItem : IVirtualItem, ITimeStepItem, IConstraintErrorItem
    {
        private GridDataManager m_Manager;
        private Color m_BackColor;
        private IStage m_Stage;
        /// <summary>
        /// Read only for its constraint error. It is created once from the manager's retention-time
        /// property and may be null after the `as` cast, so every use checks it first.
        /// </summary>
        private INumericSymbolValue m_NumericSymbolValue;

        internal delegate void OnStageTimeChanged(GridPropertyChangedEventArgs eventArgs);

        /// <summary>
        /// Raised from SaveCell after a successful parse, and only when the symbol value exists.
        /// </summary>
        internal event OnStageTimeChanged OnStageTimeChangedEvent;

        /// <summary>
        /// Constraint error of the stage time
        /// </summary>
        public IConstraintError ConstraintError
        {
            get
            {
                // Null when no numeric symbol value could be created for this item.
                if (null != m_NumericSymbolValue)
                {
                    return m_NumericSymbolValue.ConstraintError;
                }

                return null;
            }
        }

        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="backColor"></param>
        /// <param name="manager"></param>
        public PumpStageTimeItem(IStage stage, Color backColor, GridDataManager manager)
        {
            if (null == stage)
            { throw new ArgumentNullException(nameof(stage)); }
            if (null == manager)
            { throw new ArgumentNullException(nameof(manager)); }

            m_Stage = stage;
            m_BackColor = backColor;
            m_Manager = manager;

            // Built once per item; every stage time cell reads its error state from this value.
            m_NumericSymbolValue = m_Manager.RetentionTimeProperty.CreateSymbolValue(false) as INumericSymbolValue;
        }

        /// <summary>
        /// Query Cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            // Shows the stage's time text and, only when a constraint error is present, its
            // message as the tooltip; otherwise the tooltip is left untouched.
            cellStyle.Text = GetStageTime();
            cellStyle.Enabled = true;
            cellStyle.BackColor = m_BackColor;

            if (null != m_NumericSymbolValue && null != m_NumericSymbolValue.ConstraintError && m_NumericSymbolValue.ConstraintError.HasError)
            {
                cellStyle.CellTipText = m_NumericSymbolValue.ConstraintError.ErrorMessage;
            }
        }

        /// <summary>
        /// Save Cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            try
            {
                double? time;

                // Empty input is not allowed, so a blank cell fails here and its parse error
                // message becomes the cell's error.
                ParseResult result = m_Manager.RetentionTimeType.TryParse(
                    cellStyle.Text,
                    out time,
                    FormatInfo.DefaultFormat, allowEmpty: false);
                if (result.Failed)
                {
                    return result.ErrorMessage;
                }

                // Relies on a successful parse giving a value; if it does not, the
                // NullReferenceException or InvalidOperationException is caught below and its
                // message returned.
                m_Stage.Time = MethodTime.FromMinutes(time.Value);
                // The error passed to listeners is read after the stage time was written.
                if (OnStageTimeChangedEvent != null && null != m_NumericSymbolValue)
                {
                    OnStageTimeChangedEvent(new GridPropertyChangedEventArgs(m_NumericSymbolValue.ConstraintError, m_Stage.Time));
                }

                // Even after the time is stored, an active constraint error is returned as the
                // cell's message; the stage keeps the new time.
                if (null != m_NumericSymbolValue && null != m_NumericSymbolValue.ConstraintError && m_NumericSymbolValue.ConstraintError.HasError)
                {
                    return m_NumericSymbolValue.ConstraintError.ErrorMessage;
                }
            }
            catch (Exception exception)
            {
                // Any exception during parsing or assignment becomes the cell's error text instead
                // of propagating out of the grid.
                return exception.Message;
            }
            return string.Empty;
        }

        private string GetStageTime()
        {
            // The initial stage is recognized by its name matching SeparationMethodStage.Initial,
            // and it shows a resource text instead of a formatted number.
            if (m_Stage.Name == SeparationMethodStage.Initial.ToString())
            {
                return Resources.InitialTime;
            }

            // Any other stage's time is formatted in minutes by the data manager.
            return m_Manager.FormatTimeInMinutes(m_Stage.Time);
        }

        /// <summary>
        /// Time step
        /// </summary>
        public ITimeStep TimeStep => m_Stage.TimeSteps[0];
    }

    /// <summary>
    /// Cell for one property's value at the row's time. A null m_PropertyStep means the cell is
    /// empty. SaveCell creates and attaches a step, Remove detaches it, and the attach delegate
    /// supplied by the grid places a step on the row's time step.
    /// </summary>
    internal class PumpSymbolStepItem : IVirtualItem, IIconableItem
    {
        private IPropertyStep m_PropertyStep;
        private IProperty m_Property;
        /// <summary>
        /// Called with a step and a row index; afterwards a null TimeStep on the step means it
        /// could not be attached.
        /// </summary>
        internal delegate void AttachToTimeStepDelegate(ISymbolStep symbolStep, int rowIndex);
        private AttachToTimeStepDelegate m_AttachToTimeStep;
        /// <summary>
        /// When true, an empty cell is not reported as missing.
        /// </summary>
        private bool m_AllowEmptyCell;

        public PumpSymbolStepItem(IPropertyStep step, AttachToTimeStepDelegate attachToTimeStep, bool allowEmptyCell)
        {
            if (null == step)
            { throw new ArgumentNullException(nameof(step)); }
            if (null == attachToTimeStep)
            { throw new ArgumentNullException(nameof(attachToTimeStep)); }

            m_AttachToTimeStep = attachToTimeStep;
            // Null when the step's symbol is not an IProperty; QueryCell then makes the cell
            // read-only.
            m_Property = step.Symbol as IProperty;
            m_PropertyStep = step;
            m_AllowEmptyCell = allowEmptyCell;
        }

        /// <summary>
        /// Starts as an empty cell with no step; a step is only created on the first non-empty
        /// save.
        /// </summary>
        public PumpSymbolStepItem(IProperty property, AttachToTimeStepDelegate attachToTimeStep, bool allowEmptyCell)
        {
            if (null == property)
            { throw new ArgumentNullException(nameof(property)); }
            if (null == attachToTimeStep)
            { throw new ArgumentNullException(nameof(attachToTimeStep)); }

            m_AttachToTimeStep = attachToTimeStep;
            m_Property = property;
            m_AllowEmptyCell = allowEmptyCell;
        }

        public IPropertyStep Step => m_PropertyStep;

        /// <summary>
        /// Determine the current error status
        /// </summary>
        /// <returns></returns>
        public CellError GetCellError()
        {
            // Checked in priority order: a missing value is always an Error, then the step's
            // constraint error, then None.
            if (IsValueMissing)
            {
                return new CellError(ConstraintErrorSeverity.Error, Resources.ErrorUndefinedPumpGradientField);
            }

            if (m_PropertyStep != null &&
                m_PropertyStep.SymbolValue.ConstraintError != null &&
                m_PropertyStep.SymbolValue.ConstraintError.HasError)
            {
                return new CellError(m_PropertyStep.SymbolValue.ConstraintError.Severity,
                    m_PropertyStep.SymbolValue.ConstraintError.ErrorMessage);
            }

            return new CellError(ConstraintErrorSeverity.None, string.Empty);
        }

        /// <summary>
        /// To be able to copy the value
        /// </summary>
        /// <param name="dataManager"></param>
        /// <param name="rowIndex"></param>
        /// <param name="itemToCopy"></param>
        public void ApplyInitialValue(GridDataManager dataManager, int rowIndex, PumpSymbolStepItem itemToCopy)
        {
            // Nothing is copied when the source cell is empty, and this item's step is left as it
            // was.
            if (itemToCopy.Step == null)
            {
                return;
            }
            //  only way to get the value from the initial condition step to the piecewise step
            //   is through a string
            var valueString = itemToCopy.Step.SymbolValue.BindingValue;

            //  we need to make a new step so it won't point to an old step
            //   or cause errors that we can't fix
            m_PropertyStep = dataManager.CreateSymbolStep(m_Property) as IPropertyStep;

            //  now get the step's symbol value and give it the string
            if (m_PropertyStep.SymbolValue.ValidateValue(valueString).Failed)
            {
                // The new value is invalid for this property, so the fresh step is dropped and the
                // cell stays empty.
                m_PropertyStep = null;

                return;
            }

            m_PropertyStep.SymbolValue.BindingValue = valueString;

            //  attach it to the cell
            m_AttachToTimeStep(m_PropertyStep, rowIndex);

            //  cleanup if it didn't work
            if (m_PropertyStep.TimeStep == null)
            {
                m_PropertyStep = null;
            }
        }

        /// <summary>
        /// Query Cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            // Every cell is edited as a string in an editable dropdown style with no buttons; the
            // text is the step's binding value, or blank without a step.
            cellStyle.CellValueType = typeof(string);
            cellStyle.ShowButtons = GridShowButtons.Hide;
            cellStyle.DropDownStyle = GridDropDownStyle.Editable;

            if (null == m_PropertyStep)
            {
                cellStyle.Text = string.Empty;
            }
            else
            {
                cellStyle.Text = m_PropertyStep.SymbolValue.BindingValue;
            }

            if (null != m_Property)
            {
                // If there is a list of choices then make a combobox.
                var values = m_Property.GetChoiceList();
                // A property with choices becomes a combobox listing them; otherwise the choice
                // list is cleared and a text box is used.
                if (values.Length > 0)
                {
                    cellStyle.CellType = GridCellTypeName.ComboBox;
                    cellStyle.ChoiceList = new StringCollection();
                    cellStyle.ChoiceList.AddRange(values);
                }
                else
                {
                    cellStyle.ChoiceList = null;
                    cellStyle.CellType = GridCellTypeName.TextBox;
                }
                // Shows the current error or warning, or else the property's help text with its
                // range.
                cellStyle.CellTipText = GetToolTipText();
            }
            else
            {
                // A cell whose step symbol is not a property cannot be edited; its cell type and
                // tooltip are not set.
                cellStyle.ReadOnly = true;
            }
        }

        /// <summary>
        /// Detaches the step from the model and clears the field, so a second call does nothing.
        /// </summary>
        public void Remove()
        {
            if (m_PropertyStep != null)
            {
                m_PropertyStep.Remove();
                m_PropertyStep = null;
            }
        }

        /// <summary>
        /// Expects a step to be held. It detaches the step and then reattaches it through the
        /// delegate at rowIndex; the timeStep argument is not read here.
        /// </summary>
        public void MoveToTime(ITimeStep timeStep, int rowIndex)
        {
            //  remove ourself from (from the trigger step)
            m_PropertyStep.Remove();

            //  put ourself in (to the trigger step)
            m_AttachToTimeStep(m_PropertyStep, rowIndex);

            // A failed reattach leaves the cell empty.
            if (m_PropertyStep.TimeStep == null)
            {
                m_PropertyStep = null;
            }
        }

        /// <summary>
        /// Save the Cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            if (null == grid)
            {
                throw new ArgumentNullException(nameof(grid));
            }

            if (null == cellStyle)
            {
                throw new ArgumentNullException(nameof(cellStyle));
            }

            // Clearing the text removes the step from the method and reports no error.
            if (string.IsNullOrEmpty(cellStyle.Text))
            {
                Remove();
                return string.Empty;
            }

            // Reuses the existing step, or creates one for the property through the grid's data
            // manager.
            var propertyStep = m_PropertyStep ?? (grid.DataManager.CreateSymbolStep(m_Property) as IPropertyStep);   // add properystep to formultable if not existed
            if (null != propertyStep)                   // add the text to the propertystepvalue
            {
                // The text is validated before it is written, so on failure the item keeps its
                // previous step and value, and a newly created step is not kept.
                var validateResult = propertyStep.SymbolValue.ValidateValue(cellStyle.Text);
                if (validateResult.Success)
                {
                    propertyStep.SymbolValue.BindingValue = cellStyle.Text;
                    m_PropertyStep = propertyStep;
                    // Only a step not yet placed on a time step is attached; an existing step only
                    // has its value changed.
                    if (m_PropertyStep.TimeStep == null)
                    {
                        m_AttachToTimeStep(m_PropertyStep, rowIndex);
                        if (m_PropertyStep.TimeStep == null)
                        {
                            m_PropertyStep = null;
                        }
                    }
                    return string.Empty;
                }
                return validateResult.ErrorMessage;
            }
            // Reached when no IPropertyStep could be created; nothing is stored and no error is
            // shown.
            return string.Empty;
        }

        /// <summary>
        /// Icon
        /// </summary>
        public Icon Icon
        {
            // Error severity maps to the error icon and Warning to the warning icon, so a missing
            // required value also shows the error icon; otherwise no icon is shown.
            get
            {
                CellError info = GetCellError();
                if (info.Severity == ConstraintErrorSeverity.Error)
                {
                    return GridBase.GetErrorIcon();
                }

                if (info.Severity == ConstraintErrorSeverity.Warning)
                {
                    return GridBase.GetWarningIcon();
                }

                return null;
            }
        }

        private string GetToolTipText()
        {
            CellError info = GetCellError();
            if (info.HasErrorOrWarning)
            {
                return info.Message;
            }

            // With no error or warning, the tooltip falls back to the property's help text and
            // range.
            return m_Property.GetHelpTextWithRange();
        }

        /// <summary>
        /// A cell counts as missing when empty cells are not allowed and either there is no step or
        /// its value expression has no constant double. For example, with allowEmptyCell false and
        /// no step, GetCellError reports an undefined pump gradient field.
        /// </summary>
        private bool IsValueMissing
        {
            get
            {
                if (m_AllowEmptyCell)
                {
                    return false;
                }

                if (m_PropertyStep != null)
                {
                    return !m_PropertyStep.ValueExpression.ValueAsConstantDouble.HasValue;
                }

                return true;
            }
        }
    }

    /// <summary>
    /// Represents the time item for a pump step
    /// </summary>
    internal class PumpTimeItem : IVirtualItem, ITimeStepItem
    {
        /// <summary>
        /// Returns the time step now holding the row, or null, and reports any error through
        /// errorMessage.
        /// </summary>
        internal delegate ITimeStep ChangeTimeDelegate(string newTimeText, int rowIndex, out string errorMessage);
        private ITimeStep m_TimeStep;
        private ChangeTimeDelegate m_ChangeTimeDelegate;
        private GridDataManager m_Manager;
      
        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="timeStep"></param>
        /// <param name="changeTimeDelegate"></param>
        /// <param name="manager"></param>
        public PumpTimeItem(ITimeStep timeStep, ChangeTimeDelegate changeTimeDelegate, GridDataManager manager)
        {
            if (null == timeStep)
            { throw new ArgumentNullException(nameof(timeStep)); }
            if (null == changeTimeDelegate)
            { throw new ArgumentNullException(nameof(changeTimeDelegate)); }
            if (null == manager)
            { throw new ArgumentNullException(nameof(manager)); }

            m_ChangeTimeDelegate = changeTimeDelegate;
            m_TimeStep = timeStep;
            m_Manager = manager;
        }

        /// <summary>
        /// Query Cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            cellStyle.Text = m_Manager.FormatTimeInMinutes(m_TimeStep.Time);
            // The initial time row cannot be retimed.
            cellStyle.ReadOnly = m_TimeStep.Time.IsInitial;
            cellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Save Cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellStyle"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
        {
            string errorMessage;
            // The delegate returns the message whether or not it succeeded, and the item only
            // switches to a new time step when one is returned.
            ITimeStep step = m_ChangeTimeDelegate(cellStyle.Text, rowIndex, out errorMessage);
            if (step != null)
            {
                m_TimeStep = step;
            }

            return errorMessage;
        }

        /// <summary>
        /// Time step
        /// </summary>
        public ITimeStep TimeStep => m_TimeStep;
    }

    /// <summary>
    /// Base class for grids whose rows are ordered by time
    /// </summary>
    public abstract class TimeGridBase : GridBase
    {
        // Store identities for duplication errors
        private List<IIdentityItem> m_DuplicationErrorItems = new List<IIdentityItem>();

        /// <summary>
        /// Initialization
        /// </summary>
        protected TimeGridBase()
        {
            // Intercepts the grid's own clearing of cells so that Delete or Space on whole rows
            // removes those rows.
            ClearingCells += new GridClearingCellsEventHandler(TimeGridBase_ClearingCells);
        }

        #region To implement in derived classes

        /// <summary>
        /// Time Column
        /// </summary>
        protected abstract int TimeColumn { get; }

        /// <summary>
        /// Get Step Symbol
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        /// <returns></returns>
        protected abstract ISymbol GetStepSymbol(int rowIndex, int colIndex);

        /// <summary>
        /// Fill New Row
        /// </summary>
        /// <param name="row"></param>
        /// <param name="rowIndex"></param>
        protected abstract void FillNewRow(IVirtualItem[] row, int rowIndex);
        #endregion

        #region Grid table manipulation

        /// <summary>
        /// Get Row Time Item
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected virtual ITimeItem GetRowTimeItem(int rowIndex)
        {
            // Null for an index outside GridTable or for a row whose time column holds no
            // ITimeItem; callers use this to skip such rows.
            if (!CheckTableRowIndex(rowIndex))
            {
                return null;
            }

            return GridTable[rowIndex][TimeColumn] as ITimeItem;
        }
        #endregion

        #region Event override

        /// <summary>
        /// Before Save Cell Info
        /// </summary>
        /// <param name="item"></param>
        /// <param name="e"></param>
        protected override void BeforeSaveCellInfo(IVirtualItem item, GridSaveCellInfoEventArgs e)
        {
            // Clear previously captured duplication errors
            m_DuplicationErrorItems.Clear();
        }

        /// <summary>
        /// After Save Cell Info
        /// </summary>
        /// <param name="item"></param>
        /// <param name="e"></param>
        protected override void AfterSaveCellInfo(IVirtualItem item, GridSaveCellInfoEventArgs e)
        {
            // The duplicate check and the model update run only after a save that raised no error.
            if (!HasError)
            {
                CheckDuplication(e.RowIndex);
            }
        }
        #endregion

        #region Duplication check

        /// <summary>
        /// Duplicated Rows Error Message
        /// </summary>
        protected virtual string DuplicatedRowsErrorMessage => Resources.DuplicatedRowsErrorMessage;
        
        private void CheckDuplication(int rowIndex)
        {
            // A duplicate marks both rows in error and stops. Only a table without a duplicate of
            // this row commits identity items and pushes row times into the steps.
            int duplicatedRowIndex = FindDuplicateRow(rowIndex);
            if (duplicatedRowIndex != -1)
            {
                ErrorMessage = DuplicatedRowsErrorMessage;
                SetErrorIdentityItems(rowIndex);
                SetErrorIdentityItems(duplicatedRowIndex);
            }
            else
            {
                UpdateRows();
            }
        }

        private void UpdateRows()
        {
            // Rows without a time item are skipped. Identity items are committed before the steps
            // are updated, so the update uses the committed row time.
            for (int rowIndex = 0; rowIndex < GridTable.Count; rowIndex++)
            {
                IVirtualItem[] row = GridTable[rowIndex];
                if (GetRowTimeItem(rowIndex) != null)
                {
                    CommitIdentityItems(row);
                    UpdateRow(row, rowIndex);
                }
            }
        }

        private void CommitIdentityItems(IVirtualItem[] row)
        {
            foreach (var item in row)
            {
                IIdentityItem identityItem = item as IIdentityItem;
                if (identityItem != null)
                {
                    identityItem.Commit(DataManager);
                }
            }
        }

        /// <summary>
        /// Update Row
        /// </summary>
        /// <param name="row"></param>
        /// <param name="rowIndex"></param>
        protected virtual void UpdateRow(IVirtualItem[] row, int rowIndex)
        {
            // Assumes rowIndex has a time item, as UpdateRows checks; each property or command
            // step item is moved to the row's time with the symbol of its column.
            ITimeItem timeItem = GetRowTimeItem(rowIndex);
            for (int colIndex = 0; colIndex < row.Length; colIndex++)
            {
                IPropertyStepItem propertyStepItem = row[colIndex] as IPropertyStepItem;
                if (propertyStepItem != null)
                {
                    propertyStepItem.Update(DataManager, timeItem.Time, GetStepSymbol(rowIndex, colIndex) as IProperty);
                }
                ICommandStepItem commandStepItem = row[colIndex] as ICommandStepItem;
                if (commandStepItem != null)
                {
                    commandStepItem.Update(DataManager, timeItem.Time, GetStepSymbol(rowIndex, colIndex) as ICommand);
                }
            }
        }

        /// <summary>
        /// Is Error Item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override bool IsErrorItem(IVirtualItem item)
        {
            // An item counts as an error either by the base grid's rules or by belonging to a row
            // in the duplicate list.
            bool isError = base.IsErrorItem(item);
            if (!isError)
            {
                IIdentityItem identityItem = item as IIdentityItem;
                if (identityItem != null)
                {
                    isError = m_DuplicationErrorItems.Contains(identityItem);
                }
            }
            return isError;
        }

        /// <summary>
        /// Clear any Error Message
        /// </summary>
        protected override void OnClearError()
        {
            m_DuplicationErrorItems.Clear();
        }

        /// <summary>
        /// Returns the first other row comparing equal, or -1 for an invalid index or no match.
        /// Because Compare returns -1 when no column holds identity items in both rows, such rows
        /// never count as duplicates.
        /// </summary>
        private int FindDuplicateRow(int rowIndex)
        {
            if (CheckTableRowIndex(rowIndex))
            {
                for (int index = 0; index < GridTable.Count; index++)
                {
                    if ((index != rowIndex) && (Compare(GridTable[rowIndex], GridTable[index]) == 0))
                    {
                        return index;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds every identity item of the row, so a duplicate pair marks all identity cells of
        /// both rows.
        /// </summary>
        private void SetErrorIdentityItems(int rowIndex)
        {
            if (CheckTableRowIndex(rowIndex))
            {
                foreach (var item in GridTable[rowIndex])
                {
                    IIdentityItem identityItem = item as IIdentityItem;
                    if (null != identityItem)
                    {
                        m_DuplicationErrorItems.Add(identityItem);
                    }
                }
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// On Reset Current Cell
        /// </summary>
        protected override void OnResetCurrentCell()
        {
            // Rolling back only happens while a duplicate error is pending.
            base.OnResetCurrentCell();
            if (m_DuplicationErrorItems.Count > 0)
            {
                ResetIdentityCells();
            }
        }

        private void ResetIdentityCells()
        {
            // Walks backwards so RemoveAt does not shift rows still to be visited. A row whose
            // rollback fails is removed at once, and the loop moves to the previous row.
            for (int rowIndex = GridTable.Count - 1; rowIndex >= 0; rowIndex--)
            {
                foreach (var item in GridTable[rowIndex])
                {
                    IIdentityItem identityItem = item as IIdentityItem;
                    if (null != identityItem)
                    {
                        if (!identityItem.RollBack())
                        {
                            GridTable.RemoveAt(rowIndex);
                            break;
                        }
                    }
                }
            }
            // Resynchronizes the grid's row count with GridTable after rows may have been removed.
            SetRowCount();
        }

        #endregion

        #region Insert/Remove rows

        // Handle cells(rows) deletion by pressing delete/space key
        private void TimeGridBase_ClearingCells(object sender, GridClearingCellsEventArgs e)
        {
            // Marking the event handled stops the grid's default clearing in every case; only
            // whole-row selections go on to remove rows, while other ranges are left unchanged.
            e.Handled = true;
            if (e.RangeList.ActiveRange.IsRows && CanRemoveSelectedRows)
            {
                if (TryCompleteEditing())
                {
                    RemoveGridRows(e.RangeList.ActiveRange.Top, e.RangeList.ActiveRange.Bottom);
                }
            }
        }
        /// <summary>
        /// Remove Rows
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void RemoveRows(int from, int to)
        {
            // Requires from below RowCount and to not before from; RemoveTableRows then also
            // requires both ends inside GridTable, or nothing is removed.
            if ((RowCount > from) && (to >= from))
            {
                if (TryCompleteEditing())
                {
                    RemoveGridRows(from, to);
                    Selections.Clear();
                }
            }
        }

        /// <summary>
        /// Remove Selected Rows
        /// </summary>
        public void RemoveSelectedRows()
        {
            if (CanRemoveSelectedRows)
            {
                if (TryCompleteEditing())
                {
                    // Only the first selection range is removed, from its top row to its bottom
                    // row.
                    int firstSelectedRow = Selections.Ranges[0].Top;
                    int lastSelectedRow = Selections.Ranges[0].Bottom;
                    // Save the top row number before delete so we can move the cusor to the next row later.
                    int firstTableRow = firstSelectedRow;
                    RemoveGridRows(firstSelectedRow, lastSelectedRow);

                    // Make it never exceeds the total rows if we deleted the last one or two rows
                    if (firstTableRow > RowCount)
                    {
                        firstTableRow = RowCount;
                    }
                    Selections.Clear();
                    if (firstTableRow > 0)
                    {
                        Selections.Add(GridRangeInfo.Row(firstTableRow));
                    }
                }
            }
        }

        /// <summary>
        /// can remove selected rows
        /// </summary>
        public virtual bool CanRemoveSelectedRows => DataManager != null && SelectedRowIndex != -1 && !HasError;

        /// <summary>
        /// Remove Row Data
        /// </summary>
        /// <param name="rowIndex"></param>
        public void RemoveRowData(int rowIndex)
        {
            // Removes the model steps of each property or command item in the row; the row itself
            // stays in GridTable.
            foreach (var item in GridTable[rowIndex])
            {
                IPropertyStepItem propertyStepItem = item as IPropertyStepItem;
                if (propertyStepItem != null)
                {
                    propertyStepItem.Remove();
                }
                ICommandStepItem commandStepItem = item as ICommandStepItem;
                if (commandStepItem != null)
                {
                    commandStepItem.Remove();
                }
            }
        }

        /// <summary>
        /// Remove Table Row
        /// </summary>
        /// <param name="rowIndex"></param>
        private void RemoveTableRow(int rowIndex)
        {
            ITimeItem timeItem = GetRowTimeItem(rowIndex);
            // The initial-time row is never removed, while rows without a time item are removed.
            if (timeItem == null || !timeItem.InitialTime)
            {
                RemoveRowData(rowIndex);
                GridTable.RemoveAt(rowIndex);
            }
        }

        /// <summary>
        /// Remove Grid rows
        /// </summary>
        /// <param name="firstGridRow"></param>
        /// <param name="lastGridRow"></param>
        private void RemoveGridRows(int firstGridRow, int lastGridRow)
        {
            RemoveTableRows(firstGridRow, lastGridRow);
            SetRowCount();
            Refresh();
        }

        /// <summary>
        /// Remove Table Rows
        /// </summary>
        /// <param name="firstTableRow"></param>
        /// <param name="lastTableRow"></param>
        private void RemoveTableRows(int firstTableRow, int lastTableRow)
        {
            if (CheckTableRowIndex(firstTableRow) && CheckTableRowIndex(lastTableRow))
            {
                // Deletes from the bottom up, so earlier indexes stay valid; e.g. rows 2 to 4 are
                // removed as 4, 3, 2.
                for (int rowIndex = lastTableRow; rowIndex >= firstTableRow; rowIndex--)
                {
                    RemoveTableRow(rowIndex);
                }
            }
        }

        /// <summary>
        /// Add Row
        /// </summary>
        public virtual void AddRow()
        {
            if (DataValid && TryCompleteEditing())
            {
                // Appending uses index GridTable.Count, which InsertRowInGrid accepts as the end
                // of the table.
                InsertRowInGrid(GridTable.Count);
            }
        }

        /// <summary>
        /// Insert Row At Selection
        /// </summary>
        public virtual void InsertRowAtSelection()
        {
            if (CanInsertRowAtSelection)
            {
                if (TryCompleteEditing())
                {
                    int rowIndex = SelectedRowIndex;
                    if (rowIndex != -1)
                    {
                        InsertRowInGrid(rowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// True if row can be inserted at selection
        /// </summary>
        public virtual bool CanInsertRowAtSelection => DataValid && (SelectedRowIndex != -1);
        
        /// <summary>
        /// Inserts and fills the row, then opens the time cell for editing with an estimated time.
        /// The cell is marked modified, so the grid treats the estimate as edited text to be saved.
        /// </summary>
        private void InsertRowInGrid(int rowIndex)
        {
            // Derived classes might add a row at one time even at an invalid row index
            if (CheckTableRowIndex(rowIndex) || ((rowIndex == GridTable.Count)))
            {
                IVirtualItem[] row = InsertRow(rowIndex);
                FillNewRow(row, rowIndex);
                SetRowCount();
                Refresh();
                this.Focus();
                CurrentCell.MoveTo(rowIndex, TimeColumn);
                CurrentCell.BeginEdit();
                CurrentCell.Renderer.ControlText = GetEstimateTime(rowIndex);
                CurrentCell.IsModified = true;
            }
        }

        /// <summary>
        /// Insert Row
        /// </summary>
        /// <param name="rowIndex"></param>
        protected IVirtualItem[] InsertRow(int rowIndex)
        {
            // The new row has one null slot per column; FillNewRow must put items into it.
            IVirtualItem[] row = new IVirtualItem[ColumnCount];
            GridTable.Insert(rowIndex, row);
            return row;
        }

        /// <summary>
        /// Correct Time
        /// </summary>
        /// <param name="time"></param>
        /// <param name="greater"></param>
        /// <returns></returns>
        private double CorrectTime(double time, bool greater)
        {
            // Rounds to 3 decimals, and if any row already has exactly that time, jumps past all
            // rows. For example, with times 0, 2 and 3 and a candidate of 3 with greater true, the
            // result is 3 + 1 = 4; with greater false and a minimum of 0, the result is -1.
            time = Math.Round(time, 3);
            bool duplicated = false;
            double maxTime = double.MinValue;
            double minTime = double.MaxValue;

            for (int rowIndex = 0; rowIndex < GridTable.Count; rowIndex++)
            {
                ITimeItem timeItem = GetRowTimeItem(rowIndex);
                if (timeItem != null)
                {
                    if (timeItem.Time == time)
                    {
                        duplicated = true;
                    }
                    if (timeItem.Time > maxTime)
                    {
                        maxTime = timeItem.Time;
                    }
                    if (timeItem.Time < minTime)
                    {
                        minTime = timeItem.Time;
                    }
                }
            }

            if (duplicated)
            {
                if (greater)
                {
                    time = Math.Round(maxTime + 1, 3);
                }
                else
                {
                    time = Math.Round(minTime - 1, 3);
                }
            }

            return time;
        }

        /// <summary>
        /// Get Estimate Time
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected string GetEstimateTime(int rowIndex)
        {
            // The estimate depends on the new row's neighbours. With no next row it is 0 after a
            // missing or initial previous row, else previous + 1. With a next row but no usable
            // previous one it is next - 1. With both, it is their midpoint, e.g. previous 2 and
            // next 3 give 2.5.
            double time;
            ITimeItem previousTimeItem = null;
            if (rowIndex - 1 >= 0)
            {
                previousTimeItem = GetRowTimeItem(rowIndex - 1);
            }
            ITimeItem nextTimeItem = null;
            if (rowIndex + 1 < GridTable.Count)
            {
                nextTimeItem = GetRowTimeItem(rowIndex + 1);
            }

            if (nextTimeItem == null)
            {
                if (previousTimeItem == null || previousTimeItem.InitialTime)
                {
                    time = 0.0;
                }
                else
                {
                    time = CorrectTime(previousTimeItem.Time + 1.0, true);
                }
            }
            else if (previousTimeItem == null || previousTimeItem.InitialTime)
            {
                time = CorrectTime(nextTimeItem.Time - 1.0, false);
            }
            else
            {
                time = Math.Round((nextTimeItem.Time + previousTimeItem.Time) / 2.0, 3);
            }
            // The estimate is formatted through a numeric time value. An out-of-range or badly
            // formatted time is ignored, leaving whatever value was created from 0.0.
            var numericValue = DataManager.CreateNumericTypeForTime(0.0);
            try
            {
                numericValue.Value = time;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (FormatException)
            {
            }

            return numericValue.BindingValue;
        }

        /// <summary>
        /// Sort method rows
        /// </summary>
        public virtual void Sort()
        {
            if (DataValid && TryCompleteEditing())
            {
                // A stable sort keeps rows that compare equal in their current order.
                GridTable.StableSort(Compare);
                Refresh();
            }
        }

        /// <summary>
        /// Header rows sort first. Otherwise the first column where both rows hold identity items
        /// that compare unequal decides. If those items all compare equal, the result is 0, and if
        /// no column has identity items in both rows, the result is -1.
        /// </summary>
        private int Compare(IVirtualItem[] firstRow, IVirtualItem[] secondRow)
        {
            if (firstRow == secondRow)
            {
                return 0;
            }

            if ((firstRow.Length != 0) && (firstRow[0] is HeaderItem))
            {
                return -1;
            }
            if ((secondRow.Length != 0) && (secondRow[0] is HeaderItem))
            {
                return 1;
            }

            int result = -1;
            for (int colIndex = 0; colIndex < ColumnCount; colIndex++)
            {
                IIdentityItem firstItem = firstRow[colIndex] as IIdentityItem;
                IIdentityItem secondItem = secondRow[colIndex] as IIdentityItem;
                if ((null != firstItem) && (null != secondItem))
                {
                    result = firstItem.Compare(secondItem);
                    if (result != 0)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Selected row index
        /// </summary>
        protected int SelectedRowIndex
        {
            get
            {
                // The top row of the first selection range counts only if it holds a time item;
                // otherwise, or with no selection, the result is -1.
                int selectedRowIndex = -1;
                if (Selections.Ranges != null && Selections.Ranges.Count > 0)
                {
                    int rowIndex = Selections.Ranges[0].Top;
                    if (null != GetRowTimeItem(rowIndex))
                    {
                        selectedRowIndex = rowIndex;
                    }
                }
                return selectedRowIndex;
            }
        }

        /// <summary>
        /// Check Table Row Index
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected bool CheckTableRowIndex(int rowIndex)
        {
            // True only for an index inside GridTable, which can differ from the grid's RowCount.
            return (rowIndex >= 0) && (rowIndex < GridTable.Count);
        }
        #endregion
    }
}
