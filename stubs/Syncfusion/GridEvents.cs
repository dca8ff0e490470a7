// Stand-in for the third-party grid's event data and delegates (Syncfusion.Windows.Forms.Grid).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs e);
}

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellEventArgs : EventArgs
    {
        public GridCellEventArgs(int rowIndex, int colIndex) { RowIndex = rowIndex; ColIndex = colIndex; }
        public int RowIndex { get; }
        public int ColIndex { get; }
        public bool Handled { get; set; }
    }

    public class GridCellCancelEventArgs : CancelEventArgs
    {
        public GridCellCancelEventArgs(int rowIndex, int colIndex) { RowIndex = rowIndex; ColIndex = colIndex; }
        public int RowIndex { get; }
        public int ColIndex { get; }
    }

    public class GridQueryCellInfoEventArgs : GridCellEventArgs
    {
        public GridQueryCellInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style) : base(rowIndex, colIndex) { Style = style; }
        public GridStyleInfo Style { get; }
    }

    public class GridSaveCellInfoEventArgs : GridCellEventArgs
    {
        public GridSaveCellInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style) : base(rowIndex, colIndex) { Style = style; }
        public GridStyleInfo Style { get; }
    }

    public class GridPrepareViewStyleInfoEventArgs : GridCellEventArgs
    {
        public GridPrepareViewStyleInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style) : base(rowIndex, colIndex) { Style = style; }
        public GridStyleInfo Style { get; }
    }

    public class GridActivateToolTipEventArgs : GridCellCancelEventArgs
    {
        public GridActivateToolTipEventArgs(int rowIndex, int colIndex, GridStyleInfo style) : base(rowIndex, colIndex) { Style = style; }
        public GridStyleInfo Style { get; }
    }

    public class GridDrawCellEventArgs : GridCellCancelEventArgs
    {
        public GridDrawCellEventArgs(Graphics graphics, Rectangle bounds, int rowIndex, int colIndex, GridStyleInfo style, GridCellRendererBase renderer)
            : base(rowIndex, colIndex)
        {
            Graphics = graphics;
            Bounds = bounds;
            Style = style;
            Renderer = renderer;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public GridStyleInfo Style { get; }
        public GridCellRendererBase Renderer { get; }
    }

    [Flags]
    public enum GridSetCurrentCellOptions { None = 0, SetFocus = 1, ScrollInView = 2, BeginEndUpdate = 4 }

    public class GridCurrentCellMovingEventArgs : GridCellCancelEventArgs
    {
        public GridCurrentCellMovingEventArgs(int rowIndex, int colIndex, GridSetCurrentCellOptions options) : base(rowIndex, colIndex) { Options = options; }
        public GridSetCurrentCellOptions Options { get; }
    }

    public class GridCurrentCellMovedEventArgs : EventArgs
    {
        public GridCurrentCellMovedEventArgs(int rowIndex, int colIndex) { RowIndex = rowIndex; ColIndex = colIndex; }
        public int RowIndex { get; }
        public int ColIndex { get; }
    }

    public class GridCurrentCellShowingDropDownEventArgs : CancelEventArgs
    {
        public GridCurrentCellShowingDropDownEventArgs(Size size) { Size = size; }
        public Size Size { get; set; }
    }

    public enum GridSelectionReason { SetCurrentCell, MouseDown, ArrowKey, Clear, SelectRange }

    public class GridSelectionChangedEventArgs : EventArgs
    {
        public GridSelectionChangedEventArgs(GridRangeInfo range, GridSelectionReason reason) { Range = range; Reason = reason; }
        public GridRangeInfo Range { get; }
        public GridSelectionReason Reason { get; }
    }

    public class GridRowColSizeEventArgs : EventArgs
    {
        public GridRowColSizeEventArgs(int index, int size) { Index = index; Size = size; }
        public int Index { get; }
        public int Size { get; set; }
        public bool Handled { get; set; }
    }

    public class GridQueryCoveredRangeEventArgs : GridCellEventArgs
    {
        public GridQueryCoveredRangeEventArgs(int rowIndex, int colIndex) : base(rowIndex, colIndex) { }
        public GridRangeInfo Range { get; set; } = GridRangeInfo.Empty;
    }

    public class GridPasteCellTextEventArgs : GridCellCancelEventArgs
    {
        public GridPasteCellTextEventArgs(int rowIndex, int colIndex, string text, GridStyleInfo style) : base(rowIndex, colIndex) { Text = text; Style = style; }
        public string Text { get; set; }
        public GridStyleInfo Style { get; }
    }

    public class GridClearingCellsEventArgs : EventArgs
    {
        public GridClearingCellsEventArgs(GridRangeInfoList rangeList) { RangeList = rangeList; }
        public GridRangeInfoList RangeList { get; }
        public bool Handled { get; set; }
    }

    public class GridCellMouseEventArgs : GridCellEventArgs
    {
        public GridCellMouseEventArgs(int rowIndex, int colIndex, MouseEventArgs mouseEventArgs) : base(rowIndex, colIndex) { MouseEventArgs = mouseEventArgs; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    public delegate void GridQueryCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);
    public delegate void GridSaveCellInfoEventHandler(object sender, GridSaveCellInfoEventArgs e);
    public delegate void GridDrawCellEventHandler(object sender, GridDrawCellEventArgs e);
    public delegate void GridCurrentCellMovedEventHandler(object sender, GridCurrentCellMovedEventArgs e);
    public delegate void GridCurrentCellMovingEventHandler(object sender, GridCurrentCellMovingEventArgs e);
    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);
    public delegate void GridClearingCellsEventHandler(object sender, GridClearingCellsEventArgs e);
    public delegate void GridActivateToolTipEventHandler(object sender, GridActivateToolTipEventArgs e);
    public delegate void GridCurrentCellShowingDropDownEventHandler(object sender, GridCurrentCellShowingDropDownEventArgs e);
    public delegate void GridCellMouseEventHandler(object sender, GridCellMouseEventArgs e);
}
