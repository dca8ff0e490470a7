/*
 * Puts a RunTimeRangeGrid next to append, insert and remove buttons and keeps the buttons' enabled
 * state in line with the grid. Initialize must run before use: it initializes the grid, sets the
 * buttons and subscribes to the grid's selection, error and change events. Each button click calls
 * the matching grid method and then recomputes the buttons, as do the selection and error events.
 * Grid PropertyChanged is raised again with this control as sender, and the list and display
 * properties are passed through to the grid.
 */
using System.ComponentModel;
using System;
using Syncfusion.Windows.Forms;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Grid
{
    public class RunTimeRangeGridControl : UserControl
    {
        #region Designer Fields

        private System.ComponentModel.IContainer components;
        private RunTimeRangeGrid timeRangeGrid;
        private System.Windows.Forms.Button buttonRemoveRow;
        private System.Windows.Forms.Button buttonInsertRow;
        private System.Windows.Forms.Button buttonAppendRow;

        #endregion // Designer Fields

        #region Public Events

        /// <summary>
        /// Occurs when a value changed.
        /// </summary>
        public event EventHandler<EventArgs> PropertyChanged;
        
        #endregion // Public Events

        #region Constructors

        public RunTimeRangeGridControl()
        {
            InitializeComponent();
        }

        #endregion // Constructors

        #region Public Methods

        public void Initialize(IEditorComponent parentComponent)
        {
            // Null ranges let the grid keep the list RunTimeRanges already holds, or its one-range
            // default.
            timeRangeGrid.Init(parentComponent, null);

            // Enable or disable buttons
            EnableDisableButtons();

            // Register to the necessary events
            timeRangeGrid.SelectionChanged += new Syncfusion.Windows.Forms.Grid.GridSelectionChangedEventHandler(TimeRangeGrid_SelectionChanged);
            timeRangeGrid.HasErrorChanged += TimeRangeGrid_HasErrorChanged;
            timeRangeGrid.ExtendedErrorOccurred += TimeRangeGrid_ExtendedErrorOccurred;
            timeRangeGrid.PropertyChanged += TimeRangeGrid_PropertyChanged;
        }

        #endregion //Public Methods

        #region Public Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<RunTimeRange> RunTimeRanges
        {
            get { return timeRangeGrid.RunTimeRanges; }
            // Assign, refill the rows, then update the buttons, since insert and remove depend on
            // the new rows and selection.
            set
            {
                timeRangeGrid.RunTimeRanges = value;
                timeRangeGrid.FillGrid();
                EnableDisableButtons();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Collections.Specialized.StringCollection StartTimeDropDownList
        {
            get { return timeRangeGrid.StartTimeDropDownList; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Collections.Specialized.StringCollection EndTimeDropDownList
        {
            get { return timeRangeGrid.EndTimeDropDownList; }
        }

        public string StartTimeCellTipText
        {
            get { return timeRangeGrid.StartTimeCellTipText; }
            set { timeRangeGrid.StartTimeCellTipText = value; }
        }

        public string EndTimeCellTipText
        {
            get { return timeRangeGrid.EndTimeCellTipText; }
            set { timeRangeGrid.EndTimeCellTipText = value; }
        }

        /// <summary>
        /// The grid reads this when its table is built, so set it before Initialize or before
        /// assigning RunTimeRanges.
        /// </summary>
        public bool ShowFlush
        {
            get { return timeRangeGrid.ShowFlush; }
            set { timeRangeGrid.ShowFlush = value; }
        }

        #endregion // Public Properties

        #region Private Methods

        private void EnableDisableButtons()
        {
            // Append and insert stay off while the grid has an error; remove depends only on the
            // selection and on there being more than one range.
            buttonAppendRow.Enabled = !timeRangeGrid.HasError;
            buttonInsertRow.Enabled = !timeRangeGrid.HasError && timeRangeGrid.CanInsertRowAtSelection;
            buttonRemoveRow.Enabled = timeRangeGrid.CanRemoveSelectedRow;
        }

        void TimeRangeGrid_SelectionChanged(object sender, EventArgs e)
        {
            EnableDisableButtons();
        }

        void TimeRangeGrid_HasErrorChanged(object sender, EventArgs e)
        {
            EnableDisableButtons();
        }

        private void TimeRangeGrid_ExtendedErrorOccurred(object sender, EventArgs e)
        {
            EnableDisableButtons();
        }

        void TimeRangeGrid_PropertyChanged(object sender, EventArgs e)
        {
            // Passes this control as sender, not the grid.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, EventArgs.Empty);
            }
        }
        #endregion // Private Methods

        #region Event Handler
        private void buttonAppendRow_Click(object sender, EventArgs e)
        {
            // Buttons are recomputed afterwards because the row count and selection may have
            // changed.
            timeRangeGrid.AddRow();
            EnableDisableButtons();
        }

        private void buttonInsertRow_Click(object sender, EventArgs e)
        {
            timeRangeGrid.InsertRowAtSelection();
            EnableDisableButtons();
        }

        private void buttonRemoveRow_Click(object sender, EventArgs e)
        {
            timeRangeGrid.RemoveSelectedRows();
            EnableDisableButtons();
        }
        #endregion // Event Handler

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Button layout and text come from the resource file; the grid gets row selection, header
        /// styles, a 35-pixel index column and a 25-pixel header row, though OnQueryColWidth in the
        /// grid supplies its own column widths.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RunTimeRangeGridControl));
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle2 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle3 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle4 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridRangeStyle gridRangeStyle1 = new Syncfusion.Windows.Forms.Grid.GridRangeStyle();
            Syncfusion.Windows.Forms.Grid.GridRangeStyle gridRangeStyle2 = new Syncfusion.Windows.Forms.Grid.GridRangeStyle();
            Syncfusion.Windows.Forms.Grid.GridRangeStyle gridRangeStyle3 = new Syncfusion.Windows.Forms.Grid.GridRangeStyle();
            Syncfusion.Windows.Forms.Grid.GridRangeStyle gridRangeStyle4 = new Syncfusion.Windows.Forms.Grid.GridRangeStyle();
            Syncfusion.Windows.Forms.Grid.GridRangeStyle gridRangeStyle5 = new Syncfusion.Windows.Forms.Grid.GridRangeStyle();
            Syncfusion.Windows.Forms.Grid.GridRangeStyle gridRangeStyle6 = new Syncfusion.Windows.Forms.Grid.GridRangeStyle();
            this.buttonRemoveRow = new System.Windows.Forms.Button();
            this.buttonInsertRow = new System.Windows.Forms.Button();
            this.buttonAppendRow = new System.Windows.Forms.Button();
            this.timeRangeGrid = new RunTimeRangeGrid();
            ((System.ComponentModel.ISupportInitialize)(this.timeRangeGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonRemoveRow
            // 
            resources.ApplyResources(this.buttonRemoveRow, "buttonRemoveRow");
            this.buttonRemoveRow.Name = "buttonRemoveRow";
            this.buttonRemoveRow.UseVisualStyleBackColor = true;
            this.buttonRemoveRow.Click += new System.EventHandler(this.buttonRemoveRow_Click);
            // 
            // buttonInsertRow
            // 
            resources.ApplyResources(this.buttonInsertRow, "buttonInsertRow");
            this.buttonInsertRow.Name = "buttonInsertRow";
            this.buttonInsertRow.UseVisualStyleBackColor = true;
            this.buttonInsertRow.Click += new System.EventHandler(this.buttonInsertRow_Click);
            // 
            // buttonAppendRow
            // 
            resources.ApplyResources(this.buttonAppendRow, "buttonAppendRow");
            this.buttonAppendRow.Name = "buttonAppendRow";
            this.buttonAppendRow.UseVisualStyleBackColor = true;
            this.buttonAppendRow.Click += new System.EventHandler(this.buttonAppendRow_Click);
            // 
            // timeRangeGrid
            // 
            this.timeRangeGrid.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.Row | Syncfusion.Windows.Forms.Grid.GridSelectionFlags.AlphaBlend;
            resources.ApplyResources(this.timeRangeGrid, "timeRangeGrid");
            gridBaseStyle1.Name = "Header";
            gridBaseStyle1.StyleInfo.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
            gridBaseStyle1.StyleInfo.Borders.Left = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
            gridBaseStyle1.StyleInfo.Borders.Right = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
            gridBaseStyle1.StyleInfo.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.None);
            gridBaseStyle1.StyleInfo.CellType = "Header";
            gridBaseStyle1.StyleInfo.Font.Bold = true;
            gridBaseStyle1.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Vertical, System.Drawing.Color.FromArgb(203, 199, 184), System.Drawing.Color.FromArgb(238, 234, 216));
            gridBaseStyle1.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Middle;
            gridBaseStyle2.Name = "Standard";
            gridBaseStyle2.StyleInfo.Font.Facename = "Tahoma";
            gridBaseStyle2.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Window);
            gridBaseStyle3.Name = "Row Header";
            gridBaseStyle3.StyleInfo.BaseStyle = "Header";
            gridBaseStyle3.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            gridBaseStyle3.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Horizontal, System.Drawing.Color.FromArgb(203, 199, 184), System.Drawing.Color.FromArgb(238, 234, 216));
            gridBaseStyle4.Name = "Column Header";
            gridBaseStyle4.StyleInfo.BaseStyle = "Header";
            gridBaseStyle4.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Center;
            this.timeRangeGrid.BaseStylesMap.AddRange(new Syncfusion.Windows.Forms.Grid.GridBaseStyle[] {
            gridBaseStyle1,
            gridBaseStyle2,
            gridBaseStyle3,
            gridBaseStyle4});
            this.timeRangeGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.timeRangeGrid.ColWidthEntries.AddRange(new Syncfusion.Windows.Forms.Grid.GridColWidth[] {
            new Syncfusion.Windows.Forms.Grid.GridColWidth(0, 35)});
            this.timeRangeGrid.EndTimeCellTipText = null;
            this.timeRangeGrid.Name = "timeRangeGrid";
            this.timeRangeGrid.NumberedColHeaders = false;
            gridRangeStyle1.Range = Syncfusion.Windows.Forms.Grid.GridRangeInfo.Table();
            gridRangeStyle1.StyleInfo.TextColor = System.Drawing.SystemColors.WindowText;
            gridRangeStyle2.Range = Syncfusion.Windows.Forms.Grid.GridRangeInfo.Table();
            gridRangeStyle2.StyleInfo.TextColor = System.Drawing.SystemColors.WindowText;
            gridRangeStyle3.Range = Syncfusion.Windows.Forms.Grid.GridRangeInfo.Table();
            gridRangeStyle3.StyleInfo.TextColor = System.Drawing.SystemColors.WindowText;
            gridRangeStyle4.Range = Syncfusion.Windows.Forms.Grid.GridRangeInfo.Table();
            gridRangeStyle4.StyleInfo.TextColor = System.Drawing.SystemColors.WindowText;
            gridRangeStyle5.Range = Syncfusion.Windows.Forms.Grid.GridRangeInfo.Table();
            gridRangeStyle5.StyleInfo.TextColor = System.Drawing.SystemColors.WindowText;
            gridRangeStyle6.Range = Syncfusion.Windows.Forms.Grid.GridRangeInfo.Table();
            gridRangeStyle6.StyleInfo.TextColor = System.Drawing.SystemColors.WindowText;
            this.timeRangeGrid.RangeStyles.AddRange(new Syncfusion.Windows.Forms.Grid.GridRangeStyle[] {
            gridRangeStyle1,
            gridRangeStyle2,
            gridRangeStyle3,
            gridRangeStyle4,
            gridRangeStyle5,
            gridRangeStyle6});
            this.timeRangeGrid.RowHeightEntries.AddRange(new Syncfusion.Windows.Forms.Grid.GridRowHeight[] {
            new Syncfusion.Windows.Forms.Grid.GridRowHeight(0, 25)});
            this.timeRangeGrid.SerializeCellsBehavior = Syncfusion.Windows.Forms.Grid.GridSerializeCellsBehavior.SerializeAsRangeStylesIntoCode;
            this.timeRangeGrid.SmartSizeBox = false;
            this.timeRangeGrid.StartTimeCellTipText = null;
            this.timeRangeGrid.ThemesEnabled = true;
            this.timeRangeGrid.UseRightToLeftCompatibleTextBox = true;
            // 
            // RunTimeRangeGridControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonRemoveRow);
            this.Controls.Add(this.buttonInsertRow);
            this.Controls.Add(this.buttonAppendRow);
            this.Controls.Add(this.timeRangeGrid);
            this.Name = "RunTimeRangeGridControl";
            ((System.ComponentModel.ISupportInitialize)(this.timeRangeGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion // Component Designer generated code
    }
}
