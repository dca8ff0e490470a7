namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    partial class GCGeneralPage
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GCGeneralPage));
            m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            m_GeneralSettingsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_TableLayoutPanel
            // 
            resources.ApplyResources(m_TableLayoutPanel, "m_TableLayoutPanel");
            m_TableLayoutPanel.Controls.Add(m_GeneralSettingsFlowLayoutPanel, 0, 0);
            m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            // 
            // m_GeneralSettingsFlowLayoutPanel
            // 
            resources.ApplyResources(m_GeneralSettingsFlowLayoutPanel, "m_GeneralSettingsFlowLayoutPanel");
            m_GeneralSettingsFlowLayoutPanel.Name = "m_GeneralSettingsFlowLayoutPanel";
            // 
            // GCGeneralPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_TableLayoutPanel);
            Name = "GCGeneralPage";
            m_TableLayoutPanel.ResumeLayout(false);
            m_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel m_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel m_GeneralSettingsFlowLayoutPanel;
    }
}
