using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Helpers;
using System;
using System.Windows.Forms;

namespace Mivotor.DDK.V2.ICS1000_2000.EditorPlugIn
{
  /// <summary>
  /// The UI for the auxiliary power supply page.
  /// </summary>
  public partial class AuxiliaryPage : UserControl, IInitPage
  {

    #region Symbol and SymbolPath Names

    /// <summary>
    /// Contains the names of the symbols and the related symbol paths.
    /// </summary>
    internal static class SymbolName
    {
      /// <summary>
      /// Child names under the page's component symbol. The designer binds the Current box to
      /// "AuxPowerSupply.Current" directly.
      /// </summary>
      public const string AuxPowerSupply = "AuxPowerSupply";
      public const string Mode = "Mode";
      public const string Current = "Current";
    }

    /// <summary>
    /// These are the exact values written to the mode step. Reading compares against "On" only.
    /// </summary>
    private static readonly string m_OnState = "On";
    private static readonly string m_OffState = "Off";

    #endregion

    #region Contructors and Initialization

    /// <summary>
    /// Constructor
    /// </summary>
    public AuxiliaryPage()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Get called after constructor by Editor framework.
    /// For general one time initialization of the page,
    /// for example event subscription and initial UI insertions
    /// </summary>
    /// <param name="page">Associated page.</param>
    /// <param name="editMethod">Associated editMethod object.</param>
    public void Initialize(IPage page, IEditMethod editMethod)
    {
      (page as IPageHelpSupport).TopicId = HelpTopicId.TRPPPmmmTRpgmpnl_Auxiliary;

      m_Page = page;
      m_EditMethod = editMethod;

      // Finish writes the mode in every edit mode, while clicks write it only for a single method.
      page.Component.WizardFinishEvent += OnWizardFinish;
      page.Component.PageEnterEvent += OnPageEnter;
      page.Component.PageLeaveEvent += OnPageLeave;
    }

    #endregion

    #region EventHandlers

    /// <summary>
    /// Called when page gets activated.
    /// </summary>
    private void OnPageEnter(object sender, PageEventArgs e)
    {
      // Subscribe to changed events of the radiobuttons
      m_RadioButtonModeOn.Click += OnSupplyModeChanged;
      // Added on every page enter and removed on leave, so a click never runs the handler twice.
      m_RadioButtonModeOff.Click += OnSupplyModeChanged;

      // Update view with current settings only in single method mode
      if (m_EditMethod.Mode == EditMode.SingleMethod)
      {
        // Read current method
        GetSupplyModeProperty();

        // Update display of current property
        SetCurrentStateBasedOnMode();
      }
    }

    /// <summary>
    /// Called when page gets deactivated.
    /// </summary>
    private void OnPageLeave(object sender, PageEventArgs e)
    {
      // Remove EventHandlers, otherwise the app can crash
      m_RadioButtonModeOn.Click -= OnSupplyModeChanged;
      m_RadioButtonModeOff.Click -= OnSupplyModeChanged;
    }

    /// <summary>
    /// Called when OK or Finish button pressed.
    /// </summary>
    private void OnWizardFinish(object sender, EventArgs e)
    {
      // Save mode of aux. power supply in the method
      WriteSupplyModeProperty();
    }

    /// <summary>
    /// Called when user clicks the supply modes radio buttons.
    /// </summary>
    private void OnSupplyModeChanged(object sender, EventArgs e)
    {
      // Update display of current property
      SetCurrentStateBasedOnMode();

      // Only when single mode method
      if (m_EditMethod.Mode == EditMode.SingleMethod)
      {
        // Write new value of mode
        WriteSupplyModeProperty();
      }
    }

    #endregion

    #region Private Methods   

    /// <summary>
    /// Set UI Elements depending on the selected mode: modify Current Value EditorControl
    /// </summary>
    private void SetCurrentStateBasedOnMode()
    {
      // Enable/Disable input control of most actual value
      m_PropertyStepTextBoxCurrent.EditorComponent.Enabled = m_PropertyStepTextBoxCurrent.Enabled = m_RadioButtonModeOn.Checked;

      // Fill Actual Value Editor Control with Value if nescessary
      m_PropertyStepTextBoxCurrent.Text = (m_PropertyStepTextBoxCurrent.Text == string.Empty) ? "0" : m_PropertyStepTextBoxCurrent.Text;
    }

    /// <summary>
    /// Read state for supply mode property from current method.
    /// </summary>
    private void GetSupplyModeProperty()
    {
      // Any exception leaves the radio buttons as they were. Before the first read that is the
      // designer default, On.
      try
      {
        // Only the first time step of the Setup stage is searched, so a mode set in a later step
        // is not shown.
        var timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Setup, false);

        // Get the Aux power supply symbol
        var auxPowerSupply = m_Page.Component.Symbol.Child(SymbolName.AuxPowerSupply) as IStruct;
        if (auxPowerSupply != null)
        {
          var supplyMode = auxPowerSupply.Child(SymbolName.Mode) as INumericProperty;
          if (supplyMode != null)
          {
            // Get the nesesarry step for the stages
            var supplyModeStep = DDKHelper.FindStepInStage(supplyMode.Path, timeStep) as IPropertyStep;

            // Get the supply mode value. If mode is ON, set radio button appropriately
            if (supplyModeStep != null && supplyModeStep.SymbolValue.BindingValue == m_OnState)
            {
              m_RadioButtonModeOn.Checked = true;
            }
            else
            {
              // A missing mode step, or any value other than "On", shows as Off.
              m_RadioButtonModeOff.Checked = true;
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Write supply mode state to the current method.
    /// </summary>
    private void WriteSupplyModeProperty()
    {
      try
      {
        // Get Stage
        var timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Setup, true);

        // Get the Aux power supply symbol
        var auxPowerSupply = m_Page.Component.Symbol.Child(SymbolName.AuxPowerSupply) as IStruct;

        if (auxPowerSupply != null)
        {
          // Get the Mode symbol
          var supplyMode = auxPowerSupply.Child(SymbolName.Mode) as INumericProperty;
          if (supplyMode != null)
          {
            // If no mode step exists one is created; otherwise the existing step's value is
            // overwritten, so repeated writes add no further mode steps.
            var supplyModeStep = DDKHelper.FindStepInStage(supplyMode.Path, timeStep) as IPropertyStep;

            // If mode not yet set:
            if (supplyModeStep == null)	// create it.
            {
              var newModeStep = m_Page.Component.CreateStep(supplyMode) as IPropertyStep;
              newModeStep.SymbolValue.BindingValue = m_RadioButtonModeOn.Checked ? m_OnState : m_OffState;
              // Mode is put in front of an existing Current step so it comes before the current
              // setting in the time step. A negative index means there is no Current step, and the
              // mode is appended.
              int index = DDKHelper.GetStepInStageIndex(m_Page.Component.Symbol.Child(SymbolName.AuxPowerSupply).Path + "." + SymbolName.Current, timeStep);
              if (index >= 0)
              {
                // insert mode before current, if available
                timeStep.SymbolSteps.Insert(index, newModeStep);
              }
              else                // add anywhere, if no current available
              {
                timeStep.SymbolSteps.Add(newModeStep);
              }
            }
            else
            {
              // Set new state
              supplyModeStep.SymbolValue.BindingValue = m_RadioButtonModeOn.Checked ? m_OnState : m_OffState;
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }
    #endregion

    #region Member variables

    /// <summary>
    /// Set in Initialize. Every handler and helper assumes Initialize ran first.
    /// </summary>
    IPage m_Page = null;      // The page
    IEditMethod m_EditMethod; // The method part

    #endregion
  }
}
