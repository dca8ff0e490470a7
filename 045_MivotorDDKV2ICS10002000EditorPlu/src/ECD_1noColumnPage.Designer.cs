namespace Mivotor.DDK.V2.ICS1000_2000.EditorPlugIn
{
  partial class ECD_1noColumnPage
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ECD_1noColumnPage));
      this.temperatureGroup = new System.Windows.Forms.GroupBox();
      this.propertyRangeLabel2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
      this.cellTemperature = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown();
      this.label2 = new System.Windows.Forms.Label();
      this.autozero = new System.Windows.Forms.ComboBox();
      this.label4 = new System.Windows.Forms.Label();
      this.dataCollectionRate = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.m_ChannelControl = new Mivotor.DDK.V2.CommonPages.Channels.ChannelControl();
      this.temperatureGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cellTemperature)).BeginInit();
      this.SuspendLayout();
      // 
      // temperatureGroup
      // 
      this.temperatureGroup.Controls.Add(this.propertyRangeLabel2);
      this.temperatureGroup.Controls.Add(this.cellTemperature);
      this.temperatureGroup.Controls.Add(this.label2);
      resources.ApplyResources(this.temperatureGroup, "temperatureGroup");
      this.temperatureGroup.Name = "temperatureGroup";
      this.temperatureGroup.TabStop = false;
      // 
      // propertyRangeLabel2
      // 
      resources.ApplyResources(this.propertyRangeLabel2, "propertyRangeLabel2");
      this.propertyRangeLabel2.Name = "propertyRangeLabel2";
      this.propertyRangeLabel2.SymbolPath = "CellTemperature.Nominal";
      // 
      // cellTemperature
      // 
      resources.ApplyResources(this.cellTemperature, "cellTemperature");
      this.cellTemperature.Name = "cellTemperature";
      this.cellTemperature.SymbolPath = "CellTemperature.Nominal";
      this.cellTemperature.Enter += new System.EventHandler(this.OnNumericUpDownControlEnter);
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // autozero
      // 
      this.autozero.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.autozero.FormattingEnabled = true;
      resources.ApplyResources(this.autozero, "autozero");
      this.autozero.Name = "autozero";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // dataCollectionRate
      // 
      this.dataCollectionRate.FormattingEnabled = true;
      resources.ApplyResources(this.dataCollectionRate, "dataCollectionRate");
      this.dataCollectionRate.Name = "dataCollectionRate";
      this.dataCollectionRate.SymbolPath = "Data_Collection_Rate";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // m_ChannelControl
      // 
      resources.ApplyResources(this.m_ChannelControl, "m_ChannelControl");
      this.m_ChannelControl.Name = "m_ChannelControl";
      this.m_ChannelControl.NoDetector = false;
      // 
      // ECD_1noColumnPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_ChannelControl);
      this.Controls.Add(this.temperatureGroup);
      this.Controls.Add(this.autozero);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.dataCollectionRate);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label1);
      this.Name = "ECD_1noColumnPage";
      this.temperatureGroup.ResumeLayout(false);
      this.temperatureGroup.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cellTemperature)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.GroupBox temperatureGroup;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepNumericUpDown cellTemperature;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox autozero;
    private System.Windows.Forms.Label label4;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox dataCollectionRate;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label1;
    private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel2;
    private Mivotor.DDK.V2.CommonPages.Channels.ChannelControl m_ChannelControl;
  }
}
