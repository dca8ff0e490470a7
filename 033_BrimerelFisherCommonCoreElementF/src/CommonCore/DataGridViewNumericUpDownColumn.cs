namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A grid column whose cells are edited with a NumericUpDown limited to Minimum..Maximum.
    /// The cells keep their value as text, as typed or as the up-down shows it.
    /// </summary>
    public class DataGridViewNumericUpDownColumn : DataGridViewColumn
    {
        public DataGridViewNumericUpDownColumn() : base(new DataGridViewNumericUpDownCell())
        {
        }

        private DataGridViewNumericUpDownCell Cell => (DataGridViewNumericUpDownCell)CellTemplate;

        public decimal Minimum { get => Cell.Minimum; set => Cell.Minimum = value; }

        public decimal Maximum { get => Cell.Maximum; set => Cell.Maximum = value; }

        public int DecimalPlaces { get => Cell.DecimalPlaces; set => Cell.DecimalPlaces = value; }

        public decimal Increment { get => Cell.Increment; set => Cell.Increment = value; }

        public override object Clone()
        {
            var column = (DataGridViewNumericUpDownColumn)base.Clone();
            column.CellTemplate = (DataGridViewCell)CellTemplate.Clone();
            return column;
        }
    }

    /// <summary>Cell of a DataGridViewNumericUpDownColumn.</summary>
    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        public decimal Minimum { get; set; }

        public decimal Maximum { get; set; } = 100;

        public int DecimalPlaces { get; set; }

        public decimal Increment { get; set; } = 1;

        public override Type EditType => typeof(DataGridViewNumericUpDownEditingControl);

        public override object Clone()
        {
            var cell = (DataGridViewNumericUpDownCell)base.Clone();
            cell.Minimum = Minimum;
            cell.Maximum = Maximum;
            cell.DecimalPlaces = DecimalPlaces;
            cell.Increment = Increment;
            return cell;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var control = (DataGridViewNumericUpDownEditingControl)DataGridView.EditingControl;
            control.Minimum = Minimum;
            control.Maximum = Maximum;
            control.DecimalPlaces = DecimalPlaces;
            control.Increment = Increment;
            decimal.TryParse(Convert.ToString(initialFormattedValue, CultureInfo.CurrentCulture), NumberStyles.Number, CultureInfo.CurrentCulture, out decimal value);
            control.Value = Math.Max(Minimum, Math.Min(Maximum, value));
        }
    }

    /// <summary>The NumericUpDown that edits a DataGridViewNumericUpDownCell.</summary>
    public class DataGridViewNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
    {
        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public object EditingControlFormattedValue
        {
            get => Value.ToString("F" + DecimalPlaces, CultureInfo.CurrentCulture);
            set
            {
                if (decimal.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Number, CultureInfo.CurrentCulture, out decimal number))
                {
                    Value = Math.Max(Minimum, Math.Min(Maximum, number));
                }
            }
        }

        public Cursor EditingPanelCursor => Cursor;

        public bool RepositionEditingControlOnValueChange => false;

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) => EditingControlFormattedValue;

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
            {
                Select(0, Text.Length);
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            EditingControlValueChanged = true;
            EditingControlDataGridView?.NotifyCurrentCellDirty(true);
        }
    }
}
