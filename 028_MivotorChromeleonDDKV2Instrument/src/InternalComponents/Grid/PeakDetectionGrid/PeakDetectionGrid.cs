/*
 * Builds and maintains a spreadsheet-style editor with one row per peak-detection property and one
 * column per detection channel. Init stores the fraction-collection logic, the row descriptions
 * and the channel symbols that CreateGridTable and ColumnCount later use to lay out the table.
 * Each cell's item depends on the property and on whether its channel has a name. When a cell
 * value is saved, OnCellValueChanged handles three cases. Renaming a channel fills or clears that
 * channel's column and refills the grid. Editing one offset row refreshes the computed value in
 * the paired offset row. Afterwards PeakDetectionPropertyChanged is raised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Syncfusion.Windows.Forms.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using IProperty = Mivotor.Chromeleon.DDK.V2.Symbols.Client.IProperty;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid.PeakDetectionGrid
{
    /// <summary>
    /// Carries the grid position of a cell together with the detection-channel index and the
    /// property name of its row, so that listeners need not map grid coordinates themselves.
    /// </summary>
    public class PeakDetectionGridCellEventArgs : EventArgs
    {
        public PeakDetectionGridCellEventArgs(int columnIndex, int rowIndex, int detectionChannelIndex, string propertyName)
        {
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
            DetectionChannelIndex = detectionChannelIndex;
            PropertyName = propertyName;
        }

        public int ColumnIndex { get; private set; }
        public int RowIndex { get; private set; }
        public int DetectionChannelIndex { get; private set; }
        public string PropertyName { get; private set; }
    }

    public class PeakDetectionGrid : GridBase
    {
        /// <summary>
        /// Column 0 is an empty header column and column 1 holds the property names, so detection
        /// channels start at column 2.
        /// </summary>
        private const int PropertyNameColumn = 1;
        private const int DetectionChannelColumnOffset = 2;
        /// <summary>
        /// Read by CreatePropertyStepItem and SetDetectionChannelDefaultValues to decide which of
        /// the two offset properties is computed rather than stored; refreshed from Logic in
        /// OnPageEnter.
        /// </summary>
        private OffsetMode m_OffsetMode;
        private bool m_ShowAdvancedSettings;

        public static readonly Color PropertyDescriptionBackColor = Color.FromArgb(60, Color.LightSkyBlue);
        public static readonly Color GroupDescriptionBackColor = Color.FromArgb(100, Color.LightSkyBlue);

        public event EventHandler<PeakDetectionGridCellEventArgs> PeakDetectionPropertyChanged;
        public event EventHandler<PeakDetectionGridCellEventArgs> CellSelectionChanged;

        public OffsetMode OffsetMode
        {
            get
            {
                return m_OffsetMode;
            }
            set
            {
                m_OffsetMode = value;
            }
        }

        public bool ShowAdvancedSettings
        {
            get
            {
                return m_ShowAdvancedSettings;
            }
            set
            {
                // Only a real change re-applies row visibility and re-fits the column widths,
                // because hiding or revealing rows can change the widest text in a column.
                if (m_ShowAdvancedSettings != value)
                {
                    m_ShowAdvancedSettings = value;
                    ShowHideRows(m_ShowAdvancedSettings);
                    ColWidths.ResizeToFit(GridRangeInfo.Table(), GridResizeToFitOptions.IncludeHeaders);
                }
            }
        }

        public IFractionCollectionLogic Logic
        {
            get
            {
                return m_Logic;
            }
        }

        #region private fields

        private IList<ISymbol> m_DetectionChannelSymbols = new List<ISymbol>();
        /// <summary>
        /// Row i+1 of the grid shows description i, because grid row 0 is the channel header row.
        /// </summary>
        private IList<PeakDetectionGridRowInfo> m_RowDescriptions = new List<PeakDetectionGridRowInfo>();
        private IFractionCollectionLogic m_Logic;

        #endregion private fields

        public PeakDetectionGrid()
        {
            // Makes the Enter key move down one row, to the same property of the same channel at
            // the next position.
            Model.Options.EnterKeyBehavior = GridDirectionType.Down;
        }

        /// <summary>
        /// All four references are required. The fields are assigned before
        /// InitGridAndAdjustHeader, because ColumnCount and CreateGridTable read them during table
        /// setup.
        /// </summary>
        public void Init(IEditorComponent parentComponent, ISymbol deviceSymbol, IFractionCollectionLogic logic, IList<PeakDetectionGridRowInfo> rowDescriptions, bool advanced)
        {
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }

            if (deviceSymbol == null)
            {
                throw new ArgumentNullException("deviceSymbol");
            }

            if (logic == null)
            {
                throw new ArgumentNullException("logic");
            }

            if (rowDescriptions == null)
            {
                throw new ArgumentNullException("rowDescriptions");
            }

            m_Logic = logic;
            m_RowDescriptions = rowDescriptions;
            m_ShowAdvancedSettings = advanced;
            // The number of channel symbols returned here fixes the number of channel columns:
            // ColumnCount is this count plus 2.
            m_DetectionChannelSymbols = Logic.GetDetectionChannelSymbols();

            InitGridAndAdjustHeader(parentComponent, deviceSymbol);
        }

        private void InitGridAndAdjustHeader(IEditorComponent parentComponent, ISymbol symbol)
        {
            AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.Shift | GridSelectionFlags.Keyboard | GridSelectionFlags.AlphaBlend;
            ShowRowHeaders = false;

            // Calls the base Init overload, not this class's five-argument Init. Column widths and
            // the header-row height are fitted only after it returns.
            Init(parentComponent, symbol);
            ColWidths.ResizeToFit(GridRangeInfo.Table(), GridResizeToFitOptions.IncludeHeaders);
            RowHeights.ResizeToFit(GridRangeInfo.Row(0), GridResizeToFitOptions.IncludeHeaders);
        }

        private void ShowHideRows(bool showAdvancedSettings)
        {
            bool hideAdvancedSettings = !showAdvancedSettings;
            // Starts at grid row 1, skipping the header row, so each description maps to the row
            // CreateGridTable built for it. A row is hidden only when it is marked Advanced and
            // advanced settings are off.
            int index = 1;
            foreach (PeakDetectionGridRowInfo rinfo in m_RowDescriptions)
            {
                HideRows[index] = rinfo.Advanced && hideAdvancedSettings;
                ++index;
            }
        }

        protected override int ColumnCount
        {
            get
            {
                return m_DetectionChannelSymbols.Count + DetectionChannelColumnOffset;
            }
        }

        /// <summary>
        /// Adds the header row first, then one row per description in list order. ShowHideRows
        /// depends on that order.
        /// </summary>
        protected override void CreateGridTable()
        {
            IVirtualItem[] headers = AddNewRow();
            int gridColIndex = 0;
            headers[gridColIndex++] = new HeaderItem(string.Empty);
            headers[gridColIndex++] = new HeaderItem(Resources.DetectionProperty);

            // With more than four channels the shorter header format is used. For example, five
            // channels produce five short headers numbered 1 to 5.
            bool largeChannelCount = m_DetectionChannelSymbols.Count > 4;
            for (int virtualColIndex = 0; virtualColIndex < m_DetectionChannelSymbols.Count; virtualColIndex++)
            {
                string channelName = largeChannelCount ? string.Format(CultureInfo.CurrentCulture, Resources.DetectionChannelFormatterShort, virtualColIndex + 1)
                                                        : string.Format(CultureInfo.CurrentCulture, Resources.DetectionChannelFormatter, virtualColIndex + 1);

                headers[gridColIndex] = new HeaderItem(channelName);
                PropertyStepItemAdv.SetColumnStyle(ColStyles[gridColIndex++]);
            }
            // Channel names are read once per table build. A channel with an empty name gets
            // disabled cells in every property row except the Name row.
            string[] channelNames = GetDetectionChannelNames();

            foreach (PeakDetectionGridRowInfo description in m_RowDescriptions)
            {
                IVirtualItem[] rowItems = AddNewRow();
                gridColIndex = 0;
                int detectorIndex = 0;
                rowItems[gridColIndex++] = new HeaderItem(string.Empty);
                // A description with an empty PropertyName is a group heading: it is not indented,
                // is drawn bold on the darker group colour, and its channel cells are blank
                // non-editable headers. Property rows are indented by 10.
                int indention = string.IsNullOrEmpty(description.PropertyName) ? 0 : 10;
                Color backColor = (string.IsNullOrEmpty(description.PropertyName)) ? GroupDescriptionBackColor : PropertyDescriptionBackColor;
                bool boldFont = string.IsNullOrEmpty(description.PropertyName);

                rowItems[gridColIndex++] = new RowHeaderItem(description.DisplayName, backColor, indention, boldFont);

                foreach (ISymbol channel in m_DetectionChannelSymbols)
                {
                    if (!string.IsNullOrEmpty(description.PropertyName))
                    {
                        rowItems[gridColIndex] = CreatePropertyStepItem(channel, description.PropertyName, channelNames[detectorIndex]);
                    }
                    else
                    {
                        rowItems[gridColIndex] = new RowHeaderItem(string.Empty, backColor, indention);
                    }
                    gridColIndex++;
                    detectorIndex++;
                }
            }

            ShowHideRows(ShowAdvancedSettings);
        }

        /// <summary>
        /// Returns null for an empty property name, and also when the channel has no child of that
        /// name that is an IProperty.
        /// </summary>
        private IVirtualItem CreatePropertyStepItem(ISymbol detChannelSymbol, string propertyName, string channelName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            IVirtualItem propItem = null;
            var detChannelProperty = detChannelSymbol.Child(propertyName) as IProperty;
            if (detChannelProperty != null)
            {
                // The Name row stays editable even for an unnamed channel, so that naming the
                // channel can enable the rest of its column.
                if (propertyName == "Name")
                {
                    propItem = new ChannelPropertyStepItem(DataManager, Logic, double.NegativeInfinity, detChannelProperty);
                }
                else if (string.IsNullOrEmpty(channelName))
                {
                    propItem = new DisabledItem(string.Empty);
                }
                else
                {
                    switch (propertyName)
                    {
                        case "OffsetTime":
                            // The offset matching the current OffsetMode gets no computed value
                            // (null). The other offset is calculated by Logic and passed as the
                            // item's last constructor argument. For example, in Time mode
                            // OffsetTime gets null and OffsetVolume gets
                            // Logic.CalculateOffsetVolume.
                            double? offsetTime = (OffsetMode == OffsetMode.Time) ? null : Logic.CalculateOffsetTime(detChannelSymbol);
                            propItem = new PropertyStepItemAdv(DataManager, double.NegativeInfinity, detChannelProperty, true, offsetTime);
                            break;

                        case "OffsetVolume":
                            double? offsetVolume = (OffsetMode == OffsetMode.Volume) ? null : Logic.CalculateOffsetVolume(detChannelSymbol);
                            propItem = new PropertyStepItemAdv(DataManager, double.NegativeInfinity, detChannelProperty, true, offsetVolume);
                            break;

                        default:
                            propItem = new PropertyStepItemAdv(DataManager, double.NegativeInfinity, detChannelProperty, true, null);
                            break;
                    }
                }
            }

            return propItem;
        }

        protected override GridRangeInfo GetFirstEditableCell()
        {
            // Fewer than two rows means only the header row exists, so there is no editable cell.
            // Otherwise the first property row of the first channel is returned.
            if (RowCount < 2)
            {
                return GridRangeInfo.Empty;
            }
            return GridRangeInfo.Cell(1, DetectionChannelColumnOffset);
        }

        protected override void OnCellValueChanged(IVirtualItem item, GridSaveCellInfoEventArgs e)
        {
            base.OnCellValueChanged(item, e);

            // Only channel columns are handled. For example, with three channels ColumnCount is 5,
            // so columns 2 to 4 map to channel indices 0 to 2, and columns 0, 1 and 5 and above
            // return before the event is raised.
            if (e.ColIndex < DetectionChannelColumnOffset || e.ColIndex >= ColumnCount)
            {
                return;
            }
            int detChannelIndex = e.ColIndex - DetectionChannelColumnOffset;
            ISymbol detChannel = m_DetectionChannelSymbols[detChannelIndex];
            // Grid row 0 is the header row, so grid row r maps to description r-1. Outside that
            // range propName stays empty and none of the switch cases apply.
            int rDescriptionIndex = e.RowIndex - 1;
            var propName = string.Empty;
            if ((rDescriptionIndex >= 0) && (rDescriptionIndex < m_RowDescriptions.Count))
            {
                propName = m_RowDescriptions[rDescriptionIndex].PropertyName;
            }

            switch (propName)
            {
                // if we deactivate some of detection channels and activate them in future timestep later
                // we have to recreate PropertyStepItems to be editable and show the time markers
                case "Name":
                    string newChannelName = Logic.ChannelName(detChannel);
                    // Compares the channel's new name with the item currently held at grid row 5
                    // of this column. The column is refilled only when a name appears while that
                    // item is still a DisabledItem. It is cleared only when the name disappears
                    // while that item is still a PropertyStepItemAdv.
                    IVirtualItem virtualItem = GetVirtualItem(5, e.ColIndex);
                    if (!string.IsNullOrEmpty(newChannelName) && virtualItem is DisabledItem)
                    {
                        FillColumnWithDefaultValues(e.ColIndex);
                        FillGrid();
                    }
                    else if (string.IsNullOrEmpty(newChannelName) && virtualItem is PropertyStepItemAdv)
                    {
                        RemoveColumnValues(e.ColIndex);
                        FillGrid();
                    }
                    break;

                case "OffsetTime":
                    // Assumes the OffsetVolume row directly follows the OffsetTime row. The volume
                    // cell's displayed value is recalculated only when it has no stored
                    // PropertyStep of its own. The cast with its null check makes this a no-op for
                    // any other layout.
                    var rowOffsVolume = GetVirtualItem(e.RowIndex + 1, e.ColIndex) as PropertyStepItemAdv;
                    if (rowOffsVolume != null && rowOffsVolume.PropertyStep == null)
                    {
                        rowOffsVolume.UpdateNumericFakeValue(Logic.CalculateOffsetVolume(detChannel));
                    }
                    break;

                case "OffsetVolume":
                    // The mirror of the OffsetTime case: the row above is taken as the OffsetTime
                    // row, and its computed time is refreshed when it has no stored step.
                    var rowOffsTime = GetVirtualItem(e.RowIndex - 1, e.ColIndex) as PropertyStepItemAdv;
                    if (rowOffsTime != null && rowOffsTime.PropertyStep == null)
                    {
                        rowOffsTime.UpdateNumericFakeValue(Logic.CalculateOffsetTime(detChannel));
                    }
                    break;
            }
            if (PeakDetectionPropertyChanged != null)
            {
                PeakDetectionPropertyChanged(this, new PeakDetectionGridCellEventArgs(e.ColIndex, e.RowIndex, detChannelIndex, propName));
            }
        }

        private string[] GetDetectionChannelNames()
        {
            // The names are returned in the same order as m_DetectionChannelSymbols, so index i
            // belongs to the channel in column i+2.
            string[] channelNames = new string[m_DetectionChannelSymbols.Count];
            int index = 0;
            foreach (ISymbol channel in m_DetectionChannelSymbols)
            {
                channelNames[index] = Logic.ChannelName(channel);
                index++;
            }

            return channelNames;
        }

        protected override void OnQueryCoveredRange(GridQueryCoveredRangeEventArgs e)
        {
            base.OnQueryCoveredRange(e);

            // http://helpcenter.syncfusion.com/display/DNWFH/How+to+merge+part+of+a+column+in+a+grid
            if ((e.ColIndex > 0) && (e.ColIndex < ColCount))
            {
                // A row whose property-name cell is a RowHeaderItem with zero indention is a group
                // heading. Its cells from column 1 to ColCount are merged into one covered range
                // so the heading spans the channel columns.
                RowHeaderItem rowHeaderItem = GetVirtualItem(e.RowIndex, PropertyNameColumn) as RowHeaderItem;
                if ((rowHeaderItem != null) && (rowHeaderItem.Indention == 0))
                {
                    e.Range = GridRangeInfo.Cells(e.RowIndex, PropertyNameColumn, e.RowIndex, ColCount);
                    e.Handled = true;
                }
            }
        }

        protected override void OnCurrentCellActivated(EventArgs e)
        {
            base.OnCurrentCellActivated(e);

            // Not range-checked. For columns 0 and 1 the index passed in the event is -2 or -1,
            // and for the header row the property name is empty.
            int detChannelIndex = CurrentCell.ColIndex - DetectionChannelColumnOffset;
            int rDescriptionIndex = CurrentCell.RowIndex - 1;
            string propName = string.Empty;
            if ((rDescriptionIndex >= 0) && (rDescriptionIndex < m_RowDescriptions.Count))
            {
                propName = m_RowDescriptions[rDescriptionIndex].PropertyName;
            }

            if (CellSelectionChanged != null)
            {
                CellSelectionChanged(this, new PeakDetectionGridCellEventArgs(CurrentCell.ColIndex, CurrentCell.RowIndex, detChannelIndex, propName));
            }
        }

        protected override void OnQueryRowHeight(GridRowColSizeEventArgs e)
        {
            base.OnQueryRowHeight(e);

            // Every row except the header row (index 0) gets a fixed height of 20. The header row
            // keeps the height fitted in InitGridAndAdjustHeader.
            if (e.Index > 0)
            {
                e.Size = 20;
                e.Handled = true;
            }
        }

        protected override void OnPageEnter()
        {
            // The offset mode is re-evaluated from Logic first, before the base handler runs.
            OffsetMode = Logic.EvaluateOffsetMode();
            base.OnPageEnter();
        }

        #region Filling the grid with default values

        private void FillColumnWithDefaultValues(int columnIndex)
        {
            int detChannelIndex = columnIndex - DetectionChannelColumnOffset;
            SetDetectionChannelDefaultValues(detChannelIndex);
        }

        /// <summary>
        /// An out-of-range index is ignored. For each property row, the step at the start of the
        /// method (negative infinity) is found, or created and attached if missing. An empty Name
        /// value gets channelName when one is supplied. The offset step not matching OffsetMode is
        /// removed. Any other empty value receives the row's DefaultValue, if it has one.
        /// </summary>
        public void SetDetectionChannelDefaultValues(int detectionChannelIndex, string channelName = "")
        {
            if (detectionChannelIndex < 0 || detectionChannelIndex >= m_DetectionChannelSymbols.Count)
            {
                return;
            }
            ISymbol detCh = m_DetectionChannelSymbols[detectionChannelIndex];
            double stepTime = double.NegativeInfinity;
            List<ISymbolStep> steps2Flush = new List<ISymbolStep>();

            foreach (PeakDetectionGridRowInfo description in m_RowDescriptions)
            {
                if (!string.IsNullOrEmpty(description.PropertyName))
                {
                    ISymbol child = detCh.Child(description.PropertyName);
                    ISymbolStep lastSymbolStep = DataManager.FindLastSymbolStep(stepTime, child, steps2Flush);
                    if (lastSymbolStep == null)
                    {
                        lastSymbolStep = DataManager.CreateSymbolStep(child);
                        DataManager.AttachSymbolStep(stepTime, lastSymbolStep);
                    }

                    IPropertyStep valuedProperty = lastSymbolStep as IPropertyStep;
                    if (description.PropertyName == "Name" && valuedProperty != null
                        && string.IsNullOrEmpty(valuedProperty.SymbolValue.BindingValue) && !string.IsNullOrEmpty(channelName))
                    {
                        valuedProperty.SymbolValue.BindingValue = channelName;
                    }
                    if (description.PropertyName == "OffsetTime" && OffsetMode == OffsetMode.Volume)
                    {
                        valuedProperty.Remove();
                    }
                    else if (description.PropertyName == "OffsetVolume" && OffsetMode == OffsetMode.Time)
                    {
                        valuedProperty.Remove();
                    }
                    else if (valuedProperty != null && string.IsNullOrEmpty(valuedProperty.SymbolValue.BindingValue) && !string.IsNullOrEmpty(description.DefaultValue))
                    {
                        valuedProperty.SymbolValue.BindingValue = description.DefaultValue;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the start-of-method step of every property of the channel in this column. Steps
        /// that FindLastSymbolStep reported into steps2Flush are removed through GridDataManager,
        /// and the list is cleared so it is empty before the next property is looked up.
        /// </summary>
        private void RemoveColumnValues(int columnIndex)
        {
            int detChannelIndex = columnIndex - DetectionChannelColumnOffset;
            ISymbol detCh = m_DetectionChannelSymbols[detChannelIndex];
            double stepTime = double.NegativeInfinity;
            List<ISymbolStep> steps2Flush = new List<ISymbolStep>();

            foreach (PeakDetectionGridRowInfo description in m_RowDescriptions)
            {
                if (!string.IsNullOrEmpty(description.PropertyName))
                {
                    ISymbol child = detCh.Child(description.PropertyName);
                    ISymbolStep lastSymbolStep = DataManager.FindLastSymbolStep(stepTime, child, steps2Flush);
                    if (lastSymbolStep != null)
                    {
                        lastSymbolStep.Remove();
                        if (steps2Flush.Any())
                        {
                            GridDataManager.RemoveSymbolSteps(steps2Flush);
                            steps2Flush.Clear();
                        }
                    }
                }
            }
        }

        #endregion Filling the grid with default values
    }
}
