namespace Brimerel.DDK.V2.InverseGradient.EditorPlugIn
{
    partial class DualGradientGrid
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DualGradientGrid));
            this.m_PumpGrid = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpGradientGridControl();
            this.m_ButtonInsertRow = new System.Windows.Forms.Button();
            this.m_ButtonDeleteRow = new System.Windows.Forms.Button();
            this.m_ButtonAddRemoveEqStage = new System.Windows.Forms.Button();
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.m_TableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PumpGrid
            // 
            resources.ApplyResources(this.m_PumpGrid, "m_PumpGrid");
            this.m_PumpGrid.CreateDefaultGradient = false;
            this.m_PumpGrid.Name = "m_PumpGrid";
            this.m_TableLayout.SetRowSpan(this.m_PumpGrid, 5);
            // 
            // m_ButtonInsertRow
            // 
            resources.ApplyResources(this.m_ButtonInsertRow, "m_ButtonInsertRow");
            this.m_ButtonInsertRow.Name = "m_ButtonInsertRow";
            this.m_ButtonInsertRow.UseVisualStyleBackColor = true;
            this.m_ButtonInsertRow.Click += new System.EventHandler(this.OnButtonInsertRowClick);
            // 
            // m_ButtonDeleteRow
            // 
            resources.ApplyResources(this.m_ButtonDeleteRow, "m_ButtonDeleteRow");
            this.m_ButtonDeleteRow.Name = "m_ButtonDeleteRow";
            this.m_ButtonDeleteRow.UseVisualStyleBackColor = true;
            this.m_ButtonDeleteRow.Click += new System.EventHandler(this.OnButtonDeleteRowClick);
            // 
            // m_ButtonAddRemoveEqStage
            // 
            resources.ApplyResources(this.m_ButtonAddRemoveEqStage, "m_ButtonAddRemoveEqStage");
            this.m_ButtonAddRemoveEqStage.Name = "m_ButtonAddRemoveEqStage";
            this.m_ButtonAddRemoveEqStage.UseVisualStyleBackColor = true;
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // m_TableLayout
            // 
            resources.ApplyResources(this.m_TableLayout, "m_TableLayout");
            this.m_TableLayout.Controls.Add(this.m_PumpGrid, 0, 0);
            this.m_TableLayout.Controls.Add(this.m_ButtonAddRemoveEqStage, 2, 3);
            this.m_TableLayout.Controls.Add(this.m_ButtonInsertRow, 2, 0);
            this.m_TableLayout.Controls.Add(this.m_ButtonDeleteRow, 2, 1);
            this.m_TableLayout.Name = "m_TableLayout";
            // 
            // DualGradientGrid
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_TableLayout);
            this.Name = "DualGradientGrid";
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.m_TableLayout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpGradientGridControl m_PumpGrid;
        private System.Windows.Forms.Button m_ButtonInsertRow;
        private System.Windows.Forms.Button m_ButtonDeleteRow;
        private System.Windows.Forms.Button m_ButtonAddRemoveEqStage;
        private System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private System.Windows.Forms.TableLayoutPanel m_TableLayout;
    }
}
