/*
 * Shows and edits one numeric property's temperature-style ramp program as grid rows. The rows are
 * built from the method's stage time steps, and each edit is mirrored into a
 * GcRampBusinessItemCollection. Initialize must run first: it builds the symbol-table helper, the
 * column descriptions, the RampCalculator and the business collection, and CreateGridTable reads
 * all of them. The table is laid out as the header, the StopRun stage row, a special first ramp
 * row with a fixed zero rate, further ramp rows, an "add new row" line and the PostRun stage row.
 * Insert, delete, context-menu, keyboard and selection handlers all go through the same row-core
 * methods, then call UpdateProperties to refresh CanInsertRow and CanDeleteRows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GridItems;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Common.GridExtensions.Syncfusion;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents
{
    /// <summary>
    /// This Grid presents and edits GcRamps
    /// </summary>
    internal sealed class GcRampGrid : GridBase 
    {
        /// <summary>
        /// Background color of the rows showing stage information.
        /// </summary>
        internal static readonly Color MStageBackColor = Color.FromArgb(253, 221, 195);

        #region private members

        /// <summary>
        /// Column 2 holds the stage name in stage rows and the add-new-row item, and the ramp rate
        /// in ramp rows.
        /// </summary>
        private const int StageColumn = 2;
        private const int TimeColumn = 1;
        private const int NoOfFixedColumns = 2;
        /// <summary>
        /// A full ramp row has three numeric cells after the two fixed columns: rate, target value
        /// and hold time.
        /// </summary>
        private const int NumberOfNumericItems = 3;
        /// <summary>
        /// Grid rows at or below this index are the header, the StopRun stage row and the special
        /// first ramp row. Business item indexes are grid row indexes minus this offset.
        /// </summary>
        private const int OffsetOfRowsForInsertAndDelete = 2;
        private readonly ToolStripItem m_InsertRowContextMenuItem;
        private readonly ToolStripItem m_RemoveRowContextMenuItem;
        /// <summary>
        /// Counts the special first row as well as the ramps, so it is one more than the symbol
        /// table's maximum number of ramps.
        /// </summary>
        private int m_MaxNumberOfRamps;
        private List<IPropertyStep> m_ScriptEntries;  //List of all time steps in the script
        private readonly ErrorProvider m_ErrProvider;
        private readonly IList<NumericItemDescription> m_NumericItemDescriptions;
        private NumericItemDescription m_SpecialDescriptionForFirstRow;
        private IEditMethod m_EditMethod;
        private INumericProperty m_Property;
        private GcRampBusinessItemCollection m_ListOfBusinessItemCollection;
        private bool m_CanInsertRow;
        private bool m_CanDeleteRows;
        private bool m_ScriptContainsRamp;
        private bool m_TableHasAddNewRowItem;       //true means, that after last entry user can enter value
        /// <summary>
        /// Grid row under the mouse when the context menu opened, or -1 when there is none. The
        /// insert and remove menu handlers read it.
        /// </summary>
        private int m_ContextMenuRowIndex = -1;
        private FetchRampAttributesFromSymbolTable m_SymbolTableHelper;
        private RampCalculator m_GradientCalculator;
        /// <summary>
        /// No stage row or new time row is ever added for a stage with this name.
        /// </summary>
        private static readonly string s_InitialState = SeparationMethodStage.Initial.ToString();
        /// <summary>
        /// Only time steps in these stages are read into the grid.
        /// </summary>
        private static readonly string[] s_SupportedStages = new string[]{ SeparationMethodStage.Equilibration.ToString(),
                                                                           SeparationMethodStage.StopRun.ToString(),
                                                                           SeparationMethodStage.PostRun.ToString() };
        /// <summary>
        /// Standard fixed-point format with three decimals, so a retention time of 1.5 shows as
        /// "1.500".
        /// </summary>
        private const string RetentionTimeFormat = "F3";
        private List<string> m_UserDefinedColumnHeaders;//used to override the standard grid headers

        private GridArrowKeyHandler m_ArrowKeyHandler;
        #endregion

        #region construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public GcRampGrid()
            : base()
        {
            // Both menu items act on m_ContextMenuRowIndex. ContextMenuStripOpening sets it and
            // enables or disables the items.
            m_InsertRowContextMenuItem = new ToolStripMenuItem(Resources.InsertNewRow, Resources.InsertRow_16x16, OnInsertNewRow);
                                                               
            m_RemoveRowContextMenuItem = new ToolStripMenuItem(Resources.RemoveRow, Resources.DeleteRow_16x16, OnRemoveRow);

            ContextMenuStrip = new ContextMenuStripEx();
            ContextMenuStrip.Items.Add(m_InsertRowContextMenuItem);
            ContextMenuStrip.Items.Add(m_RemoveRowContextMenuItem);
            ContextMenuStrip.Opening += ContextMenuStripOpening;

            m_NumericItemDescriptions = new List<NumericItemDescription>();
            m_ErrProvider = new ErrorProvider();
            m_ErrProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            m_ArrowKeyHandler = new GridArrowKeyHandler(this);
        }

        /// <summary>
        /// Constructor which will add itself to given container
        /// </summary>
        /// <param name="container">The container which contains this control</param>
        public GcRampGrid(IContainer container) : this()
        {
            container.Add(this);
        }


        #endregion
        
        /// <summary>
        /// Rebuilds the whole table from the edit method. The business collection is re-initialised
        /// and refilled row by row in the same order as the grid rows.
        /// </summary>
        protected override void CreateGridTable()
        {
            // Cleared first so that AddNewTimeRow can append a fresh add-new line to the rebuilt
            // table.
            m_TableHasAddNewRowItem = false;
            
            IVirtualItem[] hrow;

            hrow = new HeaderItem[ColumnCount];
            hrow[0] = new HeaderItem(Resources.IndexColumnCaption);
            hrow[TimeColumn] = new HeaderItem(GcResources.ColumnHeaderRetentionTime);
            if (m_UserDefinedColumnHeaders != null)
            {
                int headerIndex = NoOfFixedColumns;
                foreach (string userDefinedHeader in m_UserDefinedColumnHeaders)
                {
                    hrow[headerIndex] = new HeaderItem(userDefinedHeader);
                    headerIndex++;
                }
            }
            else
            {
                if (m_NumericItemDescriptions.Count > 0)
                {
                    hrow[2] = new HeaderItem(String.Format(GcResources.ColumnHeaderRampWithUnit,
                    m_NumericItemDescriptions[0].Unit));

                    if (m_NumericItemDescriptions.Count > 1)
                    {
                        hrow[3] = new HeaderItem(String.Format(GcResources.
                                ColumnHeaderTargetValueWithUnit, m_NumericItemDescriptions[1].Unit));
                    }
                    else
                    {
                        hrow[3] = new HeaderItem(String.Format(GcResources.ColumnHeaderTargetValue,
                                String.Empty));
                    }
                }
                else
                {
                    hrow[2] = new HeaderItem(String.Format(GcResources.ColumnHeaderRamp,
                    string.Empty, string.Empty));

                    hrow[3] = new HeaderItem(String.Format(GcResources.ColumnHeaderTargetValue,
                            String.Empty));
                }
                hrow[4] = new HeaderItem(String.Format(GcResources.ColumnHeaderHoldTime,
                GcResources.DefaultTimeUnit));
            }

            GridTable.Add(hrow);
            AdjustHeaderLayout();
            // Collects every step of the edited property from the supported stages. These are the
            // only steps the calculator turns into ramp rows.
            m_ScriptEntries = new List<IPropertyStep>();
            m_ListOfBusinessItemCollection.Init(m_Property, m_SymbolTableHelper.GetMaxRampTime());

            // The StopRun stage row comes directly under the header, which is why insert and
            // delete keep away from the top rows.
            AddStageRow(m_EditMethod.Stages.GetStage(SeparationMethodStage.StopRun));

            // A step is kept only when its stage name is Equilibration, StopRun or PostRun and its
            // symbol is the same object as m_Property.
            foreach (IStage stage in DataManager.EditMethod.Stages)
            {

                if (IsStageSupported(stage.Name))
                {
                    // Check for existence of symbol steps supported
                    if (HasStageSupportedSymbolSteps(stage))
                    {
                        // We have symbol steps our Stages supported. Lets process them.
                        foreach (var timeStep in stage.TimeSteps)
                        {
                            foreach (var symbolStep in timeStep.SymbolSteps)
                            {
                                if (IsPropertySupported(symbolStep.Symbol))
                                {
                                    var asProperty = symbolStep as IPropertyStep;
                                    m_ScriptEntries.Add(asProperty);
                                }                                
                            }
                        }
                    }
                }
            }

            // The calculator also reports through the out flag whether the steps contain a ramp.
            // The flag is stored and not read again here.
            List<GradientItemValues> gradientSteps = m_GradientCalculator.InterpretTimeSteps(m_ScriptEntries, out m_ScriptContainsRamp);
            if (gradientSteps == null || gradientSteps.Count == 0)
            {
                // An empty program gets only the special first row, and only while the grid is
                // shown and enabled. Otherwise the table holds just the stage rows and the add-new
                // line.
                if (Visible && Enabled)
                {
                    AddFirstGradientRow();
                }  
            }
            else
            {
                foreach (GradientItemValues item in gradientSteps)
                {
                    FillRow(item);
                }
            }

            // For example, with three ramps allowed m_MaxNumberOfRamps is 4. A script with 5 steps
            // sets the error with the value 3, and no add-new line is added.
            if (gradientSteps != null && gradientSteps.Count > m_MaxNumberOfRamps)
            {
                SetError(string.Format(CultureInfo.CurrentCulture, GcResources.ErrTooManyRamps, m_MaxNumberOfRamps - 1));
            }
            else
            {
                // AddNewTimeRow skips the line when the collection is already full or a line
                // already exists.
                AddNewTimeRow(m_EditMethod.Stages.GetStage(SeparationMethodStage.StopRun));
            }

            // The PostRun stage row is added last, after the add-new line.
            AddStageRow(m_EditMethod.Stages.GetStage(SeparationMethodStage.PostRun));

            UpdateProperties();
        }

        /// <summary>
        /// Add time row
        /// </summary>
        /// <param name="stage">The stage</param>
        private void AddStageRow(IStage stage)
        {
            // Does nothing for a null stage or the Initial stage. The row's time cell is the
            // editable stage time, and the rest of the row is shaded with MStageBackColor.
            if (stage != null && stage.Name != s_InitialState)
            {
                //Stage time
                IVirtualItem[] row = AddNewRow();
                PumpStageTimeItem stageTimeItem = new PumpStageTimeItem(stage, MStageBackColor, DataManager);
                stageTimeItem.OnStageTimeChangedEvent += OnStageTimeChangedEvent;
                row[TimeColumn] = stageTimeItem;
                 
                //Name
                row[StageColumn] = new TextItem(stage.Name, MStageBackColor);

                // Fill the remaining items of the row with dummy items (empty item) so that
                // Gradient grid shows same number of items in all rows 
                for (int index = StageColumn + 1; index < ColumnCount; ++index)
                {
                    row[index] = new TextItem(string.Empty, MStageBackColor);
                }

                SetRowCount();
            }
        }

        /// <summary>
        /// Keeps the stage time at or above the largest retention time in the ramp rows. An error
        /// is set on the stage time item when it is smaller, and reset otherwise.
        /// </summary>
        private void OnStageTimeChangedEvent(GridPropertyChangedEventArgs e)
        {
            if (e != null && m_ListOfBusinessItemCollection != null)
            {
                double maxRetentionTime = m_ListOfBusinessItemCollection.GetMaxRetentionTime();
                // For example, when the last ramp ends at 12.5 min, a stage time of 10 min sets
                // Err_StopRunStageTimeTooSmall.
                if (e.MethodTime.Minutes < maxRetentionTime)
                {
                    IConstraintError error = e.ConstraintError;
                    error.SetError(GcResources.Err_StopRunStageTimeTooSmall);
                }
                else
                {
                    if (e.ConstraintError != null)
                    {
                        e.ConstraintError.ResetError();
                    }
                }
            }
        }

        /// <summary>
        /// Append new time step row
        /// </summary>
        /// <param name="stage">The stage</param>
        private void AddNewTimeRow(IStage stage)
        {
            // Appends the add-new line at the end of the table. It is added only for a real
            // non-Initial stage, while the collection is below the maximum and no such line exists
            // yet.
            if (stage != null
                && stage.Name != s_InitialState
                && m_ListOfBusinessItemCollection.Count < m_MaxNumberOfRamps
                && !m_TableHasAddNewRowItem)
            {
                //append a new row
                IVirtualItem[] row = AddNewRow();
                AddNewTimeRowCore(row);
            }
        }

        /// <summary>
        /// Has the same guards as AddNewTimeRow but inserts at RowCount. DeleteRowCore uses it to
        /// restore the add-new line once a row frees a slot.
        /// </summary>
        private void InsertNewTimeRow()
        {
            if (m_ListOfBusinessItemCollection != null
                && m_ListOfBusinessItemCollection.Count < m_MaxNumberOfRamps
                && !m_TableHasAddNewRowItem)
            {
                // insert a new row before line with "add new row item"
                IVirtualItem[] newRow = InsertNewRow(RowCount);
                AddNewTimeRowCore(newRow);
            }
        }

        /// <summary>
        /// Builds the add-new line: an empty time cell, an AddNewRowItem tied to the StopRun stage
        /// that calls OnNewRowInput, and empty items in the remaining cells.
        /// </summary>
        private void AddNewTimeRowCore(IVirtualItem[] row)
        {
            row[TimeColumn] = CreateRetentionTimeItem();

            var stage = m_EditMethod.Stages.GetStage(SeparationMethodStage.StopRun);
            row[StageColumn] = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GridItems.AddNewRowItem(stage, OnNewRowInput);
            for (int index = 3; index < row.Length; ++index)
            {
                row[index] = new EmptyItem();
            }

            SetRowCount();
            // Setting this flag stops a second add-new line from being added. UpdateNewRowLine
            // clears it when it removes the line.
            m_TableHasAddNewRowItem = true;
        }

        /// <summary>
        /// Add the first row to grid. This row has special design and items
        /// </summary>
        private void AddFirstGradientRow()
        {
            // Add new row with empty items (Grid will not fill the dataitems in the row)
            IVirtualItem[] row = AddNewRow();
            row[TimeColumn] = CreateRetentionTimeItem();

            CreateSpecialFirstRow(row, null);
        }

        /// <summary>
        /// Each row gets its own gray, three-decimal text item for the retention time, which is
        /// shown as text here.
        /// </summary>
        private IVirtualItem CreateRetentionTimeItem()
        {
            return new TextItemAdv("", Color.LightGray, RetentionTimeFormat);
        }

        /// <summary>
        /// Add a new row to grid and initialize its dataitems with input data
        /// </summary>
        /// <param name="item">The Gradient Data Item</param>
        private void FillRow(GradientItemValues item)
        {
            // A null item throws before any row is added.
            if (item == null)
            {
                throw new ArgumentException("INumericItemDescription should not be null or empty");
            }

            // Without a collection nothing is added, so the grid and the collection cannot get out
            // of step.
            if (m_ListOfBusinessItemCollection == null)
            {
                return;
            }

            // Add new row with empty items (Grid will not fill the dataitems in the row)
            IVirtualItem[] row = AddNewRow();
            row[TimeColumn] = CreateRetentionTimeItem();

            // Must be created first before the rest!
            if (m_ListOfBusinessItemCollection.Count == 0)
            {
                CreateSpecialFirstRow(row, item);
                return;
            }

            // Later rows take one numeric cell per description, with Values[i] matched to
            // description i. The row is then added as the next business element.
            if (m_NumericItemDescriptions != null)
            {
                for (int i = 0; i < m_NumericItemDescriptions.Count; i++)
                {
                    row[i + NoOfFixedColumns] = CreateNumericItem(m_NumericItemDescriptions[i], item.Values[i]);
                }
                m_ListOfBusinessItemCollection.AddElement(row, item);

                SetRowCount();
            }
        }

        /// <summary>
        /// Initialize the grid
        /// </summary>
        public void Initialize(IEditorComponent parentComponent,
            INumericProperty property,
            ISymbol symbolWithRampAttributes, List<string> columnHeaders)
        {
            // The custom headers replace exactly the three numeric column headers. Any other
            // count, or null, throws before any state changes.
            if (columnHeaders == null || columnHeaders.Count != NumberOfNumericItems)
            {
                throw new ArgumentException("Number of header strings does not match number of columns in grid");
            }
            m_UserDefinedColumnHeaders = columnHeaders;
            Initialize(parentComponent, property, symbolWithRampAttributes);
        }

        /// <summary>
        /// Initialize the grid
        /// </summary>
        public void Initialize(IEditorComponent parentComponent,
            INumericProperty property,
            ISymbol symbolWithRampAttributes)
        {
            // Both checks run before any field is set, so a failed call leaves the grid as it was.
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }

            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            // CreateGridTable reads every field assigned from here on, so they must all be set
            // before Init.
            m_EditMethod = parentComponent.EditMethod;
            m_SymbolTableHelper = new FetchRampAttributesFromSymbolTable(symbolWithRampAttributes);
            m_Property = property;
            CreateNumericItemDescriptionFromRampAttributes(m_Property);
            m_GradientCalculator = new RampCalculator(m_SymbolTableHelper);
            // For example, a symbol allowing 3 ramps gives 4: the special first row plus 3 ramps.
            m_MaxNumberOfRamps = m_SymbolTableHelper.GetMaxNoOfRamps() + 1;

            int numberOfRetentionTimeItems = NoOfFixedColumns;
            int numberOfNumericItems = m_NumericItemDescriptions.Count;
            // The collection gets this grid so that it can report back to it, for example through
            // SetError and ResetError.
            m_ListOfBusinessItemCollection = new GcRampBusinessItemCollection(parentComponent, numberOfRetentionTimeItems, numberOfNumericItems, m_GradientCalculator, this);

            // Initialize the grid and its events
            Init(parentComponent, m_Property);
            // Only whole rows can be selected. The handlers below keep the current cell and the
            // selection in step.
            AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.Shift | GridSelectionFlags.Keyboard | GridSelectionFlags.AlphaBlend;
            SelectionChanged += GridSelectionChanged;
            CurrentCellMoved += GridCurrentCellMoved;
        }

        /// <summary>
        /// Attaches the message to the parent control. OnPageValidation reads it back, so the page
        /// stays invalid until ResetError clears it.
        /// </summary>
        internal void SetError(String errorMessage)
        {
            m_ErrProvider.SetError(Parent, errorMessage);
       
        }

        internal void ResetError()
        {
            m_ErrProvider.Clear();
        }

        private void AdjustHeaderLayout()
        {
            // Adjust column width (Big enough for contents)
            // Grid adjusts width of the header up to maximum width of actual data rows. 
            // When there is no data, width is not adjusted. 
            // So, all columns will be small.
            // Following code explicitly adjusts width of columns
            ColWidths.ResizeToFit(GridRangeInfo.Table(),
                GridResizeToFitOptions.IncludeHeaders | GridResizeToFitOptions.NoShrinkSize);

            // Adjust row height (Big enough for two lines)
            RowHeights.ResizeToFit(GridRangeInfo.Row(0),
                GridResizeToFitOptions.IncludeHeaders | GridResizeToFitOptions.NoShrinkSize);
        }

        /// <summary>
        /// Delete Rows with data.
        /// Any associated event is decoupled from this call.
        /// This should be called from UserControl
        /// </summary>
        public void DeleteRows()
        {
            if (m_ListOfBusinessItemCollection != null)
            {
                m_ListOfBusinessItemCollection.ScriptCanBeChanged();
            }

            DeleteRows(true);
        }

        /// <summary>
        /// Insert Rows with data.
        /// Any associated event is decoupled from this call.
        /// This should be called from UserControl
        /// </summary>
        public void InsertRow()
        {
            if (m_ListOfBusinessItemCollection != null)
            {
                m_ListOfBusinessItemCollection.ScriptCanBeChanged();
            }
            InsertRow(GetInsertRowIndex());
        }

        /// <summary>
        /// Empties the business collection only when the collection allows script changes. The grid
        /// rows are left as they are.
        /// </summary>
        public void DeleteItems()
        {
            if (m_ListOfBusinessItemCollection != null &&
                m_ListOfBusinessItemCollection.AllowScriptChanges)
            {
                m_ListOfBusinessItemCollection.Clear();
            }
        }

        /// <summary>
        /// Uses its own RampCalculator built from the given symbol, so it works without Initialize.
        /// It returns false when either argument is null.
        /// </summary>
        public bool NeedToDisplayGrid(IEnumerable<IPropertyStep> propertySteps, ISymbol symbolWithRampAttributes)
        {
            if (symbolWithRampAttributes == null || propertySteps == null)
            {
                return false;
            }

            RampCalculator calculator = new RampCalculator(new FetchRampAttributesFromSymbolTable(symbolWithRampAttributes));
            bool containsRamp;
            calculator.InterpretTimeSteps(propertySteps.ToList(), out containsRamp);
            return containsRamp;
        }

        /// <summary>
        /// Same unlocking call that the public insert and delete paths make before they change
        /// rows.
        /// </summary>
        public void AllowModificationOfScript()
        {
            if (m_ListOfBusinessItemCollection != null)
            {
                m_ListOfBusinessItemCollection.ScriptCanBeChanged();
            }
        }

         
        #region override of base class
        /// <summary>
        /// The total number of columns to be vesible on the grid
        /// it must be overridden by derive class
        /// </summary>
        protected override int ColumnCount
        {
            get
            {
                // With all three descriptions present this is 5: index, time, rate, target and
                // hold.
                if (m_NumericItemDescriptions != null)
                {
                    return NoOfFixedColumns + m_NumericItemDescriptions.Count;
                }

                return NoOfFixedColumns;
            }
        }

        /// <summary>
        /// Return the first editable cell when SyncFusion entering the grid (Tab into grid)
        /// This function shall be overridden.
        /// </summary>
        /// <returns>the first editable cell</returns>
        protected override GridRangeInfo GetFirstEditableCell()
        {
            // No use when focus enters into grid, always go to first column
            // Implement dummy function
            return null;
        }

        /// <summary>
        /// Delete outside of cell editing removes the selected rows, but, unlike the public
        /// DeleteRows, without taking the current cell into account. The key is marked handled, so
        /// the base class sees it as already processed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && CurrentCell != null && !CurrentCell.IsEditing)
            {
                if (m_ListOfBusinessItemCollection != null)
                {
                    m_ListOfBusinessItemCollection.ScriptCanBeChanged();
                }
                DeleteRows(false);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Besides the base checks, every numeric cell with an Error-severity constraint fails the
        /// page and moves the current cell onto it.
        /// </summary>
        protected override void OnPageValidation(PageValidationArgs e)
        {
            base.OnPageValidation(e);

            // The scan does not stop at the first error. When several cells fail, the current cell
            // ends on the last one found.
            for (int row = 0; row < GridTable.Count; row++)
            {
                for (int col = 0; col < GridTable[row].Length; col++)
                {
                    NumericDisplayItem item = GridTable[row][col] as NumericDisplayItem;
                    if (item != null)
                    {
                        IConstraintError constraintError = item.ConstraintError;
                        if (constraintError != null && constraintError.Severity == ConstraintErrorSeverity.Error)
                        {
                            e.Fail(constraintError.ErrorMessage);
                            Focus();
                            if (CurrentCell != null)
                            {
                                CurrentCell.MoveTo(row, col);
                            }
                        }
                    }
                }
            }
            // A grid-level error, such as too many ramps, also blocks leaving the page.
            string error = m_ErrProvider.GetError(Parent);
            if (!string.IsNullOrEmpty(error))
            {
                e.Fail(error);
            }
        }

        protected override void OnPageEnter()
        {
            base.OnPageEnter();

            AdjustHeaderLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_ArrowKeyHandler != null)
                {
                    m_ArrowKeyHandler.Dispose();
                }

                if (ContextMenuStrip != null)
                {
                    ContextMenuStrip.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserts at the row that was right-clicked. Rows at or above the offset and the rows past
        /// RowCount are ignored, as is a full collection.
        /// </summary>
        private void OnInsertNewRow(object sender, EventArgs args)
        {
            try
            {
                // For example, a right-click on grid row 3 passes the check and becomes business
                // index 1 in InsertRowCore. Row 2, the special first row, does not pass.
                if (m_ContextMenuRowIndex > OffsetOfRowsForInsertAndDelete && m_ContextMenuRowIndex < RowCount)
                {
                    if (m_ListOfBusinessItemCollection != null &&
                        m_ListOfBusinessItemCollection.Count < m_MaxNumberOfRamps)
                    {
                        AllowModificationOfScript();
                        InsertRow(m_ContextMenuRowIndex);
                        m_ContextMenuRowIndex = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                UpdateProperties();
            }
        }

        /// <summary>
        /// Removes only the right-clicked row, after any open edit has been committed. The menu row
        /// index is reset even when nothing was removed.
        /// </summary>
        private void OnRemoveRow(object sender, EventArgs args)
        {
            try
            {

                if (DataValid && TryCompleteEditing())
                {
                    // GetRowsToRemove gives the same protection as multi-row delete, so the
                    // header, the stage rows, the first row and the add-new line cannot be removed
                    // here.
                    if (m_ContextMenuRowIndex != -1 && GetRowsToRemove(GridRangeInfo.Row(m_ContextMenuRowIndex)).Any())
                    {
                        AllowModificationOfScript();
                        IVirtualItem[] selectedRowToRemove = GridTable[m_ContextMenuRowIndex];
                        DeleteRowCore(selectedRowToRemove);
                        Refresh();
                    }
                }
                m_ContextMenuRowIndex = -1;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                UpdateProperties();
            }
        }

        /// <summary>
        /// Raises CanInsertRowChanged only on a real change. UpdateCanInsertRowProperty sets it.
        /// </summary>
        public bool CanInsertRow
        {
            get
            {
                return m_CanInsertRow;
            }

            // Only this class changes the value, through UpdateProperties.
            private set
            {
                if (value == m_CanInsertRow)
                {
                    return;
                }
                m_CanInsertRow = value;

                if (CanInsertRowChanged != null)
                {
                    CanInsertRowChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool CanDeleteRows
        {
            get
            {
                return m_CanDeleteRows;
            }

            private set
            {
                if (value == m_CanDeleteRows)
                {
                    return;
                }

                m_CanDeleteRows = value;

                if (CanDeleteRowsChanged != null)
                {
                    CanDeleteRowsChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler<EventArgs> CanDeleteRowsChanged;
        public event EventHandler<EventArgs> CanInsertRowChanged;

        /// <summary>
        /// Works out the row under the mouse and shows the menu only when that point is a grid cell
        /// and at least one of the two items is enabled.
        /// </summary>
        private void ContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            //The default is to cancel context menu. If either menu entries are enabled then 
            //the context menu will show.
            e.Cancel = true;
            m_ContextMenuRowIndex = -1;

            // PointToRowCol writes straight into m_ContextMenuRowIndex, and the menu item handlers
            // use that row.
            Point mousePositionOnGrid = PointToClient(Control.MousePosition);
            int colIndex;
            if (PointToRowCol(mousePositionOnGrid, out m_ContextMenuRowIndex, out colIndex))
            {
                m_InsertRowContextMenuItem.Enabled = CanInsertRow;
                m_RemoveRowContextMenuItem.Enabled = CanDeleteRows;

                e.Cancel = !m_InsertRowContextMenuItem.Enabled &&
                              !m_RemoveRowContextMenuItem.Enabled;
            }
            else
            {
                e.Cancel = true;
            }
        }

        #endregion

        /// <summary>
        /// Keeps the current cell inside the selected rows by moving it to column 0 of the top
        /// selected row. The selection is cleared when that move fails.
        /// </summary>
        private void GridSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (!CurrentCell.HasCurrentCell)
            {
                return;
            }

            // No selected rows and no current cell means there is nothing to align.
            GridRangeInfo current = Selections.GetSelectedRows(true, false).ActiveRange;
            if (current.RangeType == GridRangeInfoType.Empty)
            {
                return;
            }

            if (!current.Contains(CurrentCell.RangeInfo))
            {
                if (!CurrentCell.MoveTo(current.Top, 0, GridSetCurrentCellOptions.SetFocus))
                {
                    Selections.Clear();
                }
            }
            UpdateProperties();
        }

        /// <summary>
        /// Moving the current cell out of the selected range drops the selection, so later insert
        /// and delete actions never apply to rows the user has moved away from.
        /// </summary>
        private void GridCurrentCellMoved(object sender, GridCurrentCellMovedEventArgs e)
        {
            if (!Selections.Ranges.ActiveRange.Contains(CurrentCell.RangeInfo))
            {
                Selections.Clear();
            }

            UpdateProperties();
        }

        /// <summary>
        /// Runs when the user types into the add-new line. It appends a ramp row with default
        /// values above the line and then drops the line if the maximum has been reached.
        /// </summary>
        private void OnNewRowInput(IVirtualItem sender, int rowIndex, IStage stage)
        {
            if (sender is Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GridItems.AddNewRowItem &&
                m_ListOfBusinessItemCollection != null &&
                m_ListOfBusinessItemCollection.Count < m_MaxNumberOfRamps)
            {
                m_ListOfBusinessItemCollection.ScriptCanBeChanged();

                 // AppendRow has already moved to the rate cell of the new row. The calls below
                 // then move the current cell to the time column of the reported row index.
                 AppendRow();
                 UpdateNewRowLine();

                Focus();
                // The edit is begun, marked as modified and then cancelled.
                CurrentCell.MoveTo(rowIndex, TimeColumn);
                CurrentCell.BeginEdit();
                CurrentCell.IsModified = true;
                CurrentCell.CancelEdit();
                
                SetRowCount();
                Refresh();
            }
        }

        /// <summary>
        /// Called after every row or selection change so that the two public flags and their events
        /// stay current.
        /// </summary>
        private void UpdateProperties()
        {
            UpdateCanInsertRowProperty();
            UpdateCanDeleteRowsProperty();
        }

        /// <summary>
        /// Once the collection holds m_MaxNumberOfRamps elements, the last grid row is removed as
        /// the add-new line and the flag is cleared. InsertNewTimeRow restores the line after a
        /// delete.
        /// </summary>
        private void UpdateNewRowLine()
        {
            if (m_ListOfBusinessItemCollection != null &&
                m_ListOfBusinessItemCollection.Count == m_MaxNumberOfRamps)
            {
                DeleteRowCore(GridTable[RowCount - 1]);
                m_TableHasAddNewRowItem = false;
            }
        }

        /// <summary>
        /// Insertion needs a free slot and exactly one selected row below the offset rows and far
        /// enough from the end of the table. GetInsertRowIndex returns -1 otherwise, which always
        /// fails this test.
        /// </summary>
        private void UpdateCanInsertRowProperty()
        {
            if (m_ListOfBusinessItemCollection != null)
            {
                CanInsertRow = m_ListOfBusinessItemCollection.Count < m_MaxNumberOfRamps &&
                               GetInsertRowIndex() > OffsetOfRowsForInsertAndDelete &&
                               GetInsertRowIndex() <= RowCount - OffsetOfRowsForInsertAndDelete;
            }
        }

        private void UpdateCanDeleteRowsProperty()
        {
            IEnumerable<IVirtualItem[]> rowsToRemove = GetSelectedRowsToDelete(true);
            CanDeleteRows = rowsToRemove != null && rowsToRemove.Any();
        }

        /// <summary>
        /// Returns the top row of a one-row selection that includes the current cell. It returns -1
        /// for no selection or a selection of several rows.
        /// </summary>
        private int GetInsertRowIndex()
        {
            GridRangeInfo selection = Selections.GetSelectedRows(true, true).ActiveRange;
            if (selection.RangeType == GridRangeInfoType.Empty || selection.Height != 1)
            {
                return -1;
            }

            return selection.Top;
        }

        /// <summary>
        /// Returns null when there is no selection. Callers treat null the same as an empty result.
        /// </summary>
        private IEnumerable<IVirtualItem[]> GetSelectedRowsToDelete(bool considerCurrentCell)
        {
            GridRangeInfo selection = Selections.GetSelectedRows(true, considerCurrentCell).ActiveRange;
            if (selection.RangeType == GridRangeInfoType.Empty || selection.Height < 1)
            {
                return null;
            }

            return GetRowsToRemove(selection);
        }

        /// <summary>
        /// Lazy iterator over GridTable. It yields nothing when data is invalid or the range
        /// touches a protected row, so a partly valid range removes nothing at all.
        /// </summary>
        private IEnumerable<IVirtualItem[]> GetRowsToRemove(GridRangeInfo range)
        {
            if (range.RangeType == GridRangeInfoType.Empty)
            {
                yield break;
            }

            if (!DataValid)
            {
                //Commit the row which is being modified
                yield break;
            }

            //Cannot remove Header line with stage information or the first row
            if (range.Top < OffsetOfRowsForInsertAndDelete + 1)
            {
                yield break;
            }

            //Cannot remove the line with AddNew Row or one after it
            if (m_TableHasAddNewRowItem && range.Bottom > RowCount - OffsetOfRowsForInsertAndDelete)
            {
                yield break;
            }

            if (!m_TableHasAddNewRowItem && range.Bottom > RowCount - OffsetOfRowsForInsertAndDelete + 1)
            {
                yield break;
            }

            // Rows are read from GridTable only while the caller enumerates, so callers that
            // delete must copy the result first.
            for (int rowIndex = range.Top; rowIndex <= range.Bottom; rowIndex++)
            {
                IVirtualItem[] row = GridTable[rowIndex];

                yield return row;
            }
        }

        /// <summary>
        /// Inserts a default row at the given grid index, then opens its rate cell for editing. A
        /// negative index or an edit that cannot be completed does nothing.
        /// </summary>
        private void InsertRow(int rowIndex)
        {
            // Open edits are committed first so that the new row does not shift a cell that is
            // still being edited.
            if (DataValid && TryCompleteEditing())
            {
                if (rowIndex >= 0)
                {
                    InsertRowCore(rowIndex);
                    UpdateNewRowLine();
                    Refresh();

                    Focus();
                    CurrentCell.MoveTo(rowIndex, NoOfFixedColumns);
                    CurrentCell.BeginEdit();
                    CurrentCell.IsModified = true;

                    UpdateProperties();
                }
            }
        }

        /// <summary>
        /// Adds a default row just above the add-new line and starts editing its rate cell. Unlike
        /// InsertRow, it does not call TryCompleteEditing.
        /// </summary>
        private void AppendRow()
        {
            if (DataValid)
            {
                AppendRowCore();
                Refresh();

                Focus();
                // With NoOfFixedColumns = 2 this moves to row RowCount - 2 and column 2, the rate
                // cell.
                CurrentCell.MoveTo(RowCount - NoOfFixedColumns, NoOfFixedColumns);
                CurrentCell.BeginEdit();
                CurrentCell.IsModified = true;

                UpdateProperties();
            }
        }

        /// <summary>
        /// The grid row and the business element are inserted together so that index mapping stays
        /// aligned.
        /// </summary>
        private void InsertRowCore(int index)
        {
            if (m_ListOfBusinessItemCollection != null)
            {
                IVirtualItem[] row = InsertNewRow(index);
                FillNewRow(row);
                // For example, a grid row at index 4 becomes business element 2, because grid row
                // 2 holds element 0.
                m_ListOfBusinessItemCollection.InsertElement(index - OffsetOfRowsForInsertAndDelete, row, null);
            }
        }
        /// <summary>
        /// Inserts at RowCount - 1 (NoOfFixedColumns is 2) and appends the business element at the
        /// end with no source values.
        /// </summary>
        private void AppendRowCore()
        {
            if (m_ListOfBusinessItemCollection != null)
            {
                // The same constant as the column offset is used here as a row offset.
                IVirtualItem[] row = InsertNewRow(RowCount - NoOfFixedColumns + 1);
                FillNewRow(row);
                m_ListOfBusinessItemCollection.AddElement(row, null);
            }
        }

        /// <summary>
        /// Fill new row with default values
        /// </summary>
        /// <param name="row">New row</param>
        private void FillNewRow(IVirtualItem[] row)
        {
            // Every numeric cell starts at its description's DefaultValue. The whole method does
            // nothing when the row or the descriptions are null.
            if (row != null && m_NumericItemDescriptions != null)
            {
                row[TimeColumn] = CreateRetentionTimeItem();

                for (int i = 0; i < m_NumericItemDescriptions.Count; i++)
                {
                    row[i + NoOfFixedColumns] = CreateNumericItem(m_NumericItemDescriptions[i],
                                                                  m_NumericItemDescriptions[i].DefaultValue);
                }
                SetRowCount();
            }
        }

        /// <summary>
        /// Fills the first ramp row, whose rate cell always shows a fixed 0 from the zero-rate
        /// description. Its numeric cells are filled only when all three descriptions exist.
        /// </summary>
        private void CreateSpecialFirstRow(IVirtualItem[] row, GradientItemValues item)
        {
            if (row == null || m_ListOfBusinessItemCollection == null)
            {
                return;
            }

            if (m_NumericItemDescriptions != null && m_NumericItemDescriptions.Count == NumberOfNumericItems)
            {
                // The rate item's extra true argument, together with RampItem.Rate, marks this
                // cell as the first-row rate.
                if (m_SpecialDescriptionForFirstRow != null)
                {
                    row[2] = new NumericDisplayItem(m_SpecialDescriptionForFirstRow,
                            m_EditMethod, 0, true, RampItem.Rate);
                }

                // When loaded from the script, target and hold come from Values[1] and Values[2].
                // The Values[0] rate is not shown in this row.
                if (item != null)
                {
                    //The ramp rate item is fixed(e.g the Main state, its rate), its value cannot be modified
                    for (int i = 1; i < NumberOfNumericItems; i++)
                    {
                        row[NoOfFixedColumns + i] = CreateNumericItem(m_NumericItemDescriptions[i], item.Values[i]);
                    }
                    m_ListOfBusinessItemCollection.AddElement(row, item);
                }
                else
                {
                    // Add two special dataitems
                    row[3] = CreateNumericItem(m_NumericItemDescriptions[1], m_Property.OnlineValue);

                    // For a new program the hold time starts at 0, so a property currently at 50
                    // gives the row rate 0, target 50 and hold 0. The collection is seeded with
                    // the online value.
                    for (int i = 2; i < NumberOfNumericItems; i++)
                    {
                        row[NoOfFixedColumns + i] = CreateNumericItem(m_NumericItemDescriptions[i], 0);
                    }
                    m_ListOfBusinessItemCollection.InsertFirstElement(row, m_Property.OnlineValue.Value);
                }
            }
            SetRowCount();
        }

        /// <summary>
        /// Deletes the selected rows, logs any failure through HandleException, and always
        /// refreshes the grid and the public flags afterwards.
        /// </summary>
        private void DeleteRows(bool considerCurrentCell)
        {
            try
            {
                // ToList copies the rows first. The lazy GetRowsToRemove would otherwise read
                // GridTable while rows are being removed from it.
                IEnumerable<IVirtualItem[]> rowsToRemove = (GetSelectedRowsToDelete(considerCurrentCell) ?? Enumerable.Empty<IVirtualItem[]>()).ToList();
                if (!rowsToRemove.Any())
                {
                    return;
                }
                // Rows are deleted from the bottom of the selection upward.
                foreach (var row in rowsToRemove.Reverse())
                {
                    DeleteRowCore(row);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                Refresh();
                UpdateProperties();
            }
        }

        /// <summary>
        /// Removes a row from the grid, and from the collection when it is a ramp row. It then
        /// restores the add-new line if room was freed.
        /// </summary>
        private void DeleteRowCore(IVirtualItem[] row)
        {
            if (m_ListOfBusinessItemCollection != null && row != null)
            {
                // Only ramp rows hold NumericDisplayItems. The add-new line and stage rows have
                // none and only leave the grid.
                if (row.FirstOrDefault(elem => elem is NumericDisplayItem) != null)
                {
                    m_ListOfBusinessItemCollection.DeleteBusinessItem(row);
                    // A grid error set for too many ramps is cleared once the count is back within
                    // the maximum.
                    if (m_ListOfBusinessItemCollection.Count <= m_MaxNumberOfRamps)
                    {
                        ResetError();
                    }
                }
                GridTable.Remove(row);
                SetRowCount();
                // Runs after every removal. Its own guards keep it from adding a second add-new
                // line.
                InsertNewTimeRow();
            }
        }

        private bool HasStageSupportedSymbolSteps(IStage stage)
        {
            foreach (var timeStep in stage.TimeSteps)
            {
                foreach (var symbolStep in timeStep.SymbolSteps)
                {
                    if (IsPropertySupported(symbolStep.Symbol))
                    {
                        return true ;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An exact, case-sensitive match of the stage name against s_SupportedStages.
        /// </summary>
        private bool IsStageSupported(String stage)
        {
            int id = Array.IndexOf(s_SupportedStages, stage);

            return id >= 0;
        }

        /// <summary>
        /// A step belongs to this grid only when its symbol is an IProperty that is the same object
        /// as m_Property, not just one with the same name.
        /// </summary>
        private bool IsPropertySupported(ISymbol symbol)
        {
            IProperty der = symbol as IProperty;
            if (der == null)
            {
                return false;
            }

            return m_Property == der;
        }

        /// <summary>
        /// Rebuilds the column descriptions in a fixed order: rate, target and hold. Any
        /// description that comes back null is skipped, which lowers ColumnCount and stops
        /// CreateSpecialFirstRow from filling the first row.
        /// </summary>
        private void CreateNumericItemDescriptionFromRampAttributes(INumericProperty property)
        {
            m_NumericItemDescriptions.Clear();
            //The rate of zero is used in the first row of the flow/gradient grid.
            m_SpecialDescriptionForFirstRow = m_SymbolTableHelper.CreateNumericItemDescriptionForZeroRate(
                property, GcResources.HelpTextRate, GcResources.DefaultTimeUnit);
            //The rate is used in subsequent rows.
            NumericItemDescription description = m_SymbolTableHelper.CreateNumericItemDescriptionForRate(
                property, GcResources.HelpTextRate, GcResources.DefaultTimeUnit);
            // The zero-rate description for the first row is kept separately and does not count
            // towards ColumnCount.
            if (description != null)
            {
                m_NumericItemDescriptions.Add(description);
            }

            description = m_SymbolTableHelper.CreateNumericItemDescriptionForTargetValue(
                property, String.Format(GcResources.HelpTextValue, property.Parent.Name.ToLower()));
            if (description != null)
            {
                m_NumericItemDescriptions.Add(description);
            }

            description = m_SymbolTableHelper.CreateNumericItemDescriptionForHoldTime(
                GcResources.HelpTextHoldtime, GcResources.DefaultTimeUnit);
            if (description != null)
            {
                m_NumericItemDescriptions.Add(description);
            }
        }

        /// <summary>
        /// The ramp role passed to the item comes from the description itself.
        /// </summary>
        private NumericDisplayItem CreateNumericItem(NumericItemDescription desc, double? val)
        {
            return new NumericDisplayItem(desc, m_EditMethod, val, desc.RampItem);
        }
    }
}
