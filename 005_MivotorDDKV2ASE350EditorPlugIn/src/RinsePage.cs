using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.Help;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.DDK.V2.Helpers;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

namespace Mivotor.DDK.V2.ASE350.EditorPlugIn
{	
	public partial class RinsePage : UserControl, IInitPage
	{
		static readonly string m_CommandRinse = "Rinse";
		static readonly string m_CommandWait = "Wait";
		static readonly string m_PropertyRinseCompleted = "RinseCompleted";
		static readonly string m_PropertySystemRinseVolume = "SystemRinseVolume";

		IPage m_Page;
		IEditMethod m_EditMethod;
		bool m_RinseSelectionDirty;

		public RinsePage()
		{           
			InitializeComponent();			
		}

		#region IInitPage Members

		public void Initialize(IPage page, IEditMethod editMethod)
		{
			IPageHelpSupport pageHelpSupport = page as IPageHelpSupport;
			if(pageHelpSupport != null){
				pageHelpSupport.TopicId = HelpTopicId.ASE350RinsePage;
			}
			m_Page = page;
			m_EditMethod = editMethod;

			// Connect to the PageEnterEvent event.
			page.Component.PageEnterEvent += OnPageEnter;

			// Connect to the PageLeaveEvent. (This event is received in the Wizard only.)
			page.Component.PageLeaveEvent += OnPageLeave;

			// Connect to the WizardFinishEvent to save the configuration (Wizard only). 
			page.Component.WizardFinishEvent += OnWizardFinish;

			// Connect to the PageValidationEvent. (This event is received in the Wizard only.)
			page.Component.PageValidationEvent += OnPageValidation;

			// Rinse controls start disabled and are enabled only through the checkbox.
			EnableRinseControls(false);
			// Symbol ranges replace the designer maximum of 300.
			InitializControlRanges();
		}

		#endregion

		#region Page Component Event Handlers
		
		// This is called whenever this page's tab becomes active (in the editor view) or 
		// when the user navigates to the next page (in the wizard). 
		private void OnPageEnter(object sender, PageEventArgs e)
		{
			// The method is only read back in Edit mode.
			if (m_EditMethod.Mode == EditMode.Edit)
			{
                GetRinseOptions();                
			}
		}

		// This is called whenever this page's tab loses focus (in the editor view) or 
		// when the user navigates to another page (in the wizard).  
		private void OnPageLeave(object sender, PageEventArgs e)
		{
			if (m_EditMethod.Mode == EditMode.Edit)
			{				
				// Commands are added or removed only after the user toggles the checkbox. An
				// untouched selection leaves the method as it was.
				if (m_RinseSelectionDirty)
				{
					if (m_CheckBoxRinse.Checked)
					{
                        WriteRinseCommands();
					}
					else
					{
                        RemoveRinseCommands();
					}					
				}
			}
		}
		
		// This is called when the user clicks on the wizard Finish button. 
		// Use this opportunity to save the configuration of your page.
		private void OnWizardFinish(object sender, System.EventArgs e)
		{	
			if (m_CheckBoxRinse.Checked)
			{
                WriteRinseCommands();
			}
		}

		private void OnPageValidation(object sender, PageValidationArgs e)
		{
			// Ratios are checked only while rinse is on. When rinse is off, all-zero ratios are
			// accepted.
			if (m_CheckBoxRinse.Checked && RatioZero())
			{
				e.Fail(Mivotor.DDK.V2.ASE350.EditorPlugIn.Properties.Resources.RatioCannotBeZero);
			}
		}

		#endregion	

		#region Control Event Handlers

		private void OnCheckBoxRinseChanged(object sender, System.EventArgs e)
		{
			m_RinseSelectionDirty = true;
			EnableRinseControls(m_CheckBoxRinse.Checked);
		}

		#endregion

		#region Helper Functions

        void WriteRinseCommands()
        {
            ITimeStep timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Wash, false);
            int sysRinseVolumeStepIndex = CommandsHelper.GetSymbolPath(m_Page, m_PropertySystemRinseVolume).GetStepInStageIndex(timeStep);
            if (sysRinseVolumeStepIndex != -1)
            {
                // The pre-increment places Rinse in the step right after the one holding
                // SystemRinseVolume. If the first wash time step has no SystemRinseVolume, no
                // Rinse or Wait is written at all.
                CommandsHelper.WriteCommand(m_EditMethod, m_Page, SeparationMethodStage.Wash, m_CommandRinse, ++sysRinseVolumeStepIndex);
                // This makes the method wait until RinseCompleted is reached before later wash
                // steps run.
                CommandsHelper.WriteWaitPropertyCommand(m_EditMethod, m_Page, SeparationMethodStage.Wash, m_CommandRinse, m_PropertyRinseCompleted);
            }
        }

        void RemoveRinseCommands()
        {
            // Careful, the 'Rinse' and 'Wait' commands might be somewhere else in the method
            // We only want to remove the one in the wash stage
            CommandsHelper.RemoveCommand(m_EditMethod, m_Page, SeparationMethodStage.Wash, m_CommandRinse, false);
            CommandsHelper.RemoveCommand(m_EditMethod, m_Page, SeparationMethodStage.Wash, m_CommandWait, true);
        }

        void GetRinseOptions()
        {
            
            ITimeStep timeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Wash, false);
            // Rinse counts as enabled only when the Rinse command sits in the first time step of
            // the wash stage.
            int rinseStepIndex = CommandsHelper.GetSymbolPath(m_Page, m_CommandRinse).GetStepInStageIndex(timeStep);
            if (rinseStepIndex != -1)
            {
                // Setting Checked raises OnCheckBoxRinseChanged, which marks the selection dirty
                // and enables the rinse controls. The box is only ever set here, never cleared.
                m_CheckBoxRinse.Checked = true;
            }            
        }

		void EnableRinseControls(bool enable)
		{
			m_NumericUpDownVolume.Enabled = enable;
			m_NumericUpDownCycle.Enabled = enable;
            m_NumericUpDownVolume.EditorComponent.Enabled = enable;
            m_NumericUpDownCycle.EditorComponent.Enabled = enable;
			m_RangeLabelCycle.Enabled = enable;
			m_RangeLabelVolumne.Enabled = enable;
			
			EnableCustomSolventsControls(enable);
		}

		void EnableCustomSolventsControls(bool enable)
		{
			m_NumericUpDownA.Enabled = enable;
			m_NumericUpDownB.Enabled = enable;
			m_NumericUpDownC.Enabled = enable;
			m_NumericUpDownA.EditorComponent.Enabled = enable;
			m_NumericUpDownB.EditorComponent.Enabled = enable;
			m_NumericUpDownC.EditorComponent.Enabled = enable;

			m_RangeLabelA.Enabled = enable;
			m_RangeLabelB.Enabled = enable;
			m_RangeLabelC.Enabled = enable;			
		}

		void InitializControlRanges()
		{
			SetNumericUpDownRanges(m_NumericUpDownVolume);
			SetNumericUpDownRanges(m_NumericUpDownCycle);
			SetNumericUpDownRanges(m_NumericUpDownA);
			SetNumericUpDownRanges(m_NumericUpDownB);
			SetNumericUpDownRanges(m_NumericUpDownC);
        }

        void SetNumericUpDownRanges(PropertyStepNumericUpDown control)
        {
            // A control whose SymbolPath does not resolve to a numeric property with a numeric
            // type keeps its designer range.
            INumericProperty numericProp = m_Page.Component.Symbol.Children[control.SymbolPath] as INumericProperty;
            if (numericProp != null)
            {
                ITypeNumeric rangeNumericValueType = numericProp.ValueType as ITypeNumeric;
                if (rangeNumericValueType != null)
                {
                    control.Minimum = (decimal)rangeNumericValueType.Range.Minimum;
                    control.Maximum = (decimal)rangeNumericValueType.Range.Maximum;
                }
            }
        }
		
		#endregion

		#region Tests

		bool RatioZero()
		{
			// Validation fails only when all three ratios are zero. For example, A=0, B=0, C=5
			// passes.
			return (decimal)m_NumericUpDownA.Value == (decimal)0 && (decimal)m_NumericUpDownB.Value == (decimal)0 && (decimal)m_NumericUpDownC.Value == (decimal)0;
		}

		#endregion
    }
}
