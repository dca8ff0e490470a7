// Stand-in for the third-party grid's styles and ranges (Syncfusion.Windows.Forms.Grid): a cell's
// look and value is a GridStyleInfo built from the table, range, base, column and row styles and
// then from the grid's QueryCellInfo; a style keeps only the values set on it, so styles merge.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// Setting Text here stores the string itself as CellValue. The real Syncfusion GridStyleInfo
    /// converts assigned text to CellValueType when one is set.
    /// </summary>
    public static class GridCellTypeName
    {
        public const string TextBox = "TextBox";
        public const string Static = "Static";
        public const string ComboBox = "ComboBox";
        public const string CheckBox = "CheckBox";
        public const string Header = "Header";
    }

    public enum GridHorizontalAlignment { Left, Center, Right }
    public enum GridVerticalAlignment { Top, Middle, Bottom }
    public enum GridShowButtons { Hide, Show, ShowCurrentCell, ShowCurrentRow, ShowCurrentCellEditing, Always }
    public enum GridDropDownStyle { Editable, Exclusive, AutoComplete, Autocomplete = AutoComplete }
    public enum GridBorderStyle { None, Solid, Dotted, Dashed, Standard }
    public enum GridBorderWeight { Thin, Medium, Thick }

    public class GridBorder
    {
        public GridBorder(GridBorderStyle style) : this(style, SystemColors.ControlDark) { }
        public GridBorder(GridBorderStyle style, Color color) : this(style, color, GridBorderWeight.Thin) { }
        public GridBorder(GridBorderStyle style, Color color, GridBorderWeight weight) { Style = style; Color = color; Weight = weight; }
        public GridBorderStyle Style { get; }
        public Color Color { get; }
        public GridBorderWeight Weight { get; }
        public int Width => Style == GridBorderStyle.None ? 0 : Weight == GridBorderWeight.Thin ? 1 : Weight == GridBorderWeight.Medium ? 2 : 3;
    }

    public class GridBordersInfo
    {
        public GridBorder Top { get; set; }
        public GridBorder Left { get; set; }
        public GridBorder Right { get; set; }
        public GridBorder Bottom { get; set; }
        public GridBorder All { set { Top = Left = Right = Bottom = value; } }
    }

    /// <summary>Inner margins of a cell; each side remembers whether it was set.</summary>
    public class GridMargins
    {
        int? m_Left, m_Top, m_Right, m_Bottom;

        public GridMargins() { }
        public GridMargins(int left, int top, int right, int bottom) { m_Left = left; m_Top = top; m_Right = right; m_Bottom = bottom; }
        public int Left { get => m_Left ?? 1; set => m_Left = value; }
        public int Top { get => m_Top ?? 1; set => m_Top = value; }
        public int Right { get => m_Right ?? 1; set => m_Right = value; }
        public int Bottom { get => m_Bottom ?? 1; set => m_Bottom = value; }
        public bool HasRight => m_Right.HasValue;
        public void ResetRight() => m_Right = null;
        public GridMargins Clone() => new GridMargins { m_Left = m_Left, m_Top = m_Top, m_Right = m_Right, m_Bottom = m_Bottom };

        public static Size AddMargins(Size size, GridMargins margins) =>
            new Size(size.Width + margins.Left + margins.Right, size.Height + margins.Top + margins.Bottom);
    }

    public class GridFontInfo
    {
        public string Facename { get; set; }
        public float Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }

        static readonly Dictionary<string, Font> s_Fonts = new Dictionary<string, Font>();

        /// <summary>The font (one shared instance per face, size and style; callers do not dispose it).</summary>
        public Font GdipFont
        {
            get
            {
                Font basic = System.Windows.Forms.Control.DefaultFont;
                FontStyle style = (Bold ? FontStyle.Bold : 0) | (Italic ? FontStyle.Italic : 0) | (Underline ? FontStyle.Underline : 0);
                string face = string.IsNullOrEmpty(Facename) ? basic.FontFamily.Name : Facename;
                float size = Size > 0 ? Size : basic.Size;
                string key = face + "|" + size + "|" + style;
                lock (s_Fonts)
                {
                    if (!s_Fonts.TryGetValue(key, out Font font))
                        s_Fonts[key] = font = new Font(face, size, style);
                    return font;
                }
            }
        }

        public GridFontInfo Clone() => (GridFontInfo)MemberwiseClone();
    }

    public class GridCheckBoxCellInfo
    {
        public GridCheckBoxCellInfo() { }

        public GridCheckBoxCellInfo(string checkedValue, string uncheckedValue, string indeterminateValue, bool flatLook)
        {
            CheckedValue = checkedValue;
            UncheckedValue = uncheckedValue;
            IndeterminateValue = indeterminateValue;
            FlatLook = flatLook;
        }

        public string IndeterminateValue { get; set; } = string.Empty;
        public string CheckedValue { get; set; } = bool.TrueString;
        public string UncheckedValue { get; set; } = bool.FalseString;
        public bool FlatLook { get; set; }
        public GridCheckBoxCellInfo Clone() => (GridCheckBoxCellInfo)MemberwiseClone();
    }

    /// <summary>The look and value of a cell (or of a table, range, column, row or base style).</summary>
    public class GridStyleInfo
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public GridStyleInfo() { }
        public GridStyleInfo(GridStyleInfo other) { MergeFrom(other); }

        T Get<T>(string name, T fallback) => m_Values.TryGetValue(name, out object value) ? (T)value : fallback;
        void Set(string name, object value) => m_Values[name] = value;

        T Sub<T>(string name) where T : class, new()
        {
            if (!m_Values.TryGetValue(name, out object value))
                m_Values[name] = value = new T();
            return (T)value;
        }

        /// <summary>Takes every value set on `other` (sub-objects copied).</summary>
        public void MergeFrom(GridStyleInfo other)
        {
            if (other == null)
                return;
            foreach (var entry in other.m_Values)
            {
                object value = entry.Value;
                if (value is GridMargins margins) value = margins.Clone();
                else if (value is GridFontInfo font) value = font.Clone();
                else if (value is GridCheckBoxCellInfo check) value = check.Clone();
                else if (value is GridBordersInfo borders) value = new GridBordersInfo { Top = borders.Top, Left = borders.Left, Right = borders.Right, Bottom = borders.Bottom };
                else if (value is StringCollection list) { var copy = new StringCollection(); foreach (string s in list) copy.Add(s); value = copy; }
                m_Values[entry.Key] = value;
            }
        }

        public bool HasValue(string name) => m_Values.ContainsKey(name);

        public string CellType { get => Get("CellType", GridCellTypeName.TextBox); set => Set("CellType", value); }
        public object CellValue { get => Get<object>("CellValue", null); set => Set("CellValue", value); }
        public Type CellValueType { get => Get<Type>("CellValueType", null); set => Set("CellValueType", value); }

        /// <summary>The cell value as text (a set stores the text as the value).</summary>
        public string Text
        {
            get
            {
                object value = CellValue;
                if (value == null)
                    return string.Empty;
                if (DisplayMember != null && !(value is string))
                    return Display(value, DisplayMember);
                return value is IFormattable f ? f.ToString(Format, CultureInfo.CurrentCulture) : value.ToString();
            }
            set => CellValue = value;
        }

        /// <summary>The item of DataSource whose DisplayMember shows `text` (else `text` itself): what a combo box cell saves.</summary>
        internal object ItemOfText(object text) =>
            DataSource is System.Collections.IEnumerable items && DisplayMember != null && text is string name
                ? System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Cast<object>(items), i => Display(i, DisplayMember) == name) ?? text
                : text;

        /// <summary>What a list item shows: its property `member`.</summary>
        internal static string Display(object item, string member) =>
            Convert.ToString(System.ComponentModel.TypeDescriptor.GetProperties(item)[member]?.GetValue(item) ?? item);

        public string Format { get => Get<string>("Format", null); set => Set("Format", value); }
        public string Description { get => Get<string>("Description", null); set => Set("Description", value); }
        public StringCollection ChoiceList { get => Get<StringCollection>("ChoiceList", null); set => Set("ChoiceList", value); }
        public object DataSource { get => Get<object>("DataSource", null); set => Set("DataSource", value); }
        public string DisplayMember { get => Get<string>("DisplayMember", null); set => Set("DisplayMember", value); }
        public string ValueMember { get => Get<string>("ValueMember", null); set => Set("ValueMember", value); }
        public bool ReadOnly { get => Get("ReadOnly", false); set => Set("ReadOnly", value); }
        public bool Enabled { get => Get("Enabled", true); set => Set("Enabled", value); }
        public bool Clickable { get => Get("Clickable", true); set => Set("Clickable", value); }
        public bool TriState { get => Get("TriState", false); set => Set("TriState", value); }
        public bool WrapText { get => Get("WrapText", false); set => Set("WrapText", value); }
        public bool AutoSize { get => Get("AutoSize", false); set => Set("AutoSize", value); }
        public Color BackColor { get => Interior.BackColor; set => Interior = new BrushInfo(value); }
        public BrushInfo Interior { get => Get("Interior", new BrushInfo(SystemColors.Window)); set => Set("Interior", value); }
        public Color TextColor { get => Get("TextColor", SystemColors.WindowText); set => Set("TextColor", value); }
        public object Tag { get => Get<object>("Tag", null); set => Set("Tag", value); }
        public string CellTipText { get => Get<string>("CellTipText", null); set => Set("CellTipText", value); }
        public GridShowButtons ShowButtons { get => Get("ShowButtons", GridShowButtons.ShowCurrentCell); set => Set("ShowButtons", value); }
        public GridDropDownStyle DropDownStyle { get => Get("DropDownStyle", GridDropDownStyle.Editable); set => Set("DropDownStyle", value); }
        public GridHorizontalAlignment HorizontalAlignment { get => Get("HorizontalAlignment", GridHorizontalAlignment.Left); set => Set("HorizontalAlignment", value); }
        public GridVerticalAlignment VerticalAlignment { get => Get("VerticalAlignment", GridVerticalAlignment.Middle); set => Set("VerticalAlignment", value); }
        public string BaseStyle { get => Get<string>("BaseStyle", null); set => Set("BaseStyle", value); }
        public GridFontInfo Font { get => Sub<GridFontInfo>("Font"); set => Set("Font", value); }
        public Font GdipFont => Font.GdipFont;
        public GridMargins TextMargins { get => Sub<GridMargins>("TextMargins"); set => Set("TextMargins", value); }
        /// <summary>Margins between the cell's border and its text (the drawing adds them to TextMargins).</summary>
        public GridMargins BorderMargins { get => Sub<GridMargins>("BorderMargins"); set => Set("BorderMargins", value); }
        /// <summary>The text as the cell shows it.</summary>
        public string FormattedText => Text;
        public GridBordersInfo Borders => Sub<GridBordersInfo>("Borders");
        public GridCheckBoxCellInfo CheckBoxOptions { get => Sub<GridCheckBoxCellInfo>("CheckBoxOptions"); set => Set("CheckBoxOptions", value); }
        public object Office { get => Get<object>("Office", null); set => Set("Office", value); }
        /// <summary>The cell model of CellType in the grid that queried this style.</summary>
        public GridCellModelBase CellModel { get; internal set; }
    }

    /// <summary>A named style that other styles name by BaseStyle.</summary>
    public class GridBaseStyle
    {
        public GridBaseStyle() { }
        public GridBaseStyle(string name, bool isSystem) { Name = name; System = isSystem; }
        public string Name { get; set; }
        public bool System { get; set; }
        public GridStyleInfo StyleInfo { get; set; } = new GridStyleInfo();
    }

    public class GridBaseStylesMap : List<GridBaseStyle>
    {
        public GridBaseStyle this[string name] => Find(s => s.Name == name);
    }

    public class GridRangeStyle
    {
        public GridRangeInfo Range { get; set; } = GridRangeInfo.Table();
        public GridStyleInfo StyleInfo { get; set; } = new GridStyleInfo();
    }

    public class GridRangeStyleCollection : List<GridRangeStyle> { }

    public enum GridRangeInfoType { Empty, Cells, Rows, Cols, Table, None = Empty }

    /// <summary>A rectangle of cells, whole rows, whole columns or the whole table.</summary>
    public class GridRangeInfo
    {
        GridRangeInfo(GridRangeInfoType type, int top, int left, int bottom, int right)
        {
            RangeType = type;
            Top = Math.Min(top, bottom);
            Bottom = Math.Max(top, bottom);
            Left = Math.Min(left, right);
            Right = Math.Max(left, right);
        }

        public static GridRangeInfo Empty => new GridRangeInfo(GridRangeInfoType.Empty, 0, 0, -1, -1) { Bottom = -1, Right = -1 };
        public static GridRangeInfo Cell(int row, int col) => new GridRangeInfo(GridRangeInfoType.Cells, row, col, row, col);
        public static GridRangeInfo Cells(int top, int left, int bottom, int right) => new GridRangeInfo(GridRangeInfoType.Cells, top, left, bottom, right);
        public static GridRangeInfo Row(int row) => new GridRangeInfo(GridRangeInfoType.Rows, row, 0, row, int.MaxValue);
        public static GridRangeInfo Rows(int top, int bottom) => new GridRangeInfo(GridRangeInfoType.Rows, top, 0, bottom, int.MaxValue);
        public static GridRangeInfo Col(int col) => new GridRangeInfo(GridRangeInfoType.Cols, 0, col, int.MaxValue, col);
        public static GridRangeInfo Cols(int left, int right) => new GridRangeInfo(GridRangeInfoType.Cols, 0, left, int.MaxValue, right);
        public static GridRangeInfo Table() => new GridRangeInfo(GridRangeInfoType.Table, 0, 0, int.MaxValue, int.MaxValue);

        public GridRangeInfoType RangeType { get; }
        public int Top { get; private set; }
        public int Left { get; private set; }
        public int Bottom { get; private set; }
        public int Right { get; private set; }
        public bool IsEmpty => RangeType == GridRangeInfoType.Empty;
        public bool IsRows => RangeType == GridRangeInfoType.Rows;
        public bool IsCols => RangeType == GridRangeInfoType.Cols;
        public bool IsTable => RangeType == GridRangeInfoType.Table;
        public bool IsCells => RangeType == GridRangeInfoType.Cells;
        public int Height => IsEmpty ? 0 : Bottom - Top + 1;
        public int Width => IsEmpty ? 0 : Right - Left + 1;

        public bool Contains(int row, int col) => !IsEmpty && row >= Top && row <= Bottom && col >= Left && col <= Right;

        public bool Contains(GridRangeInfo other) =>
            other != null && !IsEmpty && !other.IsEmpty && other.Top >= Top && other.Bottom <= Bottom && other.Left >= Left && other.Right <= Right;

        public override bool Equals(object obj) =>
            obj is GridRangeInfo r && r.RangeType == RangeType && r.Top == Top && r.Left == Left && r.Bottom == Bottom && r.Right == Right;

        public override int GetHashCode() => Top ^ (Left << 8) ^ (Bottom << 16) ^ (Right << 24) ^ (int)RangeType;

        public override string ToString() => IsEmpty ? "Empty" : RangeType + " R" + Top + "C" + Left + ":R" + Bottom + "C" + Right;
    }

    /// <summary>Ranges with an active (last added) one.</summary>
    public class GridRangeInfoList : List<GridRangeInfo>
    {
        public GridRangeInfo ActiveRange => Count > 0 ? this[Count - 1] : GridRangeInfo.Empty;
        public bool AnyRangeContains(GridRangeInfo range) => Exists(r => r.Contains(range));
    }
}
