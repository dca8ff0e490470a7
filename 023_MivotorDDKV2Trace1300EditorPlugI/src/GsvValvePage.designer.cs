using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn {
  partial class GsvValvePage {
    private System.ComponentModel.IContainer components;
  #region Component Designer generated code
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

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GsvValvePage));
      this.m_sepLineGasSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
      this.btnSetDefaultValues = new System.Windows.Forms.Button();
      this.m_TableLayout = new System.Windows.Forms.TableLayoutPanel();
      this.m_InitialStateFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
      this.m_RunTimeSeperatorLine = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
      this.m_TableLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_sepLineGasSettings
      // 
      this.m_sepLineGasSettings.BackColor = System.Drawing.Color.Transparent;
      this.m_sepLineGasSettings.ForeColor = System.Drawing.SystemColors.Desktop;
      this.m_sepLineGasSettings.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.m_sepLineGasSettings, "m_sepLineGasSettings");
      this.m_sepLineGasSettings.Name = "m_sepLineGasSettings";
      this.m_sepLineGasSettings.TabStop = false;
      // 
      // btnSetDefaultValues
      // 
      resources.ApplyResources(this.btnSetDefaultValues, "btnSetDefaultValues");
      this.btnSetDefaultValues.Name = "btnSetDefaultValues";
      this.btnSetDefaultValues.UseVisualStyleBackColor = true;
      this.btnSetDefaultValues.Click += new System.EventHandler(this.btnSetDefaultValues_Click);
      // 
      // m_TableLayout
      // 
      resources.ApplyResources(this.m_TableLayout, "m_TableLayout");
      this.m_TableLayout.Controls.Add(this.m_InitialStateFlowPanel, 0, 0);
      this.m_TableLayout.Controls.Add(this.m_RunTimeSeperatorLine, 0, 1);
      this.m_TableLayout.Name = "m_TableLayout";
      // 
      // m_InitialStateFlowPanel
      // 
      resources.ApplyResources(this.m_InitialStateFlowPanel, "m_InitialStateFlowPanel");
      this.m_InitialStateFlowPanel.Name = "m_InitialStateFlowPanel";
      // 
      // m_RunTimeSeperatorLine
      // 
      resources.ApplyResources(this.m_RunTimeSeperatorLine, "m_RunTimeSeperatorLine");
      this.m_RunTimeSeperatorLine.BackColor = System.Drawing.Color.Transparent;
      this.m_RunTimeSeperatorLine.ForeColor = System.Drawing.SystemColors.Desktop;
      this.m_RunTimeSeperatorLine.LineColor = System.Drawing.Color.LightGray;
      this.m_RunTimeSeperatorLine.Name = "m_RunTimeSeperatorLine";
      this.m_RunTimeSeperatorLine.TabStop = false;
      // 
      // GsvValvePage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.btnSetDefaultValues);
      this.Controls.Add(this.m_sepLineGasSettings);
      this.Controls.Add(this.m_TableLayout);
      this.Name = "GsvValvePage";
      this.m_TableLayout.ResumeLayout(false);
      this.m_TableLayout.PerformLayout();
      this.ResumeLayout(false);

    }
  #endregion

    private SeparatorLine m_sepLineGasSettings;
    private System.Windows.Forms.TableLayoutPanel m_TableLayout;
    private System.Windows.Forms.FlowLayoutPanel m_InitialStateFlowPanel;
    private SeparatorLine m_RunTimeSeperatorLine;
    private System.Windows.Forms.Button btnSetDefaultValues;
  }
}
