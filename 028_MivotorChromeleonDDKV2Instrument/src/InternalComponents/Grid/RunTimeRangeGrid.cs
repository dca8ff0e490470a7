/*
 * Shows a list of run time ranges as an editable grid with one row per range below a header row,
 * plus an index column, start and end time columns, and an optional flush column. CreateGridTable
 * builds the rows from RunTimeRanges, and grid row r maps to list index r - 1. After each cell
 * save, the new value is written back into its range, that row's extent and neighbour overlaps are
 * checked, and only a clean result raises PropertyChanged and marks the method modified. Cells
 * flagged by these checks are kept in m_ExtendedErrorItems, which IsErrorItem reads. Append,
 * insert and remove edit the list and then call FillGrid.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms.Grid;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid
{
    public class RunTimeRangeGrid : GridBase
    {
        #region Constants

        /// <summary>
        /// Pixel width of the index column 0, also subtracted before the remaining width is shared
        /// among the data columns.
        /// </summary>
        const int FixedNumberColumnWidth = 40;
        /// <summary>
        /// Data column indices; column 0 is the index column and FlushColumn exists only while
        /// m_showFlush is set.
        /// </summary>
        const int StartTimeColumn = 1;
        const int EndTimeColumn = 2;
        const int FlushColumn = 3;

        #endregion // Constants

        #region Member Variables

        /// <summary>
        /// Backing list for the rows; list index i is shown in grid row i + 1 because grid row 0
        /// holds the headers.
        /// </summary>
        private List<RunTimeRange> m_RunTimeRanges;
        /// <summary>
        /// Created on first read with one entry and then handed to every start time cell built
        /// afterwards.
        /// </summary>
        private StringCollection s_StartTimeDropDownList;
        private StringCollection s_EndTimeDropDownList;
        private string m_StartTimeCellTipText;
        private string m_EndTimeCellTipText;
        /// <summary>
        /// RunTimeItem cells marked by this class's own range checks, kept apart from the base
        /// class error state and cleared before each cell save and on OnClearError.
        /// </summary>
        private readonly List<RunTimeItem> m_ExtendedErrorItems = new List<RunTimeItem>();
        /// <summary>
        /// Read by ColumnCount, CreateGridTable and SetTimeRange, so a change only shows in header
        /// and rows built after it.
        /// </summary>
        private bool m_showFlush;

        #endregion // Member Variables

        #region Public Events

        /// <summary>
        /// Occurs if extended error is encountered.
        /// </summary>
        public event EventHandler<EventArgs> ExtendedErrorOccurred;

        /// <summary>
        /// Occurs when a value changed.
        /// </summary>
        public event EventHandler<EventArgs> PropertyChanged;

        #endregion // Public Events

        #region Public Properties

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public List<RunTimeRange> RunTimeRanges
        {
            // Never returns null: with no list set, a list holding one default range from
            // RunTimeRange.CreateRunTimeRange is created and kept.
            get
            {
                if (m_RunTimeRanges == null)
                {
                    m_RunTimeRanges = new List<RunTimeRange>();
                    m_RunTimeRanges.Add(RunTimeRange.CreateRunTimeRange());
                }

                return m_RunTimeRanges;
            }
            // Does not rebuild the rows; RunTimeRangeGridControl calls FillGrid right after
            // setting this.
            set
            {
                m_RunTimeRanges = value;
                ResetVolatileData();
            }
        }

        /// <summary>
        /// Entries added to the returned collection appear in every start time cell created later,
        /// after the localized start-run name.
        /// </summary>
        public StringCollection StartTimeDropDownList
        {
            get
            {
                if (s_StartTimeDropDownList == null)
                {
                    s_StartTimeDropDownList = new StringCollection();
                    s_StartTimeDropDownList.Add(RunTimeRange.LocalizedStartRunName);
                }

                return s_StartTimeDropDownList;
            }
        }

        /// <summary>
        /// Same as StartTimeDropDownList, seeded with the localized stop-run name for the end time
        /// cells.
        /// </summary>
        public StringCollection EndTimeDropDownList
        {
            get
            {
                if (s_EndTimeDropDownList == null)
                {
                    s_EndTimeDropDownList = new StringCollection();
                    s_EndTimeDropDownList.Add(RunTimeRange.LocalizedStopRunName);
                }

                return s_EndTimeDropDownList;
            }
        }

        public string StartTimeCellTipText
        {
            get { return m_StartTimeCellTipText; }
            set { m_StartTimeCellTipText = value; }
        }

        public string EndTimeCellTipText
        {
            get { return m_EndTimeCellTipText; }
            set { m_EndTimeCellTipText = value; }
        }

        public bool ShowFlush
        {
            get { return m_showFlush; }
            set { m_showFlush = value; }
        }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// A List argument is used as is, so grid edits change the caller's list, while any other
        /// IList is copied first; null keeps the current list or the lazy default.
        /// </summary>
        public void Init(IEditorComponent parentComponent, IList<RunTimeRange> timeRanges)
        {
            if (timeRanges != null)
            {
                m_RunTimeRanges = timeRanges as List<RunTimeRange> ?? new List<RunTimeRange>(timeRanges);
            }

            base.Init(parentComponent, (ISymbol)null);

            // Set the column behaviors for drop down cells.
            // StartTime
            RunTimeItem.SetColumnStyle(ColStyles[StartTimeColumn]);
            // EndTime
            RunTimeItem.SetColumnStyle(ColStyles[EndTimeColumn]);
        }

        protected override int ColumnCount
        {
            get
            {
                // Index, start and end columns, plus the flush column when shown.
                return m_showFlush ? 4 : 3;
            }
        }

        #endregion // Public Methods

        #region Protected Methods

        protected override void CreateGridTable()
        {
            // Header row 0; the flush header is written only when that column exists, which
            // matches the array length from ColumnCount.
            IVirtualItem[] titleRow = new HeaderItem[ColumnCount];
            titleRow[0] = new HeaderItem(Resources.IndexColumnCaption);
            titleRow[StartTimeColumn] = new HeaderItem(Resources.StartTimeHeader);
            titleRow[EndTimeColumn] = new HeaderItem(Resources.EndTimeHeader);
            if (m_showFlush)
            {
                titleRow[FlushColumn] = new HeaderItem(Resources.FlushHeader);
            }

            GridTable.Add(titleRow);

            // Add rows 
            foreach (RunTimeRange runTimeRange in RunTimeRanges)
            {
                // One grid row per range, in list order, which keeps row r paired with list index
                // r - 1.
                IVirtualItem[] runTimeRow = AddNewRow();

                SetTimeRange(runTimeRow, runTimeRange);
            }
        }

        private void SetTimeRange(IVirtualItem[] row, RunTimeRange range)
        {
            // The special-time label is passed only when the flag is set; otherwise null, so the
            // cell shows the numeric time.
            row[StartTimeColumn] = new RunTimeItem(DataManager, range.StartTime, range.StartTimeIsStartRun ? RunTimeRange.LocalizedStartRunName : null, StartTimeDropDownList, StartTimeCellTipText);
            row[EndTimeColumn] = new RunTimeItem(DataManager, range.EndTime, range.EndTimeIsStopRun ? RunTimeRange.LocalizedStopRunName : null, EndTimeDropDownList, EndTimeCellTipText);

            if (m_showFlush)
            {
                row[FlushColumn] = new FlushCheckItem(range.FlushEnabled);
            }
        }

        /// <summary>
        /// Row 1, because row 0 holds the headers.
        /// </summary>
        protected override GridRangeInfo GetFirstEditableCell()
        {
            return GridRangeInfo.Cell(StartTimeColumn, 1);
        }

        #region Events

        protected override void OnQueryColWidth(GridRowColSizeEventArgs e)
        {
            base.OnQueryColWidth(e);

            if (e.Index == 0)
            {
                // Fixed width of number column
                e.Size = FixedNumberColumnWidth;
            }
            else if (e.Index > 0)
            {
                // The size must be reduced when a scrollbar is used.
                // Also, there is a little border at both sides of the grid. Take this into account as 2 pixels.
                int width = this.Size.Width - FixedNumberColumnWidth - 2;

                // If we have more rows than display
                if (this.VScroll)
                {
                    width -= 16;    // Scrollbar width
                }

                // Set size
                e.Size = width / (ColumnCount - 1);
            }

            // Every column takes the size set here, including any index besides 0 and the data
            // columns.
            e.Handled = true;
        }

        /// <summary>
        /// The overlap check runs only if base validation found no error; on overlap the page fails
        /// with the message and Refresh repaints the marked cells.
        /// </summary>
        protected override void OnPageValidation(PageValidationArgs e)
        {
            base.OnPageValidation(e);

            if (!this.HasError)
            {
                CheckForOverlappingTimeRanges();

                if (this.HasError)
                {
                    RaiseExtendedErrorOccurred();

                    e.Fail(ErrorMessage);

                    this.Refresh();
                }
            }
        }

        protected override void BeforeSaveCellInfo(IVirtualItem item, GridSaveCellInfoEventArgs e)
        {
            base.BeforeSaveCellInfo(item, e);

            // Drops markings from the previous check so AfterSaveCellInfo rebuilds them from the
            // saved state.
            m_ExtendedErrorItems.Clear();
        }

        protected override void AfterSaveCellInfo(IVirtualItem item, GridSaveCellInfoEventArgs e)
        {
            // The model is updated before the checks so they see the new value; at most one of the
            // two updates acts, chosen by the item type. A failed check leaves the range changed
            // but does not mark the method modified.
            if (!HasError)
            {
                UpdateTimeRange(item, e.RowIndex, e.ColIndex);
                UpdateFlush(item, e.RowIndex, e.ColIndex);

                CheckTimeRange(e.RowIndex);
                CheckForOverlappingTimeRanges();

                if (!HasError)
                {
                    // Mark the method as modified
                    RaisePropertyChanged();
                    EditorComponent.EditMethod.SetModified();
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete the selected rows
            if (e.KeyCode == Keys.Delete && CurrentCell != null && !this.CurrentCell.IsEditing)
            {
                RemoveSelectedRows();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }
        #endregion // Events

        #region Run Time Range

        private void UpdateTimeRange(IVirtualItem item, int rowIndex, int columnIndex)
        {
            RunTimeItem runTimeItem = item as RunTimeItem;
            if (runTimeItem == null)
            {
                return;
            }

            // Rows outside 1..Count, such as the header row, are ignored.
            if (rowIndex > 0 && rowIndex <= RunTimeRanges.Count)
            {
                RunTimeRange runTimeRange = RunTimeRanges[rowIndex - 1];
                if (columnIndex == StartTimeColumn)
                {
                    runTimeRange.StartTime = runTimeItem.Time;
                    // The flag is set only when the cell's special text matches the localized
                    // start-run name; a typed time clears it.
                    runTimeRange.StartTimeIsStartRun = RunTimeRange.IsLocalizedRunStartName(runTimeItem.SpecialTime);
                }
                else if (columnIndex == EndTimeColumn)
                {
                    runTimeRange.EndTime = runTimeItem.Time;
                    runTimeRange.EndTimeIsStopRun = RunTimeRange.IsLocalizedRunStopName(runTimeItem.SpecialTime);
                }
            }
        }

        private void UpdateFlush(IVirtualItem item, int rowIndex, int columnIndex)
        {
            FlushCheckItem flushItem = item as FlushCheckItem;
            if (flushItem == null)
            {
                return;
            }

            // Same row-to-range mapping as UpdateTimeRange; only the flush column updates
            // FlushEnabled.
            if (rowIndex > 0 && rowIndex <= RunTimeRanges.Count)
            {
                RunTimeRange runTimeRange = RunTimeRanges[rowIndex - 1];
                if (columnIndex == FlushColumn)
                {
                    runTimeRange.FlushEnabled = flushItem.FlushEnabled;
                }
            }
        }


        private void CheckTimeRange(int rowIndex)
        {
            // Marks both time cells of the row when the range has no positive extent.
            if (!RunTimeRanges[rowIndex - 1].HasPositiveExtent)
            {
                ErrorMessage = Resources.RunTimeRangeNoPositiveExtentError;
                SetExtendedErrorItems(rowIndex);
            }
        }

        /// <summary>
        /// Each range is compared only with the one after it in list order: for A, B, C the pairs
        /// are A-B and B-C, never A-C. An overlap of list items i-1 and i marks the end cell of
        /// grid row i and the start cell of grid row i + 1.
        /// </summary>
        private void CheckForOverlappingTimeRanges()
        {
            RunTimeRange leadingRange = RunTimeRanges[0];

            for (int rangeIndex = 1; rangeIndex < RunTimeRanges.Count; rangeIndex++)
            {
                RunTimeRange nextRunTimeRange = RunTimeRanges[rangeIndex];

                // Check if range is overlapping the succeeding range
                if (leadingRange.IsOverlappingWith(nextRunTimeRange))
                {
                    ErrorMessage = Resources.OverlappingRunTimeRangesError;
                    SetExtendedErrorItems(rangeIndex, rangeIndex + 1);
                }
                leadingRange = nextRunTimeRange;
            }
        }

        private void RaisePropertyChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, EventArgs.Empty);
            }
        }

        private void RaiseExtendedErrorOccurred()
        {
            if (ExtendedErrorOccurred != null)
            {
                ExtendedErrorOccurred(this, EventArgs.Empty);
            }
        }

        #endregion //Run Time Range

        protected override bool IsErrorItem(IVirtualItem item)
        {
            // The base class error state is asked first; the extended list is searched only for
            // RunTimeItem cells it did not already flag.
            bool isErrorItem = base.IsErrorItem(item);

            if (!isErrorItem)
            {
                RunTimeItem runTimeItem = item as RunTimeItem;
                if (runTimeItem != null)
                {
                    isErrorItem = m_ExtendedErrorItems.Contains(runTimeItem);
                }
            }
            return isErrorItem;
        }

        protected override void OnClearError()
        {
            m_ExtendedErrorItems.Clear();
        }
        /// <remarks>Sets extended error colors for the line specified by rowIndex</remarks>
        private void SetExtendedErrorItems(int rowIndex)
        {
            // An out-of-range row is ignored; flush cells are not RunTimeItem instances, so they
            // are never marked.
            if (CheckTableRowIndex(rowIndex))
            {
                foreach (IVirtualItem item in GridTable[rowIndex])
                {
                    RunTimeItem runTimeItem = item as RunTimeItem;
                    if (runTimeItem != null)
                    {
                        m_ExtendedErrorItems.Add(runTimeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Marks only the end cell of the first row and the start cell of the second, the two
        /// values that collide.
        /// </summary>
        private void SetExtendedErrorItems(int rowIndex1, int rowIndex2)
        {
            if (CheckTableRowIndex(rowIndex1) && CheckTableRowIndex(rowIndex2))
            {
                RunTimeItem runTimeItem = GridTable[rowIndex1][EndTimeColumn] as RunTimeItem;
                if (runTimeItem != null)
                {
                    m_ExtendedErrorItems.Add(runTimeItem);
                }

                runTimeItem = GridTable[rowIndex2][StartTimeColumn] as RunTimeItem;
                if (runTimeItem != null)
                {
                    m_ExtendedErrorItems.Add(runTimeItem);
                }
            }
        }
        #endregion // Protected Methods

        #region Public Methods

        /// <summary>
        /// Top row of the first selection range, or -1 when nothing is selected or that row has no
        /// RunTimeItem in the start column, which holds for header row 0.
        /// </summary>
        protected int SelectedRowIndex
        {
            get
            {
                int row = -1;

                if (Selections.Ranges != null && Selections.Ranges.Count > 0)
                {
                    int topRow = Selections.Ranges[0].Top;

                    if (GetRowRunTimeItem(topRow) != null)
                    {
                        row = topRow;
                    }
                }
                return row;
            }
        }

        /// <summary>
        /// Checked against GridTable, so index 0 is the header row and the last valid index equals
        /// RunTimeRanges.Count.
        /// </summary>
        protected bool CheckTableRowIndex(int rowIndex)
        {
            return rowIndex >= 0 && rowIndex < GridTable.Count;
        }

        private RunTimeItem GetRowRunTimeItem(int rowIndex)
        {
            if (!CheckTableRowIndex(rowIndex))
            {
                return null;
            }

            return GridTable[rowIndex][StartTimeColumn] as RunTimeItem;
        }

        /// <summary>
        /// Inserting at GridTable.Count maps to list index Count, so the new range is appended;
        /// nothing happens while data is invalid or the open edit cannot be committed.
        /// </summary>
        public void AddRow()
        {
            if (DataValid && TryCompleteEditing())
            {
                // Add a new row
                InsertRowInGrid(GridTable.Count);
            }
        }

        /// <summary>
        /// The new range goes before the selected row, taking its place and moving it down.
        /// </summary>
        public void InsertRowAtSelection()
        {
            if (CanInsertRowAtSelection && TryCompleteEditing())
            {
                int selectedRowIndex = SelectedRowIndex;

                if (selectedRowIndex != -1)
                {
                    InsertRowInGrid(selectedRowIndex);
                }
            }
        }

        public void RemoveSelectedRows()
        {
            if (!CanRemoveSelectedRow)
            {
                return;
            }

            // Walking from Bottom to Top removes higher list indices first, so lower ones do not
            // shift; for grid rows 2 to 3 list indices 2 then 1 are removed. Header row 0 is
            // skipped.
            GridRangeInfo gridRange = Selections.GetSelectedRows(true, true).ActiveRange;

            if (gridRange.RangeType == GridRangeInfoType.None || gridRange.Height < 1)
            {
                return;
            }

            for (int rowIndex = gridRange.Bottom; rowIndex >= gridRange.Top; rowIndex--)
            {
                if (CheckTableRowIndex(rowIndex) && rowIndex >= 1 && rowIndex <= RunTimeRanges.Count)
                {
                    RunTimeRanges.RemoveAt(rowIndex - 1);
                }
            }

            // ensure that there is at least one RunTimeRange
            if (!RunTimeRanges.Any())
            {
                // Selecting every row can still empty the list, so a default range is put back.
                RunTimeRanges.Add(RunTimeRange.CreateRunTimeRange());
            }

            FillGrid();

            RaisePropertyChanged();
            EditorComponent.EditMethod.SetModified();
        }

        public bool CanInsertRowAtSelection
        {
            get
            {
                return DataValid && (SelectedRowIndex != -1);
            }
        }

        public bool CanRemoveSelectedRow
        {
            get
            {
                // Removal needs a row selected and more than one range.
                return SelectedRowIndex != -1 && RunTimeRanges.Count > 1;
            }
        }

        private void InsertRowInGrid(int rowIndex)
        {
            // We might even insert after last row when inserting
            if (CheckTableRowIndex(rowIndex) || rowIndex == GridTable.Count)
            {
                // The new range fills the gap between its neighbours: it starts where the range
                // before the slot ends and ends where the range now at the slot starts. Example:
                // ranges 0-2 and 5-8, insert at grid row 2: previous 0-2, next 5-8, new range 2-5
                // at list index 1. With no neighbour the side falls back to start-run or stop-run
                // with no time.
                RunTimeRange previousRange = rowIndex - 2 >= 0 ? RunTimeRanges[rowIndex - 2] : null;
                RunTimeRange nextRange = rowIndex - 1 >= 0 && rowIndex - 1 < RunTimeRanges.Count ? RunTimeRanges[rowIndex - 1] : null;

                // Create a new range.
                RunTimeRange newRange =
                    new RunTimeRange
                {
                    StartTimeIsStartRun = previousRange != null ? previousRange.EndTimeIsStopRun : true,
                    StartTime = previousRange != null ? previousRange.EndTime : (double?)null,
                    EndTime = nextRange != null ? nextRange.StartTime : (double?)null,
                    EndTimeIsStopRun = nextRange != null ? nextRange.StartTimeIsStartRun : true
                };

                RunTimeRanges.Insert(rowIndex - 1, newRange);

                FillGrid();

                RaisePropertyChanged();
                EditorComponent.EditMethod.SetModified();
            }
        }

        #endregion // Public Methods
    }
}
