namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
    partial class ColumnPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPage));
            this.checkBoUseColumn = new System.Windows.Forms.CheckBox();
            this.m_GradientPanel = new System.Windows.Forms.Panel();
            this.btnSetDefaultValues = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoUseColumn
            // 
            resources.ApplyResources(this.checkBoUseColumn, "checkBoUseColumn");
            this.checkBoUseColumn.Name = "checkBoUseColumn";
            this.checkBoUseColumn.UseVisualStyleBackColor = true;
            this.checkBoUseColumn.CheckedChanged += new System.EventHandler(this.checkBoUseColumn_CheckedChanged);
            // 
            // m_GradientPanel
            // 
            resources.ApplyResources(this.m_GradientPanel, "m_GradientPanel");
            this.m_GradientPanel.Name = "m_GradientPanel";
            // 
            // btnSetDefaultValues
            // 
            resources.ApplyResources(this.btnSetDefaultValues, "btnSetDefaultValues");
            this.btnSetDefaultValues.Name = "btnSetDefaultValues";
            this.btnSetDefaultValues.UseVisualStyleBackColor = true;
            this.btnSetDefaultValues.Click += new System.EventHandler(this.btnSetDefaultValues_Click);
            // 
            // ColumnPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSetDefaultValues);
            this.Controls.Add(this.m_GradientPanel);
            this.Controls.Add(this.checkBoUseColumn);
            this.Name = "ColumnPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoUseColumn;
        private System.Windows.Forms.Panel m_GradientPanel;
        private System.Windows.Forms.Button btnSetDefaultValues;
    }
}
