/*
 * Edits a pump's timed property values as a grid. Row 0 holds headers. Each shown stage of the
 * edited method gets a stage row, then one row per time step with one cell per configured column,
 * and editable stages end with a template row for adding a time. Time text goes through callbacks
 * (ChangeTime, OnNewRowInput), which parse it, check it against the neighbouring rows and create
 * or reuse ITimeStep objects. Symbol steps then move between time steps, and emptied ones are
 * cleaned up. The context menu, Delete and F9 insert, remove and fill down rows. CanInsertRow and
 * CanDeleteRows are recomputed after every selection, move or edit. Init must run first, because
 * ColumnCount and CreateGridTable read the stored column list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Common.GridExtensions.Syncfusion;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{

    /// <summary>
    /// Column 0 is the index column and column 1 the time column. Columns from PropertyOffset hold
    /// one property each, so StageColumn is the same column as the first property column.
    /// </summary>
    public class PumpGrid : GridBase
    {
        /// <summary>
        /// Background for the time cell and label cell of every stage row.
        /// </summary>
        public static readonly Color m_StageBackColor = Color.FromArgb(253, 221, 195);
        /// <summary>
        /// Compared with stage names so that rows are never inserted or templated in the instrument
        /// setup stage.
        /// </summary>
        private static readonly string InstrumentSetupStage = SeparationMethodStage.InstrumentSetup.ToString();
        /// <summary>
        /// Each of these stages gets an add-new-row template row after its time rows in
        /// CreateGridTable.
        /// </summary>
        private static readonly string[] StagesToEdit = new string[] { SeparationMethodStage.Equilibration.ToString(), SeparationMethodStage.Gradient.ToString() };
        /// <summary>
        /// These stages get a stage row even when none of their symbol steps matches a configured
        /// column; Isocratic is shown but gets no template row.
        /// </summary>
        private static readonly string[] StagesToShow = new string[] { SeparationMethodStage.Equilibration.ToString(), SeparationMethodStage.Gradient.ToString(), SeparationMethodStage.Isocratic.ToString() };
        private const int TimeColumn = 1;
        private const int PropertyOffset = 2;
        private const int StageColumn = 2;
        /// <summary>
        /// Column descriptors from Init; entry i is shown in grid column PropertyOffset + i, and
        /// its Property is matched against symbol steps.
        /// </summary>
        private IList<PumpGridColumnInfoCore> m_Properties;
        /// <summary>
        /// Cell under the mouse when the context menu opened, or -1. The menu item handlers run
        /// later and act on these stored indices, not on the current cell.
        /// </summary>
        private int m_ContextMenuRowIndex = -1;
        private int m_ContextMenuColIndex = -1;
        private ToolStripItem m_InsertRowContextMenuItem;
        private ToolStripItem m_RemoveRowContextMenuItem;
        private ToolStripItem m_FillDownContextMenuItem;
        /// <summary>
        /// When true, the first OnPageEnter in separation method mode seeds default values;
        /// m_DefaultGradientCreated keeps that to once per grid instance.
        /// </summary>
        private  bool m_CreateDefaultGradient;
        private bool m_DefaultGradientHasEquilibrationStep = true;
        private bool m_DefaultGradientCreated;
        private bool m_CanInsertRow;
        private bool m_CanDeleteRows;
        /// <summary>
        /// Passed to every PumpSymbolStepItem the grid creates; changing it rebuilds the grid.
        /// </summary>
        private bool m_AllowEmptyGradientCells = true;
        private GridArrowKeyHandler m_ArrowKeyHandler;

        public PumpGrid()
            : base()
        {
            m_InsertRowContextMenuItem = new ToolStripMenuItem(Resources.InsertNewRow, Resources.InsertRow_16x16, OnInsertNewRow);
            m_RemoveRowContextMenuItem = new ToolStripMenuItem(Resources.RemoveRow, Resources.DeleteRow_16x16, OnRemoveRow);
            m_FillDownContextMenuItem = new ToolStripMenuItem(Resources.GridMenuFillDown, Resources.FillCell_16x16, OnFillDown);

            // Owned by the grid and disposed in Dispose.
            this.ContextMenuStrip = new ContextMenuStripEx();
            ContextMenuStrip.Items.Add(m_InsertRowContextMenuItem);
            ContextMenuStrip.Items.Add(m_RemoveRowContextMenuItem);
            ContextMenuStrip.Items.Add(m_FillDownContextMenuItem);
            ContextMenuStrip.Opening += OnContextMenuStripOpening;

            // Only the left button selects. Right clicks reach OnContextMenuStripOpening, which
            // adjusts the selection itself.
            SelectCellsMouseButtonsMask = MouseButtons.Left;
            AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.Shift | GridSelectionFlags.Keyboard | GridSelectionFlags.AlphaBlend;
            SelectionChanged += OnGridSelectionChanged;
            CurrentCellMoved += OnGridCurrentCellMoved;

            m_ArrowKeyHandler = new GridArrowKeyHandler(this);
        }

        /// <summary>
        /// Can only be changed while no device view session is open on the edited method, or before
        /// a DataManager is set; otherwise throws InvalidOperationException.
        /// </summary>
        public bool CreateDefaultGradient
        {
            get { return m_CreateDefaultGradient; }
            set
            {
                var method = GetMethod();
                if (method != null && method.IsDeviceViewSessionOpen)
                {
                    throw new InvalidOperationException("Session must not be open to set this property");
                }
                m_CreateDefaultGradient = value;
            }
        }

        /// <summary>
        /// Returns null while no DataManager is assigned, which lets the property setters run
        /// before Init.
        /// </summary>
        private IEditMethod GetMethod()
        {
            if (DataManager == null)
                return null;
            return DataManager.EditMethod;
        }

        /// <summary>
        /// Same session rule as CreateDefaultGradient; when false, SetInitialValues neither creates
        /// nor seeds an equilibration stage.
        /// </summary>
        public bool DefaultGradientHasEquilibrationStep
        {
            get { return m_DefaultGradientHasEquilibrationStep; }
            set
            {
                var method = GetMethod();
                if (method != null && method.IsDeviceViewSessionOpen)
                {
                    throw new InvalidOperationException("Session must not be open to set this property");
                }
                m_DefaultGradientHasEquilibrationStep = value;
            }
        }

        /// <summary>
        /// Takes the device symbol and the column list from the description; the other overload
        /// checks the remaining arguments.
        /// </summary>
        public void Init(IEditorComponent parentComponent, IPumpDescription pumpDescription)
        {
            if (pumpDescription == null)
                throw new ArgumentNullException("pumpDescription");

            Init(parentComponent, pumpDescription.DeviceSymbol, pumpDescription.GetColumInfos());
        }

        public void Init(IEditorComponent parentComponent, ISymbol pumpDevice, IList<PumpGridColumnInfoCore> columns)
        {
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            if (pumpDevice == null)
                throw new ArgumentNullException("pumpDevice");
            if (columns == null)
                throw new ArgumentNullException("columns");

            // Stored before base.Init, because ColumnCount and CreateGridTable dereference
            // m_Properties.
            m_Properties = columns;
            
            base.Init(parentComponent, pumpDevice);

            // Fits column widths and row heights to the header texts in row 0.
            AdjustHeaderSize();
        }

        /// <summary>
        /// Any null argument throws an ArgumentNullException without a parameter name.
        /// </summary>
        public void Init(IEditorComponent parentComponent, IEditMethod method, ISymbol pumpDevice, IList<PumpGridColumnInfoCore> columns)
        {
            if (parentComponent == null || method == null || pumpDevice == null || columns == null)
                throw new ArgumentNullException();

            m_Properties = columns;

            base.Init(parentComponent, method, pumpDevice);

            AdjustHeaderSize();
        }

        private void AdjustHeaderSize()
        {
            ColWidths.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
            RowHeights.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
        }

        private void OnGridCurrentCellMoved(object sender, GridCurrentCellMovedEventArgs e)
        {
            // Keep in mind that we cannot "cancel" the "CurrentCellMoved" event.
            // If the current move is not allowed (because and edit could not be closed for example)
            // we clear the whole selection.
            if (!Selections.Ranges.ActiveRange.Contains(CurrentCell.RangeInfo))
                Selections.Clear();
            // Recomputes CanInsertRow and CanDeleteRows for the new position.
            UpdateProperties();
        }

        private void OnGridSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Keep in mind that we cannot "cancel" the "SelectionChanged" event.
            // If the current change is not allowed (because and edit could not be closed for example)
            // we clear the whole selection.
            GridRangeInfo activeRows = Selections.GetSelectedRows(true, false).ActiveRange;

            // Deactivate(false) tries to close an open edit. Only when that fails while rows are
            // selected is the selection dropped.
            if (CurrentCell.HasCurrentCell && activeRows.RangeType != GridRangeInfoType.Empty && !CurrentCell.Deactivate(false))
                Selections.Clear();
            UpdateProperties();
        }

        /// <summary>
        /// The private setter raises CanInsertRowChanged only when the value actually changes;
        /// CanDeleteRows works the same way.
        /// </summary>
        public bool CanInsertRow
        {
            get
            {
                return m_CanInsertRow;
            }
            private set
            {
                if (value == m_CanInsertRow)
                    return;
                m_CanInsertRow = value;
                if (CanInsertRowChanged != null)
                    CanInsertRowChanged(this, EventArgs.Empty);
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
                    return;
                m_CanDeleteRows = value;
                if (CanDeleteRowsChanged != null)
                    CanDeleteRowsChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> CanDeleteRowsChanged;
        public event EventHandler<EventArgs> CanInsertRowChanged;

        /// <summary>
        /// Deletes the selected time rows. While the current cell sits in an inserted template row,
        /// only that template is discarded: OnResetCurrentCell removes it from the table.
        /// </summary>
        public void DeleteRows()
        {
            try
            {                
                if (IsEditingInsertRowTemplate())
                {
                    ResetCurrentCell();
                    CurrentCell.CancelEdit();
                    this.Refresh();
                    return;
                }

                // A lazy iterator that reads GridTable by index; Count() walks it once just to
                // test for emptiness.
                IEnumerable<IVirtualItem[]> rowsToDelete = GetSelectedRowsToDelete();
                if (rowsToDelete == null || rowsToDelete.Count() == 0)
                    return;

                // Reverse() buffers the whole sequence before the first deletion, so removing rows
                // cannot shift the indices the iterator is still reading.
                foreach (var row in rowsToDelete.Reverse())
                {
                    DeleteRowCore(row);
                }

                Selections.Clear();
            }
            catch(Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                // Runs even after an exception, so the display and the Can* properties always
                // match the table that is left.
                this.Refresh();
                UpdateProperties();
            }
        }

        /// <summary>
        /// Inserts above the single selected row; GetInsertRowIndex returns -1 when that is not
        /// allowed, and InsertRow(int) then does nothing.
        /// </summary>
        public void InsertRow()
        {
            InsertRow(GetInsertRowIndex());
        }

        public bool AllowEmptyGradientCells
        {
            get { return m_AllowEmptyGradientCells; }
            set 
            { 
                if (m_AllowEmptyGradientCells != value)
                {
                    m_AllowEmptyGradientCells = value;
                    // EditorComponent is unset before Init, so the grid is only refilled once it
                    // has been built.
                    if (EditorComponent != null)
                    {
                        FillGrid();
                    }
                }
            }
        }

        /// <summary>
        /// Starts out cancelled and hit-tests the cursor. A right click outside the selection first
        /// selects that row (row header) or moves the current cell there. The menu then opens only
        /// if at least one item is enabled.
        /// </summary>
        void OnContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            m_ContextMenuRowIndex = -1;
            m_ContextMenuColIndex = -1;
            Point mousePoint = this.PointToClient(Cursor.Position);

            // PointToRowCol writes straight into the stored fields that the menu handlers read
            // later.
            if (PointToRowCol(mousePoint, out m_ContextMenuRowIndex, out m_ContextMenuColIndex))
            {
                // Header row: returns while e.Cancel is still true, so no menu appears.
                if (m_ContextMenuRowIndex == 0)
                    return;

                if (!IsCellInSelection(m_ContextMenuRowIndex))
                {
                    if (m_ContextMenuColIndex == 0) // Row Header
                    {
                        Selections.Clear();
                        Selections.SelectRange(GridRangeInfo.Row(m_ContextMenuRowIndex), true);
                    }
                    else // Grid cell
                    {
                        CurrentCell.MoveTo(m_ContextMenuRowIndex, m_ContextMenuColIndex);
                    }
                }

                // Checked after the selection or current cell may have changed; no menu while the
                // grid reports an error.
                if (HasError)
                {
                    e.Cancel = true;
                    return;
                }

                m_InsertRowContextMenuItem.Enabled = CanInsertRowCore(m_ContextMenuRowIndex);
                m_RemoveRowContextMenuItem.Enabled = CanDelete();

                // Only the boolean result matters here; OnFillDown looks the item up again when
                // clicked.
                PumpSymbolStepItem item;   //out variable
                m_FillDownContextMenuItem.Enabled = CanFillDownCell(m_ContextMenuRowIndex, m_ContextMenuColIndex, out item);
                e.Cancel = !m_InsertRowContextMenuItem.Enabled &&
                            !m_RemoveRowContextMenuItem.Enabled &&
                            !m_FillDownContextMenuItem.Enabled;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Re-checks at click time, then fills down from the cell recorded when the menu opened.
        /// </summary>
        void OnFillDown(object sender, EventArgs args)
        {
            PumpSymbolStepItem item;
            if (CanFillDownCell(m_ContextMenuRowIndex, m_ContextMenuColIndex, out item))
                 FillDownCell(m_ContextMenuRowIndex, m_ContextMenuColIndex, item);
        }

        void OnInsertNewRow(object sender, EventArgs args)
        {
            try
            {               
                // -1 means the menu opened over no cell; the stored row is cleared after use so a
                // later click cannot reuse it.
                if (m_ContextMenuRowIndex != -1)
                {
                    InsertRow(m_ContextMenuRowIndex);
                    m_ContextMenuRowIndex = -1;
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
        /// Removes only the row under the mouse, unlike DeleteRows, which removes the whole
        /// selection. Any open edit must first complete, and the stored index is checked against
        /// the table size.
        /// </summary>
        void OnRemoveRow(object sender, EventArgs args)
        {
            try
            {                
                if (DataValid && TryCompleteEditing())
                {
                    if (m_ContextMenuRowIndex != -1 && m_ContextMenuRowIndex < GridTable.Count)
                    {
                        IVirtualItem[] row = GridTable[m_ContextMenuRowIndex];
                        DeleteRowCore(row);
                        this.Refresh();
                    }
                }
                // Cleared even when nothing was removed.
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
        /// Pushes the row at rowIndex down, puts an insert template there and opens its time cell
        /// for editing, marked modified. The time step is created only once OnNewRowInput accepts
        /// the typed time.
        /// </summary>
        void InsertRow(int rowIndex)
        {
            if (DataValid && TryCompleteEditing())
            {
                if (rowIndex >= 0)
                {
                    InsertRowCore(rowIndex);
                    this.Refresh();
                    Focus();
                    CurrentCell.MoveTo(rowIndex, TimeColumn);
                    CurrentCell.BeginEdit();
                    CurrentCell.IsModified = true;                    
                    UpdateProperties();
                }
            }
        }

        /// <summary>
        /// Only rows whose time cell is a PumpTimeItem (real time step rows, not header, stage or
        /// template rows) outside the instrument setup stage allow inserting above them.
        /// </summary>
        bool CanInsertRowCore(int rowIndex)
        {
            PumpTimeItem timeItem = GetVirtualItem(rowIndex, TimeColumn) as PumpTimeItem;
            if (timeItem == null)
                return false;

            return timeItem.TimeStep.Stage.Name != InstrumentSetupStage;
        }

        void InsertRowCore(int rowIndex)
        {
            // The new template takes the stage of the row it displaces; rows with no time step
            // item insert nothing.
            ITimeStep timeStep = GetTimeStep(rowIndex);
            if (timeStep != null)
            {
                IVirtualItem[] row = InsertNewRow(rowIndex);
                row[TimeColumn] = new PumpInsertNewRowTimeItem(timeStep.Stage, OnNewRowInput);
                for (int i = PropertyOffset; i < row.Length; i++)
                {
                    row[i] = new EmptyItem();
                }
                // Every structural table change is followed by SetRowCount so the grid's row count
                // matches GridTable.
                SetRowCount();
            }
        }

        void UpdateProperties()
        {
            UpdateCanInsertRowProperty();
            UpdateCanDeleteRowsProperty();
        }

        void UpdateCanInsertRowProperty()
        {
            CanInsertRow = GetInsertRowIndex() >= 0;
        }

        /// <summary>
        /// Needs exactly one selected row. For example, rows 3–5 selected gives Height 3 and
        /// returns -1; only row 7 selected, being a time row, returns 7.
        /// </summary>
        int GetInsertRowIndex()
        {
            GridRangeInfo range = Selections.GetSelectedRows(true, true).ActiveRange;
            if (range.RangeType == GridRangeInfoType.Empty || range.Height != 1)
                return -1;

            if (CanInsertRowCore(range.Top))
                return range.Top;
            return -1;
        }

        void UpdateCanDeleteRowsProperty()
        {
            CanDeleteRows = CanDelete();
        }

        bool CanDelete()
        {
            return GetSelectedRowsToDelete().Any() || IsEditingInsertRowTemplate();
        }


        /// <summary>
        /// Yields only selected rows whose time cell is a PumpTimeItem, so stage and template rows
        /// are skipped. A selection covering a stage row and two time rows yields two rows.
        /// </summary>
        IEnumerable<IVirtualItem[]> GetSelectedRowsToDelete()
        {
            if (!DataValid)
                yield break;

            GridRangeInfo activeRows = Selections.GetSelectedRows(true, true).ActiveRange;
            if (activeRows.RangeType == GridRangeInfoType.Empty || activeRows.Height < 1)
                yield break;

            for (int rowIndex = activeRows.Top; rowIndex <= activeRows.Bottom; rowIndex++)
            {
                IVirtualItem[] row = this.GridTable[rowIndex];
                if (row[TimeColumn] is PumpTimeItem)
                    yield return row;
            }
        }

        /// <summary>
        /// True when the current cell's row is a PumpInsertNewRowTimeItem template created by
        /// InsertRowCore.
        /// </summary>
        bool IsEditingInsertRowTemplate()
        {
            if (!CurrentCell.HasCurrentCell && !CurrentCell.IsEditing)
                return false;

	        IVirtualItem[] row = GridTable[CurrentCell.RowIndex];
            if (row != null && row[TimeColumn] is PumpInsertNewRowTimeItem)
                return true;
            return false;
        }


        /// <summary>
        /// Symbol steps are removed first so that RemoveTimeStep can find the time step empty. It
        /// is still kept if another row shares it, it still holds steps from other rows, or it is
        /// the first step of its stage.
        /// </summary>
        void DeleteRowCore(IVirtualItem[] row)
        {
            foreach (var item in row)
            {
                PumpSymbolStepItem symbolStepItem = item as PumpSymbolStepItem;
                if (symbolStepItem != null)
                    symbolStepItem.Remove();
            }

            PumpTimeItem timeItem = row[TimeColumn] as PumpTimeItem;
            if (timeItem != null)
                RemoveTimeStep(timeItem);

            this.GridTable.Remove(row);
            SetRowCount();
        }

        /// <summary>
        /// Index and time columns plus one per property: three properties give 5 columns.
        /// </summary>
        protected override int ColumnCount
        {
            get { return PropertyOffset + m_Properties.Count; }
        }

        protected override void OnPrepareViewStyleInfo(GridPrepareViewStyleInfoEventArgs e)
        {
            base.OnPrepareViewStyleInfo(e);
            var item = GetVirtualItem(e.RowIndex, e.ColIndex);
            if (item != null)
            {
                // Template text is shown in italics except while it is being edited in the current
                // cell.
                if (item is PumpAddNewRowTimeItem && (e.RowIndex != CurrentCell.RowIndex || e.ColIndex != CurrentCell.ColIndex || !CurrentCell.IsEditing))
                {
                    e.Style.Font.Italic = true;     // First Column, but not for the current cell or not in edit mode
                }
            }
            else
            {
                // Cells without an item are disabled.
                e.Style.Enabled = false;
            }
        }
    
        /// <summary>
        /// F9 inside an open step cell commits the typed value, fills down unless that produced an
        /// error, then reopens the same cell. Returning true consumes the key.
        /// </summary>
        protected override bool ProcessDialogKey(Keys key)
        {
            if (key == Keys.F9 && CurrentCell.IsEditing && GetVirtualItem(CurrentCell.RowIndex, CurrentCell.ColIndex) is PumpSymbolStepItem)
            {
                int rowIndex = CurrentCell.RowIndex;
                int colIndex = CurrentCell.ColIndex;
                CurrentCell.Deactivate(false); // accept current cell content
                if (!HasError)
                {
                    FillDownAtCurrentCell();
                }
                CurrentCell.Activate(rowIndex, colIndex);
                return true;
            }
            return base.ProcessDialogKey(key);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete only removes rows when no cell is being edited, so it still edits text inside
            // a cell.
            if (e.KeyCode == Keys.Delete)
            {
                if (!CurrentCell.IsEditing)
                {
                    DeleteRows();
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.F9 && CurrentCell.HasCurrentCell)
            {
                if (CurrentCell.IsEditing)
                {
                    CurrentCell.EndEdit(); // accept current cell content
                }
                FillDownAtCurrentCell();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Clears the placeholder text of an add-new-row cell so the user starts typing a time into
        /// an empty editor.
        /// </summary>
        protected override void OnCurrentCellStartEditing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnCurrentCellStartEditing(e);
            IVirtualItem item = GetVirtualItem(CurrentCell.RowIndex, CurrentCell.ColIndex);
            if (item != null && item is PumpAddNewRowTimeItem && CurrentCell.Renderer != null)
            {
                CurrentCell.Renderer.ControlText = String.Empty;
            }
        }

        /// <summary>
        /// In stage rows (TextItem in StageColumn), every cell right of the time column is covered
        /// by one range from StageColumn to the last column, so the stage name spans the property
        /// columns.
        /// </summary>
        protected override void OnQueryCoveredRange(GridQueryCoveredRangeEventArgs e)
        {
            base.OnQueryCoveredRange(e);
            if (e.ColIndex > TimeColumn)
            {
                var item = GetVirtualItem(e.RowIndex, StageColumn);
                if (item != null && item is TextItem)
                {
                    e.Range = GridRangeInfo.Cells(e.RowIndex, StageColumn, e.RowIndex, base.ColCount);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Once a time cell is saved without error, the row's symbol steps follow it to its new
        /// time step.
        /// </summary>
        protected override void AfterSaveCellInfo(IVirtualItem item, GridSaveCellInfoEventArgs e)
        {
            base.AfterSaveCellInfo(item, e);
            if (!HasError)
            {
                var timeItem = item as PumpTimeItem;
                if (timeItem != null)
                {
                    HandleChangedTime(timeItem, e.RowIndex);
                }
            }
        }

        /// <summary>
        /// Moves each step in the row that belongs to another time step onto timeItem.TimeStep and
        /// collects each old time step once. Example: a row changed from 2.0 to 3.0 moves its steps
        /// to the 3.0 step, and the 2.0 step becomes a cleanup candidate.
        /// </summary>
        private void HandleChangedTime(PumpTimeItem timeItem, int rowIndex)
        {
            List<ITimeStep> candidates = new List<ITimeStep>();
            foreach (var item in GridTable[rowIndex])
            {
                PumpSymbolStepItem symbolStepItem = item as PumpSymbolStepItem;
                if (symbolStepItem != null && symbolStepItem.Step != null && !ReferenceEquals(timeItem.TimeStep, symbolStepItem.Step.TimeStep))
                {
                    if (!candidates.Contains(symbolStepItem.Step.TimeStep))
                        candidates.Add(symbolStepItem.Step.TimeStep);

                    symbolStepItem.MoveToTime(timeItem.TimeStep, rowIndex);
                }
            }
            CleanupTimeSteps(candidates);
        }

        /// <summary>
        /// Removes a candidate only if it is still present, not the first step of its stage, holds
        /// no symbol steps and no grid row shows it. A step still shared by another row survives.
        /// </summary>
        private void CleanupTimeSteps(IEnumerable<ITimeStep> candidates)
        {
            foreach (var timeStep in candidates)
            {
                if (!timeStep.Removed &&
                    timeStep.Stage.TimeSteps.IndexOf(timeStep) > 0 &&
                    timeStep.SymbolSteps.Count == 0 &&
                    !IsTimeStepHandledByGrid(timeStep))
                {
                    timeStep.Remove();
                }
            }
        }

        /// <summary>
        /// Compares by reference against each row's time cell.
        /// </summary>
        private bool IsTimeStepHandledByGrid(ITimeStep time)
        {
            foreach (var row in GridTable)
            {
                PumpTimeItem timeItem = row[TimeColumn] as PumpTimeItem;
                if (timeItem != null && ReferenceEquals(timeItem.TimeStep, time))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Cancelling the edit of an insert template drops that row, since no time step was created
        /// for it.
        /// </summary>
        protected override void OnResetCurrentCell()
        {
            base.OnResetCurrentCell();
            IVirtualItem item = GetVirtualItem(this.CurrentCell.RowIndex, this.CurrentCell.ColIndex);
            if (item != null && item is PumpInsertNewRowTimeItem)
            {
                this.GridTable.RemoveAt(this.CurrentCell.RowIndex);
                this.SetRowCount();
                this.Refresh();
            }
        }

        /// <summary>
        /// Every cell whose step has an error-severity constraint fails validation and takes the
        /// current cell, so with several errors the last one found stays focused.
        /// </summary>
        protected override void OnPageValidation(PageValidationArgs e)
        {
            base.OnPageValidation(e);

            // Check for invalid pump step values
            for (int rowIndex = 0; rowIndex < this.GridTable.Count; rowIndex++)
            {
                for (int colIndex = 0; colIndex < GridTable[rowIndex].Length; colIndex++)
                {
                    PumpSymbolStepItem item = GridTable[rowIndex][colIndex] as PumpSymbolStepItem;
                    if (item != null)
                    {
                        CellError error = item.GetCellError();
                        if (error.Severity == ConstraintErrorSeverity.Error)
                        {
                            e.Fail(error.Message);
                            Focus();
                            CurrentCell.MoveTo(rowIndex, colIndex);
                        }
                    }
                }
            }
        }

       

        /// <summary>
        /// Seeds the default gradient only once, and only when editing a separation method;
        /// base.OnPageEnter runs afterwards.
        /// </summary>
        protected override void OnPageEnter()
        {
            var method = GetMethod();
            if (m_CreateDefaultGradient &&
                !m_DefaultGradientCreated && 
                method.Mode == EditMode.SeparationMethod)
            {
                SetInitialValues();
                m_DefaultGradientCreated = true;
            }
            base.OnPageEnter();
        }

        /// <summary>
        /// Row 1 is the first row after the header row.
        /// </summary>
        protected override GridRangeInfo GetFirstEditableCell()
        {
            if (this.RowCount < 1)
                return GridRangeInfo.Empty;
            else
                return GridRangeInfo.Cell(1, TimeColumn);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_ArrowKeyHandler != null)
                    m_ArrowKeyHandler.Dispose();

                if (ContextMenuStrip != null)
                    ContextMenuStrip.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks only the row against the active selected range; the column is ignored.
        /// </summary>
        private bool IsCellInSelection(int rowIndex)
        {
            return IsRowInRange(Selections.GetSelectedRows(true, false).ActiveRange, rowIndex);
        }

        /// <summary>
        /// Inclusive on both ends: a range of rows 3–5 contains 3 and 5.
        /// </summary>
        private static bool IsRowInRange(GridRangeInfo range, int rowIndex)
        {
            return rowIndex >= range.Top && rowIndex <= range.Bottom;
        }

        /// <summary>
        /// Ordinal string match of stage names against the fixed list.
        /// </summary>
        private bool IsStageToEdit(string stage)
        {
            return Array.IndexOf(StagesToEdit, stage) >= 0;
        }

        private bool IsStageToShow(string stage)
        {
            return Array.IndexOf(StagesToShow, stage) >= 0;
        }

        /// <summary>
        /// True as soon as any time step of the stage holds a step for a configured column symbol.
        /// </summary>
        private bool HasStageSupportedSymbolSteps(IStage stage)
        {
            foreach (var timeStep in stage.TimeSteps)
            {
                foreach (var symbolStep in timeStep.SymbolSteps)
                {
                    if (GetIndexOfSymbol(symbolStep.Symbol) >= 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the header row, then walks the stages in method order. Each shown stage gets a
        /// stage row and time step rows, and editable stages end with a template row.
        /// </summary>
        protected override void CreateGridTable()
        {
            IVirtualItem[] row = AddNewRow();
            row[0] = new HeaderItem(Resources.IndexColumnCaption);
            row[TimeColumn] = new HeaderItem(Resources.TimeColumnCaption);
            // Applies the time and property column styles while the headers are created.
            TimeItem.SetColumnStyle(this.ColStyles[TimeColumn]);

            for (int i = 0; i < m_Properties.Count; i++)
            {
                row[PropertyOffset + i] = new HeaderItem(m_Properties[i].DisplayName);
                PropertyStepItem.SetColumnStyle(this.ColStyles[i + PropertyOffset]);
            }

            foreach (var stage in GetMethod().Stages)
            {
                // Only show known stages or stages with supported symbol steps
                if (IsStageToShow(stage.Name) || HasStageSupportedSymbolSteps(stage))
                {
                    AddStageRow(stage);
                    foreach (var timeStep in stage.TimeSteps)
                    {
                        IVirtualItem[] timeRow = null;
                        foreach (var symbolStep in timeStep.SymbolSteps)
                        {
                            // Steps for symbols without a column are not shown.
                            int cellIndex = GetIndexOfSymbol(symbolStep.Symbol);
                            if (cellIndex >= 0)
                            {
                                IPropertyStep pumpStep = symbolStep as IPropertyStep;
                                // A time step gets a second row only when the target cell already
                                // holds an item with a step. Steps ordered A1, A2, B give one row
                                // with A1 and a second row with A2 and B.
                                if (timeRow == null)
                                {
                                    timeRow = AddTimeStepRow(timeStep);
                                }
                                else if (timeRow[PropertyOffset + cellIndex] is PumpSymbolStepItem &&
                                    ((PumpSymbolStepItem)timeRow[PropertyOffset + cellIndex]).Step != null)
                                {
                                    timeRow = AddTimeStepRow(timeStep);
                                }

                                timeRow[PropertyOffset + cellIndex] = new PumpSymbolStepItem(pumpStep, AttachToTimeStep, m_AllowEmptyGradientCells);
                            }
                        }
                    }
                }
                if (IsStageToEdit(stage.Name))
                {
                    AddNewTimeRow(stage);
                }
            }
            // Refreshes the Can* properties for the rebuilt table.
            UpdateProperties();
        }

        /// <summary>
        /// The stage label sits in StageColumn; OnQueryCoveredRange then stretches it across the
        /// row.
        /// </summary>
        private void AddStageRow(IStage stage)
        {
            IVirtualItem[] row = AddNewRow();
            row[TimeColumn] = new PumpStageTimeItem(stage, m_StageBackColor, DataManager);
            row[StageColumn] = new TextItem(stage.DisplayName, m_StageBackColor);
        }

        private IVirtualItem[] AddTimeStepRow(ITimeStep timeStep)
        {
            IVirtualItem[] newRow = AddNewRow();
            FillRow(newRow, timeStep);
            return newRow;
        }


        /// <summary>
        /// Returns the first column whose Property equals the symbol, or -1.
        /// </summary>
        private int GetIndexOfSymbol(ISymbol symbol)
        {
            for (int i = 0; i < m_Properties.Count; i++)
            {
                if (symbol == m_Properties[i].Property)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Callback for PumpSymbolStepItem: adds a step entered in a row to that row's time step.
        /// </summary>
        private void AttachToTimeStep(ISymbolStep symbolStep, int rowIndex)
        {
            ITimeStep timeStep = GetTimeStep(rowIndex);
            InsertSymbolStep(timeStep, symbolStep, rowIndex);
        }

        private void InsertSymbolStep(ITimeStep timeStep, ISymbolStep symbolStep, int rowIndex)
        {
            // If there are multiple time steps with the same time, the symbol step must be inserted
            // into one that contains some pump steps and that contains a pump step(in this row), 
            // which is before the currently inserted symbol step
            
            int indexWhereToInsert = -1;
            // Looks at the rows after this one that share the same time step. The new step goes
            // before the lowest-indexed step of the first such row that has any, otherwise at the
            // end. Example: rows 5 and 6 share T with steps [s0 (row 5), s1 (row 6)]; entering
            // into row 5 inserts at index 1, giving s0, new, s1. CreateGridTable then rebuilds the
            // same grouping.
            int searchRowIndex = rowIndex + 1;
            ITimeStep searchTimeStep = GetTimeStep(searchRowIndex);
            
            while (searchTimeStep != null && searchTimeStep == timeStep)
            {
                indexWhereToInsert = FindMinPumpStepIndexInRow(searchRowIndex, timeStep);

                if (indexWhereToInsert != -1)
                    break;

                searchRowIndex += 1;
                searchTimeStep = GetTimeStep(searchRowIndex);
            }

            if (indexWhereToInsert != -1)
                timeStep.SymbolSteps.Insert(indexWhereToInsert, symbolStep);
            else
                timeStep.SymbolSteps.Add(symbolStep);
        }

        /// <summary>
        /// Lowest index in timeStep.SymbolSteps among the row's filled cells; -1 for a row outside
        /// the table or with no steps.
        /// </summary>
        private int FindMinPumpStepIndexInRow(int rowIndex, ITimeStep timeStep)
        {
            int minIndex = -1;
            if (0 <= rowIndex && rowIndex < GridTable.Count)
            {
                foreach (var item in GridTable[rowIndex])
                {
                    PumpSymbolStepItem symbolStepItem = item as PumpSymbolStepItem;
                    if (symbolStepItem != null && symbolStepItem.Step != null)
                    {
                        int currentIndex = timeStep.SymbolSteps.IndexOf(symbolStepItem.Step);
                        if (minIndex == -1)
                        {
                            minIndex = currentIndex;
                        }
                        else if (currentIndex < minIndex )
                        {
                            minIndex = currentIndex;
                        }
                    }
                }
            }
            return minIndex;
        }

        /// <summary>
        /// The time cell gets ChangeTime as its edit callback, and every property cell gets an item
        /// for its column's property.
        /// </summary>
        private void FillRow(IVirtualItem[] row, ITimeStep timeStep)
        {
            row[TimeColumn] = new PumpTimeItem(timeStep, ChangeTime, DataManager);

            for (int i = 0; i < m_Properties.Count; i++)
            {
                PumpSymbolStepItem item = new PumpSymbolStepItem(m_Properties[i].Property, AttachToTimeStep, m_AllowEmptyGradientCells);
                row[PropertyOffset + i] = item;
            }
        }

        /// <summary>
        /// Accepts any ITimeStepItem in the time column, not just PumpTimeItem.
        /// </summary>
        private ITimeStep GetTimeStep(int rowIndex)
        {
            ITimeStepItem timeItem = GetVirtualItem(rowIndex, TimeColumn) as ITimeStepItem;
            if (timeItem != null)
                return timeItem.TimeStep;
            else
                return null;
        }

        /// <summary>
        /// This function creates a new TimeStep or returns null if this is not possible.
        /// </summary>
        private ITimeStep GetNewTimeStep(MethodTime newTime, int rowIndex, IStage stage, out string errorMessage)
        {
            errorMessage = String.Empty;

            // The new time must lie between the rows directly above and below, and a time equal to
            // a neighbour reuses that step. With 2.0 above and 5.0 below: 2.0 reuses the upper
            // step, 1.5 is too low, 6.0 too high, and 3.0 is created or fetched.
            ITimeStep previousTimeStep = GetPreviousTimeStep(rowIndex);
            if (previousTimeStep != null)
            {
                if (previousTimeStep.Time == newTime)
                    return previousTimeStep;
                else if (newTime < previousTimeStep.Time)
                {
                    errorMessage = Resources.PumpGridErrorTimeTooLow;
                    return null;
                }
            }

            ITimeStep nextTimeStep = GetNextTimeStep(rowIndex);
            if (nextTimeStep != null)
            {
                if (nextTimeStep.Time == newTime)
                    return nextTimeStep;
                else if (newTime > nextTimeStep.Time)
                {
                    errorMessage = Resources.PumpGridErrorTimeTooHigh;
                    return null;
                }
            }

            try
            {
                // Exceptions from the stage become the returned error message.
                return stage.TimeSteps.GetOrCreateTimeStep(newTime);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Only the neighbour in the direction of the change is checked. Old 3.0 with 2.0 above and
        /// 5.0 below: 4.0 is compared with 5.0 only, 5.0 returns the lower step and 2.5 is compared
        /// with 2.0.
        /// </summary>
        private ITimeStep GetNewTimeStep(MethodTime newTime, int rowIndex, IStage stage, ITimeStep timeStepToReplace, out string errorMessage)
        {
            errorMessage = String.Empty;

            if (newTime == timeStepToReplace.Time)
                return timeStepToReplace; // No changes

            // make sure that the time is between preceding and subsequent time steps
            //
            if (newTime < timeStepToReplace.Time)
            {
                ITimeStep previousTimeStep = GetPreviousTimeStep(rowIndex);
                if (previousTimeStep != null)
                {
                    if (previousTimeStep.Time == newTime)
                        return previousTimeStep;
                    else if (newTime < previousTimeStep.Time)
                    {
                        errorMessage = Resources.PumpGridErrorTimeTooLow;
                        return null;
                    }
                }
            }
            if (newTime > timeStepToReplace.Time)
            {
                ITimeStep nextTimeStep = GetNextTimeStep(rowIndex);
                if (nextTimeStep != null)
                {
                    if (nextTimeStep.Time == newTime)
                        return nextTimeStep;
                    else if (newTime > nextTimeStep.Time)
                    {
                        errorMessage = Resources.PumpGridErrorTimeTooHigh;
                        return null;
                    }
                }
            }
            // Existing time step should be removed if there is no other reference to it. 
            // If there are multiple references to this time step, 
            // only the symbol steps related for this time must be removed

            // create or get a time step with the specified value

            try
            {
                return stage.TimeSteps.GetOrCreateTimeStep(newTime);
            }
            catch(Exception ex)
            {
                errorMessage = ex.Message;
                return null;
            }
        }

        private void RemoveTimeStep(ITimeStepItem item)
        {
            ITimeStep timeStep = item.TimeStep;
            if (timeStep == null || timeStep.Removed)
                return;

            // Leaves the step alone while another row shows it.
            if (!CanDeleteTimeStep(item))
                return;

            bool isFirstTimeStep = timeStep.Stage.TimeSteps.IndexOf(timeStep) == 0;

            // NOTE: It is tricky to remove the first time step of a stage as we would have
            // to move the time step item to a different row index.
            // we simply ignore this here.
            // The content of the first row has to be cleared "manually" instead.
            if (timeStep != null && timeStep.SymbolSteps.Count == 0 && !isFirstTimeStep)
                timeStep.Remove();
        }

        /// <summary>
        /// True when no other time cell refers to the same time step.
        /// </summary>
        private bool CanDeleteTimeStep(ITimeStepItem item)
        {
            return GetAllTimeStepItems().All(otherItem => ReferenceEquals(item, otherItem) || !ReferenceEquals(item.TimeStep, otherItem.TimeStep));
        }

        private IEnumerable<ITimeStepItem> GetAllTimeStepItems()
        {
            // Collects the time cell of each row that implements ITimeStepItem, including stage
            // and template rows.
            return GridTable.Select(row => row[TimeColumn]).OfType<ITimeStepItem>();
        }

        /// <summary>
        /// Looks only at the row directly above, whatever kind it is; null for rows 0 and 1 or when
        /// that row has no ITimeStepItem.
        /// </summary>
        private ITimeStep GetPreviousTimeStep(int rowIndex)
        {
            if (rowIndex < 1)
                return null;
            ITimeStepItem timeItem = GetVirtualItem(rowIndex - 1, TimeColumn) as ITimeStepItem;
            if (timeItem == null)
                return null;
            return timeItem.TimeStep;
        }

        private ITimeStep GetNextTimeStep(int rowIndex)
        {
            // The last row has no next row.
            if (rowIndex >= RowCount - 1)
                return null;
            ITimeStepItem timeItem = GetVirtualItem(rowIndex + 1, TimeColumn) as ITimeStepItem;
            if (timeItem == null)
                return null;
            return timeItem.TimeStep;
        }

        /// <summary>
        /// Callback for PumpTimeItem. RemoveTimeStep leaves an old step that still holds symbol
        /// steps; HandleChangedTime later offers each step it moves steps away from to
        /// CleanupTimeSteps.
        /// </summary>
        private ITimeStep ChangeTime(string newTimeText, int rowIndex, out string errorMessage)
        {
            ITimeStepItem timeItem = GetVirtualItem(rowIndex, TimeColumn) as ITimeStepItem;
            if (timeItem == null)
            {
                // Returned when the row has no time step item.
                errorMessage = "Internal error";
                return null;
            }

            ITimeStep oldTimeStep = timeItem.TimeStep;
            ITimeStep timeStep = GetTimeStep(newTimeText, oldTimeStep, rowIndex, oldTimeStep.Stage, out errorMessage);

            if (timeStep != null)
            {
                if (oldTimeStep != timeStep)
                {
                    RemoveTimeStep(timeItem);
                }
                return timeStep;
            }
            else
            {
                return null;
            }
        }

        private ITimeStep GetTimeStep(string newTimeString, ITimeStep oldTimeStep, int rowIndex, IStage stage, out string errorMessage)
        {
            MethodTime newTimeValue;

            // DataManager parses the text; a failed parse returns its message and no time step.
            ParseResult result = DataManager.ParseTimeValue(newTimeString, out newTimeValue);
            if (result.Failed)
            {
                errorMessage = result.ErrorMessage;
                return null;
            }

            // A null old step means a new row, so both neighbours are checked.
            if (oldTimeStep != null)
            {
                return GetNewTimeStep(newTimeValue, rowIndex, stage, oldTimeStep, out errorMessage);
            }
            else
            {
                return GetNewTimeStep(newTimeValue, rowIndex, stage, out errorMessage);
            }
        }

        /// <summary>
        /// Callback for both template kinds; returns an empty string on success, otherwise the
        /// error. An add-new-row template stays at the bottom because a new row is inserted at its
        /// index, while an insert template row is reused in place.
        /// </summary>
        private string OnNewRowInput(IVirtualItem sender, string timeText, int rowIndex, IStage stage)
        {
            string errorMessage;

            ITimeStep newTimeStep = GetTimeStep(timeText, null, rowIndex, stage, out errorMessage);
            if (newTimeStep != null)
            {
                IVirtualItem[] row;

                if (sender is PumpAddNewRowTimeItem)
                    row = InsertNewRow(rowIndex);
                else
                    row = GridTable[rowIndex];

                FillRow(row, newTimeStep);
                // New cells start from the values of the nearest time row above, or below if there
                // is none.
                ApplySymbolStepInitialValues(rowIndex);
                // The typed text has already been turned into a time step, so the template edit is
                // cancelled rather than saved.
                this.CurrentCell.CancelEdit();
                this.SetRowCount();
                this.Refresh();
            }
            
            return errorMessage;
        }

        /// <summary>
        /// Each column's item takes its initial value from the matching column of the source row.
        /// With no other time row in the grid, nothing is applied.
        /// </summary>
        private void ApplySymbolStepInitialValues(int rowIndex)
        {
            var row = GridTable[rowIndex];
            var previousRow = GetPreviousTimeRow(rowIndex);
            if (previousRow == null)
                previousRow = GetNextTimeRow(rowIndex);
            if (previousRow == null)
                return;

            for (int i = 0; i < m_Properties.Count; i++)
            {
                var colIndex = PropertyOffset + i;

                PumpSymbolStepItem item = row[colIndex] as PumpSymbolStepItem;
                PumpSymbolStepItem previousItem = previousRow[colIndex] as PumpSymbolStepItem;
                item.ApplyInitialValue(DataManager, rowIndex, previousItem);
            }
        }

        /// <summary>
        /// Skips stage and template rows, so the row found can belong to an earlier stage.
        /// </summary>
        IVirtualItem[] GetPreviousTimeRow(int rowIndex)
        {
            rowIndex -= 1;
            while (rowIndex >= 0)
            {
                IVirtualItem[] row = GridTable[rowIndex];
                if (row[TimeColumn] is PumpTimeItem)
                    return row;
                rowIndex--;
            }
            return null;
        }

        /// <summary>
        /// Same scan downwards, stopping at the end of GridTable.
        /// </summary>
        IVirtualItem[] GetNextTimeRow(int rowIndex)
        {
            rowIndex += 1;
            while (rowIndex < GridTable.Count)
            {
                IVirtualItem[] row = GridTable[rowIndex];
                if (row[TimeColumn] is PumpTimeItem)
                    return row;
                rowIndex++;
            }
            return null;
        }

        /// <summary>
        /// Property cells hold EmptyItem until OnNewRowInput fills the row with step items.
        /// </summary>
        void AddNewTimeRow(IStage stage)
        {
            if (stage.Name != InstrumentSetupStage)
            {
                IVirtualItem[] row = AddNewRow();
                row[TimeColumn] = new PumpAddNewRowTimeItem(stage, OnNewRowInput);
                for (int i = PropertyOffset; i < row.Length; i++) 
                {
                    row[i] = new EmptyItem();
                }
            }
        }

        /// <summary>
        /// Creates missing stages, then gives every numeric column that has a DefaultValue one step
        /// in each of: the first equilibration step (when enabled), the first gradient step, and a
        /// gradient step at the isocratic stage's time. With isocratic at 10, the gradient gets a
        /// step at 10.
        /// </summary>
        private void SetInitialValues()
        {
            var method = GetMethod();

            var equilibrationStage = m_DefaultGradientHasEquilibrationStep? method.Stages.GetStage(SeparationMethodStage.Equilibration, createMissing: true) : null;
            var gradientStage = method.Stages.GetStage(SeparationMethodStage.Gradient, createMissing: true);
            var isocraticStage = method.Stages.GetStage(SeparationMethodStage.Isocratic, createMissing: true);

            var equilibrationTimeStep =  equilibrationStage != null ? equilibrationStage.TimeSteps[0] : null;
            var gradientTimeStep = gradientStage.TimeSteps[0];
            var isocraticTimeStep = gradientStage.TimeSteps.GetOrCreateTimeStep(isocraticStage.Time);

            foreach (var col in m_Properties)
            {
                INumericProperty nprop = col.Property as INumericProperty;
                if (col.DefaultValue.HasValue && nprop != null)
                {
                    if (equilibrationTimeStep != null)
                        AppendPropertyValue(equilibrationTimeStep, col.Property, col.DefaultValue);
                    AppendPropertyValue(gradientTimeStep, col.Property, col.DefaultValue);
                    AppendPropertyValue(isocraticTimeStep, col.Property, col.DefaultValue);
                }
            }
        }

        /// <summary>
        /// Any exception while creating the step or setting its value is swallowed, so that column
        /// gets no step for this time.
        /// </summary>
        private void AppendPropertyValue(ITimeStep timeStep, IProperty property, double? value)
        {
            try
            {
                IPropertyStep pumpStep = GetMethod().CreateStep(property, EditorComponent) as IPropertyStep;
                (pumpStep.SymbolValue as INumericSymbolValue).Value = value;
                timeStep.SymbolSteps.Add(pumpStep);
            }
            catch (Exception)
            {
            }
        }

        private void FillDownAtCurrentCell()
        {
            int rowIndex = CurrentCell.RowIndex;

            PumpSymbolStepItem item;
            if (CanFillDownCell(rowIndex, CurrentCell.ColIndex, out item))
                 FillDownCell(rowIndex, CurrentCell.ColIndex, item);
        }

        /// <summary>
        /// Only a cell with a step whose value is a constant number can be filled down; an
        /// expression value returns false.
        /// </summary>
        private bool CanFillDownCell(int rowIndex, int colIndex, out PumpSymbolStepItem item)
        {
            item = GetVirtualItem(rowIndex, colIndex) as PumpSymbolStepItem;
            if (item != null && item.Step != null)
            {
                if (item.Step.ValueExpression.ValueAsConstantDouble != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the value into every cell with a step in the same column below the row, across
        /// stage rows, to the end of the grid. Cells without a step are skipped. Example: 30 at row
        /// 4 is written to the step-bearing cells of rows 5 up to RowCount−1.
        /// </summary>
        private void FillDownCell(int rowIndex, int colIndex, PumpSymbolStepItem item)
        {
            double? value = item.Step.ValueExpression.ValueAsConstantDouble;

            // now fill down
            rowIndex++;
            for (int i = rowIndex; i < RowCount; i++)
            {
                PumpSymbolStepItem fillDownItem = GetVirtualItem(i, colIndex) as PumpSymbolStepItem;
                if (fillDownItem != null && fillDownItem.Step != null)
                {
                    try
                    {
                        // A cell that rejects the value is left unchanged and the fill continues.
                        fillDownItem.Step.ValueExpression.ValueAsConstantDouble = value;
                    }
                    catch
                    {
                    }
                }
            }
            this.Refresh();
        }

    }
}
