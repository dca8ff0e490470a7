namespace Mivotor.DDK.V2.ICS1000_2000.EditorPlugIn
{
  partial class AuxiliaryPage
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuxiliaryPage));
      this.m_RadioButtonModeOff = new System.Windows.Forms.RadioButton();
      this.m_RadioButtonModeOn = new System.Windows.Forms.RadioButton();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.m_PropertyStepTextBoxCurrent = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_LabelCurrentRange = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.SuspendLayout();
      // 
      // m_RadioButtonModeOff
      // 
      resources.ApplyResources(this.m_RadioButtonModeOff, "m_RadioButtonModeOff");
      this.m_RadioButtonModeOff.Name = "m_RadioButtonModeOff";
      this.m_RadioButtonModeOff.UseVisualStyleBackColor = true;
      // 
      // m_RadioButtonModeOn
      // 
      resources.ApplyResources(this.m_RadioButtonModeOn, "m_RadioButtonModeOn");
      this.m_RadioButtonModeOn.Checked = true;
      this.m_RadioButtonModeOn.Name = "m_RadioButtonModeOn";
      this.m_RadioButtonModeOn.TabStop = true;
      this.m_RadioButtonModeOn.UseVisualStyleBackColor = true;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // m_PropertyStepTextBoxCurrent
      // 
      this.m_PropertyStepTextBoxCurrent.HasInfoProvider = true;
      resources.ApplyResources(this.m_PropertyStepTextBoxCurrent, "m_PropertyStepTextBoxCurrent");
      this.m_PropertyStepTextBoxCurrent.Name = "m_PropertyStepTextBoxCurrent";
      this.m_PropertyStepTextBoxCurrent.SymbolInfoToolTip = null;
      this.m_PropertyStepTextBoxCurrent.SymbolPath = "AuxPowerSupply.Current";
      // 
      // m_LabelCurrentRange
      // 
      resources.ApplyResources(this.m_LabelCurrentRange, "m_LabelCurrentRange");
      this.m_LabelCurrentRange.Name = "m_LabelCurrentRange";
      this.m_LabelCurrentRange.SymbolPath = "AuxPowerSupply.Current";
      // 
      // AuxiliaryPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.m_PropertyStepTextBoxCurrent);
      this.Controls.Add(this.m_LabelCurrentRange);
      this.Controls.Add(this.m_RadioButtonModeOff);
      this.Controls.Add(this.m_RadioButtonModeOn);
      this.Name = "AuxiliaryPage";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.RadioButton m_RadioButtonModeOff;
    private System.Windows.Forms.RadioButton m_RadioButtonModeOn;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_LabelCurrentRange;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_PropertyStepTextBoxCurrent;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
  }
}
