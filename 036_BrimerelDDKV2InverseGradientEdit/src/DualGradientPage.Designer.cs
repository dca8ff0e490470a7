namespace Brimerel.DDK.V2.InverseGradient.EditorPlugIn
{
    partial class DualGradientPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DualGradientPage));
            this.m_AnalyticalPlot = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.SelectableGradientPlot();
            this.m_InverseGradientPlot = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.SelectableGradientPlot();
            this.m_GradientGrids = new Syncfusion.Windows.Forms.Tools.TabControlAdv();
            this.m_AnalyticalGridTab = new Syncfusion.Windows.Forms.Tools.TabPageAdv();
            this.m_InverseGradientGridTab = new Syncfusion.Windows.Forms.Tools.TabPageAdv();
            this.m_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_AnalyticalGradientGrid = new DualGradientGrid();
            this.m_InverseGradientGrid = new DualGradientGrid();
            ((System.ComponentModel.ISupportInitialize)(this.m_GradientGrids)).BeginInit();
            this.m_GradientGrids.SuspendLayout();
            this.m_AnalyticalGridTab.SuspendLayout();
            this.m_InverseGradientGridTab.SuspendLayout();
            this.m_TableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_AnalyticalPlot
            // 
            resources.ApplyResources(this.m_AnalyticalPlot, "m_AnalyticalPlot");
            this.m_AnalyticalPlot.BackColor = System.Drawing.Color.Transparent;
            this.m_AnalyticalPlot.IsSelected = false;
            this.m_AnalyticalPlot.Name = "m_AnalyticalPlot";
            this.m_AnalyticalPlot.TabStop = false;
            // 
            // m_InverseGradientPlot
            // 
            resources.ApplyResources(this.m_InverseGradientPlot, "m_InverseGradientPlot");
            this.m_InverseGradientPlot.BackColor = System.Drawing.Color.Transparent;
            this.m_InverseGradientPlot.IsSelected = false;
            this.m_InverseGradientPlot.Name = "m_InverseGradientPlot";
            this.m_InverseGradientPlot.TabStop = false;
            // 
            // m_GradientGrids
            // 
            resources.ApplyResources(this.m_GradientGrids, "m_GradientGrids");
            this.m_GradientGrids.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_GradientGrids.Controls.Add(this.m_AnalyticalGridTab);
            this.m_GradientGrids.Controls.Add(this.m_InverseGradientGridTab);
            this.m_GradientGrids.Name = "m_GradientGrids";
            this.m_GradientGrids.SelectedIndexChanged += new System.EventHandler(this.OnGradientGridsSelectedIndexChanged);
            // 
            // m_AnalyticalGridTab
            // 
            this.m_AnalyticalGridTab.Controls.Add(this.m_AnalyticalGradientGrid);
            this.m_AnalyticalGridTab.Image = null;
            this.m_AnalyticalGridTab.ImageSize = new System.Drawing.Size(16, 16);
            resources.ApplyResources(this.m_AnalyticalGridTab, "m_AnalyticalGridTab");
            this.m_AnalyticalGridTab.Name = "m_AnalyticalGridTab";
            this.m_AnalyticalGridTab.ShowCloseButton = true;
            this.m_AnalyticalGridTab.ThemesEnabled = false;
            // 
            // m_InverseGradientGridTab
            // 
            this.m_InverseGradientGridTab.Controls.Add(this.m_InverseGradientGrid);
            this.m_InverseGradientGridTab.Image = null;
            this.m_InverseGradientGridTab.ImageSize = new System.Drawing.Size(16, 16);
            resources.ApplyResources(this.m_InverseGradientGridTab, "m_InverseGradientGridTab");
            this.m_InverseGradientGridTab.Name = "m_InverseGradientGridTab";
            this.m_InverseGradientGridTab.ShowCloseButton = true;
            this.m_InverseGradientGridTab.ThemesEnabled = false;
            // 
            // m_TableLayout
            // 
            resources.ApplyResources(this.m_TableLayout, "m_TableLayout");
            this.m_TableLayout.Controls.Add(this.m_GradientGrids, 0, 2);
            this.m_TableLayout.Controls.Add(this.m_AnalyticalPlot, 0, 0);
            this.m_TableLayout.Controls.Add(this.m_InverseGradientPlot, 0, 1);
            this.m_TableLayout.Name = "m_TableLayout";
            // 
            // m_AnalyticalGradientGrid
            // 
            resources.ApplyResources(this.m_AnalyticalGradientGrid, "m_AnalyticalGradientGrid");
            this.m_AnalyticalGradientGrid.IsReadOnly = false;
            this.m_AnalyticalGradientGrid.Name = "m_AnalyticalGradientGrid";
            // 
            // m_InverseGradientGrid
            // 
            resources.ApplyResources(this.m_InverseGradientGrid, "m_InverseGradientGrid");
            this.m_InverseGradientGrid.IsReadOnly = false;
            this.m_InverseGradientGrid.Name = "m_InverseGradientGrid";
            // 
            // DualGradientPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TableLayout);
            this.Name = "DualGradientPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_GradientGrids)).EndInit();
            this.m_GradientGrids.ResumeLayout(false);
            this.m_AnalyticalGridTab.ResumeLayout(false);
            this.m_InverseGradientGridTab.ResumeLayout(false);
            this.m_TableLayout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.SelectableGradientPlot m_AnalyticalPlot;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.SelectableGradientPlot m_InverseGradientPlot;
        private Syncfusion.Windows.Forms.Tools.TabControlAdv m_GradientGrids;
        private Syncfusion.Windows.Forms.Tools.TabPageAdv m_AnalyticalGridTab;
        private Syncfusion.Windows.Forms.Tools.TabPageAdv m_InverseGradientGridTab;
        private DualGradientGrid m_AnalyticalGradientGrid;
        private DualGradientGrid m_InverseGradientGrid;
        private System.Windows.Forms.TableLayoutPanel m_TableLayout;
    }
}
