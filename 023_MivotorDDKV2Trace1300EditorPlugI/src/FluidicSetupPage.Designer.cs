namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
  using Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

  partial class FluidicSetupPage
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FluidicSetupPage));
      this.laInlets = new System.Windows.Forms.Label();
      this.separatorLine1 = new SeparatorLine();
      this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.laDetectors = new System.Windows.Forms.Label();
      this.m_CheckLiboDetectors = new System.Windows.Forms.CheckedListBox();
      this.laListOfColumns = new System.Windows.Forms.Label();
      this.inletPanel = new System.Windows.Forms.Panel();
      this.m_CheckLiboInlets = new System.Windows.Forms.CheckedListBox();
      this.columnPanel = new System.Windows.Forms.Panel();
      this.m_CheckLiboColumns = new System.Windows.Forms.CheckedListBox();
      this.detectorPanel = new System.Windows.Forms.Panel();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.chkParametersOnly = new PropertyStepCheckBox();
      this.chkSpecifyOven = new System.Windows.Forms.CheckBox();
      this.chkSpecifyTimedEvents = new System.Windows.Forms.CheckBox();
      this.chkSpecifyAuxHeaters = new System.Windows.Forms.CheckBox();
      this.separatorLine2 = new SeparatorLine();
      this.chkUseDefaultValues = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
      this.inletPanel.SuspendLayout();
      this.columnPanel.SuspendLayout();
      this.detectorPanel.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      //
      // laInlets
      //
      resources.ApplyResources(this.laInlets, "laInlets");
      this.laInlets.Name = "laInlets";
      //
      // separatorLine1
      //
      this.separatorLine1.BackColor = System.Drawing.Color.Transparent;
      this.separatorLine1.ForeColor = System.Drawing.SystemColors.Desktop;
      this.separatorLine1.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.separatorLine1, "separatorLine1");
      this.separatorLine1.Name = "separatorLine1";
      this.separatorLine1.TabStop = false;
      //
      // m_ErrorProvider
      //
      this.m_ErrorProvider.ContainerControl = this;
      //
      // laDetectors
      //
      resources.ApplyResources(this.laDetectors, "laDetectors");
      this.laDetectors.Name = "laDetectors";
      //
      // m_CheckLiboDetectors
      //
      resources.ApplyResources(this.m_CheckLiboDetectors, "m_CheckLiboDetectors");
      this.m_CheckLiboDetectors.CheckOnClick = true;
      this.m_CheckLiboDetectors.FormattingEnabled = true;
      this.m_CheckLiboDetectors.Name = "m_CheckLiboDetectors";
      this.m_CheckLiboDetectors.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.liboDetectors_ItemCheck);
      //
      // laListOfColumns
      //
      resources.ApplyResources(this.laListOfColumns, "laListOfColumns");
      this.laListOfColumns.Name = "laListOfColumns";
      //
      // inletPanel
      //
      this.inletPanel.Controls.Add(this.laInlets);
      this.inletPanel.Controls.Add(this.m_CheckLiboInlets);
      resources.ApplyResources(this.inletPanel, "inletPanel");
      this.inletPanel.Name = "inletPanel";
      //
      // m_CheckLiboInlets
      //
      resources.ApplyResources(this.m_CheckLiboInlets, "m_CheckLiboInlets");
      this.m_CheckLiboInlets.CheckOnClick = true;
      this.m_CheckLiboInlets.FormattingEnabled = true;
      this.m_CheckLiboInlets.Name = "m_CheckLiboInlets";
      this.m_CheckLiboInlets.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CheckLiboInlets_ItemCheck);
      this.m_CheckLiboInlets.Validating += new System.ComponentModel.CancelEventHandler(this.CheckLiboInlets_Validating);
      this.m_CheckLiboInlets.Validated += new System.EventHandler(this.CheckLiboInlets_Validated);
      //
      // columnPanel
      //
      this.columnPanel.Controls.Add(this.laListOfColumns);
      this.columnPanel.Controls.Add(this.m_CheckLiboColumns);
      resources.ApplyResources(this.columnPanel, "columnPanel");
      this.columnPanel.Name = "columnPanel";
      //
      // m_CheckLiboColumns
      //
      resources.ApplyResources(this.m_CheckLiboColumns, "m_CheckLiboColumns");
      this.m_CheckLiboColumns.CheckOnClick = true;
      this.m_CheckLiboColumns.FormattingEnabled = true;
      this.m_CheckLiboColumns.Name = "m_CheckLiboColumns";
      this.m_CheckLiboColumns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CheckLiboColumns_ItemCheck);
      this.m_CheckLiboColumns.Validating += new System.ComponentModel.CancelEventHandler(this.CheckLiboColumns_Validating);
      this.m_CheckLiboColumns.Validated += new System.EventHandler(this.CheckLiboColumns_Validated);
      //
      // detectorPanel
      //
      this.detectorPanel.Controls.Add(this.laDetectors);
      this.detectorPanel.Controls.Add(this.m_CheckLiboDetectors);
      resources.ApplyResources(this.detectorPanel, "detectorPanel");
      this.detectorPanel.Name = "detectorPanel";
      //
      // flowLayoutPanel1
      //
      this.flowLayoutPanel1.Controls.Add(this.inletPanel);
      this.flowLayoutPanel1.Controls.Add(this.columnPanel);
      this.flowLayoutPanel1.Controls.Add(this.detectorPanel);
      this.flowLayoutPanel1.Controls.Add(this.chkParametersOnly);
      this.flowLayoutPanel1.Controls.Add(this.chkSpecifyOven);
      this.flowLayoutPanel1.Controls.Add(this.chkSpecifyTimedEvents);
      this.flowLayoutPanel1.Controls.Add(this.chkSpecifyAuxHeaters);
      resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      //
      // chkParametersOnly
      //
      resources.ApplyResources(this.chkParametersOnly, "chkParametersOnly");
      this.chkParametersOnly.Name = "chkParametersOnly";
      this.chkParametersOnly.SymbolPath = "SendParametersOnly";
      this.chkParametersOnly.UseVisualStyleBackColor = true;
      //
      // chkSpecifyOven
      //
      resources.ApplyResources(this.chkSpecifyOven, "chkSpecifyOven");
      this.chkSpecifyOven.Checked = true;
      this.chkSpecifyOven.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSpecifyOven.Name = "chkSpecifyOven";
      this.chkSpecifyOven.UseVisualStyleBackColor = true;
      //
      // chkSpecifyTimedEvents
      //
      resources.ApplyResources(this.chkSpecifyTimedEvents, "chkSpecifyTimedEvents");
      this.chkSpecifyTimedEvents.Checked = true;
      this.chkSpecifyTimedEvents.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSpecifyTimedEvents.Name = "chkSpecifyTimedEvents";
      this.chkSpecifyTimedEvents.UseVisualStyleBackColor = true;
      //
      // chkSpecifyAuxHeaters
      //
      resources.ApplyResources(this.chkSpecifyAuxHeaters, "chkSpecifyAuxHeaters");
      this.chkSpecifyAuxHeaters.Checked = true;
      this.chkSpecifyAuxHeaters.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSpecifyAuxHeaters.Name = "chkSpecifyAuxHeaters";
      this.chkSpecifyAuxHeaters.UseVisualStyleBackColor = true;
      //
      // separatorLine2
      //
      this.separatorLine2.BackColor = System.Drawing.Color.Transparent;
      this.separatorLine2.ForeColor = System.Drawing.SystemColors.Desktop;
      this.separatorLine2.LineColor = System.Drawing.Color.LightGray;
      resources.ApplyResources(this.separatorLine2, "separatorLine2");
      this.separatorLine2.Name = "separatorLine2";
      this.separatorLine2.TabStop = false;
      //
      // chkUseDefaultValues
      //
      resources.ApplyResources(this.chkUseDefaultValues, "chkUseDefaultValues");
      this.chkUseDefaultValues.Name = "chkUseDefaultValues";
      this.chkUseDefaultValues.UseVisualStyleBackColor = true;
      //
      // FluidicSetupPage
      //
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.chkUseDefaultValues);
      this.Controls.Add(this.separatorLine2);
      this.Controls.Add(this.flowLayoutPanel1);
      this.Controls.Add(this.separatorLine1);
      this.Name = "FluidicSetupPage";
      ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
      this.inletPanel.ResumeLayout(false);
      this.inletPanel.PerformLayout();
      this.columnPanel.ResumeLayout(false);
      this.columnPanel.PerformLayout();
      this.detectorPanel.ResumeLayout(false);
      this.detectorPanel.PerformLayout();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label laInlets;
    private SeparatorLine separatorLine1;
    private System.Windows.Forms.ErrorProvider m_ErrorProvider;
    private System.Windows.Forms.Label laDetectors;
    private System.Windows.Forms.CheckedListBox m_CheckLiboDetectors;
    private System.Windows.Forms.Label laListOfColumns;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Panel inletPanel;
    private System.Windows.Forms.Panel columnPanel;
    private System.Windows.Forms.Panel detectorPanel;
    private System.Windows.Forms.CheckedListBox m_CheckLiboInlets;
    private System.Windows.Forms.CheckedListBox m_CheckLiboColumns;
    private SeparatorLine separatorLine2;
    private System.Windows.Forms.CheckBox chkUseDefaultValues;
    private PropertyStepCheckBox chkParametersOnly;
    private System.Windows.Forms.CheckBox chkSpecifyOven;
    private System.Windows.Forms.CheckBox chkSpecifyTimedEvents;
    private System.Windows.Forms.CheckBox chkSpecifyAuxHeaters;
  }
}
