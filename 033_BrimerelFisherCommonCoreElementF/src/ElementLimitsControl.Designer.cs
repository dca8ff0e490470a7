namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    partial class ElementLimitsControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementLimitsControl));
            this.Chargelabel = new System.Windows.Forms.Label();
            this.chargeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.nitrogenRulelabel = new System.Windows.Forms.Label();
            this.nitrogenRulecomboBox = new System.Windows.Forms.ComboBox();
            this.massToleranceComboBox = new System.Windows.Forms.ComboBox();
            this.massToleranceLabel = new System.Windows.Forms.Label();
            this.RDBEquivalentLabel = new System.Windows.Forms.Label();
            this.massToleranceNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.minNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.maxNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.labelMin = new System.Windows.Forms.Label();
            this.labelMax = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.chargeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.massToleranceNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.minNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // Chargelabel
            // 
            resources.ApplyResources(this.Chargelabel, "Chargelabel");
            this.Chargelabel.Name = "Chargelabel";
            // 
            // chargeNumericUpDown
            // 
            this.chargeNumericUpDown.CausesValidation = false;
            resources.ApplyResources(this.chargeNumericUpDown, "chargeNumericUpDown");
            this.chargeNumericUpDown.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.chargeNumericUpDown.Minimum = new decimal(new int[] {
            99,
            0,
            0,
            -2147483648});
            this.chargeNumericUpDown.Name = "chargeNumericUpDown";
            this.chargeNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // nitrogenRulelabel
            // 
            resources.ApplyResources(this.nitrogenRulelabel, "nitrogenRulelabel");
            this.nitrogenRulelabel.Name = "nitrogenRulelabel";
            // 
            // nitrogenRulecomboBox
            // 
            this.nitrogenRulecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.nitrogenRulecomboBox.FormattingEnabled = true;
            this.nitrogenRulecomboBox.Items.AddRange(new object[] {
            resources.GetString("nitrogenRulecomboBox.Items"),
            resources.GetString("nitrogenRulecomboBox.Items1"),
            resources.GetString("nitrogenRulecomboBox.Items2")});
            resources.ApplyResources(this.nitrogenRulecomboBox, "nitrogenRulecomboBox");
            this.nitrogenRulecomboBox.Name = "nitrogenRulecomboBox";
            // 
            // massToleranceComboBox
            // 
            this.massToleranceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.massToleranceComboBox.FormattingEnabled = true;
            this.massToleranceComboBox.Items.AddRange(new object[] {
            resources.GetString("massToleranceComboBox.Items"),
            resources.GetString("massToleranceComboBox.Items1"),
            resources.GetString("massToleranceComboBox.Items2")});
            resources.ApplyResources(this.massToleranceComboBox, "massToleranceComboBox");
            this.massToleranceComboBox.Name = "massToleranceComboBox";
            // 
            // massToleranceLabel
            // 
            resources.ApplyResources(this.massToleranceLabel, "massToleranceLabel");
            this.massToleranceLabel.Name = "massToleranceLabel";
            // 
            // RDBEquivalentLabel
            // 
            resources.ApplyResources(this.RDBEquivalentLabel, "RDBEquivalentLabel");
            this.RDBEquivalentLabel.Name = "RDBEquivalentLabel";
            // 
            // massToleranceNumericUpDown
            // 
            this.massToleranceNumericUpDown.DecimalPlaces = 2;
            resources.ApplyResources(this.massToleranceNumericUpDown, "massToleranceNumericUpDown");
            this.massToleranceNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.massToleranceNumericUpDown.Name = "massToleranceNumericUpDown";
            this.massToleranceNumericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // minNumericUpDown
            // 
            this.minNumericUpDown.DecimalPlaces = 1;
            this.minNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.minNumericUpDown, "minNumericUpDown");
            this.minNumericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.minNumericUpDown.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            -2147483648});
            this.minNumericUpDown.Name = "minNumericUpDown";
            this.minNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // maxNumericUpDown
            // 
            this.maxNumericUpDown.DecimalPlaces = 1;
            resources.ApplyResources(this.maxNumericUpDown, "maxNumericUpDown");
            this.maxNumericUpDown.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.maxNumericUpDown.Minimum = new decimal(new int[] {
            500,
            0,
            0,
            -2147483648});
            this.maxNumericUpDown.Name = "maxNumericUpDown";
            this.maxNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelMin
            // 
            resources.ApplyResources(this.labelMin, "labelMin");
            this.labelMin.Name = "labelMin";
            // 
            // labelMax
            // 
            resources.ApplyResources(this.labelMax, "labelMax");
            this.labelMax.Name = "labelMax";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ElementLimitsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.maxNumericUpDown);
            this.Controls.Add(this.minNumericUpDown);
            this.Controls.Add(this.massToleranceNumericUpDown);
            this.Controls.Add(this.RDBEquivalentLabel);
            this.Controls.Add(this.massToleranceLabel);
            this.Controls.Add(this.massToleranceComboBox);
            this.Controls.Add(this.nitrogenRulecomboBox);
            this.Controls.Add(this.nitrogenRulelabel);
            this.Controls.Add(this.chargeNumericUpDown);
            this.Controls.Add(this.Chargelabel);
            this.Name = "ElementLimitsControl";
            ((System.ComponentModel.ISupportInitialize)(this.chargeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.massToleranceNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.minNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label Chargelabel;
        private System.Windows.Forms.NumericUpDown chargeNumericUpDown;
        private System.Windows.Forms.Label nitrogenRulelabel;
        private System.Windows.Forms.ComboBox nitrogenRulecomboBox;
        private System.Windows.Forms.ComboBox massToleranceComboBox;
        private System.Windows.Forms.Label massToleranceLabel;
        private System.Windows.Forms.Label RDBEquivalentLabel;
        private System.Windows.Forms.NumericUpDown massToleranceNumericUpDown;
        private System.Windows.Forms.NumericUpDown minNumericUpDown;
        private System.Windows.Forms.NumericUpDown maxNumericUpDown;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
