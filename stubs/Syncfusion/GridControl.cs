// Stand-in for the third-party virtual grid control (Syncfusion.Windows.Forms.Grid.GridControl), on
// top of WinForms. Cells hold no data: every cell's style (value, type, look) is built from the
// table / range / column / row styles and then handed to QueryCellInfo; an edit of the current cell
// (text box, combo box or check box) is handed back through SaveCellInfo. The grid draws its cells
// and headers, keeps the current cell and the row selections, and raises the events the callers use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Only Row, Shift and None are acted on by this stub's mouse handling; the other flags change
    /// nothing here, unlike in Syncfusion.
    /// </summary>
    [Flags]
    public enum GridSelectionFlags { None = 0, Row = 1, Column = 2, Table = 4, Cell = 8, Multiple = 16, Shift = 32, Keyboard = 64, AlphaBlend = 128, Any = 255 }

    [Flags]
    public enum GridResizeToFitOptions { None = 0, IncludeHeaders = 1, NoShrinkSize = 2, ResizeCoveredCells = 4 }

    [Flags]
    public enum GridResizeCellsBehavior { None = 0, ResizeAll = 1, ResizeSingle = 2, CellSpanResizing = 4, InsideGrid = 8 }

    public enum GridFloatCellsMode { None, OnDemandCalculation, BeforeDisplayCalculation }
    public enum GridSerializeCellsBehavior { SerializeIntoCode, SerializeAsRangeStylesIntoCode, Exclude }
    public enum GridDirectionType { None, Left, Right, Top, Bottom, Up, Down }

    public class GridQueryBounds { }

    /// <summary>
    /// No undo is recorded in this stub whatever Enabled is set to; in Syncfusion the command stack
    /// records cell changes for undo while enabled.
    /// </summary>
    public class GridCommandStack { public bool Enabled { get; set; } = true; }

    public class GridModelOptions { public GridDirectionType EnterKeyBehavior { get; set; } = GridDirectionType.Down; }

    /// <summary>Default size and hidden flags of rows (or columns).</summary>
    public class GridModelRowColOperations
    {
        readonly HashSet<int> m_Hidden = new HashSet<int>();
        public int DefaultSize { get; set; }
        public GridHiddenIndexes Hidden => new GridHiddenIndexes(m_Hidden);
    }

    public class GridHiddenIndexes
    {
        readonly HashSet<int> m_Set;
        internal GridHiddenIndexes(HashSet<int> set) { m_Set = set; }
        public bool this[int index] { get => m_Set.Contains(index); set { if (value) m_Set.Add(index); else m_Set.Remove(index); } }

        public void SetRange(int from, int to, bool hide)
        {
            for (int i = from; i <= to; i++)
                this[i] = hide;
        }
    }

    public class GridColWidth
    {
        public GridColWidth(int index, int width) { Index = index; Width = width; }
        public int Index { get; }
        public int Width { get; }
    }

    public class GridRowHeight
    {
        public GridRowHeight(int index, int height) { Index = index; Height = height; }
        public int Index { get; }
        public int Height { get; }
    }

    public class GridColWidthEntries
    {
        readonly GridControlBase m_Grid;
        internal GridColWidthEntries(GridControlBase grid) { m_Grid = grid; }
        public void AddRange(GridColWidth[] widths) { foreach (GridColWidth w in widths) m_Grid.ColWidths[w.Index] = w.Width; }
    }

    public class GridRowHeightEntries
    {
        readonly GridControlBase m_Grid;
        internal GridRowHeightEntries(GridControlBase grid) { m_Grid = grid; }
        public void AddRange(GridRowHeight[] heights) { foreach (GridRowHeight h in heights) m_Grid.RowHeights[h.Index] = h.Height; }
    }

    /// <summary>Sizes of the rows (or columns): a set size per index, else the default size.</summary>
    public class GridSizes
    {
        readonly GridControlBase m_Grid;
        readonly bool m_Rows;
        readonly Dictionary<int, int> m_Sizes = new Dictionary<int, int>();

        internal GridSizes(GridControlBase grid, bool rows) { m_Grid = grid; m_Rows = rows; }

        public int this[int index]
        {
            get
            {
                var args = new GridRowColSizeEventArgs(index, m_Sizes.TryGetValue(index, out int size) ? size : m_Grid.DefaultSize(m_Rows));
                if (m_Rows) m_Grid.RaiseQueryRowHeight(args); else m_Grid.RaiseQueryColWidth(args);
                if (m_Grid.IsHidden(m_Rows, index))
                    return 0;
                return args.Size;
            }
            set { m_Sizes[index] = value; m_Grid.Invalidate(); }
        }

        public void ResetModified() { }

        public int GetTotal(int from, int to)
        {
            int total = 0;
            for (int i = from; i <= to; i++)
                total += this[i];
            return total;
        }

        public void ResizeToFit(GridRangeInfo range) => ResizeToFit(range, GridResizeToFitOptions.None);

        /// <summary>Sets each row (column) of the range to the size its widest (tallest) cell needs.</summary>
        public void ResizeToFit(GridRangeInfo range, GridResizeToFitOptions options)
        {
            int rowCount = m_Grid.RowCount, colCount = m_Grid.ColCount;
            int first = m_Rows ? Math.Max(0, range.Top) : Math.Max(0, range.Left);
            int last = m_Rows ? Math.Min(rowCount, range.Bottom) : Math.Min(colCount, range.Right);
            using (Graphics g = m_Grid.CreateGraphics())
            {
                for (int index = first; index <= last; index++)
                {
                    int needed = 0;
                    int otherFirst = (options & GridResizeToFitOptions.IncludeHeaders) != 0 ? 0 : 1;
                    int otherLast = m_Rows ? colCount : rowCount;
                    if (!m_Rows && !range.IsCols && !range.IsTable) { otherFirst = Math.Max(otherFirst, range.Top); otherLast = Math.Min(otherLast, range.Bottom); }
                    if (m_Rows && !range.IsRows && !range.IsTable) { otherFirst = Math.Max(otherFirst, range.Left); otherLast = Math.Min(otherLast, range.Right); }
                    for (int other = otherFirst; other <= otherLast; other++)
                    {
                        int row = m_Rows ? index : other, col = m_Rows ? other : index;
                        GridStyleInfo style = m_Grid.GetViewStyleInfo(row, col);
                        Size size = style.CellModel.CalculatePreferredCellSize(g, row, col, style, new GridQueryBounds());
                        needed = Math.Max(needed, m_Rows ? size.Height : size.Width);
                    }
                    if (needed <= 0)
                        continue;
                    int current = m_Sizes.TryGetValue(index, out int set) ? set : m_Grid.DefaultSize(m_Rows);
                    m_Sizes[index] = (options & GridResizeToFitOptions.NoShrinkSize) != 0 ? Math.Max(current, needed) : needed;
                }
            }
            m_Grid.Invalidate();
        }
    }

    /// <summary>The cell models by cell type name.</summary>
    public class GridCellModelCollection : Dictionary<string, GridCellModelBase> { }

    /// <summary>The grid's data model: counts, sizes, styles, cell models.</summary>
    public class GridModel
    {
        internal GridModel(GridControlBase grid)
        {
            Grid = grid;
            CellModels.Add(GridCellTypeName.TextBox, new GridTextBoxCellModel(this));
            CellModels.Add(GridCellTypeName.Static, new GridStaticCellModel(this));
            CellModels.Add(GridCellTypeName.Header, new GridStaticCellModel(this));
            CellModels.Add(GridCellTypeName.ComboBox, new GridComboBoxCellModel(this));
            CellModels.Add(GridCellTypeName.CheckBox, new GridCheckBoxCellModel(this));
        }

        internal GridControlBase Grid { get; }
        public GridCellModelCollection CellModels { get; } = new GridCellModelCollection();
        public GridModelOptions Options { get; } = new GridModelOptions();
        public GridStyleInfo TableStyle => Grid.TableStyle;

        public GridMargins StyleInfoBordersToMargins(GridStyleInfo style) =>
            new GridMargins(style.TextMargins.Left + 1, style.TextMargins.Top + 1, style.TextMargins.Right + 1, style.TextMargins.Bottom + 1);
    }

    /// <summary>The current cell: where the user is, and the edit in progress there.</summary>
    public class GridCurrentCell
    {
        readonly GridControlBase m_Grid;

        internal GridCurrentCell(GridControlBase grid) { m_Grid = grid; }

        public int RowIndex { get; private set; } = -1;
        public int ColIndex { get; private set; } = -1;
        public bool HasCurrentCell => RowIndex >= 0 && ColIndex >= 0;
        public bool IsEditing { get; private set; }
        public bool IsModified { get; set; }
        /// <summary>Set by the caller while the edited text is not valid (the cell is drawn marked).</summary>
        public bool IsValid { get; set; } = true;
        public bool IsInConfirmChanges { get; private set; }
        public bool IsActive => HasCurrentCell;
        public GridRangeInfo RangeInfo => HasCurrentCell ? GridRangeInfo.Cell(RowIndex, ColIndex) : GridRangeInfo.Empty;

        bool m_QueryingRenderer;

        /// <summary>
        /// The renderer of the current cell's type (null without a current cell, and while the cell's own
        /// style query, which may ask for it, is running).
        /// </summary>
        public GridCellRendererBase Renderer
        {
            get
            {
                if (!HasCurrentCell || m_QueryingRenderer)
                    return null;
                m_QueryingRenderer = true;
                try { return m_Grid.GetRenderer(m_Grid.GetViewStyleInfo(RowIndex, ColIndex)); }
                finally { m_QueryingRenderer = false; }
            }
        }

        public bool MoveTo(GridRangeInfo range) => range != null && !range.IsEmpty && MoveTo(range.Top, range.Left);
        public bool MoveTo(int rowIndex, int colIndex) => MoveTo(rowIndex, colIndex, GridSetCurrentCellOptions.None);

        /// <summary>Moves to a cell: CurrentCellMoving may refuse; the pending edit is saved first.</summary>
        public bool MoveTo(int rowIndex, int colIndex, GridSetCurrentCellOptions options)
        {
            if (rowIndex < 0 || colIndex < 0 || rowIndex > m_Grid.RowCount || colIndex > m_Grid.ColCount)
                return false;
            if (rowIndex == RowIndex && colIndex == ColIndex)
                return true;
            var moving = new GridCurrentCellMovingEventArgs(rowIndex, colIndex, options);
            m_Grid.RaiseCurrentCellMoving(moving);
            if (moving.Cancel)
                return false;
            if (!EndEdit())
                return false;
            RowIndex = rowIndex;
            ColIndex = colIndex;
            m_Grid.RaiseCurrentCellMoved(new GridCurrentCellMovedEventArgs(rowIndex, colIndex));
            m_Grid.RaiseCurrentCellActivated();
            if ((options & GridSetCurrentCellOptions.SetFocus) != 0 && m_Grid.CanFocus)
                m_Grid.Focus();
            m_Grid.Invalidate();
            return true;
        }

        public void Activate(int rowIndex, int colIndex) => MoveTo(rowIndex, colIndex);

        /// <summary>Leaves the current cell (saving its edit); false when the save left an error the grid keeps.</summary>
        public bool Deactivate(bool discardChanges)
        {
            if (discardChanges) CancelEdit();
            else if (!EndEdit()) return false;
            RowIndex = ColIndex = -1;
            m_Grid.Invalidate();
            return true;
        }

        /// <summary>Starts editing the current cell with its type's control (not for read-only, disabled or static cells).</summary>
        public bool BeginEdit()
        {
            if (!HasCurrentCell || IsEditing)
                return IsEditing;
            GridStyleInfo style = m_Grid.GetViewStyleInfo(RowIndex, ColIndex);
            GridCellRendererBase renderer = m_Grid.GetRenderer(style);
            if (style.ReadOnly || !style.Enabled || !m_Grid.Enabled || !renderer.CanEdit)
                return false;
            var starting = new CancelEventArgs();
            IsEditing = true;
            renderer.StartEdit(RowIndex, ColIndex, style);
            m_Grid.RaiseCurrentCellStartEditing(starting);
            if (starting.Cancel)
            {
                renderer.StopEdit();
                IsEditing = false;
                return false;
            }
            return true;
        }

        /// <summary>Saves a modified value through SaveCellInfo (the edit stays open).</summary>
        public bool ConfirmChanges()
        {
            if (!HasCurrentCell || !IsModified || IsInConfirmChanges)
                return true;
            IsInConfirmChanges = true;
            try
            {
                GridStyleInfo style = m_Grid.GetViewStyleInfo(RowIndex, ColIndex);
                GridCellRendererBase renderer = m_Grid.GetRenderer(style);
                style.CellValue = style.ItemOfText(renderer.ControlValue);
                IsModified = false;
                m_Grid.RaiseSaveCellInfo(new GridSaveCellInfoEventArgs(RowIndex, ColIndex, style));
                m_Grid.RaiseCurrentCellValidated();
                m_Grid.Invalidate();
                return true;
            }
            finally
            {
                IsInConfirmChanges = false;
            }
        }

        /// <summary>Saves and closes the edit.</summary>
        public bool EndEdit()
        {
            if (!HasCurrentCell)
                return true;
            bool wasEditing = IsEditing;
            ConfirmChanges();
            if (IsEditing)
                m_Grid.GetRenderer(m_Grid.GetViewStyleInfo(RowIndex, ColIndex)).StopEdit();
            IsEditing = false;
            if (wasEditing)
                m_Grid.RaiseCurrentCellEditingComplete();
            m_Grid.Invalidate();
            return true;
        }

        /// <summary>Drops the edit; the cell shows its saved value again.</summary>
        public void CancelEdit()
        {
            if (IsEditing && HasCurrentCell)
                m_Grid.GetRenderer(m_Grid.GetViewStyleInfo(RowIndex, ColIndex)).StopEdit();
            IsEditing = false;
            IsModified = false;
            m_Grid.Invalidate();
        }

        /// <summary>Redraws the current cell.</summary>
        public void Refresh() => m_Grid.Invalidate();

        /// <summary>Called by the renderers when the user changed the value.</summary>
        internal void SetModified()
        {
            IsModified = true;
            m_Grid.RaiseCurrentCellChanged();
        }
    }

    /// <summary>Selected ranges (whole rows in the method editor's grids).</summary>
    public class GridSelections
    {
        readonly GridControlBase m_Grid;

        internal GridSelections(GridControlBase grid) { m_Grid = grid; }

        public GridRangeInfoList Ranges { get; } = new GridRangeInfoList();

        public void Add(GridRangeInfo range)
        {
            if (range == null || range.IsEmpty || m_Grid.AllowSelection == GridSelectionFlags.None)
                return;
            Ranges.Add(range);
            m_Grid.RaiseSelectionChanged(new GridSelectionChangedEventArgs(range, GridSelectionReason.SelectRange));
            m_Grid.Invalidate();
        }

        public void SelectRange(GridRangeInfo range, bool select)
        {
            if (select)
                Add(range);
            else if (Ranges.RemoveAll(r => r.Equals(range)) > 0)
            {
                m_Grid.RaiseSelectionChanged(new GridSelectionChangedEventArgs(range, GridSelectionReason.SelectRange));
                m_Grid.Invalidate();
            }
        }

        public void Clear() => Clear(true);

        public void Clear(bool raise)
        {
            if (Ranges.Count == 0)
                return;
            Ranges.Clear();
            if (raise)
                m_Grid.RaiseSelectionChanged(new GridSelectionChangedEventArgs(GridRangeInfo.Empty, GridSelectionReason.Clear));
            m_Grid.Invalidate();
        }

        /// <summary>The selected rows (one range from the first to the last), or the current cell's row.</summary>
        public GridRangeInfoList GetSelectedRows(bool rowsOnly, bool considerCurrentCell)
        {
            var result = new GridRangeInfoList();
            var rows = Ranges.Where(r => r.IsRows || (!rowsOnly && !r.IsEmpty)).ToList();
            if (rows.Count > 0)
                result.Add(GridRangeInfo.Rows(rows.Min(r => r.Top), Math.Min(rows.Max(r => r.Bottom), m_Grid.RowCount)));
            else if (considerCurrentCell && m_Grid.CurrentCell.HasCurrentCell && m_Grid.CurrentCell.RowIndex > 0)
                result.Add(GridRangeInfo.Row(m_Grid.CurrentCell.RowIndex));
            return result;
        }
    }

    /// <summary>The grid control itself (cell layout, drawing, mouse and keys).</summary>
    public class GridControlBase : Control, ISupportInitialize
    {
        readonly Dictionary<GridCellModelBase, GridCellRendererBase> m_Renderers = new Dictionary<GridCellModelBase, GridCellRendererBase>();
        readonly ToolTip m_ToolTip = new ToolTip();
        int m_RowCount;
        int m_ColCount;
        int m_SuspendInvalidate;
        string m_ShownTip;
        int m_TopRow = 1;

        public GridControlBase()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.ResizeRedraw, true);
            Model = new GridModel(this);
            CurrentCell = new GridCurrentCell(this);
            Selections = new GridSelections(this);
            ColWidths = new GridSizes(this, false);
            RowHeights = new GridSizes(this, true);
            ColWidthEntries = new GridColWidthEntries(this);
            RowHeightEntries = new GridRowHeightEntries(this);
            Rows.DefaultSize = 19;
            Cols.DefaultSize = 65;
            BackColor = SystemColors.Window;
            TabStop = true;
        }

        public GridModel Model { get; }
        public GridCurrentCell CurrentCell { get; }
        public GridSelections Selections { get; }
        public GridSizes ColWidths { get; }
        public GridSizes RowHeights { get; }
        public GridColWidthEntries ColWidthEntries { get; }
        public GridRowHeightEntries RowHeightEntries { get; }
        public GridModelRowColOperations Rows { get; } = new GridModelRowColOperations();
        public GridModelRowColOperations Cols { get; } = new GridModelRowColOperations();
        public GridCommandStack CommandStack { get; } = new GridCommandStack();
        public GridStyleInfo TableStyle { get; } = new GridStyleInfo();
        public GridRangeStyleCollection RangeStyles { get; } = new GridRangeStyleCollection();
        public GridBaseStylesMap BaseStylesMap { get; } = new GridBaseStylesMap();
        public GridStyleInfoStore ColStyles { get; } = new GridStyleInfoStore();
        public GridStyleInfoStore RowStyles { get; } = new GridStyleInfoStore();
        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Any;
        /// <summary>
        /// These options are stored but never read in this stub, so setting them changes neither
        /// drawing nor behaviour, unlike in Syncfusion.
        /// </summary>
        public bool ThemesEnabled { get; set; }
        public bool NumberedColHeaders { get; set; } = true;
        public bool NumberedRowHeaders { get; set; } = true;
        public bool ShowRowHeaders { get; set; } = true;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool WantTabKey { get; set; } = true;
        public bool ExcelLikeCurrentCell { get; set; }
        public bool ExcelLikeSelectionFrame { get; set; }
        public bool AllowDragSelectedCols { get; set; }
        public bool AllowDragSelectedRows { get; set; }
        public bool SmartSizeBox { get; set; }
        public bool UseRightToLeftCompatibleTextBox { get; set; }
        public GridFloatCellsMode FloatCellsMode { get; set; }
        public GridSerializeCellsBehavior SerializeCellsBehavior { get; set; }
        public GridResizeCellsBehavior ResizeColsBehavior { get; set; }
        public MouseButtons SelectCellsMouseButtonsMask { get; set; } = MouseButtons.Left | MouseButtons.Right;
        public BorderStyle BorderStyle { get; set; }
        public bool VScroll { get; set; }
        public int DefaultRowHeight { get => Rows.DefaultSize; set => Rows.DefaultSize = value; }
        /// <summary>Hidden flags of the columns (a hidden column has width 0).</summary>
        public GridHiddenIndexes HideCols => Cols.Hidden;
        /// <summary>Hidden flags of the rows (a hidden row has height 0).</summary>
        public GridHiddenIndexes HideRows => Rows.Hidden;

        /// <summary>Drops what the grid caches about cells (styles are queried again when drawn).</summary>
        public void ResetVolatileData() => Invalidate();

        /// <summary>Moves the focus from the grid to the next (or previous) control of the form; false when there is none.</summary>
        public bool ProcessTabKeyMovingFocus(bool forward)
        {
            CurrentCell.EndEdit();
            Form form = FindForm();
            return form != null && form.SelectNextControl(this, forward, true, true, false);
        }
        public int DefaultColWidth { get => Cols.DefaultSize; set => Cols.DefaultSize = value; }

        internal int DefaultSize(bool rows) => rows ? Rows.DefaultSize : Cols.DefaultSize;
        internal bool IsHidden(bool rows, int index) => (rows ? Rows : Cols).Hidden[index] || (rows && index == 0 && !ShowColumnHeaders) || (!rows && index == 0 && !ShowRowHeaders);

        /// <summary>Number of data rows (rows 1..RowCount; row 0 is the column header row).</summary>
        public int RowCount
        {
            get => m_RowCount;
            set
            {
                m_RowCount = Math.Max(0, value);
                if (CurrentCell.RowIndex > m_RowCount)
                    CurrentCell.Deactivate(true);
                Selections.Ranges.RemoveAll(r => r.Top > m_RowCount);
                Invalidate();
            }
        }

        /// <summary>Number of data columns (columns 1..ColCount; column 0 is the row header column).</summary>
        public int ColCount
        {
            get => m_ColCount;
            set
            {
                m_ColCount = Math.Max(0, value);
                if (CurrentCell.ColIndex > m_ColCount)
                    CurrentCell.Deactivate(true);
                Invalidate();
            }
        }

        /// <summary>The style of a cell as the grid shows it (styles merged, then QueryCellInfo).</summary>
        public GridStyleInfo this[int rowIndex, int colIndex] => GetViewStyleInfo(rowIndex, colIndex);

        public GridStyleInfo GetViewStyleInfo(int rowIndex, int colIndex)
        {
            var style = new GridStyleInfo();
            bool header = rowIndex == 0 || colIndex == 0;
            GridBaseStyle standard = BaseStylesMap["Standard"];
            if (standard != null) MergeBase(style, standard.StyleInfo);
            if (header)
            {
                style.CellType = GridCellTypeName.Header;
                style.Interior = new Syncfusion.Drawing.BrushInfo(SystemColors.Control);
                style.HorizontalAlignment = GridHorizontalAlignment.Center;
                GridBaseStyle headerStyle = BaseStylesMap[rowIndex == 0 ? "Column Header" : "Row Header"] ?? BaseStylesMap["Header"];
                if (headerStyle != null) MergeBase(style, headerStyle.StyleInfo);
                // Letters wrap after Z here, so column 27 shows "A" again; Syncfusion continues
                // with "AA", as a spreadsheet does.
                if (rowIndex == 0 && colIndex > 0 && NumberedColHeaders) style.Text = ((char)('A' + (colIndex - 1) % 26)).ToString();
                if (colIndex == 0 && rowIndex > 0 && NumberedRowHeaders) style.Text = rowIndex.ToString();
            }
            style.MergeFrom(TableStyle);
            foreach (GridRangeStyle range in RangeStyles.Where(r => r.Range.Contains(rowIndex, colIndex)))
                MergeBase(style, range.StyleInfo);
            if (!header)
            {
                MergeBase(style, ColStyles.Find(colIndex));
                MergeBase(style, RowStyles.Find(rowIndex));
            }
            var args = new GridQueryCellInfoEventArgs(rowIndex, colIndex, style);
            OnQueryCellInfo(args);
            OnPrepareViewStyleInfo(new GridPrepareViewStyleInfoEventArgs(rowIndex, colIndex, style));
            style.CellModel = Model.CellModels.TryGetValue(style.CellType ?? GridCellTypeName.TextBox, out GridCellModelBase model) ? model : Model.CellModels[GridCellTypeName.TextBox];
            return style;
        }

        void MergeBase(GridStyleInfo target, GridStyleInfo source)
        {
            if (source == null)
                return;
            if (source.BaseStyle != null && BaseStylesMap[source.BaseStyle] is GridBaseStyle baseStyle && baseStyle.StyleInfo != source)
                MergeBase(target, baseStyle.StyleInfo);
            target.MergeFrom(source);
        }

        public void ResetBaseStylesMap() => BaseStylesMap.Clear();

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() => Invalidate();

        internal GridCellRendererBase GetRenderer(GridStyleInfo style)
        {
            GridCellModelBase model = style.CellModel ?? Model.CellModels[GridCellTypeName.TextBox];
            if (!m_Renderers.TryGetValue(model, out GridCellRendererBase renderer))
                m_Renderers[model] = renderer = model.CreateRenderer(this);
            return renderer;
        }

        // ---- invalidation

        public void SuspendInvalidate() => m_SuspendInvalidate++;
        public void ResumeInvalidate() { if (m_SuspendInvalidate > 0) m_SuspendInvalidate--; }
        /// <summary>
        /// Both overloads redraw the whole grid later, whatever the range or the flag; Syncfusion's
        /// invalidates only the given range, and updates at once when invalidateOnly is false.
        /// </summary>
        public void RefreshRange(GridRangeInfo range) => Invalidate();
        public void RefreshRange(GridRangeInfo range, bool invalidateOnly) => Invalidate();

        public override void Refresh()
        {
            if (m_SuspendInvalidate == 0)
                base.Refresh();
        }

        public bool ConfirmChanges() => CurrentCell.ConfirmChanges();

        // ---- events and the virtuals that raise them

        public event GridQueryCellInfoEventHandler QueryCellInfo;
        public event GridSaveCellInfoEventHandler SaveCellInfo;
        public event GridDrawCellEventHandler DrawCell;
        public event GridCurrentCellMovedEventHandler CurrentCellMoved;
        public event GridCurrentCellMovingEventHandler CurrentCellMoving;
        public event GridSelectionChangedEventHandler SelectionChanged;
        public event GridClearingCellsEventHandler ClearingCells;
        public event GridActivateToolTipEventHandler ActivateToolTip;
        public event GridCurrentCellShowingDropDownEventHandler CurrentCellShowingDropDown;
        public event GridCellMouseEventHandler CellMouseUp;
        public event PopupClosedEventHandler CurrentCellCloseDropDown;
        public event EventHandler CurrentCellValidated;
        public event EventHandler CurrentCellEditingComplete;
        public event EventHandler CurrentCellChanged;
        public event EventHandler CurrentCellActivated;
        public event CancelEventHandler CurrentCellStartEditing;

        protected virtual void OnQueryCellInfo(GridQueryCellInfoEventArgs e) => QueryCellInfo?.Invoke(this, e);
        protected virtual void OnSaveCellInfo(GridSaveCellInfoEventArgs e) => SaveCellInfo?.Invoke(this, e);
        /// <summary>
        /// These bodies are empty and raise no event in this stub, so only an override in a derived
        /// grid can answer these queries; Syncfusion's also raise the matching events.
        /// </summary>
        protected virtual void OnPrepareViewStyleInfo(GridPrepareViewStyleInfoEventArgs e) { }
        protected virtual void OnQueryCoveredRange(GridQueryCoveredRangeEventArgs e) { }
        protected virtual void OnQueryRowHeight(GridRowColSizeEventArgs e) { }
        protected virtual void OnQueryColWidth(GridRowColSizeEventArgs e) { }
        protected virtual void OnCurrentCellMoving(GridCurrentCellMovingEventArgs e) => CurrentCellMoving?.Invoke(this, e);
        protected virtual void OnCurrentCellMoved(GridCurrentCellMovedEventArgs e) => CurrentCellMoved?.Invoke(this, e);
        protected virtual void OnCurrentCellActivated(EventArgs e) => CurrentCellActivated?.Invoke(this, e);
        protected virtual void OnCurrentCellChanged(EventArgs e) => CurrentCellChanged?.Invoke(this, e);
        protected virtual void OnCurrentCellStartEditing(CancelEventArgs e) => CurrentCellStartEditing?.Invoke(this, e);
        protected virtual void OnCurrentCellControlLostFocus(ControlEventArgs e) { }
        protected virtual void OnCurrentCellCloseDropDown(PopupClosedEventArgs e) => CurrentCellCloseDropDown?.Invoke(this, e);
        protected virtual void OnCurrentCellShowingDropDown(GridCurrentCellShowingDropDownEventArgs e) => CurrentCellShowingDropDown?.Invoke(this, e);
        protected virtual void OnSelectionChanged(GridSelectionChangedEventArgs e) => SelectionChanged?.Invoke(this, e);
        protected virtual void OnClearingCells(GridClearingCellsEventArgs e) => ClearingCells?.Invoke(this, e);
        protected virtual void OnPasteCellText(GridPasteCellTextEventArgs e) { }
        protected virtual void OnCellMouseUp(GridCellMouseEventArgs e) => CellMouseUp?.Invoke(this, e);

        /// <summary>Keys pressed in the current cell's editing control (Enter saves and moves down, Escape drops the edit).</summary>
        public virtual void OnCurrentCellKeyDown(KeyEventArgs e)
        {
            if (e.Handled)
                return;
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    CurrentCell.EndEdit();
                    if (Model.Options.EnterKeyBehavior == GridDirectionType.Down && CurrentCell.RowIndex < RowCount)
                        CurrentCell.MoveTo(CurrentCell.RowIndex + 1, CurrentCell.ColIndex);
                    Focus();
                    e.Handled = true;
                    break;
                case Keys.Escape:
                    CurrentCell.CancelEdit();
                    Focus();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>Draws one cell with its renderer (DrawCell may draw it instead and cancel).</summary>
        protected virtual void OnDrawCell(GridDrawCellEventArgs e)
        {
            DrawCell?.Invoke(this, e);
            if (!e.Cancel)
                e.Renderer.Draw(e.Graphics, e.Bounds, e.RowIndex, e.ColIndex, e.Style);
        }

        internal void RaiseQueryRowHeight(GridRowColSizeEventArgs e) => OnQueryRowHeight(e);
        internal void RaiseQueryColWidth(GridRowColSizeEventArgs e) => OnQueryColWidth(e);
        internal void RaiseCurrentCellMoving(GridCurrentCellMovingEventArgs e) => OnCurrentCellMoving(e);
        internal void RaiseCurrentCellMoved(GridCurrentCellMovedEventArgs e) => OnCurrentCellMoved(e);
        internal void RaiseCurrentCellActivated() => OnCurrentCellActivated(EventArgs.Empty);
        internal void RaiseCurrentCellChanged() => OnCurrentCellChanged(EventArgs.Empty);
        internal void RaiseCurrentCellStartEditing(CancelEventArgs e) => OnCurrentCellStartEditing(e);
        internal void RaiseCurrentCellControlLostFocus(Control control) => OnCurrentCellControlLostFocus(new ControlEventArgs(control));
        internal void RaiseCurrentCellCloseDropDown(PopupCloseType type) => OnCurrentCellCloseDropDown(new PopupClosedEventArgs(type));
        internal void RaiseCurrentCellShowingDropDown(GridCurrentCellShowingDropDownEventArgs e) => OnCurrentCellShowingDropDown(e);
        internal void RaiseSaveCellInfo(GridSaveCellInfoEventArgs e) => OnSaveCellInfo(e);
        internal void RaiseSelectionChanged(GridSelectionChangedEventArgs e) => OnSelectionChanged(e);
        internal void RaiseCurrentCellValidated() => CurrentCellValidated?.Invoke(this, EventArgs.Empty);
        internal void RaiseCurrentCellEditingComplete() => CurrentCellEditingComplete?.Invoke(this, EventArgs.Empty);

        /// <summary>Pastes text into a cell as if typed (PasteCellText may refuse).</summary>
        public bool PasteCellText(int rowIndex, int colIndex, string text)
        {
            GridStyleInfo style = GetViewStyleInfo(rowIndex, colIndex);
            var args = new GridPasteCellTextEventArgs(rowIndex, colIndex, text, style);
            OnPasteCellText(args);
            if (args.Cancel || style.ReadOnly || !style.Enabled)
                return false;
            style.CellValue = args.Text;
            OnSaveCellInfo(new GridSaveCellInfoEventArgs(rowIndex, colIndex, style));
            Invalidate();
            return true;
        }

        /// <summary>Clears the selected cells: ClearingCells decides (the grids remove the selected rows).</summary>
        public void ClearCells(GridRangeInfoList ranges)
        {
            // This stub never clears any cell itself, whatever the handler does; Syncfusion's
            // clears the cells unless the handler marks the event handled.
            var args = new GridClearingCellsEventArgs(ranges);
            OnClearingCells(args);
            Invalidate();
        }

        // ---- layout

        /// <summary>The covered range that starts a cell's span, or the cell itself.</summary>
        GridRangeInfo CoveredRange(int row, int col)
        {
            var args = new GridQueryCoveredRangeEventArgs(row, col);
            OnQueryCoveredRange(args);
            return args.Handled && !args.Range.IsEmpty ? args.Range : GridRangeInfo.Cell(row, col);
        }

        int ColLeft(int col)
        {
            int x = 0;
            for (int c = 0; c < col; c++)
                x += ColWidths[c];
            return x;
        }

        int RowTop(int row)
        {
            int y = 0;
            if (row == 0)
                return 0;
            y += RowHeights[0];
            for (int r = m_TopRow; r < row; r++)
                y += RowHeights[r];
            return y;
        }

        /// <summary>Client rectangle of a cell (of its covered range when it spans).</summary>
        public Rectangle RangeInfoToRectangle(GridRangeInfo range)
        {
            int left = ColLeft(range.Left), top = RowTop(range.Top);
            int right = ColLeft(Math.Min(range.Right, ColCount) + 1), bottom = RowTop(Math.Min(range.Bottom, RowCount) + 1);
            return new Rectangle(left, top, right - left, bottom - top);
        }

        public Rectangle GetCellBounds(int rowIndex, int colIndex) => RangeInfoToRectangle(CoveredRange(rowIndex, colIndex));

        /// <summary>The cell under a client point, or false.</summary>
        public bool PointToRowCol(Point point, out int rowIndex, out int colIndex)
        {
            rowIndex = colIndex = -1;
            int y = 0;
            for (int r = 0; r <= RowCount; r++)
            {
                if (r == 1) { r = m_TopRow; if (r > RowCount) break; }
                int h = RowHeights[r];
                if (point.Y >= y && point.Y < y + h) { rowIndex = r; break; }
                y += h;
            }
            int x = 0;
            for (int c = 0; c <= ColCount; c++)
            {
                int w = ColWidths[c];
                if (point.X >= x && point.X < x + w) { colIndex = c; break; }
                x += w;
            }
            if (rowIndex >= 0 && colIndex >= 0)
            {
                GridRangeInfo covered = CoveredRange(rowIndex, colIndex);
                rowIndex = covered.Top;
                colIndex = covered.Left;
            }
            return rowIndex >= 0 && colIndex >= 0;
        }

        // ---- drawing

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var drawn = new HashSet<GridRangeInfo>();
            int bottom = ClientSize.Height;
            for (int row = 0; row <= RowCount; row++)
            {
                if (row == 1) row = m_TopRow;
                if (row > RowCount) break;
                if (RowTop(row) > bottom) break;
                for (int col = 0; col <= ColCount; col++)
                {
                    GridRangeInfo covered = CoveredRange(row, col);
                    if (!drawn.Add(covered))
                        continue;
                    Rectangle bounds = RangeInfoToRectangle(covered);
                    if (bounds.Width <= 0 || bounds.Height <= 0)
                        continue;
                    GridStyleInfo style = GetViewStyleInfo(covered.Top, covered.Left);
                    GridCellRendererBase renderer = GetRenderer(style);
                    style.Interior.Fill(e.Graphics, bounds);
                    OnDrawCell(new GridDrawCellEventArgs(e.Graphics, bounds, covered.Top, covered.Left, style, renderer));
                    bool selected = covered.Top > 0 && Selections.Ranges.Any(r => r.Contains(covered.Top, Math.Max(1, covered.Left)));
                    if (selected)
                        using (var brush = new SolidBrush(Color.FromArgb(64, SystemColors.Highlight)))
                            e.Graphics.FillRectangle(brush, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlLight, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    if (covered.Top == CurrentCell.RowIndex && covered.Left == CurrentCell.ColIndex && covered.Top > 0 && covered.Left > 0)
                        using (var pen = new Pen(!CurrentCell.IsValid ? Color.Red : Focused || ContainsFocus ? SystemColors.Highlight : SystemColors.ControlDark, 2))
                            e.Graphics.DrawRectangle(pen, bounds.X + 1, bounds.Y + 1, bounds.Width - 3, bounds.Height - 3);
                }
            }
            if (BorderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        // ---- mouse and keys

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanFocus) Focus();
            if (!PointToRowCol(e.Location, out int row, out int col) || (SelectCellsMouseButtonsMask & e.Button) == 0)
                return;
            if (col == 0 && row > 0 && (AllowSelection & GridSelectionFlags.Row) != 0)
            {
                if ((ModifierKeys & Keys.Shift) != 0 && (AllowSelection & GridSelectionFlags.Shift) != 0 && Selections.Ranges.Count > 0)
                {
                    GridRangeInfo active = Selections.Ranges.ActiveRange;
                    Selections.Clear(false);
                    Selections.Add(GridRangeInfo.Rows(Math.Min(active.Top, row), Math.Max(active.Bottom, row)));
                }
                else
                {
                    Selections.Clear(false);
                    Selections.Add(GridRangeInfo.Row(row));
                }
                CurrentCell.MoveTo(row, 1);
                return;
            }
            if (row > 0 && col > 0)
            {
                if (Selections.Ranges.Count > 0)
                    Selections.Clear();
                if (CurrentCell.MoveTo(row, col, GridSetCurrentCellOptions.SetFocus))
                {
                    GridStyleInfo style = GetViewStyleInfo(row, col);
                    GridCellRendererBase renderer = GetRenderer(style);
                    var cellPoint = new MouseEventArgs(e.Button, e.Clicks, e.X - GetCellBounds(row, col).X, e.Y - GetCellBounds(row, col).Y, e.Delta);
                    if (e.Button == MouseButtons.Left && renderer.HitTest(row, col, cellPoint) == 0 && renderer.EditOnClick)
                        CurrentCell.BeginEdit();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!PointToRowCol(e.Location, out int row, out int col))
                return;
            if (row > 0 && col > 0 && e.Button == MouseButtons.Left && row == CurrentCell.RowIndex && col == CurrentCell.ColIndex)
            {
                Rectangle bounds = GetCellBounds(row, col);
                GetRenderer(GetViewStyleInfo(row, col)).MouseUp(row, col, new MouseEventArgs(e.Button, e.Clicks, e.X - bounds.X, e.Y - bounds.Y, e.Delta));
            }
            OnCellMouseUp(new GridCellMouseEventArgs(row, col, e));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            string tip = null;
            if (PointToRowCol(e.Location, out int row, out int col))
            {
                GridStyleInfo style = GetViewStyleInfo(row, col);
                var args = new GridActivateToolTipEventArgs(row, col, style);
                ActivateToolTip?.Invoke(this, args);
                if (!args.Cancel)
                    tip = style.CellTipText;
            }
            if (tip != m_ShownTip)
            {
                m_ShownTip = tip;
                m_ToolTip.SetToolTip(this, tip ?? string.Empty);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Enter: case Keys.Escape: case Keys.F2: case Keys.Delete:
                    return true;
                case Keys.Tab:
                    return WantTabKey;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            if (CurrentCell.HasCurrentCell)
                GetRenderer(GetViewStyleInfo(CurrentCell.RowIndex, CurrentCell.ColIndex)).KeyDown(e);
            if (e.Handled)
                return;
            switch (e.KeyCode)
            {
                case Keys.Up: MoveCurrentBy(-1, 0); e.Handled = true; break;
                case Keys.Down: MoveCurrentBy(1, 0); e.Handled = true; break;
                case Keys.Left: MoveCurrentBy(0, -1); e.Handled = true; break;
                case Keys.Right: MoveCurrentBy(0, 1); e.Handled = true; break;
                case Keys.F2: CurrentCell.BeginEdit(); e.Handled = true; break;
                case Keys.Delete:
                    GridRangeInfoList rows = Selections.GetSelectedRows(true, false);
                    if (rows.Count > 0) ClearCells(rows);
                    e.Handled = true;
                    break;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (CurrentCell.HasCurrentCell)
                GetRenderer(GetViewStyleInfo(CurrentCell.RowIndex, CurrentCell.ColIndex)).KeyUp(e);
        }

        /// <summary>A typed character starts editing the current cell with that character.</summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || char.IsControl(e.KeyChar) || !CurrentCell.HasCurrentCell || CurrentCell.IsEditing)
                return;
            if (CurrentCell.BeginEdit())
            {
                GridCellRendererBase renderer = CurrentCell.Renderer;
                if (renderer.Control is TextBoxBase || renderer.Control is ComboBox)
                {
                    renderer.ControlText = e.KeyChar.ToString();
                    if (renderer.Control is TextBox box) box.Select(box.TextLength, 0);
                    CurrentCell.SetModified();
                }
                e.Handled = true;
            }
        }

        internal void MoveCurrentBy(int rows, int cols)
        {
            int row = Math.Max(1, Math.Min(RowCount, (CurrentCell.HasCurrentCell ? CurrentCell.RowIndex : 1) + rows));
            int col = Math.Max(1, Math.Min(ColCount, (CurrentCell.HasCurrentCell ? CurrentCell.ColIndex : 1) + cols));
            if (RowCount > 0 && ColCount > 0)
                CurrentCell.MoveTo(row, col, GridSetCurrentCellOptions.SetFocus);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_ToolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Styles kept per column (or per row) index, created on first use.</summary>
    public class GridStyleInfoStore
    {
        readonly Dictionary<int, GridStyleInfo> m_Styles = new Dictionary<int, GridStyleInfo>();

        public GridStyleInfo this[int index]
        {
            get
            {
                if (!m_Styles.TryGetValue(index, out GridStyleInfo style))
                    m_Styles[index] = style = new GridStyleInfo();
                return style;
            }
        }

        internal GridStyleInfo Find(int index) => m_Styles.TryGetValue(index, out GridStyleInfo style) ? style : null;
    }

    public class GridControl : GridControlBase
    {
        public GridControl() { }
        /// <summary>The model argument is accepted for the callers' form; the grid keeps its own model.</summary>
        public GridControl(GridModel model) { }
    }
}
