namespace Mivotor.DDK.V2.OvenG1316.EditorPlugIn
{
  partial class OptionsPage
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing ) {
      if( disposing && (components != null) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsPage));
      this.m_ComboBoxMode = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
      this.m_SeparatorLineLeft = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
      this.m_LabelMode = new System.Windows.Forms.Label();
      this.m_SeparatorLineRight = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
      this.label1 = new System.Windows.Forms.Label();
      this.m_ComboBoxLeftTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
      this.propertyRangeLabel1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.label2 = new System.Windows.Forms.Label();
      this.propertyRangeLabel2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.label3 = new System.Windows.Forms.Label();
      this.propertyRangeLabel3 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.label4 = new System.Windows.Forms.Label();
      this.propertyRangeLabel4 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.m_ComboBoxRightTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
      this.propertyRangeLabel5 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.propertyRangeLabel6 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.propertyRangeLabel7 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.propertyRangeLabel8 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.m_TextBoxRightDelta = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_TextBoxRightLowerLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_TextBoxRightUpperLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_TextBoxLeftDelta = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_TextBoxLeftLowerLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.m_TextBoxLeftUpperLimit = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
      this.SuspendLayout();
      // 
      // m_ComboBoxMode
      // 
      this.m_ComboBoxMode.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxMode, "m_ComboBoxMode");
      this.m_ComboBoxMode.Name = "m_ComboBoxMode";
      this.m_ComboBoxMode.SymbolPath = "Mode";
      // 
      // m_SeparatorLineLeft
      // 
      this.m_SeparatorLineLeft.BackColor = System.Drawing.Color.Transparent;
      this.m_SeparatorLineLeft.ForeColor = System.Drawing.SystemColors.MenuHighlight;
      this.m_SeparatorLineLeft.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.m_SeparatorLineLeft, "m_SeparatorLineLeft");
      this.m_SeparatorLineLeft.Name = "m_SeparatorLineLeft";
      this.m_SeparatorLineLeft.TabStop = false;
      // 
      // m_LabelMode
      // 
      resources.ApplyResources(this.m_LabelMode, "m_LabelMode");
      this.m_LabelMode.Name = "m_LabelMode";
      // 
      // m_SeparatorLineRight
      // 
      this.m_SeparatorLineRight.BackColor = System.Drawing.Color.Transparent;
      this.m_SeparatorLineRight.ForeColor = System.Drawing.SystemColors.MenuHighlight;
      this.m_SeparatorLineRight.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.m_SeparatorLineRight, "m_SeparatorLineRight");
      this.m_SeparatorLineRight.Name = "m_SeparatorLineRight";
      this.m_SeparatorLineRight.TabStop = false;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // m_ComboBoxLeftTemperature
      // 
      this.m_ComboBoxLeftTemperature.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxLeftTemperature, "m_ComboBoxLeftTemperature");
      this.m_ComboBoxLeftTemperature.Name = "m_ComboBoxLeftTemperature";
      this.m_ComboBoxLeftTemperature.SymbolPath = "LeftTemperature.Nominal";
      // 
      // propertyRangeLabel1
      // 
      resources.ApplyResources(this.propertyRangeLabel1, "propertyRangeLabel1");
      this.propertyRangeLabel1.Name = "propertyRangeLabel1";
      this.propertyRangeLabel1.SymbolPath = "LeftTemperature.Nominal";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // propertyRangeLabel2
      // 
      resources.ApplyResources(this.propertyRangeLabel2, "propertyRangeLabel2");
      this.propertyRangeLabel2.Name = "propertyRangeLabel2";
      this.propertyRangeLabel2.SymbolPath = "LeftTemperatureDelta";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // propertyRangeLabel3
      // 
      resources.ApplyResources(this.propertyRangeLabel3, "propertyRangeLabel3");
      this.propertyRangeLabel3.Name = "propertyRangeLabel3";
      this.propertyRangeLabel3.SymbolPath = "LeftTemperature.LowerLimit";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // propertyRangeLabel4
      // 
      resources.ApplyResources(this.propertyRangeLabel4, "propertyRangeLabel4");
      this.propertyRangeLabel4.Name = "propertyRangeLabel4";
      this.propertyRangeLabel4.SymbolPath = "LeftTemperature.UpperLimit";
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
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      // 
      // m_ComboBoxRightTemperature
      // 
      this.m_ComboBoxRightTemperature.FormattingEnabled = true;
      resources.ApplyResources(this.m_ComboBoxRightTemperature, "m_ComboBoxRightTemperature");
      this.m_ComboBoxRightTemperature.Name = "m_ComboBoxRightTemperature";
      this.m_ComboBoxRightTemperature.SymbolPath = "RightTemperature.Nominal";
      // 
      // propertyRangeLabel5
      // 
      resources.ApplyResources(this.propertyRangeLabel5, "propertyRangeLabel5");
      this.propertyRangeLabel5.Name = "propertyRangeLabel5";
      this.propertyRangeLabel5.SymbolPath = "RightTemperature.Nominal";
      // 
      // propertyRangeLabel6
      // 
      resources.ApplyResources(this.propertyRangeLabel6, "propertyRangeLabel6");
      this.propertyRangeLabel6.Name = "propertyRangeLabel6";
      this.propertyRangeLabel6.SymbolPath = "RightTemperatureDelta";
      // 
      // propertyRangeLabel7
      // 
      resources.ApplyResources(this.propertyRangeLabel7, "propertyRangeLabel7");
      this.propertyRangeLabel7.Name = "propertyRangeLabel7";
      this.propertyRangeLabel7.SymbolPath = "RightTemperature.LowerLimit";
      // 
      // propertyRangeLabel8
      // 
      resources.ApplyResources(this.propertyRangeLabel8, "propertyRangeLabel8");
      this.propertyRangeLabel8.Name = "propertyRangeLabel8";
      this.propertyRangeLabel8.SymbolPath = "RightTemperature.UpperLimit";
      // 
      // m_TextBoxRightDelta
      // 
      this.m_TextBoxRightDelta.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxRightDelta, "m_TextBoxRightDelta");
      this.m_TextBoxRightDelta.Name = "m_TextBoxRightDelta";
      this.m_TextBoxRightDelta.SymbolInfoToolTip = null;
      this.m_TextBoxRightDelta.SymbolPath = "RightTemperatureDelta";
      // 
      // m_TextBoxRightLowerLimit
      // 
      this.m_TextBoxRightLowerLimit.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxRightLowerLimit, "m_TextBoxRightLowerLimit");
      this.m_TextBoxRightLowerLimit.Name = "m_TextBoxRightLowerLimit";
      this.m_TextBoxRightLowerLimit.SymbolInfoToolTip = null;
      this.m_TextBoxRightLowerLimit.SymbolPath = "RightTemperature.LowerLimit";
      // 
      // m_TextBoxRightUpperLimit
      // 
      this.m_TextBoxRightUpperLimit.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxRightUpperLimit, "m_TextBoxRightUpperLimit");
      this.m_TextBoxRightUpperLimit.Name = "m_TextBoxRightUpperLimit";
      this.m_TextBoxRightUpperLimit.SymbolInfoToolTip = null;
      this.m_TextBoxRightUpperLimit.SymbolPath = "RightTemperature.UpperLimit";
      // 
      // m_TextBoxLeftDelta
      // 
      this.m_TextBoxLeftDelta.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxLeftDelta, "m_TextBoxLeftDelta");
      this.m_TextBoxLeftDelta.Name = "m_TextBoxLeftDelta";
      this.m_TextBoxLeftDelta.SymbolInfoToolTip = null;
      this.m_TextBoxLeftDelta.SymbolPath = "LeftTemperatureDelta";
      // 
      // m_TextBoxLeftLowerLimit
      // 
      this.m_TextBoxLeftLowerLimit.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxLeftLowerLimit, "m_TextBoxLeftLowerLimit");
      this.m_TextBoxLeftLowerLimit.Name = "m_TextBoxLeftLowerLimit";
      this.m_TextBoxLeftLowerLimit.SymbolInfoToolTip = null;
      this.m_TextBoxLeftLowerLimit.SymbolPath = "LeftTemperature.LowerLimit";
      // 
      // m_TextBoxLeftUpperLimit
      // 
      this.m_TextBoxLeftUpperLimit.HasInfoProvider = true;
      resources.ApplyResources(this.m_TextBoxLeftUpperLimit, "m_TextBoxLeftUpperLimit");
      this.m_TextBoxLeftUpperLimit.Name = "m_TextBoxLeftUpperLimit";
      this.m_TextBoxLeftUpperLimit.SymbolInfoToolTip = null;
      this.m_TextBoxLeftUpperLimit.SymbolPath = "LeftTemperature.UpperLimit";
      // 
      // OptionsPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_ComboBoxMode);
      this.Controls.Add(this.m_ComboBoxRightTemperature);
      this.Controls.Add(this.m_TextBoxRightUpperLimit);
      this.Controls.Add(this.m_TextBoxRightLowerLimit);
      this.Controls.Add(this.m_TextBoxRightDelta);
      this.Controls.Add(this.m_ComboBoxLeftTemperature);
      this.Controls.Add(this.m_TextBoxLeftUpperLimit);
      this.Controls.Add(this.m_TextBoxLeftLowerLimit);
      this.Controls.Add(this.m_TextBoxLeftDelta);
      this.Controls.Add(this.propertyRangeLabel8);
      this.Controls.Add(this.propertyRangeLabel4);
      this.Controls.Add(this.propertyRangeLabel7);
      this.Controls.Add(this.propertyRangeLabel3);
      this.Controls.Add(this.propertyRangeLabel6);
      this.Controls.Add(this.propertyRangeLabel2);
      this.Controls.Add(this.propertyRangeLabel5);
      this.Controls.Add(this.propertyRangeLabel1);
      this.Controls.Add(this.label8);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.label7);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.m_LabelMode);
      this.Controls.Add(this.m_SeparatorLineRight);
      this.Controls.Add(this.m_SeparatorLineLeft);
      this.Name = "OptionsPage";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_SeparatorLineLeft;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_SeparatorLineRight;
    private System.Windows.Forms.Label m_LabelMode;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label4;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxMode;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxLeftTemperature;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_ComboBoxRightTemperature;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel1;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel2;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel3;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel4;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel5;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel6;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel7;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel8;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxRightDelta;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxRightLowerLimit;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxRightUpperLimit;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxLeftDelta;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxLeftLowerLimit;
    private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxLeftUpperLimit;
  }
}
