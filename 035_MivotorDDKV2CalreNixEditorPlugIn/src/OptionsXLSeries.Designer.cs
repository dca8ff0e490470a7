using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

namespace Mivotor.DDK.V2.CalreNix.EditorPlugIn
{
  partial class OptionsXLSeries
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label m_LabelInjectMode;
    private PropertyStepComboBox m_ComboBoxInjectMode;
    private System.Windows.Forms.Panel m_PanelInjectParam;
    private SeparatorLine m_SeparatorLineInjectParameters;
    private PropertyStepComboBox m_ComboBoxZSpeed;
    private PropertyRangeLabel m_RangeLabelZSpeed;
    private System.Windows.Forms.Label m_LabelZSpeed;
    private PropertyStepComboBox m_ComboBoxYSpeed;
    private PropertyRangeLabel m_RangeLabelYSpeed;
    private System.Windows.Forms.Label m_LabelYSpeed;
    private PropertyStepComboBox m_ComboBoxXSpeed;
    private PropertyRangeLabel m_RangeLabelXSpeed;
    private System.Windows.Forms.Label m_LabelXSpeed;
    private PropertyRangeLabel m_RangeLabelAirGap;
    private PropertyRangeLabel m_RangeLabelSyringeSpeed;
    private PropertyRangeLabel m_RangeLabelSampleHeight;
    private System.Windows.Forms.Label m_LabelSampleHeight;
    private PropertyStepTextBox m_TextBoxSampleHeight;
    private PropertyStepTextBox m_TextBoxAirGap;
    private System.Windows.Forms.Label m_LabelAirGap;
    private System.Windows.Forms.Label m_LabelSyringeSpeed;
    private PropertyStepTextBox m_TextBoxSyringeSpeed;
    private PropertyRangeLabel m_RangeLabelSampleFactor;
    private PropertyStepTextBox m_TextBoxSampleFactor;
    private System.Windows.Forms.Label m_LabelSampleFactor;
    private PropertyRangeLabel m_RangeLabelIntoLoopFactor;
    private PropertyStepTextBox m_TextBoxIntoLoopFactor;
    private System.Windows.Forms.Label m_LabelIntoLoopFactor;
    private PropertyRangeLabel m_RangeLabelPushVolume;
    private PropertyStepTextBox m_TextBoxPushVolume;
    private System.Windows.Forms.Label m_LabelPushVolume;
    private PropertyRangeLabel m_RangeLabelInjectionFlushVolume;
    private PropertyStepTextBox m_TextBoxInjectionFlushVolume;
    private System.Windows.Forms.Label m_LabelInjectionFlushVolume;
    private PropertyRangeLabel m_RangeLabelPostWashVolume;
    private System.Windows.Forms.Label m_LabelPostWashVolume;
    private PropertyStepTextBox m_TextBoxPostWashVolume;
    private PropertyRangeLabel m_RangeLabelPreWashVolume;
    private System.Windows.Forms.Label m_LabelPreWashVolume;
    private PropertyStepTextBox m_TextBoxPreWashVolume;
    private SeparatorLine m_SeparatorLineLoopWash;
    private PropertyRangeLabel m_RangeLabelOuterWashVolume;
    private System.Windows.Forms.Label m_LabelOuterWashVolume;
    private PropertyStepTextBox m_TextBoxOuterWashVolume;
    private PropertyRangeLabel m_RangeLabelInnerWashVolume;
    private System.Windows.Forms.Label m_LabelInnerWashVolume;
    private PropertyStepTextBox m_TextBoxInnerWashVolume;
    private SeparatorLine separatorLine1;
    private PropertyStepComboBox m_ComboBoxRinseLocation;
    private System.Windows.Forms.Label m_LabelRinseLocation;
    private System.Windows.Forms.Label m_LabelWashCycle;
    private System.Windows.Forms.Label m_RangeLabelWashTime;
    private System.Windows.Forms.TextBox m_TextBoxWashTime;
    private System.Windows.Forms.ComboBox m_ComboBoxWashCycle;
    private System.Windows.Forms.Label m_LabelWashTime;
    private SeparatorLine m_SeparatorLineSpeedParams;
    private PropertyRangeLabel m_RangeLabelWashSpeed;
    private System.Windows.Forms.Label m_LabelWashSpeed;
    private PropertyStepTextBox m_TextBoxWashSpeed;
    private System.Windows.Forms.Label m_LabelCustomModeWarning;
    private System.Windows.Forms.ErrorProvider m_ErrorProvider;
    private System.Windows.Forms.TextBox m_TextBoxInjectMode;
    private System.Windows.Forms.Label m_LabelModifiedWarning;
    private System.Windows.Forms.Panel m_PanelOverInjectMode;
    private System.Windows.Forms.Label m_LabelNoInjectModeWarning;

    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( OptionsXLSeries ) );
      m_LabelInjectMode = new System.Windows.Forms.Label();
      m_ComboBoxInjectMode = new PropertyStepComboBox();
      m_PanelInjectParam = new System.Windows.Forms.Panel();
      m_TextBoxInjectionFlushVolume = new PropertyStepTextBox();
      m_LabelInjectionFlushVolume = new System.Windows.Forms.Label();
      m_RangeLabelInjectionFlushVolume = new PropertyRangeLabel();
      m_LabelAirGap = new System.Windows.Forms.Label();
      m_LabelSampleFactor = new System.Windows.Forms.Label();
      m_TextBoxAirGap = new PropertyStepTextBox();
      m_RangeLabelAirGap = new PropertyRangeLabel();
      m_LabelPushVolume = new System.Windows.Forms.Label();
      m_TextBoxSampleFactor = new PropertyStepTextBox();
      m_RangeLabelSampleFactor = new PropertyRangeLabel();
      m_TextBoxPushVolume = new PropertyStepTextBox();
      m_RangeLabelPushVolume = new PropertyRangeLabel();
      m_SeparatorLineSpeedParams = new SeparatorLine();
      m_RangeLabelWashSpeed = new PropertyRangeLabel();
      m_LabelWashSpeed = new System.Windows.Forms.Label();
      m_TextBoxWashSpeed = new PropertyStepTextBox();
      m_RangeLabelWashTime = new System.Windows.Forms.Label();
      m_LabelIntoLoopFactor = new System.Windows.Forms.Label();
      m_TextBoxWashTime = new System.Windows.Forms.TextBox();
      m_TextBoxIntoLoopFactor = new PropertyStepTextBox();
      m_RangeLabelIntoLoopFactor = new PropertyRangeLabel();
      m_ComboBoxWashCycle = new System.Windows.Forms.ComboBox();
      m_LabelWashTime = new System.Windows.Forms.Label();
      m_LabelWashCycle = new System.Windows.Forms.Label();
      m_ComboBoxRinseLocation = new PropertyStepComboBox();
      m_LabelRinseLocation = new System.Windows.Forms.Label();
      m_RangeLabelOuterWashVolume = new PropertyRangeLabel();
      m_LabelOuterWashVolume = new System.Windows.Forms.Label();
      m_TextBoxOuterWashVolume = new PropertyStepTextBox();
      m_RangeLabelInnerWashVolume = new PropertyRangeLabel();
      m_RangeLabelPostWashVolume = new PropertyRangeLabel();
      m_LabelInnerWashVolume = new System.Windows.Forms.Label();
      m_LabelPostWashVolume = new System.Windows.Forms.Label();
      m_TextBoxInnerWashVolume = new PropertyStepTextBox();
      m_TextBoxPostWashVolume = new PropertyStepTextBox();
      separatorLine1 = new SeparatorLine();
      m_RangeLabelPreWashVolume = new PropertyRangeLabel();
      m_LabelPreWashVolume = new System.Windows.Forms.Label();
      m_TextBoxPreWashVolume = new PropertyStepTextBox();
      m_SeparatorLineLoopWash = new SeparatorLine();
      m_ComboBoxZSpeed = new PropertyStepComboBox();
      m_RangeLabelZSpeed = new PropertyRangeLabel();
      m_LabelZSpeed = new System.Windows.Forms.Label();
      m_ComboBoxYSpeed = new PropertyStepComboBox();
      m_RangeLabelYSpeed = new PropertyRangeLabel();
      m_LabelYSpeed = new System.Windows.Forms.Label();
      m_ComboBoxXSpeed = new PropertyStepComboBox();
      m_RangeLabelXSpeed = new PropertyRangeLabel();
      m_LabelXSpeed = new System.Windows.Forms.Label();
      m_RangeLabelSyringeSpeed = new PropertyRangeLabel();
      m_RangeLabelSampleHeight = new PropertyRangeLabel();
      m_LabelSampleHeight = new System.Windows.Forms.Label();
      m_TextBoxSampleHeight = new PropertyStepTextBox();
      m_LabelSyringeSpeed = new System.Windows.Forms.Label();
      m_TextBoxSyringeSpeed = new PropertyStepTextBox();
      m_SeparatorLineInjectParameters = new SeparatorLine();
      m_LabelCustomModeWarning = new System.Windows.Forms.Label();
      m_ErrorProvider = new System.Windows.Forms.ErrorProvider( components );
      m_TextBoxInjectMode = new System.Windows.Forms.TextBox();
      m_LabelModifiedWarning = new System.Windows.Forms.Label();
      m_PanelOverInjectMode = new System.Windows.Forms.Panel();
      m_LabelNoInjectModeWarning = new System.Windows.Forms.Label();
      m_PanelInjectParam.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)m_ErrorProvider ).BeginInit();
      m_PanelOverInjectMode.SuspendLayout();
      SuspendLayout();
      // 
      // m_LabelInjectMode
      // 
      resources.ApplyResources( m_LabelInjectMode, "m_LabelInjectMode" );
      m_LabelInjectMode.Name = "m_LabelInjectMode";
      // 
      // m_ComboBoxInjectMode
      // 
      m_ComboBoxInjectMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      m_ComboBoxInjectMode.FormattingEnabled = true;
      resources.ApplyResources( m_ComboBoxInjectMode, "m_ComboBoxInjectMode" );
      m_ComboBoxInjectMode.Name = "m_ComboBoxInjectMode";
      m_ComboBoxInjectMode.SymbolPath = "InjectMode";
      // 
      // m_PanelInjectParam
      // 
      m_PanelInjectParam.Controls.Add( m_TextBoxInjectionFlushVolume );
      m_PanelInjectParam.Controls.Add( m_LabelInjectionFlushVolume );
      m_PanelInjectParam.Controls.Add( m_RangeLabelInjectionFlushVolume );
      m_PanelInjectParam.Controls.Add( m_LabelAirGap );
      m_PanelInjectParam.Controls.Add( m_LabelSampleFactor );
      m_PanelInjectParam.Controls.Add( m_TextBoxAirGap );
      m_PanelInjectParam.Controls.Add( m_RangeLabelAirGap );
      m_PanelInjectParam.Controls.Add( m_LabelPushVolume );
      m_PanelInjectParam.Controls.Add( m_TextBoxSampleFactor );
      m_PanelInjectParam.Controls.Add( m_RangeLabelSampleFactor );
      m_PanelInjectParam.Controls.Add( m_TextBoxPushVolume );
      m_PanelInjectParam.Controls.Add( m_RangeLabelPushVolume );
      m_PanelInjectParam.Controls.Add( m_SeparatorLineSpeedParams );
      m_PanelInjectParam.Controls.Add( m_RangeLabelWashSpeed );
      m_PanelInjectParam.Controls.Add( m_LabelWashSpeed );
      m_PanelInjectParam.Controls.Add( m_TextBoxWashSpeed );
      m_PanelInjectParam.Controls.Add( m_RangeLabelWashTime );
      m_PanelInjectParam.Controls.Add( m_LabelIntoLoopFactor );
      m_PanelInjectParam.Controls.Add( m_TextBoxWashTime );
      m_PanelInjectParam.Controls.Add( m_TextBoxIntoLoopFactor );
      m_PanelInjectParam.Controls.Add( m_RangeLabelIntoLoopFactor );
      m_PanelInjectParam.Controls.Add( m_ComboBoxWashCycle );
      m_PanelInjectParam.Controls.Add( m_LabelWashTime );
      m_PanelInjectParam.Controls.Add( m_LabelWashCycle );
      m_PanelInjectParam.Controls.Add( m_ComboBoxRinseLocation );
      m_PanelInjectParam.Controls.Add( m_LabelRinseLocation );
      m_PanelInjectParam.Controls.Add( m_RangeLabelOuterWashVolume );
      m_PanelInjectParam.Controls.Add( m_LabelOuterWashVolume );
      m_PanelInjectParam.Controls.Add( m_TextBoxOuterWashVolume );
      m_PanelInjectParam.Controls.Add( m_RangeLabelInnerWashVolume );
      m_PanelInjectParam.Controls.Add( m_RangeLabelPostWashVolume );
      m_PanelInjectParam.Controls.Add( m_LabelInnerWashVolume );
      m_PanelInjectParam.Controls.Add( m_LabelPostWashVolume );
      m_PanelInjectParam.Controls.Add( m_TextBoxInnerWashVolume );
      m_PanelInjectParam.Controls.Add( m_TextBoxPostWashVolume );
      m_PanelInjectParam.Controls.Add( separatorLine1 );
      m_PanelInjectParam.Controls.Add( m_RangeLabelPreWashVolume );
      m_PanelInjectParam.Controls.Add( m_LabelPreWashVolume );
      m_PanelInjectParam.Controls.Add( m_TextBoxPreWashVolume );
      m_PanelInjectParam.Controls.Add( m_SeparatorLineLoopWash );
      m_PanelInjectParam.Controls.Add( m_ComboBoxZSpeed );
      m_PanelInjectParam.Controls.Add( m_RangeLabelZSpeed );
      m_PanelInjectParam.Controls.Add( m_LabelZSpeed );
      m_PanelInjectParam.Controls.Add( m_ComboBoxYSpeed );
      m_PanelInjectParam.Controls.Add( m_RangeLabelYSpeed );
      m_PanelInjectParam.Controls.Add( m_LabelYSpeed );
      m_PanelInjectParam.Controls.Add( m_ComboBoxXSpeed );
      m_PanelInjectParam.Controls.Add( m_RangeLabelXSpeed );
      m_PanelInjectParam.Controls.Add( m_LabelXSpeed );
      m_PanelInjectParam.Controls.Add( m_RangeLabelSyringeSpeed );
      m_PanelInjectParam.Controls.Add( m_RangeLabelSampleHeight );
      m_PanelInjectParam.Controls.Add( m_LabelSampleHeight );
      m_PanelInjectParam.Controls.Add( m_TextBoxSampleHeight );
      m_PanelInjectParam.Controls.Add( m_LabelSyringeSpeed );
      m_PanelInjectParam.Controls.Add( m_TextBoxSyringeSpeed );
      m_PanelInjectParam.Controls.Add( m_SeparatorLineInjectParameters );
      resources.ApplyResources( m_PanelInjectParam, "m_PanelInjectParam" );
      m_PanelInjectParam.Name = "m_PanelInjectParam";
      // 
      // m_TextBoxInjectionFlushVolume
      // 
      resources.ApplyResources( m_TextBoxInjectionFlushVolume, "m_TextBoxInjectionFlushVolume" );
      m_TextBoxInjectionFlushVolume.Name = "m_TextBoxInjectionFlushVolume";
      m_TextBoxInjectionFlushVolume.SymbolPath = "InjectionFlushVolume";
      // 
      // m_LabelInjectionFlushVolume
      // 
      resources.ApplyResources( m_LabelInjectionFlushVolume, "m_LabelInjectionFlushVolume" );
      m_LabelInjectionFlushVolume.Name = "m_LabelInjectionFlushVolume";
      // 
      // m_RangeLabelInjectionFlushVolume
      // 
      resources.ApplyResources( m_RangeLabelInjectionFlushVolume, "m_RangeLabelInjectionFlushVolume" );
      m_RangeLabelInjectionFlushVolume.Name = "m_RangeLabelInjectionFlushVolume";
      m_RangeLabelInjectionFlushVolume.SymbolPath = "InjectionFlushVolume";
      // 
      // m_LabelAirGap
      // 
      resources.ApplyResources( m_LabelAirGap, "m_LabelAirGap" );
      m_LabelAirGap.Name = "m_LabelAirGap";
      // 
      // m_LabelSampleFactor
      // 
      resources.ApplyResources( m_LabelSampleFactor, "m_LabelSampleFactor" );
      m_LabelSampleFactor.Name = "m_LabelSampleFactor";
      // 
      // m_TextBoxAirGap
      // 
      resources.ApplyResources( m_TextBoxAirGap, "m_TextBoxAirGap" );
      m_TextBoxAirGap.Name = "m_TextBoxAirGap";
      m_TextBoxAirGap.SymbolPath = "AirGap";
      // 
      // m_RangeLabelAirGap
      // 
      resources.ApplyResources( m_RangeLabelAirGap, "m_RangeLabelAirGap" );
      m_RangeLabelAirGap.Name = "m_RangeLabelAirGap";
      m_RangeLabelAirGap.SymbolPath = "AirGap";
      // 
      // m_LabelPushVolume
      // 
      resources.ApplyResources( m_LabelPushVolume, "m_LabelPushVolume" );
      m_LabelPushVolume.Name = "m_LabelPushVolume";
      // 
      // m_TextBoxSampleFactor
      // 
      resources.ApplyResources( m_TextBoxSampleFactor, "m_TextBoxSampleFactor" );
      m_TextBoxSampleFactor.Name = "m_TextBoxSampleFactor";
      m_TextBoxSampleFactor.SymbolPath = "SampleFactor";
      // 
      // m_RangeLabelSampleFactor
      // 
      resources.ApplyResources( m_RangeLabelSampleFactor, "m_RangeLabelSampleFactor" );
      m_RangeLabelSampleFactor.Name = "m_RangeLabelSampleFactor";
      m_RangeLabelSampleFactor.SymbolPath = "SampleFactor";
      // 
      // m_TextBoxPushVolume
      // 
      resources.ApplyResources( m_TextBoxPushVolume, "m_TextBoxPushVolume" );
      m_TextBoxPushVolume.Name = "m_TextBoxPushVolume";
      m_TextBoxPushVolume.SymbolPath = "PushVolume";
      // 
      // m_RangeLabelPushVolume
      // 
      resources.ApplyResources( m_RangeLabelPushVolume, "m_RangeLabelPushVolume" );
      m_RangeLabelPushVolume.Name = "m_RangeLabelPushVolume";
      m_RangeLabelPushVolume.SymbolPath = "PushVolume";
      // 
      // m_SeparatorLineSpeedParams
      // 
      m_SeparatorLineSpeedParams.BackColor = System.Drawing.Color.Transparent;
      m_SeparatorLineSpeedParams.ForeColor = System.Drawing.Color.DarkBlue;
      m_SeparatorLineSpeedParams.LineColor = System.Drawing.Color.Silver;
      resources.ApplyResources( m_SeparatorLineSpeedParams, "m_SeparatorLineSpeedParams" );
      m_SeparatorLineSpeedParams.Name = "m_SeparatorLineSpeedParams";
      m_SeparatorLineSpeedParams.TabStop = false;
      // 
      // m_RangeLabelWashSpeed
      // 
      resources.ApplyResources( m_RangeLabelWashSpeed, "m_RangeLabelWashSpeed" );
      m_RangeLabelWashSpeed.Name = "m_RangeLabelWashSpeed";
      m_RangeLabelWashSpeed.SymbolPath = "WashSpeed";
      // 
      // m_LabelWashSpeed
      // 
      resources.ApplyResources( m_LabelWashSpeed, "m_LabelWashSpeed" );
      m_LabelWashSpeed.Name = "m_LabelWashSpeed";
      // 
      // m_TextBoxWashSpeed
      // 
      resources.ApplyResources( m_TextBoxWashSpeed, "m_TextBoxWashSpeed" );
      m_TextBoxWashSpeed.Name = "m_TextBoxWashSpeed";
      m_TextBoxWashSpeed.SymbolPath = "WashSpeed";
      // 
      // m_RangeLabelWashTime
      // 
      resources.ApplyResources( m_RangeLabelWashTime, "m_RangeLabelWashTime" );
      m_RangeLabelWashTime.Name = "m_RangeLabelWashTime";
      // 
      // m_LabelIntoLoopFactor
      // 
      resources.ApplyResources( m_LabelIntoLoopFactor, "m_LabelIntoLoopFactor" );
      m_LabelIntoLoopFactor.Name = "m_LabelIntoLoopFactor";
      // 
      // m_TextBoxWashTime
      // 
      resources.ApplyResources( m_TextBoxWashTime, "m_TextBoxWashTime" );
      m_TextBoxWashTime.Name = "m_TextBoxWashTime";
      m_TextBoxWashTime.TextChanged += new System.EventHandler( WashTime_TextChanged );
      // 
      // m_TextBoxIntoLoopFactor
      // 
      resources.ApplyResources( m_TextBoxIntoLoopFactor, "m_TextBoxIntoLoopFactor" );
      m_TextBoxIntoLoopFactor.Name = "m_TextBoxIntoLoopFactor";
      m_TextBoxIntoLoopFactor.SymbolPath = "IntoLoopFactor";
      // 
      // m_RangeLabelIntoLoopFactor
      // 
      resources.ApplyResources( m_RangeLabelIntoLoopFactor, "m_RangeLabelIntoLoopFactor" );
      m_RangeLabelIntoLoopFactor.Name = "m_RangeLabelIntoLoopFactor";
      m_RangeLabelIntoLoopFactor.SymbolPath = "IntoLoopFactor";
      // 
      // m_ComboBoxWashCycle
      // 
      m_ComboBoxWashCycle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      m_ComboBoxWashCycle.FormattingEnabled = true;
      m_ComboBoxWashCycle.Items.AddRange( new object[] {
        resources.GetString( "m_ComboBoxWashCycle.Items" ),
        resources.GetString( "m_ComboBoxWashCycle.Items1" ),
        resources.GetString( "m_ComboBoxWashCycle.Items2" ) } );
      resources.ApplyResources( m_ComboBoxWashCycle, "m_ComboBoxWashCycle" );
      m_ComboBoxWashCycle.Name = "m_ComboBoxWashCycle";
      m_ComboBoxWashCycle.SelectedIndexChanged += new System.EventHandler( WashCycleSelectedIndexChanged );
      // 
      // m_LabelWashTime
      // 
      resources.ApplyResources( m_LabelWashTime, "m_LabelWashTime" );
      m_LabelWashTime.Name = "m_LabelWashTime";
      // 
      // m_LabelWashCycle
      // 
      resources.ApplyResources( m_LabelWashCycle, "m_LabelWashCycle" );
      m_LabelWashCycle.Name = "m_LabelWashCycle";
      // 
      // m_ComboBoxRinseLocation
      // 
      m_ComboBoxRinseLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      m_ComboBoxRinseLocation.FormattingEnabled = true;
      resources.ApplyResources( m_ComboBoxRinseLocation, "m_ComboBoxRinseLocation" );
      m_ComboBoxRinseLocation.Name = "m_ComboBoxRinseLocation";
      m_ComboBoxRinseLocation.SymbolPath = "RinseLocation";
      // 
      // m_LabelRinseLocation
      // 
      resources.ApplyResources( m_LabelRinseLocation, "m_LabelRinseLocation" );
      m_LabelRinseLocation.Name = "m_LabelRinseLocation";
      // 
      // m_RangeLabelOuterWashVolume
      // 
      resources.ApplyResources( m_RangeLabelOuterWashVolume, "m_RangeLabelOuterWashVolume" );
      m_RangeLabelOuterWashVolume.Name = "m_RangeLabelOuterWashVolume";
      m_RangeLabelOuterWashVolume.SymbolPath = "OuterWashVolume";
      // 
      // m_LabelOuterWashVolume
      // 
      resources.ApplyResources( m_LabelOuterWashVolume, "m_LabelOuterWashVolume" );
      m_LabelOuterWashVolume.Name = "m_LabelOuterWashVolume";
      // 
      // m_TextBoxOuterWashVolume
      // 
      resources.ApplyResources( m_TextBoxOuterWashVolume, "m_TextBoxOuterWashVolume" );
      m_TextBoxOuterWashVolume.Name = "m_TextBoxOuterWashVolume";
      m_TextBoxOuterWashVolume.SymbolPath = "OuterWashVolume";
      // 
      // m_RangeLabelInnerWashVolume
      // 
      resources.ApplyResources( m_RangeLabelInnerWashVolume, "m_RangeLabelInnerWashVolume" );
      m_RangeLabelInnerWashVolume.Name = "m_RangeLabelInnerWashVolume";
      m_RangeLabelInnerWashVolume.SymbolPath = "InnerWashVolume";
      // 
      // m_RangeLabelPostWashVolume
      // 
      resources.ApplyResources( m_RangeLabelPostWashVolume, "m_RangeLabelPostWashVolume" );
      m_RangeLabelPostWashVolume.Name = "m_RangeLabelPostWashVolume";
      m_RangeLabelPostWashVolume.SymbolPath = "PostWashVolume";
      // 
      // m_LabelInnerWashVolume
      // 
      resources.ApplyResources( m_LabelInnerWashVolume, "m_LabelInnerWashVolume" );
      m_LabelInnerWashVolume.Name = "m_LabelInnerWashVolume";
      // 
      // m_LabelPostWashVolume
      // 
      resources.ApplyResources( m_LabelPostWashVolume, "m_LabelPostWashVolume" );
      m_LabelPostWashVolume.Name = "m_LabelPostWashVolume";
      // 
      // m_TextBoxInnerWashVolume
      // 
      resources.ApplyResources( m_TextBoxInnerWashVolume, "m_TextBoxInnerWashVolume" );
      m_TextBoxInnerWashVolume.Name = "m_TextBoxInnerWashVolume";
      m_TextBoxInnerWashVolume.SymbolPath = "InnerWashVolume";
      // 
      // m_TextBoxPostWashVolume
      // 
      resources.ApplyResources( m_TextBoxPostWashVolume, "m_TextBoxPostWashVolume" );
      m_TextBoxPostWashVolume.Name = "m_TextBoxPostWashVolume";
      m_TextBoxPostWashVolume.SymbolPath = "PostWashVolume";
      // 
      // separatorLine1
      // 
      separatorLine1.BackColor = System.Drawing.Color.Transparent;
      separatorLine1.ForeColor = System.Drawing.Color.DarkBlue;
      separatorLine1.LineColor = System.Drawing.Color.Silver;
      resources.ApplyResources( separatorLine1, "separatorLine1" );
      separatorLine1.Name = "separatorLine1";
      separatorLine1.TabStop = false;
      // 
      // m_RangeLabelPreWashVolume
      // 
      resources.ApplyResources( m_RangeLabelPreWashVolume, "m_RangeLabelPreWashVolume" );
      m_RangeLabelPreWashVolume.Name = "m_RangeLabelPreWashVolume";
      m_RangeLabelPreWashVolume.SymbolPath = "PreWashVolume";
      // 
      // m_LabelPreWashVolume
      // 
      resources.ApplyResources( m_LabelPreWashVolume, "m_LabelPreWashVolume" );
      m_LabelPreWashVolume.Name = "m_LabelPreWashVolume";
      // 
      // m_TextBoxPreWashVolume
      // 
      resources.ApplyResources( m_TextBoxPreWashVolume, "m_TextBoxPreWashVolume" );
      m_TextBoxPreWashVolume.Name = "m_TextBoxPreWashVolume";
      m_TextBoxPreWashVolume.SymbolPath = "PreWashVolume";
      // 
      // m_SeparatorLineLoopWash
      // 
      m_SeparatorLineLoopWash.BackColor = System.Drawing.Color.Transparent;
      m_SeparatorLineLoopWash.ForeColor = System.Drawing.Color.DarkBlue;
      m_SeparatorLineLoopWash.LineColor = System.Drawing.Color.Silver;
      resources.ApplyResources( m_SeparatorLineLoopWash, "m_SeparatorLineLoopWash" );
      m_SeparatorLineLoopWash.Name = "m_SeparatorLineLoopWash";
      m_SeparatorLineLoopWash.TabStop = false;
      // 
      // m_ComboBoxZSpeed
      // 
      m_ComboBoxZSpeed.FormattingEnabled = true;
      resources.ApplyResources( m_ComboBoxZSpeed, "m_ComboBoxZSpeed" );
      m_ComboBoxZSpeed.Name = "m_ComboBoxZSpeed";
      m_ComboBoxZSpeed.SymbolPath = "ZSpeed";
      // 
      // m_RangeLabelZSpeed
      // 
      resources.ApplyResources( m_RangeLabelZSpeed, "m_RangeLabelZSpeed" );
      m_RangeLabelZSpeed.Name = "m_RangeLabelZSpeed";
      m_RangeLabelZSpeed.SymbolPath = "ZSpeed";
      // 
      // m_LabelZSpeed
      // 
      resources.ApplyResources( m_LabelZSpeed, "m_LabelZSpeed" );
      m_LabelZSpeed.Name = "m_LabelZSpeed";
      // 
      // m_ComboBoxYSpeed
      // 
      m_ComboBoxYSpeed.FormattingEnabled = true;
      resources.ApplyResources( m_ComboBoxYSpeed, "m_ComboBoxYSpeed" );
      m_ComboBoxYSpeed.Name = "m_ComboBoxYSpeed";
      m_ComboBoxYSpeed.SymbolPath = "YSpeed";
      // 
      // m_RangeLabelYSpeed
      // 
      resources.ApplyResources( m_RangeLabelYSpeed, "m_RangeLabelYSpeed" );
      m_RangeLabelYSpeed.Name = "m_RangeLabelYSpeed";
      m_RangeLabelYSpeed.SymbolPath = "YSpeed";
      // 
      // m_LabelYSpeed
      // 
      resources.ApplyResources( m_LabelYSpeed, "m_LabelYSpeed" );
      m_LabelYSpeed.Name = "m_LabelYSpeed";
      // 
      // m_ComboBoxXSpeed
      // 
      m_ComboBoxXSpeed.FormattingEnabled = true;
      resources.ApplyResources( m_ComboBoxXSpeed, "m_ComboBoxXSpeed" );
      m_ComboBoxXSpeed.Name = "m_ComboBoxXSpeed";
      m_ComboBoxXSpeed.SymbolPath = "XSpeed";
      // 
      // m_RangeLabelXSpeed
      // 
      resources.ApplyResources( m_RangeLabelXSpeed, "m_RangeLabelXSpeed" );
      m_RangeLabelXSpeed.Name = "m_RangeLabelXSpeed";
      m_RangeLabelXSpeed.SymbolPath = "XSpeed";
      // 
      // m_LabelXSpeed
      // 
      resources.ApplyResources( m_LabelXSpeed, "m_LabelXSpeed" );
      m_LabelXSpeed.Name = "m_LabelXSpeed";
      // 
      // m_RangeLabelSyringeSpeed
      // 
      resources.ApplyResources( m_RangeLabelSyringeSpeed, "m_RangeLabelSyringeSpeed" );
      m_RangeLabelSyringeSpeed.Name = "m_RangeLabelSyringeSpeed";
      m_RangeLabelSyringeSpeed.SymbolPath = "SyringeSpeed";
      // 
      // m_RangeLabelSampleHeight
      // 
      resources.ApplyResources( m_RangeLabelSampleHeight, "m_RangeLabelSampleHeight" );
      m_RangeLabelSampleHeight.Name = "m_RangeLabelSampleHeight";
      m_RangeLabelSampleHeight.SymbolPath = "SampleHeight";
      // 
      // m_LabelSampleHeight
      // 
      resources.ApplyResources( m_LabelSampleHeight, "m_LabelSampleHeight" );
      m_LabelSampleHeight.Name = "m_LabelSampleHeight";
      // 
      // m_TextBoxSampleHeight
      // 
      resources.ApplyResources( m_TextBoxSampleHeight, "m_TextBoxSampleHeight" );
      m_TextBoxSampleHeight.Name = "m_TextBoxSampleHeight";
      m_TextBoxSampleHeight.SymbolPath = "SampleHeight";
      // 
      // m_LabelSyringeSpeed
      // 
      resources.ApplyResources( m_LabelSyringeSpeed, "m_LabelSyringeSpeed" );
      m_LabelSyringeSpeed.Name = "m_LabelSyringeSpeed";
      // 
      // m_TextBoxSyringeSpeed
      // 
      resources.ApplyResources( m_TextBoxSyringeSpeed, "m_TextBoxSyringeSpeed" );
      m_TextBoxSyringeSpeed.Name = "m_TextBoxSyringeSpeed";
      m_TextBoxSyringeSpeed.SymbolPath = "SyringeSpeed";
      // 
      // m_SeparatorLineInjectParameters
      // 
      m_SeparatorLineInjectParameters.BackColor = System.Drawing.Color.Transparent;
      m_SeparatorLineInjectParameters.ForeColor = System.Drawing.Color.DarkBlue;
      m_SeparatorLineInjectParameters.LineColor = System.Drawing.Color.Silver;
      resources.ApplyResources( m_SeparatorLineInjectParameters, "m_SeparatorLineInjectParameters" );
      m_SeparatorLineInjectParameters.Name = "m_SeparatorLineInjectParameters";
      m_SeparatorLineInjectParameters.TabStop = false;
      // 
      // m_LabelCustomModeWarning
      // 
      resources.ApplyResources( m_LabelCustomModeWarning, "m_LabelCustomModeWarning" );
      m_LabelCustomModeWarning.Name = "m_LabelCustomModeWarning";
      // 
      // m_ErrorProvider
      // 
      m_ErrorProvider.ContainerControl = this;
      // 
      // m_TextBoxInjectMode
      // 
      resources.ApplyResources( m_TextBoxInjectMode, "m_TextBoxInjectMode" );
      m_TextBoxInjectMode.Name = "m_TextBoxInjectMode";
      // 
      // m_LabelModifiedWarning
      // 
      resources.ApplyResources( m_LabelModifiedWarning, "m_LabelModifiedWarning" );
      m_LabelModifiedWarning.Name = "m_LabelModifiedWarning";
      // 
      // m_PanelOverInjectMode
      // 
      m_PanelOverInjectMode.Controls.Add( m_TextBoxInjectMode );
      resources.ApplyResources( m_PanelOverInjectMode, "m_PanelOverInjectMode" );
      m_PanelOverInjectMode.Name = "m_PanelOverInjectMode";
      // 
      // m_LabelNoInjectModeWarning
      // 
      resources.ApplyResources( m_LabelNoInjectModeWarning, "m_LabelNoInjectModeWarning" );
      m_LabelNoInjectModeWarning.Name = "m_LabelNoInjectModeWarning";
      // 
      // OptionsXLSeries
      // 
      resources.ApplyResources( this, "$this" );
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Controls.Add( m_PanelOverInjectMode );
      Controls.Add( m_ComboBoxInjectMode );
      Controls.Add( m_LabelInjectMode );
      Controls.Add( m_PanelInjectParam );
      Controls.Add( m_LabelNoInjectModeWarning );
      Controls.Add( m_LabelModifiedWarning );
      Controls.Add( m_LabelCustomModeWarning );
      Name = "OptionsXLSeries";
      m_PanelInjectParam.ResumeLayout( false );
      m_PanelInjectParam.PerformLayout();
      ( (System.ComponentModel.ISupportInitialize)m_ErrorProvider ).EndInit();
      m_PanelOverInjectMode.ResumeLayout( false );
      m_PanelOverInjectMode.PerformLayout();
      ResumeLayout( false );
      PerformLayout();
    }
  }
}
