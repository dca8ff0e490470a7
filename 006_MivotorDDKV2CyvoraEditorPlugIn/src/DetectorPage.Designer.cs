using System.Windows.Forms;

namespace Mivotor.DDK.V2.Cyvora.EditorPlugIn
{
    partial class DetectorPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetectorPage));
            this.m_ErrorProvider = new ErrorProvider(this.components);
            this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_sepLineDetectorSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_SignalPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_sepLineSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_AcqParamPanel = new System.Windows.Forms.Panel();
            this.teboAcqOff = new System.Windows.Forms.TextBox();
            this.checkBoDetectorActive = new System.Windows.Forms.CheckBox();
            this.RangeLabelAcqOff = new System.Windows.Forms.Label();
            this.teboAcqOn = new System.Windows.Forms.TextBox();
            this.laAcqOff = new System.Windows.Forms.Label();
            this.laAcqOn = new System.Windows.Forms.Label();
            this.m_GasSettingsFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_sepLineGasSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_DetectorPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.laActiveDetectorType = new System.Windows.Forms.Label();
            this.laDetectorType = new System.Windows.Forms.Label();
            this.m_FlowLayoutDeviceInfos = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.labelEFCType = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.m_TableLayoutPanel.SuspendLayout();
            this.m_SignalPanel.SuspendLayout();
            this.m_AcqParamPanel.SuspendLayout();
            this.m_GasSettingsFlowPanel.SuspendLayout();
            this.m_FlowLayoutDeviceInfos.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // m_TableLayoutPanel
            // 
            resources.ApplyResources(this.m_TableLayoutPanel, "m_TableLayoutPanel");
            this.m_TableLayoutPanel.Controls.Add(this.m_sepLineDetectorSettings, 0, 1);
            this.m_TableLayoutPanel.Controls.Add(this.m_SignalPanel, 0, 0);
            this.m_TableLayoutPanel.Controls.Add(this.m_GasSettingsFlowPanel, 0, 3);
            this.m_TableLayoutPanel.Controls.Add(this.m_DetectorPanel, 0, 2);
            this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            // 
            // m_sepLineDetectorSettings
            // 
            this.m_sepLineDetectorSettings.BackColor = System.Drawing.Color.Transparent;
            this.m_TableLayoutPanel.SetColumnSpan(this.m_sepLineDetectorSettings, 2);
            this.m_sepLineDetectorSettings.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_sepLineDetectorSettings.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.m_sepLineDetectorSettings, "m_sepLineDetectorSettings");
            this.m_sepLineDetectorSettings.Name = "m_sepLineDetectorSettings";
            this.m_sepLineDetectorSettings.TabStop = false;
            // 
            // m_SignalPanel
            // 
            resources.ApplyResources(this.m_SignalPanel, "m_SignalPanel");
            this.m_TableLayoutPanel.SetColumnSpan(this.m_SignalPanel, 2);
            this.m_SignalPanel.Controls.Add(this.m_sepLineSettings);
            this.m_SignalPanel.Controls.Add(this.m_AcqParamPanel);
            this.m_SignalPanel.Name = "m_SignalPanel";
            // 
            // m_sepLineSettings
            // 
            this.m_sepLineSettings.BackColor = System.Drawing.Color.Transparent;
            this.m_sepLineSettings.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_sepLineSettings.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.m_sepLineSettings, "m_sepLineSettings");
            this.m_sepLineSettings.Name = "m_sepLineSettings";
            this.m_sepLineSettings.TabStop = false;
            // 
            // m_AcqParamPanel
            // 
            resources.ApplyResources(this.m_AcqParamPanel, "m_AcqParamPanel");
            this.m_AcqParamPanel.Controls.Add(this.teboAcqOff);
            this.m_AcqParamPanel.Controls.Add(this.checkBoDetectorActive);
            this.m_AcqParamPanel.Controls.Add(this.RangeLabelAcqOff);
            this.m_AcqParamPanel.Controls.Add(this.teboAcqOn);
            this.m_AcqParamPanel.Controls.Add(this.laAcqOff);
            this.m_AcqParamPanel.Controls.Add(this.laAcqOn);
            this.m_AcqParamPanel.Name = "m_AcqParamPanel";
            // 
            // teboAcqOff
            // 
            resources.ApplyResources(this.teboAcqOff, "teboAcqOff");
            this.teboAcqOff.Name = "teboAcqOff";
            // 
            // checkBoDetectorActive
            // 
            resources.ApplyResources(this.checkBoDetectorActive, "checkBoDetectorActive");
            this.checkBoDetectorActive.Name = "checkBoDetectorActive";
            this.checkBoDetectorActive.UseVisualStyleBackColor = true;
            // 
            // RangeLabelAcqOff
            // 
            resources.ApplyResources(this.RangeLabelAcqOff, "RangeLabelAcqOff");
            this.RangeLabelAcqOff.Name = "RangeLabelAcqOff";
            // 
            // teboAcqOn
            // 
            resources.ApplyResources(this.teboAcqOn, "teboAcqOn");
            this.teboAcqOn.Name = "teboAcqOn";
            // 
            // laAcqOff
            // 
            resources.ApplyResources(this.laAcqOff, "laAcqOff");
            this.laAcqOff.Name = "laAcqOff";
            // 
            // laAcqOn
            // 
            resources.ApplyResources(this.laAcqOn, "laAcqOn");
            this.laAcqOn.Name = "laAcqOn";
            // 
            // m_GasSettingsFlowPanel
            // 
            resources.ApplyResources(this.m_GasSettingsFlowPanel, "m_GasSettingsFlowPanel");
            this.m_TableLayoutPanel.SetColumnSpan(this.m_GasSettingsFlowPanel, 2);
            this.m_GasSettingsFlowPanel.Controls.Add(this.m_sepLineGasSettings);
            this.m_GasSettingsFlowPanel.Name = "m_GasSettingsFlowPanel";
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
            // m_DetectorPanel
            // 
            resources.ApplyResources(this.m_DetectorPanel, "m_DetectorPanel");
            this.m_DetectorPanel.Name = "m_DetectorPanel";
            // 
            // laActiveDetectorType
            // 
            resources.ApplyResources(this.laActiveDetectorType, "laActiveDetectorType");
            this.laActiveDetectorType.Name = "laActiveDetectorType";
            // 
            // laDetectorType
            // 
            resources.ApplyResources(this.laDetectorType, "laDetectorType");
            this.laDetectorType.Name = "laDetectorType";
            // 
            // m_FlowLayoutDeviceInfos
            // 
            this.m_FlowLayoutDeviceInfos.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laDetectorType);
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.laActiveDetectorType);
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.label1);
            this.m_FlowLayoutDeviceInfos.Controls.Add(this.labelEFCType);
            resources.ApplyResources(this.m_FlowLayoutDeviceInfos, "m_FlowLayoutDeviceInfos");
            this.m_FlowLayoutDeviceInfos.Name = "m_FlowLayoutDeviceInfos";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelEFCType
            // 
            resources.ApplyResources(this.labelEFCType, "labelEFCType");
            this.labelEFCType.Name = "labelEFCType";
            // 
            // DetectorPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_FlowLayoutDeviceInfos);
            this.Controls.Add(this.m_TableLayoutPanel);
            this.Name = "DetectorPage";
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.m_TableLayoutPanel.ResumeLayout(false);
            this.m_TableLayoutPanel.PerformLayout();
            this.m_SignalPanel.ResumeLayout(false);
            this.m_AcqParamPanel.ResumeLayout(false);
            this.m_AcqParamPanel.PerformLayout();
            this.m_GasSettingsFlowPanel.ResumeLayout(false);
            this.m_FlowLayoutDeviceInfos.ResumeLayout(false);
            this.m_FlowLayoutDeviceInfos.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private ErrorProvider m_ErrorProvider;
        private TableLayoutPanel m_TableLayoutPanel;
        private FlowLayoutPanel m_DetectorPanel;
        private FlowLayoutPanel m_SignalPanel;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_sepLineDetectorSettings;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_sepLineSettings;
        private Panel m_AcqParamPanel;
        private TextBox teboAcqOff;
        private CheckBox checkBoDetectorActive;
        private Label RangeLabelAcqOff;
        private TextBox teboAcqOn;
        private Label laAcqOff;
        private Label laAcqOn;
        private FlowLayoutPanel m_FlowLayoutDeviceInfos;
        private Label laDetectorType;
        private Label laActiveDetectorType;
        private FlowLayoutPanel m_GasSettingsFlowPanel;
        private Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine m_sepLineGasSettings;
        private Label label1;
        private Label labelEFCType;
    }

}
