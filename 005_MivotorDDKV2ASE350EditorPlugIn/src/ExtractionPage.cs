/*
 * Drives one wizard page of the instrument method editor, where the user picks an extraction mode
 * and sets extraction parameters in controls whose SymbolPath binds them to device symbols.
 * Initialize stores the wizard page and edit method and subscribes to the wizard's enter, leave,
 * validation and finish events. On page enter the page lays out the controls for the current mode
 * and listens for mode changes until the user leaves. The static rinse volume is saved on enter in
 * Standard mode and written back when the user returns to Standard. Validation checks flow rate
 * and solvent ratios, and finish writes the Extract command and a wait step into the Prepare
 * stage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties;
using Mivotor.DDK.V2.Helpers;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

namespace Mivotor.DDK.V2.ASE350.EditorPlugIn
{
  /// <summary>
  /// This class is the user control that represents Extraction control panel in the Instrument Method Editor Wizard
  /// </summary>
  ///
  /// <remarks>
  /// <para>
  /// This class implements the IInitPage interface which require the implementation of an Initialize method.
  /// </para>
  /// <para>
  /// This class derives from System Control class. This lets us visualize the UI in the containing Form class.
  /// </para>
  /// <para>
  /// The UI contains the Chromeleon editing controls that require data binding, therefore the implementation
  /// of the DataBinding, which bounds the controls on the UI with actual data in the DDK symbol defined.
  /// </para>
  /// <para>
  /// In the class constructor we set the parameter of the controls in the UI such as the Maximum
  /// values that can be accepted for a specific control.
  /// </para>
  /// <para>
  /// We also implement the validation method which is called when the wizard validates the page, for this
  /// method we check the flow rate and the solvent ratios and verify the values are with in the predefined range.
  /// </para>
  /// <para>
  /// If all the controls in the UI pass with out error validation, the any value in the controls is binding to
  /// the data value in the DDK symbol defined for this control panel.
  /// </para>
  /// <para>
  /// This class also implement all the event handlers to react to the user interactions with the control panel,
  /// in the perspective of this class we capture both UI control object event and Instrument Method Editor Wizard
  /// object event.
  /// </para>
  /// </remarks>
  ///
  public class ExtractionPage : UserControl, IInitPage
  {
    /// <summary>
    /// The command to issue for the Extract.
    /// </summary>
    private static readonly string m_CommandExtract = "Extract";
    /// <summary>
    /// Property that the wait step written after the Extract command waits on, in
    /// WriteExtractCommands.
    /// </summary>
    private static readonly string m_PropertyExtractionCompleted = "ExtractionCompleted";
    /// <summary>
    /// Name of the rinse volume symbol that SaveStaticRinseVolume looks for in the first time step
    /// of the Startup stage.
    /// </summary>
    private static readonly string m_PropertyStaticRinseVolume = "StaticRinseVolume";
    /// <summary>
    /// Used both to find the stored oven step in CheckOvenTemperature and to read the live symbol
    /// child when the oven is switched back on.
    /// </summary>
    private static readonly string m_PropertyOvenTemperature = "OvenTemperature";

    /// <summary>
    /// Mode names are compared with the mode combo box Text. SetModeControls and OnPageValidation
    /// compare them with exact case, while OnModeSelectedIndexChanged ignores case.
    /// </summary>
    private const string ModeStandard = "Standard";
    private const string ModePressure = "Pressure";
    private const string ModeFlow = "Flow";
    private const string ModeGradient = "Gradient";
    private const string ModeFixedVolume = "FixedVolume";

    /// <summary>
    /// Both are null until Initialize runs, and every wizard handler and most mode helpers read
    /// them.
    /// </summary>
    private IPage m_Page;
    private IEditMethod m_EditMethod;

    /// <summary>
    /// Null until SaveStaticRinseVolume finds a value; OnModeSelectedIndexChanged restores it only
    /// when HasValue is true.
    /// </summary>
    private double? m_StaticRinseVolume;
    /// <summary>
    /// Set by ValidFlowRate as a side effect and read by OnPageValidation right after ValidFlowRate
    /// returns false.
    /// </summary>
    private string m_FlowRateRangeErrorMessage;

    private IContainer components;
    private Label label5;
    private Label label1;
    private PropertyStepComboBox m_PropertyStepComboBoxMode;
    private PropertyStepComboBox m_PropertyStepComboBoxCellType;
    private PropertyRangeLabel m_RangeLabelC;
    private PropertyStepNumericUpDown m_NumericUpDownEndC;
    private PropertyRangeLabel m_RangeLabelB;
    private PropertyStepNumericUpDown m_NumericUpDownEndB;
    private PropertyRangeLabel m_RangeLabelA;
    private PropertyStepNumericUpDown m_NumericUpDownEndA;
    private Label label6;
    private Label label2;
    private Label label4;
    private PropertyStepTextBox m_PropertyStepTextBoxFlushVolume;
    private PropertyStepTextBox propertyStepTextBox1;
    private PropertyStepTextBox propertyStepTextBox2;
    private PropertyStepNumericUpDown m_NumericUpDownStartC;
    private PropertyStepNumericUpDown m_NumericUpDownStartB;
    private PropertyStepNumericUpDown m_NumericUpDownStartA;
    private PropertyStepNumericUpDown m_NumericUpDownVolume;
    private PropertyStepNumericUpDown m_NumericUpDownOven;
    private PropertyStepNumericUpDown propertyStepNumericUpDown7;
    private PropertyStepNumericUpDown m_NumericUpDownStaticCycle;
    private PropertyStepNumericUpDown m_NumericUpDownRinseVolume;
    private PropertyRangeLabel propertyRangeLabel1;
    private PropertyRangeLabel m_PropertyRangeLabelCycles;
    private PropertyRangeLabel m_PropertyRangeLabelRinseVolume;
    private PropertyRangeLabel m_PropertyRangeLabelOven;
    private PropertyRangeLabel m_RangeLabelFlow;
    private Label m_LabelFlow;
    private Label m_LabelCellSize;
    private Label label8;
    private Label label9;
    private Label m_LabelCycles;
    private Label m_LabelRinseVolume;
    private Label m_LabelHeatupTimeMessage;
    private Label label14;
    private Label m_LabelStart;
    private Label m_LabelEnd;
    private Label m_LabelRatio;
    private PropertyStepNumericUpDown m_NumericUpDownRatioC;
    private PropertyStepNumericUpDown m_NumericUpDownRatioB;
    private PropertyStepNumericUpDown m_NumericUpDownRatioA;
    private PropertyRangeLabel propertyRangeLabel6;
    private PropertyRangeLabel m_RangeLabelCellSize;
    private PropertyRangeLabel m_RangeLabelStartA;
    private PropertyRangeLabel m_RangeLabelStartB;
    private PropertyRangeLabel m_RangeLabelStartC;
    private Label m_LabelFixedVolume;
    private PropertyStepNumericUpDown m_NumericUpDownFixedVolume;
    private PropertyRangeLabel m_RangeLabelFixedVolume;
    private PropertyStepComboBox m_PropertyStepComboBoxCellSize;
    private PropertyStepNumericUpDown m_PropertyStepNumericUpDownFlowRate;
    private RadioButton m_RadioButtonOn;
    private RadioButton m_RadioButtonOff;

    /// <summary>
    /// Constructor of Page Extraction in wizard.
    /// </summary>
    public ExtractionPage()
    {
        // Creates the controls and sets their SymbolPath values, which tie each editor to its
        // device symbol.
        InitializeComponent();
    }

    /// <summary>
    /// Called when the wizard page is created.
    /// </summary>
    ///
    /// <param name="page">
    /// The separation method wizard page.
    /// </param>
    /// <param name="editMethod">
    /// The separation method wizard's IEditMethod interface.
    /// </param>
    ///
    public void Initialize(IPage page, IEditMethod editMethod)
    {
        // The help topic is set only when the wizard page supports the help interface; other pages
        // are left without one.
        if (page is IPageHelpSupport targetPage)
        {
            targetPage.TopicId = (HelpTopicId)21100200;
        }

        // Stored before the handlers are subscribed, because every handler below reads these
        // fields.
        m_Page = page;
        m_EditMethod = editMethod;

        // register wizard event handlers
        page.Component.PageEnterEvent += OnPageEnter;
        // Leave, finish and validation handlers; the finish handler is what writes the extraction
        // commands into the method.
        page.Component.PageLeaveEvent += OnPageLeave;
        page.Component.WizardFinishEvent += OnWizardFinish;
        page.Component.PageValidationEvent += OnPageValidation;

        // Flow and cell size controls start hidden; only the Flow, FixedVolume and Gradient
        // layouts show them again.
        ShowFlowControls(false);
        ShowCellSizeControls(false);
    }

    /// <summary>
    /// Called when the user navigates to the page.
    /// </summary>
    ///
    private void OnPageEnter(object sender, PageEventArgs e)
    {
      // Applies the layout before the mode handler is attached. The handler is added here and
      // removed in OnPageLeave, so each visit has exactly one subscription; without the removal,
      // every re-entry would add another handler and run the rinse restore more than once.
      SetModeControls();

      m_PropertyStepComboBoxMode.SelectedIndexChanged += OnModeSelectedIndexChanged;

      // Index 0 is taken as Standard, the only mode in which the rinse volume is left editable.
      if (m_PropertyStepComboBoxMode.SelectedIndex == 0)  // Standard Mode
      {
        // save the rinse volume value before we disable it
        // to set to 0, so that we can recover later when user
        // switch to standard mode
        SaveStaticRinseVolume(m_EditMethod.Mode);
      }
      //Check oven temperature symtol;
      if (m_EditMethod.Mode == EditMode.Edit)
      {
        // Only an edited method has a stored Startup step to read. If that step holds 0, the Off
        // radio button is checked, which raises CheckedChanged and disables and zeroes the oven
        // input.
        CheckOvenTemperature();
      }

    }

    /// <summary>
    /// Called when the user leaves the page.
    /// </summary>
    ///
    private void OnPageLeave(object sender, PageEventArgs e)
    {
      // Detaching here keeps mode changes made while the page is not shown from running the layout
      // and restore logic.
      m_PropertyStepComboBoxMode.SelectedIndexChanged -= OnModeSelectedIndexChanged;
    }

    /// <summary>
    /// Called when the user clicks finish.
    /// </summary>
    ///
    /// <param name="sender">The object that sent the event.</param>
    ///
    /// <param name="e">Arguments for the event.</param>
    ///
    private void OnWizardFinish(object sender, EventArgs e)
    {
      // Runs once, when the wizard finishes, not on every page leave, so the method gets one
      // Extract and wait pair per finish.
      WriteExtractCommands();
    }

    /// <summary>
    /// The two checks run independently, so one validation can call Fail twice, for example once
    /// for a bad flow rate and once for all-zero ratios. Gradient mode checks the start ratios,
    /// then the end ratios only if the start set passed; every other mode checks the inlet ratio
    /// set.
    /// </summary>
    private void OnPageValidation(object sender, PageValidationArgs e)
    {
      if (m_PropertyStepComboBoxMode.Text == ModeFlow ||
        m_PropertyStepComboBoxMode.Text == ModeGradient)
      {
        if (!ValidFlowRate())
        {
          e.Fail(m_FlowRateRangeErrorMessage);
          // Moves focus to the flow rate input so the user lands on the value that failed.
          m_PropertyStepNumericUpDownFlowRate.Select();
        }
      }

      if (m_PropertyStepComboBoxMode.Text == ModeGradient)
      {
        if (StartRatioZero())
        {
          e.Fail(Resources.StartRatioCannotBeZero);
        }
        else if (EndRatioZero())
        {
          e.Fail(Resources.EndRatioCannotBeZero);
        }
      }
      else
      {
        if (RatioZero())
        {
          e.Fail(Resources.RatioCannotBeZero);
        }
      }
    }

    /// <summary>
    /// Called when the Mode value is Changed
    /// </summary>
    ///
    private void OnModeSelectedIndexChanged(object sender, EventArgs e)
    {
      // Runs SetModeControls first: for Standard it calls SetFixedRinseVolume(false), which
      // re-enables the rinse input before the saved value is written back into it.
      SetModeControls();

      // update the rinse volume if mode is switch back to Standard
      if (string.Equals(m_PropertyStepComboBoxMode.Text,
        ModeStandard, StringComparison.InvariantCultureIgnoreCase))
      {
        if (m_StaticRinseVolume.HasValue)
        {
          // Both Value and Text are set so the displayed text matches the restored value; a saved
          // 5.0 shows as "5" formatted in the current culture.
          m_NumericUpDownRinseVolume.Value = (decimal)m_StaticRinseVolume.Value;
          m_NumericUpDownRinseVolume.Text = m_NumericUpDownRinseVolume.Value.
            ToString(System.Globalization.CultureInfo.CurrentCulture);
        }
      }
    }



    /// <summary>
    /// Small method to set the visibilty of the controls depending on
    /// the combobox mode selected.
    /// </summary>
    private void SetModeControls()
    {
      // Text that matches none of the cases leaves every control as it was.
      switch (m_PropertyStepComboBoxMode.Text)
      {
        case ModeStandard:
          StandardMode();
          break;
        case ModePressure:
          PressureMode();
          break;
        case ModeFlow:
          FlowMode();
          break;
        case ModeGradient:
          GradientMode();
          break;
        case ModeFixedVolume:
          FixedVolumeMode();
          break;
      }
    }

    /// <summary>
    /// Maps the oven value to a number formatted into HeatupTimeMessage: below 40 gives 0, below
    /// 101 gives 5, below 126 gives 6, below 151 gives 7, below 176 gives 8, anything higher gives
    /// 9. For example, 120 fails the first two tests and passes the test against 126, giving 6. The
    /// initial 1 is always overwritten.
    /// </summary>
    private void OnOvenValueChanged(object sender, EventArgs e)
    {
      int column = 1;
      if (m_NumericUpDownOven.Value < 40)
      {
        column = 0;
      }
      else if (m_NumericUpDownOven.Value < 101)
      {
        column = 5;
      }
      else if (m_NumericUpDownOven.Value < 126)
      {
        column = 6;
      }
      else if (m_NumericUpDownOven.Value < 151)
      {
        column = 7;
      }
      else if (m_NumericUpDownOven.Value < 176)
      {
        column = 8;
      }
      else
      {
        column = 9;
      }

      m_LabelHeatupTimeMessage.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture,
        Resources.HeatupTimeMessage, column);
    }

    /// <summary>
    /// Attached only to the Off button, but both buttons sit in the same container, so checking
    /// either one toggles Off and runs this handler.
    /// </summary>
    private void OnTemperatureRadioButtonCheckedChanged(object sender, EventArgs e)
    {
      m_NumericUpDownOven.Enabled = !m_RadioButtonOff.Checked;
      m_LabelHeatupTimeMessage.Enabled = !m_RadioButtonOff.Checked;
      m_PropertyRangeLabelOven.Enabled = !m_RadioButtonOff.Checked;
      if (m_RadioButtonOff.Checked)
      {
        // Minimum is lowered before Value is set, because NumericUpDown throws when Value is below
        // Minimum.
        m_NumericUpDownOven.Minimum = 0;
        m_NumericUpDownOven.Value = 0;
      }
      else
      {
        // Switching the oven on reloads the current OvenTemperature symbol value instead of
        // keeping the 0 written when it was turned off.
        var numericProp = m_Page.Component.Symbol.Child(m_PropertyOvenTemperature) as INumericProperty;
        if (numericProp != null)
        {
          m_NumericUpDownOven.Text = numericProp.Value.ToString();
          m_NumericUpDownOven.Value = (decimal)numericProp.Value.Value;
        }
      }
    }

    /// <summary>
    /// ShowGradientControls(false) also hides the flow and cell size controls, so every mode that
    /// calls this starts from the same layout with only the inlet ratio set shown.
    /// </summary>
    private void ResetMode()
    {
      ShowGradientControls(false);
      ShowVolumeControls(false);
      ShowGeneralControls(true);
    }

    private void StandardMode()
    {
      ResetMode();
      SetFixedRinseVolume(false);
      SetFixedCycle(false);
    }

    private void PressureMode()
    {
      ResetMode();
      SetFixedRinseVolume(false);
      SetFixedCycle(true);
    }

    private void FlowMode()
    {
      ResetMode();
      SetFixedRinseVolume(false);
      ShowFlowControls(true);
      ShowCellSizeControls(true);
      SetFixedCycle(true);
    }

    /// <summary>
    /// Does not call ResetMode: it hides the inlet ratios and volume controls itself, and
    /// ShowGradientControls(true) also shows flow and cell size.
    /// </summary>
    private void GradientMode()
    {
      SetFixedCycle(true);
      SetFixedRinseVolume(false);
      ShowGeneralControls(false);
      ShowVolumeControls(false);
      ShowGradientControls(true);
    }

    /// <summary>
    /// Rinse volume is forced to 0 and locked here, unlike in Pressure and Flow, where only the
    /// cycle count is fixed.
    /// </summary>
    private void FixedVolumeMode()
    {
      ResetMode();
      SetFixedRinseVolume(true);
      ShowVolumeControls(true);
      ShowCellSizeControls(true);
      SetFixedCycle(true);
    }

    /// <summary>
    /// Passing true forces one static cycle and locks the cycle controls. In a new method it also
    /// zeroes the rinse volume, while an edited method keeps its stored rinse value. Passing false
    /// only re-enables the controls and keeps the current values.
    /// </summary>
    private void SetFixedCycle(bool set)
    {
      if (set)
      {
        m_NumericUpDownStaticCycle.Value = 1;
        if (m_EditMethod.Mode == EditMode.New)
        {
          m_NumericUpDownRinseVolume.Value = 0;
        }
      }
      m_NumericUpDownStaticCycle.Enabled = !set;
      m_PropertyRangeLabelCycles.Enabled = !set;
      m_LabelCycles.Enabled = !set;
    }

    /// <summary>
    /// Passing true zeroes and locks the rinse volume; passing false unlocks it but does not bring
    /// back an earlier value. Only OnModeSelectedIndexChanged restores the saved value.
    /// </summary>
    private void SetFixedRinseVolume(bool set)
    {
      if (set)
      {
        m_NumericUpDownRinseVolume.Value = 0;
      }
      m_NumericUpDownRinseVolume.Enabled = !set;
      m_PropertyRangeLabelRinseVolume.Enabled = !set;
      m_LabelRinseVolume.Enabled = !set;
    }

    /// <summary>
    /// The same flag sets Visible and the editor component's Enabled, so a hidden editor is also
    /// disabled.
    /// </summary>
    private void ShowVolumeControls(bool visible)
    {
      m_LabelFixedVolume.Visible = visible;
      m_NumericUpDownFixedVolume.Visible = visible;
      m_NumericUpDownFixedVolume.EditorComponent.Enabled = visible;
      m_RangeLabelFixedVolume.Visible = visible;
    }

    /// <summary>
    /// Shown in every mode except Gradient, where start and end ratios take their place.
    /// </summary>
    private void ShowGeneralControls(bool visible)
    {
      // Inlet Ratio controls
      m_LabelRatio.Visible = visible;
      m_NumericUpDownRatioA.Visible = visible;
      m_NumericUpDownRatioB.Visible = visible;
      m_NumericUpDownRatioC.Visible = visible;
      m_NumericUpDownRatioA.EditorComponent.Enabled = visible;
      m_NumericUpDownRatioB.EditorComponent.Enabled = visible;
      m_NumericUpDownRatioC.EditorComponent.Enabled = visible;
      m_RangeLabelA.Visible = visible;
      m_RangeLabelB.Visible = visible;
      m_RangeLabelC.Visible = visible;
    }

    /// <summary>
    /// Also drives the flow and cell size controls, so the layout of those two groups depends on
    /// the order in which the mode methods call these helpers.
    /// </summary>
    private void ShowGradientControls(bool visible)
    {
      m_LabelStart.Visible = visible;
      m_LabelEnd.Visible = visible;
      // Start controls
      m_NumericUpDownStartA.Visible = visible;
      m_NumericUpDownStartB.Visible = visible;
      m_NumericUpDownStartC.Visible = visible;
      m_NumericUpDownStartA.EditorComponent.Enabled = visible;
      m_NumericUpDownStartB.EditorComponent.Enabled = visible;
      m_NumericUpDownStartC.EditorComponent.Enabled = visible;
      // End controls
      m_NumericUpDownEndA.Visible = visible;
      m_NumericUpDownEndB.Visible = visible;
      m_NumericUpDownEndC.Visible = visible;
      m_NumericUpDownEndA.EditorComponent.Enabled = visible;
      m_NumericUpDownEndB.EditorComponent.Enabled = visible;
      m_NumericUpDownEndC.EditorComponent.Enabled = visible;
      // Labels
      m_RangeLabelStartA.Visible = visible;
      m_RangeLabelStartB.Visible = visible;
      m_RangeLabelStartC.Visible = visible;
      // Flag when mode is gradient.
      ShowFlowControls(visible);
      ShowCellSizeControls(visible);
    }

    /// <summary>
    /// Called with false from Initialize and through ShowGradientControls(false); called with true
    /// by FlowMode and GradientMode.
    /// </summary>
    private void ShowFlowControls(bool visible)
    {
      // Label
      m_LabelFlow.Visible = visible;
      // Numeric Up/Down
      m_PropertyStepNumericUpDownFlowRate.Visible = visible;
      m_PropertyStepNumericUpDownFlowRate.EditorComponent.Enabled = visible;
      // Labels
      m_RangeLabelFlow.Visible = visible;
    }

    private void ShowCellSizeControls(bool visible)
    {
      // Combobox
      m_PropertyStepComboBoxCellSize.Visible = visible;
      m_PropertyStepComboBoxCellSize.EditorComponent.Enabled = visible;
      // Label
      m_LabelCellSize.Visible = visible;
      m_RangeLabelCellSize.Visible = visible;
    }

    /// <summary>
    /// The wait step is written after the command, so in the Prepare stage the method issues
    /// Extract and then waits on ExtractionCompleted.
    /// </summary>
    private void WriteExtractCommands()
    {
      CommandsHelper.WriteCommand(m_EditMethod, m_Page, SeparationMethodStage.Prepare,
        m_CommandExtract, -1);
      CommandsHelper.WriteWaitPropertyCommand(m_EditMethod, m_Page, SeparationMethodStage.Prepare,
        m_CommandExtract, m_PropertyExtractionCompleted);
    }

    /// <summary>
    /// In a new method the control's current value is saved. In an edited method the stored step in
    /// the first time step of the Startup stage is read instead; if that step is missing, the field
    /// keeps its earlier value or stays null.
    /// </summary>
    private void SaveStaticRinseVolume(EditMode editorMode)
    {
      if (editorMode == EditMode.New)
      {
        m_StaticRinseVolume = (double)(m_NumericUpDownRinseVolume.Value);
      }
      else
      {
        var timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Startup, false);
        var propertyStep = DDKHelper.FindStepInStage(CommandsHelper.GetSymbolPath(
            m_Page, m_PropertyStaticRinseVolume), timeStep) as IPropertyStep;
        if (propertyStep != null)
        {
          m_StaticRinseVolume = (propertyStep.SymbolValue as
            Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue).Value;
        }
      }
    }

    /// <summary>
    /// A stored temperature of 0 selects Off. Any other value, including a null value, selects On,
    /// because a null double? does not equal 0. If no oven step is found, the radio buttons are
    /// left as they are.
    /// </summary>
    private void CheckOvenTemperature()
    {
      var timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Startup, false);
      var oven = DDKHelper.FindStepInStage(CommandsHelper.GetSymbolPath(
        m_Page, m_PropertyOvenTemperature), timeStep) as IPropertyStep;
      if (oven != null)
      {
        double? temperature = (oven.SymbolValue as Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue).Value;
        if (temperature == 0)
        {
          m_RadioButtonOff.Checked = true;
        }
        else
        {
          m_RadioButtonOn.Checked = true;
        }
      }
    }

    /// <summary>
    /// True only when all three ratios are zero: 0, 0, 1 returns false and passes validation.
    /// </summary>
    private bool RatioZero()
    {
      return (m_NumericUpDownRatioA.Value == 0 && m_NumericUpDownRatioB.Value == 0
        && m_NumericUpDownRatioC.Value == 0);
    }

    private bool StartRatioZero()
    {
      return (m_NumericUpDownStartA.Value == 0 && m_NumericUpDownStartB.Value == 0
        && m_NumericUpDownStartC.Value == 0);
    }

    private bool EndRatioZero()
    {
      return (m_NumericUpDownEndA.Value == 0 && m_NumericUpDownEndB.Value == 0
        && m_NumericUpDownEndC.Value == 0);
    }

    /// <summary>
    /// Zero is rejected first, whatever the cell size. The allowed range then depends on the cell
    /// size index, and the message is set before each comparison so it is ready when the result is
    /// false. For example, index 2 with 0.5 fails against 1.0 to 2.0, and index 4 with 2.5 passes.
    /// An index outside 0 to 6, including -1 for no selection, returns false and leaves the message
    /// as it was.
    /// </summary>
    private bool ValidFlowRate()
    {
      if (m_PropertyStepNumericUpDownFlowRate.Value == 0)
      {
        m_FlowRateRangeErrorMessage = Resources.FlowRateZero;
        return false;
      }
      switch (m_PropertyStepComboBoxCellSize.SelectedIndex)
      {
        case 0 :
        case 1 :
          m_FlowRateRangeErrorMessage = Resources.InvalidFlowRate + "(0.5 – 2.0 mL/min)";
          return (m_PropertyStepNumericUpDownFlowRate.Value >= 0.5M &&
            m_PropertyStepNumericUpDownFlowRate.Value <= 2.0M);
        case 2 :
        case 3 :
          m_FlowRateRangeErrorMessage = Resources.InvalidFlowRate + "(1.0 – 2.0 mL/min)";
          return (m_PropertyStepNumericUpDownFlowRate.Value >= 1.0M &&
            m_PropertyStepNumericUpDownFlowRate.Value <= 2.0M);
        case 4 :
          m_FlowRateRangeErrorMessage = Resources.InvalidFlowRate + "(1.0 – 3.0 mL/min)";
          return (m_PropertyStepNumericUpDownFlowRate.Value >= 1.0M &&
            m_PropertyStepNumericUpDownFlowRate.Value <= 3.0M);
        case 5 :
          m_FlowRateRangeErrorMessage = Resources.InvalidFlowRate + "(1.0 – 4.0 mL/min)";
          return (m_PropertyStepNumericUpDownFlowRate.Value >= 1.0M &&
            m_PropertyStepNumericUpDownFlowRate.Value <= 4.0M);
        case 6 :
          m_FlowRateRangeErrorMessage = Resources.InvalidFlowRate + "(1.0 – 5.0 mL/min)";
          return (m_PropertyStepNumericUpDownFlowRate.Value >= 1.0M &&
            m_PropertyStepNumericUpDownFlowRate.Value <= 5.0M);
      }
      return false;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Only the components container is disposed here; the child controls are disposed by the
      // base UserControl.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      SeparatorLine separatorLine1;
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ExtractionPage));
      label5 = new Label();
      label1 = new Label();
      m_PropertyStepComboBoxMode = new PropertyStepComboBox();
      m_PropertyStepComboBoxCellType = new PropertyStepComboBox();
      m_RangeLabelC = new PropertyRangeLabel();
      m_NumericUpDownEndC = new PropertyStepNumericUpDown();
      m_RangeLabelB = new PropertyRangeLabel();
      m_NumericUpDownEndB = new PropertyStepNumericUpDown();
      m_RangeLabelA = new PropertyRangeLabel();
      m_NumericUpDownEndA = new PropertyStepNumericUpDown();
      label6 = new Label();
      label2 = new Label();
      label4 = new Label();
      m_PropertyStepTextBoxFlushVolume = new PropertyStepTextBox();
      propertyStepTextBox1 = new PropertyStepTextBox();
      propertyStepTextBox2 = new PropertyStepTextBox();
      m_NumericUpDownStartC = new PropertyStepNumericUpDown();
      m_NumericUpDownStartB = new PropertyStepNumericUpDown();
      m_NumericUpDownStartA = new PropertyStepNumericUpDown();
      m_NumericUpDownVolume = new PropertyStepNumericUpDown();
      m_NumericUpDownOven = new PropertyStepNumericUpDown();
      propertyStepNumericUpDown7 = new PropertyStepNumericUpDown();
      m_NumericUpDownStaticCycle = new PropertyStepNumericUpDown();
      m_NumericUpDownRinseVolume = new PropertyStepNumericUpDown();
      propertyRangeLabel1 = new PropertyRangeLabel();
      m_PropertyRangeLabelCycles = new PropertyRangeLabel();
      m_PropertyRangeLabelRinseVolume = new PropertyRangeLabel();
      m_PropertyRangeLabelOven = new PropertyRangeLabel();
      m_RangeLabelFlow = new PropertyRangeLabel();
      m_LabelFlow = new Label();
      m_LabelCellSize = new Label();
      label8 = new Label();
      label9 = new Label();
      m_LabelCycles = new Label();
      m_LabelRinseVolume = new Label();
      m_LabelHeatupTimeMessage = new Label();
      label14 = new Label();
      m_LabelStart = new Label();
      m_LabelEnd = new Label();
      m_LabelRatio = new Label();
      m_NumericUpDownRatioC = new PropertyStepNumericUpDown();
      m_NumericUpDownRatioB = new PropertyStepNumericUpDown();
      m_NumericUpDownRatioA = new PropertyStepNumericUpDown();
      propertyRangeLabel6 = new PropertyRangeLabel();
      m_RangeLabelCellSize = new PropertyRangeLabel();
      m_RangeLabelStartA = new PropertyRangeLabel();
      m_RangeLabelStartB = new PropertyRangeLabel();
      m_RangeLabelStartC = new PropertyRangeLabel();
      m_LabelFixedVolume = new Label();
      m_NumericUpDownFixedVolume = new PropertyStepNumericUpDown();
      m_RangeLabelFixedVolume = new PropertyRangeLabel();
      m_PropertyStepComboBoxCellSize = new PropertyStepComboBox();
      m_PropertyStepNumericUpDownFlowRate = new PropertyStepNumericUpDown();
      m_RadioButtonOn = new RadioButton();
      m_RadioButtonOff = new RadioButton();
      separatorLine1 = new SeparatorLine();
      SeparatorLine separatorLine2 = new SeparatorLine();
      SeparatorLine separatorLine3 = new SeparatorLine();
      SeparatorLine separatorLine4 = new SeparatorLine();
      ((ISupportInitialize)(m_NumericUpDownEndC)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownEndB)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownEndA)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownStartC)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownStartB)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownStartA)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownVolume)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownOven)).BeginInit();
      ((ISupportInitialize)(propertyStepNumericUpDown7)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownStaticCycle)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownRinseVolume)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownRatioC)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownRatioB)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownRatioA)).BeginInit();
      ((ISupportInitialize)(m_NumericUpDownFixedVolume)).BeginInit();
      ((ISupportInitialize)(m_PropertyStepNumericUpDownFlowRate)).BeginInit();
      SuspendLayout();
      //
      // separatorLine1
      //
      separatorLine1.BackColor = Color.Transparent;
      separatorLine1.ForeColor = SystemColors.ActiveCaption;
      separatorLine1.LineColor = Color.DimGray;
      resources.ApplyResources(separatorLine1, "separatorLine1");
      separatorLine1.Name = "separatorLine1";
      separatorLine1.TabStop = false;
      //
      // separatorLine2
      //
      separatorLine2.BackColor = Color.Transparent;
      separatorLine2.ForeColor = SystemColors.ActiveCaption;
      separatorLine2.LineColor = Color.DimGray;
      resources.ApplyResources(separatorLine2, "separatorLine2");
      separatorLine2.Name = "separatorLine2";
      separatorLine2.TabStop = false;
      //
      // separatorLine3
      //
      separatorLine3.BackColor = Color.Transparent;
      separatorLine3.ForeColor = SystemColors.ActiveCaption;
      separatorLine3.LineColor = Color.DimGray;
      resources.ApplyResources(separatorLine3, "separatorLine3");
      separatorLine3.Name = "separatorLine3";
      separatorLine3.TabStop = false;
      //
      // separatorLine4
      //
      separatorLine4.BackColor = Color.Transparent;
      separatorLine4.ForeColor = SystemColors.ActiveCaption;
      separatorLine4.LineColor = Color.DimGray;
      resources.ApplyResources(separatorLine4, "separatorLine4");
      separatorLine4.Name = "separatorLine4";
      separatorLine4.TabStop = false;
      //
      // label5
      //
      resources.ApplyResources(label5, "label5");
      label5.Name = "label5";
      //
      // label1
      //
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";
      //
      // m_PropertyStepComboBoxMode
      //
      m_PropertyStepComboBoxMode.DropDownStyle = ComboBoxStyle.DropDownList;
      m_PropertyStepComboBoxMode.FormattingEnabled = true;
      resources.ApplyResources(m_PropertyStepComboBoxMode, "m_PropertyStepComboBoxMode");
      m_PropertyStepComboBoxMode.Name = "m_PropertyStepComboBoxMode";
      m_PropertyStepComboBoxMode.SymbolPath = "Mode";
      //
      // m_PropertyStepComboBoxCellType
      //
      m_PropertyStepComboBoxCellType.DropDownStyle = ComboBoxStyle.DropDownList;
      m_PropertyStepComboBoxCellType.FormattingEnabled = true;
      resources.ApplyResources(m_PropertyStepComboBoxCellType, "m_PropertyStepComboBoxCellType");
      m_PropertyStepComboBoxCellType.Name = "m_PropertyStepComboBoxCellType";
      m_PropertyStepComboBoxCellType.SymbolPath = "CellType";
      //
      // m_RangeLabelC
      //
      resources.ApplyResources(m_RangeLabelC, "m_RangeLabelC");
      m_RangeLabelC.Name = "m_RangeLabelC";
      m_RangeLabelC.SymbolPath = "SolventCRatio";
      //
      // m_NumericUpDownEndC
      //
      resources.ApplyResources(m_NumericUpDownEndC, "m_NumericUpDownEndC");
      m_NumericUpDownEndC.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownEndC.Name = "m_NumericUpDownEndC";
      m_NumericUpDownEndC.SymbolPath = "SolventCGradientEnd";
      //
      // m_RangeLabelB
      //
      resources.ApplyResources(m_RangeLabelB, "m_RangeLabelB");
      m_RangeLabelB.Name = "m_RangeLabelB";
      m_RangeLabelB.SymbolPath = "SolventBRatio";
      //
      // m_NumericUpDownEndB
      //
      resources.ApplyResources(m_NumericUpDownEndB, "m_NumericUpDownEndB");
      m_NumericUpDownEndB.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownEndB.Name = "m_NumericUpDownEndB";
      m_NumericUpDownEndB.SymbolPath = "SolventBGradientEnd";
      //
      // m_RangeLabelA
      //
      resources.ApplyResources(m_RangeLabelA, "m_RangeLabelA");
      m_RangeLabelA.Name = "m_RangeLabelA";
      m_RangeLabelA.SymbolPath = "SolventARatio";
      //
      // m_NumericUpDownEndA
      //
      resources.ApplyResources(m_NumericUpDownEndA, "m_NumericUpDownEndA");
      m_NumericUpDownEndA.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownEndA.Name = "m_NumericUpDownEndA";
      m_NumericUpDownEndA.SymbolPath = "SolventAGradientEnd";
      //
      // label6
      //
      resources.ApplyResources(label6, "label6");
      label6.Name = "label6";
      //
      // label2
      //
      resources.ApplyResources(label2, "label2");
      label2.Name = "label2";
      //
      // label4
      //
      resources.ApplyResources(label4, "label4");
      label4.Name = "label4";
      //
      // m_PropertyStepTextBoxFlushVolume
      //
      m_PropertyStepTextBoxFlushVolume.HasInfoProvider = true;
      resources.ApplyResources(m_PropertyStepTextBoxFlushVolume, "m_PropertyStepTextBoxFlushVolume");
      m_PropertyStepTextBoxFlushVolume.Name = "m_PropertyStepTextBoxFlushVolume";
      m_PropertyStepTextBoxFlushVolume.SymbolInfoToolTip = null;
      m_PropertyStepTextBoxFlushVolume.SymbolPath = "SolventAType";
      //
      // propertyStepTextBox1
      //
      propertyStepTextBox1.HasInfoProvider = true;
      resources.ApplyResources(propertyStepTextBox1, "propertyStepTextBox1");
      propertyStepTextBox1.Name = "propertyStepTextBox1";
      propertyStepTextBox1.SymbolInfoToolTip = null;
      propertyStepTextBox1.SymbolPath = "SolventBType";
      //
      // propertyStepTextBox2
      //
      propertyStepTextBox2.HasInfoProvider = true;
      resources.ApplyResources(propertyStepTextBox2, "propertyStepTextBox2");
      propertyStepTextBox2.Name = "propertyStepTextBox2";
      propertyStepTextBox2.SymbolInfoToolTip = null;
      propertyStepTextBox2.SymbolPath = "SolventCType";
      //
      // m_NumericUpDownStartC
      //
      resources.ApplyResources(m_NumericUpDownStartC, "m_NumericUpDownStartC");
      m_NumericUpDownStartC.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownStartC.Name = "m_NumericUpDownStartC";
      m_NumericUpDownStartC.SymbolPath = "SolventCGradientStart";
      //
      // m_NumericUpDownStartB
      //
      resources.ApplyResources(m_NumericUpDownStartB, "m_NumericUpDownStartB");
      m_NumericUpDownStartB.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownStartB.Name = "m_NumericUpDownStartB";
      m_NumericUpDownStartB.SymbolPath = "SolventBGradientStart";
      //
      // m_NumericUpDownStartA
      //
      resources.ApplyResources(m_NumericUpDownStartA, "m_NumericUpDownStartA");
      m_NumericUpDownStartA.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownStartA.Name = "m_NumericUpDownStartA";
      m_NumericUpDownStartA.SymbolPath = "SolventAGradientStart";
      //
      // m_NumericUpDownVolume
      //
      resources.ApplyResources(m_NumericUpDownVolume, "m_NumericUpDownVolume");
      m_NumericUpDownVolume.Maximum = new decimal(new int[] { 900, 0, 0, 0 });
      m_NumericUpDownVolume.Name = "m_NumericUpDownVolume";
      m_NumericUpDownVolume.SymbolPath = "PurgeTime";
      //
      // m_NumericUpDownOven
      //
      resources.ApplyResources(m_NumericUpDownOven, "m_NumericUpDownOven");
      m_NumericUpDownOven.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
      m_NumericUpDownOven.Name = "m_NumericUpDownOven";
      m_NumericUpDownOven.SymbolPath = "OvenTemperature";
      m_NumericUpDownOven.ValueChanged += new EventHandler(OnOvenValueChanged);
      //
      // propertyStepNumericUpDown7
      //
      resources.ApplyResources(propertyStepNumericUpDown7, "propertyStepNumericUpDown7");
      propertyStepNumericUpDown7.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
      propertyStepNumericUpDown7.Name = "propertyStepNumericUpDown7";
      propertyStepNumericUpDown7.SymbolPath = "StaticCycleTime";
      //
      // m_NumericUpDownStaticCycle
      //
      resources.ApplyResources(m_NumericUpDownStaticCycle, "m_NumericUpDownStaticCycle");
      m_NumericUpDownStaticCycle.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
      m_NumericUpDownStaticCycle.Name = "m_NumericUpDownStaticCycle";
      m_NumericUpDownStaticCycle.SymbolPath = "StaticCycles";
      //
      // m_NumericUpDownRinseVolume
      //
      resources.ApplyResources(m_NumericUpDownRinseVolume, "m_NumericUpDownRinseVolume");
      m_NumericUpDownRinseVolume.Maximum = new decimal(new int[] { 150, 0, 0, 0 });
      m_NumericUpDownRinseVolume.Name = "m_NumericUpDownRinseVolume";
      m_NumericUpDownRinseVolume.SymbolPath = "StaticRinseVolume";
      //
      // propertyRangeLabel1
      //
      resources.ApplyResources(propertyRangeLabel1, "propertyRangeLabel1");
      propertyRangeLabel1.Name = "propertyRangeLabel1";
      propertyRangeLabel1.SymbolPath = "StaticCycleTime";
      //
      // m_PropertyRangeLabelCycles
      //
      resources.ApplyResources(m_PropertyRangeLabelCycles, "m_PropertyRangeLabelCycles");
      m_PropertyRangeLabelCycles.Name = "m_PropertyRangeLabelCycles";
      m_PropertyRangeLabelCycles.SymbolPath = "StaticCycles";
      //
      // m_PropertyRangeLabelRinseVolume
      //
      resources.ApplyResources(m_PropertyRangeLabelRinseVolume, "m_PropertyRangeLabelRinseVolume");
      m_PropertyRangeLabelRinseVolume.Name = "m_PropertyRangeLabelRinseVolume";
      m_PropertyRangeLabelRinseVolume.SymbolPath = "StaticRinseVolume";
      //
      // m_PropertyRangeLabelOven
      //
      resources.ApplyResources(m_PropertyRangeLabelOven, "m_PropertyRangeLabelOven");
      m_PropertyRangeLabelOven.Name = "m_PropertyRangeLabelOven";
      m_PropertyRangeLabelOven.SymbolPath = "OvenTemperature";
      //
      // m_RangeLabelFlow
      //
      resources.ApplyResources(m_RangeLabelFlow, "m_RangeLabelFlow");
      m_RangeLabelFlow.Name = "m_RangeLabelFlow";
      m_RangeLabelFlow.SymbolPath = "FlowRate";
      //
      // m_LabelFlow
      //
      resources.ApplyResources(m_LabelFlow, "m_LabelFlow");
      m_LabelFlow.Name = "m_LabelFlow";
      //
      // m_LabelCellSize
      //
      resources.ApplyResources(m_LabelCellSize, "m_LabelCellSize");
      m_LabelCellSize.Name = "m_LabelCellSize";
      //
      // label8
      //
      resources.ApplyResources(label8, "label8");
      label8.Name = "label8";
      //
      // label9
      //
      resources.ApplyResources(label9, "label9");
      label9.Name = "label9";
      //
      // m_LabelCycles
      //
      resources.ApplyResources(m_LabelCycles, "m_LabelCycles");
      m_LabelCycles.Name = "m_LabelCycles";
      //
      // m_LabelRinseVolume
      //
      resources.ApplyResources(m_LabelRinseVolume, "m_LabelRinseVolume");
      m_LabelRinseVolume.Name = "m_LabelRinseVolume";
      //
      // m_LabelHeatupTimeMessage
      //
      resources.ApplyResources(m_LabelHeatupTimeMessage, "m_LabelHeatupTimeMessage");
      m_LabelHeatupTimeMessage.ForeColor = SystemColors.Desktop;
      m_LabelHeatupTimeMessage.Name = "m_LabelHeatupTimeMessage";
      //
      // label14
      //
      resources.ApplyResources(label14, "label14");
      label14.Name = "label14";
      //
      // m_LabelStart
      //
      resources.ApplyResources(m_LabelStart, "m_LabelStart");
      m_LabelStart.Name = "m_LabelStart";
      //
      // m_LabelEnd
      //
      resources.ApplyResources(m_LabelEnd, "m_LabelEnd");
      m_LabelEnd.Name = "m_LabelEnd";
      //
      // m_LabelRatio
      //
      resources.ApplyResources(m_LabelRatio, "m_LabelRatio");
      m_LabelRatio.Name = "m_LabelRatio";
      //
      // m_NumericUpDownRatioC
      //
      resources.ApplyResources(m_NumericUpDownRatioC, "m_NumericUpDownRatioC");
      m_NumericUpDownRatioC.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownRatioC.Name = "m_NumericUpDownRatioC";
      m_NumericUpDownRatioC.SymbolPath = "SolventCRatio";
      //
      // m_NumericUpDownRatioB
      //
      resources.ApplyResources(m_NumericUpDownRatioB, "m_NumericUpDownRatioB");
      m_NumericUpDownRatioB.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownRatioB.Name = "m_NumericUpDownRatioB";
      m_NumericUpDownRatioB.SymbolPath = "SolventBRatio";
      //
      // m_NumericUpDownRatioA
      //
      resources.ApplyResources(m_NumericUpDownRatioA, "m_NumericUpDownRatioA");
      m_NumericUpDownRatioA.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
      m_NumericUpDownRatioA.Name = "m_NumericUpDownRatioA";
      m_NumericUpDownRatioA.SymbolPath = "SolventARatio";
      //
      // propertyRangeLabel6
      //
      resources.ApplyResources(propertyRangeLabel6, "propertyRangeLabel6");
      propertyRangeLabel6.Name = "propertyRangeLabel6";
      propertyRangeLabel6.SymbolPath = "PurgeTime";
      //
      // m_RangeLabelCellSize
      //
      resources.ApplyResources(m_RangeLabelCellSize, "m_RangeLabelCellSize");
      m_RangeLabelCellSize.Name = "m_RangeLabelCellSize";
      m_RangeLabelCellSize.SymbolPath = "CellSize";
      //
      // m_RangeLabelStartA
      //
      resources.ApplyResources(m_RangeLabelStartA, "m_RangeLabelStartA");
      m_RangeLabelStartA.Name = "m_RangeLabelStartA";
      m_RangeLabelStartA.SymbolPath = "SolventCGradientStart";
      //
      // m_RangeLabelStartB
      //
      resources.ApplyResources(m_RangeLabelStartB, "m_RangeLabelStartB");
      m_RangeLabelStartB.Name = "m_RangeLabelStartB";
      m_RangeLabelStartB.SymbolPath = "SolventCGradientStart";
      //
      // m_RangeLabelStartC
      //
      resources.ApplyResources(m_RangeLabelStartC, "m_RangeLabelStartC");
      m_RangeLabelStartC.Name = "m_RangeLabelStartC";
      m_RangeLabelStartC.SymbolPath = "SolventCGradientStart";
      //
      // m_LabelFixedVolume
      //
      resources.ApplyResources(m_LabelFixedVolume, "m_LabelFixedVolume");
      m_LabelFixedVolume.Name = "m_LabelFixedVolume";
      //
      // m_NumericUpDownFixedVolume
      //
      resources.ApplyResources(m_NumericUpDownFixedVolume, "m_NumericUpDownFixedVolume");
      m_NumericUpDownFixedVolume.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
      m_NumericUpDownFixedVolume.Name = "m_NumericUpDownFixedVolume";
      m_NumericUpDownFixedVolume.SymbolPath = "FixedVolume";
      //
      // m_RangeLabelFixedVolume
      //
      resources.ApplyResources(m_RangeLabelFixedVolume, "m_RangeLabelFixedVolume");
      m_RangeLabelFixedVolume.Name = "m_RangeLabelFixedVolume";
      m_RangeLabelFixedVolume.SymbolPath = "FixedVolume";
      //
      // m_PropertyStepComboBoxCellSize
      //
      m_PropertyStepComboBoxCellSize.DropDownStyle = ComboBoxStyle.DropDownList;
      m_PropertyStepComboBoxCellSize.FormattingEnabled = true;
      resources.ApplyResources(m_PropertyStepComboBoxCellSize, "m_PropertyStepComboBoxCellSize");
      m_PropertyStepComboBoxCellSize.Name = "m_PropertyStepComboBoxCellSize";
      m_PropertyStepComboBoxCellSize.SymbolPath = "CellSize";
      //
      // m_PropertyStepNumericUpDownFlowRate
      //
      m_PropertyStepNumericUpDownFlowRate.DecimalPlaces = 1;
      m_PropertyStepNumericUpDownFlowRate.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
      resources.ApplyResources(m_PropertyStepNumericUpDownFlowRate, "m_PropertyStepNumericUpDownFlowRate");
      m_PropertyStepNumericUpDownFlowRate.Maximum = new decimal(new int[] { 50, 0, 0, 65536 });
      m_PropertyStepNumericUpDownFlowRate.Name = "m_PropertyStepNumericUpDownFlowRate";
      m_PropertyStepNumericUpDownFlowRate.SymbolPath = "FlowRate";
      //
      // m_RadioButtonOn
      //
      resources.ApplyResources(m_RadioButtonOn, "m_RadioButtonOn");
      m_RadioButtonOn.Checked = true;
      m_RadioButtonOn.Name = "m_RadioButtonOn";
      m_RadioButtonOn.TabStop = true;
      m_RadioButtonOn.UseVisualStyleBackColor = true;
      //
      // m_RadioButtonOff
      //
      resources.ApplyResources(m_RadioButtonOff, "m_RadioButtonOff");
      m_RadioButtonOff.Name = "m_RadioButtonOff";
      m_RadioButtonOff.UseVisualStyleBackColor = true;
      m_RadioButtonOff.CheckedChanged += new EventHandler(OnTemperatureRadioButtonCheckedChanged);
      //
      // ExtractionPage
      //
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(m_RadioButtonOff);
      Controls.Add(m_RadioButtonOn);
      Controls.Add(m_PropertyStepNumericUpDownFlowRate);
      Controls.Add(m_PropertyStepComboBoxCellSize);
      Controls.Add(m_RangeLabelFixedVolume);
      Controls.Add(m_NumericUpDownFixedVolume);
      Controls.Add(m_LabelFixedVolume);
      Controls.Add(m_RangeLabelStartC);
      Controls.Add(m_RangeLabelStartB);
      Controls.Add(m_RangeLabelStartA);
      Controls.Add(m_RangeLabelCellSize);
      Controls.Add(propertyRangeLabel6);
      Controls.Add(m_LabelRatio);
      Controls.Add(m_NumericUpDownRatioC);
      Controls.Add(m_NumericUpDownRatioB);
      Controls.Add(m_NumericUpDownRatioA);
      Controls.Add(m_LabelEnd);
      Controls.Add(m_LabelStart);
      Controls.Add(label14);
      Controls.Add(m_LabelHeatupTimeMessage);
      Controls.Add(m_LabelRinseVolume);
      Controls.Add(m_LabelCycles);
      Controls.Add(label9);
      Controls.Add(label8);
      Controls.Add(m_LabelCellSize);
      Controls.Add(m_LabelFlow);
      Controls.Add(m_RangeLabelFlow);
      Controls.Add(m_PropertyRangeLabelOven);
      Controls.Add(m_PropertyRangeLabelRinseVolume);
      Controls.Add(m_PropertyRangeLabelCycles);
      Controls.Add(propertyRangeLabel1);
      Controls.Add(m_NumericUpDownRinseVolume);
      Controls.Add(m_NumericUpDownStaticCycle);
      Controls.Add(propertyStepNumericUpDown7);
      Controls.Add(m_NumericUpDownOven);
      Controls.Add(m_NumericUpDownVolume);
      Controls.Add(m_NumericUpDownStartC);
      Controls.Add(m_NumericUpDownStartB);
      Controls.Add(m_NumericUpDownStartA);
      Controls.Add(propertyStepTextBox2);
      Controls.Add(propertyStepTextBox1);
      Controls.Add(m_PropertyStepTextBoxFlushVolume);
      Controls.Add(m_RangeLabelC);
      Controls.Add(m_NumericUpDownEndC);
      Controls.Add(m_RangeLabelB);
      Controls.Add(m_NumericUpDownEndB);
      Controls.Add(m_RangeLabelA);
      Controls.Add(m_NumericUpDownEndA);
      Controls.Add(label6);
      Controls.Add(label2);
      Controls.Add(label4);
      Controls.Add(m_PropertyStepComboBoxCellType);
      Controls.Add(m_PropertyStepComboBoxMode);
      Controls.Add(label1);
      Controls.Add(label5);
      Controls.Add(separatorLine4);
      Controls.Add(separatorLine3);
      Controls.Add(separatorLine2);
      Controls.Add(separatorLine1);
      Name = "ExtractionPage";
      ((ISupportInitialize)(m_NumericUpDownEndC)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownEndB)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownEndA)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownStartC)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownStartB)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownStartA)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownVolume)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownOven)).EndInit();
      ((ISupportInitialize)(propertyStepNumericUpDown7)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownStaticCycle)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownRinseVolume)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownRatioC)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownRatioB)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownRatioA)).EndInit();
      ((ISupportInitialize)(m_NumericUpDownFixedVolume)).EndInit();
      ((ISupportInitialize)(m_PropertyStepNumericUpDownFlowRate)).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }

  }
}
