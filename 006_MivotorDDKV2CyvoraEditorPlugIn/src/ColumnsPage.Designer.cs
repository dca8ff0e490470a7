namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    partial class ColumnsPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnsPage));
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_ColumnsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.leftPanel = new System.Windows.Forms.TableLayoutPanel();
            this.laColumnType = new System.Windows.Forms.Label();
            this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.m_ColumnsPanel.SuspendLayout();
            this.m_FlowLayoutDeviceInfos.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // m_ColumnsPanel
            // 
            resources.ApplyResources(this.m_ColumnsPanel, "m_ColumnsPanel");
            this.m_ColumnsPanel.Controls.Add(this.leftPanel);
            this.m_ColumnsPanel.Name = "m_ColumnsPanel";
            // 
            // leftPanel
            // 
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Name = "leftPanel";
            // 
            // laColumnType
            // 
            resources.ApplyResources(this.laColumnType, "laColumnType");
            this.laColumnType.Name = "laColumnType";
            // 
            // m_FlowLayoutDeviceInfos
            // 
            this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laColumnType);
            resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
            this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
            // 
            // ColumnsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_FlowLayoutDeviceInfos);
            this.Controls.Add(this.m_ColumnsPanel);
            this.Name = "ColumnsPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.m_ColumnsPanel.ResumeLayout(false);
            this.m_ColumnsPanel.PerformLayout();
            this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
            this.m_FlowLayoutDeviceInfos.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private System.Windows.Forms.FlowLayoutPanel m_ColumnsPanel;
        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutDeviceInfos;
        private System.Windows.Forms.Label laColumnType;
        private System.Windows.Forms.TableLayoutPanel leftPanel;
    }
}
