namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    partial class ElementsControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementsControl));
            this.labelReference = new System.Windows.Forms.Label();
            this.comboReference = new System.Windows.Forms.ComboBox();
            this.buttonLoadFile = new System.Windows.Forms.Button();
            this.toolTipReference = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // labelReference
            // 
            resources.ApplyResources(this.labelReference, "labelReference");
            this.labelReference.Name = "labelReference";
            // 
            // comboReference
            // 
            this.comboReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboReference.FormattingEnabled = true;
            this.comboReference.Items.AddRange(new object[] {
            resources.GetString("comboReference.Items"),
            resources.GetString("comboReference.Items1"),
            resources.GetString("comboReference.Items2"),
            resources.GetString("comboReference.Items3")});
            resources.ApplyResources(this.comboReference, "comboReference");
            this.comboReference.Name = "comboReference";
            this.comboReference.MouseEnter += new System.EventHandler(this.comboReference_MouseEnter);
            this.comboReference.MouseLeave += new System.EventHandler(this.comboReference_MouseLeave);
            // 
            // buttonLoadFile
            // 
            resources.ApplyResources(this.buttonLoadFile, "buttonLoadFile");
            this.buttonLoadFile.Name = "buttonLoadFile";
            this.buttonLoadFile.UseVisualStyleBackColor = true;
            this.buttonLoadFile.Click += new System.EventHandler(this.buttonLoadFile_Click);
            // 
            // ElementsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonLoadFile);
            this.Controls.Add(this.comboReference);
            this.Controls.Add(this.labelReference);
            this.Name = "ElementsControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelReference;
        private System.Windows.Forms.ComboBox comboReference;
        private System.Windows.Forms.Button buttonLoadFile;
        private System.Windows.Forms.ToolTip toolTipReference;
    }
}
