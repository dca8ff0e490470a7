/*
 * Ties an options page to its editor page and enables or disables its inputs from the mode and the
 * two nominal temperatures. Initialize must run first: it stores the page, sets the help topic,
 * subscribes to page entry and, in Method mode only, creates a step link for the "TempCtrl" child
 * symbol. Each page entry re-evaluates enablement, subscribes to value changes of the mode and
 * both nominals, and writes 1.0 to the linked symbol when a link exists. Any later change of those
 * three values re-runs the enablement with step updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.OvenG1316.EditorPlugIn
{
  public partial class OptionsPage : UserControl, IInitPage
  {
    private IPage m_Page;
    /// <summary>
    /// Stays null outside Method mode, so the page-entry handler skips its write of 1.0.
    /// </summary>
    private IStepLink m_TempControlLink;

    public OptionsPage() {
      InitializeComponent();
    }

    public void Initialize( IPage page, IEditMethod editMethod ) {
      m_Page = page;
      ((IPageHelpSupport)page).TopicId = HelpTopicId.ColumnCompartment_Options;
      m_Page.Component.PageEnterEvent += new EventHandler<PageEnterArgs>( Component_PageEnterEvent );

      ISymbol tempControlSymbol = m_Page.Component.Symbol.Child( "TempCtrl" );
      if( m_Page.Component.EditMethod.Mode == EditMode.Method ) {
        m_TempControlLink = m_Page.Component.EditMethod.CreateStepLink( tempControlSymbol, m_Page.Component, SeparationMethodStage.AfterColumnEquilibration );
      }
    }

    private void Component_PageEnterEvent( object sender, PageEnterArgs e ) {
      // On entry the editor steps are touched only in Method mode; the on-screen controls are
      // updated in either mode.
      bool inMethod = m_Page.Component.EditMethod.Mode == EditMode.Method;
      UpdateControllers( inMethod );

      ((INotifyPropertyChanged)m_ComboBoxMode.Controller.SymbolValue ).PropertyChanged += new PropertyChangedEventHandler( Temp_PropertyChanged );
      ((INotifyPropertyChanged)m_ComboBoxLeftTemperature.Controller.SymbolValue).PropertyChanged += new PropertyChangedEventHandler( Temp_PropertyChanged );
      ((INotifyPropertyChanged)m_ComboBoxRightTemperature.Controller.SymbolValue).PropertyChanged += new PropertyChangedEventHandler( Temp_PropertyChanged );

      if( m_TempControlLink != null ) {
        ((INumericSymbolValue)m_TempControlLink.PropertySymbolValue).Value = 1.0d;
      }
    }

    private void Temp_PropertyChanged( object sender, PropertyChangedEventArgs e ) {
      // A change always updates the steps too, whatever the edit mode.
      UpdateControllers( setStep: true );
    }

    private void UpdateControllers( bool setStep ) {
      double? mode = GetMode();

      double? leftNominal = ((INumericSymbolValue)m_ComboBoxLeftTemperature.Controller.SymbolValue).Value;
      double? rightNominal = ((INumericSymbolValue)m_ComboBoxRightTemperature.Controller.SymbolValue).Value;

      // A null mode or nominal counts as available. Example: mode 0 with right nominal 40 disables
      // the right nominal box and the right value boxes, while the left side depends only on the
      // left nominal being -274.
      bool modeUnavailable = mode.HasValue && mode.Value == 0;
      bool rightUnavailable = modeUnavailable || rightNominal.HasValue && rightNominal.Value == -274d;
      bool leftUnavailable = leftNominal.HasValue && leftNominal.Value == -274d;

      EnableControllers( GetLeftValueControllers(), enabled: !leftUnavailable, setStep: setStep );
      // The right nominal box follows the mode alone, not its own value.
      EnableController( m_ComboBoxRightTemperature.Controller, enabled: !modeUnavailable, setStep: setStep );
      EnableControllers( GetRightValueControllers(), enabled: !rightUnavailable, setStep: setStep );
    }

    private void EnableController( PropertyStepController controller, bool enabled, bool setStep ) {
      // The control can be absent, so only the step may be changed.
      if( controller.Control != null ) {
        controller.Control.Enabled = enabled;
      }

      // Enables or disables the step's editor component only when asked, so a page entry outside
      // Method mode leaves steps as they are.
      if( setStep ) {
        controller.EditorComponent.Enabled = enabled;
      }

    }

    private void EnableControllers( IEnumerable<PropertyStepController> controllers, bool enabled, bool setStep ) {
      foreach( PropertyStepController controller in controllers ) {
        EnableController( controller, enabled, setStep );
      }
    }

    private IEnumerable<PropertyStepController> GetLeftValueControllers() {
      yield return m_TextBoxLeftDelta.Controller;
      yield return m_TextBoxLeftUpperLimit.Controller;
      yield return m_TextBoxLeftLowerLimit.Controller;
    }

    private IEnumerable<PropertyStepController> GetRightValueControllers() {
      yield return m_TextBoxRightDelta.Controller;
      yield return m_TextBoxRightUpperLimit.Controller;
      yield return m_TextBoxRightLowerLimit.Controller;
    }

    private IEnumerable<PropertyStepController> GetControlledItems() {
      foreach( PropertyStepController controller in GetLeftValueControllers() ) {
        yield return controller;
      }
      foreach( PropertyStepController controller in GetRightValueControllers() ) {
        yield return controller;
      }
      yield return m_ComboBoxLeftTemperature.Controller;
      yield return m_ComboBoxRightTemperature.Controller;
    }

    /// <summary>
    /// Null when the mode symbol has no value, which UpdateControllers treats as not disabling
    /// anything.
    /// </summary>
    private double? GetMode() {
      return ((INumericSymbolValue)m_ComboBoxMode.Controller.SymbolValue).Value;
    }


  }
}
