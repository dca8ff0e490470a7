/*
 * Edits two yes/no settings, purge valve and bypass heatup, as property steps in the first time
 * step of the method's SystemSetup stage. Initialize stores the page and method, hooks the page
 * events and seeds the radio buttons from each symbol's current numeric value. On page entry,
 * existing steps are read into the buttons and change handlers are attached. Each toggle then
 * writes its step back. Leaving the page detaches the handlers, and finishing the wizard writes
 * both steps. A write updates the existing step's binding value or creates the step and adds it to
 * the stage.
 */
using System;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.Helpers;

namespace Mivotor.DDK.V2.ASE350.EditorPlugIn
{
	public partial class SystemSetup : UserControl, IInitPage
	{
		public SystemSetup()
		{
			InitializeComponent();
		}

		#region IInitPage Members

		/// <summary>
		/// Must run before any page event fires, because every helper below reads m_Page and
		/// m_EditMethod.
		/// </summary>
		public void Initialize(IPage page, IEditMethod editMethod)
		{
			var pageHelpSupport = page as IPageHelpSupport;
			if (pageHelpSupport != null)
			{
				pageHelpSupport.TopicId = (Mivotor.Chromeleon.Help.HelpTopicId)m_SystemSetupHelpTopicId;
			}

			m_Page = page;
			m_EditMethod = editMethod;

			// Minimize page in "Device" mode
			if (m_EditMethod.Mode == EditMode.Device)
			{
				m_Page.Visible = false;
			}

			page.Component.PageEnterEvent += OnPageEnter;
			page.Component.PageLeaveEvent += OnPageLeave;
			page.Component.WizardFinishEvent += OnWizardFinish;

			GetDefaultPurgeValveSetting();
			GetDefaultByPassHeatupSetting();
		}

		private void OnWizardFinish(object sender, EventArgs e)
		{
			WritePurgeValveStep();
			WriteByPassHeatupStep();
		}

		/// <summary>
		/// Reading happens before subscribing so that setting Checked here does not write back the
		/// value just read.
		/// </summary>
		private void OnPageEnter(object sender, PageEnterArgs e)
		{
			ReadPurgeValveStep();
			ReadPyPassHeatupStep();

			m_RadioButtonPurgeYes.CheckedChanged += OnRadioButtonPurgeCheckedChanged;
			// Only the Yes buttons are subscribed. Checking No unchecks Yes in the same group box,
			// which still raises CheckedChanged on Yes.
			m_RadioButtonBypassYes.CheckedChanged += OnRadioButtonByPassCheckedChanged;
		}

		private void OnRadioButtonPurgeCheckedChanged(object sender, EventArgs e)
		{
			WritePurgeValveStep();
		}

		private void OnRadioButtonByPassCheckedChanged(object sender, EventArgs e)
		{
			WriteByPassHeatupStep();
		}

		private void OnPageLeave(object sender, PageLeaveArgs e)
		{
			// Unsubscribing pairs with OnPageEnter. Without it, every re-entry would add another
			// handler, and each toggle would write once per earlier visit.
			m_RadioButtonPurgeYes.CheckedChanged -= OnRadioButtonPurgeCheckedChanged;
			m_RadioButtonBypassYes.CheckedChanged -= OnRadioButtonByPassCheckedChanged;
		}

		#endregion

		#region PurgeValve
		private void GetDefaultPurgeValveSetting()
		{
			INumericProperty symbol = m_Page.Component.Symbol.Child(m_PropertyPurgeValve) as INumericProperty;
			if (symbol != null)
			{
				// Only a value of 1 checks Yes. Any other value unchecks Yes without checking No,
				// and a later write still maps that state to "No".
				m_RadioButtonPurgeYes.Checked = symbol.Value == 1;
			}

		}

		private void GetDefaultByPassHeatupSetting()
		{
			INumericProperty symbol = m_Page.Component.Symbol.Child(m_PropertyBypassHeatup) as INumericProperty;
			if (symbol != null)
			{
				m_RadioButtonBypassYes.Checked = symbol.Value == 1;
			}

		}

		// Gets the property step with a given symbol name
		IPropertyStep GetPropertyStep(string symbolName)
		{
			ITimeStep systemSetupStage = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.SystemSetup, true);
			// Returns null when the stage has no step at this symbol path, or when the step found
			// is not an IPropertyStep.
			return CommandsHelper.GetSymbolPath(m_Page, symbolName).FindStepInStage(systemSetupStage) as IPropertyStep;
		}

		// Updates dialog with IPropertyStep for PurgeValve
		private void ReadPurgeValveStep()
		{
			IPropertyStep symbolPropStep = GetPropertyStep(m_PropertyPurgeValve);
			if (symbolPropStep != null)
			{
				// A binding value other than "Yes" or "No" leaves both buttons as they were.
				if (symbolPropStep.SymbolValue.BindingValue == m_Yes)
				{
					m_RadioButtonPurgeYes.Checked = true;
				}
				else if (symbolPropStep.SymbolValue.BindingValue == m_No)
				{
					m_RadioButtonPurgeNo.Checked = true;
				}
			}
		}

		// Updates dialog with IPropertyStep for BypassHeatup
		private void ReadPyPassHeatupStep()
		{
			IPropertyStep symbolPropStep = GetPropertyStep(m_PropertyBypassHeatup);
			if (symbolPropStep != null)
			{
				if (symbolPropStep.SymbolValue.BindingValue == m_Yes)
				{
					m_RadioButtonBypassYes.Checked = true;
				}
				else if (symbolPropStep.SymbolValue.BindingValue == m_No)
				{
					m_RadioButtonBypassNo.Checked = true;
				}
			}
		}

		// Writes PurgeValve
		private void WritePurgeValveStep()
		{
			WritePropertyStep(m_PropertyPurgeValve, m_RadioButtonPurgeYes.Checked ? m_Yes : m_No);
		}

		// Writes ByPass/Heatup
		private void WriteByPassHeatupStep()
		{
			WritePropertyStep(m_PropertyBypassHeatup, m_RadioButtonBypassYes.Checked ? m_Yes : m_No);
		}


		// Writes the property step for the given property with the given value
		private void WritePropertyStep(string propertyName, string propertyValue)
		{
			IPropertyStep symbolPropStep = GetPropertyStep(propertyName);
			if (symbolPropStep == null)
			{
				// No step exists yet, so one is created from the child symbol and given the value.
				// It is added to the same time step that GetPropertyStep searches, so the next
				// write updates this step instead of adding a second one.
				INumericProperty symbol = m_Page.Component.Symbol.Children[propertyName] as INumericProperty;
				symbolPropStep = m_Page.Component.CreateStep(symbol) as IPropertyStep;
				symbolPropStep.SymbolValue.BindingValue = propertyValue;
				ITimeStep systemSetupStage = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.SystemSetup, true);
				systemSetupStage.SymbolSteps.Add(symbolPropStep);
			}
			else
			{
				symbolPropStep.SymbolValue.BindingValue = propertyValue;
			}
		}
		#endregion

		private IPage m_Page;
		private IEditMethod m_EditMethod;

		private const int m_SystemSetupHelpTopicId = 21100300;

		/// <summary>
		/// These names serve both as child symbol keys and as the symbol paths used to find steps.
		/// </summary>
		private static readonly string m_PropertyPurgeValve = "PurgeValve";
		private static readonly string m_PropertyBypassHeatup = "BypassHeatup";
		/// <summary>
		/// Steps store these strings as their binding values. The Read methods compare against them
		/// exactly.
		/// </summary>
		private static readonly string m_Yes = "Yes";
		private static readonly string m_No = "No";

	}
}
