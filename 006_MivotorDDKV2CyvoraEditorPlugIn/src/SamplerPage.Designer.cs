namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    partial class SamplerPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SamplerPage));
            this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
            this.leftPanel = new System.Windows.Forms.TableLayoutPanel();
            this.upperLeftPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.rightPanel = new System.Windows.Forms.TableLayoutPanel();
            this.upperRightPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
            this.laSamplerType = new System.Windows.Forms.Label();
            this.laActiveSamplerType = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.mainPanel.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.rightPanel.SuspendLayout();
            this.m_FlowLayoutDeviceInfos.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Controls.Add(this.leftPanel, 0, 1);
            this.mainPanel.Controls.Add(this.rightPanel, 1, 1);
            this.mainPanel.Name = "mainPanel";
            // 
            // leftPanel
            // 
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Controls.Add(this.upperLeftPanel, 0, 0);
            this.leftPanel.Name = "leftPanel";
            // 
            // upperLeftPanel
            // 
            resources.ApplyResources(this.upperLeftPanel, "upperLeftPanel");
            this.upperLeftPanel.Name = "upperLeftPanel";
            // 
            // rightPanel
            // 
            resources.ApplyResources(this.rightPanel, "rightPanel");
            this.rightPanel.Controls.Add(this.upperRightPanel, 0, 0);
            this.rightPanel.Name = "rightPanel";
            // 
            // upperRightPanel
            // 
            resources.ApplyResources(this.upperRightPanel, "upperRightPanel");
            this.upperRightPanel.Name = "upperRightPanel";
            // 
            // m_FlowLayoutDeviceInfos
            // 
            this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laSamplerType);
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laActiveSamplerType);
            resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
            this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
            // 
            // laSamplerType
            // 
            resources.ApplyResources(this.laSamplerType, "laSamplerType");
            this.laSamplerType.Name = "laSamplerType";
            // 
            // laActiveSamplerType
            // 
            resources.ApplyResources(this.laActiveSamplerType, "laActiveSamplerType");
            this.laActiveSamplerType.Name = "laActiveSamplerType";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.m_FlowLayoutDeviceInfos);
            this.flowLayoutPanel1.Controls.Add(this.mainPanel);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // SamplerPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "SamplerPage";
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.rightPanel.ResumeLayout(false);
            this.rightPanel.PerformLayout();
            this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
            this.m_FlowLayoutDeviceInfos.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainPanel;
        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutDeviceInfos;
        private System.Windows.Forms.Label laSamplerType;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label laActiveSamplerType;
        private System.Windows.Forms.TableLayoutPanel leftPanel;
        private System.Windows.Forms.FlowLayoutPanel upperLeftPanel;
        private System.Windows.Forms.TableLayoutPanel rightPanel;
        private System.Windows.Forms.FlowLayoutPanel upperRightPanel;
    }
}
