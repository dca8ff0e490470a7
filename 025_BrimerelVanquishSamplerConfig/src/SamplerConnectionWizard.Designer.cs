namespace Brimerel.Vanquish.Sampler.Config {
  partial class SamplerConnectionWizard {
/// <summary>
/// Required designer variable.
/// </summary>
private System.ComponentModel.IContainer components;

/// <summary>
/// Clean up any resources being used.
/// </summary>
/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
protected override void Dispose(bool disposing) {
  if (disposing && (components != null)) {
    components.Dispose();
  }
  base.Dispose(disposing);
}

private void InitializeComponent() {
  this.components = new System.ComponentModel.Container();
  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SamplerConnectionWizard));
  this.buCancel = new System.Windows.Forms.Button();
  this.buNext = new System.Windows.Forms.Button();
  this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
  this.buHelp = new System.Windows.Forms.Button();
  this.grBo_Instruments = new System.Windows.Forms.GroupBox();
  this.lbInjectionUnit2 = new System.Windows.Forms.Label();
  this.lbInjectionUnit1 = new System.Windows.Forms.Label();
  this.instrumentComboCtrl2 = new ConfigHelpers.InstrumentComboCtrl();
  this.instrumentComboCtrl1 = new ConfigHelpers.InstrumentComboCtrl();
  this.pumpStrokePortControl = new PumpStrokePortControl();
  this.connectionConfigCtrl = new ConnectionConfigCtrl();
  ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
  this.grBo_Instruments.SuspendLayout();
  this.SuspendLayout();
  // 
  // buCancel
  // 
  this.buCancel.CausesValidation = false;
  this.buCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
  resources.ApplyResources(this.buCancel, "buCancel");
  this.buCancel.Name = "buCancel";
  this.buCancel.UseVisualStyleBackColor = true;
  this.buCancel.Click += new System.EventHandler(this.buCancel_Click);
  // 
  // buNext
  // 
  this.buNext.DialogResult = System.Windows.Forms.DialogResult.OK;
  resources.ApplyResources(this.buNext, "buNext");
  this.buNext.Name = "buNext";
  this.buNext.UseVisualStyleBackColor = true;
  this.buNext.Click += new System.EventHandler(this.buNext_Click);
  // 
  // errorProvider
  // 
  this.errorProvider.ContainerControl = this;
  // 
  // buHelp
  // 
  this.buHelp.CausesValidation = false;
  resources.ApplyResources(this.buHelp, "buHelp");
  this.buHelp.Name = "buHelp";
  this.buHelp.UseVisualStyleBackColor = true;
  this.buHelp.Click += new System.EventHandler(this.buHelp_Click);
  // 
  // grBo_Instruments
  // 
  this.grBo_Instruments.Controls.Add(this.lbInjectionUnit2);
  this.grBo_Instruments.Controls.Add(this.lbInjectionUnit1);
  this.grBo_Instruments.Controls.Add(this.instrumentComboCtrl2);
  this.grBo_Instruments.Controls.Add(this.instrumentComboCtrl1);
  resources.ApplyResources(this.grBo_Instruments, "grBo_Instruments");
  this.grBo_Instruments.Name = "grBo_Instruments";
  this.grBo_Instruments.TabStop = false;
  // 
  // lbInjectionUnit2
  // 
  resources.ApplyResources(this.lbInjectionUnit2, "lbInjectionUnit2");
  this.lbInjectionUnit2.Name = "lbInjectionUnit2";
  // 
  // lbInjectionUnit1
  // 
  resources.ApplyResources(this.lbInjectionUnit1, "lbInjectionUnit1");
  this.lbInjectionUnit1.Name = "lbInjectionUnit1";
  // 
  // instrumentComboCtrl2
  // 
  this.instrumentComboCtrl2.InstrumentMap = ((long)(0));
  resources.ApplyResources(this.instrumentComboCtrl2, "instrumentComboCtrl2");
  this.instrumentComboCtrl2.Name = "instrumentComboCtrl2";
  // 
  // instrumentComboCtrl1
  // 
  this.instrumentComboCtrl1.InstrumentMap = ((long)(0));
  resources.ApplyResources(this.instrumentComboCtrl1, "instrumentComboCtrl1");
  this.instrumentComboCtrl1.Name = "instrumentComboCtrl1";
  // 
  // pumpStrokePortControl
  // 
  resources.ApplyResources(this.pumpStrokePortControl, "pumpStrokePortControl");
  this.pumpStrokePortControl.Name = "pumpStrokePortControl";
  // 
  // connectionConfigCtrl
  // 
  this.connectionConfigCtrl.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
  resources.ApplyResources(this.connectionConfigCtrl, "connectionConfigCtrl");
  this.connectionConfigCtrl.Name = "connectionConfigCtrl";
  // 
  // SamplerConnectionWizard
  // 
  this.AcceptButton = this.buNext;
  resources.ApplyResources(this, "$this");
  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
  this.CancelButton = this.buCancel;
  this.Controls.Add(this.buHelp);
  this.Controls.Add(this.buNext);
  this.Controls.Add(this.buCancel);
  this.Controls.Add(this.pumpStrokePortControl);
  this.Controls.Add(this.connectionConfigCtrl);
  this.Controls.Add(this.grBo_Instruments);
  this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
  this.KeyPreview = true;
  this.MaximizeBox = false;
  this.MinimizeBox = false;
  this.Name = "SamplerConnectionWizard";
  this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.SamplerConnectionWizard_HelpRequested);
  ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
  this.grBo_Instruments.ResumeLayout(false);
  this.grBo_Instruments.PerformLayout();
  this.ResumeLayout(false);
}

private System.Windows.Forms.Button buCancel;
private System.Windows.Forms.Button buNext;
private System.Windows.Forms.ErrorProvider errorProvider;
private ConnectionConfigCtrl connectionConfigCtrl;
private System.Windows.Forms.Button buHelp;
private PumpStrokePortControl pumpStrokePortControl;
private System.Windows.Forms.GroupBox grBo_Instruments;
private ConfigHelpers.InstrumentComboCtrl instrumentComboCtrl2;
private ConfigHelpers.InstrumentComboCtrl instrumentComboCtrl1;
private System.Windows.Forms.Label lbInjectionUnit2;
private System.Windows.Forms.Label lbInjectionUnit1;
  }
}
