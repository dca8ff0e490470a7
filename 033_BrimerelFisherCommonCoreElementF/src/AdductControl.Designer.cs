namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    partial class AdductControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdductControl));
            this.labelIdentity = new System.Windows.Forms.Label();
            this.labelConcentration = new System.Windows.Forms.Label();
            this.comboIdentity = new System.Windows.Forms.ComboBox();
            this.comboConcentration = new System.Windows.Forms.ComboBox();
            this.toolTipIdentity = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipConcentration = new System.Windows.Forms.ToolTip(this.components);
            this.useAdductsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labelIdentity
            // 
            resources.ApplyResources(this.labelIdentity, "labelIdentity");
            this.labelIdentity.Name = "labelIdentity";
            // 
            // labelConcentration
            // 
            resources.ApplyResources(this.labelConcentration, "labelConcentration");
            this.labelConcentration.Name = "labelConcentration";
            // 
            // comboIdentity
            // 
            this.comboIdentity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboIdentity.FormattingEnabled = true;
            this.comboIdentity.Items.AddRange(new object[] {
            resources.GetString("comboIdentity.Items"),
            resources.GetString("comboIdentity.Items1"),
            resources.GetString("comboIdentity.Items2")});
            resources.ApplyResources(this.comboIdentity, "comboIdentity");
            this.comboIdentity.Name = "comboIdentity";
            this.comboIdentity.MouseEnter += new System.EventHandler(this.comboIdentity_MouseEnter);
            this.comboIdentity.MouseLeave += new System.EventHandler(this.comboIdentity_MouseLeave);
            // 
            // comboConcentration
            // 
            this.comboConcentration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConcentration.FormattingEnabled = true;
            this.comboConcentration.Items.AddRange(new object[] {
            resources.GetString("comboConcentration.Items"),
            resources.GetString("comboConcentration.Items1"),
            resources.GetString("comboConcentration.Items2"),
            resources.GetString("comboConcentration.Items3")});
            resources.ApplyResources(this.comboConcentration, "comboConcentration");
            this.comboConcentration.Name = "comboConcentration";
            this.comboConcentration.MouseEnter += new System.EventHandler(this.comboConcentration_MouseEnter);
            this.comboConcentration.MouseLeave += new System.EventHandler(this.comboConcentration_MouseLeave);
            // 
            // useAdductsCheckBox
            // 
            resources.ApplyResources(this.useAdductsCheckBox, "useAdductsCheckBox");
            this.useAdductsCheckBox.Name = "useAdductsCheckBox";
            this.useAdductsCheckBox.UseVisualStyleBackColor = true;
            this.useAdductsCheckBox.CheckedChanged += new System.EventHandler(this.useAdductsCheckBox_CheckedChanged);
            // 
            // AdductControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.useAdductsCheckBox);
            this.Controls.Add(this.comboConcentration);
            this.Controls.Add(this.comboIdentity);
            this.Controls.Add(this.labelConcentration);
            this.Controls.Add(this.labelIdentity);
            this.Name = "AdductControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelIdentity;
        private System.Windows.Forms.Label labelConcentration;
        private System.Windows.Forms.ComboBox comboIdentity;
        private System.Windows.Forms.ComboBox comboConcentration;
        private System.Windows.Forms.ToolTip toolTipIdentity;
        private System.Windows.Forms.ToolTip toolTipConcentration;
        private System.Windows.Forms.CheckBox useAdductsCheckBox;
    }
}
