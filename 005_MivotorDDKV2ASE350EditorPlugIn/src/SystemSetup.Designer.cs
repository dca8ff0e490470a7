namespace Mivotor.DDK.V2.ASE350.EditorPlugIn
{
	partial class SystemSetup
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemSetup));
			this.label9 = new System.Windows.Forms.Label();
			this.propertyRangeLabel1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.propertyStepNumericUpDown7 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
			this.m_GroupBoxPurgeValve = new System.Windows.Forms.GroupBox();
			this.m_RadioButtonPurgeNo = new System.Windows.Forms.RadioButton();
			this.m_RadioButtonPurgeYes = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_RadioButtonBypassNo = new System.Windows.Forms.RadioButton();
			this.m_RadioButtonBypassYes = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.propertyStepNumericUpDown7)).BeginInit();
			this.m_GroupBoxPurgeValve.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// propertyRangeLabel1
			// 
			resources.ApplyResources(this.propertyRangeLabel1, "propertyRangeLabel1");
			this.propertyRangeLabel1.Name = "propertyRangeLabel1";
			this.propertyRangeLabel1.SymbolPath = "Preheat";
			// 
			// propertyStepNumericUpDown7
			// 
			resources.ApplyResources(this.propertyStepNumericUpDown7, "propertyStepNumericUpDown7");
			this.propertyStepNumericUpDown7.Maximum = new decimal(new int[] {
			2000,
			0,
			0,
			0});
			this.propertyStepNumericUpDown7.Name = "propertyStepNumericUpDown7";
			this.propertyStepNumericUpDown7.SymbolPath = "Preheat";
			// 
			// m_GroupBoxPurgeValve
			// 
			this.m_GroupBoxPurgeValve.Controls.Add(this.m_RadioButtonPurgeNo);
			this.m_GroupBoxPurgeValve.Controls.Add(this.m_RadioButtonPurgeYes);
			resources.ApplyResources(this.m_GroupBoxPurgeValve, "m_GroupBoxPurgeValve");
			this.m_GroupBoxPurgeValve.Name = "m_GroupBoxPurgeValve";
			this.m_GroupBoxPurgeValve.TabStop = false;
			// 
			// m_RadioButtonPurgeNo
			// 
			resources.ApplyResources(this.m_RadioButtonPurgeNo, "m_RadioButtonPurgeNo");
			this.m_RadioButtonPurgeNo.Name = "m_RadioButtonPurgeNo";
			this.m_RadioButtonPurgeNo.TabStop = true;
			this.m_RadioButtonPurgeNo.UseVisualStyleBackColor = true;
			// 
			// m_RadioButtonPurgeYes
			// 
			resources.ApplyResources(this.m_RadioButtonPurgeYes, "m_RadioButtonPurgeYes");
			this.m_RadioButtonPurgeYes.Checked = true;
			this.m_RadioButtonPurgeYes.Name = "m_RadioButtonPurgeYes";
			this.m_RadioButtonPurgeYes.TabStop = true;
			this.m_RadioButtonPurgeYes.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.m_RadioButtonBypassNo);
			this.groupBox1.Controls.Add(this.m_RadioButtonBypassYes);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_RadioButtonBypassNo
			// 
			resources.ApplyResources(this.m_RadioButtonBypassNo, "m_RadioButtonBypassNo");
			this.m_RadioButtonBypassNo.Name = "m_RadioButtonBypassNo";
			this.m_RadioButtonBypassNo.TabStop = true;
			this.m_RadioButtonBypassNo.UseVisualStyleBackColor = true;
			// 
			// m_RadioButtonBypassYes
			// 
			resources.ApplyResources(this.m_RadioButtonBypassYes, "m_RadioButtonBypassYes");
			this.m_RadioButtonBypassYes.Checked = true;
			this.m_RadioButtonBypassYes.Name = "m_RadioButtonBypassYes";
			this.m_RadioButtonBypassYes.TabStop = true;
			this.m_RadioButtonBypassYes.UseVisualStyleBackColor = true;
			// 
			// SystemSetup
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_GroupBoxPurgeValve);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.propertyRangeLabel1);
			this.Controls.Add(this.propertyStepNumericUpDown7);
			this.Name = "SystemSetup";
			((System.ComponentModel.ISupportInitialize)(this.propertyStepNumericUpDown7)).EndInit();
			this.m_GroupBoxPurgeValve.ResumeLayout(false);
			this.m_GroupBoxPurgeValve.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label9;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel1;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown propertyStepNumericUpDown7;
		private System.Windows.Forms.GroupBox m_GroupBoxPurgeValve;
		private System.Windows.Forms.RadioButton m_RadioButtonPurgeNo;
		private System.Windows.Forms.RadioButton m_RadioButtonPurgeYes;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton m_RadioButtonBypassNo;
		private System.Windows.Forms.RadioButton m_RadioButtonBypassYes;
	}
}
