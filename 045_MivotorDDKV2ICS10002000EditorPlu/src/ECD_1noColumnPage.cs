using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.CommonPages.Channels;
using Mivotor.DDK.V2.Helpers;
using System;
using System.Windows.Forms;

namespace Mivotor.DDK.V2.ICS1000_2000.EditorPlugIn
{
  /// <summary>
  /// This page contains UI for setting properties of the detector.
  /// </summary>
  public partial class ECD_1noColumnPage : UserControl, IInitPage
  {
    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ECD_1noColumnPage()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Constructor when there's information about the detector that sits below this module
    /// </summary>
    /// <param name="detector"></param>
    public ECD_1noColumnPage(IDetector detector)
    {
      if (detector == null)
      {
        throw new ArgumentNullException("detector");
      }
      m_Detector = detector;
      InitializeComponent();
      autozero.DataSource = m_AutozeroChoices;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Called by the page container to initialize the page.
    /// </summary>
    /// <param name="page">The page which contains this user control.</param>
    /// <param name="editMethod">The parent edit method.</param>
    public void Initialize(IPage page, IEditMethod editMethod)
    {
      (page as IPageHelpSupport).TopicId = HelpTopicId.TRPPPmmmTRpgmpnl_ECD_1noColumn;

      m_Page = page;
      m_EditMethod = editMethod;
      switch (m_EditMethod.Mode)
      {
        case EditMode.MethodTemplate:
          m_Page.Component.WizardFinishEvent += OnWizardFinish;
          break;
        case EditMode.SingleMethod:
          m_Page.Component.PageEnterEvent += OnPageEnter;
          break;
      }
      m_Page.Component.PageLeaveEvent += OnPageLeave;

      // read autozero state
      InitAutozero();

      m_ChannelControl.InitializeChannels(m_Page, m_EditMethod);
      m_Detector.SelectedChanged += OnDetectorSelectedChanged;
    }

    /// <summary>
    /// When the page leaves, write the script back ot the method properties.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnPageLeave(object sender, EventArgs e)
    {
      // Every leave writes the channel scripts. Single method also commits autozero here;
      // template mode leaves autozero to wizard finish.
      if (m_EditMethod.Mode == EditMode.SingleMethod)
      {
        CommitAutozero();
      }
      m_ChannelControl.WriteScripts();
    }

    /// <summary>
    /// When the page is correctly initialized, read the autozero state from the method.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnPageEnter(object sender, EventArgs e)
    {
      if (m_EditMethod.Mode == EditMode.SingleMethod)
      {
        InitAutozero();
      }
    }

    /// <summary>
    /// When user confirms the Method Wizard, write the autozero state back to the method.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnWizardFinish(object sender, EventArgs e)
    {
      // A deselected detector leaves the method's autozero step as it is.
      if (m_Detector.Selected)   // But only if module isn't disabled
      {
        CommitAutozero();
      }
    }

    /// <summary>
    /// Disables/enables visibility of the page in Ms. wizard when module
    /// is selected/deselected.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDetectorSelectedChanged(object sender, EventArgs e)
    {
      // Visibility follows selection only in template mode. In single method mode the page stays
      // as it is.
      if (m_Page.Component.EditMethod.Mode == EditMode.MethodTemplate)
      {
        m_Page.Visible = m_Detector.Selected;
        m_ChannelControl.NoDetector = !m_Detector.Selected;
      }
    }

    /// <summary>
    /// When a numeric up/down control gets focus, selects the contents.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnNumericUpDownControlEnter(object sender, EventArgs e)
    {
      var control = sender as NumericUpDown;
      if (control != null)
      {
        // Selecting all text lets typing replace the value rather than append to it.
        control.Select(0, control.Text.Length);
      }
    }

    /// <summary>
    /// Reads autozero state from method.
    /// </summary>    
    private void InitAutozero()
    {
      try
      {
        var autozeroCommand = false;
        switch (m_EditMethod.Mode)
        {
          case EditMode.MethodTemplate:
            // In template mode the state comes from whether the component symbol has an Autozero
            // command, not from any method step.
            if (m_Page.Component.Symbol.Children[Autozero] as ICommand != null)
            {
              autozeroCommand = true;
            }
            break;
          case EditMode.SingleMethod:
            {
              var timeStep = DDKHelper.PrepareRunStage(m_EditMethod);

              // search matching command step
              if (DDKHelper.FindStepInStage(AutozeroPath, timeStep) != null)
              {
                autozeroCommand = true;
              }
              break;
            }
        }

        autozero.SelectedIndex = autozeroCommand
                                   ? AutoZeroOnIndex
                                   : AutoZeroOffIndex;
      }
      catch (Exception error)
      {
        System.Diagnostics.Trace.WriteLine(error.Message);
        // Rethrown after tracing, so the caller still sees the failure.
        throw;
      }
    }

    /// <summary>
    /// Writes back new autozero state to method.
    /// </summary>
    private void CommitAutozero()
    {
      try
      {
        var timeStep = DDKHelper.PrepareRunStage(m_EditMethod);
        var step = DDKHelper.FindStepInStage(AutozeroPath, timeStep);
        // Autozero is stored as the presence of a command step in the run stage. Off removes it,
        // and On adds one only when none exists, so this page never adds a second one.
        if (autozero.SelectedIndex == AutoZeroOffIndex)
        {
          if (step != null)
          {
            step.Remove();
          }
        }
        else if (step == null)
        {
          var command = m_Page.Component.Symbol.Child(Autozero) as ICommand;
          var commandStep = m_Page.Component.CreateStep(command) as ICommandStep;
          timeStep.SymbolSteps.Add(commandStep);
        }
      }
      catch (Exception error)
      {
        System.Diagnostics.Trace.WriteLine(error.Message);
        throw;
      }
    }
    #endregion

    #region private member variables	

    private const string Autozero = "Autozero";
    /// <summary>
    /// These are indices into m_AutozeroChoices: 0 is "Yes" and 1 is "No". Change both together.
    /// </summary>
    private const int AutoZeroOnIndex = 0;
    private const int AutoZeroOffIndex = 1;

    readonly string[] m_AutozeroChoices = { "Yes", "No" };

    private string AutozeroPath
    {
      get
      {
        // Built on first use and cached. It needs m_Page, so it is only valid after Initialize. A
        // symbol named "ECD" gives "ECD.Autozero".
        if (m_AutozeroPath == null)
        {
          m_AutozeroPath = m_Page.Component.Symbol.Name + "." + Autozero;
        }
        return m_AutozeroPath;
      }
    }

    private string m_AutozeroPath;
    private readonly IDetector m_Detector = null;			// Interface to detector (or null if not available)
    private IEditMethod m_EditMethod = null;	// Edit method interface
    private IPage m_Page = null;						// Top level page
    #endregion
  }
}
