using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

namespace Mivotor.DDK.V2.CalreNix.EditorPlugIn
{
    partial class Options215LiquidHandler
    {
        private System.ComponentModel.IContainer components;
        private Label m_LabelInjectMode;
        private PropertyStepComboBox m_ComboBoxInjectMode;
        private Panel m_PanelInjectParam;
        private SeparatorLine m_SeparatorLineInjectParameters;
        private PropertyStepComboBox m_ComboBoxZSpeed;
        private PropertyRangeLabel m_RangeLabelZSpeed;
        private Label m_LabelZSpeed;
        private PropertyRangeLabel m_RangeLabelSyringeSpeed;
        private PropertyRangeLabel m_RangeLabelSampleHeight;
        private Label m_LabelSampleHeight;
        private PropertyStepTextBox m_TextBoxSampleHeight;
        private Label m_LabelSyringeSpeed;
        private PropertyStepTextBox m_TextBoxSyringeSpeed;
        private PropertyRangeLabel m_RangeLabelSampleFactor;
        private PropertyStepTextBox m_TextBoxSampleFactor;
        private Label m_LabelSampleFactor;
        private PropertyRangeLabel m_RangeLabelIntoLoopFactor;
        private PropertyStepTextBox m_TextBoxIntoLoopFactor;
        private Label m_LabelIntoLoopFactor;
        private PropertyRangeLabel m_RangeLabelPushVolume;
        private PropertyStepTextBox m_TextBoxPushVolume;
        private Label m_LabelPushVolume;
        private PropertyRangeLabel m_RangeLabelPostWashVolume;
        private Label m_LabelPostWashVolume;
        private PropertyStepTextBox m_TextBoxPostWashVolume;
        private PropertyRangeLabel m_RangeLabelPreWashVolume;
        private Label m_LabelPreWashVolume;
        private PropertyStepTextBox m_TextBoxPreWashVolume;
        private SeparatorLine m_SeparatorLineLoopWash;
        private PropertyRangeLabel m_RangeLabelWashVolume;
        private Label m_LabelWashVolume;
        private PropertyStepTextBox m_TextBoxWashVolume;
        private SeparatorLine separatorLine1;
        private Label m_LabelWashCycle;
        private Label m_RangeLabelWashTime;
        private TextBox m_TextBoxWashTime;
        private ComboBox m_ComboBoxWashCycle;
        private Label m_LabelWashTime;
        private SeparatorLine m_SeparatorLineSpeedParams;
        private PropertyRangeLabel m_RangeLabelWashSpeed;
        private Label m_LabelWashSpeed;
        private PropertyStepTextBox m_TextBoxWashSpeed;
        private Label m_LabelCustomModeWarning;
        private ErrorProvider m_ErrorProvider;
        private Panel m_PanelOverInjectMode;
        private TextBox m_TextBoxInjectMode;
        private Label m_LabelModifiedWarning;
        private Label m_LabelNoInjectModeWarning;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options215LiquidHandler));
            this.m_LabelInjectMode = new Label();
            this.m_ComboBoxInjectMode = new PropertyStepComboBox();
            this.m_PanelInjectParam = new Panel();
            this.m_LabelSampleFactor = new Label();
            this.m_LabelPushVolume = new Label();
            this.m_TextBoxSampleFactor = new PropertyStepTextBox();
            this.m_RangeLabelSampleFactor = new PropertyRangeLabel();
            this.m_TextBoxPushVolume = new PropertyStepTextBox();
            this.m_RangeLabelPushVolume = new PropertyRangeLabel();
            this.m_SeparatorLineSpeedParams = new SeparatorLine();
            this.m_RangeLabelWashSpeed = new PropertyRangeLabel();
            this.m_LabelWashSpeed = new Label();
            this.m_TextBoxWashSpeed = new PropertyStepTextBox();
            this.m_RangeLabelWashTime = new Label();
            this.m_LabelIntoLoopFactor = new Label();
            this.m_TextBoxWashTime = new TextBox();
            this.m_TextBoxIntoLoopFactor = new PropertyStepTextBox();
            this.m_RangeLabelIntoLoopFactor = new PropertyRangeLabel();
            this.m_ComboBoxWashCycle = new ComboBox();
            this.m_LabelWashTime = new Label();
            this.m_LabelWashCycle = new Label();
            this.m_RangeLabelWashVolume = new PropertyRangeLabel();
            this.m_RangeLabelPostWashVolume = new PropertyRangeLabel();
            this.m_LabelWashVolume = new Label();
            this.m_LabelPostWashVolume = new Label();
            this.m_TextBoxWashVolume = new PropertyStepTextBox();
            this.m_TextBoxPostWashVolume = new PropertyStepTextBox();
            this.separatorLine1 = new SeparatorLine();
            this.m_RangeLabelPreWashVolume = new PropertyRangeLabel();
            this.m_LabelPreWashVolume = new Label();
            this.m_TextBoxPreWashVolume = new PropertyStepTextBox();
            this.m_SeparatorLineLoopWash = new SeparatorLine();
            this.m_ComboBoxZSpeed = new PropertyStepComboBox();
            this.m_RangeLabelZSpeed = new PropertyRangeLabel();
            this.m_LabelZSpeed = new Label();
            this.m_RangeLabelSyringeSpeed = new PropertyRangeLabel();
            this.m_RangeLabelSampleHeight = new PropertyRangeLabel();
            this.m_LabelSampleHeight = new Label();
            this.m_TextBoxSampleHeight = new PropertyStepTextBox();
            this.m_LabelSyringeSpeed = new Label();
            this.m_TextBoxSyringeSpeed = new PropertyStepTextBox();
            this.m_SeparatorLineInjectParameters = new SeparatorLine();
            this.m_LabelCustomModeWarning = new Label();
            this.m_ErrorProvider = new ErrorProvider(this.components);
            this.m_PanelOverInjectMode = new Panel();
            this.m_TextBoxInjectMode = new TextBox();
            this.m_LabelModifiedWarning = new Label();
            this.m_LabelNoInjectModeWarning = new Label();
            this.m_PanelInjectParam.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.m_PanelOverInjectMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_LabelInjectMode
            // 
            resources.ApplyResources(this.m_LabelInjectMode, "m_LabelInjectMode");
            this.m_LabelInjectMode.Name = "m_LabelInjectMode";
            // 
            // m_ComboBoxInjectMode
            // 
            this.m_ComboBoxInjectMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_ComboBoxInjectMode.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxInjectMode, "m_ComboBoxInjectMode");
            this.m_ComboBoxInjectMode.Name = "m_ComboBoxInjectMode";
            this.m_ComboBoxInjectMode.SymbolPath = "InjectMode";
            // 
            // m_PanelInjectParam
            // 
            this.m_PanelInjectParam.Controls.Add(this.m_LabelSampleFactor);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelPushVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxSampleFactor);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelSampleFactor);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxPushVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelPushVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_SeparatorLineSpeedParams);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelWashSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelWashSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxWashSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelWashTime);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelIntoLoopFactor);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxWashTime);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxIntoLoopFactor);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelIntoLoopFactor);
            this.m_PanelInjectParam.Controls.Add(this.m_ComboBoxWashCycle);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelWashTime);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelWashCycle);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelPostWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelPostWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxPostWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.separatorLine1);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelPreWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelPreWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxPreWashVolume);
            this.m_PanelInjectParam.Controls.Add(this.m_SeparatorLineLoopWash);
            this.m_PanelInjectParam.Controls.Add(this.m_ComboBoxZSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelZSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelZSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelSyringeSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_RangeLabelSampleHeight);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelSampleHeight);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxSampleHeight);
            this.m_PanelInjectParam.Controls.Add(this.m_LabelSyringeSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_TextBoxSyringeSpeed);
            this.m_PanelInjectParam.Controls.Add(this.m_SeparatorLineInjectParameters);
            resources.ApplyResources(this.m_PanelInjectParam, "m_PanelInjectParam");
            this.m_PanelInjectParam.Name = "m_PanelInjectParam";
            // 
            // m_LabelSampleFactor
            // 
            resources.ApplyResources(this.m_LabelSampleFactor, "m_LabelSampleFactor");
            this.m_LabelSampleFactor.Name = "m_LabelSampleFactor";
            // 
            // m_LabelPushVolume
            // 
            resources.ApplyResources(this.m_LabelPushVolume, "m_LabelPushVolume");
            this.m_LabelPushVolume.Name = "m_LabelPushVolume";
            // 
            // m_TextBoxSampleFactor
            // 
            resources.ApplyResources(this.m_TextBoxSampleFactor, "m_TextBoxSampleFactor");
            this.m_TextBoxSampleFactor.Name = "m_TextBoxSampleFactor";
            this.m_TextBoxSampleFactor.SymbolPath = "SampleFactor";
            // 
            // m_RangeLabelSampleFactor
            // 
            resources.ApplyResources(this.m_RangeLabelSampleFactor, "m_RangeLabelSampleFactor");
            this.m_RangeLabelSampleFactor.Name = "m_RangeLabelSampleFactor";
            this.m_RangeLabelSampleFactor.SymbolPath = "SampleFactor";
            // 
            // m_TextBoxPushVolume
            // 
            resources.ApplyResources(this.m_TextBoxPushVolume, "m_TextBoxPushVolume");
            this.m_TextBoxPushVolume.Name = "m_TextBoxPushVolume";
            this.m_TextBoxPushVolume.SymbolPath = "PushVolume";
            // 
            // m_RangeLabelPushVolume
            // 
            resources.ApplyResources(this.m_RangeLabelPushVolume, "m_RangeLabelPushVolume");
            this.m_RangeLabelPushVolume.Name = "m_RangeLabelPushVolume";
            this.m_RangeLabelPushVolume.SymbolPath = "PushVolume";
            // 
            // m_SeparatorLineSpeedParams
            // 
            this.m_SeparatorLineSpeedParams.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorLineSpeedParams.ForeColor = System.Drawing.Color.DarkBlue;
            this.m_SeparatorLineSpeedParams.LineColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.m_SeparatorLineSpeedParams, "m_SeparatorLineSpeedParams");
            this.m_SeparatorLineSpeedParams.Name = "m_SeparatorLineSpeedParams";
            this.m_SeparatorLineSpeedParams.TabStop = false;
            // 
            // m_RangeLabelWashSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelWashSpeed, "m_RangeLabelWashSpeed");
            this.m_RangeLabelWashSpeed.Name = "m_RangeLabelWashSpeed";
            this.m_RangeLabelWashSpeed.SymbolPath = "WashSpeed";
            // 
            // m_LabelWashSpeed
            // 
            resources.ApplyResources(this.m_LabelWashSpeed, "m_LabelWashSpeed");
            this.m_LabelWashSpeed.Name = "m_LabelWashSpeed";
            // 
            // m_TextBoxWashSpeed
            // 
            resources.ApplyResources(this.m_TextBoxWashSpeed, "m_TextBoxWashSpeed");
            this.m_TextBoxWashSpeed.Name = "m_TextBoxWashSpeed";
            this.m_TextBoxWashSpeed.SymbolPath = "WashSpeed";
            // 
            // m_RangeLabelWashTime
            // 
            resources.ApplyResources(this.m_RangeLabelWashTime, "m_RangeLabelWashTime");
            this.m_RangeLabelWashTime.Name = "m_RangeLabelWashTime";
            // 
            // m_LabelIntoLoopFactor
            // 
            resources.ApplyResources(this.m_LabelIntoLoopFactor, "m_LabelIntoLoopFactor");
            this.m_LabelIntoLoopFactor.Name = "m_LabelIntoLoopFactor";
            // 
            // m_TextBoxWashTime
            // 
            resources.ApplyResources(this.m_TextBoxWashTime, "m_TextBoxWashTime");
            this.m_TextBoxWashTime.Name = "m_TextBoxWashTime";
            this.m_TextBoxWashTime.TextChanged += new System.EventHandler(this.WashTime_TextChanged);
            // 
            // m_TextBoxIntoLoopFactor
            // 
            resources.ApplyResources(this.m_TextBoxIntoLoopFactor, "m_TextBoxIntoLoopFactor");
            this.m_TextBoxIntoLoopFactor.Name = "m_TextBoxIntoLoopFactor";
            this.m_TextBoxIntoLoopFactor.SymbolPath = "IntoLoopFactor";
            // 
            // m_RangeLabelIntoLoopFactor
            // 
            resources.ApplyResources(this.m_RangeLabelIntoLoopFactor, "m_RangeLabelIntoLoopFactor");
            this.m_RangeLabelIntoLoopFactor.Name = "m_RangeLabelIntoLoopFactor";
            this.m_RangeLabelIntoLoopFactor.SymbolPath = "IntoLoopFactor";
            // 
            // m_ComboBoxWashCycle
            // 
            this.m_ComboBoxWashCycle.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_ComboBoxWashCycle.FormattingEnabled = true;
            this.m_ComboBoxWashCycle.Items.AddRange(new object[] {
            resources.GetString("m_ComboBoxWashCycle.Items"),
            resources.GetString("m_ComboBoxWashCycle.Items1"),
            resources.GetString("m_ComboBoxWashCycle.Items2")});
            resources.ApplyResources(this.m_ComboBoxWashCycle, "m_ComboBoxWashCycle");
            this.m_ComboBoxWashCycle.Name = "m_ComboBoxWashCycle";
            this.m_ComboBoxWashCycle.SelectedIndexChanged += new System.EventHandler(this.WashCycleSelectedIndexChanged);
            // 
            // m_LabelWashTime
            // 
            resources.ApplyResources(this.m_LabelWashTime, "m_LabelWashTime");
            this.m_LabelWashTime.Name = "m_LabelWashTime";
            // 
            // m_LabelWashCycle
            // 
            resources.ApplyResources(this.m_LabelWashCycle, "m_LabelWashCycle");
            this.m_LabelWashCycle.Name = "m_LabelWashCycle";
            // 
            // m_RangeLabelWashVolume
            // 
            resources.ApplyResources(this.m_RangeLabelWashVolume, "m_RangeLabelWashVolume");
            this.m_RangeLabelWashVolume.Name = "m_RangeLabelWashVolume";
            this.m_RangeLabelWashVolume.SymbolPath = "WashVolume";
            // 
            // m_RangeLabelPostWashVolume
            // 
            resources.ApplyResources(this.m_RangeLabelPostWashVolume, "m_RangeLabelPostWashVolume");
            this.m_RangeLabelPostWashVolume.Name = "m_RangeLabelPostWashVolume";
            this.m_RangeLabelPostWashVolume.SymbolPath = "PostWashVolume";
            // 
            // m_LabelWashVolume
            // 
            resources.ApplyResources(this.m_LabelWashVolume, "m_LabelWashVolume");
            this.m_LabelWashVolume.Name = "m_LabelWashVolume";
            // 
            // m_LabelPostWashVolume
            // 
            resources.ApplyResources(this.m_LabelPostWashVolume, "m_LabelPostWashVolume");
            this.m_LabelPostWashVolume.Name = "m_LabelPostWashVolume";
            // 
            // m_TextBoxWashVolume
            // 
            resources.ApplyResources(this.m_TextBoxWashVolume, "m_TextBoxWashVolume");
            this.m_TextBoxWashVolume.Name = "m_TextBoxWashVolume";
            this.m_TextBoxWashVolume.SymbolPath = "WashVolume";
            // 
            // m_TextBoxPostWashVolume
            // 
            resources.ApplyResources(this.m_TextBoxPostWashVolume, "m_TextBoxPostWashVolume");
            this.m_TextBoxPostWashVolume.Name = "m_TextBoxPostWashVolume";
            this.m_TextBoxPostWashVolume.SymbolPath = "PostWashVolume";
            // 
            // separatorLine1
            // 
            this.separatorLine1.BackColor = System.Drawing.Color.Transparent;
            this.separatorLine1.ForeColor = System.Drawing.Color.DarkBlue;
            this.separatorLine1.LineColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.separatorLine1, "separatorLine1");
            this.separatorLine1.Name = "separatorLine1";
            this.separatorLine1.TabStop = false;
            // 
            // m_RangeLabelPreWashVolume
            // 
            resources.ApplyResources(this.m_RangeLabelPreWashVolume, "m_RangeLabelPreWashVolume");
            this.m_RangeLabelPreWashVolume.Name = "m_RangeLabelPreWashVolume";
            this.m_RangeLabelPreWashVolume.SymbolPath = "PreWashVolume";
            // 
            // m_LabelPreWashVolume
            // 
            resources.ApplyResources(this.m_LabelPreWashVolume, "m_LabelPreWashVolume");
            this.m_LabelPreWashVolume.Name = "m_LabelPreWashVolume";
            // 
            // m_TextBoxPreWashVolume
            // 
            resources.ApplyResources(this.m_TextBoxPreWashVolume, "m_TextBoxPreWashVolume");
            this.m_TextBoxPreWashVolume.Name = "m_TextBoxPreWashVolume";
            this.m_TextBoxPreWashVolume.SymbolPath = "PreWashVolume";
            // 
            // m_SeparatorLineLoopWash
            // 
            this.m_SeparatorLineLoopWash.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorLineLoopWash.ForeColor = System.Drawing.Color.DarkBlue;
            this.m_SeparatorLineLoopWash.LineColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.m_SeparatorLineLoopWash, "m_SeparatorLineLoopWash");
            this.m_SeparatorLineLoopWash.Name = "m_SeparatorLineLoopWash";
            this.m_SeparatorLineLoopWash.TabStop = false;
            // 
            // m_ComboBoxZSpeed
            // 
            this.m_ComboBoxZSpeed.FormattingEnabled = true;
            resources.ApplyResources(this.m_ComboBoxZSpeed, "m_ComboBoxZSpeed");
            this.m_ComboBoxZSpeed.Name = "m_ComboBoxZSpeed";
            this.m_ComboBoxZSpeed.SymbolPath = "ZSpeed";
            // 
            // m_RangeLabelZSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelZSpeed, "m_RangeLabelZSpeed");
            this.m_RangeLabelZSpeed.Name = "m_RangeLabelZSpeed";
            this.m_RangeLabelZSpeed.SymbolPath = "ZSpeed";
            // 
            // m_LabelZSpeed
            // 
            resources.ApplyResources(this.m_LabelZSpeed, "m_LabelZSpeed");
            this.m_LabelZSpeed.Name = "m_LabelZSpeed";
            // 
            // m_RangeLabelSyringeSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelSyringeSpeed, "m_RangeLabelSyringeSpeed");
            this.m_RangeLabelSyringeSpeed.Name = "m_RangeLabelSyringeSpeed";
            this.m_RangeLabelSyringeSpeed.SymbolPath = "SyringeSpeed.Nominal";
            // 
            // m_RangeLabelSampleHeight
            // 
            resources.ApplyResources(this.m_RangeLabelSampleHeight, "m_RangeLabelSampleHeight");
            this.m_RangeLabelSampleHeight.Name = "m_RangeLabelSampleHeight";
            this.m_RangeLabelSampleHeight.SymbolPath = "SampleHeight";
            // 
            // m_LabelSampleHeight
            // 
            resources.ApplyResources(this.m_LabelSampleHeight, "m_LabelSampleHeight");
            this.m_LabelSampleHeight.Name = "m_LabelSampleHeight";
            // 
            // m_TextBoxSampleHeight
            // 
            resources.ApplyResources(this.m_TextBoxSampleHeight, "m_TextBoxSampleHeight");
            this.m_TextBoxSampleHeight.Name = "m_TextBoxSampleHeight";
            this.m_TextBoxSampleHeight.SymbolPath = "SampleHeight";
            // 
            // m_LabelSyringeSpeed
            // 
            resources.ApplyResources(this.m_LabelSyringeSpeed, "m_LabelSyringeSpeed");
            this.m_LabelSyringeSpeed.Name = "m_LabelSyringeSpeed";
            // 
            // m_TextBoxSyringeSpeed
            // 
            resources.ApplyResources(this.m_TextBoxSyringeSpeed, "m_TextBoxSyringeSpeed");
            this.m_TextBoxSyringeSpeed.Name = "m_TextBoxSyringeSpeed";
            this.m_TextBoxSyringeSpeed.SymbolPath = "SyringeSpeed.Nominal";
            // 
            // m_SeparatorLineInjectParameters
            // 
            this.m_SeparatorLineInjectParameters.BackColor = System.Drawing.Color.Transparent;
            this.m_SeparatorLineInjectParameters.ForeColor = System.Drawing.Color.DarkBlue;
            this.m_SeparatorLineInjectParameters.LineColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.m_SeparatorLineInjectParameters, "m_SeparatorLineInjectParameters");
            this.m_SeparatorLineInjectParameters.Name = "m_SeparatorLineInjectParameters";
            this.m_SeparatorLineInjectParameters.TabStop = false;
            // 
            // m_LabelCustomModeWarning
            // 
            resources.ApplyResources(this.m_LabelCustomModeWarning, "m_LabelCustomModeWarning");
            this.m_LabelCustomModeWarning.Name = "m_LabelCustomModeWarning";
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // m_PanelOverInjectMode
            // 
            this.m_PanelOverInjectMode.Controls.Add(this.m_TextBoxInjectMode);
            resources.ApplyResources(this.m_PanelOverInjectMode, "m_PanelOverInjectMode");
            this.m_PanelOverInjectMode.Name = "m_PanelOverInjectMode";
            // 
            // m_TextBoxInjectMode
            // 
            resources.ApplyResources(this.m_TextBoxInjectMode, "m_TextBoxInjectMode");
            this.m_TextBoxInjectMode.Name = "m_TextBoxInjectMode";
            // 
            // m_LabelModifiedWarning
            // 
            resources.ApplyResources(this.m_LabelModifiedWarning, "m_LabelModifiedWarning");
            this.m_LabelModifiedWarning.Name = "m_LabelModifiedWarning";
            // 
            // m_LabelNoInjectModeWarning
            // 
            resources.ApplyResources(this.m_LabelNoInjectModeWarning, "m_LabelNoInjectModeWarning");
            this.m_LabelNoInjectModeWarning.Name = "m_LabelNoInjectModeWarning";
            // 
            // Options215LiquidHandler
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_PanelInjectParam);
            this.Controls.Add(this.m_PanelOverInjectMode);
            this.Controls.Add(this.m_ComboBoxInjectMode);
            this.Controls.Add(this.m_LabelInjectMode);
            this.Controls.Add(this.m_LabelCustomModeWarning);
            this.Controls.Add(this.m_LabelNoInjectModeWarning);
            this.Controls.Add(this.m_LabelModifiedWarning);
            this.Name = "Options215LiquidHandler";
            this.m_PanelInjectParam.ResumeLayout(false);
            this.m_PanelInjectParam.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.m_PanelOverInjectMode.ResumeLayout(false);
            this.m_PanelOverInjectMode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
