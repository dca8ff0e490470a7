using System;
using System.Drawing;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GridItems {

    /// <summary>
    /// Event handler for the value changed event.
    /// </summary>
    /// <param name="value">New changed value.</param>
    internal delegate void NumericDisplayItemValueChangedEvent(double? value, RampItem ri);

    /// <summary>
    /// Display item which has a symbol value associated. It
    /// provides the support for editing the associated symbol value.
    /// </summary>
    internal class NumericDisplayItem : IVirtualItem, IConstraintErrorItem, IIconableItem {

        /// <summary>
        /// Holds the symbol value instance which is represented by the corresponding
        /// column.
        /// </summary>
        private INumericSymbolValue m_NumericSymbolValue;

        /// <summary>
        /// This flag is set to true when the associated symbol value is read only.
        /// </summary>
        private readonly bool m_ReadOnly;

        /// <summary>
        /// Hold the original value this item was created with
        /// </summary>
        private double? m_Value;

        /// <summary>
        /// Holds the number type of the numeric symbol value instance
        /// </summary>
        private ITypeNumeric m_NumericType;

        /// <summary>
        /// Holds the help text from the NumericItemDescription of this item.
        /// </summary>
        private readonly string m_HelpText;

        /// <summary>
        /// holds the RampItem, that connects this item with a solvent and with isocratic or gradient mode
        /// </summary>
        private RampItem m_RampItem;

        /// <summary>
        /// a Format Info Object which makes sure, that there is a unit displayed (in the right context)
        /// </summary>
        private readonly NumericFormatInfo m_FormatInfoWithUnit;

        /// <summary>
        /// a Format Info Object which does NOT make sure, that there is a unit displayed
        /// </summary>
        private readonly NumericFormatInfo m_FormatInfoWithoutUnit;


        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="description">The column description for this symbol value instance.</param>
        /// <param name="method">the method to create the new value from</param>
        public NumericDisplayItem( NumericItemDescription description, IEditMethod method, double? value, RampItem ri ) {
            // A null description raises ArgumentException. The method must be non-null, because
            // the next calls use it to create the type and the value.
            if (description == null) throw new ArgumentException("Numeric item awaits description != null");

            // Both format infos must exist before CreateSymbolValueWithDefault, which formats the
            // initial value with m_FormatInfoWithoutUnit.
            m_FormatInfoWithUnit = new NumericFormatInfo( false ) { UseUnits = true };
            m_FormatInfoWithoutUnit = new NumericFormatInfo( false ) { UseUnits = false };

            CreateSymbolValueWithDefault( description, method, value );


            m_HelpText = description.HelpText;
            m_RampItem = ri;
        }

        public NumericDisplayItem( NumericItemDescription description, IEditMethod method, double? value, bool readOnly, RampItem ri )
            : this( description, method, value, ri ) {
            m_ReadOnly = readOnly;
            // m_Value is stored only by this constructor. Read-only cells display this value, not
            // the symbol value.
            m_Value = value;
        }

        public double? ValueAsDouble {
            get { return m_NumericSymbolValue == null ? null : m_NumericSymbolValue.Value; }
        }

        public void Dispose() {
            ConstraintError.ResetError();
        }

        public static void SetColumnStyle( GridStyleInfo columnStyle ) {
            columnStyle.CellValueType = typeof( string );

            // set edit cell button
            columnStyle.ShowButtons = GridShowButtons.Show;
        }
        public IConstraintError ConstraintError {
            get { return m_NumericSymbolValue == null ? null : m_NumericSymbolValue.ConstraintError; }
        }


        #region IGridItem Members

        /// <summary>
        /// Is called whenever the cell this item is bound to requires a repaint
        /// </summary>
        /// <param name="grid">the grid for which the event is called</param>
        /// <param name="cellStyle">the style of the cell which is queried</param>
        /// <param name="rowIndex">the row index of the cell</param>
        /// <param name="colIndex">the column index of the cell</param>
        public void QueryCell( GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex ) {
            if (grid == null) {
                throw new ArgumentNullException( "grid" );
            }

            if (cellStyle == null) {
                throw new ArgumentNullException( "cellStyle" );
            }

            // Read-only cells are static and gray, and they return before the value and tip are
            // set. With a null value the text is not touched.
            if (m_ReadOnly) {
                // for now static cells
                cellStyle.CellType = GridCellTypeName.Static;
                cellStyle.BackColor = Color.LightGray;

                if (m_Value.HasValue) {
                    cellStyle.Text = m_NumericType.ToString( m_Value, m_FormatInfoWithoutUnit );
                }

                return;
            }
            cellStyle.CellValue = m_NumericSymbolValue.BindingValue;


            // A constraint error replaces the help text in the tooltip.
            if (ConstraintError != null && ConstraintError.HasError) {
                cellStyle.CellTipText = ConstraintError.ErrorMessage;
            }
            else {

                // The help text is followed by the range formatted with units, for example 0 and
                // 10 with unit "ml/min".
                cellStyle.CellTipText = m_HelpText + string.Format( InternalComponents.Properties.GcResources.HelpTextRange,
                        m_NumericType.ToString( m_NumericType.Range.Minimum, m_FormatInfoWithUnit ),
                        m_NumericType.ToString( m_NumericType.Range.Maximum, m_FormatInfoWithUnit ) );
            }

            cellStyle.ReadOnly = m_ReadOnly;
        }

        /// <summary>
        /// Returns the parse error message, or an empty string when the text was stored or the item
        /// is read-only.
        /// </summary>
        public string SaveCell( GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex ) {
            string errorInfo = string.Empty;

            if (grid == null) {
                throw new ArgumentNullException( "grid" );
            }

            if (cellStyle == null) {
                throw new ArgumentNullException( "cellStyle" );
            }

            // no update if symbol value is read-only
            if (m_ReadOnly) {
                return errorInfo;
            }

            if (m_NumericSymbolValue != null) {

                // The text is validated before it is assigned. Invalid text leaves the value
                // unchanged and only produces the returned message.
                var parseResult = m_NumericSymbolValue.ValidateValue( cellStyle.Text );

                if (parseResult.Success) {
                    // Any earlier constraint error is cleared before the new text is stored.
                    ConstraintError.ResetError();
                    m_NumericSymbolValue.BindingValue = cellStyle.Text;

                    // Raised after the assignment, so handlers receive the newly parsed Value.
                    if (NumericDisplayItemValueChanged != null) {
                        NumericDisplayItemValueChanged( m_NumericSymbolValue.Value, m_RampItem );
                    }
                }
                else {
                    errorInfo = parseResult.ErrorMessage;
                }
            }

            return errorInfo;
        }
        #endregion

        public RampItem RampItem {
            get { return m_RampItem; }
            set { m_RampItem = value; }
        }

        /// <summary>
        /// Gets an a system error or warning icon if the symbolvalue has encountered errors, otherwise returns null
        /// </summary>
        public Icon Icon {
            get {
                // An error takes precedence over a warning. When there is no constraint error, the
                // result is null.
                if (ConstraintError != null && ConstraintError.HasError && ConstraintError.Severity == ConstraintErrorSeverity.Error) {
                    return GridBase.GetErrorIcon();
                }
                else if (ConstraintError != null && ConstraintError.HasError && ConstraintError.Severity == ConstraintErrorSeverity.Warning) {
                    return GridBase.GetWarningIcon();
                }

                return null;
            }
        }


        #region private methods

        /// <summary>
        /// The numeric type carries the description's min, max, digits and unit, and the symbol
        /// value is validated against it.
        /// </summary>
        private void CreateSymbolValueWithDefault( NumericItemDescription desc, IEditMethod method, double? value ) {
            m_NumericType = method.ChromeleonTypes.CreateNumericType( desc.Min, desc.Max, desc.Digits, desc.Unit );
            m_NumericSymbolValue = method.ChromeleonTypes.CreateNumericSymbolValue( m_NumericType );

            string defaultValue = string.Empty;

            if (!value.HasValue) {
                // set the initial value as the minimum of the range
                defaultValue = m_NumericType.ToString( desc.Min > 0 ? desc.Min : 0, m_FormatInfoWithoutUnit );
            }
            else {
                defaultValue = m_NumericType.ToString( value, m_FormatInfoWithoutUnit );
            }

            var result = m_NumericSymbolValue.ValidateValue( defaultValue );

            if (result.Success) {
                m_NumericSymbolValue.BindingValue = defaultValue;
            }

            // An initial text that fails validation is not stored. Its message becomes the
            // constraint error, so the cell shows the error icon from the start.
            if (result.Failed) {
                ConstraintError.SetError( result.ErrorMessage );
            }
        }
        #endregion

        #region event handling


        internal event NumericDisplayItemValueChangedEvent NumericDisplayItemValueChanged;

        #endregion
    }
}
