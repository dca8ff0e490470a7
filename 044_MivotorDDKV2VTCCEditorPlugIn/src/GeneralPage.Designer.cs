using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn
{
  partial class GeneralPage
  {
    private IContainer components;
    private TemperatureControl m_tcontrolCC;
    private TemperatureControl m_tcontrolPCC;
    private Label m_LabelEquilibrationTime;
    private Label m_LabelReadyTempDelta;
    private Label m_LabelTemperature;
    private Label m_LabelTempCtrl;
    private Label m_LabelPHTempCtrl;
    private Label m_LabelPHEquilibrationTime;
    private Label m_LabelPHReadyTempDelta;
    private Label m_LabelPHTemperature;
    private TemperatureControl m_tcontrolPrehA;
    private TemperatureControl m_tcontrolPrehB;
    private SeparatorLine m_SeparatorPCC;
    private SeparatorLine m_SeparatorPreHeater;
    private SeparatorLine m_SeparatorCC;
    private Label m_LabelMode;
    private Label m_LabelFanSpeed;
    private Label m_LabelColumnTempWarning;
    private ErrorProvider m_WarningColumnTemperature;
    private RadioButton m_rabuAdvanced;
    private RadioButton m_rabuEasy;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(GeneralPage));
      this.m_SeparatorCC = new SeparatorLine();
      this.m_SeparatorPCC = new SeparatorLine();
      this.m_SeparatorPreHeater = new SeparatorLine();
      this.m_LabelEquilibrationTime = new Label();
      this.m_LabelReadyTempDelta = new Label();
      this.m_LabelTemperature = new Label();
      this.m_LabelTempCtrl = new Label();
      this.m_LabelPHTempCtrl = new Label();
      this.m_LabelPHEquilibrationTime = new Label();
      this.m_LabelPHReadyTempDelta = new Label();
      this.m_LabelPHTemperature = new Label();
      this.m_LabelMode = new Label();
      this.m_LabelFanSpeed = new Label();
      this.m_LabelColumnTempWarning = new Label();
      this.m_WarningColumnTemperature = new ErrorProvider(this.components);
      this.m_rabuAdvanced = new RadioButton();
      this.m_rabuEasy = new RadioButton();
      this.m_tcontrolPrehB = new TemperatureControl();
      this.m_tcontrolPrehA = new TemperatureControl();
      this.m_tcontrolPCC = new TemperatureControl();
      this.m_tcontrolCC = new TemperatureControl();
      ((ISupportInitialize)(this.m_WarningColumnTemperature)).BeginInit();
      this.SuspendLayout();
      // 
      // m_SeparatorCC
      // 
      this.m_SeparatorCC.BackColor = Color.Transparent;
      this.m_SeparatorCC.LineColor = Color.LightGray;
      resources.ApplyResources(this.m_SeparatorCC, "m_SeparatorCC");
      this.m_SeparatorCC.Name = "m_SeparatorCC";
      this.m_SeparatorCC.TabStop = false;
      // 
      // m_SeparatorPCC
      // 
      this.m_SeparatorPCC.BackColor = Color.Transparent;
      this.m_SeparatorPCC.LineColor = Color.LightGray;
      resources.ApplyResources(this.m_SeparatorPCC, "m_SeparatorPCC");
      this.m_SeparatorPCC.Name = "m_SeparatorPCC";
      this.m_SeparatorPCC.TabStop = false;
      // 
      // m_SeparatorPreHeater
      // 
      this.m_SeparatorPreHeater.BackColor = Color.Transparent;
      this.m_SeparatorPreHeater.LineColor = Color.LightGray;
      resources.ApplyResources(this.m_SeparatorPreHeater, "m_SeparatorPreHeater");
      this.m_SeparatorPreHeater.Name = "m_SeparatorPreHeater";
      this.m_SeparatorPreHeater.TabStop = false;
      // 
      // m_LabelEquilibrationTime
      // 
      resources.ApplyResources(this.m_LabelEquilibrationTime, "m_LabelEquilibrationTime");
      this.m_LabelEquilibrationTime.Name = "m_LabelEquilibrationTime";
      // 
      // m_LabelReadyTempDelta
      // 
      resources.ApplyResources(this.m_LabelReadyTempDelta, "m_LabelReadyTempDelta");
      this.m_LabelReadyTempDelta.Name = "m_LabelReadyTempDelta";
      // 
      // m_LabelTemperature
      // 
      resources.ApplyResources(this.m_LabelTemperature, "m_LabelTemperature");
      this.m_LabelTemperature.Name = "m_LabelTemperature";
      // 
      // m_LabelTempCtrl
      // 
      resources.ApplyResources(this.m_LabelTempCtrl, "m_LabelTempCtrl");
      this.m_LabelTempCtrl.Name = "m_LabelTempCtrl";
      // 
      // m_LabelPHTempCtrl
      // 
      resources.ApplyResources(this.m_LabelPHTempCtrl, "m_LabelPHTempCtrl");
      this.m_LabelPHTempCtrl.Name = "m_LabelPHTempCtrl";
      // 
      // m_LabelPHEquilibrationTime
      // 
      resources.ApplyResources(this.m_LabelPHEquilibrationTime, "m_LabelPHEquilibrationTime");
      this.m_LabelPHEquilibrationTime.Name = "m_LabelPHEquilibrationTime";
      // 
      // m_LabelPHReadyTempDelta
      // 
      resources.ApplyResources(this.m_LabelPHReadyTempDelta, "m_LabelPHReadyTempDelta");
      this.m_LabelPHReadyTempDelta.Name = "m_LabelPHReadyTempDelta";
      // 
      // m_LabelPHTemperature
      // 
      resources.ApplyResources(this.m_LabelPHTemperature, "m_LabelPHTemperature");
      this.m_LabelPHTemperature.Name = "m_LabelPHTemperature";
      // 
      // m_LabelMode
      // 
      resources.ApplyResources(this.m_LabelMode, "m_LabelMode");
      this.m_LabelMode.Name = "m_LabelMode";
      // 
      // m_LabelFanSpeed
      // 
      resources.ApplyResources(this.m_LabelFanSpeed, "m_LabelFanSpeed");
      this.m_LabelFanSpeed.Name = "m_LabelFanSpeed";
      // 
      // m_LabelColumnTempWarning
      // 
      resources.ApplyResources(this.m_LabelColumnTempWarning, "m_LabelColumnTempWarning");
      this.m_LabelColumnTempWarning.Name = "m_LabelColumnTempWarning";
      // 
      // m_WarningColumnTemperature
      // 
      this.m_WarningColumnTemperature.ContainerControl = this;
      // 
      // m_rabuAdvanced
      // 
      resources.ApplyResources(this.m_rabuAdvanced, "m_rabuAdvanced");
      this.m_rabuAdvanced.Name = "m_rabuAdvanced";
      this.m_rabuAdvanced.TabStop = true;
      this.m_rabuAdvanced.UseVisualStyleBackColor = true;
      // 
      // m_rabuEasy
      // 
      resources.ApplyResources(this.m_rabuEasy, "m_rabuEasy");
      this.m_rabuEasy.Name = "m_rabuEasy";
      this.m_rabuEasy.TabStop = true;
      this.m_rabuEasy.UseVisualStyleBackColor = true;
      this.m_rabuEasy.CheckedChanged += new System.EventHandler(this.EasyCheckedChanged);
      // 
      // m_tcontrolPrehB
      // 
      this.m_tcontrolPrehB.AdvancedModeVisibility = true;
      this.m_tcontrolPrehB.BackColor = Color.FromArgb(240, 210, 170);
      resources.ApplyResources(this.m_tcontrolPrehB, "m_tcontrolPrehB");
      this.m_tcontrolPrehB.ModuleName = "Preht_Right";
      this.m_tcontrolPrehB.Name = "m_tcontrolPrehB";
      this.m_tcontrolPrehB.RangeVisible = true;
      this.m_tcontrolPrehB.ShowHelpBubbles = true;
      this.m_tcontrolPrehB.ShowModeBox = false;
      this.m_tcontrolPrehB.PreviewKeyDown += new PreviewKeyDownEventHandler(this.TempControlPreviewKeyDown);
      // 
      // m_tcontrolPrehA
      // 
      this.m_tcontrolPrehA.AdvancedModeVisibility = true;
      this.m_tcontrolPrehA.BackColor = Color.FromArgb(180, 220, 190);
      resources.ApplyResources(this.m_tcontrolPrehA, "m_tcontrolPrehA");
      this.m_tcontrolPrehA.ModuleName = "Preht_Left";
      this.m_tcontrolPrehA.Name = "m_tcontrolPrehA";
      this.m_tcontrolPrehA.RangeVisible = false;
      this.m_tcontrolPrehA.ShowHelpBubbles = true;
      this.m_tcontrolPrehA.ShowModeBox = false;
      this.m_tcontrolPrehA.PreviewKeyDown += new PreviewKeyDownEventHandler(this.TempControlPreviewKeyDown);
      // 
      // m_tcontrolPCC
      // 
      this.m_tcontrolPCC.AdvancedModeVisibility = true;
      this.m_tcontrolPCC.BackColor = Color.LightBlue;
      resources.ApplyResources(this.m_tcontrolPCC, "m_tcontrolPCC");
      this.m_tcontrolPCC.ModuleName = "PCC";
      this.m_tcontrolPCC.Name = "m_tcontrolPCC";
      this.m_tcontrolPCC.RangeVisible = true;
      this.m_tcontrolPCC.ShowHelpBubbles = true;
      this.m_tcontrolPCC.ShowModeBox = false;
      this.m_tcontrolPCC.PreviewKeyDown += new PreviewKeyDownEventHandler(this.TempControlPreviewKeyDown);
      // 
      // m_tcontrolCC
      // 
      this.m_tcontrolCC.AdvancedModeVisibility = true;
      this.m_tcontrolCC.BackColor = Color.LightGray;
      resources.ApplyResources(this.m_tcontrolCC, "m_tcontrolCC");
      this.m_tcontrolCC.ModuleName = "CC";
      this.m_tcontrolCC.Name = "m_tcontrolCC";
      this.m_tcontrolCC.RangeVisible = true;
      this.m_tcontrolCC.ShowHelpBubbles = true;
      this.m_tcontrolCC.ShowModeBox = true;
      this.m_tcontrolCC.PreviewKeyDown += new PreviewKeyDownEventHandler(this.TempControlPreviewKeyDown);
      // 
      // GeneralPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.AutoValidate = AutoValidate.Disable;
      this.Controls.Add(this.m_rabuAdvanced);
      this.Controls.Add(this.m_rabuEasy);
      this.Controls.Add(this.m_LabelColumnTempWarning);
      this.Controls.Add(this.m_LabelFanSpeed);
      this.Controls.Add(this.m_tcontrolPrehB);
      this.Controls.Add(this.m_LabelMode);
      this.Controls.Add(this.m_tcontrolPrehA);
      this.Controls.Add(this.m_tcontrolPCC);
      this.Controls.Add(this.m_LabelPHTempCtrl);
      this.Controls.Add(this.m_LabelPHEquilibrationTime);
      this.Controls.Add(this.m_LabelPHReadyTempDelta);
      this.Controls.Add(this.m_LabelPHTemperature);
      this.Controls.Add(this.m_LabelTempCtrl);
      this.Controls.Add(this.m_SeparatorPreHeater);
      this.Controls.Add(this.m_LabelEquilibrationTime);
      this.Controls.Add(this.m_LabelReadyTempDelta);
      this.Controls.Add(this.m_LabelTemperature);
      this.Controls.Add(this.m_SeparatorPCC);
      this.Controls.Add(this.m_tcontrolCC);
      this.Controls.Add(this.m_SeparatorCC);
      this.Name = "GeneralPage";
      ((ISupportInitialize)(this.m_WarningColumnTemperature)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
