namespace Mivotor.DDK.V2.ICS4500.EditorPlugIn
{
    partial class PowerSupplyComponent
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerSupplyComponent));
            this.radioOn = new System.Windows.Forms.RadioButton();
            this.radioOff = new System.Windows.Forms.RadioButton();
            this.m_LabelParameter = new System.Windows.Forms.Label();
            this.componentName = new System.Windows.Forms.GroupBox();
            this.panelParameter = new System.Windows.Forms.Panel();
            this.range = new System.Windows.Forms.Label();
            this.parameterBox = new System.Windows.Forms.NumericUpDown();
            this.componentName.SuspendLayout();
            this.panelParameter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.parameterBox)).BeginInit();
            this.SuspendLayout();
            // 
            // radioOn
            // 
            resources.ApplyResources(this.radioOn, "radioOn");
            this.radioOn.Name = "radioOn";
            this.radioOn.TabStop = true;
            this.radioOn.UseVisualStyleBackColor = true;
            this.radioOn.CheckedChanged += new System.EventHandler(this.radioOn_CheckedChanged);
            // 
            // radioOff
            // 
            resources.ApplyResources(this.radioOff, "radioOff");
            this.radioOff.Name = "radioOff";
            this.radioOff.TabStop = true;
            this.radioOff.UseVisualStyleBackColor = true;
            // 
            // m_LabelParameter
            // 
            resources.ApplyResources(this.m_LabelParameter, "m_LabelParameter");
            this.m_LabelParameter.Name = "m_LabelParameter";
            // 
            // componentName
            // 
            this.componentName.Controls.Add(this.panelParameter);
            this.componentName.Controls.Add(this.radioOff);
            this.componentName.Controls.Add(this.radioOn);
            resources.ApplyResources(this.componentName, "componentName");
            this.componentName.Name = "componentName";
            this.componentName.TabStop = false;
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.m_LabelParameter);
            this.panelParameter.Controls.Add(this.range);
            this.panelParameter.Controls.Add(this.parameterBox);
            resources.ApplyResources(this.panelParameter, "panelParameter");
            this.panelParameter.Name = "panelParameter";
            // 
            // range
            // 
            resources.ApplyResources(this.range, "range");
            this.range.Name = "range";
            // 
            // parameterBox
            // 
            this.parameterBox.DecimalPlaces = 2;
            resources.ApplyResources(this.parameterBox, "parameterBox");
            this.parameterBox.Name = "parameterBox";
            this.parameterBox.Enter += new System.EventHandler(this.OnNumericUpDownControlEnter);
            // 
            // PowerSupplyComponent
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.componentName);
            this.Name = "PowerSupplyComponent";
            this.componentName.ResumeLayout(false);
            this.componentName.PerformLayout();
            this.panelParameter.ResumeLayout(false);
            this.panelParameter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.parameterBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RadioButton radioOn;
        private System.Windows.Forms.RadioButton radioOff;
        private System.Windows.Forms.Label m_LabelParameter;
        private System.Windows.Forms.GroupBox componentName;
        private System.Windows.Forms.Panel panelParameter;
        private System.Windows.Forms.NumericUpDown parameterBox;
        private System.Windows.Forms.Label range;
    }
}
