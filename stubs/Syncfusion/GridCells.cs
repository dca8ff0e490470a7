// Stand-in for the third-party grid's cell models and renderers (Syncfusion.Windows.Forms.Grid): a
// cell model per cell type (text box, static/header, combo box, check box; callers add their own),
// and per grid one renderer per model that draws the cell and hosts its editing control.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public abstract class GridCellModelBase
    {
        protected GridCellModelBase(GridModel grid) { Grid = grid; }
        public GridModel Grid { get; }
        public abstract GridCellRendererBase CreateRenderer(GridControlBase control);

        /// <summary>Size the cell's text needs, with its margins.</summary>
        public virtual Size CalculatePreferredCellSize(Graphics g, int rowIndex, int colIndex, GridStyleInfo style, GridQueryBounds queryBounds)
        {
            Size text = g.MeasureString(style.Text ?? string.Empty, style.GdipFont).ToSize();
            if (style.CellType == GridCellTypeName.ComboBox)
                text.Width += SystemInformation.VerticalScrollBarWidth;
            return GridMargins.AddMargins(text, Grid.StyleInfoBordersToMargins(style));
        }
    }

    public class GridTextBoxCellModel : GridCellModelBase
    {
        public GridTextBoxCellModel(GridModel grid) : base(grid) { }
        public override GridCellRendererBase CreateRenderer(GridControlBase control) => new GridTextBoxCellRenderer(control, this);
    }

    public class GridStaticCellModel : GridCellModelBase
    {
        public GridStaticCellModel(GridModel grid) : base(grid) { }
        public override GridCellRendererBase CreateRenderer(GridControlBase control) => new GridStaticCellRenderer(control, this);
    }

    public class GridComboBoxCellModel : GridCellModelBase
    {
        public GridComboBoxCellModel(GridModel grid) : base(grid) { }
        public override GridCellRendererBase CreateRenderer(GridControlBase control) => new GridComboBoxCellRenderer(control, this);
    }

    public class GridCheckBoxCellModel : GridCellModelBase
    {
        public GridCheckBoxCellModel(GridModel grid) : base(grid) { }
        public Size CheckBoxSize => new Size(13, 13);
        public override GridCellRendererBase CreateRenderer(GridControlBase control) => new GridCheckBoxCellRenderer(control, this);

        public override Size CalculatePreferredCellSize(Graphics g, int rowIndex, int colIndex, GridStyleInfo style, GridQueryBounds queryBounds) =>
            GridMargins.AddMargins(CheckBoxSize, Grid.StyleInfoBordersToMargins(style));
    }

    /// <summary>Draws a cell and, for the current cell, hosts the editing control.</summary>
    public abstract class GridCellRendererBase
    {
        object m_Value;

        protected GridCellRendererBase(GridControlBase grid, GridCellModelBase cellModel)
        {
            Grid = grid;
            Model = cellModel;
        }

        public GridControlBase Grid { get; }
        public GridCellModelBase Model { get; }
        /// <summary>The editing control while the current cell is edited, else null.</summary>
        public Control Control { get; protected set; }
        /// <summary>The style of the cell being edited.</summary>
        public GridStyleInfo StyleInfo { get; private set; } = new GridStyleInfo();
        public object DropDownContainer { get; protected set; }
        public GridCellComboBoxButton DropDownButton { get; protected set; }
        internal virtual bool CanEdit => true;
        internal virtual bool EditOnClick => false;

        /// <summary>The edited text (the control's text while editing).</summary>
        public virtual string ControlText
        {
            get => Control != null ? Control.Text : Convert.ToString(m_Value);
            set
            {
                if (Control != null) Control.Text = value;
                else m_Value = value;
            }
        }

        /// <summary>The edited value, saved into the cell's CellValue.</summary>
        public virtual object ControlValue { get => Control != null ? Control.Text : m_Value; set => m_Value = value; }

        public Rectangle GetCellBoundsCore(int rowIndex, int colIndex) => Grid.GetCellBounds(rowIndex, colIndex);

        public void Draw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style) =>
            OnDraw(g, clientRectangle, rowIndex, colIndex, style);

        protected virtual void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            if (Control != null && Grid.CurrentCell.IsEditing && rowIndex == Grid.CurrentCell.RowIndex && colIndex == Grid.CurrentCell.ColIndex)
                return;
            DrawText(g, clientRectangle, style, style.Text);
        }

        protected static void DrawText(Graphics g, Rectangle bounds, GridStyleInfo style, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            GridMargins m = style.TextMargins;
            int indent = style.HasValue("BorderMargins") ? style.BorderMargins.Left : 0;
            var inner = new Rectangle(bounds.X + m.Left + 1 + indent, bounds.Y + m.Top, bounds.Width - m.Left - m.Right - 2 - indent, bounds.Height - m.Top - m.Bottom);
            // Cell text is always drawn on one line with an ellipsis in this stub, while
            // Syncfusion wraps cell text when the style's WrapText is set, as it is by default.
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            flags |= style.HorizontalAlignment == GridHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter
                : style.HorizontalAlignment == GridHorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
            flags |= style.VerticalAlignment == GridVerticalAlignment.Top ? TextFormatFlags.Top
                : style.VerticalAlignment == GridVerticalAlignment.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter;
            TextRenderer.DrawText(g, text, style.GdipFont, inner, style.Enabled ? style.TextColor : SystemColors.GrayText, flags);
        }

        internal int HitTest(int rowIndex, int colIndex, MouseEventArgs e) => OnHitTest(rowIndex, colIndex, e, null);
        internal void MouseUp(int rowIndex, int colIndex, MouseEventArgs e) => OnMouseUp(rowIndex, colIndex, e);
        internal void KeyDown(KeyEventArgs e) => OnKeyDown(e);
        internal void KeyUp(KeyEventArgs e) => OnKeyUp(e);

        /// <summary>0 when the point hits nothing special of the cell.</summary>
        protected virtual int OnHitTest(int rowIndex, int colIndex, MouseEventArgs e, IMouseController controller) => 0;
        protected virtual void OnMouseUp(int rowIndex, int colIndex, MouseEventArgs e) { }
        protected virtual void OnKeyDown(KeyEventArgs e) { }
        protected virtual void OnKeyUp(KeyEventArgs e) { }

        /// <summary>Shows the editing control over the cell with the cell's text.</summary>
        internal void StartEdit(int rowIndex, int colIndex, GridStyleInfo style)
        {
            StyleInfo = style;
            m_Value = style.CellValue;
            Control = CreateEditControl(style);
            if (Control == null)
                return;
            Rectangle bounds = Grid.GetCellBounds(rowIndex, colIndex);
            Control.Bounds = new Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Width - 2, bounds.Height - 2);
            Control.Font = style.GdipFont;
            Grid.Controls.Add(Control);
            Control.TextChanged += (s, e) => { if (Grid.CurrentCell.IsEditing) Grid.CurrentCell.SetModified(); };
            Control.KeyDown += (s, e) => Grid.OnCurrentCellKeyDown(e);
            Control.LostFocus += (s, e) => { if (Control != null) Grid.RaiseCurrentCellControlLostFocus(Control); };
            Control.Focus();
        }

        internal void StopEdit()
        {
            Control control = Control;
            Control = null;
            if (control != null)
            {
                // The grid takes the focus back before the editing control goes; the control is
                // disposed once the pending window messages are handled.
                if (control.ContainsFocus && Grid.CanFocus)
                    Grid.Focus();
                Grid.Controls.Remove(control);
                if (Grid.IsHandleCreated)
                    Grid.BeginInvoke((Action)control.Dispose);
                else
                    control.Dispose();
            }
        }

        protected virtual Control CreateEditControl(GridStyleInfo style) => null;
    }

    public class GridStaticCellRenderer : GridCellRendererBase
    {
        public GridStaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel) { }
        internal override bool CanEdit => false;
    }

    public class GridTextBoxCellRenderer : GridCellRendererBase
    {
        public GridTextBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel) { }

        protected override Control CreateEditControl(GridStyleInfo style)
        {
            var box = new TextBox { BorderStyle = BorderStyle.None, Text = style.Text };
            box.SelectAll();
            return box;
        }
    }

    public class GridComboBoxListBoxPart
    {
        public int DropDownRows { get; set; } = 8;
    }

    /// <summary>Edits with a combo box filled from the style's ChoiceList (Exclusive: only listed values).</summary>
    public class GridComboBoxCellRenderer : GridCellRendererBase
    {
        public GridComboBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
        {
            DropDownButton = new GridCellComboBoxButton(this);
        }

        public GridComboBoxListBoxPart ListBoxPart { get; } = new GridComboBoxListBoxPart();

        protected override Control CreateEditControl(GridStyleInfo style)
        {
            // A drop-down size set by a CurrentCellShowingDropDown handler is never read back
            // here, so the list keeps the combo box's own size; Syncfusion sizes the drop-down
            // from it.
            var args = new GridCurrentCellShowingDropDownEventArgs(Size.Empty);
            Grid.RaiseCurrentCellShowingDropDown(args);
            var box = new ComboBox
            {
                DropDownStyle = style.DropDownStyle == GridDropDownStyle.Exclusive ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown,
                MaxDropDownItems = Math.Max(1, ListBoxPart.DropDownRows),
            };
            if (style.ChoiceList != null)
                box.Items.AddRange(style.ChoiceList.Cast<string>().ToArray());
            else if (style.DataSource is System.Collections.IEnumerable items && style.DisplayMember != null)
                box.Items.AddRange(items.Cast<object>().Select(i => GridStyleInfo.Display(i, style.DisplayMember)).ToArray());
            string text = style.Text;
            if (box.DropDownStyle == ComboBoxStyle.DropDownList)
                box.SelectedIndex = box.Items.IndexOf(text);
            else
                box.Text = text;
            DropDownContainer = box;
            box.DropDownClosed += (s, e) => Grid.RaiseCurrentCellCloseDropDown(PopupCloseType.Done);
            box.SelectionChangeCommitted += (s, e) =>
            {
                box.Text = box.SelectedItem as string;
                if (Grid.CurrentCell.IsEditing) Grid.CurrentCell.SetModified();
            };
            return box;
        }

        protected override void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            base.OnDraw(g, clientRectangle, rowIndex, colIndex, style);
            bool current = rowIndex == Grid.CurrentCell.RowIndex && colIndex == Grid.CurrentCell.ColIndex;
            if (!Grid.CurrentCell.IsEditing && (style.ShowButtons == GridShowButtons.Always || style.ShowButtons == GridShowButtons.Show || current && style.ShowButtons == GridShowButtons.ShowCurrentCell))
            {
                int w = SystemInformation.VerticalScrollBarWidth;
                DropDownButton.DrawButton(g, new Rectangle(clientRectangle.Right - w - 1, clientRectangle.Y + 1, w, clientRectangle.Height - 2), ButtonState.Normal, style);
            }
        }
    }

    /// <summary>A check box cell: a click or Space toggles it between the checked and unchecked values.</summary>
    public class GridCheckBoxCellRenderer : GridCellRendererBase
    {
        public GridCheckBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel) { }

        public Size CheckBoxSize => (Model as GridCheckBoxCellModel)?.CheckBoxSize ?? new Size(13, 13);
        internal override bool EditOnClick => true;

        protected override void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            string text = rowIndex == Grid.CurrentCell.RowIndex && colIndex == Grid.CurrentCell.ColIndex && Grid.CurrentCell.IsModified
                ? Convert.ToString(ControlValue) : style.Text;
            bool check = text == style.CheckBoxOptions.CheckedValue;
            Rectangle box = CheckBoxBounds(clientRectangle, style);
            ButtonState state = (check ? ButtonState.Checked : ButtonState.Normal) | (style.Enabled ? 0 : ButtonState.Inactive) | ButtonState.Flat;
            ControlPaint.DrawCheckBox(g, box, state);
        }

        Rectangle CheckBoxBounds(Rectangle cell, GridStyleInfo style)
        {
            Size size = CheckBoxSize;
            int x = style.HorizontalAlignment == GridHorizontalAlignment.Center ? cell.X + (cell.Width - size.Width) / 2 : cell.X + 2;
            return new Rectangle(x, cell.Y + (cell.Height - size.Height) / 2, size.Width, size.Height);
        }

        protected override int OnHitTest(int rowIndex, int colIndex, MouseEventArgs e, IMouseController controller)
        {
            Rectangle bounds = Grid.GetCellBounds(rowIndex, colIndex);
            Rectangle box = CheckBoxBounds(new Rectangle(Point.Empty, bounds.Size), Grid.GetViewStyleInfo(rowIndex, colIndex));
            box.Inflate(2, 2);
            return box.Contains(e.Location) ? 0 : 0;
        }

        protected override void OnMouseUp(int rowIndex, int colIndex, MouseEventArgs e)
        {
            Rectangle bounds = Grid.GetCellBounds(rowIndex, colIndex);
            GridStyleInfo style = Grid.GetViewStyleInfo(rowIndex, colIndex);
            Rectangle box = CheckBoxBounds(new Rectangle(Point.Empty, bounds.Size), style);
            box.Inflate(2, 2);
            if (box.Contains(e.Location))
                Toggle(style);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && !e.Handled)
            {
                Toggle(Grid.GetViewStyleInfo(Grid.CurrentCell.RowIndex, Grid.CurrentCell.ColIndex));
                e.Handled = true;
            }
        }

        void Toggle(GridStyleInfo style)
        {
            if (style.ReadOnly || !style.Enabled || !Grid.Enabled)
                return;
            if (!Grid.CurrentCell.IsEditing)
                Grid.CurrentCell.BeginEdit();
            ControlValue = style.Text == style.CheckBoxOptions.CheckedValue ? style.CheckBoxOptions.UncheckedValue : style.CheckBoxOptions.CheckedValue;
            Grid.CurrentCell.SetModified();
            Grid.CurrentCell.ConfirmChanges();
            Grid.Invalidate();
        }
    }

    /// <summary>The drop-down button drawn in a cell.</summary>
    public class GridCellComboBoxButton
    {
        public GridCellComboBoxButton(GridCellRendererBase renderer) { Renderer = renderer; }
        public GridCellRendererBase Renderer { get; }
        public Rectangle Bounds { get; set; } = new Rectangle(0, 0, 17, 17);

        public void DrawButton(Graphics g, Rectangle bounds, ButtonState state, GridStyleInfo style)
        {
            if (bounds.Width > 0 && bounds.Height > 0)
                ControlPaint.DrawComboButton(g, bounds, state);
        }
    }
}
