/*
 * Hosts a per-channel settings grid for a detector, plus mode, lamp-saver and response controls,
 * and writes derived method changes when the page is validated. Initialize stores the page and
 * method, subscribes to detector and page events, and then builds the grid. On page entry each
 * channel's activation is recorded and the activation-change flag is cleared. On validation the
 * recorded states, the flag and the grid values drive four steps: a check for empty values, the
 * Single/Dual mode, an autozero step in the initial stage, and removal of time table steps for
 * channels switched off since entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn;

using UserResources = Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn.Properties.Resources;


namespace Mivotor.DDK.V2.Sybelor.Detector_15x.EditorPlugIn
{
	/// <summary>
	/// Page for editing the channels 
	/// </summary>    
	public partial class ChannelPage : UserControl, IInitPage
	{
	    private IEditMethod m_EditorMethod;
	    private IPage m_Page;
	    private readonly IDetector m_Detector;
	    /// <summary>
	    /// Grid columns in the order Wavelength, Range, optionally Response, Data_Collection_Rate;
	    /// the same list is checked on OK and matched when time table steps are removed.
	    /// </summary>
	    private IList<ChannelGridColumnInfo> m_PropertiesToEdit;
	    /// <summary>
	    /// Activation state of each channel editor at the last page entry, indexed like
	    /// ChannelsEditors; sized in InitChannelGrid and filled in PageEnterEvent.
	    /// </summary>
	    private bool[] m_channelActivatedInitially;
	    /// <summary>
	    /// Set when any channel's activation changes and cleared on page entry, so SetModeProperty
	    /// rewrites the mode only after such a change, unless single-report mode forces it.
	    /// </summary>
	    private bool m_UpdateModeProperty;
	    
		public ChannelPage(IDetector detector)
		{
			InitializeComponent();

		    m_Detector = detector;
		}

		#region IPage implementation
		/// <summary>
		/// Initialize the user control.
		/// </summary>
		/// <param name="page">Contains the user control.</param>
		/// <param name="editMethod">Contains the method data.</param>
		public void Initialize(IPage page, IEditMethod editMethod)
		{
			m_Page = page;

			m_EditorMethod = editMethod; // Will be null in CommandViewEditor.

			m_Detector.SelectedChanged += DetectorSelectionChanged;
            m_Page.Component.PageEnterEvent += PageEnterEvent;
            m_Page.Component.PageValidationEvent += PageValidationEvent;

            // Comes last because the grid is bound to m_Page.Component, which must already be set.
            InitChannelGrid();
        }
		#endregion

        public void InitChannelGrid()
        {
            m_PropertiesToEdit = new List<ChannelGridColumnInfo>();
            m_PropertiesToEdit.Add(new ChannelGridColumnInfo(SymbolName.Wavelength, UserResources.PropertyNameWavelength,
                true));
            m_PropertiesToEdit.Add(new ChannelGridColumnInfo(SymbolName.Range, UserResources.PropertyNameRange,
                true));
            // A Response symbol directly under the detector means one shared value, edited by the
            // page-level text box; without it, response is per channel, so it becomes a grid
            // column and the shared controls are hidden.
            if (m_Detector.Symbol.Child(SymbolName.Response) == null)
            {
                m_PropertiesToEdit.Add(new ChannelGridColumnInfo(SymbolName.Response,
                    UserResources.PropertyNameResponse, true));
                // Hide the response label and controls.
                // They are individual for each channel.
                m_LabelResponse.Visible = false;
                teboResponse.Visible = false;
                laRangeResponse.Visible = false;
            }
            m_PropertiesToEdit.Add(new ChannelGridColumnInfo(SymbolName.Data_Collection_Rate,
                UserResources.PropertyNameData_Collection_Rate, true));
            // Takes the detector's channels as they stand now; channels added to the detector
            // later do not appear in the grid.
            var channelDescriptions = new List<IChannelDescription>(m_Detector.Channels);
            m_ChannelGridControl.Init(m_Page.Component, channelDescriptions, m_PropertiesToEdit);
            m_ChannelGridControl.AcquisitionTimesVisible = true;
            foreach (var channelsEditor in m_ChannelGridControl.ChannelsEditors)
            {
                channelsEditor.ActivatedChanged += Channel_ActivationChanged;
            }
            // Sized to the number of editors the grid created, so its indexes match
            // ChannelsEditors.
            m_channelActivatedInitially = new bool[m_ChannelGridControl.ChannelsEditors.Count];
            m_ChannelGridControl.CellValueChanged += m_ChannelGridControl_CellValueChanged;
        }

        /// <summary>
        /// True when any channel other than the first is activated; the first channel alone never
        /// requires dual mode. Example: activations [on, off, on] return true at index 2, while
        /// [on, off] or [off, off] return false.
        /// </summary>
        public bool DualModeRequired
        {
            get
            {
                for (int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++)
                {
                    if (m_ChannelGridControl.ChannelsEditors[i].Activated && i > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// Keeps the page's visibility and enabled state in step with whether the detector is
        /// selected.
        /// </summary>
        void DetectorSelectionChanged(object sender, System.EventArgs e)
		{
            m_Page.Visible = m_Detector.Selected;
            m_Page.Component.Enabled = m_Detector.Selected;
		}

        /// <summary>
        /// Records which channels are active on entry, so validation can detect channels
        /// deactivated during this visit.
        /// </summary>
        void PageEnterEvent(object sender, PageEnterArgs e)
        {
            for (int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++)
            {
                m_channelActivatedInitially[i] = m_ChannelGridControl.ChannelsEditors[i].Activated;
            }
            m_UpdateModeProperty = false;
        }

	    /// <summary>
	    /// On OK, each active channel needs a non-empty binding value for every edited column. The
	    /// first gap fails validation with that column's display name and returns before any method
	    /// changes are made. Other contexts skip the check but still run the mode, autozero and
	    /// removal steps.
	    /// </summary>
	    void PageValidationEvent(object sender, PageValidationArgs e)
	    {
	        if (e.Context == PageEventContext.PressedOk)
            {
                // Validate.
                for (int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++)
                {
                    if (m_ChannelGridControl.ChannelsEditors[i].Activated)
                    {
                        foreach (var columnInfo in m_PropertiesToEdit)
                        {
                            ISymbolValue symbolValue = m_ChannelGridControl.GetSymbolValue(columnInfo.PropertyName, i);
                            if (symbolValue == null || string.IsNullOrEmpty(symbolValue.BindingValue))
                            {
                                string msg = string.Format(UserResources.RecommendedValue,
                                    columnInfo.DisplayName);
                                e.Fail(msg);
                                return;
                            }
                        }
                    }
                }
            }

            SetModeProperty();
            CreateAutozeroCommand();
            for (int i = 0; i < m_ChannelGridControl.ChannelsEditors.Count; i++)
            {
                IChannelEditor channelEditor = m_ChannelGridControl.ChannelsEditors[i];
                ISymbol symbol = m_Page.Component.Symbol.Child(channelEditor.Name);
                // Only channels that were active at page entry and are now inactive lose their
                // time table steps; a channel that was off on entry and is still off is left
                // alone.
                if (!channelEditor.Activated && m_channelActivatedInitially[i])
                {
                    int toBeRemovedStepCount = RemoveTimeTableStepsForDeactivatedChannel(channelEditor);
                    if (toBeRemovedStepCount > 0)
                    {
                        string dialogMessageText = string.Format(
                            "Channel {1} deactivated, {0} associated time table steps removed from method!",
                            toBeRemovedStepCount,
                            channelEditor.Name);
                    }    
                }
            }
	    }

        void Channel_ActivationChanged(object sender, System.EventArgs e)
        {
            m_UpdateModeProperty = true;
        }

        private void m_ChannelGridControl_CellValueChanged(object sender, System.EventArgs e)
        {
        }
        
        /// <summary>
        /// Writes "Dual" or "Single" from DualModeRequired, but only in single-report mode or after
        /// an activation change, and only when the combo box is bound to a symbol value.
        /// </summary>
        private void SetModeProperty()
        {
            // Set the mode depending on the number of active channels (dual or single).
            if ((m_EditorMethod != null && m_EditorMethod.Mode == EditMode.SingleReport) || m_UpdateModeProperty)
            {
                if (m_ComboBoxMode.Controller.SymbolValue != null)
                {
                    m_ComboBoxMode.Controller.SymbolValue.BindingValue = DualModeRequired ? "Dual" : "Single";
                }
            }
        }
        
        /// <summary>
        /// Acts only when a method is present, its device view session is open and the component
        /// has an Autozero symbol. The step goes to index 0 of the first time step of the initial
        /// event stage, so it comes before that time step's other steps.
        /// </summary>
        private void CreateAutozeroCommand()
        {
            if (m_EditorMethod != null && m_EditorMethod.IsDeviceViewSessionOpen)
            {
                ISymbol symbol = m_Page.Component.Symbol.Child(SymbolName.Autozero);
                if (symbol != null)
                {
                    var symbolStep = m_EditorMethod.CreateStep(symbol, m_Page.Component);
                    var firstStage = m_EditorMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialEventMethod, true);
                    // A previously created autozero step must be reused
                    if (FindStepInStage(symbol.Path, firstStage) == null)
                    {
                        firstStage.SymbolSteps.Insert(0, symbolStep);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search of the stage's steps by symbol path; returns the first match, or null for
        /// an empty path, a null stage or no match.
        /// </summary>
        private static ISymbolStep FindStepInStage(String path, ITimeStep stage)
        {
            if (String.IsNullOrEmpty(path) || stage == null)
            {
                return null;
            }
            foreach (ISymbolStep step in stage.SymbolSteps)
            {
                if (step.Symbol.Path == path)
                {
                    return step;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Returns the number of steps collected; 0 when the channel has no description, no method
        /// is edited, the session is closed, or the time table stage is missing or empty.
        /// </summary>
        private int RemoveTimeTableStepsForDeactivatedChannel(IChannelEditor editor)
        {
            if (editor.ChannelDescription == null || m_EditorMethod == null || !m_EditorMethod.IsDeviceViewSessionOpen)
            {
                return 0;
            }

            List<ISymbolStep> toBeRemovedSymbolSteps = new List<ISymbolStep>();
            ITimeStepCollection timeSteps = m_EditorMethod.Stages.GetStage(SeparationMethodStage.TimeTable, false)?.TimeSteps;
            if (timeSteps == null || timeSteps.Count == 0)
            {
                return 0;
            }
            foreach (var timeStep in timeSteps)
            {
                if (timeStep != null)
                {
                    foreach (var symbolStep in timeStep.SymbolSteps)
                    {
                        foreach (var columnInfo in m_PropertiesToEdit)
                        {
                            // Compares symbol references: a step matches when its symbol is this
                            // channel's child for one of the grid columns, such as the channel's
                            // own Wavelength.
                            if (editor.ChannelDescription.Symbol.Child(columnInfo.PropertyName) == symbolStep.Symbol)
                            {
                                toBeRemovedSymbolSteps.Add(symbolStep);
                            }
                        }
                    }
                }
            }

            // Removal happens after the loops, so the SymbolSteps collections are not modified
            // while they are being iterated.
            int count = toBeRemovedSymbolSteps.Count;
            foreach (var toBeRemovedSymbolStep in toBeRemovedSymbolSteps)
            {
                toBeRemovedSymbolStep.Remove();
            }
            return count;
        }
	}
}
