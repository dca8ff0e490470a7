/*
 * Read-only grid cell that shows a numeric symbol value's binding text, its constraint error as a
 * tooltip and an icon chosen by that error's severity. Grid edits are ignored, so SaveCell reports
 * no error. The value changes only through UpdateSymbolValue, which validates a double formatted
 * in the current culture before writing it. A null symbol value is allowed: the cell keeps its
 * existing text and shows no tooltip or icon.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms.Grid;
using System.Drawing;
using System.Globalization;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GridItems {
    class NumericRangeItem : IVirtualItem, IConstraintErrorItem, IIconableItem {

        /// <summary>
        /// Holds the symbol value represented by the coloumn this item is in.
        /// </summary>
        private readonly INumericSymbolValue m_NumericSymbolValue;

        public NumericRangeItem( INumericSymbolValue symVal ) {
            m_NumericSymbolValue = symVal;
        }

        #region IVirtualItem Members

        /// <param name="grid">The grid, this item is in</param>
        /// <param name="cellStyle">The style of the cell which is queried</param>
        /// <param name="rowIndex">The row index of the cell</param>
        /// <param name="colIndex">The column index of the cell</param>
        public void QueryCell( GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex ) {
            // for now static cells
            cellStyle.CellType = GridCellTypeName.Static;
            cellStyle.CellValue = typeof( string );


            // Without a symbol value, the text already in the style is left unchanged.
            cellStyle.Text = m_NumericSymbolValue == null ? cellStyle.Text : m_NumericSymbolValue.BindingValue;
            if (ConstraintError != null && ConstraintError.HasError) {
                cellStyle.CellTipText = ConstraintError.ErrorMessage;
            }
            else {
                // The tooltip is emptied when there is no error, because the item supplies no help
                // text of its own.
                cellStyle.CellTipText = string.Empty;
            }
        }
        #endregion

        public string SaveCell( GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex ) {
            return string.Empty;
        }

        public void UpdateSymbolValue( double value ) {
            if (m_NumericSymbolValue == null) {
                return;
            }

            // The current culture is used both for validation and for the binding text, so
            // separators match; for example, 1.5 becomes "1,5" where the comma is the decimal
            // separator.
            var parseResult = m_NumericSymbolValue.ValidateValue( value.ToString( CultureInfo.CurrentCulture ) );
            // Input that fails validation leaves the value unchanged and sets no constraint error.
            if (parseResult.Success) {
                if (m_NumericSymbolValue != null) {
                    // A value that is already defined is overwritten directly. An undefined one is
                    // filled through its binding text instead.
                    if (m_NumericSymbolValue.Value.HasValue) {
                        m_NumericSymbolValue.Value = value;
                    }
                    else {
                        m_NumericSymbolValue.BindingValue = value.ToString( CultureInfo.CurrentCulture );
                    }
                }
            }

        }

        #region IIconableItem Members

        public Icon Icon {
            get {
                // Error severity is checked before Warning; no error, or any other severity, gives
                // no icon.
                if (ConstraintError != null && ConstraintError.HasError && ConstraintError.Severity == ConstraintErrorSeverity.Error) {
                    return GridBase.GetErrorIcon();
                }
                else if (ConstraintError != null && ConstraintError.HasError && ConstraintError.Severity == ConstraintErrorSeverity.Warning) {
                    return GridBase.GetWarningIcon();
                }

                return null;
            }
        }
        #endregion

        public IConstraintError ConstraintError {
            get { return m_NumericSymbolValue == null ? null : m_NumericSymbolValue.ConstraintError; }
        }
    }
}
