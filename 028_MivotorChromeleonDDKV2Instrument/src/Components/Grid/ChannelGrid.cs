/*
 * Shows one row per instrument channel in a Syncfusion grid and reports property edits back to the
 * host through events. Each row has a channel activation column, one column per configured channel
 * property and two acquisition-time columns. Layout is fixed: column 0 is the index, column 1 the
 * channel, columns 2 to 2+n-1 hold the n properties, and the last two hold the acquisition on and
 * off times; row 0 is the header and grid row r holds channel r-1. A public Init overload must run
 * first: it stores row and column infos, derives the channel list and acquisition column
 * positions, and hands over to the base Init, while the rows come from editors collected in
 * OnCreateSubComponents and built in CreateGridTable. Acquisition flags set before Init are stored
 * and applied by Init, but column and row visibility calls made before Init are ignored.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Control = System.Windows.Forms.Control;
using ContextMenu = System.Windows.Forms.ContextMenu;
using KnownColor = System.Drawing.KnownColor;
using SystemColors = System.Drawing.SystemColors;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
    /// <summary>
    /// Event data for PropertyValueChanged: the name of the edited property and the zero-based
    /// channel index, which is the grid row minus one.
    /// </summary>
    public class ChannelGridPropertyChangedArgsCore : EventArgs
    {
        #region Constructor
        internal ChannelGridPropertyChangedArgsCore(string propertyName, int channelIndex)
        {
            PropertyName = propertyName;
            ChannelIndex = channelIndex;
        }
        #endregion

        public string PropertyName { get; private set; }

        public int ChannelIndex { get; private set; }
    }

    public class ChannelGrid : GridBase
    {
        /// <summary>
        /// Column layout: 0 is the index column, 1 the channel activation column, and property
        /// columns start at 2; the four fixed columns are index, channel, acquisition on and
        /// acquisition off, so a grid with 3 properties has 7 columns.
        /// </summary>
        private const int ChannelColumn = 1;
        private const int PropertyBegin = 2;
        private const int NofFixedColumns = 4;

        /// <summary>
        /// Filled only by OnCreateSubComponents, in the same order as m_RowInfos; list index equals
        /// channel index, and CreateGridTable builds one row per entry.
        /// </summary>
        private readonly IList<IChannelEditor> m_ChannelEditors = new List<IChannelEditor>();
        /// <summary>
        /// Channel descriptions in row order, derived from m_RowInfos in the private Init; the
        /// Channels property refuses access before Init.
        /// </summary>
        private IList<IChannelDescription> m_Channels;
        private IList<ChannelGridColumnInfoCore> m_PropertyInfos;
        private IList<ChannelGridRowInfoCore> m_RowInfos;

        /// <summary>
        /// One menu shared by every cell; IContextMenuItem implementations fill it on demand before
        /// it is shown or attached to an editing control.
        /// </summary>
        private ContextMenu m_ContextMenu = new ContextMenu();

        /// <summary>
        /// Both stay -1 until Init places them after the property columns.
        /// </summary>
        private int m_AcquisitionOnColumn = -1;
        private int m_AcquisitionOffColumn = -1;
        /// <summary>
        /// Requested states that Init applies; after Init the property setters apply changes
        /// immediately.
        /// </summary>
        private bool m_AcquisitionTimesVisible = true;
        private bool m_AcqOnEnabled = true;

        /// <summary>
        /// Set at the end of the private Init; guards the public visibility calls and the Channels
        /// property.
        /// </summary>
        private bool m_IsInitialized;

        #region Constructors
        public ChannelGrid()
        {
            // disable selection
            AllowSelection = GridSelectionFlags.None;
        }
        #endregion

        /// <summary>
        /// Initialises the grid.
        /// </summary>
        public void Init(IEditorComponent parentComponent, IList<IChannelDescription> channels, IList<ChannelGridColumnInfoCore> columnInfos)
        {
            // Stores columnInfos as given without copying, wraps each channel in a row info with a
            // null second argument, and then runs the shared private Init.
            m_PropertyInfos = columnInfos;

            m_RowInfos = new List<ChannelGridRowInfoCore>();
            foreach (var c in channels)
            {
                m_RowInfos.Add(new ChannelGridRowInfoCore(c, null));
            }

            Init(parentComponent);
        }

        /// <summary>
        /// Initializes this grid by using the specified row infos and column details.
        /// </summary>
        /// <param name="parentComponent">The parent component.</param>
        /// <param name="columnInfos">The column infos.</param>
        /// <param name="rowInfos">The row infos.</param>
        /// <exception cref="ArgumentNullException">
        /// The specified parentComponent must not be null.
        /// or
        /// The specified columnInfos must not be null.
        /// </exception>
        public void Init(IEditorComponent parentComponent, IEnumerable<ChannelGridRowInfoCore> rowInfos, IEnumerable<ChannelGridColumnInfoCore> columnInfos)
        {
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }

            if (columnInfos == null)
            {
                throw new ArgumentNullException("columnInfos");
            }

            if (rowInfos == null)
            {
                throw new ArgumentNullException("rowInfos");
            }

            // Both sequences are copied to arrays, so later changes to the caller's collections
            // don't affect the grid.
            m_PropertyInfos = columnInfos.ToArray();
            m_RowInfos = rowInfos.ToArray();

            Init(parentComponent);
        }

        private void Init(IEditorComponent parentComponent)
        {
            // The channel list is built from the row infos so its order matches the grid rows:
            // channel i sits in row i + 1.
            m_Channels = m_RowInfos.Select(ri => ri.ChannelDescription).ToArray();

            // With 3 property infos, columns 2 to 4 hold properties, acquisition on is column 5
            // and acquisition off column 6; CreateGridTable and FillRow index rows by these
            // positions, so they are computed before the base Init call.
            m_AcquisitionOnColumn = PropertyBegin + m_PropertyInfos.Count;
            m_AcquisitionOffColumn = m_AcquisitionOnColumn + 1;

            // create grid
            Init(parentComponent, null);

            // Applies the flags that the setters stored before Init; from here on the setters
            // apply changes themselves.
            UpdateAcqOnColStyle();
            UpdateColumnVisibility();

            m_IsInitialized = true;
        }

        /// <summary>
        /// Sets the visibility of a specific channel property column.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        public void SetPropertyColumnVisible(string propertyName, bool isVisible)
        {
            // Calls made before Init are dropped, not stored.
            if (m_IsInitialized)
            {
                UpdateColumnVisibility(propertyName, isVisible);
            }
        }

        /// <summary>
        /// Sets the visibility of the complete channel row of a specific channel.
        /// </summary>
        /// <param name="channelDescription">The channel description.</param>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        public void SetChannelRowVisibility(IChannelDescription channelDescription, bool isVisible)
        {
            if (m_IsInitialized)
            {
                // The channel is matched by reference, and calls before Init are ignored.
                UpdateRowVisibility(channelDescription, isVisible);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [acquisition times visible].
        /// </summary>
        /// <value><c>true</c> if [acquisition times visible]; otherwise, <c>false</c>.</value>
        public bool AcquisitionTimesVisible
        {
            get
            {
                return m_AcquisitionTimesVisible;
            }

            set
            {
                // Only a real change does any work; before Init the value is just stored for Init
                // to apply.
                if (m_AcquisitionTimesVisible != value)
                {
                    m_AcquisitionTimesVisible = value;

                    if (m_IsInitialized)
                    {
                        UpdateColumnVisibility();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [acquisition on enabled].
        /// </summary>
        /// <value><c>true</c> if [acquisition on enabled]; otherwise, <c>false</c>.</value>
        public bool AcquisitionOnEnabled
        {
            get
            {
                return m_AcqOnEnabled;
            }

            set
            {
                if (m_AcqOnEnabled != value)
                {
                    m_AcqOnEnabled = value;
                    if (m_IsInitialized)
                    {
                        UpdateAcqOnColStyle();
                    }
                }
            }
        }

        /// <summary>
        /// List of Channels edited by this grid.
        /// Can be used to match item and editor components to channels.
        /// </summary>
        public IList<IChannelDescription> Channels
        {
            get
            {
                // Throws until Init has run, since m_Channels is not set before that.
                if (m_IsInitialized == false)
                {
                    throw new InvalidOperationException("Object must be initialized first.");
                }
                return m_Channels;
            }
        }

        /// <summary>
        /// A set of editor components which are defined by the host.
        /// </summary>
        public IList<IChannelEditor> ChannelsEditors
        {
            // The same list instance the grid fills in OnCreateSubComponents and indexes by
            // channel.
            get { return m_ChannelEditors; }
        }

        /// <summary>
        /// Returns the value of a property of a channel.
        /// </summary>
        /// <param name="propertyName">Name of the property which contains the to be retrieved value.</param>
        /// <param name="channelIndex">Channel index of the channel to be checked.</param>
        /// <exception cref="ArgumentOutOfRangeException">The specified channelIndex must not be less 0 and greater than channel count.</exception>
        /// <exception cref="ArgumentException">The specified property must not be null and has to be available.</exception>
        public double? GetValue(string propertyName, int channelIndex)
        {
            // Checks run in the order channel index, name, known property; GetSymbolValue repeats
            // the same checks.
            if (channelIndex < 0 || channelIndex >= m_Channels.Count)
            {
                throw new ArgumentOutOfRangeException("channelIndex");
            }

            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Must not be null or empty", "propertyName");
            }

            int propertyIndex = PropertyIndexFromPropertyName(propertyName);
            if (propertyIndex < 0)
            {
                throw new ArgumentException("Property is not handled by grid", "propertyName");
            }

            // Example: with property "B" at index 1, channel 0 reads row 1, column 3. The cell
            // holds an EmptyItem when the channel's property is missing or read-only, and then
            // null is returned instead of an error.
            int colIndex = ColumnIndexFromPropertyIndex(propertyIndex);
            var psi = GridTable[channelIndex + 1][colIndex] as ChannelPropertyItem;
            if (psi == null)
            {
                return null;
            }

            return psi.ValueAsDouble;
        }


        /// <summary>
        /// Same lookup as GetValue, but a cell that isn't a ChannelPropertyItem raises
        /// ArgumentException instead of returning null.
        /// </summary>
        private ChannelPropertyItem GetChannelPropertyItem(string propertyName, int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= m_Channels.Count)
            {
                throw new ArgumentOutOfRangeException("channelIndex");
            }

            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Must not be null or empty", "propertyName");
            }

            int propertyIndex = PropertyIndexFromPropertyName(propertyName);
            if (propertyIndex < 0)
            {
                throw new ArgumentException("Property is not handled by grid", "propertyName");
            }

            int colIndex = ColumnIndexFromPropertyIndex(propertyIndex);
            var psi = GridTable[channelIndex + 1][colIndex] as ChannelPropertyItem;
            if (psi == null)
            {
                throw new ArgumentException("Property is not handled by grid", "propertyName");
            }

            return psi;
        }
        /// <summary>
        /// Returns the symbol value of the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns></returns>
        public ISymbolValue GetSymbolValue(string propertyName, int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= m_Channels.Count)
            {
                throw new ArgumentOutOfRangeException("channelIndex");
            }

            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Must not be null or empty", "propertyName");
            }

            int propertyIndex = PropertyIndexFromPropertyName(propertyName);
            if (propertyIndex < 0)
            {
                throw new ArgumentException("Property is not handled by grid", "propertyName");
            }

            int colIndex = ColumnIndexFromPropertyIndex(propertyIndex);
            // Casts to the PropertyStepItem base, so any step item qualifies; null comes back for
            // an EmptyItem cell or when the cell has no property step yet.
            var psi = GridTable[channelIndex + 1][colIndex] as PropertyStepItem;
            if (psi == null)
            {
                return null;
            }

            if (psi.PropertyStep == null)
            {
                return null;
            }

            return psi.PropertyStep.SymbolValue;
        }
        /// <summary>
        /// Applies the default values.
        /// </summary>
        public void ApplyDefaultValues()
        {
            // Walks every row, the header included; only items implementing IApplyDefaultValue get
            // TryApplyDefaultValue, and the grid is repainted afterwards.
            foreach (var row in GridTable)
            {
                foreach (var item in row.OfType<IApplyDefaultValue>())
                {
                    item.TryApplyDefaultValue();
                }
            }

            ((GridControlBase)this).Invalidate();
        }

        /// <summary>
        /// Occurs when the value of a property was changed.
        /// </summary>
        public event EventHandler<ChannelGridPropertyChangedArgsCore> PropertyValueChanged;

        /// <summary>
        /// Event used for the automatic retrieval of default values.
        /// </summary>
        public event EventHandler<RequestPropertyDefaultValueArgsCore> RequestPropertyDefaultValue;

        protected override void OnPageEnter()
        {
            base.OnPageEnter();

            // autofit all columns and rows after activating page
            ColWidths.ResizeToFit(GridRangeInfo.Table(), GridResizeToFitOptions.IncludeHeaders | GridResizeToFitOptions.NoShrinkSize);
            // Columns fit the whole table and never shrink below their current width; only the
            // header row height is fitted, which matters for the two-line acquisition headers.
            RowHeights.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
        }

        protected override void CreateGridTable()
        {
            IVirtualItem[] item;

            // HeaderItem array used through IVirtualItem[]; columns 0 and 1 get resource captions,
            // and property headers come from the column infos and the channel list.
            IVirtualItem[] headerRow = new HeaderItem[this.ColumnCount];
            item = headerRow;

            item[0] = new HeaderItem(Resources.IndexColumnCaption);
            item[ChannelColumn] = new HeaderItem(Resources.ChannelColumnCaption);

            ChannelActivationItem.SetColumnStyle(this, ColStyles[ChannelColumn]);

            // Acquisition captions are taken from the first channel editor's commands, so they
            // need at least one channel; with none, those two header cells stay null.
            if (m_ChannelEditors.Count > 0)
            {
                var acqOnCommand = m_ChannelEditors[0].AcquisitionOnEditor.Command;
                var acqOffCommand = m_ChannelEditors[0].AcquisitionOffEditor.Command;

                item[AcquisitionOnColumn] = new HeaderItem(GetTimeColumnHeaderDisplayName(acqOnCommand));
                AcquisitionItem.SetColumnStyle(ColStyles[AcquisitionOnColumn]);

                item[AcquisitionOffColumn] = new HeaderItem(GetTimeColumnHeaderDisplayName(acqOffCommand));
                AcquisitionItem.SetColumnStyle(ColStyles[AcquisitionOffColumn]);
            }

            for (int j = 0; j < m_PropertyInfos.Count; j++)
            {
                string header = ChannelGridColumnInfoCore.GetColumnHeaderDisplayName(m_PropertyInfos[j], m_Channels);
                int colIndex = ColumnIndexFromPropertyIndex(j);
                item[colIndex] = new HeaderItem(header);

                PropertyStepItem.SetColumnStyle(ColStyles[colIndex]);
            }

            GridTable.Add(headerRow);

            // One row per channel editor in list order, so editor i lands in grid row i + 1;
            // NegativeInfinity is the time handed to every property step item.
            for (var i = 0; i < m_ChannelEditors.Count; i++)
            {
                var row = AddNewRow();

                FillRow(row, double.NegativeInfinity, m_ChannelEditors[i]);
            }
        }

        private string GetTimeColumnHeaderDisplayName(ISymbol symbol)
        {
            // The unit is the default unit of the numeric type of the System.Retention symbol in
            // the edited method's symbol table.
            string unit = ((this.EditorComponent.EditMethod.SymbolTable.Child("System.Retention") as INumericProperty).ValueType as ITypeNumeric).DefaultUnit;
            string name = symbol.Name;
            // AcqOn and AcqOff, in any letter case, get localized captions; any other symbol keeps
            // its own name.
            if (string.Equals(symbol.Name, "AcqOn", StringComparison.InvariantCultureIgnoreCase))
            {
                name = Resources.ChannelGridAcqOn;
            }
            else if (string.Equals(symbol.Name, "AcqOff", StringComparison.InvariantCultureIgnoreCase))
            {
                name = Resources.ChannelGridAcqOff;
            }

            // Name and bracketed unit on two lines; for example, a symbol Foo with unit min gives
            // "Foo" above "[min]".
            return string.Format("{0}\n[{1}]", name, unit);
        }

        protected override void OnCreateSubComponents()
        {
            // Each row info yields the editor for its channel, and editor index matches row info
            // index; the grid listens to the component's IsActiveChanged to refresh that row.
            foreach (var ri in m_RowInfos)
            {
                var channelEditor = ri.GetOrCreateChannelEditor(EditorComponent);
                channelEditor.Component.IsActiveChanged += OnComponentIsActiveChanged;
                m_ChannelEditors.Add(channelEditor);
            }

            base.OnCreateSubComponents();
        }

        protected override void OnPrepareViewStyleInfo(GridPrepareViewStyleInfoEventArgs e)
        {
            base.OnPrepareViewStyleInfo(e);

            // Only data cells outside the channel column are greyed, so the activation cell of a
            // deactivated channel stays usable.
            if ((e.ColIndex != ChannelColumn) && (e.ColIndex != 0) && (e.RowIndex != 0))
            {
                var channelEditor = GetChannel(e.RowIndex);
                // GetChannel returns null for rows without an editor, which leaves such cells
                // unchanged.
                if (channelEditor != null && !channelEditor.Activated)
                {
                    e.Style.BackColor = SystemColors.ControlLight;
                    e.Style.Enabled = false;
                    e.Style.TextColor = SystemColors.GrayText;
                }
            }
        }

        /// <summary>
        /// Reads m_PropertyInfos, so it is only valid once an Init overload has stored the column
        /// infos.
        /// </summary>
        protected override int ColumnCount => NofFixedColumns + m_PropertyInfos.Count;

        protected override GridRangeInfo GetFirstEditableCell()
        {
            // With no channel rows there is nothing to focus; otherwise focus starts at the first
            // channel's activation cell.
            if (this.RowCount < 1)
            {
                return GridRangeInfo.Empty;
            }

            return GridRangeInfo.Cell(1, ChannelColumn);
        }

        protected override void OnCellValueChanged(IVirtualItem item, GridSaveCellInfoEventArgs e)
        {
            base.OnCellValueChanged(item, e);

            if (PropertyValueChanged != null)
            {
                // Only property columns raise the event; activation and acquisition edits don't.
                // Example: an edit in row 2, column 3 reports the property at index 1 for channel
                // 1.
                if (e.ColIndex >= PropertyBegin && e.ColIndex < m_PropertyInfos.Count + PropertyBegin)
                {
                    // get the symbol id of the changed property
                    string propertyName = m_PropertyInfos[PropertyIndexFromColumnIndex(e.ColIndex)].PropertyName;

                    // get the index of the currently changed channel
                    var channelIndex = ChannelIndexFromRowIndex(e.RowIndex);

                    // invoke the event
                    ChannelGridPropertyChangedArgsCore args = new ChannelGridPropertyChangedArgsCore(propertyName, channelIndex);
                    PropertyValueChanged(this, args);
                }
            }
        }

        protected override void OnCurrentCellCloseDropDown(PopupClosedEventArgs e)
        {
            base.OnCurrentCellCloseDropDown(e);

            // Ending the edit as soon as an acquisition drop-down closes saves the chosen time at
            // once instead of waiting for focus to leave the cell.
            var item = GetVirtualItem(this.CurrentCell.RowIndex, this.CurrentCell.ColIndex);
            var ai = item as AcquisitionItem;
            if (ai != null)
            {
                // trigger validation of time symbol
                this.CurrentCell.EndEdit();
            }
        }

        protected override void OnPasteCellText(GridPasteCellTextEventArgs e)
        {
            if (e.ColIndex == ChannelColumn) // user tried to paste into a editor column
            {
                e.Cancel = true;
                return;
            }
            base.OnPasteCellText(e);
        }

        private void OnComponentIsActiveChanged(object sender, ActiveChangedEventArgs e)
        {
            // Components not owned by this grid are ignored; for a known one the whole row is
            // redrawn, so OnPrepareViewStyleInfo reapplies the greyed or normal style.
            int channelIndex = GetChannelIndexForComponent(sender as IEditorComponent);
            if (channelIndex < 0)
            {
                return;
            }

            int rowIndex = RowIndexFormChannelIndex(channelIndex);

            RefreshRange(GridRangeInfo.Row(rowIndex), false);
        }

        private int GetChannelIndexForComponent(IEditorComponent component)
        {
            // Matches by reference; returns the first match, or -1 if none.
            for (int i = 0; i < m_ChannelEditors.Count; ++i)
            {
                if (component == m_ChannelEditors[i].Component)
                {
                    return i;
                }
            }

            return -1;
        }

        private int AcquisitionOnColumn
        {
            get
            {
                return m_AcquisitionOnColumn;
            }
        }

        private int AcquisitionOffColumn
        {
            get
            {
                return m_AcquisitionOffColumn;
            }
        }

        /// <summary>
        /// Property index i lives in column i + 2; the inverse below subtracts 2.
        /// </summary>
        private int ColumnIndexFromPropertyIndex(int propertyIndex)
        {
            return PropertyBegin + propertyIndex;
        }

        private int PropertyIndexFromColumnIndex(int columnIndex)
        {
            return columnIndex - PropertyBegin;
        }

        private int PropertyIndexFromPropertyName(string propertyName)
        {
            for (int i = 0; i < m_PropertyInfos.Count; ++i)
            {
                // Case-sensitive comparison; the first matching info wins, and -1 means the grid
                // has no such column.
                if (m_PropertyInfos[i].PropertyName.Equals(propertyName, StringComparison.InvariantCulture))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Row 0 is the header, so row r belongs to channel r - 1, and the reverse adds one.
        /// </summary>
        private int ChannelIndexFromRowIndex(int rowIndex)
        {
            return rowIndex - 1;
        }

        private int RowIndexFormChannelIndex(int channelIndex)
        {
            return channelIndex + 1;
        }

        private IChannelEditor GetChannel(int rowIndex)
        {
            // Row 0 and rows beyond the editors give null instead of throwing.
            int channelIndex = rowIndex - 1;
            if (channelIndex < 0 || channelIndex >= m_ChannelEditors.Count)
            {
                return null;
            }
            return m_ChannelEditors[channelIndex];
        }

        /// <summary>
        /// Fills one channel row: the activation cell, the two acquisition cells bound to the
        /// editor's on and off editors, and one cell per property column.
        /// </summary>
        private void FillRow(IVirtualItem[] row, double time, IChannelEditor channelEditor)
        {
            // do activation
            row[ChannelColumn] = new ChannelActivationItem(channelEditor);

            // do acqon/acqoff
            row[AcquisitionOnColumn] = new AcquisitionItem(channelEditor, channelEditor.AcquisitionOnEditor);
            row[AcquisitionOffColumn] = new AcquisitionItem(channelEditor, channelEditor.AcquisitionOffEditor);

            // parameter items
            for (var i = 0; i < m_PropertyInfos.Count; i++)
            {
                int colIndex = ColumnIndexFromPropertyIndex(i);

                // The property is looked up by name among the channel symbol's children; a
                // missing, non-IProperty or read-only one becomes an EmptyItem, which GetValue and
                // GetSymbolValue report as null. In wizard mode the created items apply defaults
                // when their channel becomes active.
                var prop = channelEditor.ChannelDescription.Symbol.Children[m_PropertyInfos[i].PropertyName] as IProperty;
                if (prop != null && prop.Writeable)
                {
                    row[colIndex] = CreatePropertyStepItem(channelEditor, DataManager, time, prop, DataManager.IsWizardMode);
                }
                else
                {
                    row[colIndex] = new EmptyItem();
                }
            }
        }

        private void UpdateColumnVisibility(string propertyName, bool isVisible)
        {
            // Every info with this name is hidden or shown; unknown names change nothing.
            for (int i = 0; i < m_PropertyInfos.Count; ++i)
            {
                if (m_PropertyInfos[i].PropertyName == propertyName)
                {
                    int columnIndex = ColumnIndexFromPropertyIndex(i);
                    HideCols.SetRange(columnIndex, columnIndex, !isVisible);
                }
            }
        }

        private void UpdateColumnVisibility()
        {
            // Unhides all columns first, so property columns hidden through
            // SetPropertyColumnVisible become visible again whenever this runs.
            HideCols.SetRange(0, ColCount - 1, false);
            if (m_AcquisitionTimesVisible)
            {
                HideCols.SetRange(AcquisitionOnColumn, AcquisitionOffColumn, false);
            }
            else
            {
                HideCols.SetRange(AcquisitionOnColumn, AcquisitionOffColumn, true);
            }
        }

        private void UpdateRowVisibility(IChannelDescription channelDescription, bool isVisible)
        {
            // Hides or shows every row whose channel is the same instance; the row is channel
            // index plus one.
            for (int i = 0; i < m_Channels.Count; ++i)
            {
                var c = m_Channels[i];
                if (c == channelDescription)
                {
                    int row = i + 1;
                    Rows.Hidden[row] = !isVisible;
                }
            }
        }

        private void UpdateAcqOnColStyle()
        {
            // When enabled, the on column borrows the off column's back color so both match; when
            // disabled, it takes the system Control color and refuses editing.
            var gsi = ColStyles[m_AcquisitionOnColumn];
            if (m_AcqOnEnabled)
            {
                gsi.Enabled = true;
                gsi.BackColor = ColStyles[m_AcquisitionOffColumn].BackColor;
            }
            else
            {
                gsi.Enabled = false;
                gsi.BackColor = System.Drawing.Color.FromKnownColor(KnownColor.Control);
            }
        }

        private ChannelPropertyItem CreatePropertyStepItem(IChannelEditor editor, GridDataManager dataManager, double time, IProperty property, bool applyDefaultValueOnChannelActivated)
        {
            // Hooks each item's default-value request to OnProvideDefaultValue, which forwards it
            // to RequestPropertyDefaultValue.
            return new ChannelPropertyItem(editor, dataManager, time, property, applyDefaultValueOnChannelActivated)
            {
                ProvideDefaultValueAction = OnProvideDefaultValue
            };
        }

        private void OnProvideDefaultValue(RequestPropertyDefaultValueArgsCore args)
        {
            // Without subscribers nothing is looked up.
            var ev = RequestPropertyDefaultValue;
            if (ev == null)
            {
                return;
            }

            // The row is found by comparing each row's cell in the property's column to the
            // requesting item by reference. args.RowIndex receives the grid row, so the channel
            // index is that value minus one, and it stays unchanged if no row matches.
            int propertyIndex = PropertyIndexFromPropertyName(args.Property.Name);
            int colIndex = ColumnIndexFromPropertyIndex(propertyIndex);
            // search the row of the psi and put it in the args object
            for (int r = 1; r <= this.RowCount; ++r)
            {
                var psi = GridTable[r][colIndex] as ChannelPropertyItem;
                if (psi == args.Item)
                {
                    args.RowIndex = r;
                    break;
                }
            }
            ev(this, args);
        }

        protected override void OnCellMouseUp(GridCellMouseEventArgs e)
        {
            base.OnCellMouseUp(e);

            // Right-click shows the shared menu only when the cell's item fills it and reports
            // success.
            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                var item = GetVirtualItem(e.RowIndex, e.ColIndex);
                var context = item as IContextMenuItem;
                if (context != null && context.SetContextMenu(this, m_ContextMenu))
                {
                    m_ContextMenu.Show(this, e.MouseEventArgs.Location);
                }
            }
        }

        protected override void OnCurrentCellStartEditing(CancelEventArgs e)
        {
            // Read before the base call runs, then passed to AcquisitionItem.StartEditing.
            bool isEditedViaF2Key = F2KeyPressed;
            base.OnCurrentCellStartEditing(e);
            
            // Needs an editing control; the shared menu is attached when the item fills it, and
            // otherwise cleared so a menu filled for an earlier cell doesn't appear.
            if (this.CurrentCell.Renderer != null && this.CurrentCell.Renderer.Control != null)
            {
                var acq = GetVirtualItem(this.CurrentCell.RowIndex, this.CurrentCell.ColIndex) as AcquisitionItem;
                if (acq != null)
                {
                    acq.StartEditing(this.CurrentCell, isEditedViaF2Key);
                }

                var context = GetVirtualItem(this.CurrentCell.RowIndex, this.CurrentCell.ColIndex) as IContextMenuItem;
                if (context != null && context.SetContextMenu(this, m_ContextMenu))
                {
                    this.CurrentCell.Renderer.Control.ContextMenu = m_ContextMenu;
                }
                else
                {
                    this.CurrentCell.Renderer.Control.ContextMenu = null;
                }
            }
        }
    }
}
