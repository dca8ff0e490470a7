namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    partial class HeatersPage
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeatersPage));
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_HeatersPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.laDetectorType = new System.Windows.Forms.Label();
            this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSetDefaultValues = new System.Windows.Forms.Button();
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
            // laDetectorType
            // 
            resources.ApplyResources(this.laDetectorType, "laDetectorType");
            this.laDetectorType.Name = "laDetectorType";
            // 
            // m_FlowLayoutDeviceInfos
            // 
            this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laDetectorType);
            resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
            this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
            // 
            // btnSetDefaultValues
            // 
            resources.ApplyResources(this.btnSetDefaultValues, "btnSetDefaultValues");
            this.btnSetDefaultValues.Name = "btnSetDefaultValues";
            this.btnSetDefaultValues.UseVisualStyleBackColor = true;
            this.btnSetDefaultValues.Click += new System.EventHandler(this.btnSetDefaultValues_Click);
            // 
            // HeatersPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSetDefaultValues);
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
        private System.Windows.Forms.Label laDetectorType;
        private System.Windows.Forms.Button btnSetDefaultValues;
    }
}
