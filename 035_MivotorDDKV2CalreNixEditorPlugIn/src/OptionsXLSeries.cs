/*
 * Runs an options page of an instrument method editor. It binds the designer controls to method
 * symbols, enables groups of them by inject mode value, and handles a wash cycle choice and wash
 * time that have no symbol and are written into the method script through MethodXL215. Initialize
 * must run first: it creates the method helper and subscribes the page enter, leave, validation
 * and wizard-finish handlers. On page enter the wash settings get defaults (wizard) or are read
 * back by parsing the script (method). User edits set m_WashCycleChanged, and page leave or wizard
 * finish then write a wash cycle or a home command.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Mivotor.Chromeleon.Help;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Common;
using PhysicalUnits = Mivotor.Chromeleon.Common.DataTypes.PhysicalUnits;
using Mivotor.DDK.V2.CalreNix.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.CalreNix.EditorPlugIn
{
  public partial class OptionsXLSeries : UserControl, IInitPage
  {
    /// <summary>
    /// Kept so that wizard finish can skip the write when the page is disabled.
    /// </summary>
    private IPage m_Page;
    /// <summary>
    /// Created in Initialize; parses the script and writes wash or home commands for this page.
    /// </summary>
    private MethodXL215 m_Method;
    /// <summary>
    /// Wash time in minutes from the text box; reset to 0 when the text does not parse, but kept
    /// when it parses and is out of range.
    /// </summary>
    private double m_WashTime;
    /// <summary>
    /// False while a loaded method is being read back, so programmatic changes do not count as user
    /// edits.
    /// </summary>
    private bool m_UpdateScriptAllowed;
    /// <summary>
    /// Set by any wash cycle selection and by a valid wash time edit; page leave rewrites the
    /// script only when it is true.
    /// </summary>
    private bool m_WashCycleChanged;

    public OptionsXLSeries()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Called once by the editor framework before any page event, since every handler uses
    /// m_Method.
    /// </summary>
    public void Initialize( IPage page, IEditMethod editMethod )
    {
      m_Page = page;
      ( page as IPageHelpSupport ).TopicId = HelpTopicId.MethodEditorXL215OptionsGeneralOptions;
      m_Method = new MethodXL215( page.Component, editMethod );
      m_WashTime = 0;
      m_UpdateScriptAllowed = false;
      m_WashCycleChanged = false;

      // Each handler depends on m_Method, which must exist before the first event arrives.
      page.Component.PageEnterEvent += ComponentOnPageEnterEvent;
      page.Component.PageLeaveEvent += ComponentOnPageLeaveEvent;
      page.Component.PageValidationEvent += ComponentOnPageValidationEvent;
      page.Component.WizardFinishEvent += ComponentOnWizardFinishEvent;

      //in total loop mode enable all controls for the setting of sample factor and into loop factor
      new EnableController(page.Component, m_ComboBoxInjectMode.Controller)
      { EnableCondition = InjectModeCondition_TotalLoop }
      .ControlledItems.AddRange(new Control[]{
        m_TextBoxIntoLoopFactor,
        m_TextBoxSampleFactor,
        m_LabelIntoLoopFactor,
        m_LabelSampleFactor,
        m_RangeLabelIntoLoopFactor,
        m_RangeLabelSampleFactor
      } );

      //in partial loop mode enable controls for push volume setting
      new EnableController(page.Component, m_ComboBoxInjectMode.Controller)
      { EnableCondition = InjectModeCondition_PartialLoop }
      .ControlledItems.AddRange( new Control[]{
        m_TextBoxPushVolume,
        m_LabelPushVolume,
        m_RangeLabelPushVolume,
      } );

      //in center loop mode enable controls for injection flush volume setting
      new EnableController( page.Component, m_ComboBoxInjectMode.Controller )
      { EnableCondition = InjectModeCondition_CenteredLoop }
      .ControlledItems.AddRange( new Control[]{
        m_TextBoxInjectionFlushVolume,
        m_LabelInjectionFlushVolume,
        m_RangeLabelInjectionFlushVolume,
      } );

      //in any but custom mode disable controls for most injection relevant settings
      new EnableController(page.Component, m_ComboBoxInjectMode.Controller)
      { EnableCondition = InjectModeCondition_NotInCustomMode }
      .ControlledItems.AddRange( new Control[]{
        m_TextBoxSampleHeight,
        m_TextBoxSyringeSpeed,
        m_TextBoxAirGap,
        m_TextBoxWashSpeed,
        m_ComboBoxXSpeed,
        m_ComboBoxYSpeed,
        m_ComboBoxZSpeed,
        m_TextBoxPreWashVolume,
        m_TextBoxPostWashVolume,
        m_TextBoxInnerWashVolume,
        m_TextBoxOuterWashVolume,
        m_ComboBoxRinseLocation
      } );

      //sample factor has to be greater or equal than into loop factor
      new BinaryConstraintController(page.Component, page.Component.Symbol, m_TextBoxSampleFactor.Controller, m_TextBoxIntoLoopFactor.Controller)
        .Constraints.Add(new BinaryConstraint(
          BinaryConstraintController.GreaterOrEqualConstraint,
          Resources.SampleFactorLessLoopFactor ) );
    }

    private void ComponentOnPageEnterEvent( object sender, PageEnterArgs pageEnterArgs )
    {
      ( (PropertyStepController)m_ComboBoxInjectMode.Controller ).SymbolValue.PropertyChanged += InjectModePropertyChanged;

      //for new methods go and set it to its default value
      if( pageEnterArgs.Context == PageEventContext.Wizard )
      {
        m_UpdateScriptAllowed = true;

        if( !m_WashCycleChanged )
        {
          // SelectedIndex starts at -1, so this assignment raises WashCycleSelectedIndexChanged,
          // which sets m_WashCycleChanged; later wizard entries therefore keep the user's choice
          // instead of resetting it.
          m_ComboBoxWashCycle.SelectedIndex = 0;
          // Default wash time: a maximum of 2.5 gives 0.5, a maximum of 0.3 gives 0.1, and below
          // 0.2 the value stays unchanged.
          if( m_Method.MaxWashTime >= 0.6 )
            m_WashTime = 0.5;
          else if( m_Method.MaxWashTime >= 0.2 )
            m_WashTime = 0.1;
        }
      }

      //if opened by depending element we have to read in the script there
      if( pageEnterArgs.Context == PageEventContext.Method )
      {
        m_UpdateScriptAllowed = false;

        if( m_Method.MaxWashTime >= 0.6 )
          m_WashTime = 0.5;
        else if( m_Method.MaxWashTime >= 0.2 )
          m_WashTime = 0.1;

        // Parsing must precede the reads of ParseType and ParsedWashTime below.
        m_Method.Parse();

        if( m_Method.ParseType == MethodXL215.MethodParseTypes.WashAfterInject )
        {
          // This selection also raises the selection handler and sets m_WashCycleChanged; the
          // reset further down clears it again.
          m_ComboBoxWashCycle.SelectedIndex = 2;
          m_WashTime = m_Method.ParsedWashTime;
        }
        else if( m_Method.ParseType == MethodXL215.MethodParseTypes.WashBeforeInject )
          m_ComboBoxWashCycle.SelectedIndex = 1;
        else
          m_ComboBoxWashCycle.SelectedIndex = 0;

        // Must follow the SelectedIndex assignments, or reading back a method would count as an
        // edit and rewrite the script on leave.
        m_WashCycleChanged = false;
      }

      // Setting Text raises WashTime_TextChanged when the text differs; a valid value there sets
      // m_WashCycleChanged only while script updates are allowed, so not for a loaded method.
      m_TextBoxWashTime.Text = m_WashTime.ToString( CultureInfo.CurrentCulture );
      // With MaxWashTime 2.5 this shows "[0.0..2.5 min]", using the localized unit name: the wash time is in minutes.
      m_RangeLabelWashTime.Text = string.Format( "[{0:f1}..{1:f1} {2}]", 0, m_Method.MaxWashTime, PhysicalUnits.GetLocalizedName( PhysicalUnits.Unit.Minute ) );

      // Clears any wash time error left from an earlier visit; the selection handler can set it
      // again for index 2.
      m_ErrorProvider.Clear();
      ShowHideControls();

      // From here on wash time edits made by the user count as changes.
      m_UpdateScriptAllowed = true;
    }

    private void ComponentOnPageLeaveEvent( object sender, PageLeaveArgs pageLeaveArgs )
    {
      ( (PropertyStepController)m_ComboBoxInjectMode.Controller ).SymbolValue.PropertyChanged -= InjectModePropertyChanged;

      // Only user changes lead to rewriting, and only for the three script forms this page
      // recognises; other parse types leave the script as it is.
      if( m_WashCycleChanged )
      {
        if( ( m_Method.ParseType == MethodXL215.MethodParseTypes.NoWashCycle ) ||
            ( m_Method.ParseType == MethodXL215.MethodParseTypes.WashBeforeInject ) ||
            ( m_Method.ParseType == MethodXL215.MethodParseTypes.WashAfterInject ) )
        {
          // The old wash block is removed first, so switching between before and after inject does
          // not leave two blocks behind.
          m_Method.DeleteWashCycle();
          if( ( m_ComboBoxWashCycle.SelectedIndex == 1 ) || ( m_ComboBoxWashCycle.SelectedIndex == 2 ) )
            m_Method.WriteWashCycle( m_ComboBoxWashCycle.SelectedIndex == 2, m_WashTime );
          else
            m_Method.WriteHomeCommand();
        }
      }

      // Events raised while the page is not shown are not treated as edits.
      m_UpdateScriptAllowed = false;
    }

    private void ComponentOnPageValidationEvent( object sender, PageValidationArgs pageValidationArgs )
    {
      // The wash time box is not symbol-bound, so its error from WashTime_TextChanged is turned
      // into a validation failure here.
      string provErr = m_ErrorProvider.GetError( m_TextBoxWashTime );
      if( !string.IsNullOrEmpty( provErr ) )
        pageValidationArgs.Fail( provErr );
    }

    private void ComponentOnWizardFinishEvent( object sender, EventArgs eventArgs )
    {
      if ( !m_Page.Enabled )
        return;


      // Writing happens only when the inject mode has a numeric value other than 3; no value, or
      // mode 3, leaves the script untouched.
      INumericSymbolValue injectModeValue = ( (PropertyStepController)m_ComboBoxInjectMode.Controller ).SymbolValue as INumericSymbolValue;
      if( injectModeValue != null )
      {
        if( injectModeValue.Value.HasValue )
        {
          if( InjectModeCondition_NotInCustomMode( injectModeValue.Value.Value ) )
          {
            if( ( m_ComboBoxWashCycle.SelectedIndex == 1 ) || ( m_ComboBoxWashCycle.SelectedIndex == 2 ) )
              m_Method.WriteWashCycle( m_ComboBoxWashCycle.SelectedIndex == 2, m_WashTime );
            else
              m_Method.WriteHomeCommand();
          }
        }
      }

      // Resets both flags so a later method-context entry starts from a clean state.
      m_UpdateScriptAllowed = false;
      m_WashCycleChanged = false;
    }

    private void InjectModePropertyChanged( object sender, PropertyChangedEventArgs propertyChangedEventArgs )
    {
      // Inject mode changes can switch between the custom warning and the parameter panel.
      ShowHideControls();
    }

    private void WashCycleSelectedIndexChanged( object sender, EventArgs e )
    {
      // Index 1 and 2 both mean a wash cycle; index 2 also uses a wash time.
      bool bWashCycleEnabled = ( m_ComboBoxWashCycle.SelectedIndex == 1 ) || ( m_ComboBoxWashCycle.SelectedIndex == 2 );
      m_LabelInnerWashVolume.Enabled = bWashCycleEnabled;
      m_LabelOuterWashVolume.Enabled = bWashCycleEnabled;
      m_LabelRinseLocation.Enabled = bWashCycleEnabled;

      m_TextBoxInnerWashVolume.Enabled = bWashCycleEnabled;
      m_TextBoxOuterWashVolume.Enabled = bWashCycleEnabled;
      m_RangeLabelInnerWashVolume.Enabled = bWashCycleEnabled;
      m_RangeLabelOuterWashVolume.Enabled = bWashCycleEnabled;
      m_ComboBoxRinseLocation.Enabled = bWashCycleEnabled;

      //the ed constraint controller makes trouble with issuing commands when methodscript tag does not exist already
      //enough here to disable them visually
      m_TextBoxInnerWashVolume.Controller.EditorComponent.SetEnabled(bWashCycleEnabled, m_UpdateScriptAllowed);
      m_TextBoxOuterWashVolume.Controller.EditorComponent.SetEnabled(bWashCycleEnabled, m_UpdateScriptAllowed);
      m_ComboBoxRinseLocation.Controller.EditorComponent.SetEnabled(bWashCycleEnabled, m_UpdateScriptAllowed);

      // The wash time row is shown only for index 2.
      bool bWashTimeEnabled = ( m_ComboBoxWashCycle.SelectedIndex == 2 );
      m_LabelWashTime.Visible = bWashTimeEnabled;
      m_TextBoxWashTime.Visible = bWashTimeEnabled;
      m_RangeLabelWashTime.Visible = bWashTimeEnabled;

      if( bWashTimeEnabled )
        m_TextBoxWashTime.Text = m_WashTime.ToString( CultureInfo.CurrentCulture );

      // Setting the same text raises no TextChanged, so validation is invoked directly to refresh
      // the error; for index 0 or 1 any stale wash time error is cleared.
      if( bWashTimeEnabled ) WashTime_TextChanged( m_TextBoxWashTime, EventArgs.Empty ); else m_ErrorProvider.Clear();
      m_WashCycleChanged = true;
    }

    /// <summary>
    /// With MaxWashTime 2.5, "3" parses but sets ValueOutOfRange and keeps 3, while "abc" sets
    /// RecommendedNumber and resets the time to 0.
    /// </summary>
    private void WashTime_TextChanged( object sender, System.EventArgs e )
    {
      try
      {
        // Parses with the current culture, matching the ToString(CultureInfo.CurrentCulture) used
        // to fill the box.
        m_WashTime = Double.Parse( m_TextBoxWashTime.Text );
      }
      catch( FormatException )
      {
        m_ErrorProvider.SetError( m_TextBoxWashTime, Resources.RecommendedNumber );
        m_WashTime = 0;
        return;
      }
      catch( Exception exception )
      {
        m_ErrorProvider.SetError( m_TextBoxWashTime, exception.Message );
        m_WashTime = 0;
        return;
      }
      
      if( m_WashTime < 0 || m_WashTime > m_Method.MaxWashTime )
      {
        m_ErrorProvider.SetError( m_TextBoxWashTime, Resources.ValueOutOfRange );
        return;
      }

      m_ErrorProvider.Clear();
      // A valid value marks a change only during user editing; during method read-back the flag
      // stays false.
      if( m_UpdateScriptAllowed ) m_WashCycleChanged = true;
    }

    /// <summary>
    /// The double from the symbol is truncated to int, so 1.7 counts as 1. Value 0 satisfies both
    /// this and the partial loop condition.
    /// </summary>
    private bool InjectModeCondition_TotalLoop( double value )
    {
      int intvalue = (int) value;
      return ( intvalue == 0 ) || ( intvalue == 1 );
    }

    private bool InjectModeCondition_PartialLoop( double value )
    {
      int intvalue = (int) value;
      return ( intvalue == 0 ) || ( intvalue == 2 );
    }

    private bool InjectModeCondition_PartialOrCentered( double value )
    {
      int intvalue = (int) value;
      return ( intvalue == 0 ) || ( intvalue == 2 ) || ( intvalue == 4 );
    }

    private bool InjectModeCondition_CenteredLoop( double value )
    {
      int intvalue = (int) value;
      return ( intvalue == 4 );
    }

    /// <summary>
    /// Value 3 is the only value treated as custom; the same test appears in ShowHideControls and
    /// the wizard-finish handler.
    /// </summary>
    private bool InjectModeCondition_NotInCustomMode( double value )
    {
      int intvalue = (int) value;
      return ( intvalue != 3 );
    }

    private void ShowHideControls()
    {
      bool bEmpty = m_Method.ParseType == MethodXL215.MethodParseTypes.NoInjectMode;
      bool bModify = m_Method.ParseType == MethodXL215.MethodParseTypes.Modified;
      
      INumericSymbolValue injectModeValue = ( (PropertyStepController)m_ComboBoxInjectMode.Controller ).SymbolValue as INumericSymbolValue;
      // For these parse types the combo box cannot show the script's value, so a read-only text
      // box holding the raw binding value is laid over it.
      if( ( m_Method.ParseType == MethodXL215.MethodParseTypes.Custom ) || bModify || bEmpty )
      {
        m_TextBoxInjectMode.Text = injectModeValue.BindingValue;
        m_PanelOverInjectMode.Location = new System.Drawing.Point( m_ComboBoxInjectMode.Left, m_PanelOverInjectMode.Top );
	      m_PanelOverInjectMode.Size = new System.Drawing.Size( m_ComboBoxInjectMode.Width + 1, m_PanelOverInjectMode.Height );
	      m_PanelOverInjectMode.Visible = true;
      }
      else
      {
        //move it far right away
        m_PanelOverInjectMode.Location = new System.Drawing.Point( m_ComboBoxInjectMode.Left + m_ComboBoxInjectMode.Width + 20, m_PanelOverInjectMode.Top );
        m_PanelOverInjectMode.Visible = false;
        
        // The "Custom" entry is removed only when ParseType is not its zero-valued member and the
        // script was not custom, modified or empty.
        if ( (int) m_Method.ParseType != 0 )
        {
          //delete custom item when it exists
          int itemToDelete = m_ComboBoxInjectMode.Items.IndexOf("Custom");
          if (itemToDelete >= 0)
          {
            m_ComboBoxInjectMode.Items.RemoveAt(itemToDelete);
          }
        }
      }

      bool isCustom = false;
      if ( injectModeValue != null )
      {
        if ( injectModeValue.Value.HasValue )
        {
          isCustom = ( (int) injectModeValue.Value.Value == 3 );
        }
      }

      // Parameter fields are hidden whenever a warning applies, so only one of the panel and the
      // warnings is in view for a recognised, non-custom mode.
      m_PanelInjectParam.Visible = ! isCustom && ! bModify && ! bEmpty;
      m_LabelNoInjectModeWarning.Visible = bEmpty;
      m_LabelCustomModeWarning.Visible = isCustom;
      m_LabelModifiedWarning.Visible = bModify;
    }
  }
}
