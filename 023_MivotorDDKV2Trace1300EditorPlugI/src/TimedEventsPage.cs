using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls.IMEPageFactory;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.Trace1300.EditorPlugIn.Properties;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.Trace1300.EditorPlugIn
{
	/// <summary>
	/// Page to edit timed events
	/// </summary>
	public class TimedEventsPage : UserControl, IInitPage, IGcPage, ISupportIMEPageDefaults
	{
        // Used to enable/disable the complete page, when the surfaces page is selected
        private IEditorComponent m_EditorComponent;

        /// <summary>
        /// The list of adapted devices.
        /// </summary>
        private readonly IList<IDevice> m_Devices;

        /// <summary>
        /// The page this user control was initialized with.
        /// </summary>
        private IPage m_Page;

        /// <summary>
        /// The timed events page to handle the valves
        /// </summary>
        private readonly GcTimedEventsPage m_TimedEventsPage;

        /// <summary>
        /// The method to edit
        /// </summary>
        private IEditMethod m_EditMethod;

        /// <summary>
        /// The device specific symbols that needs to be removed later when this page is reloaded
        /// </summary>
        private readonly List<ISymbol> m_HandledSymbols;

        /// <summary>
        /// Current pluginn
        /// </summary>
        private readonly Trace1300PlugIn m_BrimerelGCPlugIn;

        /// <summary>required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel m_TableLayout;
        private System.Windows.Forms.FlowLayoutPanel m_InitialStateFlowPanel;
        private SeparatorLine m_sepLineGasSettings;
        private SeparatorLine m_RunTimeSeparatorLine;
        private System.Windows.Forms.Button btnSetDefaultValues;

		/// <summary>
		/// Standard constructor
		/// </summary>
		public TimedEventsPage()
		{
			// This constructor leaves m_Devices, m_HandledSymbols and m_TimedEventsPage null, so
			// no grid is created and no time steps are deleted.
			InitializeComponent();
		}

		/// <summary>
		/// Constructor with valve parameter
		/// </summary>
		public TimedEventsPage(IList<IDevice> devices, Trace1300PlugIn plugIn)
		{
			InitializeComponent();

			m_Devices = devices;
			m_BrimerelGCPlugIn = plugIn;
			m_HandledSymbols = new List<ISymbol>();
			var columnList = new List<TimeGridColumnInfoCore>();
			// initial state gsv
			foreach (var dev in m_Devices)
			{

				// Only devices that have an InitialState child get an initial-state control.
				if (dev.Child("InitialState") != null)
				{
					var valveControl = new ControlledPropertyControl(dev,
					                                                 "InitialState",
					                                                 string.Format(CultureInfo.CurrentCulture,
					                                                               "{0} {1}",
					                                                               dev.Name,
					                                                               Resources.GsvInitialState));
					m_InitialStateFlowPanel.Controls.Add(valveControl);
				}

				// Each device's State property becomes one grid column and is remembered, so its
				// time steps can be deleted when the page is disabled.
				var devProp = dev.Child("State") as IProperty;
				if (devProp != null)
				{
					m_HandledSymbols.Add(devProp);
					columnList.Add(new TimeGridColumnInfoCore(devProp,
					                                          string.Format(CultureInfo.CurrentCulture,
					                                                        "{0} {1}", dev.Name, Resources.State)));
				}
			}
			// state gsv
			if (columnList != null && columnList.Count > 0)
			{
				m_TimedEventsPage = new GcTimedEventsPage(m_Devices.FirstOrDefault(), columnList) { Dock = DockStyle.Fill };
				// This is row 2 of the layout, below the initial-state panel in row 0 and the
				// separator line in row 1.
				m_TableLayout.Controls.Add(m_TimedEventsPage, 0, 2);
			} 
		}

		/// <summary>
		/// Initializes the page with the editor page and the method to edit
		/// </summary>
		/// <see cref="IInitPage.Initialize"/>
		public void Initialize(Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.IPage page, IEditMethod editMethod)
		{
			m_Page = page;

            // store an help file id (help manager)
			(page as IPageHelpSupport).TopicId = HelpTopicId.UserHelpPlugInMethodEditPageTimedEvents;

            m_EditorComponent = page.Component;
            m_EditMethod = editMethod;

            // The defaults button visibility is re-evaluated on every page entry, so a changed
            // plug-in setting takes effect without reloading the page.
            m_EditorComponent.PageEnterEvent += PageEnterEvent;
		}

        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            btnSetDefaultValues.Visible = !m_BrimerelGCPlugIn.HidePageSetDefaultsButtons;
        }

		/// <summary>
		/// Empty string
		/// </summary>
		public string DeviceName
		{
			get
			{
				return String.Empty;
			}
		}

        public int?GcSide
		{
			get
			{
				return null;
			}
		}

        /// <summary>
        /// Enable/disable the page, when a new page is selected which is supported through the driver
        /// </summary>
        /// <see cref="InstrumentMethodEditor.IReqMltPage.ShowPageInWizard"/>
        public bool ShowPageInWizard
        {
            set
            {
                // Unlike PageEnabled, this also hides the page when it is switched off.
                ActivateDeactivatePage(value);

                // Also activate / deactivate the entire page
                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }
            }
        }

        /// <summary>
        /// Device name displayed on process tab
        /// </summary>
        /// <see cref="InstrumentMethodEditor.IReqMltPage.Device"/>
        public IDevice Device
        {
            get { return null; }
        }

        /// <summary>
        /// Needed for adaptation to wellness pages (but currently not used)
        /// </summary>
        /// <see cref="InstrumentMethodEditor.IReqPage.PageEnabled"/>
        public bool PageEnabled
        {
            set
            {
                ActivateDeactivatePage(value);
            }
        }

        /// <summary>
        /// Enables or disables the page
        /// </summary>
        /// <param name="state">true - page is active</param>
        private void ActivateDeactivatePage(bool state)
        {
            // Enable/Disable the surfaces page
            if (m_EditorComponent != null)
            {
                m_EditorComponent.Enabled = state;
            }

            // Also enable/disable the entire panel with all of it's child controls
            if (m_Page != null)
                m_Page.Enabled = state;

            // Handle the timed valve events page
            if (m_TimedEventsPage != null)
            {
                m_TimedEventsPage.PageEnabled = state;

                // When timed events are disabled, remove all the corresponding time steps
                if (!state && m_Devices != null)
                {
                    foreach (var dev in m_Devices)
                    {
                        // Every device is passed the whole list of handled State symbols.
                        Trace1300PlugIn.DeleteTimeTableSteps(m_HandledSymbols, dev, m_EditMethod);
                    }
                }
            }
        }

        private void btnSetDefaultValues_Click(object sender, EventArgs e)
        {
           // Each click uses a new defaulter.
           ApplyDefaults(new IMEPageDefaults());
        }

	    /// <summary>
		/// calls the PageHelper.SetPageDefaults with this
		/// </summary>
		public void ApplyDefaults(IMEPageDefaults defaulter)
		{
			defaulter.SetPageDefaults(this);
		}

        /// <summary>
        /// Needed for IInitPage
        /// </summary>
        /// <see cref="IInitPage.PageUserControl"/>
        public Control PageUserControl
        {
            get { return this; }
        }

        /// <summary>
        /// Needed for IInitPage
        /// </summary>
        /// <see cref="IInitPage.EditorXmlStream"/>
        public System.IO.Stream EditorXmlStream
        {
            get
            {
                return m_BrimerelGCPlugIn.EditorDescriptionStream;
            }
        }

        /// <summary>
        /// Needed for IInitPage
        /// </summary>
        /// <see cref="IInitPage.PageDeviceName"/>
        public string PageDeviceName
        {
            get { return "Valves"; }
        }

        /// <summary>
        /// Needed for IInitPage
        /// </summary>
        /// <see cref="IInitPage.PageType"/>
        public string PageType
        {
            get { return "MultipleDeviceTimedEventPage"; }
        }

        /// <summary>
        /// Needed for IInitPage
        /// </summary>
        /// <see cref="IInitPage.PageChildSymbolValue"/>
        public string PageChildSymbolValue
        {
            get { return null; }
        }

        /// <summary>
        /// Needed for IInitPage
        /// </summary>
        /// <see cref="IInitPage.PageFilter"/>
        public string PageFilter
        {
            get { return null; }
        }	

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimedEventsPage));
            this.m_TableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_InitialStateFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_RunTimeSeparatorLine = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.m_sepLineGasSettings = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.SeparatorLine();
            this.btnSetDefaultValues = new System.Windows.Forms.Button();
            this.m_TableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TableLayout
            // 
            resources.ApplyResources(this.m_TableLayout, "m_TableLayout");
            this.m_TableLayout.Controls.Add(this.m_InitialStateFlowPanel, 0, 0);
            this.m_TableLayout.Controls.Add(this.m_RunTimeSeparatorLine, 0, 1);
            this.m_TableLayout.Name = "m_TableLayout";
            // 
            // m_InitialStateFlowPanel
            // 
            resources.ApplyResources(this.m_InitialStateFlowPanel, "m_InitialStateFlowPanel");
            this.m_InitialStateFlowPanel.Name = "m_InitialStateFlowPanel";
            // 
            // m_RunTimeSeparatorLine
            // 
            resources.ApplyResources(this.m_RunTimeSeparatorLine, "m_RunTimeSeparatorLine");
            this.m_RunTimeSeparatorLine.BackColor = System.Drawing.Color.Transparent;
            this.m_RunTimeSeparatorLine.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_RunTimeSeparatorLine.LineColor = System.Drawing.Color.LightGray;
            this.m_RunTimeSeparatorLine.Name = "m_RunTimeSeparatorLine";
            this.m_RunTimeSeparatorLine.TabStop = false;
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
            // btnSetDefaultValues
            // 
            resources.ApplyResources(this.btnSetDefaultValues, "btnSetDefaultValues");
            this.btnSetDefaultValues.Name = "btnSetDefaultValues";
            this.btnSetDefaultValues.UseVisualStyleBackColor = true;
            this.btnSetDefaultValues.Click += new System.EventHandler(this.btnSetDefaultValues_Click);
            // 
            // TimedEventsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSetDefaultValues);
            this.Controls.Add(this.m_sepLineGasSettings);
            this.Controls.Add(this.m_TableLayout);
            this.Name = "TimedEventsPage";
            this.m_TableLayout.ResumeLayout(false);
            this.m_TableLayout.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

	}

    /// <summary>
    /// User control representing a valve parameter with duration
    /// </summary>
    public class ValvesWithDurationParameterControl : UserControl, IInitPage
    {
        /// <summary>
        /// Format for time range label with an additional min.
        /// Will be displayed 2x with different values
        /// </summary>
        const string LabelDurationFormat = "[{0}{1}...{2}{3}]";

        /// <summary>
        /// Minutes unit
        /// </summary>
        const string MinUnit = "min";

        /// <summary>
        /// Minimum run time
        /// </summary>
        string m_MinRunTime;

        /// <summary>
        /// Maximum run time
        /// </summary>
        string m_MaxRunTime;

        /// <summary>
        /// Internal device name
        /// </summary>
        readonly string m_DevName;

        /// <summary>
        /// Command name of the device
        /// </summary>
        readonly string m_ParameterName;

        /// <summary>
        /// Command Property
        /// </summary>
        readonly ICommand m_CommandProp;

        private Mivotor.Chromeleon.DDK.V2.Symbols.Client.ITypeNumeric m_NumType;

        /// <summary>
        /// Format info
        /// </summary>
        FormatInfo m_FormatInfo;

        /// <summary>
        /// Current command step
        /// </summary>
        ICommandStep m_CommandStep;

        /// <summary>
        /// Current method
        /// </summary>
        IEditMethod m_EditMethod;

        /// <summary>
        /// Parameter property
        /// </summary>
        ICommandStepParameter m_ParameterProp;

        /// <summary>
        /// Current editor page
        /// </summary>
        IPage m_Page;

        /// <summary>
        /// Localized name of the parameter
        /// </summary>
        string m_LocalizedParameterName;

        /// <summary>required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label laParamName;
        private System.Windows.Forms.TextBox teboParamValue;
        private System.Windows.Forms.Label laRange;
        private System.Windows.Forms.ErrorProvider m_ErrorProvider;
        private System.Windows.Forms.TextBox teboRunTime;
        private System.Windows.Forms.Label laRangeRuntime;
        private System.Windows.Forms.Label laSwichtAtRuntime;
        private System.Windows.Forms.CheckBox checkBoUseValve;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ValvesWithDurationParameterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="valve">Valve Symbol</param>
        /// <param name="commandIdentifiers">Indicates the valve command identifiers</param>
        /// <param name="parameterName">Parameter name of the parameter which represent the valve duration</param>
        public ValvesWithDurationParameterControl(ISymbol valve, ICollection<string> commandIdentifiers, string parameterName)
        {
            InitializeComponent();
            if (valve == null)
            {
                throw new ArgumentNullException("valve");
            }
            // An empty collection is rejected like null, because at least one identifier is needed
            // to find the command.
            if (commandIdentifiers == null || commandIdentifiers.Count == 0)
            {
                throw new ArgumentNullException("commandIdentifiers");
            }
            if (string.IsNullOrEmpty(parameterName))
            {
                throw new ArgumentNullException("parameterName");
            }

            // The first identifier that names any child wins. If that child is not an ICommand,
            // m_CommandProp stays null and later identifiers are not tried.
            foreach (string valveCmd in commandIdentifiers)
            {
                ISymbol timeSym = valve.Child(valveCmd);
                if (timeSym != null)
                {
                    m_CommandProp = timeSym as ICommand;
                    break;
                }
            }
            m_DevName = valve.Name;
            m_ParameterName = parameterName;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="valve">Valve Symbol</param>
        /// <param name="commandIdentifiers">Indicates the valve command identifiers</param>
        /// <param name="parameterName">Parameter name of the parameter which represent the valve duration</param>
        /// <param name="localizedParameterName">Localized  name of the parameter</param>
        public ValvesWithDurationParameterControl(ISymbol valve, ICollection<string> commandIdentifiers, string parameterName, string localizedParameterName)
            : this(valve, commandIdentifiers, parameterName)
        {
            m_LocalizedParameterName = localizedParameterName;
        }

        #region IInitPage

        /// <summary>
        /// Initializes the user control
        /// </summary>
        /// <param name="page">Edit Page to attach</param>
        /// <param name="editMethod">Method to attchachte</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            IEditorComponent component = page.Component;
            // Both handlers are attached before the command check, so they run even when the
            // control is hidden. A missing command matches no step on page entry.
            component.PageEnterEvent += Component_PageEnterEvent;
            component.PageValidationEvent += Component_PageValidationEvent;

            m_Page = page;
            m_EditMethod = editMethod;
            m_FormatInfo = new FormatInfo(false);

            // Check if the command is available and is supported
            if (m_CommandProp == null)
            {
                this.Visible = this.Enabled = false;
                return;
            }

            // Set Use valve label
            checkBoUseValve.Text = string.Format(Resources.Use, m_DevName);

            // Setup label
            if (string.IsNullOrEmpty(m_LocalizedParameterName))
            {
                // Without a localized name, the raw parameter name is shown with a colon appended.
                laParamName.Text = string.Format ("{0}{1}", m_ParameterName, ":");
            }
            else
            {
                laParamName.Text = m_LocalizedParameterName;
            }

            IParameter prop = m_CommandProp.FindParameter(m_ParameterName);
            if (prop == null)
            {
                this.Visible = this.Enabled = false;
            }
            else
            {

				var timnumType = prop.ValueType as Mivotor.Chromeleon.DDK.V2.Symbols.Client.ITypeNumeric;
				if (timnumType != null)
				{
					m_NumType = timnumType;
		            // This shows the duration range with its unit; for example, minimum 0, maximum
		            // 10 and unit s give "[0s...10s]".
		            laRange.Text = string.Format(LabelDurationFormat, timnumType.Range.Minimum.ToString(CultureInfo.CurrentCulture), timnumType.DefaultUnit,
											timnumType.Range.Maximum.ToString(CultureInfo.CurrentCulture), timnumType.DefaultUnit);
					// The run time limits are whole minutes, because the cast truncates the
					// fraction, and they are formatted through the parameter's numeric type.
					m_MinRunTime = timnumType.ToString((int) MethodTime.Zero.Minutes, m_FormatInfo);
					m_MaxRunTime = timnumType.ToString((int) MethodTime.Maximum.Minutes, m_FormatInfo);
				}
				else
				{
					m_MinRunTime = ((int) MethodTime.Zero.Minutes).ToString(CultureInfo.CurrentCulture);
					m_MaxRunTime = ((int) MethodTime.Maximum.Minutes).ToString(CultureInfo.CurrentCulture);
				}

	            // The run time range is always labelled in minutes, whatever unit the duration
	            // parameter uses.
	            laRangeRuntime.Text = string.Format(LabelDurationFormat, m_MinRunTime, MinUnit, m_MaxRunTime, MinUnit);
            }
	        
            // The text boxes start disabled; checkBoUseValve_CheckedChanged enables them when the
            // check box becomes checked.
            teboRunTime.Enabled = teboParamValue.Enabled = false;
        }

        /// <summary>
        /// Event to be called when to verify entered values
        /// </summary>
        void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            // When the valve is not used, nothing is written here; an existing step was already
            // removed when the check box was cleared.
            if (!checkBoUseValve.Checked)
            {
                return;
            }
            // An empty or unparsable run time is treated as 0 min, so the step is placed at the
            // start of the run rather than skipped.
            double ? runTime = GetRunTimeInMin;
            if (runTime == null)
            {
                runTime = 0;
            }
            double? duration = GetDurationInSec;
            // An existing step found on page entry is updated in place; a new step is created only
            // when none was found or the found step was removed.
            if ((m_ParameterProp != null) && (m_CommandStep != null) && !m_CommandStep.Removed)
            {
                // An unparsable duration is written as an empty binding value rather than keeping
                // the old one.
                m_ParameterProp.BindingValue = duration.HasValue ? duration.Value.ToString(CultureInfo.CurrentCulture) :
                                                                                string.Empty;
                double difference = Math.Abs(runTime.Value - m_CommandStep.TimeStep.Time.Minutes);
               
                // The step is moved only when the entered run time differs from its current time
                // by more than 0.0005 min. For example, a step at 2.0 min stays put for an entry
                // of 2.0004 but moves for 2.001, so re-validating an unchanged value does not
                // churn the table.
                if (difference > 0.0005)
                {
                    // The old time step is kept so it can be removed once moving this step leaves
                    // it with no symbol steps, instead of leaving an empty time step at the old
                    // time.
                    var origTimeStep = m_CommandStep.TimeStep;
                    // Remove old stepp
                    m_CommandStep.Remove ();
					if (origTimeStep.SymbolSteps.Count == 0)
						origTimeStep.Remove();
                    // Add to new timestep
                    m_EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable, true).
                        TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(runTime.Value)).SymbolSteps.Add(m_CommandStep);
                }
            }
            else
            {
            ITimeStep timeStep = m_EditMethod.Stages.
                                    GetStage(SeparationMethodStage.TimeTable, true).
                                    TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(runTime.Value));
            // When CreateStep does not return an ICommandStep, nothing is added to the method.
            m_CommandStep = m_EditMethod.CreateStep(m_CommandProp, m_Page.Component) as ICommandStep;
                if (m_CommandStep != null)
                {
            m_ParameterProp = m_CommandStep.Parameters.FirstOrDefault(elem => elem.Symbol.Name == m_ParameterName);
                    if (m_ParameterProp != null)
                    {
                        m_ParameterProp.BindingValue = duration.HasValue ? duration.Value.ToString (CultureInfo.CurrentCulture) :
                                                                    string.Empty;
            // The step is added only when it has the duration parameter named by m_ParameterName.
            timeStep.SymbolSteps.Add(m_CommandStep);
        }
    }
}
        }

        /// <summary>
        /// Event to be called when the page is activated
        /// </summary>
        void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            bool stepFound = false;
            // Both references are cleared first, so a step removed while another page was shown is
            // not reused, and setting Checked below cannot remove a stale step.
            this.m_CommandStep = null;
            this.m_ParameterProp = null;

            // Only the first step of this command across all time steps is picked up; any further
            // steps of the same command are not shown.
            foreach (var timeStep in m_EditMethod.Stages.GetAllTimeSteps())
            {
                foreach (var step in timeStep.SymbolSteps)
                {
                    if (step.Symbol == m_CommandProp)
                    {
                        m_CommandStep = step as ICommandStep;
                        stepFound = true;
                        break;
                    }
                }
                if (stepFound)
                {
                    break;
                }
            }
            // Setting Checked raises checkBoUseValve_CheckedChanged, which enables the text boxes.
            // It can only remove a step when one was found, and then the box is set to checked.
            checkBoUseValve.Checked = stepFound;
            if (m_CommandStep != null)
            {
                ICommandStepParameter valveParameterStatus = m_CommandStep.Parameters.FirstOrDefault(
                    elem => elem.Symbol.Name == m_ParameterName);
                if (valveParameterStatus != null)
                {
                    teboParamValue.Text = valveParameterStatus.BindingValue;
                    this.m_ParameterProp = valveParameterStatus;

                    // The time is written in minutes with the current culture, so GetRunTimeInMin
                    // reads it back with the same format.
                    teboRunTime.Text = m_CommandStep.TimeStep.Time.Minutes.ToString(CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Event to verify the text
        /// </summary>
        void teboParamValue_TextChanged(object sender, EventArgs e)
        {
            double? value;
            if (m_NumType == null)
            {
                return;
            }
            // Parsing through the parameter's numeric type reports its own range and format
            // errors. GetDurationInSec parses the text separately with no range check.
            Mivotor.Chromeleon.DDK.V2.Symbols.ParseResult result = m_NumType.TryParse(teboParamValue.Text,
                out value, m_FormatInfo, false);

            if (result.Failed)
            {
                m_ErrorProvider.SetError(teboParamValue, result.ErrorMessage);
                return;
            }
            
            m_ErrorProvider.Clear();
        }

        /// <summary>
        /// Get the duration in sec
        /// </summary>
        private double? GetDurationInSec
        {
            get
            {
                double value;
                if (double.TryParse(teboParamValue.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                {
                    return value;
                }
                return null;
            }
        }

        /// <summary>
        /// Get the run time in min
        /// </summary>
        private double? GetRunTimeInMin
        {
            get 
            {
                double value;
                if (double.TryParse(teboRunTime.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                {
                    return value;
                }
                return null;
            }
        }

        /// <summary>
        /// Event to verify the text
        /// </summary>
        void teboRunTime_TextChanged(object sender, EventArgs e)
        {
            double? value = this.GetRunTimeInMin;
            if (value != null)
            {
                // The previous error is cleared first; at most one of the two range checks below
                // can apply to a value.
                m_ErrorProvider.SetError(teboRunTime, string.Empty);
                if (value < MethodTime.Minimum.Minutes)
                {
                    m_ErrorProvider.SetError(teboRunTime, string.Format(Properties.Resources.ErrRuntimeToSmall, m_MinRunTime, MinUnit));
                }
                if (value > MethodTime.Maximum.Minutes)
                {
                    m_ErrorProvider.SetError(teboRunTime, string.Format(Properties.Resources.ErrRuntimeToGreat, m_MaxRunTime, MinUnit));
                }
            }
            else
            {
                // Unparsable text shows an error here, but validation still stores such a run time
                // as 0 min.
                m_ErrorProvider.SetError(teboRunTime, Properties.Resources.ErrInvalidRuntime);
            }
        }

        /// <summary>
        /// Enable/Disable controls if check box is marked
        /// </summary>
        void checkBoUseValve_CheckedChanged(object sender, EventArgs e)
        {
            // Both text boxes follow the check box, so values can only be entered while the valve
            // is in use.
            teboRunTime.Enabled = this.teboParamValue.Enabled = this.checkBoUseValve.Checked;
            // Remove is called only on a live step, so unchecking twice does not remove a step
            // that is already gone.
            if ((m_CommandStep != null) && (!m_CommandStep.Removed)
                && (checkBoUseValve.CheckState != CheckState.Checked))
            {
                // Remove it
                m_CommandStep.Remove ();
            }
        }
        #endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValvesWithDurationParameterControl));
            this.laParamName = new System.Windows.Forms.Label();
            this.teboParamValue = new System.Windows.Forms.TextBox();
            this.laRange = new System.Windows.Forms.Label();
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.laSwichtAtRuntime = new System.Windows.Forms.Label();
            this.teboRunTime = new System.Windows.Forms.TextBox();
            this.laRangeRuntime = new System.Windows.Forms.Label();
            this.checkBoUseValve = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // laParamName
            // 
            resources.ApplyResources(this.laParamName, "laParamName");
            this.laParamName.Name = "laParamName";
            // 
            // teboParamValue
            // 
            resources.ApplyResources(this.teboParamValue, "teboParamValue");
            this.teboParamValue.Name = "teboParamValue";
            this.teboParamValue.TextChanged += new System.EventHandler(this.teboParamValue_TextChanged);
            // 
            // laRange
            // 
            resources.ApplyResources(this.laRange, "laRange");
            this.laRange.Name = "laRange";
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // laSwichtAtRuntime
            // 
            resources.ApplyResources(this.laSwichtAtRuntime, "laSwichtAtRuntime");
            this.laSwichtAtRuntime.Name = "laSwichtAtRuntime";
            // 
            // teboRunTime
            // 
            resources.ApplyResources(this.teboRunTime, "teboRunTime");
            this.teboRunTime.Name = "teboRunTime";
            this.teboRunTime.TextChanged += new System.EventHandler(this.teboRunTime_TextChanged);
            // 
            // laRangeRuntime
            // 
            resources.ApplyResources(this.laRangeRuntime, "laRangeRuntime");
            this.laRangeRuntime.Name = "laRangeRuntime";
            // 
            // checkBoUseValve
            // 
            resources.ApplyResources(this.checkBoUseValve, "checkBoUseValve");
            this.checkBoUseValve.Name = "checkBoUseValve";
            this.checkBoUseValve.UseVisualStyleBackColor = true;
            this.checkBoUseValve.CheckedChanged += new System.EventHandler(this.checkBoUseValve_CheckedChanged);
            // 
            // ValvesWithDurationParameterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoUseValve);
            this.Controls.Add(this.laRange);
            this.Controls.Add(this.teboParamValue);
            this.Controls.Add(this.laParamName);
            this.Controls.Add(this.teboRunTime);
            this.Controls.Add(this.laRangeRuntime);
            this.Controls.Add(this.laSwichtAtRuntime);
            this.Name = "ValvesWithDurationParameterControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
    }
}
