namespace Mivotor.DDK.V2.ASE350.EditorPlugIn
{
	partial class RinsePage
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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RinsePage));
			this.m_CheckBoxRinse = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.m_RangeLabelVolumne = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_NumericUpDownVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.m_RangeLabelCycle = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_NumericUpDownCycle = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.m_RangeLabelA = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_NumericUpDownA = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
			this.m_RangeLabelB = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_NumericUpDownB = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
			this.m_RangeLabelC = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
			this.m_NumericUpDownC = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownVolume)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownCycle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownA)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownC)).BeginInit();
			this.SuspendLayout();
			// 
			// m_CheckBoxRinse
			// 
			resources.ApplyResources(this.m_CheckBoxRinse, "m_CheckBoxRinse");
			this.m_CheckBoxRinse.Name = "m_CheckBoxRinse";
			this.m_CheckBoxRinse.UseVisualStyleBackColor = true;
			this.m_CheckBoxRinse.CheckedChanged += new System.EventHandler(this.OnCheckBoxRinseChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_RangeLabelVolumne
			// 
			resources.ApplyResources(this.m_RangeLabelVolumne, "m_RangeLabelVolumne");
			this.m_RangeLabelVolumne.Name = "m_RangeLabelVolumne";
			this.m_RangeLabelVolumne.SymbolPath = "SystemRinseVolume";
			// 
			// m_NumericUpDownVolume
			// 
			resources.ApplyResources(this.m_NumericUpDownVolume, "m_NumericUpDownVolume");
			this.m_NumericUpDownVolume.Maximum = new decimal(new int[] {
			300,
			0,
			0,
			0});
			this.m_NumericUpDownVolume.Name = "m_NumericUpDownVolume";
			this.m_NumericUpDownVolume.SymbolPath = "SystemRinseVolume";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// m_RangeLabelCycle
			// 
			resources.ApplyResources(this.m_RangeLabelCycle, "m_RangeLabelCycle");
			this.m_RangeLabelCycle.Name = "m_RangeLabelCycle";
			this.m_RangeLabelCycle.SymbolPath = "SystemRinseCycles";
			// 
			// m_NumericUpDownCycle
			// 
			resources.ApplyResources(this.m_NumericUpDownCycle, "m_NumericUpDownCycle");
			this.m_NumericUpDownCycle.Maximum = new decimal(new int[] {
			300,
			0,
			0,
			0});
			this.m_NumericUpDownCycle.Name = "m_NumericUpDownCycle";
			this.m_NumericUpDownCycle.SymbolPath = "SystemRinseCycles";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// m_RangeLabelA
			// 
			resources.ApplyResources(this.m_RangeLabelA, "m_RangeLabelA");
			this.m_RangeLabelA.Name = "m_RangeLabelA";
			this.m_RangeLabelA.SymbolPath = "RinseSolventARatio";
			// 
			// m_NumericUpDownA
			// 
			resources.ApplyResources(this.m_NumericUpDownA, "m_NumericUpDownA");
			this.m_NumericUpDownA.Maximum = new decimal(new int[] {
			300,
			0,
			0,
			0});
			this.m_NumericUpDownA.Name = "m_NumericUpDownA";
			this.m_NumericUpDownA.SymbolPath = "RinseSolventARatio";
			// 
			// m_RangeLabelB
			// 
			resources.ApplyResources(this.m_RangeLabelB, "m_RangeLabelB");
			this.m_RangeLabelB.Name = "m_RangeLabelB";
			this.m_RangeLabelB.SymbolPath = "RinseSolventBRatio";
			// 
			// m_NumericUpDownB
			// 
			resources.ApplyResources(this.m_NumericUpDownB, "m_NumericUpDownB");
			this.m_NumericUpDownB.Maximum = new decimal(new int[] {
			300,
			0,
			0,
			0});
			this.m_NumericUpDownB.Name = "m_NumericUpDownB";
			this.m_NumericUpDownB.SymbolPath = "RinseSolventBRatio";
			// 
			// m_RangeLabelC
			// 
			resources.ApplyResources(this.m_RangeLabelC, "m_RangeLabelC");
			this.m_RangeLabelC.Name = "m_RangeLabelC";
			this.m_RangeLabelC.SymbolPath = "RinseSolventCRatio";
			// 
			// m_NumericUpDownC
			// 
			resources.ApplyResources(this.m_NumericUpDownC, "m_NumericUpDownC");
			this.m_NumericUpDownC.Maximum = new decimal(new int[] {
			300,
			0,
			0,
			0});
			this.m_NumericUpDownC.Name = "m_NumericUpDownC";
			this.m_NumericUpDownC.SymbolPath = "RinseSolventCRatio";
			// 
			// RinsePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_RangeLabelC);
			this.Controls.Add(this.m_NumericUpDownC);
			this.Controls.Add(this.m_RangeLabelB);
			this.Controls.Add(this.m_NumericUpDownB);
			this.Controls.Add(this.m_RangeLabelA);
			this.Controls.Add(this.m_NumericUpDownA);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_RangeLabelCycle);
			this.Controls.Add(this.m_NumericUpDownCycle);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_RangeLabelVolumne);
			this.Controls.Add(this.m_NumericUpDownVolume);
			this.Controls.Add(this.m_CheckBoxRinse);
			this.Name = "RinsePage";
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownVolume)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownCycle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownA)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumericUpDownC)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.CheckBox m_CheckBoxRinse;
		private System.Windows.Forms.Label label1;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelVolumne;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown m_NumericUpDownVolume;
		private System.Windows.Forms.Label label2;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelCycle;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown m_NumericUpDownCycle;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelA;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown m_NumericUpDownA;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelB;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown m_NumericUpDownB;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelC;
		private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown m_NumericUpDownC;
	}
}
