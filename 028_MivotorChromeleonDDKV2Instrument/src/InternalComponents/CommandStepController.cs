using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
	/// <summary>
	/// Keeps the command's step in the method in step with a checkbox: checked adds the step to the
	/// initial time step, unchecked removes it.
	/// </summary>
	public class CommandStepController : ISupportEditorComponent
	{
		private readonly ICommand m_Command;

		private IEditorComponent m_Component;

		private IEditMethod m_EditMethod;

		private ITimeStep m_InitialTimeStep;

		private readonly IconErrorPresenter m_IconErrorPresenter;

		private readonly Control m_Control;

		private readonly CheckBox m_CheckBox;

		public CommandStepController(IEditorComponent parentComponent,
				Control control, ICommand command)
		{
			this.FailOnConstraintError = false;

			if(parentComponent == null)
			{
				throw new ArgumentNullException("parentComponent");
			}
			if(control == null)
			{
				throw new ArgumentNullException("control");
			}

			m_EditMethod = parentComponent.EditMethod;

			// The control must be a CheckBox, otherwise construction fails.
			m_CheckBox = control as CheckBox;
			if(m_CheckBox == null)
			{
				throw new ArgumentNullException("checkBox");
			}

			this.m_CheckBox.CheckedChanged += this.checkBox_CheckedChanged;

			m_Control = control;
			m_IconErrorPresenter = new IconErrorPresenter(m_Control, null);
			m_Command = command;
			InitControl();
			// Without a command the control is disabled and no component is created.
			if(m_Command != null)
			{
				ConstructWithCommand(parentComponent);
			}
			else
			{
				m_Command = null;
				HandleMissingSymbol();
			}
		}

		private void AddCommandStepIfNotPresent(ICommand command)
		{
			// The search covers every time step, so a step anywhere in the method counts as
			// present and no duplicate is added. A new step always goes to the first time step of
			// the initial stage.
			if(this.FindCommandStep(m_Command) == null)
			{
				ISymbolStep symbolStep = m_Component.CreateStep(m_Command);
				// CreateStep may return null, and then nothing is added.
				if(symbolStep != null)
				{
					InitialTimeStep.SymbolSteps.Add(symbolStep);
				}
			}
		}

		private void RemoveCommandStepIfPresent(ICommand command)
		{
			// Removes only the first matching step found.
			ICommandStep commandStep = FindCommandStep(m_Command);
			if(commandStep != null)
			{
				commandStep.Remove();
			}
		}

		private void AddOrRemoveCommandStepBasedOnCheckBoxState()
		{
			if(this.m_CheckBox == null || this.m_CheckBox.Checked)
			{
				AddCommandStepIfNotPresent(m_Command);
			}
			else
			{
				RemoveCommandStepIfPresent(m_Command);
			}
		}

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			AddOrRemoveCommandStepBasedOnCheckBoxState();
			this.m_Component.Enabled = true;
		}

		/// <summary>
		/// Looks the command up by path under the parent's symbol. This constructor never assigns
		/// m_CheckBox, so the step follows the component alone: active adds it, inactive removes it.
		/// </summary>
		protected CommandStepController(IEditorComponent parentComponent,
				Control control, string symbolPath)
		{
			this.FailOnConstraintError = false;

			if(parentComponent == null)
			{
				throw new ArgumentNullException("parentComponent");
			}
			if(control == null)
			{
				throw new ArgumentNullException("control");
			}
			if(symbolPath == null)
			{
				throw new ArgumentNullException("symbolPath");
			}

			m_EditMethod = parentComponent.EditMethod;
			m_Control = control;

			m_IconErrorPresenter = new IconErrorPresenter(m_Control, null);
			InitControl();
			if(parentComponent.Symbol != null)
			{
				ISymbolContainer child = parentComponent.Symbol.Child(symbolPath);
				m_Command = child as ICommand;
				if(m_Command != null)
				{
					ConstructWithCommand(parentComponent);
				}
				else
				{
					m_Command = null;
					HandleMissingSymbol();
				}
			}
			else
			{
				HandleMissingSymbol();
			}
		}

		private void HandleMissingSymbol()
		{
			// The command symbol (such as a widget name) is not in the current method.
			// There are parameters for an optional behavior.

			// Make the parameter controls inactive (via the Enabled property.)
			// This allows the tool tip of a parameter to reveal the parameter name and range.
			// This comes for free if we don't do anything here M$ DataBindings.

			// Make the containing page control inactive (via the Enabled property).
			m_Control.Enabled = false;
		}

		private void ConstructWithCommand(IEditorComponent parentComponent)
		{
			CreateComponent(parentComponent, m_Command);
			m_IconErrorPresenter.HelpText = m_Command.GetHelpTextWithRange();
		}

		private void CreateComponent(IEditorComponent parentComponent, ICommand command)
		{
			m_Component = parentComponent.CreateComponent(command);
			parentComponent.Children.Add(m_Component);
			m_Component.PageEnterEvent += Component_PageEnterEvent;
			m_Component.IsActiveChanged += new EventHandler<ActiveChangedEventArgs>(m_Component_IsActiveChanged);
		}

		void m_Component_IsActiveChanged(object sender, ActiveChangedEventArgs e)
		{
			// Reacts only when the change should update the script. A null IsActive is ignored,
			// becoming active syncs with the checkbox, and becoming inactive removes the step.
			if(e.UpdateScript)
			{
				if(m_Component.IsActive.HasValue)
				{
					if(m_Component.IsActive == true)
					{
						this.AddOrRemoveCommandStepBasedOnCheckBoxState();
					}
					else
					{
						RemoveCommandStepIfPresent(m_Command);
					}
				}
			}
		}

		private void InitControl()
		{
		}

		private void Component_PageEnterEvent(object sender, PageEnterArgs e)
		{
			OnPageEnter(e);
		}

		public bool ShowErrorProvider
		{
			get
			{
				return m_IconErrorPresenter.ShowErrorProvider;
			}
			set
			{
				m_IconErrorPresenter.ShowErrorProvider = value;
			}
		}

		public bool ShowHelpBubble
		{
			get
			{
				return m_IconErrorPresenter.ShowHelpBubble;
			}
			set
			{
				m_IconErrorPresenter.ShowHelpBubble = value;
			}
		}

		public string HelpText
		{
			get
			{
				return m_IconErrorPresenter.HelpText;
			}
			set
			{
				m_IconErrorPresenter.HelpText = value;
			}
		}

		public Control Control
		{
			get { return m_Control; }
		}

		public bool FailOnConstraintError { get; set; }

		/// <summary>
		/// True only when a command was resolved.
		/// </summary>
		protected bool IsValid
		{
			get
			{
				if(m_Command == null)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// The command being managed by the controller.
		/// </summary>
		protected ICommand Command
		{
			get { return m_Command; }
		}

		/// <summary>
		/// Search for a command step by its command symbol reference.  This search
		/// does not enforce the different steps must have different symbols.
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		private ICommandStep FindCommandStep(ICommand command)
		{
			foreach(ITimeStep timeStep in m_Component.EditMethod.Stages.GetAllTimeSteps())
			{
				foreach(ISymbolStep step in timeStep.SymbolSteps)
				{
					ICommandStep commandStep = step as ICommandStep;
					if(commandStep != null)
					{
						// Interfaces cannot overload ==, so this compares references.
						if(commandStep.Symbol == command)
						{
							return commandStep;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Called when the user enters the page control.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPageEnter(PageEventArgs e)
		{
			// In Experiment mode the checkbox drives the method. Otherwise the method drives the
			// checkbox: it is checked exactly when a step exists.
			if(m_EditMethod.Mode == EditMode.Experiment)
			{
				AddOrRemoveCommandStepBasedOnCheckBoxState();
			}
			else
			{
				ICommandStep step = FindCommandStep(m_Command);
				if(m_CheckBox != null)
				{
					m_CheckBox.Checked = (step != null);
				}
			}
		}

		/// <summary>
		/// Subclasses need to remove commands from the the command step list.
		/// </summary>
		public IEditorComponent EditorComponent
		{
			get { return m_Component; }
		}

		private ITimeStep InitialTimeStep
		{
			get
			{
				if(m_InitialTimeStep == null)
				{
					// The first time step of the initial stage is looked up once and cached.
					var initialStage = m_Component.EditMethod
						.Stages.GetStage(SeparationMethodStage.ID_INIT, true);
					m_InitialTimeStep = initialStage.TimeSteps[0];
				}

				return m_InitialTimeStep;
			}
		}
	}
}
