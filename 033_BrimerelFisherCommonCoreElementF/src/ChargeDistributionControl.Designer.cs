namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    partial class ChargeDistributionControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChargeDistributionControl));
            this.labelMostAbundant = new System.Windows.Forms.Label();
            this.labelHalfWidth = new System.Windows.Forms.Label();
            this.numericUpDownMostAbundant = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownHalfWidth = new System.Windows.Forms.NumericUpDown();
            this.toolTipMostAbundant = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipHalfWidth = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMostAbundant)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHalfWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // labelMostAbundant
            // 
            resources.ApplyResources(this.labelMostAbundant, "labelMostAbundant");
            this.labelMostAbundant.Name = "labelMostAbundant";
            // 
            // labelHalfWidth
            // 
            resources.ApplyResources(this.labelHalfWidth, "labelHalfWidth");
            this.labelHalfWidth.Name = "labelHalfWidth";
            // 
            // numericUpDownMostAbundant
            // 
            resources.ApplyResources(this.numericUpDownMostAbundant, "numericUpDownMostAbundant");
            this.numericUpDownMostAbundant.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numericUpDownMostAbundant.Minimum = new decimal(new int[] {
            99,
            0,
            0,
            -2147483648});
            this.numericUpDownMostAbundant.Name = "numericUpDownMostAbundant";
            this.numericUpDownMostAbundant.Leave += new System.EventHandler(this.numericUpDownMostAbundant_Leave);
            this.numericUpDownMostAbundant.Enter += new System.EventHandler(this.numericUpDownMostAbundant_Enter);
            // 
            // numericUpDownHalfWidth
            // 
            resources.ApplyResources(this.numericUpDownHalfWidth, "numericUpDownHalfWidth");
            this.numericUpDownHalfWidth.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numericUpDownHalfWidth.Name = "numericUpDownHalfWidth";
            this.numericUpDownHalfWidth.Enter += new System.EventHandler(this.numericUpDownHalfWidth_Enter);
            // 
            // ChargeDistributionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numericUpDownHalfWidth);
            this.Controls.Add(this.numericUpDownMostAbundant);
            this.Controls.Add(this.labelHalfWidth);
            this.Controls.Add(this.labelMostAbundant);
            this.Name = "ChargeDistributionControl";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMostAbundant)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHalfWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelMostAbundant;
        private System.Windows.Forms.Label labelHalfWidth;
        private System.Windows.Forms.NumericUpDown numericUpDownMostAbundant;
        private System.Windows.Forms.NumericUpDown numericUpDownHalfWidth;
        private System.Windows.Forms.ToolTip toolTipMostAbundant;
        private System.Windows.Forms.ToolTip toolTipHalfWidth;
    }
}
