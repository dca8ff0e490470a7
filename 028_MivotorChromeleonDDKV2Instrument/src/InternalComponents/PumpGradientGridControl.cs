using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    /// <summary>
    /// Wraps a PumpGrid that exists only after one of the Init methods. Settings made before Init
    /// are kept in fields and copied into the grid when it is built. Settings made later are
    /// forwarded immediately.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability","CA1506:AvoidExcessiveClassCoupling"),
    SuppressMessage("GlobalSuppressions.Microsoft.Maintainability","CA1502:AvoidExcessiveComplexity",Scope="type",Target="PumpGrid")]
    public class PumpGradientGridControl : System.Windows.Forms.UserControl
    {

        private PumpGrid m_Grid;

        /// <summary>
        /// Indicates whether UI control for control over gradient was created or not
        /// </summary>
        private bool m_CreateDefaultGradient;
        /// <summary>
        /// Set once the grid exists. The setters use it to decide whether to forward to the grid.
        /// </summary>
        private bool m_IsGridInitialized;
        private System.ComponentModel.IContainer components;
        private bool m_DefaultGradientHasEquilibrationStep = true;
        private bool m_AllowEmptyGradientCells = true;

        public PumpGradientGridControl() : base()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignModeHelper.IsDesignMode(this))
            {
                DesignModeHelper.ShowDesignModeHintForGrids(this, InstrumentMethodEditor.InternalComponents.Properties.Resources.PumpGradientGrid);
            }
        }

        /// <summary>
        /// Indicates whether control for control over gradient was created or not.
        /// If set to false before calling <see cref="Init(Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.IEditorComponent,Mivotor.Chromeleon.DDK.V2.Symbols.Client.ISymbol)"/>
        /// and making pump wait.
        /// </summary>
        public bool CreateDefaultGradient
        {
            get
            {
                return m_CreateDefaultGradient;
            }
            set
            {
                m_CreateDefaultGradient = value;
                // Before Init only the field changes. The value reaches the grid in
                // InitGridControl.
                if (m_IsGridInitialized == true)
                {
                    SetCreateDefaultGradient(value);
                }
            }
        }

        ///<summary>
        /// <para>
        /// Dependent from Device type, e.g. GcPump needs a real default sloped gradient for starting system properly,
        /// instead of a first constant gradient.
        /// </para>
        /// <para>
        /// This property only has an effect if <see cref="CreateDefaultGradient"/>
        /// is not set <b>and</b> GradientCount delivers 0.
        /// </para>
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DefaultGradientHasEquilibrationStep
        {
            get
            {
                return m_DefaultGradientHasEquilibrationStep;
            }
            set
            {
                m_DefaultGradientHasEquilibrationStep = value;
                if (m_IsGridInitialized == true)
                {
                    SetDefaultGradientHasEquilibrationStep(value);
                }
            }
        }

        /// <summary>
        /// Initializes pump gradient control.
        /// <values>
        /// Inits a new grid with the columns defined by the collection and doesn't fill it with pump data.
        /// gradient settings are fetched.
        /// </values>
        /// </summary>

        public void Init(IEditorComponent parentComponent, ISymbol pumpDevice, System.Collections.Generic.IList<PumpGridColumnInfo> columns)
        {
            // Each call builds and adds a new grid control, so Init is meant to be called once.
            InitGridControl();
            // The column infos are converted with PumpGridColumnInfo.GetWrappedInfos before the
            // grid sees them.
            this.Grid.Init(parentComponent, pumpDevice, PumpGridColumnInfo.GetWrappedInfos(columns));
            // Events are attached only after the grid is initialized with data.
            AttachGrid();
        }

        public void Init(IEditorComponent parentComponent, IPumpDescription pumpDescription)
        {
            InitGridControl();
            this.Grid.Init(parentComponent, pumpDescription);
            AttachGrid();
        }

        /// <summary>
        /// Indicates whether new rows can be inserted via grid.
        /// </summary>
        /// <value>
        /// Allow insertion, if all grid cells contain valid data.
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CanInsertRow
        {
            get
            {
                // Like every member that goes through Grid, this throws InvalidOperationException
                // before Init.
                return this.Grid.CanInsertRow;
            }
        }

        /// <summary>
        /// Indicates whether rows can be deleted via grid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CanDeleteRows
        {
            get
            {
                return this.Grid.CanDeleteRows;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowEmptyGradientCells
        {
            get
            {
                // The getter reads the grid, so it throws before Init even though the setter works
                // earlier.
                return this.Grid.AllowEmptyGradientCells;
            }
            set
            {
                m_AllowEmptyGradientCells = value;
                if (m_IsGridInitialized == true)
                {
                    SetAllowEmptyGradientCells(value);
                }
            }
        }

        public void UpdateGrid()
        {
            // Refills the grid rows from the current pump data.
            this.Grid.FillGrid();
        }


        /// <summary>
        /// Occurs when rows are needed to check if they can be deleted via grid.
        /// </summary>
        public event EventHandler<EventArgs> CanDeleteRowsChanged;

        /// <summary>
        /// Occurs when rows can be inserted via grid.
        /// </summary>
        public event EventHandler<EventArgs> CanInsertRowChanged;

        /// <summary>
        /// Delete rows via grid.
        /// </summary>
        public void DeleteRows()
        {
            this.Grid.DeleteRows();
        }

        /// <summary>
        /// Insert rows via grid.
        /// </summary>
        public void InsertRow()
        {
            this.Grid.InsertRow();
        }

        [Obsolete("Don't access formatted text. This method will be removed.")]
        public string GetCellText(int rowIndex, int colIndex)
        {
            // Indices are passed straight to the grid indexer without range checks.
            return this.Grid[rowIndex, colIndex].FormattedText;
        }

        [Obsolete("Don't access formatted text. This method will be removed.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int RowCount
        {
            get
            {
                return this.Grid.RowCount;
            }
        }

        #region Helper methods

        private void InitGridControl()
        {
            m_Grid = new PumpGrid();
            ((System.ComponentModel.ISupportInitialize)(this.m_Grid)).BeginInit();
            // Layout stays suspended until the grid is configured and added. BeginInit and EndInit
            // bracket the grid's property setup.
            this.SuspendLayout();

            this.m_Grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Grid.Text = "PumpGrid";
            this.m_Grid.ThemesEnabled = true;
            this.m_Grid.TabIndex = 0; //any container has a higher tabindex than the underlying grid, hm
            this.m_Grid.NumberedColHeaders = false;
            this.m_Grid.SelectCellsMouseButtonsMask = System.Windows.Forms.MouseButtons.Left;

            this.m_Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            // Copies the settings stored before Init into the new grid.
            this.m_Grid.CreateDefaultGradient = m_CreateDefaultGradient;
            this.m_Grid.DefaultGradientHasEquilibrationStep = m_DefaultGradientHasEquilibrationStep;
            this.m_Grid.AllowEmptyGradientCells = m_AllowEmptyGradientCells;
            this.Controls.Add(this.m_Grid);

            ((System.ComponentModel.ISupportInitialize)(this.m_Grid)).EndInit();
            this.ResumeLayout();
            // Set last, so from here on the setters forward changes to the grid.
            m_IsGridInitialized = true;
        }

        private void SetCreateDefaultGradient(bool condition)
        {
            this.m_Grid.CreateDefaultGradient = condition;
        }

        private void SetDefaultGradientHasEquilibrationStep(bool condition)
        {
            this.m_Grid.DefaultGradientHasEquilibrationStep = condition;
        }

        private void SetAllowEmptyGradientCells(bool condition)
        {
            this.m_Grid.AllowEmptyGradientCells = condition;
        }

        private PumpGrid Grid
        {
            get
            {
                // Guards every grid access, so misuse before Init fails with a clear message
                // instead of a NullReferenceException.
                if (m_Grid == null)
                    throw new System.InvalidOperationException("Grid control is not initialized yet. Call one of Init methods before accessing any grid function");
                return m_Grid;
            }
        }

        private void AttachGrid()
        {
            this.Grid.CanDeleteRowsChanged += new System.EventHandler<System.EventArgs>(this.Grid_CanDeleteRowsChanged);
            this.Grid.CanInsertRowChanged += new System.EventHandler<System.EventArgs>(this.Grid_CanInsertRowChanged);
        }

        private void DetachGrid()
        {
            if (m_Grid != null)
            {
                // New delegates for the same handler and target compare equal, so these lines
                // remove the handlers attached in AttachGrid.
                this.Grid.CanDeleteRowsChanged -= new System.EventHandler<System.EventArgs>(this.Grid_CanDeleteRowsChanged);
                this.Grid.CanInsertRowChanged -= new System.EventHandler<System.EventArgs>(this.Grid_CanInsertRowChanged);
            }
        }

        private void Grid_CanInsertRowChanged(object sender, System.EventArgs e)
		{
			// Re-raised with this control as sender, so subscribers see the wrapper rather than
			// the inner grid.
			if (CanInsertRowChanged != null)
            {
                CanInsertRowChanged(this, e);
            }
		}

		private void Grid_CanDeleteRowsChanged(object sender, System.EventArgs e)
		{
			if (CanDeleteRowsChanged != null)
            {
                CanDeleteRowsChanged(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Only an initialized grid has handlers to detach.
                if (m_IsGridInitialized == true)
                {
                    DetachGrid();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PumpGradientGridControl));
            this.SuspendLayout();
            // 
            // PumpGradientGridControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PumpGradientGridControl";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
