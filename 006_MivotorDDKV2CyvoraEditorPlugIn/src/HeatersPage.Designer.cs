namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    partial class HeatersPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeatersPage));
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_HeatersPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.laHeatersType = new System.Windows.Forms.Label();
            this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.m_FlowLayoutDeviceInfos.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // m_HeatersPanel
            // 
            resources.ApplyResources(this.m_HeatersPanel, "m_HeatersPanel");
            this.m_HeatersPanel.Name = "m_HeatersPanel";
            // 
            // laHeatersType
            // 
            resources.ApplyResources(this.laHeatersType, "laHeatersType");
            this.laHeatersType.Name = "laHeatersType";
            // 
            // m_FlowLayoutDeviceInfos
            // 
            this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laHeatersType);
            resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
            this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
            // 
            // HeatersPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_FlowLayoutDeviceInfos);
            this.Controls.Add(this.m_HeatersPanel);
            this.Name = "HeatersPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
            this.m_FlowLayoutDeviceInfos.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private System.Windows.Forms.FlowLayoutPanel m_HeatersPanel;
        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutDeviceInfos;
        private System.Windows.Forms.Label laHeatersType;
    }
}
